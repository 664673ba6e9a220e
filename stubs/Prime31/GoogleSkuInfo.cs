// Stand-in for the billing plug-in (Prime31): GoogleSkuInfo. Written from the game's callers
// (PurchaseDialog); not the maker's code. The store's entry for one product.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;
	}
}

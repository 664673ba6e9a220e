// Stand-in for the billing plug-in (Prime31): GooglePurchase. Written from the game's callers
// (PurchaseDialog); not the maker's code. One purchase record of the store.
namespace Prime31
{
	public class GooglePurchase
	{
		public string orderId;
		public string productId;
		public string developerPayload;
		// 0 = purchased
		public int purchaseState;
		public long purchaseTime;
		public string purchaseToken;
		public string originalJson;
		public string signature;
	}
}

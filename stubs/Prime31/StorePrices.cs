// Stand-in for the billing plug-in (Prime31): the price the store shows for each product it sells,
// the project's made-up products of src/Data/Resources/PurchaseItems.txt (same ids and prices).
using System.Collections.Generic;

namespace Prime31
{
	static class StorePrices
	{
		public static readonly Dictionary<string, string> PRICES = new Dictionary<string, string>
		{
			{ "gem_sd0", "¥120" }, { "gem_sd1", "¥600" }, { "gem_sd2", "¥1,200" }, { "gem_sd3", "¥2,400" },
			{ "gem_sd4", "¥4,800" }, { "gem_sd5", "¥8,800" }, { "gem_sd6", "¥1,800" },
			{ "gem_p0", "¥360" }, { "gem_p1", "¥1,800" },
			{ "gem_f0", "¥120" }, { "gem_f1", "¥120" }, { "gem_f2", "¥240" }, { "gem_f3", "¥360" },
			{ "gem_f4", "¥480" }, { "gem_f5", "¥600" }, { "gem_f6", "¥960" }, { "gem_f7", "¥1,200" },
		};
	}
}

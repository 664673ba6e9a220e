// Stand-in for the billing plug-in (Prime31): GoogleIAB. Written from the game's callers
// (PurchaseDialog); not the maker's code. It answers unpaid: every purchase comes back as
// cancelled by the user (purchaseFailedEvent, response 1) and never succeeds, unless a test's
// own call sets the hook TestPurchaseSucceeds; nothing in src, stubs or the start sets it. The
// store knows each asked product by its id (title = id) and its price (StorePrices). Answers come through
// GoogleIABManager's events on the next frame.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		// test hook: purchases succeed (false on a real run)
		public static bool TestPurchaseSucceeds;

		// purchases bought (through the hook) and not yet consumed
		static readonly List<GooglePurchase> sOwned = new List<GooglePurchase>();
		static int sOrderNo;

		public static void init(string publicKey)
		{
			PluginDevice.Post(GoogleIABManager.billingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> owned = new List<GooglePurchase>(sOwned);
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				for (int i = 0; i < skus.Length; i++)
				{
					GoogleSkuInfo info = new GoogleSkuInfo();
					info.productId = skus[i];
					info.title = skus[i];
					info.price = StorePrices.PRICES.TryGetValue(skus[i], out string price) ? price : string.Empty;
					infos.Add(info);
				}
			}
			PluginDevice.Post(() => GoogleIABManager.queryInventorySucceeded(owned, infos));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!TestPurchaseSucceeds)
			{
				PluginDevice.Post(() => GoogleIABManager.purchaseFailed("User canceled", 1));
				return;
			}
			sOrderNo++;
			GooglePurchase p = new GooglePurchase();
			p.orderId = "TEST." + sOrderNo;
			p.productId = sku;
			p.developerPayload = developerPayload;
			p.purchaseState = 0;
			p.purchaseTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			p.purchaseToken = "test-token-" + sOrderNo;
			p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"" + p.purchaseToken + "\"}";
			p.signature = string.Empty;
			sOwned.Add(p);
			PluginDevice.Post(() =>
			{
				GoogleIABManager.purchaseCompleteAwaitingVerification(p.originalJson, p.signature);
				GoogleIABManager.purchaseSucceeded(p);
			});
		}

		// Each owned product is consumed; one not owned fails.
		public static void consumeProducts(string[] skus)
		{
			if (skus == null) return;
			for (int i = 0; i < skus.Length; i++)
			{
				string sku = skus[i];
				GooglePurchase p = sOwned.Find(x => x.productId == sku);
				if (p != null)
				{
					sOwned.Remove(p);
					PluginDevice.Post(() => GoogleIABManager.consumePurchaseSucceeded(p));
				}
				else
				{
					PluginDevice.Post(() => GoogleIABManager.consumePurchaseFailed("item not owned: " + sku));
				}
			}
		}
	}
}

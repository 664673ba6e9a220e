using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestScene;

// What the boot takes from the server stand-in (its shipped data file and its users): the gem packs
// on sale, the notice pages and the player's nickname.
[Collection("Engine")]
public class ServerProfileTests : IDisposable
{
	private readonly string mDir = NewFolder("serverprofile");
	private GameServer mServer;

	public ServerProfileTests()
	{
		mServer = StartServer(new GameServer { SaveFile = Path.Combine(mDir, "server.json") });
	}

	public void Dispose()
	{
		mServer.Stop();
	}

	// The adventure menu's gem button opens the gem shop: it lists the packs of the segment profile
	// in their order, asks a new player's birthday, and a purchase the store cancels shows
	// "Purchase cancel" with no gems paid, and goes back to the list.
	[Fact]
	public void GemShopListsTheServersPacksAndAPurchaseEndsCancelledUnpaid()
	{
		GameStateManager manager = StartAdvMenu(mDir);
		RunUntil(() => manager.mGameState is GameStateAdvMenuParent && ((GameStateAdvMenuParent)manager.mGameState).mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		GameMain game = GameMain.Instance;
		UICamera.Tap(GameObject.Find("GemPlus"));
		GameObject shop = null;
		RunUntil(() => (shop = GameObject.Find("PurchaseFullDialog")) != null && GameObject.Find("InputBirthdayDialog") != null);
		Assert.Equal(new[] { "BuyButton@gem_sd0", "BuyButton@gem_sd1", "BuyButton@gem_sd2", "BuyButton@gem_sd3" },
			Array.ConvertAll(Array.FindAll(shop.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("BuyButton@")), t => t.name));

		GameObject age = GameObject.Find("InputBirthdayDialog");
		EngineHost.RunFrames(30);
		Find(age, "Input_0").GetComponent<UIInput>().value = "1985";
		Find(age, "Input_1").GetComponent<UIInput>().value = "3";
		Find(age, "Input_2").GetComponent<UIInput>().value = "7";
		Tap(age, "AgeButton");
		EngineHost.RunFrames(30);
		Tap(age, "ButtonPositive");
		RunUntil(() => Answers(shop.GetComponent<PurchaseDialog>(), PurchaseDialog.STATE.TIER_SELECT));

		GameMain.mBuyGemCheckDone = false;
		Tap(shop, "BuyButton@gem_sd1");
		GameObject message = null;
		RunUntil(() => (message = Find(shop.transform.parent.gameObject, "ConfirmDialog")) != null);
		EngineHost.RunFrames(30);
		Assert.Equal(Localization.Get("Purchase cancel"), Text(message, "Desc"));
		Assert.False(GameMain.mBuyGemCheckDone);
		Assert.False(PurchaseManager.LogData.HasPLog());
		Assert.Equal(0, game.mPlayer.Dollar);
		Assert.Equal(0, mServer.Users[game.mPlayer.UUID].PaidGem);
		// back on the list: another tap asks the server again
		Tap(message, "ButtonPositive");
		RunUntil(() => message == null && Answers(shop.GetComponent<PurchaseDialog>(), PurchaseDialog.STATE.TIER_SELECT));
		GameMain.mChargeCheckCheckDone = false;
		Tap(shop, "BuyButton@gem_sd1");
		RunUntil(() => GameMain.mChargeCheckCheckDone);
	}

	// The boot reads the game profile: the notice dialog loads the server's first notice page.
	[Fact]
	public void NoticeDialogLoadsTheServersNoticePage()
	{
		CreateStart(mDir);
		RunUntil(() => GameMain.IsLoaded);
		InformationManager.Instance.MightUpdateInfo(false);
		RunUntil(() => InformationManager.Instance.IsConnectDone);

		NoticeDialog dialog = Open<NoticeDialog>();
		dialog.Init(NoticeDialog.MODE.NOTICE);
		EngineHost.RunFrames(40);
		WebViewObject web = dialog.GetComponentInChildren<WebViewObject>();
		Assert.Equal(mServer.BaseUrl + "notice/1", typeof(WebViewObject).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web));
		// two pages: a "next" button
		Assert.NotNull(Find(dialog.gameObject, "ButtonPositive"));
	}

	// A nickname given on one run is the player's again when the server stand-in has restarted:
	// the boot's sign-in and nickname check bring it back.
	[Fact]
	public void SavedUserComesBackWithTheirNickname()
	{
		CreateStart(mDir);
		RunUntil(() => GameMain.IsLoaded);
		GameMain game = GameMain.Instance;
		int uuid = game.mPlayer.UUID;
		game.Network_NicknameEdit("Rin");
		RunUntil(() => GameMain.mNickNameCheckDone);
		mServer.Stop();

		mServer = StartServer(new GameServer { SaveFile = Path.Combine(mDir, "server.json") });
		game.Network_UserAuth();
		RunUntil(() => GameMain.mUserAuthCheckDone);
		game.Network_NicknameCheck();
		RunUntil(() => GameMain.mNickNameCheckDone);
		Assert.Equal(uuid, game.mPlayer.UUID);
		Assert.Equal("Rin", game.mPlayer.Data.NickName);
	}
}

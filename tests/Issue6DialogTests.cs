using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestScene;

// The age, notice and purchase dialogs of issue 6, through the game's own code.
[Collection("Engine")]
public class Issue6DialogTests : IDisposable
{
	private readonly GameMain mGame = CreateGame("issue6dlg");

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
		Prime31.GoogleIAB.TestPurchaseSucceeds = false;
	}

	private static void SetDate(GameObject dialog, string year, string month, string day)
	{
		Find(dialog, "Input_0").GetComponent<UIInput>().value = year;
		Find(dialog, "Input_1").GetComponent<UIInput>().value = month;
		Find(dialog, "Input_2").GetComponent<UIInput>().value = day;
	}

	// A blank year counts as 1900 and is refused with the error dialog; a real date goes through
	// the re-confirmation dialog and reaches the callback as "yyyyMMdd".
	[Fact]
	public void AgeConfirmationRefusesBlankYearAndHandsOnConfirmedDate()
	{
		GameObject go = Util.CreateGameObject("InputBirthdayDialog", mGame.mAnchor.gameObject);
		AgeConfirmationDialog dialog = go.AddComponent<AgeConfirmationDialog>();
		string got = null;
		dialog.SetClosedCallback(b => got = b);
		EngineHost.RunFrames(30);

		SetDate(go, "", "3", "7");
		Tap(go, "AgeButton");
		EngineHost.RunFrames(30);
		GameObject error = Find(go, "Map_destroy_Dialog");
		Assert.NotNull(error);
		Assert.Null(Find(go, "Age2_Dialog"));
		Tap(error, "ButtonPositive");
		EngineHost.RunFrames(60);

		SetDate(go, "1985", "3", "7");
		Tap(go, "AgeButton");
		EngineHost.RunFrames(30);
		GameObject confirm = Find(go, "Age2_Dialog");
		Assert.NotNull(confirm);
		Tap(confirm, "ButtonPositive");
		EngineHost.RunFrames(90);
		Assert.Equal("19850307", got);
		Assert.True(go == null);
	}

	// The notice dialog loads the first of InformationManager's notice URLs into its web view,
	// which shows once the page has finished.
	[Fact]
	public void NoticeDialogLoadsTheNoticeUrlIntoItsWebView()
	{
		InformationManager.CreateInstance();
		mGame.GameProfile.InfoURL = new System.Collections.Generic.List<string> { "http://127.0.0.1/notice/1.html", "http://127.0.0.1/notice/2.html" };
		mGame.GameProfile.InfoCount = 2;
		mGame.mPlayer = new Player();
		InformationManager.Instance.MightUpdateInfo(false);
		RunUntil(() => InformationManager.Instance.IsConnectDone);
		Assert.Equal("http://127.0.0.1/notice/1.html", InformationManager.Instance.URL[0]);

		GameObject go = Util.CreateGameObject("NoticeDialog", mGame.mAnchor.gameObject);
		NoticeDialog dialog = go.AddComponent<NoticeDialog>();
		dialog.Init(NoticeDialog.MODE.NOTICE);
		EngineHost.RunFrames(40);

		WebViewObject web = go.GetComponentInChildren<WebViewObject>();
		Assert.Equal("http://127.0.0.1/notice/1.html", typeof(WebViewObject).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web));
		Assert.True((bool)typeof(WebViewObject).GetField("mVisible", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web));
		// not the last page: a "next" button, no check box
		Assert.NotNull(Find(go, "ButtonPositive"));
		Assert.Null(Find(go, "CloseButton"));
	}

	// The purchase dialog authenticates, asks the server whether the pack may be bought, and when
	// the store answers "cancelled" shows "Purchase cancel" and goes back to the pack list without
	// crediting gems.
	[Fact]
	public void PurchaseCancelledByStoreShowsCancelAndReturnsToList()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			mGame.mPlayer = new Player();
			UserDataInfo.Instance.ReCreateAuthKey(false);
			mGame.InitNetwork();
			mGame.InitPurchase();
			RunUntil(() => PurchaseManager.instance.IsInitialized);
			PurchaseManager.LogData = new PurchaseLog();
			// the segment profile puts three packs on sale (the list centres on its third row); the
			// player's birthday is on record
			foreach (string id in new[] { "gem_sd0", "gem_sd1", "gem_sd2" })
			{
				CampaignSaleEntry sale = new CampaignSaleEntry();
				sale.IapName = id;
				sale.Enable = 1;
				mGame.SegmentProfile.IAPSaleList.Add(sale);
			}
			Assert.True(mGame.Network_UserAuth());
			RunUntil(() => GameMain.mUserAuthCheckDone);
			Assert.True(mGame.Network_SetBirthday("19850307"));
			RunUntil(() => GameMain.mSetBirthdayCheckDone);

			GameObject go = Util.CreateGameObject("PurchaseDialog", mGame.mAnchor.gameObject);
			PurchaseDialog dialog = go.AddComponent<PurchaseDialog>();
			GameMain.mChargeCheckCheckDone = false;
			GameMain.mBuyGemCheckDone = false;
			GameObject buy = null;
			RunUntil(() => (buy = Find(go, "BuyButton@gem_sd1")) != null && !dialog.GetBusy());
			for (int i = 0; i < 50; i++)
			{
				EngineHost.RunFrame();
				Thread.Sleep(5);
			}

			UICamera.Tap(buy);
			RunUntil(() => GameMain.mChargeCheckCheckDone);
			Assert.True(GameMain.mChargeCheckSucceed);
			GameObject message = null;
			RunUntil(() => (message = Find(mGame.mAnchor.gameObject, "ConfirmDialog")) != null);
			EngineHost.RunFrames(30);
			Assert.Equal(Localization.Get("Purchase cancel"), Find(message, "Desc").GetComponent<UILabel>().text);

			Tap(message, "ButtonPositive");
			EngineHost.RunFrames(60);
			Assert.True(message == null);
			// back on the list: another tap starts a new check
			GameMain.mChargeCheckCheckDone = false;
			UICamera.Tap(buy);
			RunUntil(() => GameMain.mChargeCheckCheckDone);
			Assert.False(GameMain.mBuyGemCheckDone);
			Assert.False(PurchaseManager.LogData.HasPLog());
		}
		finally
		{
			server.Stop();
		}
	}
}

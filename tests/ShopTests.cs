using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// The shop: buying a shop item with gems, the booster message, the gem sale and the series button.
[Collection("Engine")]
public class ShopTests : IDisposable
{
	private const int ITEM = 501;
	private readonly GameMain mGame;
	private GameServer mServer;

	public ShopTests()
	{
		mGame = Boot("shop");
		mGame.mPlayer = new Player();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
		if (mServer != null)
		{
			mServer.Stop();
		}
	}

	private void StartServer(int a_freeGem)
	{
		mServer = TestScene.StartServer(new GameServer { StartFreeGem = a_freeGem });
		UserDataInfo.Instance.ReCreateAuthKey(false);
		mGame.InitNetwork();
		// signed in, with the server's sales (its segment profile)
		Assert.True(mGame.Network_UserAuth());
		RunUntil(() => GameMain.mUserAuthCheckDone);
		Assert.True(mGame.Network_GetSegmentProfile(string.Empty, string.Empty));
		RunUntil(() => GameMain.mSegmentProfileCheckDone);
	}

	// the server's sales and the store, with the birthday that lets the player buy
	private void StartStore(int a_freeGem)
	{
		StartServer(a_freeGem);
		mGame.InitPurchase();
		RunUntil(() => PurchaseManager.instance.IsInitialized);
		PurchaseManager.LogData = new PurchaseLog();
		Assert.True(mGame.Network_SetBirthday("19850307"));
		RunUntil(() => GameMain.mSetBirthdayCheckDone);
	}

	// The shipped sale item of 30 gems holding 3 wave bombs; the server sells it with 2 left to buy for one day.
	private BuyBoosterDialog OpenBuyBooster(out GameObject go, List<BuyBoosterDialog.SELECT_ITEM> closed)
	{
		ShopItemData item = mGame.mShopItemData[ITEM];
		go = Util.CreateGameObject("BuyBoosterDialog", mGame.mAnchor.gameObject);
		BuyBoosterDialog dialog = go.AddComponent<BuyBoosterDialog>();
		dialog.Init(item);
		dialog.SetClosedCallback((d, i) => closed.Add(i));
		RunUntil(() => Answers(dialog, BuyBoosterDialog.STATE.MAIN));
		return dialog;
	}

	// Opening authenticates and reads the gem count, then shows the item, its price, buy limit and
	// sale end; confirming the gem use buys through the server, which takes the gems, and the item
	// is recorded and saved before the result dialog.
	[Fact]
	public void BuyBoosterWithEnoughGemsConfirmsBuysAndRecordsTheItem()
	{
		StartServer(100);
		List<BuyBoosterDialog.SELECT_ITEM> closed = new List<BuyBoosterDialog.SELECT_ITEM>();
		GameObject go;
		OpenBuyBooster(out go, closed);
		Assert.True(GameMain.mUserAuthSucceed);
		Assert.Equal(100, mGame.mPlayer.Dollar);
		Assert.Equal(Localization.Get("ShopItem_WaveBomb3"), Text(go, "Title"));
		Assert.Equal("30", Text(go, "Price"));
		Assert.Equal("2 left", Text(go, "LimitDesc"));
		Assert.StartsWith("Sale ends " + DateTime.Now.AddDays(1).Month + "/" + DateTime.Now.AddDays(1).Day, Text(go, "RedDesc"));
		Assert.NotNull(Find(Find(go, "BoosterBoardIn"), "ItemIcon"));

		Tap(go, "BuyButton");
		GameObject confirm = null;
		RunUntil(() => (confirm = Find(mGame.mAnchor.gameObject, "GemUseConfirmDialog")) != null);
		EngineHost.RunFrames(30);
		Assert.Equal("Use 30 gems?", Text(confirm, "Desc"));
		GameMain.mBuyItemCheckDone = false;
		Tap(confirm, "ButtonPositive");
		GameObject result = null;
		RunUntil(() => (result = Find(mGame.mAnchor.gameObject, "TuxedDialog")) != null);
		Assert.True(GameMain.mBuyItemSucceed);
		Assert.Equal(70, mGame.mPlayer.Dollar);
		Assert.Contains(ITEM, mServer.Users[mGame.mPlayer.UUID].Items);
		Assert.Equal(3, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.WAVE_BOMB));
		Assert.Equal(1, mGame.mPlayer.Data.PurchaseItemCount[ITEM][4]);
		Assert.Contains("PurchaseItemCount", File.ReadAllText(Path.Combine(Application.persistentDataPath, Constants.SAVE_FILE)));

		EngineHost.RunFrames(30);
		Tap(result, "ButtonPositive");
		RunUntil(() => closed.Count == 1);
		Assert.Equal(BuyBoosterDialog.SELECT_ITEM.BUY_COMPLETE, closed[0]);
	}

	// With fewer gems than the price the buy button asks to top up; yes opens the gem shop, whose rows
	// show the store's prices, and leaving it unpaid buys nothing.
	[Fact]
	public void BuyBoosterWithTooFewGemsOffersTheGemShopWhichEndsUnpaid()
	{
		StartStore(10);
		List<BuyBoosterDialog.SELECT_ITEM> closed = new List<BuyBoosterDialog.SELECT_ITEM>();
		GameObject go;
		BuyBoosterDialog dialog = OpenBuyBooster(out go, closed);
		GameMain.mBuyItemCheckDone = false;

		Tap(go, "BuyButton");
		GameObject confirm = null;
		RunUntil(() => (confirm = Find(mGame.mAnchor.gameObject, "ConfirmDialog")) != null);
		EngineHost.RunFrames(30);
		Assert.Null(Find(mGame.mAnchor.gameObject, "GemUseConfirmDialog"));
		Assert.Equal(Localization.Get("NoMoreSD_Desc"), Text(confirm, "Desc"));
		Tap(confirm, "ButtonPositive");
		GameObject shop = null;
		RunUntil(() => (shop = Find(mGame.mAnchor.gameObject, "PurchaseFullDialog")) != null && Answers(shop.GetComponent<PurchaseDialog>(), PurchaseDialog.STATE.TIER_SELECT));
		Assert.Equal(new[] { "¥120", "¥600", "¥1,200", "¥2,400" }, shop.GetComponentsInChildren<UILabel>().Where(l => l.name == "Price").Select(l => l.text));

		Tap(shop, "ButtonCancel");
		RunUntil(() => shop == null && Answers(dialog, BuyBoosterDialog.STATE.MAIN));
		Assert.Equal(10, mGame.mPlayer.Dollar);
		Assert.False(GameMain.mBuyItemCheckDone);
		Assert.Empty(mServer.Users[mGame.mPlayer.UUID].Items);
		Assert.Equal(0, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.WAVE_BOMB));
		// back on the item: cancel closes it
		Tap(go, "ButtonCancel");
		RunUntil(() => closed.Count == 1);
		Assert.Equal(BuyBoosterDialog.SELECT_ITEM.CANCEL, closed[0]);
	}

	// The sale ends while the item is open: the buy button then says the sale is over, and closing
	// that message closes the item reporting cancelled, with no gems spent.
	[Fact]
	public void BuyBoosterAfterTheSaleEndedReportsCancelled()
	{
		StartServer(100);
		// the server's one-day sale of the item ends 2 seconds from now
		long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
		mServer.Users[mGame.mPlayer.UUID].Created = end - 86400;
		Assert.True(mGame.Network_GetSegmentProfile(string.Empty, string.Empty));
		RunUntil(() => GameMain.mSegmentProfileCheckDone);
		List<BuyBoosterDialog.SELECT_ITEM> closed = new List<BuyBoosterDialog.SELECT_ITEM>();
		GameObject go;
		OpenBuyBooster(out go, closed);
		RunUntil(() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() > end);

		Tap(go, "BuyButton");
		GameObject confirm = null;
		RunUntil(() => (confirm = Find(mGame.mAnchor.gameObject, "ConfirmDialog")) != null && !confirm.GetComponent<ConfirmDialog>().GetBusy());
		Assert.Null(Find(mGame.mAnchor.gameObject, "GemUseConfirmDialog"));
		Assert.Equal(Localization.Get("ShopItemTitle_BuySale_Timeout"), Text(confirm, "Title"));
		Tap(confirm, "ButtonPositive");
		RunUntil(() => closed.Count == 1);
		Assert.Equal(BuyBoosterDialog.SELECT_ITEM.CANCEL, closed[0]);
		Assert.Equal(100, mGame.mPlayer.Dollar);
		Assert.Empty(mServer.Users[mGame.mPlayer.UUID].Items);
	}

	// The gem shop with only two packs on sale lists both, and a tap on a pack's buy button goes on
	// to the purchase, which the store answers as cancelled.
	[Fact]
	public void GemShopWithTwoPacksBuys()
	{
		StartStore(10);
		// the server stand-in sells four packs (three once the last one's week is over): only the first two stay on sale
		mGame.SegmentProfile.IAPSaleList.RemoveRange(2, mGame.SegmentProfile.IAPSaleList.Count - 2);
		PurchaseDialog shop = PurchaseDialog.CreatePurchaseDialog(mGame.mAnchor.gameObject);
		RunUntil(() => Answers(shop, PurchaseDialog.STATE.TIER_SELECT));
		Assert.Equal(new[] { "¥120", "¥600" }, shop.GetComponentsInChildren<UILabel>().Where(l => l.name == "Price").Select(l => l.text));

		Tap(shop.gameObject, "BuyButton@gem_sd0");
		GameObject message = null;
		RunUntil(() => (message = Find(mGame.mAnchor.gameObject, "ConfirmDialog")) != null && !message.GetComponent<ConfirmDialog>().GetBusy());
		Assert.Equal(Localization.Get("Purchase cancel"), Text(message, "Desc"));
		Assert.Equal(10, mServer.Users[mGame.mPlayer.UUID].FreeGem);
	}

	// The board-clearing booster shows its use message with a confirm button; an unusable one
	// shows the cannot-use message, and cancel fires the cancel trigger and reports cancelled.
	[Fact]
	public void BoosterMessageShowsUseOrCannotUseAndReportsTheChoice()
	{
		List<string> got = new List<string>();
		GameObject go = Util.CreateGameObject("BoosterMessageDialog", mGame.mAnchor.gameObject);
		BoosterMessageDialog dialog = go.AddComponent<BoosterMessageDialog>();
		dialog.Init(Def.BOOSTER_KIND.BLOCK_CRUSH, false, () => got.Add("trigger"));
		dialog.SetClosedCallback((k, c) => got.Add(k + " " + c));
		EngineHost.RunFrames(40);
		Assert.Equal(Localization.Get("BoosterUse_BLOCK_CRUSH"), Text(go, "Desc"));
		Tap(go, "Enter");
		RunUntil(() => got.Count == 1);
		Assert.Equal("BLOCK_CRUSH False", got[0]);

		got.Clear();
		go = Util.CreateGameObject("BoosterMessageDialog", mGame.mAnchor.gameObject);
		dialog = go.AddComponent<BoosterMessageDialog>();
		dialog.Init(Def.BOOSTER_KIND.WAVE_BOMB, false, () => got.Add("trigger"), false);
		dialog.SetClosedCallback((k, c) => got.Add(k + " " + c));
		EngineHost.RunFrames(40);
		Assert.Equal(Localization.Get("BoosterUseNg_WAVE_BOMB"), Text(go, "Desc"));
		Assert.Null(Find(go, "Enter"));
		Tap(go, "ButtonCancel");
		RunUntil(() => got.Count == 2);
		Assert.Equal(new[] { "trigger", "WAVE_BOMB True" }, got);
	}

	// The server's gem sale (campaign 7: pack gem_sd1 for three days from the user's start) shows its
	// end time, banner and store price, counts each view and reports the shop button or cancel.
	[Fact]
	public void CampaignDialogShowsTheSaleCountsViewsAndReportsTheChoice()
	{
		StartServer(0);
		mGame.InitPurchase();
		RunUntil(() => PurchaseManager.instance.IsInitialized);
		Assert.True(mGame.Network_CampaignCheck(true));
		RunUntil(() => GameMain.mCampaignCheckDone);
		DateTime end = DateTimeOffset.FromUnixTimeSeconds(mServer.Users[mGame.mPlayer.UUID].Created).LocalDateTime.AddDays(3);
		List<CampaignDialog.SELECT_ITEM> got = new List<CampaignDialog.SELECT_ITEM>();
		foreach (string button in new[] { "ButtonCampaign", "ButtonCancel" })
		{
			GameObject go = Util.CreateGameObject("CampaignDialog", mGame.mAnchor.gameObject);
			CampaignDialog dialog = go.AddComponent<CampaignDialog>();
			dialog.Init(7);
			dialog.SetClosedCallback(i => got.Add(i));
			EngineHost.RunFrames(40);
			Assert.Equal(string.Format("Gem sale until {0}/{1} {2:00}:{3:00}", end.Month, end.Day, end.Hour, end.Minute), Text(go, "Title"));
			Assert.NotNull(Find(go, "Banner"));
			Assert.Equal(PurchaseManager.instance.GetItemFromKIND(PItem.KIND.SD1).FormattedPrice, Text(go, "Price"));
			Tap(go, button);
			RunUntil(() => go == null);
		}
		Assert.Equal(new[] { CampaignDialog.SELECT_ITEM.POSITIVE, CampaignDialog.SELECT_ITEM.NEGATIVE }, got);
		Assert.Equal(2, ServerCramVariableData.Load().PurchaseCampaign[7].ShowDialogCount);
	}

	// The series button reports its series when pressed, and not while disabled.
	[Fact]
	public void SeriesCampaignButtonReportsItsSeries()
	{
		SeriesCampaignButton button = SeriesCampaignButton.Make(mGame.mAnchor.gameObject, Def.SERIES.SM_S, Vector3.zero, 10);
		List<Def.SERIES> got = new List<Def.SERIES>();
		button.SetCallback(s => got.Add(s));
		RunUntil(() => button.IsLoaded);
		button.SetEnable(false);
		Tap(button.gameObject, "JellyButton");
		Assert.Empty(got);
		button.SetEnable(true);
		Tap(button.gameObject, "JellyButton");
		Assert.Equal(new[] { Def.SERIES.SM_S }, got);
	}

	// a stage being played (score 6000 of a 1000/5000/20000 stage) by a player with no hearts
	private void PlayStage(Def.SERIES a_series, short a_eventID)
	{
		mGame.mCurrentStage = new SMStageDataImpl { Series = a_series, EventID = a_eventID, StageNumber = Def.GetStageNo(1, 0), WinType = Def.STAGE_WIN_CONDITION.SCORE, BronzeScore = 1000, SilverScore = 5000, GoldScore = 20000 };
		PuzzleManager manager = new GameObject("PuzzleManager").AddComponent<PuzzleManager>();
		manager.mScore = 6000;
		manager.mFieldWidth = 3;
		manager.mFieldHeight = 3;
	}

	// the heart dialog a_caller opened, ready for a tap on its buy button
	private GameObject BuyHeart(GameObject a_caller, string a_button)
	{
		EngineHost.RunFrames(60);
		Tap(a_caller, a_button);
		GameObject heart = null;
		RunUntil(() => (heart = Find(mGame.mAnchor.gameObject, "HeartDialog")) != null && Answers(heart.GetComponent<BuyHeartDialog>(), BuyHeartDialog.STATE.MAIN));
		Assert.Equal("10", Text(heart, "Price"));
		Tap(heart, "BuyButton");
		return heart;
	}

	// Re-lottery with no hearts: OK opens the heart dialog; with 20 gems its buy button asks to use
	// 10, buys the shipped 5 hearts through the server (which takes the gems), and the re-lottery
	// dialog then counts as having hearts: OK draws again.
	[Fact]
	public void ReLotteryWithNoHeartsBuysHeartsWithGems()
	{
		StartServer(20);
		ReLotteryDialog dialog = Open<ReLotteryDialog>();
		dialog.Init(ReLotteryDialog.MODE.HEART_LESS, 0, string.Empty);
		List<ReLotteryDialog.SELECT_ITEM> got = new List<ReLotteryDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		GameObject heart = BuyHeart(dialog.gameObject, "ButtonOK");
		GameObject confirm = null;
		RunUntil(() => (confirm = Find(mGame.mAnchor.gameObject, "GemUseConfirmDialog")) != null);
		EngineHost.RunFrames(30);
		Assert.Equal("Use 10 gems?", Text(confirm, "Desc"));
		Tap(confirm, "ButtonPositive");
		RunUntil(() => heart == null);
		Assert.Equal(5, mGame.mPlayer.LifeCount);
		Assert.Equal(10, mGame.mPlayer.Dollar);
		Assert.Equal(10, mServer.Users[mGame.mPlayer.UUID].FreeGem);
		Assert.Contains(BuyHeartDialog.HEART_ITEM, mServer.Users[mGame.mPlayer.UUID].Items);
		Assert.Empty(got);

		EngineHost.RunFrames(10);
		Tap(dialog.gameObject, "ButtonOK");
		RunUntil(() => got.Count == 1);
		Assert.Equal(ReLotteryDialog.SELECT_ITEM.OK, got[0]);
	}

	// A lost stage with no hearts and 5 gems: retry opens the heart dialog, whose buy button only
	// offers to top up gems; declining buys nothing, and after cancel retry opens it again.
	[Fact]
	public void FinishDialogWithNoHeartsAndTooFewGemsIsRefused()
	{
		StartServer(5);
		PlayStage(Def.SERIES.SM_FIRST, 0);
		FinishDialog dialog = Open<FinishDialog>();
		List<FinishDialog.SELECT_ITEM> got = new List<FinishDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		GameObject heart = BuyHeart(dialog.gameObject, "ButtonRetry");
		GameObject confirm = null;
		RunUntil(() => (confirm = Find(mGame.mAnchor.gameObject, "ConfirmDialog")) != null);
		EngineHost.RunFrames(30);
		Assert.Null(Find(mGame.mAnchor.gameObject, "GemUseConfirmDialog"));
		Assert.Equal(Localization.Get("NoMoreSD_Desc"), Text(confirm, "Desc"));
		Tap(confirm, "ButtonNegative");
		RunUntil(() => confirm == null);
		EngineHost.RunFrames(10);
		Tap(heart, "ButtonCancel");
		RunUntil(() => heart == null);
		Assert.Equal(0, mGame.mPlayer.LifeCount);
		Assert.Equal(5, mGame.mPlayer.Dollar);
		Assert.Empty(mServer.Users[mGame.mPlayer.UUID].Items);
		BuyHeart(dialog.gameObject, "ButtonRetry");
		Assert.Empty(got);
	}

	// A star-event stage won with 2 stars by a player holding the shipped star-get chance's booster
	// (2 rainbows from the booster accessory): the chance asks, and yes takes a rainbow and sends the
	// win dialog to the star-get play, the first time and the next.
	[Fact]
	public void StarGetChanceTakesABoosterTheFirstTimeAndTheNext()
	{
		mGame.LoadEventPageData(3);
		mGame.mPlayer.Data.CurrentEventID = 3;
		PlayStage(Def.SERIES.SM_EV, 3);
		Open<GetAccessoryDialog>().Init(mGame.GetAccessoryData(11), 1);
		for (int left = 1; left >= 0; left--)
		{
			WinDialog dialog = Open<WinDialog>();
			dialog.Init(2, new SpecialSpawnData[0]);
			List<WinDialog.SELECT_ITEM> got = new List<WinDialog.SELECT_ITEM>();
			dialog.SetClosedCallback(i => got.Add(i));
			GameObject chance = null;
			RunUntil(() => (chance = Find(mGame.mAnchor.gameObject, "BoosterChanceDialog")) != null && !chance.GetComponent<BoosterChanceDialog>().GetBusy());
			Assert.Equal(Localization.Get("Chance_Title_STAR_GET"), Text(chance, "Title"));
			Tap(chance, "ButtonPositive");
			RunUntil(() => got.Count == 1);
			Assert.Equal(WinDialog.SELECT_ITEM.STARGET, got[0]);
			Assert.Equal(left, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
			UnityEngine.Object.Destroy(dialog.gameObject);
		}
	}
}

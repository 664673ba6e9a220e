using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public partial class RewardTests
{
	private readonly GameMain mGame;
	private readonly string mDir;

	public RewardTests()
	{
		mGame = Boot("reward");
		mDir = Application.persistentDataPath;
		mGame.mPlayer = new Player();
	}

	// Gift rows sort newest first; a category-18 gift counts down to its expiry every frame, and a
	// past expiry shows 0:00.
	[Fact]
	public void GiftListItemSortsNewestFirstAndCountsDownCategory18()
	{
		GiftListItem old = GiftListItem.Make(new GiftItem { Data = new GiftItemData(), CreateTimeEpoch = 100 }, null, null);
		GiftListItem young = GiftListItem.Make(new GiftItem { Data = new GiftItemData(), CreateTimeEpoch = 300 }, null, null);
		List<GiftListItem> rows = new List<GiftListItem> { old, young };
		rows.Sort();
		Assert.Same(young, rows[0]);

		GiftListItem help = GiftListItem.Make(new GiftItem { Data = new GiftItemData { ItemCategory = 18 } }, null, DateTime.Now.AddMinutes(5).AddSeconds(30));
		help.message = Util.CreateLabel("Message", mGame.gameObject, null);
		help.Update();
		Assert.Equal(Util.MakeLText("FriendHelpBeRequest01") + "\n" + Util.MakeLText("FriendHelpBeRequest_Time", 5, 29), help.message.text);
		help.expired = DateTime.Now.AddMinutes(-1);
		help.Update();
		Assert.EndsWith(Util.MakeLText("FriendHelpBeRequest_Time", 0, 0), help.message.text);
	}

	// The daily challenge sheet's reward ID leads through the shipped reward list to its accessory,
	// a partner; an ID the list lacks gives -1.
	[Fact]
	public void DailyChallengeRewardListGivesTheSheetRewardsAccessory()
	{
		int id = mGame.mDailyChallengeData[0][0].GetRewardID(0);
		AccessoryData reward = mGame.GetAccessoryData(mGame.mDailyChallengeRewardList.GetAccessoryID(id));
		Assert.Equal(AccessoryData.ACCESSORY_TYPE.PARTNER, reward.AccessoryType);
		Assert.Equal(-1, mGame.mDailyChallengeRewardList.GetAccessoryID(99));
	}

	// the shipped trophy item: 3 rainbows for 30 trophies
	private TrophyItemListItem TrophyItem(int a_limit)
	{
		return new TrophyItemListItem { limit = a_limit, data = mGame.mTrophyItemData[0] };
	}

	// The detail dialog offers Exchange only when the trophies cover the price; a tap on it
	// reports BUY with the item. Short of trophies, the button is a gray picture.
	[Theory]
	[InlineData(30, true)]
	[InlineData(29, false)]
	public void TrophyDetailDialogOffersExchangeOnlyWhenTrophiesCoverThePrice(int a_trophy, bool a_offered)
	{
		mGame.mPlayer.Data.TrophyNum = a_trophy;
		TrophyItemListItem item = TrophyItem(1);
		TrophyDetailDialog dialog = Open<TrophyDetailDialog>();
		dialog.Init(item);
		TrophyItemListItem gotItem = null;
		TrophyDetailDialog.SELECT_ITEM got = TrophyDetailDialog.SELECT_ITEM.CANCEL;
		dialog.SetClosedCallback((i, s) => { gotItem = i; got = s; });
		EngineHost.RunFrames(40);

		GameObject buy = FindAny(dialog.gameObject, "BuyButton");
		Assert.Equal(a_offered, buy.GetComponent<UIButton>() != null);
		if (a_offered)
		{
			UICamera.Tap(buy);
			EngineHost.RunFrames(60);
			Assert.Same(item, gotItem);
			Assert.Equal(TrophyDetailDialog.SELECT_ITEM.BUY, got);
		}
	}

	// After an exchange the dialog shows the bundle got: the booster's icon and its count.
	[Fact]
	public void TrophyExchangeDialogShowsTheBundleGot()
	{
		TrophyExchangeDialog dialog = Open<TrophyExchangeDialog>();
		dialog.Init(TrophyItem(1));
		EngineHost.RunFrames(40);
		Assert.Equal("icon_booster_rainbow", FindAny(dialog.gameObject, "IconImage").GetComponent<UISprite>().spriteName);
		string name = Localization.Get("Booster_RAINBOW");
		Assert.Equal(string.Format(Localization.Get("GetAccessory_Item_DescA"), name, 3), FindAny(dialog.gameObject, "Desc").GetComponent<UILabel>().text);
	}

	// A partner raised to level 5 by GrowupResultDialog advances the HERO mission and the save keeps
	// it: the gauge shows the shipped mission's first step (reward 3); after a restart a second
	// partner's level 5 shows only the new step, the second (reward 8).
	[Fact]
	public void PartnerAtLevel5AdvancesTheHeroMissionKeptOverARestart()
	{
		Boot("reward", mDir);
		Assert.Equal("3", RaiseToLevel5AndShowTheMission(0));
		Boot("reward", mDir);
		Assert.Equal("8", RaiseToLevel5AndShowTheMission(1));
	}

	// partner a_id, at level 4, raised by the growth result dialog; the mission gauge dialog then
	// shows the mission, and the reward of its gauge's step is returned
	private static string RaiseToLevel5AndShowTheMission(int a_id)
	{
		GameMain game = GameMain.Instance;
		game.mPlayer.UnlockCompanion(a_id);
		game.mPlayer.AddCompanionLevel(a_id, 3);
		Open<GrowupResultDialog>().Init(null, a_id, true);
		MissionGaugeUpDialog dialog = Open<MissionGaugeUpDialog>();
		dialog.Init(new List<int> { 1 }, MissionGaugeUpDialog.CLEARDATA.FIRSTWIN);
		EngineHost.RunFrames(40);
		Assert.Equal("Mission_Hero", FindAny(dialog.gameObject, "Mission_Title").GetComponent<UILabel>().text);
		return FindAny(dialog.gameObject, "Price").GetComponent<UILabel>().text;
	}

	// The daily page dialog loads its URL into the web view once open, and shows the view when
	// the page has finished.
	[Fact]
	public void SPDailyDialogShowsItsPageInTheWebView()
	{
		SPDailyDialog dialog = Open<SPDailyDialog>();
		dialog.Init("http://127.0.0.1/spdaily.html");
		EngineHost.RunFrames(40);
		WebViewObject web = dialog.GetComponentInChildren<WebViewObject>();
		Assert.Equal("http://127.0.0.1/spdaily.html", typeof(WebViewObject).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web));
		Assert.True((bool)typeof(WebViewObject).GetField("mVisible", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web));
	}

	// The substitute dialog lists one cell per substitute accessory of the shipped table (gems,
	// then 2 rainbows), with its icon and count.
	[Fact]
	public void AlternateRewardDialogListsTheSubstituteItems()
	{
		List<AccessoryData> data = mGame.mAlternateRewardData[0].RewardList.ConvertAll(mGame.GetAccessoryData);
		AlternateRewardDialog dialog = Open<AlternateRewardDialog>();
		dialog.Init(data);
		EngineHost.RunFrames(40);
		Assert.Equal("icon_84jem", FindAny(dialog.gameObject, "Board_0").GetComponent<UISprite>().spriteName);
		Assert.Equal("icon_booster_rainbow_off", FindAny(dialog.gameObject, "Board_1").GetComponent<UISprite>().spriteName);
		Assert.Equal(string.Format(Localization.Get("Gift_Number"), 2), FindAny(FindAny(dialog.gameObject, "Board_1"), "RewardNum").GetComponent<UILabel>().text);
	}

	// The partner kind offers Exchange when the trophies cover the price and reports BUY on a tap;
	// the already-partner kind shows the sold-out button once the limit is used up.
	[Fact]
	public void TrophyPartnerKindsOfferExchangeOrSoldOut()
	{
		AccessoryData partner = mGame.GetAccessoryData(1446);
		mGame.mPlayer.Data.TrophyNum = 30;
		TrophyDetailPartnerDialog detail = Open<TrophyDetailPartnerDialog>();
		detail.Init(partner, TrophyItem(1));
		TrophyDetailPartnerDialog.SELECT_ITEM got = TrophyDetailPartnerDialog.SELECT_ITEM.CANCEL;
		detail.SetClosedCallback(i => got = i);
		EngineHost.RunFrames(40);
		UICamera.Tap(FindAny(detail.gameObject, "ButtonClose"));
		EngineHost.RunFrames(60);
		Assert.Equal(TrophyDetailPartnerDialog.SELECT_ITEM.BUY, got);

		TrophyItemListItem soldOut = TrophyItem(0);
		TrophyAlreadyPartnerDialog already = Open<TrophyAlreadyPartnerDialog>();
		already.Init(partner, soldOut);
		EngineHost.RunFrames(40);
		Assert.Equal("LC_soldout", FindAny(already.gameObject, "BuyButton").GetComponent<UIButton>().normalSprite);
		Assert.Null(FindAny(already.gameObject, "ButtonClose"));
	}

	// The stamp card draws the stamps already got, stamps the new ones one by one, and when the
	// card fills plays the completion and reports the card's reward on close.
	[Fact]
	public void GetSPStampDialogPlaysItsStamps()
	{
		mGame.EventProfile.SDailyEvent = new EventProfile.SDailyEventInfo { SpecialEventID = 0, HowToUrl = "http://127.0.0.1/howto" };
		mGame.mPlayer.Data.SPDailyCount[0] = 24;
		ResourceManager.LoadSsAnimation("EFFECT_STAMP_DAILY").SsAnime.PartList = new SsPartRes[] { new SsPartRes { Name = "stamp" } };

		GetSPStampDialog dialog = Open<GetSPStampDialog>();
		dialog.Init(mGame.GetAccessoryData(12));
		int after = -1;
		AccessoryData reward = null;
		dialog.SetClosedCallback((i, a) => { after = i; reward = a; });
		EngineHost.RunFrames(40);
		Assert.Equal(21, CountNamed(dialog.gameObject, "IconImage"));
		for (int i = 0; i < 300 && FindAny(dialog.gameObject, "ButtonOK") == null; i++)
		{
			EngineHost.RunFrame();
		}
		Assert.Equal(3, CountNamed(dialog.gameObject, "SPStampSSS"));
		Assert.True(dialog.IsAfterComplete);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonOK"));
		EngineHost.RunFrames(60);
		Assert.Equal(0, after);
		Assert.Equal(mGame.mSpecialDailyEventData[0].RewardList[0].RewardID, reward.Index);
	}

	private static int CountNamed(GameObject a_root, string a_name)
	{
		int n = 0;
		foreach (Transform child in a_root.GetComponentsInChildren<Transform>(true))
		{
			if (child.name == a_name)
			{
				n++;
			}
		}
		return n;
	}

	// Once a new player's gacha tutorial ends, the adventure menu shows each login bonus of
	// SMDLoginBonusData in a LoginBonusScreen with its rewards, and gives them: the stand-in's first day (3 hearts, then 2 rainbows) and, when the
	// game resumes a day later, its second (5 gems). Closing one removes it and shows the next; the
	// menu goes back home.
	[Fact]
	public void LoginBonusScreensShowAndGiveEachDaysRewards()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			GameStateManager manager = StartAdvMenu(mDir, false);
			GameMain game = GameMain.Instance;
			TakeLoginBonus(manager, "LC_login_1_5", "x3", "LC_login_1_11", "x2");
			Assert.Equal(3, game.mPlayer.LifeCount);
			Assert.Equal(2, game.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
			server.Users[game.mPlayer.UUID].LastLoginBonus = DateTime.Today.AddDays(-1);
			manager.mGameState.gameObject.SendMessage("OnApplicationPause", false, SendMessageOptions.DontRequireReceiver);
			TakeLoginBonus(manager, "LC_login_1_10", "x5");
			Assert.Equal(5, game.mPlayer.Dollar);
			Assert.Equal(3, game.mPlayer.LifeCount);
		}
		finally
		{
			server.Stop();
		}
	}

	// the adventure menu's login bonus screens, each an icon and a count, closed with a tap, then home
	private void TakeLoginBonus(GameStateManager a_manager, params string[] a_iconAndNum)
	{
		for (int i = 0; i < a_iconAndNum.Length; i += 2)
		{
			GameObject screen = null;
			RunUntil(() => (screen = GameObject.Find("LoginBonusScreen")) != null);
			Assert.Equal(a_iconAndNum[i], Find(screen, "Reward0").GetComponent<UISprite>().spriteName);
			Assert.Equal(a_iconAndNum[i + 1], Text(screen, "RewardNum0"));
			Tap(screen, "Back");
			EngineHost.RunFrames(2);
		}
		GoHome(a_manager);
		EngineHost.RunFrames(10);
		Assert.False(GameMain.Instance.mLoginBonusData.HasLoginData);
		Assert.Null(GameObject.Find("LoginBonusScreen"));
	}
}

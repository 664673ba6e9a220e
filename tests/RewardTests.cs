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
		mGame = CreateGame("reward");
		mDir = Application.persistentDataPath;
		mGame.mPlayer = new Player();
		foreach (Def.BOOSTER_KIND kind in Enum.GetValues(typeof(Def.BOOSTER_KIND)))
		{
			mGame.mBoosterData.Add(new BoosterData { name = "Booster" + kind, iconBuy = "buy_" + kind, iconNameOff = "off_" + kind });
		}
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

	// The substitute-reward record reads back what it writes; the reward list setting gives the
	// stored accessory of an ID, or -1.
	[Fact]
	public void AlternateRewardDataRoundTripsAndRewardListFindsTheAccessory()
	{
		SMAlternateRewardData data = new SMAlternateRewardData { BaseAccessoryID = 42, RewardList = new List<int> { 7, 9 } };
		string path = Path.Combine(mDir, "alt.bin");
		using (JALTAROFileBinaryWriter writer = new JALTAROFileBinaryWriter(path))
		{
			data.Serialize(writer);
		}
		SMAlternateRewardData back = new SMAlternateRewardData();
		using (JALTAROFileBinaryReader reader = new JALTAROFileBinaryReader(path))
		{
			back.Deserialize(reader);
		}
		Assert.Equal(data.GetString(), back.GetString());

		DailyChallengeRewardListSetting setting = ScriptableObject.CreateInstance<DailyChallengeRewardListSetting>();
		setting.Set(new DailyChallengeRewardData { ID = 3, AccessoryID = 1446 });
		setting.Set(new DailyChallengeRewardData { ID = 4, AccessoryID = null });
		Assert.Equal(1446, setting.GetAccessoryID(3));
		Assert.Equal(-1, setting.GetAccessoryID(4));
	}

	private TrophyItemListItem MakeTrophyItem(int a_use, int a_num)
	{
		TrophyItemData data = new TrophyItemData { Category = 1, ItemId = (int)Def.BOOSTER_KIND.RAINBOW, Name = "TrophyItem", Desc = "TrophyItemDesc", IconName = "icon_item", UseTrophy = a_use };
		data.ItemDetail.BundleItems.Add(TrophyItemDetail.ItemKind.RAINBOW, a_num);
		return new TrophyItemListItem { limit = 1, data = data };
	}

	// The detail dialog offers Exchange only when the trophies cover the price; a tap on it
	// reports BUY with the item. Short of trophies, the button is a gray picture.
	[Theory]
	[InlineData(30, true)]
	[InlineData(29, false)]
	public void TrophyDetailDialogOffersExchangeOnlyWhenTrophiesCoverThePrice(int a_trophy, bool a_offered)
	{
		mGame.mPlayer.Data.TrophyNum = a_trophy;
		TrophyItemListItem item = MakeTrophyItem(30, 1);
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
		dialog.Init(MakeTrophyItem(30, 3));
		EngineHost.RunFrames(40);
		Assert.Equal("buy_RAINBOW", FindAny(dialog.gameObject, "IconImage").GetComponent<UISprite>().spriteName);
		string name = Localization.Get("BoosterRAINBOW");
		Assert.Equal(string.Format(Localization.Get("GetAccessory_Item_DescA"), name, 3), FindAny(dialog.gameObject, "Desc").GetComponent<UILabel>().text);
	}

	// The mission gauge dialog builds one row per mission from MissionManager.GetMissionInfo: a
	// play that passes a step fills the gauge and moves the row to the next step's reward.
	[Fact]
	public void MissionGaugeUpDialogFillsItsGaugesFromTheMissionInfo()
	{
		string res = Path.Combine(mDir, "res");
		Directory.CreateDirectory(Path.Combine(res, "Data"));
		using (JALTAROFileBinaryWriter writer = new JALTAROFileBinaryWriter(Path.Combine(res, "Data", "Mission.bin")))
		{
			writer.WriteInt(1);
			writer.WriteInt(5); writer.WriteInt(0); writer.WriteUTF("Mission_Clear", false); writer.WriteInt(2);
			writer.WriteInt(10); writer.WriteInt(3);
			writer.WriteInt(20); writer.WriteInt(8);
		}
		EngineHost.ResourcesFolder = res;
		MissionManager.LoadMissionData();
		MissionInfo info = MissionManager.GetMissionInfo(5);
		info.mValue = 8;
		info.mAddValue = 4;
		List<ShowGuageInfo> steps = MissionManager.GetShowGuageInfo(info);
		Assert.Equal(2, steps.Count);
		Assert.Equal(new[] { 8, 2, 3 }, new[] { steps[0].mCurrentValue, steps[0].mChangeValue, steps[0].mReward });
		Assert.Equal(new[] { 0, 2, 8 }, new[] { steps[1].mCurrentValue, steps[1].mChangeValue, steps[1].mReward });

		MissionGaugeUpDialog dialog = Open<MissionGaugeUpDialog>();
		dialog.Init(new List<int> { 5 }, MissionGaugeUpDialog.CLEARDATA.FIRSTWIN);
		EngineHost.RunFrames(40);
		Assert.Equal("Mission_Clear", FindAny(dialog.gameObject, "Mission_Title").GetComponent<UILabel>().text);
		dialog.OnSkipPushed();
		EngineHost.RunFrames(30);
		Assert.Equal("8", FindAny(dialog.gameObject, "Price").GetComponent<UILabel>().text);
		Assert.True(FindAny(dialog.gameObject, "Fill").GetComponent<UISprite>().fillAmount > 0f);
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

	// The substitute dialog lists one cell per substitute accessory, with its icon and count.
	[Fact]
	public void AlternateRewardDialogListsTheSubstituteItems()
	{
		List<AccessoryData> data = new List<AccessoryData>
		{
			new AccessoryData { AccessoryType = AccessoryData.ACCESSORY_TYPE.GEM, GotID = "5" },
			new AccessoryData { AccessoryType = AccessoryData.ACCESSORY_TYPE.BOOSTER, GotID = (int)Def.BOOSTER_KIND.RAINBOW + ",2" },
		};
		AlternateRewardDialog dialog = Open<AlternateRewardDialog>();
		dialog.Init(data);
		EngineHost.RunFrames(40);
		Assert.Equal("icon_84jem", FindAny(dialog.gameObject, "Board_0").GetComponent<UISprite>().spriteName);
		Assert.Equal("off_RAINBOW", FindAny(dialog.gameObject, "Board_1").GetComponent<UISprite>().spriteName);
		Assert.Equal(string.Format(Localization.Get("Gift_Number"), 2), FindAny(FindAny(dialog.gameObject, "Board_1"), "RewardNum").GetComponent<UILabel>().text);
	}

	// The partner kind offers Exchange when the trophies cover the price and reports BUY on a tap;
	// the already-partner kind shows the sold-out button once the limit is used up.
	[Fact]
	public void TrophyPartnerKindsOfferExchangeOrSoldOut()
	{
		mGame.mCompanionData.Add(new CompanionData { index = 0, name = "Partner00", iconName = "icon_chara00", maxLevel = 5, modelKeys = new string[] { "PARTNER00" } });
		AccessoryData partner = new AccessoryData { AccessoryType = AccessoryData.ACCESSORY_TYPE.PARTNER, GotID = "0" };
		mGame.mPlayer.Data.TrophyNum = 30;
		TrophyDetailPartnerDialog detail = Open<TrophyDetailPartnerDialog>();
		detail.Init(partner, MakeTrophyItem(30, 1));
		TrophyDetailPartnerDialog.SELECT_ITEM got = TrophyDetailPartnerDialog.SELECT_ITEM.CANCEL;
		detail.SetClosedCallback(i => got = i);
		EngineHost.RunFrames(40);
		UICamera.Tap(FindAny(detail.gameObject, "ButtonClose"));
		EngineHost.RunFrames(60);
		Assert.Equal(TrophyDetailPartnerDialog.SELECT_ITEM.BUY, got);

		TrophyItemListItem soldOut = MakeTrophyItem(30, 1);
		soldOut.limit = 0;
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
		SpecialDailyEventData ev = new SpecialDailyEventData { ID = 0, ImageID = 2, BackImageRGBA = new List<int> { 244, 243, 224, 255 } };
		for (int i = 0; i < 5; i++)
		{
			ev.RewardList.Add(new SpecialDailyRewardData { RewardID = 100 + i });
			mGame.mAccessoryData.Add(new AccessoryData { Index = 100 + i, AccessoryType = AccessoryData.ACCESSORY_TYPE.GEM, GotID = "5" });
		}
		mGame.mSpecialDailyEventData.Add(ev);
		mGame.mPlayer.Data.SPDailyCount[0] = 24;
		ResourceManager.LoadSsAnimation("EFFECT_STAMP_DAILY").SsAnime.PartList = new SsPartRes[] { new SsPartRes { Name = "stamp" } };

		GetSPStampDialog dialog = Open<GetSPStampDialog>();
		dialog.Init(new AccessoryData { AccessoryType = AccessoryData.ACCESSORY_TYPE.SP_DAILY, GotID = "3" });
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
		Assert.Equal(100, reward.Index);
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

	// The adventure menu shows each login bonus of SMDLoginBonusData in a LoginBonusScreen; closing
	// one removes it and shows the next, and the menu goes back to its home screen.
	[Fact]
	public void CheckLoginBonusShowsEachBonusAndRemovesIt()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			server.LoginBonus.Add(new Dictionary<string, object> { { "login_id", 3 }, { "is_display", 1 } });
			server.LoginBonus.Add(new Dictionary<string, object> { { "login_id", 4 }, { "is_display", 1 } });
			GameStateManager manager = StartAdvMenu(mDir);
			GameMain game = GameMain.Instance;
			InformationManager.CreateInstance();

			foreach (int id in new[] { 3, 4 })
			{
				RunUntil(() => GameObject.Find("LoginBonusScreen") != null);
				Assert.Equal(id, game.mLoginBonusData.GetLoginBonusByIndex(0).LoginID);
				UICamera.Tap(FindAny(GameObject.Find("LoginBonusScreen"), "Back"));
				EngineHost.RunFrames(2);
			}
			GameStateAdvMenuParent menu = (GameStateAdvMenuParent)manager.mGameState;
			RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
			EngineHost.RunFrames(10);
			Assert.False(game.mLoginBonusData.HasLoginData);
			Assert.Null(GameObject.Find("LoginBonusScreen"));
		}
		finally
		{
			server.Stop();
		}
	}
}

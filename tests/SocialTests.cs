using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// Friends, SNS login, invitation, screenshot and induction dialogs, opened under the UI anchor as
// DialogBase dialogs are. The device has no SNS account (signed out).
[Collection("Engine")]
public class SocialTests : IDisposable
{
	private readonly GameMain mGame;

	public SocialTests()
	{
		mGame = Boot("social");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
	}

	private static List<string> Labels(GameObject a_root, string a_name)
	{
		return a_root.GetComponentsInChildren<UILabel>().Where(l => l.name == a_name).Select(l => l.text).ToList();
	}

	private bool AnchorShows(string a_text)
	{
		return GameMain.Instance.mAnchor.GetComponentsInChildren<UILabel>().Any(l => l.text == a_text);
	}

	// the start's scene booted against the running server stand-in, once the program's loop has synced the friends
	private static GameMain BootSynced(string a_dir)
	{
		CreateStart(a_dir);
		RunUntil(() => GameMain.IsLoaded && GameMain.Instance.mPlayer.Friends.Count > 0);
		return GameMain.Instance;
	}

	private MyFriend AddFriend(int a_uuid, string a_name, long a_visit, int a_icon)
	{
		MyFriend f = new MyFriend();
		f.Data.UUID = a_uuid;
		f.Data.Name = a_name;
		f.Data.UpdateTimeEpoch = a_visit;
		f.Data.IconID = a_icon;
		mGame.mPlayer.Friends[a_uuid] = f;
		return f;
	}

	// The friend list shows the synced friends (the server's players) newest visit first, each with its companion
	// icon; REMOVE in the confirm dialog ends the friendship on the server, and the row and the friend go.
	[Fact]
	public void FriendListDialogListsTheSyncedFriendsAndARemovalIsKeptOnTheServer()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			GameMain game = BootSynced(NewFolder("social"));
			FriendListDialog dialog = Open<FriendListDialog>();
			EngineHost.RunFrames(60);
			Assert.Equal(new[] { "Mint", "Sage", "Basil" }, Labels(dialog.gameObject, "UserName"));
			List<string> icons = dialog.GetComponentsInChildren<UISprite>().Where(s => s.name == "FriendIcon").Select(s => s.spriteName).ToList();
			Assert.Equal(new[] { "icon_chara01", "icon_chara00", "icon_chara02" }, icons);

			UICamera.Tap(dialog.GetComponentsInChildren<UIButton>().First(b => b.name == "RemoveButton").gameObject);
			EngineHost.RunFrames(60);
			RemoveFriendConfirmDialog confirm = game.mAnchor.GetComponentInChildren<RemoveFriendConfirmDialog>();
			Assert.Equal(new[] { "Mint" }, Labels(confirm.gameObject, "userNameDesk"));
			UICamera.Tap(confirm.transform.Find("RemoveButton").gameObject);
			RunUntil(() => AnchorShows(Localization.Get("Reary_DestroyAF_Title")));
			Assert.DoesNotContain(900001, server.Users[game.mPlayer.UUID].Friends);
			Assert.False(game.mPlayer.Friends.ContainsKey(900001));
			Assert.Equal(new[] { "Sage", "Basil" }, Labels(dialog.gameObject, "UserName"));
		}
		finally
		{
			server.Stop();
		}
	}

	// REMOVE in the confirm dialog when the server cannot be reached: the friend stays, nothing is
	// saved and the network error is shown.
	[Fact]
	public void RemovingAFriendWhenTheServerIsDownKeepsTheFriend()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, "http://127.0.0.1:" + FreePort() + "/");
		mGame.mPlayer.Data.UUID = 500;
		mGame.mPlayer.Data.HiveId = 500;
		mGame.InitNetwork();
		AddFriend(501, "Pal", 100, 0);
		// the boot saved the player: only a save after the removal counts
		string saved = Path.Combine(JALTARODataBinaryReader.GetBasePath(), Constants.SAVE_FILE);
		File.Delete(saved);

		FriendListDialog dialog = Open<FriendListDialog>();
		EngineHost.RunFrames(60);
		UICamera.Tap(dialog.GetComponentsInChildren<UIButton>().First(b => b.name == "RemoveButton").gameObject);
		EngineHost.RunFrames(60);
		RemoveFriendConfirmDialog confirm = mGame.mAnchor.GetComponentInChildren<RemoveFriendConfirmDialog>();
		UICamera.Tap(confirm.transform.Find("RemoveButton").gameObject);

		RunUntil(() => AnchorShows(Localization.Get("Gift_Error_Title")));
		Assert.True(mGame.mPlayer.Friends.ContainsKey(501));
		Assert.Equal(new[] { "Pal" }, Labels(dialog.gameObject, "UserName"));
		Assert.False(File.Exists(saved));
	}

	// The in-game choice puts back the last companion icon; the Facebook choice on a signed-out
	// device tries to log in and shows the login error.
	[Fact]
	public void IconSettingDialogInGameChoiceAndFacebookLoginError()
	{
		mGame.mPlayer.Data.LastUsedIcon = 2;
		mGame.mPlayer.Data.PlayerIcon = 10001;
		IconSettingDialog dialog = Open<IconSettingDialog>();
		EngineHost.RunFrames(60);

		UICamera.Tap(dialog.transform.Find("FaceBookButton").gameObject);
		EngineHost.RunFrames(10);
		Assert.True(AnchorShows(Localization.Get("SNS_Login_Error_Title")));
		Assert.Equal(10001, mGame.mPlayer.Data.PlayerIcon);
		Assert.False(SocialManager.Instance[SNS.Facebook].IsLogined());

		dialog.GetComponentInChildren<ConfirmDialog>().Close();
		EngineHost.RunFrames(60);
		UICamera.Tap(dialog.transform.Find("NameChangeButton").gameObject);
		EngineHost.RunFrames(60);
		Assert.Equal(2, mGame.mPlayer.Data.PlayerIcon);
		Assert.True(dialog == null);
	}

	// The screenshot dialog shows the image at Path and a button per SNS that can upload it; an
	// upload that fails shows the screenshot error.
	[Fact]
	public void ScreenShotDialogShowsTheImageAndTheUploadError()
	{
		Texture2D shot = new Texture2D(90, 160);
		string path = Path.Combine(Application.persistentDataPath, "shot.png");
		File.WriteAllBytes(path, shot.EncodeToPNG());

		ScreenShotDialog dialog = Open<ScreenShotDialog>();
		dialog.Path = path;
		EngineHost.RunFrames(60);

		Texture tex = dialog.transform.Find("ScreenShot").GetComponent<UITexture>().mainTexture;
		Assert.Equal(90, tex.width);
		Assert.Equal(160, tex.height);
		Assert.NotNull(dialog.transform.Find("FacebookButton"));
		Assert.NotNull(dialog.transform.Find("InstagramButton"));
		Assert.Null(dialog.transform.Find("GameCenterButton"));

		UICamera.Tap(dialog.transform.Find("InstagramButton").gameObject);
		EngineHost.RunFrames(10);
		Assert.True(AnchorShows(Localization.Get("ScreenShot_Error_Title")));
	}

	// Inviting through Facebook on a signed-out device tries to log in and shows the invite error.
	[Fact]
	public void InviteDialogOnSignedOutDeviceShowsTheInviteError()
	{
		InviteDialog dialog = Open<InviteDialog>();
		EngineHost.RunFrames(60);

		UICamera.Tap(dialog.transform.Find("FacebookButton").gameObject);
		EngineHost.RunFrames(10);
		Assert.True(AnchorShows(Localization.Get("Invite_Error_Title")));
		Assert.False(SocialManager.Instance[SNS.Facebook].IsLogined());
	}

	// The login button of both induction dialogs calls the login callback the opener gave.
	[Fact]
	public void InductionDialogsCallTheirLoginCallback()
	{
		int facebook = 0;
		int ranking = 0;
		FacebookInductionDialog fb = Open<FacebookInductionDialog>();
		fb.Init(() => facebook++, null);
		RankingInductionDialog rk = Open<RankingInductionDialog>();
		rk.Init(() => ranking++, null, RankingInductionDialog.TYPE.LUXURY);
		EngineHost.RunFrames(60);

		UICamera.Tap(fb.transform.Find("FacebookButton").gameObject);
		UICamera.Tap(rk.transform.Find("FacebookButton").gameObject);
		EngineHost.RunFrames(2);
		Assert.Equal(1, facebook);
		Assert.Equal(1, ranking);
	}

	// After the boot the program's loop syncs the friends: the server's players, each with its name, stage reached,
	// icon and last visit, noted as new. The debug page's reset of the fetch times brings a new sync, which drops
	// a friend the server no longer lists.
	[Fact]
	public void BootSyncsTheServersPlayersAsFriendsAndAResetSyncsAgain()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			GameMain game = BootSynced(NewFolder("social"));
			Assert.Equal(new[] { 900001, 900002, 900003 }, game.mPlayer.Friends.Keys.OrderBy(k => k));
			Assert.Equal(3, game.mPlayer.Data.NotificationNewFriends.Count);
			// Basil came three days ago, reached stage 34 and shows partner 2's icon at level 1
			MyFriendData basil = game.mPlayer.Friends[900002].Data;
			Assert.Equal("Basil", basil.Name);
			Assert.Equal(3, (DateTime.UtcNow - DateTimeOffset.FromUnixTimeSeconds(basil.UpdateTimeEpoch).UtcDateTime).Days);
			Assert.Equal(Def.GetStageNo(34, 0), basil.Level);
			Assert.Equal(2, basil.IconID);
			Assert.Equal(1, basil.IconLevel);

			server.Users[game.mPlayer.UUID].Friends.Remove(900003);
			DebugDialog debug = Open<DebugDialog>();
			RunUntil(() => !debug.GetBusy());
			UICamera.Tap(GameObject.Find("PageButton_2"));
			EngineHost.RunFrames(2);
			UICamera.Tap(GameObject.Find("ResetGetTime").transform.Find("PushButton").gameObject);
			RunUntil(() => !game.mPlayer.Friends.ContainsKey(900003));
			Assert.Equal(2, game.mPlayer.Friends.Count);
		}
		finally
		{
			server.Stop();
		}
	}

	// The shipped rally's road block (before stage 3) asks for 3 friends: with the server's three players synced,
	// its friend unlock opens RoadBlockHelpDialog listing them, and asking one sends the request and records it;
	// after a restart the same day the dialog lists only the two others.
	[Fact]
	public void ShippedRoadBlockFriendUnlockAsksASyncedFriendOnceADay()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			string dir = NewFolder("social");
			RoadBlockHelpDialog help = OpenRoadBlockHelp(dir);
			Assert.Equal(3, help.GetComponentsInChildren<Transform>().Count(t => t.name == "RemoveButton"));
			Tap(help.gameObject, "RemoveButton");
			RunUntil(() => GameMain.Instance.mPlayer.SendInfo.Count == 1);
			Assert.True((DateTime.Now - GameMain.Instance.mPlayer.SendInfo.Values.First().LastRoadBlockRequestTime).TotalMinutes < 1);
			help = OpenRoadBlockHelp(dir);
			Assert.Equal(2, help.GetComponentsInChildren<Transform>().Count(t => t.name == "RemoveButton"));
		}
		finally
		{
			server.Stop();
		}
	}

	// the start booted and synced with the saves in a_dir, the rally's stages 1 and 2 cleared (the avatar before
	// the road block), the road block's friend unlock tapped: its RoadBlockHelpDialog once it lists the friends
	private static RoadBlockHelpDialog OpenRoadBlockHelp(string a_dir)
	{
		GameMain game = BootSynced(a_dir);
		EventMapTests.ClearedStages(1, Def.EVENT_TYPE.SM_RALLY, 2)(game);
		game.mPlayer.Data.CurrentEventID = 1;
		game.mGameStateManager.SetNextGameState(GameStateManager.GAME_STATE.EVENT_RALLY);
		RunUntil(() => game.mGameStateManager.mGameState is GameStateEventRally && game.mGameStateManager.mGameState.isLoadFinished());
		RoadBlockDialog dialog = EventMapTests.TapRoadBlock(Find(((GameStateEventRally)game.mGameStateManager.mGameState).MapPageRoot, "RB5").GetComponent<MapRoadBlock>());
		Assert.Equal(3, dialog.CurrentRoadBlockSetting.UnlockFriends);
		Tap(dialog.gameObject, "FriendUnlock");
		RoadBlockHelpDialog help = null;
		RunUntil(() => (help = game.mAnchor.GetComponentInChildren<RoadBlockHelpDialog>()) != null && Find(help.gameObject, "RemoveButton") != null);
		return help;
	}

	// A gift one user gives a friend is kept by the server until the friend's gift check: the adventure menu's
	// check hands it over, and only once.
	[Fact]
	public void AGiftGivenByOneUserArrivesOnceInTheOthersGiftCheck()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			string first = NewFolder("social_first");
			CreateStart(first);
			RunUntil(() => GameMain.IsLoaded);
			int receiver = GameMain.Instance.mPlayer.UUID;
			GameMain giver = BootSynced(NewFolder("social"));
			int given = -1;
			Action<int, int> onGive = (a_result, a_code) => given = a_result;
			Server.GiveGiftEvent += onGive;
			try
			{
				Assert.True(Server.GiveGift(new GiftItemData { ItemCategory = (int)Def.ITEM_CATEGORY.ROADBLOCK_RES, ItemKind = 1, ItemID = 300, Quantity = 1 }, receiver));
				RunUntil(() => given != -1);
			}
			finally
			{
				Server.GiveGiftEvent -= onGive;
			}
			Assert.Equal(Network.RESULT_SUCCESS, given);
			int from = giver.mPlayer.UUID;

			StartAdvMenu(first);
			GameMain game = GameMain.Instance;
			GiftItemData got = Assert.Single(game.mPlayer.GetModifiedGifts(), g => g.FromID == from);
			Assert.Equal((int)Def.ITEM_CATEGORY.ROADBLOCK_RES, got.ItemCategory);
			Assert.Equal(300, got.ItemID);
			Assert.True(game.MapNetwork_GiftCheck());
			RunUntil(() => GameMain.mMapGiftCheckDone);
			game.MapNetwork_GiftGot();
			Assert.Single(game.mPlayer.GetModifiedGifts(), g => g.FromID == from);
		}
		finally
		{
			server.Stop();
		}
	}

	// The ranking strip shows each row's rank, name and clear score, and the player's own high score.
	[Fact]
	public void SocialRankingWindowShowsTheRankingAndTheOwnHighScore()
	{
		PlayerClearData clear = new PlayerClearData();
		clear.StageNo = 100;
		clear.HightScore = 4321;
		mGame.mPlayer.Data.StageClearData[Def.SERIES.SM_FIRST] = new Dictionary<int, PlayerClearData> { { 100, clear } };
		List<StageRankingData> ranking = new List<StageRankingData>();
		string[] names = { "A", "B", "C", "D" };
		for (int i = 0; i < names.Length; i++)
		{
			ranking.Add(new StageRankingData { uuid = 600 + i, iconid = 0, nickname = names[i], clr_score = 9000 - i * 1000 });
		}

		SocialRankingWindow window = Open<SocialRankingWindow>();
		window.Init((int)Def.SERIES.SM_FIRST, 100, ranking, false);
		EngineHost.RunFrames(60);

		Assert.Equal(names, Labels(window.gameObject, "Nickname"));
		Assert.Equal(new[] { "4321", "9000", "8000", "7000", "6000" }, Labels(window.gameObject, "HiscoreNum"));
		Assert.Contains("4", Labels(window.gameObject, "RankingNum"));
		List<string> crowns = window.GetComponentsInChildren<UISprite>().Where(sp => sp.name == "Crown").Select(sp => sp.spriteName).ToList();
		Assert.Contains("ranking1_00", crowns);
		Assert.Contains("ranking3_00", crowns);
	}
}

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
		return mGame.mAnchor.GetComponentsInChildren<UILabel>().Any(l => l.text == a_text);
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

	// The friend list shows the player's friends newest visit first, each with its companion icon.
	[Fact]
	public void FriendListDialogListsNewestVisitFirstWithCompanionIcons()
	{
		AddFriend(1, "Old", 100, 1);
		AddFriend(2, "New", 300, 2);
		AddFriend(3, "Mid", 200, 0);

		FriendListDialog dialog = Open<FriendListDialog>();
		EngineHost.RunFrames(60);

		Assert.Equal(new[] { "New", "Mid", "Old" }, Labels(dialog.gameObject, "UserName"));
		List<string> icons = dialog.GetComponentsInChildren<UISprite>().Where(s => s.name == "FriendIcon").Select(s => s.spriteName).ToList();
		Assert.Equal(new[] { "icon_chara02", "icon_chara00", "icon_chara01" }, icons);
	}

	// REMOVE in the confirm dialog sends Server.RemoveFriend: when the server answers, the row and
	// the friend go and the player data is saved; when the server cannot be reached, the friend
	// stays and the network error is shown.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RemovingAFriendAsksTheServerAndKeepsTheFriendOnFailure(bool a_serverUp)
	{
		GameServer server = new GameServer();
		GameServer.User me = new GameServer.User { UUID = 500, HiveId = 500 };
		me.Friends.Add(501);
		server.Users[500] = me;
		server.Users[501] = new GameServer.User { UUID = 501, HiveId = 501, NickName = "Pal" };
		server.Start(FreePort());
		try
		{
			Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, a_serverUp ? server.BaseUrl : "http://127.0.0.1:" + FreePort() + "/");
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
			Assert.Equal(new[] { "Pal" }, Labels(confirm.gameObject, "userNameDesk"));
			UICamera.Tap(confirm.transform.Find("RemoveButton").gameObject);

			string title = Localization.Get(a_serverUp ? "Reary_DestroyAF_Title" : "Gift_Error_Title");
			RunUntil(() => AnchorShows(title));
			if (a_serverUp)
			{
				Assert.Empty(mGame.mPlayer.Friends);
				Assert.Empty(Labels(dialog.gameObject, "UserName"));
				Assert.Empty(me.Friends);
				Assert.True(File.Exists(saved));
			}
			else
			{
				Assert.True(mGame.mPlayer.Friends.ContainsKey(501));
				Assert.Equal(new[] { "Pal" }, Labels(dialog.gameObject, "UserName"));
				Assert.False(File.Exists(saved));
			}
		}
		finally
		{
			server.Stop();
		}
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

	// The friend sync takes the server's list (its data file's players, friends of every new user): a
	// listed friend is updated, a new one is added with its visit time, level and icon (and its friend
	// request dropped), one the server no longer lists is dropped.
	[Fact]
	public void GameFriendManagerSyncsFriendsWithTheServer()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			mGame.InitNetwork();
			Assert.True(mGame.Network_UserAuth());
			RunUntil(() => GameMain.mUserAuthCheckDone);
			MyFriend mint = AddFriend(900001, "OldName", 100, 0);
			AddFriend(503, "Gone", 100, 0);
			mGame.mPlayer.ApplyFriends[900002] = new ApplyFriend();

			GameFriendManager manager = new GameFriendManager(mGame, GameFriendManager.MODE.LITE);
			Assert.True(manager.Start());
			RunUntil(() => { manager.Update(); return manager.IsFinished(); });

			Assert.Equal(new[] { 900001, 900002 }, mGame.mPlayer.Friends.Keys.OrderBy(k => k));
			Assert.Same(mint, mGame.mPlayer.Friends[900001]);
			Assert.Equal("Mint", mint.Data.Name);
			// Basil came three days ago, reached stage 34 and shows partner 2's icon at level 1
			MyFriendData basil = mGame.mPlayer.Friends[900002].Data;
			Assert.Equal("Basil", basil.Name);
			Assert.Equal(3, (DateTime.UtcNow - DateTimeOffset.FromUnixTimeSeconds(basil.UpdateTimeEpoch).UtcDateTime).Days);
			Assert.Equal(Def.GetStageNo(34, 0), basil.Level);
			Assert.Equal(2, basil.IconID);
			Assert.Equal(1, basil.IconLevel);
			Assert.Empty(mGame.mPlayer.ApplyFriends);
			Assert.Equal(0, manager.NewAddedGameFriendCount);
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

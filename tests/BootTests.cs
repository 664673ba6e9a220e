using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

// The start: the scene of example/Program.cs, the server stand-in on loopback, frames and taps.
[Collection("Engine")]
public class BootTests : IDisposable
{
	private readonly string mDir = NewFolder("boot");
	private readonly GameServer mServer = StartServer(new GameServer());

	public void Dispose()
	{
		mServer.Stop();
	}

	private static string SpriteName(string a_name)
	{
		GameObject go = GameObject.Find(a_name);
		return (go != null && go.activeInHierarchy) ? go.GetComponent<UISprite>().spriteName : null;
	}

	private GameStateManager BootToTitle(string a_dir = null)
	{
		GameStateManager gsm = CreateStart(a_dir ?? mDir);
		RunUntil(() => SpriteName("Attention") != null, 200);
		// the caution screen takes taps after half a second
		EngineHost.RunFrames(60);
		TapScreen();
		RunUntil(() => gsm.CurrentState != GameStateManager.GAME_STATE.LOGO);
		return gsm;
	}

	// the start with the debug state on (GAME_DEBUG_STATE=1), its DebugDialog idle on page a_page
	private void BootToDebug(int a_page)
	{
		GameMain.USE_DEBUG_STATE = true;
		try
		{
			BootToTitle();
		}
		finally
		{
			GameMain.USE_DEBUG_STATE = false;
		}
		RunUntil(() => GameObject.Find("DebugDialog") != null && !GameObject.Find("DebugDialog").GetComponent<DebugDialog>().GetBusy());
		UICamera.Tap(GameObject.Find("PageButton_" + a_page));
		EngineHost.RunFrames(2);
	}

	// a tap on a debug page's row button
	private static void TapParam(string a_param, string a_button)
	{
		UICamera.Tap(GameObject.Find(a_param).transform.Find(a_button).gameObject);
		EngineHost.RunFrames(2);
	}

	private static bool Shows(string a_text)
	{
		return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == a_text);
	}

	// The program starts in GameStateLogo: the caution screen waits for a tap, then the logos show.
	[Fact]
	public void LogoShowsCautionWaitsForTapThenLogos()
	{
		GameStateManager gsm = CreateStart(mDir);
		EngineHost.RunFrames(120);
		Assert.Equal(GameStateManager.GAME_STATE.LOGO, gsm.CurrentState);
		Assert.Equal("caution", SpriteName("Attention"));
		Assert.Null(SpriteName("Logo"));
		TapScreen();
		RunUntil(() => SpriteName("Logo") == "splash_SYVALIX00", 120);
		Assert.Null(SpriteName("Attention"));
	}

	// A first run loads, signs in to the server stand-in through the whole chain and sets TITLE with
	// UserDataInfo.IsInstalled; the next two runs read the files it saved: the same player and server
	// user, and the tutorial finished in the adventure menu (the data has no team rewards).
	[Fact]
	public void BootRunsServerStepsAndSetsTitleThenNextRunsKeepThePlayer()
	{
		GameStateManager gsm = BootToTitle();
		Assert.Equal(GameStateManager.GAME_STATE.TITLE, gsm.CurrentState);
		GameMain game = GameMain.Instance;
		Assert.True(game.mPlayer.UUID != 0);
		Assert.Single(mServer.Users);
		Assert.True(GameMain.mSegmentProfileSucceed && GameMain.mGetGameDataSucceed && GameMain.mGetGemCountSucceed);
		Assert.True(GameMain.mAdvGetSaveDataSucceed && GameMain.mAdvCheckMasterTableVerSucceed && GameMain.mAdvGetAllItemSucceed);
		Assert.True(UserDataInfo.Instance.mShowInheriting);

		int uuid = game.mPlayer.UUID;
		gsm.SetNextGameState(GameStateManager.GAME_STATE.ADVMENU);
		RunUntil(() => game.mTutorialManager.IsTeamAdvTutorialCompleted());
		for (int i = 0; i < 2; i++)
		{
			BootToTitle();
			Assert.Equal(UserDataInfo.DATA_STATE.LOADED, UserDataInfo.Instance.mDataState);
			Assert.Equal(UserDataInfo.DATA_STATE.LOADED, UserDataInfo.Instance.mAdvDataState);
			Assert.Equal(uuid, GameMain.Instance.mPlayer.UUID);
			Assert.Single(mServer.Users);
			Assert.True(GameMain.Instance.mTutorialManager.IsTeamAdvTutorialCompleted());
		}
	}

	// Maintenance shows the retry dialog and checks again on retry; the boot then goes on.
	[Fact]
	public void MaintenanceShowsRetryDialogAndChecksAgain()
	{
		mServer.MaintenanceMode = true;
		GameStateManager gsm = CreateStart(mDir);
		RunUntil(() => SpriteName("Attention") != null, 200);
		// the caution screen takes taps after half a second
		EngineHost.RunFrames(60);
		TapScreen();
		RunUntil(() => GameObject.Find("ConnectErrorDialog") != null);
		Assert.True(GameMain.MaintenanceMode);
		mServer.MaintenanceMode = false;
		RunUntil(() => GameObject.Find("UI Root/Camera/Anchor/ConnectErrorDialog/ButtonRetry") != null, 200);
		// the dialog takes taps once it has opened
		EngineHost.RunFrames(60);
		UICamera.Tap(GameObject.Find("UI Root/Camera/Anchor/ConnectErrorDialog/ButtonRetry"));
		RunUntil(() => gsm.CurrentState == GameStateManager.GAME_STATE.TITLE);
		Assert.False(GameMain.MaintenanceMode);
	}

	// A finished service skips the server steps and sets SERVICE_FINISH.
	[Fact]
	public void ServiceFinishedSkipsServerStepsAndSetsServiceFinish()
	{
		mServer.ServiceFinished = true;
		GameStateManager gsm = BootToTitle();
		Assert.Equal(GameStateManager.GAME_STATE.SERVICE_FINISH, gsm.CurrentState);
		Assert.Empty(mServer.Users);
	}

	// The SNS page's post goes to the device: Twitter takes the request and hands the message to the
	// device's app, which this device lacks, so the post then fails with the error dialog.
	[Fact]
	public void SnsPagePostReachesTheDevice()
	{
		BootToDebug(10);
		List<string> log = new List<string>();
		Application.LogCallback onLog = (a_condition, a_stack, a_type) => log.Add(a_condition);
		Application.logMessageReceived += onLog;
		try
		{
			TapParam("POST", "PushButton");
			RunUntil(() => GameObject.Find("TwitterButton") != null && !GameObject.Find("PostDialog").GetComponent<PostDialog>().GetBusy());
			UICamera.Tap(GameObject.Find("TwitterButton"));
			EngineHost.RunFrame();
			Assert.True(SocialManager.Instance[SNS.Twitter].IsNetworking);
			RunUntil(() => Shows(Localization.Get("Post_Error_Title")));
			Assert.Contains(log, l => l.StartsWith("@@@ SNS @@@ SNSInvokeTwitterWithMessageAndImage"));
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
	}

	// The SERVER_IAP page's Birthday_Set command reaches the server through ServerIAP.
	[Fact]
	public void ServerIapPageRunsBirthdaySet()
	{
		BootToDebug(9);
		for (int i = 0; i < 6; i++)
		{
			TapParam("COMMANDS", "UpButton");
		}
		TapParam("RUN", "PushButton");
		GameServer.User user = mServer.Users.Values.Single();
		RunUntil(() => user.Birthday != string.Empty);
		Assert.Equal(DateTime.Now.AddYears(-10).ToString("yyyyMMdd"), user.Birthday);
	}

	// The MAP page is built for the current (main) series and runs its commands.
	[Fact]
	public void MapPageRunsItsCommands()
	{
		BootToDebug(8);
		TapParam("AllStray", "PushButton");
		Assert.True(GameMain.Instance.AllStray);
	}

	// The purchase test dialog (SERVER_IAP page, MC) buys a pack: the billing stand-in answers a
	// cancel, which the dialog reports; nothing is paid.
	[Fact]
	public void PurchaseTestDialogGetsTheCancel()
	{
		BootToDebug(9);
		TapParam("MC", "PushButton");
		RunUntil(() => GameObject.Find("Item_0") != null && !GameObject.Find("Debug_ServerIAP_PurchaseDialog").GetComponent<DialogBase>().GetBusy());
		UICamera.Tap(GameObject.Find("Item_0"));
		RunUntil(() => Shows("PURCHASE CANCEL"));
		Assert.Equal(0, mServer.Users.Values.Single().PaidGem);
	}

	// TransferPasswordDialog shows the transfer ID and the password (in four groups) the user auth
	// brought; the back key does not close it, OK does.
	[Fact]
	public void TransferPasswordDialogShowsIdAndPassword()
	{
		BootToTitle();
		GameMain game = GameMain.Instance;
		TransferPasswordDialog dialog = Open<TransferPasswordDialog>();
		int closed = 0;
		dialog.Init(() => closed++);
		RunUntil(() => Find(dialog.gameObject, "Password") != null && !dialog.GetBusy());
		Assert.Equal(game.mPlayer.SearchID, Text(dialog.gameObject, "UserID"));
		string pass = game.mUserUniqueID.TransferPass;
		Assert.Equal(16, pass.Length);
		Assert.Equal(string.Format(Localization.Get("Transfer_ShowPassword_PassFormat"), pass.Substring(0, 4), pass.Substring(4, 4), pass.Substring(8, 4), pass.Substring(12, 4)), Text(dialog.gameObject, "Password"));
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(60);
		Assert.Equal(0, closed);
		Tap(dialog.gameObject, "ButtonPositive");
		RunUntil(() => closed == 1);
	}

	// this device's user, with the friend the stand-in gave it (a first device's user) synced by GameFriendManager
	private int BootWithFriend()
	{
		BootToTitle(NewFolder("boot_other"));
		BootToTitle();
		SyncFriends();
		return GameMain.Instance.mPlayer.Friends.Keys.First();
	}

	private static void SyncFriends()
	{
		GameFriendManager manager = new GameFriendManager(GameMain.Instance, GameFriendManager.MODE.LITE);
		Assert.True(manager.Start());
		RunUntil(() => { manager.Update(); return manager.IsFinished(); });
	}

	// A removal the server refuses (the friendship already ended there) is reported as a failure, on
	// which FriendListDialog keeps the friend.
	[Fact]
	public void FriendRemovalRefusedByTheServerFails()
	{
		int friend = BootWithFriend();
		mServer.Users[GameMain.Instance.mPlayer.UUID].Friends.Remove(friend);
		int result = -1;
		Action<int, int> onRemove = (a_result, a_code) => result = a_result;
		Server.RemoveFriendEvent += onRemove;
		try
		{
			Assert.True(Server.RemoveFriend(friend));
			RunUntil(() => result != -1);
		}
		finally
		{
			Server.RemoveFriendEvent -= onRemove;
		}
		Assert.Equal(Network.RESULT_ERROR, result);
	}

	// A friend sync answered with maintenance keeps the friends and is not counted as one: the next
	// sync asks again at once.
	[Fact]
	public void FriendSyncDuringMaintenanceIsNotCounted()
	{
		int friend = BootWithFriend();
		mServer.MaintenanceMode = true;
		SyncFriends();
		Assert.True(GameMain.Instance.mPlayer.Friends.ContainsKey(friend));
		Assert.Equal(DateTimeUtil.UnitLocalTimeEpoch, GameMain.Instance.mPlayer.Data.LastGetFriendTime);
	}
}

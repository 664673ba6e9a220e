/*
 * Drives the debug menu with engine frames and taps. Each test gets a game with a UI anchor and a
 * camera, opens DebugDialog on a page, taps the buttons of parameter rows, and checks what the
 * taps change: the values written into Def, the monitor object, drawn log boxes, dialogs, or
 * server answers. Helpers wait for the dialog to stop being busy before choosing a page, and run a
 * frame after each row tap so the row can react. Tests that change static values (Def settings,
 * GameMain.IsLoaded, USE_DEBUG_STATE, event handlers, the server address variable) restore them in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

// The debug menu: DebugDialog's pages, its parameter rows and the monitor, through the real code.
[Collection("Engine")]
public class DebugTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a fresh game from the
	/// constructor.
	/// </summary>
	private readonly GameMain mGame;

	public DebugTests()
	{
		mGame = CreateGame("debug");
		// Gives the game a Camera object under its root before any dialog is opened.
		mGame.mCamera = Util.CreateGameObject("Camera", mGame.mRoot.gameObject).AddComponent<Camera>();
	}

	/// <summary>
	/// Page 0 keeps the page the dialog opens on; any other page is chosen by tapping
	/// PageButton_&lt;page&gt; and then running two frames.
	/// </summary>
	private DebugDialog OpenDialog(int page)
	{
		DebugDialog dialog = Open<DebugDialog>();
		// Thirty frames let the opening finish, because a busy dialog ignores taps; the assert
		// makes a slow opening fail here rather than at a later tap.
		EngineHost.RunFrames(30);
		Assert.False(dialog.GetBusy());
		if (page != 0)
		{
			UICamera.Tap(GameObject.Find("PageButton_" + page));
			EngineHost.RunFrames(2);
		}
		return dialog;
	}

	private static DebugDialogParam Param(string name)
	{
		return GameObject.Find(name).GetComponent<DebugDialogParam>();
	}

	/// <summary>
	/// This method is a member of the class, so it is chosen over the imported TestScene.Tap. It
	/// finds the row by its object name and then the named child button.
	/// </summary>
	private static void Tap(string param, string button)
	{
		UICamera.Tap(Param(param).transform.Find(button).gameObject);
		EngineHost.RunFrames(1);
	}

	[Fact]
	public void ParamUpAndDownStayInRangeAndMarkChanged()
	{
		DebugDialogParam param = Util.CreateGameObject("Row", mGame.mAnchor.gameObject).AddComponent<DebugDialogParam>();
		// The asserts read these numbers as a start of 4 and a step of 1 within 0 to 5: two ups
		// give 5, not 6.
		param.Init("Row", 4f, 1f, 0f, 5f);
		EngineHost.RunFrames(1);
		Assert.False(param.IsChanged);

		Tap("Row", "UpButton");
		Tap("Row", "UpButton");
		Assert.Equal(5f, param.mParamValue);
		Assert.True(param.IsChanged);
		// DoProcess clears the changed mark; a later move sets it again.
		param.DoProcess();
		Assert.False(param.IsChanged);

		// Seven downs from 5 are more than the five steps to 0, so the row has to stop at the
		// bottom of its range and not go to -2.
		for (int i = 0; i < 7; i++)
		{
			Tap("Row", "DownButton");
		}
		Assert.Equal(0f, param.mParamValue);
		Assert.True(param.IsChanged);
	}

	[Fact]
	public void MovableParamPageWritesIntoDef()
	{
		// Row taps write straight into these static values, which would otherwise carry over into
		// later tests.
		float gravity = Def.GRAVITY;
		float swap = Def.SWAP_SPEED;
		try
		{
			OpenDialog(1);
			Tap("Gravity", "UpButton");
			Tap("Swap", "DownButton");
			EngineHost.RunFrames(1);
			// Per the asserts, Gravity moves by 1 and Swap by 10 for each tap.
			Assert.Equal(gravity + 1f, Def.GRAVITY);
			Assert.Equal(swap - 10f, Def.SWAP_SPEED);
		}
		finally
		{
			Def.GRAVITY = gravity;
			Def.SWAP_SPEED = swap;
		}
	}

	[Fact]
	public void DiagPageStartsAndStopsTheMonitor()
	{
		OpenDialog(11);
		// No boot runs in this test, so IsLoaded is set here and cleared in finally.
		GameMain.IsLoaded = true;
		try
		{
			Tap("Diagnostic_DebugONOFF", "PushButton");
			EngineHost.RunFrames(2);
			GameObject monitor = GameObject.Find("Debug_Monitor");
			Assert.NotNull(monitor);
			// The toggle row reads 1 while the monitor is on; a second tap removes the monitor.
			Assert.Equal(1f, Param("Diagnostic_DebugONOFF").mParamValue);

			// Ninety frames give the monitor time to fill in its labels before they are read.
			EngineHost.RunFrames(90);
			Assert.EndsWith("M", monitor.transform.Find("Background/UsedMemory").GetComponent<UILabel>().text);
			Assert.Equal("100%", monitor.transform.Find("Background/BatteryPower").GetComponent<UILabel>().text);
			Assert.NotEqual(string.Empty, monitor.transform.Find("Background/SignalStrength").GetComponent<UILabel>().text);

			Tap("Diagnostic_DebugONOFF", "PushButton");
			EngineHost.RunFrames(2);
			Assert.Null(GameObject.Find("Debug_Monitor"));
		}
		finally
		{
			GameMain.IsLoaded = false;
		}
	}

	[Fact]
	public void ServerIapPageWithLogOnShowsTheLatestLogLines()
	{
		OpenDialog(9);
		Debug.Log("before-log-on");
		EngineHost.RunFrames(1);
		// With LOG off, a logged line draws no box.
		Assert.Empty(GUI.DrawnBoxes);

		Tap("LOG", "PushButton");
		Debug.Log("debug-log-line");
		EngineHost.RunFrames(1);
		// Only the line logged after LOG was turned on is checked, in the one box drawn.
		Assert.Single(GUI.DrawnBoxes);
		Assert.Contains("debug-log-line", GUI.DrawnBoxes[0]);
	}

	// Each command of the SERVER_IAP page is answered by the server stand-in from the user's gems: a spend of more
	// gems than the user has is refused and takes none. WALLPAPER gets the URL of the image the server serves.
	[Fact]
	public void ServerIapCommandsAndWallpaperAreAnswered()
	{
		// The user starts with 3 free gems, so the MC_Spend command asks for more than the user
		// holds.
		GameServer server = StartServer(new GameServer { StartFreeGem = 3 });
		List<int> results = new List<int>();
		List<object> answers = new List<object>();
		Action<int, object> onResult = (a_result, a_answer) => { results.Add(a_result); answers.Add(a_answer); };
		string wallpaper = null;
		Action<int, int, string> onWallPaper = (a_result, a_code, a_url) => wallpaper = a_url;
		ServerIAP.CurrencySpendEvent += onResult;
		ServerIAP.CurrencyCheckEvent += onResult;
		ServerIAP.SubcurrencyCheckEvent += onResult;
		ServerIAP.SubcurrencyChargeEvent += onResult;
		ServerIAP.BirthdaySetEvent += onResult;
		ServerIAP.BirthdayGetEvent += onResult;
		ServerIAP.ChargeCheckEvent += onResult;
		Server.GetWallPaperEvent += onWallPaper;
		try
		{
			CreateStart(NewFolder("debug"));
			RunUntil(() => GameMain.IsLoaded);
			OpenDialog(9);
			// The tap before the loop plus the first tap inside it put COMMANDS on command 2.
			// Iteration cmd then runs command cmd and waits for cmd - 1 results, for example 7
			// results for command 8.
			Tap("COMMANDS", "UpButton");
			// 2)MC_Spend to 8)Charge_Check, one after the other
			for (int cmd = 2; cmd <= 8; cmd++)
			{
				Tap("COMMANDS", "UpButton");
				Tap("RUN", "PushButton");
				RunUntil(() => results.Count == cmd - 1);
			}
			// Each event reports transport success, even for the refused spend; the refusal is
			// carried in the reply's code.
			Assert.All(results, r => Assert.Equal(Network.RESULT_SUCCESS, r));
			// answers[0] is the reply to MC_Spend, the first command run.
			MCSpendResponse spend = (MCSpendResponse)answers[0];
			Assert.Equal((int)Server.ErrorCode.ERROR, spend.code);
			Assert.Equal(3, spend.sc);
			Assert.Equal(3, server.Users[GameMain.Instance.mPlayer.UUID].FreeGem);

			Tap("WALLPAPER", "PushButton");
			RunUntil(() => wallpaper != null);
			Assert.Equal(server.BaseUrl + "wallpaper/000.png", wallpaper);
		}
		finally
		{
			ServerIAP.CurrencySpendEvent -= onResult;
			ServerIAP.CurrencyCheckEvent -= onResult;
			ServerIAP.SubcurrencyCheckEvent -= onResult;
			ServerIAP.SubcurrencyChargeEvent -= onResult;
			ServerIAP.BirthdaySetEvent -= onResult;
			ServerIAP.BirthdayGetEvent -= onResult;
			ServerIAP.ChargeCheckEvent -= onResult;
			Server.GetWallPaperEvent -= onWallPaper;
			server.Stop();
			// Once the server has stopped, the server address variable is cleared so that later
			// tests do not read it.
			Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
		}
	}

	[Fact]
	public void SnsPageOpensInviteAndScreenShotDialogs()
	{
		OpenDialog(10);
		Tap("INVITE", "PushButton");
		EngineHost.RunFrames(30);
		GameObject invite = GameObject.Find("InviteDialog");
		Assert.NotNull(invite.GetComponent<InviteDialog>());

		invite.GetComponent<InviteDialog>().Close();
		EngineHost.RunFrames(60);
		Assert.Null(GameObject.Find("InviteDialog"));

		Tap("SCREEN_SHOT", "PushButton");
		EngineHost.RunFrames(30);
		ScreenShotDialog shot = GameObject.Find("ScreenShotDialog").GetComponent<ScreenShotDialog>();
		// The screen-shot dialog is only checked for a file at its Path.
		Assert.True(File.Exists(shot.Path));
	}

	// MoveToTitle on the cheat page, confirmed, sets the next state to TITLE.
	[Fact]
	public void MoveToTitleConfirmedGoesToTitle()
	{
		// The GameStateManager component is added to the game's own object, which is renamed; two
		// frames let the manager start before the dialog opens.
		mGame.gameObject.name = "GameStateManager";
		GameStateManager gsm = mGame.gameObject.AddComponent<GameStateManager>();
		EngineHost.RunFrames(2);
		OpenDialog(0);
		Tap("MoveToTitle", "PushButton");
		EngineHost.RunFrames(30);
		UICamera.Tap(GameObject.Find("ConfirmDialog").transform.Find("ButtonPositive").gameObject);
		EngineHost.RunFrames(30);
		// Only the requested next state key is checked, not CurrentState.
		Assert.Equal("TITLE", gsm.mGameState.mNextGameStateKey);
	}
}

// The start with the debug state on: the scene of example/Program.cs and the server stand-in.
[Collection("Engine")]
public class DebugBootTests
{
	// With USE_DEBUG_STATE on, the logo leads to the DEBUG state, which shows DebugDialog. Its partner
	// page starts on the first shipped partner; up selects the next by name, and unlock gives that
	// partner to the player.
	[Fact]
	public void LogoGoesToDebugStateWhichShowsDebugDialog()
	{
		GameServer server = StartServer(new GameServer());
		GameMain.USE_DEBUG_STATE = true;
		try
		{
			GameStateManager gsm = CreateStart(NewFolder("debugstate"));
			// Waits up to 200 frames for the caution sprite to show.
			RunUntil(() => GameObject.Find("Attention") != null && GameObject.Find("Attention").activeInHierarchy
				&& GameObject.Find("Attention").GetComponent<UISprite>().spriteName != null, 200);
			// a finger on the caution screen, until it goes
			for (int i = 0; i < 10 && GameObject.Find("Attention") != null && GameObject.Find("Attention").activeInHierarchy; i++)
			{
				TapScreen();
				EngineHost.RunFrames(29);
			}
			RunUntil(() => gsm.CurrentState == GameStateManager.GAME_STATE.DEBUG);
			RunUntil(() => GameObject.Find("DebugDialog") != null && !GameObject.Find("DebugDialog").GetComponent<DebugDialog>().GetBusy());

			UICamera.Tap(GameObject.Find("PageButton_7"));
			EngineHost.RunFrames(2);
			UILabel name = GameObject.Find("SelectPartner").GetComponent<DebugDialogParam>().mDesc;
			Assert.Equal(Localization.Get("Partner_00"), name.text);
			UICamera.Tap(GameObject.Find("SelectPartner").transform.Find("UpButton").gameObject);
			EngineHost.RunFrames(2);
			Assert.Equal(Localization.Get("Partner_01"), name.text);
			// Partner 1 is locked before the unlock tap, so the later assert shows that the tap
			// changed it.
			Assert.False(GameMain.Instance.mPlayer.IsCompanionUnlock(1));
			UICamera.Tap(GameObject.Find("SelectPartnerUnlock").transform.Find("PushButton").gameObject);
			EngineHost.RunFrames(2);
			Assert.True(GameMain.Instance.mPlayer.IsCompanionUnlock(1));
		}
		finally
		{
			GameMain.USE_DEBUG_STATE = false;
			server.Stop();
		}
	}
}

/*
 * A paged debug dialog. BuildDialog creates one numbered button per PAGE value plus a cancel
 * button, and SetPage builds the chosen page's DebugDialogParam controls under a per-page root
 * object. Each frame, Update drives a small state machine: INIT recolors the page buttons, MAIN
 * runs the current page's update handler, QUIT exits the application, and the NETWORK states
 * finish a gem-grant round trip; OnGUI draws only the ServerIAP log overlay. Page handlers look up
 * their controls by GameObject name every frame and write the values straight into game settings,
 * player data or static tuning fields, so changes apply while the dialog is open. Modal
 * sub-dialogs hold either mState or the base dialog's mBaseState in WAIT until their close
 * callbacks restore MAIN.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Linq;
/// <summary>
/// Builds on DialogBase, whose GetBusy, mBaseState, Close, InitDialogFrame and mBaseDepth are used
/// throughout; this class's own mState runs beside the base state, and page code switches one or
/// the other depending on which dialog it waits for.
/// </summary>
public class DebugDialog : DialogBase {
	/// <summary>
	/// Result handed to the OnDialogClosed callback: CANCEL is set by the cancel button and the
	/// back key, and becomes PUSH_BACKKEY when the Map page's BackKeyPush button was pressed before
	/// closing.
	/// </summary>
	public enum SELECT_ITEM
	{
		OK,
		CANCEL,
		PUSH_BACKKEY,
	}

	/// <summary>
	/// Invoked from OnCloseFinished with mSelectItem, before the current page's leave handler runs
	/// and before this dialog's GameObject is destroyed.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i);

	/// <summary>
	/// Each value doubles as a page button index: button i is named PageButton_i, OnPagePushed
	/// parses i back out, and EnumHelper.FromObject turns mCurrentPage into a PAGE. BuildDialog and
	/// OnStateInit count the members with Enum.GetValues, so a new member gets a button
	/// automatically, but it also needs cases in CallPageEnter, CallPageUpdate and CallPageLeave,
	/// whose default branches do nothing.
	/// </summary>
	private enum PAGE
	{
		CHEAT			=	0,
		MOVABLE_PARAM	=	1,
		GIFT			=	2,
		SERVER			=	3,
		ACHIEVEMENTS 	=	4,
		PUZZLE			=	5,
		PUZZLE_B		=	6,
		PARTNER			=	7,
		MAP				=	8,
		SERVER_IAP		=	9,
		SNS				=	10,
		DIAG			=	11,
	}

	/// <summary>
	/// INIT is entered on every page switch so the page buttons are recolored once; NETWORK_00_1
	/// waits for a gem grant to start or fail, NETWORK_00_2 is set from the server callback to show
	/// the result, and WAIT holds while a result dialog is open.
	/// </summary>
	public enum STATE
	{
		INIT			= 0,
		MAIN			= 1,
		QUIT			= 2,
		WAIT			= 3,
		NETWORK_00_1	= 4,
		NETWORK_00_2	= 5,
	}

	/// <summary>
	/// Dialog-level state, separate from DialogBase's mBaseState; Update ticks it every frame, busy
	/// or not, and only dispatches on it when the dialog is not busy.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// True from a successful GameDebugTerminal.Start until that terminal reports IsFinished; while
	/// it is true, the Achievements page updates the terminal every frame.
	/// </summary>
	private bool mTerminalStart;
	private GameDebugTerminal mGameDebugTerminal;
	/// <summary>
	/// Result dialog of the debug terminal; OnConfirmDialogClosed destroys its GameObject and
	/// clears this reference.
	/// </summary>
	private ConfirmDialog mConfirmDialog;
 #pragma warning disable 0414
	/// <summary>
	/// The single open confirmation on the Cheat page; while non-null, the other Cheat buttons
	/// cannot open a second one, and every matching close callback sets it back to null.
	/// </summary>
	private ConfirmDialog mCheatConfirmDialog;
	/// <summary>
	/// Stage value the ClearLevel slider started from; OnPageMapClosed clears stages only when the
	/// slider was moved away from it.
	/// </summary>
	private int mFirstStage;
 #pragma warning restore

	private Def.ITEM_CATEGORY mGiftSequence = Def.ITEM_CATEGORY.CONSUME;

	/// <summary>
	/// Static, so shared by every instance of the dialog; the Gift page resets it to false on enter
	/// and on leave.
	/// </summary>
	private static bool				on_gift_processing	= false;
	/// <summary>
	/// Holds whichever Gift control was created last, because OnEnter_Gift reuses it for each
	/// control in turn.
	/// </summary>
	private DebugDialogParam		mCategoryParam;
	private int						mGiftKind;
	private int						mGiftItemID;
	private int						mGiftQuantity;
	private GameObject				mGiftRoot;
	private string					mGiftResultTitle	= string.Empty;
	private string					mGiftResultMessage	= string.Empty;
	/// <summary>
	/// Y position just below the last Gift control, recorded at the end of OnEnter_Gift.
	/// </summary>
	private float					mRootY;
	/// <summary>
	/// Shared result dialog for the gem grant and the ShowUDID message; SendFinishDialogClosed
	/// clears it and returns mState to MAIN.
	/// </summary>
	private ConfirmDialog			mSendFinishDialog	= null;

	/// <summary>
	/// Gem-grant handshake: Network_AddGem clears both flags, then either one of its early exits or
	/// Server_OnAddGem sets mAddGemCheckDone, while mAddGemSuccess is set only on a zero result. In
	/// NETWORK_00_1, Update shows the error dialog once checking is done without success.
	/// </summary>
	private bool					mAddGemCheckDone	= false;
	private bool					mAddGemSuccess		= false;
	/// <summary>
	/// Title and message prepared by Server_OnAddGem for the dialog that NETWORK_00_2 opens.
	/// </summary>
	private string					mAddGemTitle		= string.Empty;
	private string					mAddGemMessage		= string.Empty;


	/// <summary>
	/// Last value of the Map page's MapMaxLevel slider; OnPageMapClosed converts it with
	/// Def.GetStageNo into mGame.DEBUG_MAP_LEVEL, and it stays at its default of 0 if the Map page
	/// never updated.
	/// </summary>
	private int						MaxLevel;
	/// <summary>
	/// Set by the Map page's BackKeyPush button; OnPageMapClosed then turns the close result into
	/// PUSH_BACKKEY.
	/// </summary>
	private bool					mPushBackKey;

	// PARTNERページ
	private CompanionData		mData;
	/// <summary>
	/// Companion index the Partner page controls currently show; when the selection slider differs
	/// from it, the page saves and reloads the level and unlock controls.
	/// </summary>
	private int					mPrevIndex = -1;
	private bool				mPrevUnlock;
	/// <summary>
	/// Last level the Partner page wrote, compared with the level slider to detect a change.
	/// </summary>
	private int					mPrevLevel = -1;
	private int					mMotionIndex;
	private string[]  MotionNameTbl	= {
										"motions/wait00.mtn",
										"motions/wait01.mtn",
										"motions/hit00.mtn",
										"motions/hit01.mtn",
										"motions/hit02.mtn",
										"motions/win00.mtn",
										"motions/lose00.mtn",
									};
								
	/// <summary>
	/// Keys of Res.ResSsAnimationDict in the dictionary's enumeration order; the SelectEffect
	/// slider value is an index into this list.
	/// </summary>
	private List<string> mEffectKeys = new List<string>();

	//SNS機能
	static bool			mSNS_Busy = false;
	/// <summary>
	/// Message or error dialog of the SNS page; the Show helpers open one only while this is null,
	/// and its close callbacks clear it.
	/// </summary>
	ConfirmDialog 		mSNS_ConfirmDialog;
	PostDialog			mSNS_PostDialog;
	InviteDialog		mSNS_InviteDialog;
	ScreenShotDialog	mSNS_ScreenShotDialog;
	/// <summary>
	/// Static counter embedded in the clipboard test string; it survives page switches and new
	/// dialog instances, and the SET_CLIPBOARD control shows its value.
	/// </summary>
	static int			mSNS_CLIPBOARD = 0;

	//ServerIAP
	private ConfirmDialog mServerIAP_ConfirmDialog = null;
	/// <summary>
	/// Static; true while a ServerIAP or wallpaper request started from this page awaits its event,
	/// which keeps the RUN and WALLPAPER buttons from being read. It is set from the request call's
	/// return value and cleared by ServerIAP_OnResult or ServerIAP_OnGetWallPaper.
	/// </summary>
	static bool ServerIAP_Busy = false;
	/// <summary>
	/// The COMMANDS slider value indexes this table and also selects the case in
	/// OnUpdate_ServerIAP's switch; entries 0 and 1 send nothing.
	/// </summary>
	static string[] _ServerIAP_COMMANDS = new string[]
	{
		"---",
		"1)MC_Charge",
		"2)MC_Spend",
		"3)MC_Check",
		"4)SC_Check",
		"5)SC_Charge",
		"6)Birthday_Set",
		"7)Birthday_Get",
		"8)Charge_Check"
	};
	/// <summary>
	/// Toggled by the LOG button; OnGUI_ServerIAP draws nothing while it is false.
	/// </summary>
	static bool ServerIAP_LogEnabled = false;
	/// <summary>
	/// One captured Unity log message; the type is stored, but only the text is drawn.
	/// </summary>
	private struct	ServerIAP_Log
	{
		public		LogType type;
		public		string log;
	}
	/// <summary>
	/// Static queue of recent log lines filled by ServerIAP_HandleLog and trimmed before each
	/// append, so it holds at most 51 entries.
	/// </summary>
	static Queue<ServerIAP_Log> ServerIAP_LogQueue = new Queue<ServerIAP_Log>();
	/// <summary>
	/// Full-screen rectangle and text style of the log overlay, both rebuilt in OnEnter_ServerIAP.
	/// </summary>
	static Rect ServerIAP_DrawRect;
	static GUIStyle ServerIAP_Style;

	/// <summary>
	/// Purchase test dialog opened by the MC button; its close callback returns mBaseState to MAIN.
	/// </summary>
	Debug_ServerIAP_PurchaseDialog ServerIAP_dialog1 = null;
	
	/*==========================================================================================*/
	/* PRIVATE FIELDS																			*/
	/*==========================================================================================*/
	private SELECT_ITEM 					mSelectItem;
	/// <summary>
	/// Index of the shown page, equal both to a PAGE value and to the number in its button's name.
	/// </summary>
	private int 							mCurrentPage = 0;
	/// <summary>
	/// Root GameObject of the shown page; every control of the page is a child, so destroying it
	/// removes the whole page at once.
	/// </summary>
	private GameObject						mCurrentPageObject = null;
	private DebugDialog.OnDialogClosed		mCallback;
	
	/*==========================================================================================*/
	/* PUBLIC METHODS																			*/
	/*==========================================================================================*/
	public override void Start()
	{
		base.Start();
		// Subscribed for the dialog's whole lifetime, whatever page is shown; OnCloseFinished
		// removes the handler before the object is destroyed.
		ServerIAP.DebugSubcurrencyChargeEvent += Server_OnAddGem;
	}

	public override void Update()
	{
		// While DialogBase reports busy, no state handler runs and no page updates, but both state
		// machines still advance.
		if (GetBusy()) {
			mState.Update();
			base.Update();
			return;
		}

		switch (mState.GetStatus()) {
		case STATE.INIT:
			OnStateInit();
			break;
		case STATE.MAIN:
			OnStateMain();
			break;
		case STATE.QUIT:
			OnStateQuit();
			break;
		case STATE.NETWORK_00_1:
			// Only the failure case is handled here: a grant answered by Server_OnAddGem moves to
			// NETWORK_00_2 instead, and until either happens this state just waits.
			if (mAddGemCheckDone && mAddGemSuccess == false) {
				mSendFinishDialog = Util.CreateGameObject("ConfirmAddGem", ParentGameObject).AddComponent<ConfirmDialog>();
				mSendFinishDialog.Init("ERROR", "NO SEND!!!", ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				mSendFinishDialog.SetClosedCallback(SendFinishDialogClosed);
				mState.Change(STATE.WAIT);
			}
			break;
		case STATE.NETWORK_00_2:
			// Any earlier result dialog is destroyed first, so only one ConfirmAddGem object
			// exists at a time.
			if (mSendFinishDialog != null) {
				Destroy(mSendFinishDialog.gameObject);
				mSendFinishDialog = null;
			}
			mSendFinishDialog = Util.CreateGameObject("ConfirmAddGem", ParentGameObject).AddComponent<ConfirmDialog>();
			mSendFinishDialog.Init(mAddGemTitle, mAddGemMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mSendFinishDialog.SetClosedCallback(SendFinishDialogClosed);
			mState.Change(STATE.WAIT);
			break;
		}
		mState.Update();
		base.Update();
	}

	public void OnGUI()
	{
		// Unity may call OnGUI several times per frame; drawing is limited to MAIN, so nothing is
		// drawn while a page switch, a wait or a quit is in progress.
		STATE state = mState.GetStatus();

		if(state != STATE.MAIN)
		{
			return;
		}
		
		OnStateMainGUI();
	}

	public void OnStateInit()
	{
		// Buttons are found by name, which relies on BuildDialog having created PageButton_0 up to
		// PageButton_(count - 1).
		int page_total = System.Enum.GetValues(typeof(PAGE)).Length;
		
		for (int i=0; i<page_total; i++)
		{
			UIButton btn = GameObject.Find("PageButton_" + i).GetComponent<UIButton>();
			UISprite spr = btn.gameObject.GetComponent<UISprite>();
			
			// The current page's button is gray and all others are black, set for default,
			// disabled, hover and pressed alike so pointer interaction does not change the
			// marking.
			if(mCurrentPage == i)
			{
				btn.defaultColor = Color.gray;
				btn.disabledColor = Color.gray;
				btn.hover = Color.gray;
				btn.pressed = Color.gray;
				spr.color = Color.gray;
				btn.UpdateColor(true); // sprite色も更新
			}
			else
			{
				btn.defaultColor = Color.black;
				btn.disabledColor = Color.black;
				btn.hover = Color.black;
				btn.pressed = Color.black;
				spr.color = Color.black;
				btn.UpdateColor(true); // sprite色も更新
			}
		}
		
		mState.Change(STATE.MAIN);
	}

	public void OnStateMain()
	{
		PAGE pageNo = EnumHelper.FromObject<PAGE>(mCurrentPage);

		CallPageUpdate(pageNo);
	}

	public void OnStateMainGUI()
	{
		PAGE pageNo = EnumHelper.FromObject<PAGE>(mCurrentPage);
		CallPageGUI(pageNo);
	}
	
	public void OnStateQuit()
	{
		// The QUIT state is re-entered on each Update until IsServerSaving turns false, so a save
		// in progress finishes before the application exits.
		if (GameMain.IsServerSaving) {
			return;
		}
		GameMain.ApplicationQuit();
	}
	
	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		
		// タイトル
		string dialog_title = Localization.Get("Debug_Title");
		
		// Sets up an extra-large titled frame; the page buttons and the cancel button are then
		// added on top of it.
		InitDialogFrame(DIALOG_SIZE.XLARGE, DialogBase.DIALOG_STYLE.TITLED, dialog_title, true, 0, 0);
		
		int page_total = System.Enum.GetValues(typeof(PAGE)).Length;
		
		for (int i=0; i<page_total; i++)
		{	
			// Buttons sit in one row at y 300, starting at x -230 and spaced 45 apart; with twelve
			// pages the last one, i = 11, lands at x 265.
			UIButton btn = Util.CreateImageButton("PageButton_" + i, gameObject, image);
			
			// Only digit sprites are used, so i % 10 is shown: pages 10 and 11 display num0 and
			// num1.
			string spriteName = "num" + (i%10);
			
			Util.SetImageButtonInfo(btn, spriteName, spriteName, spriteName, mBaseDepth + 3, 
			                        new Vector3(-230 + (i * 45), 300, 0), 
			                        Vector3.one);
			
			// A click sends OnPagePushed with the button's GameObject, whose name carries the page
			// index.
			Util.AddImageButtonMessage(btn, this, "OnPagePushed", UIButtonMessage.Trigger.OnClick);
			
			UISprite spr = btn.gameObject.GetComponent<UISprite>();
			spr.color = Color.black;
		}
		
		// キャンセルボタン
		CreateCancelButton("OnCancelPushed");

		// Page 0 (CHEAT) opens first; mCurrentPageObject is still null, so no leave handler runs.
		SetPage(0);
	}

	/// <summary>
	/// Switches pages in a fixed order: the old page's leave handler, destruction of its root,
	/// mState back to INIT so OnStateInit recolors the buttons, then a new root and the new page's
	/// enter handler.
	/// </summary>
	private void SetPage(int num)
	{
		// 現在のページを破棄してリセット
		if(mCurrentPageObject != null)
		{
			// The leave handler runs before the root is destroyed, so it can still close dialogs
			// and unsubscribe events the old page opened.
			CallPageLeave(EnumHelper.FromObject<PAGE>(mCurrentPage));
			
			GameObject.Destroy(mCurrentPageObject);
		}
		
		mState.Change(STATE.INIT);
		
		// The new root is named Page plus the number; the enter handler builds its controls under
		// it.
		mCurrentPageObject = Util.CreateGameObject("Page" + num, gameObject);
		mCurrentPage = num;

		PAGE pageNo = EnumHelper.FromObject<PAGE>(mCurrentPage);
		CallPageEnter(pageNo);
	}

	/// <summary>
	/// Returns false only for a page value without a case; OnStateMain ignores the result.
	/// </summary>
	private bool CallPageUpdate(PAGE _page)
	{
		bool ret = true;
		switch (_page)
		{
		case PAGE.ACHIEVEMENTS:
			OnUpdate_Achievements(this);
			break;
		case PAGE.CHEAT:
			OnUpdate_Cheat(this);
			break;
		case PAGE.DIAG:
			OnUpdate_Diagnostic(this);
			break;
		case PAGE.GIFT:
			OnUpdate_Gift(this);
			break;
		case PAGE.MAP:
			OnUpdate_Map(this);
			break;
		case PAGE.MOVABLE_PARAM:
			OnUpdate_MovableParam(this);
			break;
		case PAGE.PARTNER:
			OnUpdate_Partner(this);
			break;
		case PAGE.PUZZLE:
			OnUpdate_Puzzle(this);
			break;
		case PAGE.PUZZLE_B:
			OnUpdate_PuzzleB(this);
			break;
		case PAGE.SERVER:
			OnUpdate_Server(this);
			break;
		case PAGE.SNS:
			OnUpdate_SNS(this);
			break;
		case PAGE.SERVER_IAP:
			OnUpdate_ServerIAP(this);
			break;
		default:
			ret = false;
			break;
		}
		return ret;
	}

	private bool CallPageEnter(PAGE _page)
	{
		bool ret = true;
		switch (_page)
		{
		case PAGE.ACHIEVEMENTS:
			OnEnter_Achievements(this);
			break;
		case PAGE.CHEAT:
			OnEnter_Cheat(this);
			break;
		case PAGE.DIAG:
			OnEnter_Diagnostic(this);
			break;
		case PAGE.GIFT:
			OnEnter_Gift(this);
			break;
		case PAGE.MAP:
			OnEnter_Map(this);
			break;
		case PAGE.MOVABLE_PARAM:
			OnEnter_MovableParam(this);
			break;
		case PAGE.PARTNER:
			OnEnter_Partner(this);
			break;
		case PAGE.PUZZLE:
			OnEnter_Puzzle(this);
			break;
		case PAGE.PUZZLE_B:
			OnEnter_PuzzleB(this);
			break;
		case PAGE.SERVER:
			OnEnter_Server(this);
			break;
		case PAGE.SNS:
			OnEnter_SNS(this);
			break;
		case PAGE.SERVER_IAP:
			OnEnter_ServerIAP(this);
			break;
		default:
			ret = false;
			break;
		}
		return ret;
	}
	
	private bool CallPageLeave(PAGE _page)
	{
		bool ret = true;
		switch (_page)
		{
		case PAGE.ACHIEVEMENTS:
			OnLeave_Achievements(this);
			break;
		case PAGE.CHEAT:
			OnLeave_Cheat(this);
			break;
		case PAGE.DIAG:
			OnLeave_Diagnostic(this);
			break;
		case PAGE.GIFT:
			OnLeave_Gift(this);
			break;
		case PAGE.MAP:
			OnLeave_Map(this);
			break;
		case PAGE.MOVABLE_PARAM:
			OnLeave_MovableParam(this);
			break;
		case PAGE.PARTNER:
			OnLeave_Partner(this);
			break;
		case PAGE.PUZZLE:
			OnLeave_Puzzle(this);
			break;
		case PAGE.PUZZLE_B:
			OnLeave_PuzzleB(this);
			break;
		case PAGE.SERVER:
			OnLeave_Server(this);
			break;
		case PAGE.SNS:
			OnLeave_SNS(this);
			break;
		case PAGE.SERVER_IAP:
			OnLeave_ServerIAP(this);
			break;
		default:
			ret = false;
			break;
		}
		return ret;
	}

	/// <summary>
	/// Only the ServerIAP page draws with immediate-mode GUI; every other page returns false here.
	/// </summary>
	private bool CallPageGUI(PAGE _page)
	{
		bool ret = true;

		switch(_page)
		{
		case PAGE.SERVER_IAP:
			OnGUI_ServerIAP(this);
			break;
		default:
			ret = false;
			break;
		}
		return ret;
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Order matters: the caller's callback sees mSelectItem first, then the current page's leave
	/// handler unsubscribes its events, and the gem-grant handler is removed before the GameObject
	/// is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null ) {
			mCallback(mSelectItem);
		}

		CallPageLeave(EnumHelper.FromObject<PAGE>(mCurrentPage));

		ServerIAP.DebugSubcurrencyChargeEvent -= Server_OnAddGem;
		GameObject.Destroy(this.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key behaves exactly like the cancel button, including the busy check and the
		// stage-clear processing.
		OnCancelPushed(null);
	}

	//========================================================================
	//	イベントハンドラ
	//========================================================================
	public void OnCancelPushed(GameObject go)
	{
		// Presses during busy frames are ignored.
		if (GetBusy()) {
			return;
		}
		mSelectItem = SELECT_ITEM.CANCEL;
		// Cheat-page stage clearing and the Map-page level are applied before Close, while those
		// controls can still be found by name.
		OnPageMapClosed();
		Close();
	}
	
	public void OnPagePushed(GameObject go)
	{
		if (GetBusy()) {
			return;
		}
		
		// A name such as PageButton_7 splits into PageButton and 7, so SetPage(7) opens PARTNER.
		string[] tmp = go.name.Split(new char[]{'_'});
		
		JALTAROLog.I("Debug Page: " + tmp[0] + " " + tmp[1]);		

		SetPage(int.Parse(tmp[1]));
	}

	/*==========================================================================================*/
	/* PRIVATE METHODS																			*/
	/*==========================================================================================*/

	// Achievements
	#region Achievements
	private void OnEnter_Achievements(DebugDialog self)
	{
		GameObject			go = self.mCurrentPageObject;
		DebugDialogParam	param;

		// Controls are stacked downward from y 230, with each row 70 below the previous one.
		float	param_y = 230.0f;
		float	param_h = 70.0f;

		// Clear All State
		param = Util.CreateGameObject("ClearAchievements", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ClearAchievements"), 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;

		// Cheatスイッチ OFF
		param = Util.CreateGameObject("CheatTempOFF", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_CheatTempOFF"), 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;

		param = Util.CreateGameObject("DebugTerminal", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Terminal"), 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
	}

	private void OnLeave_Achievements(DebugDialog self)
	{
		mBaseState.Change(BASE_STATE.MAIN);
	}

	private void OnUpdate_Achievements(DebugDialog self)
	{
		GameObject go = self.mCurrentPageObject;
		DebugDialogParam param = null;

		// Clear All Achievements
		param = GameObject.Find("ClearAchievements").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true)
		{
			// Clears achievement data through the Google Play Games social backend; the response
			// is only logged.
			BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
			sns.ClearData(delegate(BIJSNS.Response res, System.Object userdata) { JALTAROLog.I("Achivements All Reset : " + res); }, null);
		}

		// Cheatスイッチ OFF
		param = GameObject.Find("CheatTempOFF").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true)
		{
			// Flips the active state of the scene's DebugButton object if one is found.
			GameObject objDebug = GameObject.Find("DebugButton");
			if (objDebug != null)
			{
				bool flg = NGUITools.GetActive(objDebug);
				NGUITools.SetActive(objDebug, !flg);
			}
		}

		// Debug Terminal
		param = GameObject.Find("DebugTerminal").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true)
		{
			// Each press creates a new terminal; one whose Start returns false is not tracked
			// further.
			mGameDebugTerminal = new GameDebugTerminal();
			if (mGameDebugTerminal.Start()) {
				mTerminalStart = true;
			}
		}

		if (mTerminalStart) {
			// Once the terminal finishes, a single result dialog shows Debug_True or Debug_False
			// according to SuccessFlg, and mTerminalStart is cleared so no second dialog is made.
			if (mGameDebugTerminal.IsFinished()) {
				mTerminalStart = false;
				if (mGameDebugTerminal.SuccessFlg()) {
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
					mConfirmDialog.Init(	Localization.Get("Debug_Terminal"),
					                    	Localization.Get("Debug_True"),
					                    	ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,true);
					mConfirmDialog.SetClosedCallback(OnConfirmDialogClosed);
				}
				else {
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
					mConfirmDialog.Init(	Localization.Get("Debug_Terminal"),
					                    	Localization.Get("Debug_False"),
					                    	ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,true);
					mConfirmDialog.SetClosedCallback(OnConfirmDialogClosed);
				}
			}
			// The terminal is still updated on the frame it is found finished.
			mGameDebugTerminal.Update();
		}
	}

	private void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (mConfirmDialog != null) {
			Destroy(mConfirmDialog.gameObject);
			mConfirmDialog = null;
		}
	}

	#endregion
		
	// Cheat page
	#region Cheat

	private void OnEnter_Cheat(DebugDialog self)
	{
		GameObject			go = self.mCurrentPageObject;
		DebugDialogParam	param;

		float	param_y = 230.0f;
		float	param_h = 70.0f;

		// CLEAR_STAGE
		int stageMaxLevel = 0;
		int stageNo;
		int col;

		// Event mode takes the slider maximum from the current course's map and the start from
		// that course's PlayableMaxLevel. Normal mode uses map 0 of the current page, raised to
		// the profile's MaxLevel when smaller, and uses 89 as the maximum when no page data
		// exists.
		if (mGame.mEventMode){
			SMMapPageData mapData = GameMain.GetCurrentEventPageData ();
			PlayerEventData mapdata_work;
			int eventID = mGame.mPlayer.Data.CurrentEventID;
			mGame.mPlayer.Data.GetMapData (mGame.mPlayer.Data.CurrentSeries, eventID, out mapdata_work);

			SMMap work = mapData.GetMap (mapdata_work.CourseID);
			int MaxModuleLevel = work.AvailableMaxLevel;
			stageMaxLevel = MaxModuleLevel - 1;
			Def.SplitStageNo (mapdata_work.CourseData [mapdata_work.CourseID].PlayableMaxLevel, out stageNo, out col);
		}
		else {
			SMMapPageData pageData = GameMain.GetCurrentMapPageData();
			if (pageData != null) {
				SMMap work = pageData.GetMap(0);
				int MaxModuleLevel = work.AvailableMaxLevel;
				if (MaxModuleLevel < mGame.mGameProfile.MaxLevel) {
					MaxModuleLevel = mGame.mGameProfile.MaxLevel;
				}

				stageMaxLevel = MaxModuleLevel - 1;
			}
			else {
				stageMaxLevel = 89;
			}
			Def.SplitStageNo(mGame.mPlayer.PlayableMaxLevel, out stageNo, out col);
		}

		// The slider starts one below the split stage number, e.g. a stageNo of 12 gives
		// mFirstStage 11.
		mFirstStage = stageNo - 1;
		
		param = Util.CreateGameObject("ClearLevel", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Slider from 1 to stageMaxLevel in steps of 1, starting at mFirstStage.
		param.Init(Localization.Get("Debug_ClearLevel"), (float)mFirstStage, 1f, 1f, (float)stageMaxLevel, 10f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("DebugLife", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Starts at the player's count of CONSUME item 1 and ranges 0 to 5.
		param.Init(Localization.Get("Debug_Life"), (float)mGame.mPlayer.GetItemCount(Def.ITEM_CATEGORY.CONSUME, 1), 1f, 0f, 5f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		


		// SEPARATOR
		param_y -= (param_h / 4);
		
		// CLEAR_DATA
		param = Util.CreateGameObject("ClearData", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ClearData"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		// CLEAR_COMPLETE_DATA
		param = Util.CreateGameObject("ClearCompleteData", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ClearCompleteData"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// MOVE TO TITLE
		param = Util.CreateGameObject("MoveToTitle", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ToTitle"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// MOVE TO DEBUG
		param = Util.CreateGameObject("MoveToDebug", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ToDebug"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
	}

	/// <summary>
	/// Closes a confirmation still open on this page, then returns the base state to MAIN.
	/// </summary>
	private void OnLeave_Cheat(DebugDialog self)
	{
		if (mCheatConfirmDialog != null)
		{
			mCheatConfirmDialog.Close();
		}
		
		mBaseState.Change(BASE_STATE.MAIN);
	}

	private void OnUpdate_Cheat(DebugDialog self)
	{
		GameObject go = self.mCurrentPageObject;
		
		DebugDialogParam param = null;

		// LIFE
		param = GameObject.Find("DebugLife").GetComponent<DebugDialogParam>();
		// Written every frame, not only on change, so the item count follows the slider while this
		// page is shown.
		mGame.mPlayer.SetItemCount(Def.ITEM_CATEGORY.CONSUME, 1, (int)param.mParamValue);
		
		// CLEAR_DATA
		param = GameObject.Find("ClearData").GetComponent<DebugDialogParam>();
		// Each confirmation puts the base dialog into WAIT; its close callback clears
		// mCheatConfirmDialog and returns to MAIN whatever the answer.
		if (param.CheckPushed() == true && mCheatConfirmDialog == null)
		{
		    mCheatConfirmDialog = Util.CreateGameObject("ConfirmDialog", go).AddComponent<ConfirmDialog>();
		    mCheatConfirmDialog.Init(	Localization.Get("Debug_ClearData_Title"),
		                             	Localization.Get("Debug_ClearData_Desc"),
		                             	ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		    mCheatConfirmDialog.SetClosedCallback(OnCheatClearDataConfirmDialogClosed);            
			// Depth 70 keeps the confirmation drawn above the page controls.
			mCheatConfirmDialog.SetBaseDepth(70);
		    mBaseState.Change(BASE_STATE.WAIT);
		}
		
		// CLEAR_COMPLETE_DATA
		param = GameObject.Find("ClearCompleteData").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true && mCheatConfirmDialog == null)
		{
		    mCheatConfirmDialog = Util.CreateGameObject("ConfirmDialog", go).AddComponent<ConfirmDialog>();
		    mCheatConfirmDialog.Init(	Localization.Get("Debug_ClearCompleteData_Title"),
		                             	Localization.Get("Debug_ClearCompleteData_Desc"),
		                             	ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		    mCheatConfirmDialog.SetClosedCallback(OnCheatClearCompleteDataConfirmDialogClosed);            
			mCheatConfirmDialog.SetBaseDepth(70);
		    mBaseState.Change(BASE_STATE.WAIT);
		}
		
		// MOVE TO TITLE
		param = GameObject.Find("MoveToTitle").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true && mCheatConfirmDialog == null)
		{
		    mCheatConfirmDialog = Util.CreateGameObject("ConfirmDialog", go).AddComponent<ConfirmDialog>();
		    mCheatConfirmDialog.Init(	Localization.Get("Debug_MoveToTitle_Title"),
		                             	Localization.Get("Debug_MoveToTitle_Title_Desc"),
		                             	ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		    mCheatConfirmDialog.SetClosedCallback(OnMoveToTitleConfirmDialogClosed);            
			mCheatConfirmDialog.SetBaseDepth(70);
		    mBaseState.Change(BASE_STATE.WAIT);
		}
		
		// MOVE TO DEBUG
		param = GameObject.Find("MoveToDebug").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true && mCheatConfirmDialog == null)
		{
		    mCheatConfirmDialog = Util.CreateGameObject("ConfirmDialog", go).AddComponent<ConfirmDialog>();
		    mCheatConfirmDialog.Init(	Localization.Get("Debug_MoveToDebug_Title"),
		                             	Localization.Get("Debug_MoveToDebug_Title_Desc"),
		                             	ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		    mCheatConfirmDialog.SetClosedCallback(OnMoveToDebugConfirmDialogClosed);            
			mCheatConfirmDialog.SetBaseDepth(70);
		    mBaseState.Change(BASE_STATE.WAIT);
		}
	}
	
	/// <summary>
	/// Clears the confirmation reference and returns the base state to MAIN.
	/// </summary>
	public void OnCheatClearLevelErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mCheatConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	public void OnCheatClearDataConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if(item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// After ResetPlayerData(false), QUIT makes OnStateQuit end the application once server
			// saving is done.
			mGame.ResetPlayerData(false);
			mState.Change(STATE.QUIT);
		}
	
		mCheatConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	public void OnCheatClearCompleteDataConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if(item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// The UUID is read before the full reset and restored afterwards, so the reset player
			// keeps its identity; then the save and the friend removal run before quitting.
			int uuid = mGame.mPlayer.UUID;

			mGame.ResetPlayerData(true);
			
			mGame.mPlayer.SetUUID(uuid);
			
			mGame.Save(true, true);
			
			Server.RemoveFriend(-1);
			
			// ここでゲームを終了する
			mState.Change(STATE.QUIT);
		}
	
		mCheatConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	public void OnMoveToTitleConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if(item == ConfirmDialog.SELECT_ITEM.YES)
		{
	        // Only YES changes the game state; the null check covers a GameStateManager object
	        // without that component.
	        GameStateManager GameState = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
	        
	        if (GameState != null)
	        {
	            GameState.SetNextGameState(GameStateManager.GAME_STATE.TITLE, false);
	        }
		}
	
		mCheatConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	public void OnMoveToDebugConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if(item == ConfirmDialog.SELECT_ITEM.YES)
		{
	        GameStateManager GameState = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
	        
	        if (GameState != null)
	        {
	            GameState.SetNextGameState(GameStateManager.GAME_STATE.DEBUG, false);
	        }
		}
	
		mCheatConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}

	#endregion

	// Diagnostic
	#region Diagnostic

	void OnEnter_Diagnostic(DebugDialog self)
	{
		GameObject			go = self.mCurrentPageObject;
		DebugDialogParam	param;
		
		float	param_y = 230.0f;
		float	param_h = 70.0f;
		
		// BIT_MODE設定
		param = Util.CreateGameObject("Diagnostic_BitMode", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Shows 64, 32 or -1 as computed by DiagnosticBitMode.
		param.Init(Localization.Get("Debug_Diagnostic_BitMode"), (float)DiagnosticBitMode);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// DEBUG ON/OFF
		param = Util.CreateGameObject("Diagnostic_DebugONOFF", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Diagnostic_DebugONOFF"), 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// メモリ使用量
		param = Util.CreateGameObject("Diagnostic_UsedMemory", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Diagnostic_UsedMemory"), 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// バッテリー残量
		param = Util.CreateGameObject("Diagnostic_BatteryPower", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Diagnostic_BatteryPower"), 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// 電波強度
		param = Util.CreateGameObject("Diagnostic_FieldStrength", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Diagnostic_FieldStrength"), 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// 空きストレージ
		param = Util.CreateGameObject("Diagnostic_FreeDiskSize", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("---", 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// Two empty rows separate the crash buttons from the monitor controls.
		param_y -= param_h;
		param_y -= param_h;
		
		// 強制クラッシュ
		param = Util.CreateGameObject("Diagnostic_Crash", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Diagnostic_Crash"), 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		// 強制クラッシュ2(Javaからの)
		param = Util.CreateGameObject("Diagnostic_Crash2", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Diagnostic_Crash"), 0f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
	}
	
	/// <summary>
	/// 64 on a 64-bit platform, otherwise 32 on a 32-bit platform, otherwise -1.
	/// </summary>
	public static int DiagnosticBitMode
	{
		get{
			int val = -1;
			if (JALTAROUnity.is64bitPlatform())
			{
				val = 64;
			}
			else {
				if (JALTAROUnity.is32bitPlatform())
				{
					val = 32;
				}
				else {
					val = -1;
				}
			}
			return val;
		}
	}

	void OnLeave_Diagnostic(DebugDialog self)
	{
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	void OnUpdate_Diagnostic(DebugDialog self)
	{
		GameObject go = self.mCurrentPageObject;
		
		DebugDialogParam param = null;
		DebugMonitor debug_monitor = null;
		
		param = GameObject.Find("Diagnostic_BitMode").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			int bit_mode = DiagnosticBitMode;
			// A press pins the control to the bit mode: value, minimum and maximum all become it,
			// with a step of 0.
			param.SetRange(bit_mode, 0.0f, bit_mode, bit_mode);
		}
		
		// デバッグモニターのインスタンスを取得する
		GameObject obj = GameObject.Find("Debug_Monitor");
		if (obj != null)
		{
			debug_monitor = obj.GetComponent<DebugMonitor>();
		}
		
		// DEBUG ON/OFF
		param = GameObject.Find("Diagnostic_DebugONOFF").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			if (debug_monitor != null)
			{
				Destroy(debug_monitor.gameObject);
				debug_monitor = null;
			}
			else {
				Camera camera = Camera.main;
				// Created as a child of the main camera's GameObject, so Camera.main must exist
				// when turning it on.
				debug_monitor = Util.CreateGameObject("Debug_Monitor", camera.gameObject).AddComponent<DebugMonitor>();
			}
		}
		// The ON/OFF control always mirrors whether a monitor exists, as 1 or 0.
		param.mParamValue = debug_monitor != null ? 1 : 0;
		
		// UsedMemory
		param = GameObject.Find("Diagnostic_UsedMemory").GetComponent<DebugDialogParam>();
		// Each display toggle acts only while a monitor exists; its control shows 1 only when the
		// monitor exists and the flag is on.
		if (debug_monitor != null && param.CheckPushed() == true)
		{
			debug_monitor.ShowUsedMemory = !debug_monitor.ShowUsedMemory;
		}
		param.SetRange(debug_monitor != null && debug_monitor.ShowUsedMemory ? 1 : 0, 1f,0f,1f);
		
		// BatteryPower
		param = GameObject.Find("Diagnostic_BatteryPower").GetComponent<DebugDialogParam>();
		if (debug_monitor != null && param.CheckPushed() == true)
		{
			debug_monitor.ShowBatteryPower = !debug_monitor.ShowBatteryPower;
		}
		param.SetRange(debug_monitor != null && debug_monitor.ShowBatteryPower ? 1 : 0, 1f,0f,1f);

		// SignalStrength
		param = GameObject.Find("Diagnostic_FieldStrength").GetComponent<DebugDialogParam>();
		if (debug_monitor != null && param.CheckPushed() == true)
		{
			debug_monitor.ShowSignalStrength = !debug_monitor.ShowSignalStrength;
		}
		param.SetRange(debug_monitor != null && debug_monitor.ShowSignalStrength ? 1 : 0, 1f,0f,1f);
		
		// FreeDiskSize
		param = GameObject.Find("Diagnostic_FreeDiskSize").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true){
			// Bytes divided by 1024 * 1024 give megabytes shown with three decimals, e.g.
			// 3221225472 bytes is shown as 3072.000MB.
			double fds = (double)JALTAROUnity.getFreeDiskSpace(JALTAROUnity.getDataPath()) / (1024 * 1024);
			param.SetDesc(string.Format("{0:0.000}MB", fds));
		}

		//  強制クラッシュ
		param = GameObject.Find("Diagnostic_Crash").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			// Any exception from the crash-report call is swallowed, so the crash call below still
			// runs.
			try{
				TwitterPlugin.PluginIF.setCrashReportInfo ("At Exiting", true);	
			}catch(Exception){
			}
			
			// This button passes 0 and the next one passes 1 to JALTAROUnity.crash, selecting
			// between its two crash paths.
			JALTAROUnity.crash(0);
		}

		//  強制クラッシュ (Javaからの)
		param = GameObject.Find("Diagnostic_Crash2").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			try{
				TwitterPlugin.PluginIF.setCrashReportInfo ("At Exiting", true);	
			}catch(Exception){
			}
			
			JALTAROUnity.crash(1);
		}
	}
	
	#endregion
	
	// Gift page
	#region Gift

	private void OnEnter_Gift(DebugDialog self)
	{
		// Gift rows are 60 apart; apart from the UUID display, all controls are created with
		// Init(label, false).
		float	param_y = 230.0f;
		float	param_h = 60.0f;
		
		// UUID
		mCategoryParam = Util.CreateGameObject("UUID", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init("UUID", (float)mGame.mPlayer.UUID);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// ShowUDID
		mCategoryParam = Util.CreateGameObject("ShowUDID", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init("ShowUDID", false);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// ClearFriendHelp
		mCategoryParam = Util.CreateGameObject("ClearFriendHelp", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init(Localization.Get("Debug_ClearFriendHelp"), false);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// Add10Gem
		mCategoryParam = Util.CreateGameObject("AddGem10", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init(Localization.Get("Debug_AddGem10"), false);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// Add100Gem
		mCategoryParam = Util.CreateGameObject("AddGem100", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init(Localization.Get("Debug_AddGem100"), false);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// リセット取得時刻
		mCategoryParam = Util.CreateGameObject("ResetGetTime", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init(Localization.Get ("Debug_ResetGetTime"), false);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		//	生年月日
		mCategoryParam = Util.CreateGameObject("SetBirthday", mCurrentPageObject).AddComponent<DebugDialogParam>();
		mCategoryParam.Init(Localization.Get ("Debug_Birthday"), false);
		mCategoryParam.transform.localPosition = new Vector3(0, param_y, 0);
		// Requests the stored birthday from the server; GetBirthdayWait fills the SetBirthday
		// label when the answer arrives.
		mGame.Network_GetBirthday();
		
		StartCoroutine(GetBirthdayWait());
		
		param_y -= param_h;
		
		mRootY = param_y;
		on_gift_processing = false;
	}
	
	private void OnLeave_Gift(DebugDialog self)
	{
		on_gift_processing = false;
	}
	
	private void OnUpdate_Gift(DebugDialog self)
	{
		// Gift controls are not read unless mState is MAIN, so a pending gem grant or an open
		// result dialog blocks all of them.
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;	
		}
		
		DebugDialogParam param = null;
		
		// クリアフレンドヘルプメールの送信制限を解除する
		param = GameObject.Find("ClearFriendHelp").GetComponent<DebugDialogParam>();
		if(param != null && param.IsChanged == true)
		{
			// Setting the time to DateTimeUtil.UnitLocalTimeEpoch removes the send limit, since
			// the last send then counts as long past.
			mGame.mPlayer.Data.LastSentFriendHelpTime = DateTimeUtil.UnitLocalTimeEpoch;
			
			// Works on a copied list of the values and writes each entry back under its UUID, so
			// the dictionary is not modified while its Values are being enumerated.
			List<PlayerSendData> sendData = new List<PlayerSendData>(mGame.mPlayer.SendInfo.Values);
			for (int i = 0; i < sendData.Count; i++) {
				sendData[i].LastFriendHelpRequestTime = DateTimeUtil.UnitLocalTimeEpoch;
				mGame.mPlayer.SendInfo[sendData[i].UUID] = sendData[i];
			}
			
			param.DoProcess();
		}
		
		// Show UDID, unityId and uniqueId
		param = GameObject.Find("ShowUDID").GetComponent<DebugDialogParam>();
		if(param != null && param.IsChanged)
		{
			mSendFinishDialog = Util.CreateGameObject("ShowUDIDDialog", ParentGameObject).AddComponent<ConfirmDialog>();
			string message = string.Format("UDID={0}\nUnityID={1}\nUniqueID={2}", Network.BNIDPublishID, Network.UnityID, Network.BNIDAuthID);
			mSendFinishDialog.Init("ShowUDID", message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mSendFinishDialog.SetClosedCallback(SendFinishDialogClosed);
			// WAIT keeps the Gift page idle until SendFinishDialogClosed returns mState to MAIN.
			mState.Reset(STATE.WAIT, true);
			param.DoProcess();
		}
		
		// Add 10 Gem
		param = GameObject.Find("AddGem10").GetComponent<DebugDialogParam>();
		if(param != null && param.IsChanged)
		{
			// The 10 and 100 buttons differ only in quantity; both go through Network_AddGem.
			Network_AddGem(10);
			param.DoProcess();
		}
		// Add 100 Gem
		param = GameObject.Find("AddGem100").GetComponent<DebugDialogParam>();
		if(param != null && param.IsChanged)
		{
			Network_AddGem(100);
			param.DoProcess();
		}
		// 取得時刻のリセット
		param = GameObject.Find("ResetGetTime").GetComponent<DebugDialogParam>();
		if(param != null && param.IsChanged == true)
		{
			// All six fetch and expiry timestamps go back to the epoch, so the next checks treat
			// each interval as elapsed.
			mGame.mPlayer.Data.LastGetSupportTime      = DateTimeUtil.UnitLocalTimeEpoch;
			mGame.mPlayer.Data.LastGetSupportPurchaseTime = DateTimeUtil.UnitLocalTimeEpoch;
			mGame.mPlayer.Data.LastGetGiftTime         = DateTimeUtil.UnitLocalTimeEpoch;
			mGame.mPlayer.Data.LastGetFriendTime       = DateTimeUtil.UnitLocalTimeEpoch;
			mGame.mPlayer.Data.LastGetApplyTime        = DateTimeUtil.UnitLocalTimeEpoch;
			mGame.mPlayer.Data.LastGiftExpiredCheckTime= DateTimeUtil.UnitLocalTimeEpoch;
			param.DoProcess();
		}
		
		//	誕生日入力
		param = GameObject.Find("SetBirthday").GetComponent<DebugDialogParam>();
		if(param != null && param.IsChanged == true)
		{
			// Parented to this dialog's parent, not to the page root; the callback captures param
			// to update its label and then sends the entered birthday to the server.
			AgeConfirmationDialog dlg = Util.CreateGameObject("InputBirthdayDialog", transform.parent.gameObject).AddComponent<AgeConfirmationDialog>();
			dlg.SetClosedCallback((string	birthday)=>{
			                      param.mDesc.text = Localization.Get("Debug_Birthday") + " : " + birthday;
			                      mGame.Network_SetBirthday(birthday);
			});
			param.DoProcess();
		}
	}

	/// <summary>
	/// Starts a debug gem grant. Busy or non-MAIN calls only mark the check done and leave mState
	/// unchanged, so no dialog appears. Otherwise mState becomes NETWORK_00_1; a false return from
	/// DebugSubCurrencyCharge marks the check done without success, which Update turns into the NO
	/// SEND error dialog, while a true return waits for Server_OnAddGem.
	/// </summary>
	void Network_AddGem(int a_quantity)
	{
		mAddGemCheckDone = false;
		mAddGemSuccess = false;
		//	処理中は送信しない
		if (GetBusy()==true) {
			mAddGemCheckDone = true;
			return;
		}
		
		//	MAIN以外では送信しない
		if (mState.GetStatus() != STATE.MAIN) {
			mAddGemCheckDone = true;
			return;
		}
		mState.Reset(STATE.NETWORK_00_1, true);
		GiftItemData giftData = new GiftItemData();
		//	ギフトを生成
		giftData.ItemCategory = 1;
		giftData.ItemKind = 4;
		giftData.ItemID = 1;
		giftData.Quantity = a_quantity;
		if (ServerIAP.DebugSubCurrencyCharge(giftData) == false) {
			mAddGemCheckDone = true;
			return;
		}
	}
	
	//	課金要ジュエル追加
	private void Server_OnAddGem(int result, object res_obj)
	{
		// Result 0 counts as success; any other value produces the FAILED dialog.
		if (result == 0)
		{
			mAddGemTitle = "SUCCESS";
			mAddGemMessage = Localization.Get("Debug_AddGem_Success");
			mAddGemSuccess = true;
		}
		else
		{
			mAddGemTitle = "FAILED";
			mAddGemMessage = Localization.Get("Debug_AddGem_Failed");
		}

		mAddGemCheckDone = true;
		// NETWORK_00_2 is set whatever page is shown, and Update then opens the result dialog.
		mState.Reset(STATE.NETWORK_00_2, true);
	}

	void SendFinishDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		mSendFinishDialog = null;
		// Closing any result dialog returns mState to MAIN, so the Gift controls are read again.
		mState.Change(STATE.MAIN);
	}
	
	/// <summary>
	/// Polls once per frame until GameMain reports the birthday check done. The Find afterwards
	/// skips the label update if the Gift page was left in the meantime, and a null or empty value
	/// is shown as NOT ENTRY.
	/// </summary>
	IEnumerator GetBirthdayWait()
	{
		while(!GameMain.mGetBirthdayCheckDone)
		{
			yield return 0;
		}

		GameObject go = GameObject.Find("SetBirthday");
		if(GameMain.mGetBirthdaySucceed == true && go != null)
		{
			DebugDialogParam param = go.GetComponent<DebugDialogParam>();
			string birthday = string.Empty;
			if  (string.IsNullOrEmpty(GameMain.mGetBirthdayValue)) {	birthday = "NOT ENTRY";	}
			else													{	birthday = GameMain.mGetBirthdayValue;	}
			param.mDesc.text = Localization.Get("Debug_Birthday") + " : " + birthday;
		}
	}

	#endregion
	
	// Map page
	#region Map page
	
	private void OnEnter_Map(DebugDialog self)
	{
		float	param_y = 230.0f;
		float	param_h = 64.0f;
		
		DebugDialogParam param;
		
		SMMapPageData pageData = GameMain.GetCurrentMapPageData();
		
		// The map controls are built only outside event series and only when map page data exists.
		if(!Def.IsEventSeries(mGame.mPlayer.Data.CurrentSeries) && pageData != null)
		{
			int stageNo, col;
			PlayerMapData Maps;
			mGame.mPlayer.Data.GetMapData(mGame.mPlayer.Data.CurrentSeries, out Maps);
			
			// The player's MaxLevel for the current series is split, and stageNo becomes the
			// MapMaxLevel slider's start.
			Def.SplitStageNo(Maps.MaxLevel, out stageNo, out col);
			
			// Local MaxLevel
			param = Util.CreateGameObject("LocalMaxLevel", mCurrentPageObject).AddComponent<DebugDialogParam>();
			string seriesPrefix = Def.SeriesPrefix[mGame.mPlayer.Data.CurrentSeries];
			param.Init(Localization.Get("PageMaxLvl ") + seriesPrefix, (float)pageData.GetMap(0).AvailableMaxLevel);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;
			
			// Map MaxLevel
			param = Util.CreateGameObject("MapMaxLevel", mCurrentPageObject).AddComponent<DebugDialogParam>();
			// Slider from 1 to ModuleMaxLevel - 1 of map 0, starting at the split stage number.
			param.Init(Localization.Get("Debug_MapMaxLevel"), (float)stageNo, 1f, 1f, (float)(pageData.GetMap(0).ModuleMaxLevel - 1), 10f);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;

			param = Util.CreateGameObject("MaxRandomUser", mCurrentPageObject).AddComponent<DebugDialogParam>();
			// Starts at DISPLAY_RANDOM_FRIEND_MAX, cannot go below it, and goes up to 50.
			param.Init(Localization.Get("Debug_MaxRandomUser"), (float)Constants.DISPLAY_RANDOM_FRIEND_MAX, 1f, (float)Constants.DISPLAY_RANDOM_FRIEND_MAX, 50f);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;

			param = Util.CreateGameObject("ResetApplyNum", mCurrentPageObject).AddComponent<DebugDialogParam>();
			param.Init(Localization.Get("DEBUG_ResetApplyNum"), false);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;
			
			param = Util.CreateGameObject("BackKeyPush", mCurrentPageObject).AddComponent<DebugDialogParam>();
			param.Init(Localization.Get("BackKeyPush"), false);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;

			param = Util.CreateGameObject("AllStray", mCurrentPageObject).AddComponent<DebugDialogParam>();
			param.Init(Localization.Get("DEBUG_AllStray"), false);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;

			param = Util.CreateGameObject("TutoComp", mCurrentPageObject).AddComponent<DebugDialogParam>();
			param.Init(Localization.Get("DEBUG_TutorialComp"), false);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;

		}
		else
		{
			// In event series only a labeled placeholder is made; OnUpdate_Map then finds no
			// MapMaxLevel object and skips all work.
			param = Util.CreateGameObject("TutoComp", mCurrentPageObject).AddComponent<DebugDialogParam>();
			param.Init("no use in event map", false);
			param.transform.localPosition = new Vector3(0, param_y, 0);		
			param_y -= param_h;
		}
	}
	
	private void OnLeave_Map(DebugDialog self)
	{
	}
	
	private void OnUpdate_Map(DebugDialog self)
	{
		// Both conditions must hold, so the placeholder page made for event series is never
		// processed.
		if(!Def.IsEventSeries(mGame.mPlayer.Data.CurrentSeries) && GameObject.Find("MapMaxLevel") != null)
		{	
			DebugDialogParam param = GameObject.Find("MapMaxLevel").GetComponent<DebugDialogParam>();
			// MaxLevel and the random-user count are copied every frame; MaxLevel takes effect
			// only when the dialog closes.
			MaxLevel = (int)param.mParamValue;
			
			param = GameObject.Find("MaxRandomUser").GetComponent<DebugDialogParam>();
			GameMain.DISPLAY_RANDOM_USER_NUM = (int)param.mParamValue;

			param = GameObject.Find("BackKeyPush").GetComponent<DebugDialogParam>();
			if(param != null && param.IsChanged == true)
			{
				// Raises the game's back-key trigger at once and remembers the press, so the close
				// result becomes PUSH_BACKKEY.
				mGame.mBackKeyTrg = true;
				mPushBackKey = true;
				param.DoProcess();
			}

			param = GameObject.Find("ResetApplyNum").GetComponent<DebugDialogParam>();
			if(param != null && param.IsChanged == true)
			{
				mGame.mPlayer.Data.ApplyRandomUserNum = 0;
				param.DoProcess();
			}

			param = GameObject.Find("AllStray").GetComponent<DebugDialogParam>();
			if(param != null && param.IsChanged == true)
			{
				// AllStray follows the toggle state, so it can be switched on and off.
				mGame.AllStray = param.mToggle;
				param.DoProcess();
			}

			param = GameObject.Find("TutoComp").GetComponent<DebugDialogParam>();
			if(param != null && param.IsChanged == true)
			{
				// Connects accessory 204 once per press; DoProcess marks the change as handled.
				mGame.AddAccessoryConnect(204);
				param.DoProcess();
			}
		}
		
		
	}
	
	/// <summary>
	/// Called from OnCancelPushed. It applies the Cheat page's ClearLevel slider as a range of
	/// cleared stages and writes the Map page's level into mGame.DEBUG_MAP_LEVEL.
	/// </summary>
	private void OnPageMapClosed()
	{
		DebugDialogParam param;
		
		// Clear Level
		GameObject StageParam = GameObject.Find("ClearLevel");
		
		// ClearLevel exists only while the Cheat page is shown, so stages are cleared only when
		// closing from that page.
		if(StageParam != null)
		{
			param = StageParam.GetComponent<DebugDialogParam>();
			
			if((int)param.mParamValue != mFirstStage)
			{
				int StartStage;
				int EndStage;
				// Both ends go through Def.GetStageNo(stage, 0); a slider moved below its start
				// gives EndStage smaller than StartStage, and nothing is cleared.
				StartStage = Def.GetStageNo(mFirstStage, 0);
				EndStage = Def.GetStageNo((int)param.mParamValue,0);
				
				// 終了ステージが開始ステージより小さい場合はクリア処理をしない
				if(EndStage >= StartStage)
				{
					GameMain.DebugCheatStageClear(StartStage, EndStage);
				}
			}
		}

		// Written on every close, from MaxLevel's last value.
		mGame.DEBUG_MAP_LEVEL = Def.GetStageNo(MaxLevel, 0);
		
		// Overrides the CANCEL set just before, so the callback sees PUSH_BACKKEY.
		if(mPushBackKey)
			mSelectItem = SELECT_ITEM.PUSH_BACKKEY;
	}
	
	#endregion
	
	// Movable parameter page
	#region Movable

	private void OnEnter_MovableParam(DebugDialog self)
	{
		// Each slider starts from the current Def value; OnUpdate_MovableParam copies all of them
		// back every frame, and leaving the page keeps whatever values were last set.
		float	param_y = 230.0f;
		float	param_h = 70.0f;
		
		// GRAVITY
		DebugDialogParam param = Util.CreateGameObject("Gravity", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Gravity ranges 1000 to 3000 in steps of 1.
		param.Init(Localization.Get("Debug_Gravity"), Def.GRAVITY, 1f, 1000f, 3000f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// Fall
		param = Util.CreateGameObject("Fall", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_FallInit"), Def.FALL_INIT_SPEED_RATIO, 0.1f, 0.01f, 1f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// Swap
		param = Util.CreateGameObject("Swap", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Swap"), Def.SWAP_SPEED, 10f, 10f, 1280f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// SwapRet
		param = Util.CreateGameObject("SwapRet", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_SwapRet"), Def.SWAPRET_SPEED, 10f, 10f, 1280f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// GatherTime
		param = Util.CreateGameObject("GatherTime", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GatherTime"), Def.GATHER_CHECK_WAIT_TIMER, 0.01f, 0.01f, 1f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// FallSpeedMax
		param = Util.CreateGameObject("FallSpeedMax", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// The fall speed limit ranges over negative values, -5000 to -1000.
		param.Init(Localization.Get("Debug_FallSpeedMax"), Def.FALL_SPEED_MAX, 1f, -5000f, -1000f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// BombBTimer
		param = Util.CreateGameObject("BombBTimer", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_BombBTimer"), Def.BOMB_B_STAY_TIME, 0.1f, 0.1f, 5f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		// WaveBombTimer
		param = Util.CreateGameObject("WaveBombTimer", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_WaveBombTimer"), Def.WAVE_BOMB_SECOND_CROSS_TIME, 0.1f, 0.0f, 3f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// 爆発演出の発生サイズのランダムレンジ
		param = Util.CreateGameObject("ExplosionScale", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ExpScale"), Def.EXPLOSION_SCALE_RANDOM, 0.01f, 0.0f, 2.0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// 爆発演出の発生タイミングのランダムレンジ
		param = Util.CreateGameObject("ExplosionDelay", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ExpDelay"), Def.EXPLOSION_DELAY_RANDOM, 0.01f, 0.0f, 2.0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
	}
	
	private void OnLeave_MovableParam(DebugDialog self)
	{
	}
	
	private void OnUpdate_MovableParam(DebugDialog self)
	{
		DebugDialogParam param;
		
		param = GameObject.Find("Gravity").GetComponent<DebugDialogParam>();
		// Ten static Def tuning values are overwritten on every frame the page is shown.
		Def.GRAVITY = param.mParamValue;
		param = GameObject.Find("Fall").GetComponent<DebugDialogParam>();
		Def.FALL_INIT_SPEED_RATIO = param.mParamValue;
		param = GameObject.Find("Swap").GetComponent<DebugDialogParam>();
		Def.SWAP_SPEED = param.mParamValue;
		param = GameObject.Find("SwapRet").GetComponent<DebugDialogParam>();
		Def.SWAPRET_SPEED = param.mParamValue;
		param = GameObject.Find("GatherTime").GetComponent<DebugDialogParam>();
		Def.GATHER_CHECK_WAIT_TIMER = param.mParamValue;
		param = GameObject.Find("FallSpeedMax").GetComponent<DebugDialogParam>();
		Def.FALL_SPEED_MAX = param.mParamValue;
		param = GameObject.Find("BombBTimer").GetComponent<DebugDialogParam>();
		Def.BOMB_B_STAY_TIME = param.mParamValue;
		param = GameObject.Find("WaveBombTimer").GetComponent<DebugDialogParam>();
		Def.WAVE_BOMB_SECOND_CROSS_TIME = param.mParamValue;
		param = GameObject.Find("ExplosionScale").GetComponent<DebugDialogParam>();
		Def.EXPLOSION_SCALE_RANDOM = param.mParamValue; 
		param = GameObject.Find("ExplosionDelay").GetComponent<DebugDialogParam>();
		Def.EXPLOSION_DELAY_RANDOM = param.mParamValue;
	}
	
	#endregion
	
	// Partner page
	#region Partner
	private void OnEnter_Partner(DebugDialog self)
	{
		float	param_y = 230.0f;
		float	param_h = 60.0f;

		// The page always starts on the first companion, so mCompanionData must not be empty.
		mData = mGame.mCompanionData[0];
		mPrevIndex = 0;
		
		DebugDialogParam param = Util.CreateGameObject("SelectPartner", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// The selection slider runs from 0 to Count - 1 and is labeled with the companion's
		// localized name.
		param.Init(Localization.Get(mData.name), mData.index, 1.0f, 0, mGame.mCompanionData.Count - 1);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		// アンロック
		bool unlock = mGame.mPlayer.IsCompanionUnlock(mData.index);
		mPrevUnlock = unlock;
		param = Util.CreateGameObject("SelectPartnerUnlock", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("Unlock", unlock);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
	
		// レベル設定
		int		cLevel = mGame.mPlayer.GetCompanionLevel(mData.index);
		mPrevLevel = cLevel;
		param = Util.CreateGameObject("SelectPartnerLvl", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Level ranges from 1 to Constants.MAX_CHARA_LEVEL.
		param.Init("Level", cLevel, 1f, 1f, Constants.MAX_CHARA_LEVEL);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// リセット
		param = Util.CreateGameObject("SelectPartnerReset", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("Reset", false);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("AllPartnerUnlock", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_CompanionOpen"), false);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("AllPartnerUnlock2", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_CompanionOpen2"), false);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		// 全ての壁紙を所持状態にする
		param = Util.CreateGameObject("AllWallpaperUnlock", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_WallPaperOpen"), false);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		// A 1.2-row gap separates the companion controls from the effect test controls.
		param_y -= param_h * 1.2f;

		// エフェクト
		mEffectKeys.Clear();
		foreach(KeyValuePair<string,Res.SsAnimDictInfo> pair in Res.ResSsAnimationDict) {
			mEffectKeys.Add(pair.Key);
		}
		param = Util.CreateGameObject("SelectEffect", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(mEffectKeys[0], 0, 1.0f, 0, mEffectKeys.Count - 1);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		// エフェクト生成間隔
		param = Util.CreateGameObject("EffectInterval", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Interval ranges 0 to 3 in steps of 0.01, starting at 0.1.
		param.Init("Interval", 0.1f, 0.01f, 0, 3.0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		// エフェクト生成数
		param = Util.CreateGameObject("MakeCount", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Effect count ranges 1 to 2000.
		param.Init("MakeCount", 1f, 1f, 1f, 2000f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		// エフェクト再生
		param = Util.CreateGameObject("EffectPlay", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("PLAY!", false);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("ScoreEffectPlay", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("PLAY SCORE EFFECT!", false);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
	}
	
	private void OnLeave_Partner(DebugDialog self)
	{
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	private void OnUpdate_Partner(DebugDialog self)
	{
		DebugDialogParam param;

		param = GameObject.Find("SelectPartner").GetComponent<DebugDialogParam>();
		int num = (int)param.mParamValue;
		
		// アンロック状態が変わったかをチェック
		param = GameObject.Find("SelectPartnerUnlock").GetComponent<DebugDialogParam>();
		// Unlocking acts only on a change that is also a push, and DoProcess runs every frame to
		// consume the change; this page has no relock path, so turning the toggle off does
		// nothing.
		bool unlock = param.IsChanged && param.CheckPushed();
		param.DoProcess();
		
		// レベル変更されたかを取る
		param = GameObject.Find("SelectPartnerLvl").GetComponent<DebugDialogParam>();
		int cLevel = (int)param.mParamValue;
		
		// リセット
		param = GameObject.Find("SelectPartnerReset").GetComponent<DebugDialogParam>();
		bool reset = param.CheckPushed();
		
		// All Unlock
		param = GameObject.Find("AllPartnerUnlock").GetComponent<DebugDialogParam>();
		bool all = param.CheckPushed();
		// All Unlock2
		param = GameObject.Find("AllPartnerUnlock2").GetComponent<DebugDialogParam>();
		bool full = param.CheckPushed();
		bool select_changed = false;
		// On a new selection the game is saved first, then the level and unlock controls are
		// reloaded from the new companion; select_changed keeps the reloaded level from being
		// written back in this frame.
		if(num != mPrevIndex && num < mGame.mCompanionData.Count)
		{
			// 保存
			mGame.Save();
			
			// まず切り替わり
			select_changed = true;
			mPrevIndex = num;
			mData = mGame.mCompanionData[num];
			
			// 選択キャラ
			param = GameObject.Find("SelectPartner").GetComponent<DebugDialogParam>();
			param.SetDesc(Localization.Get(mData.name));
			
			// レベルを読み込む
			param = GameObject.Find("SelectPartnerLvl").GetComponent<DebugDialogParam>();
			int a = mGame.mPlayer.GetCompanionLevel(mData.index);
			param.SetValue(a);
			cLevel = a;
			
			// ロック状態を読みこむ
			param = GameObject.Find("SelectPartnerUnlock").GetComponent<DebugDialogParam>();
			bool unlockValue = mGame.mPlayer.IsCompanionUnlock(mData.index);
			param.SetValue(unlockValue ? 1 : 0);
			// unlock takes the stored state, and the check below tests IsCompanionUnlock again, so
			// an unlocked companion is not unlocked twice.
			unlock = unlockValue;
		}
		
		if(mData != null && unlock == true)
		{
			if (mGame.mPlayer.IsCompanionUnlock(mData.index) == false)
			{
				mGame.mPlayer.UnlockCompanion(mData.index);
			}
		}

		if(!select_changed && mData != null && mPrevLevel != cLevel)
		{
			// Levels are written only for unlocked companions and never above MAX_CHARA_LEVEL;
			// mPrevLevel changes only on a write, so a locked companion's moved slider is retried
			// each frame.
			if(cLevel <= Constants.MAX_CHARA_LEVEL && mGame.mPlayer.IsCompanionUnlock(mData.index))
			{
				mPrevLevel = cLevel;
				mGame.mPlayer.SetCompanionLevel(mData.index, cLevel);
			}
		}
		
		if(mData != null && reset == true)
		{
			// Clearing XP changes the level, so the slider is set to the level read back
			// afterwards.
			mGame.mPlayer.ClearCompanionXP(mData.index);
			int lv = mGame.mPlayer.GetCompanionLevel(mData.index);
			param = GameObject.Find("SelectPartnerLvl").GetComponent<DebugDialogParam>();
			param.SetValue(lv);
		}
		
		// Unlocks every companion that is still locked.
		if(all == true)
		{
			for (int i=0; i<mGame.mCompanionData.Count; i++)
			{
				CompanionData data = mGame.mCompanionData[i];
				if(!mGame.mPlayer.IsCompanionUnlock(data.index))
				{
					mGame.mPlayer.UnlockCompanion(data.index);
				}
			}
		}
		
		if(full == true)
		{
			for (int i=0; i<mGame.mCompanionData.Count; i++)
			{
				CompanionData data = mGame.mCompanionData[i];
				if(!mGame.mPlayer.IsCompanionUnlock(data.index))
				{
					mGame.mPlayer.UnlockCompanion(data.index);
					// Besides unlocking, adds Def.CompanionXPTable.Length levels to every
					// companion, whether it was locked or not.
					mGame.mPlayer.AddCompanionLevel(data.index, Def.CompanionXPTable.Length);
				}
				else
				{
					mGame.mPlayer.AddCompanionLevel(data.index, Def.CompanionXPTable.Length);
				}
			}
		}

		param = GameObject.Find("AllWallpaperUnlock").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true)
		{
			// Unlocks every piece ID of every visual collection entry as an accessory.
			for (int i = 0; i<mGame.mVisualCollectionData.Count; i++)
			{
				for(int j=0; j<mGame.mVisualCollectionData[i].piceIds.Length; j++)
				{
					mGame.mPlayer.UnlockAccessory(mGame.mVisualCollectionData[i].piceIds[j]);
				}
			}
		}
		
		param = GameObject.Find("SelectEffect").GetComponent<DebugDialogParam>();
		num = (int)param.mParamValue;
		// The effect settings are copied into mGame every frame, and the two PLAY buttons use
		// whatever values are current.
		param.SetDesc(mEffectKeys[num]);
		mGame.dbgEffectKey = mEffectKeys[num];
		
		param = GameObject.Find("EffectInterval").GetComponent<DebugDialogParam>();
		mGame.dbgInterval = param.mParamValue;

		param = GameObject.Find("MakeCount").GetComponent<DebugDialogParam>();
		mGame.dbgMakeCount = (int)param.mParamValue;

		// Effects spawn under PuzzleRoot while a puzzle is running, otherwise under mGame.mRoot.
		GameObject RootPuzzle = GameObject.Find("PuzzleRoot");
		if(RootPuzzle == null) RootPuzzle = mGame.mRoot.gameObject;
		mGame.dbgParent = RootPuzzle;
		
		param = GameObject.Find("EffectPlay").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true)
		{
			mGame.CreateInfinityEffects();
		}
		param = GameObject.Find("ScoreEffectPlay").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true)
		{
			mGame.CreateInfinityScoreEffects();
		}
	}
	#endregion
	
	// Puzzle page
	#region Puzzle
	private void OnEnter_Puzzle(DebugDialog self)
	{
		float	param_y = 230.0f;
		float	param_h = 70.0f;
		
		DebugDialogParam param = Util.CreateGameObject("Puzzle_00", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Six sliders, one per tile generation ratio, each 0 to 100 in steps of 1.
		param.Init(Localization.Get("Debug_Puzzle_Candy_00"), Def.TILE_GENERATE_RATIO[0], 1f, 0, 100);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("Puzzle_01", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Puzzle_Candy_01"), Def.TILE_GENERATE_RATIO[1], 1f, 0, 100);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("Puzzle_02", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Puzzle_Candy_02"), Def.TILE_GENERATE_RATIO[2], 1f, 0, 100);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("Puzzle_03", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Puzzle_Candy_03"), Def.TILE_GENERATE_RATIO[3], 1f, 0, 100);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("Puzzle_04", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Puzzle_Candy_04"), Def.TILE_GENERATE_RATIO[4], 1f, 0, 100);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("Puzzle_05", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Puzzle_Candy_05"), Def.TILE_GENERATE_RATIO[5], 1f, 0, 100);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("Puzzle_ColorModify", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Created from the current color-modify flag; the update copies the toggle back every
		// frame.
		param.Init(Localization.Get("Debug_Puzzle_ColorModify"), mGame.mDebugColorModifyMode);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
	}
	
	private void OnLeave_Puzzle(DebugDialog self)
	{
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	private void OnUpdate_Puzzle(DebugDialog self)
	{
		DebugDialogParam param;

		param = GameObject.Find("Puzzle_00").GetComponent<DebugDialogParam>();
		// Ratios are truncated to int and written every frame.
		Def.TILE_GENERATE_RATIO[0] = (int)param.mParamValue;
		param = GameObject.Find("Puzzle_01").GetComponent<DebugDialogParam>();
		Def.TILE_GENERATE_RATIO[1] = (int)param.mParamValue;
		param = GameObject.Find("Puzzle_02").GetComponent<DebugDialogParam>();
		Def.TILE_GENERATE_RATIO[2] = (int)param.mParamValue;
		param = GameObject.Find("Puzzle_03").GetComponent<DebugDialogParam>();
		Def.TILE_GENERATE_RATIO[3] = (int)param.mParamValue;
		param = GameObject.Find("Puzzle_04").GetComponent<DebugDialogParam>();
		Def.TILE_GENERATE_RATIO[4] = (int)param.mParamValue;
		param = GameObject.Find("Puzzle_05").GetComponent<DebugDialogParam>();
		Def.TILE_GENERATE_RATIO[5] = (int)param.mParamValue;
		
		param = GameObject.Find("Puzzle_ColorModify").GetComponent<DebugDialogParam>();
		mGame.mDebugColorModifyMode = param.mToggle;
	}

	#endregion
	
	// Puzzle page B
	#region PuzzleB
	private void OnEnter_PuzzleB(DebugDialog self)
	{
		float	param_y = 230.0f;
		float	param_h = 64.0f;
		
		// PuzzleManager exists only during a puzzle, so the Moves control is added only then.
		GameObject PuzzleManagerObj = GameObject.Find("PuzzleManager");
		PuzzleManager pm = null;
		
		if(PuzzleManagerObj != null)
		{
			pm = PuzzleManagerObj.GetComponent<PuzzleManager>();
		}
		
		int bTarget = 0;
		int sTarget = 0;
		int gTarget = 0;
		if (mGame.mCurrentStage != null)
		{
			bTarget = mGame.mCurrentStage.BronzeScore;
			sTarget = mGame.mCurrentStage.SilverScore;
			gTarget = mGame.mCurrentStage.GoldScore;
		}

		DebugDialogParam param = Util.CreateGameObject("BronzeScore", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// The score rows only display: step 0, with minimum and maximum equal to the stage's
		// score, or 0 when no stage is loaded.
		param.Init(Localization.Get("Debug_BronzeScore"), bTarget, 0f, bTarget, bTarget);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("SliverScore", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_SliverScore"), sTarget, 0f, sTarget, sTarget);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("GoldScore", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GoldScore"), gTarget, 0f, gTarget, gTarget);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("DebugStar1", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Star1"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("DebugStar2", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Star2"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		param = Util.CreateGameObject("DebugStar3", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_Star3"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("DebugSkillCharge", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_SkillCharge"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("DebugForceWin", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ForceWin"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;

		param = Util.CreateGameObject("DebugForceLose", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ForceLose"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= param_h;
		
		if(pm != null)
		{
			param = Util.CreateGameObject("DebugForceMoves", mCurrentPageObject).AddComponent<DebugDialogParam>();
			// Moves slider from 0 to 99, starting at the puzzle's remaining moves.
			param.Init("Moves", pm.mMoves, 1f, 0, 99);
			param.transform.localPosition = new Vector3(0, param_y, 0);
			param_y -= param_h;
		}
	}
	
	private void OnLeave_PuzzleB(DebugDialog self)
	{
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	private void OnUpdate_PuzzleB(DebugDialog self)
	{
		DebugDialogParam param;

		GameObject PuzzleManagerObj = GameObject.Find("PuzzleManager");
		PuzzleManager pm = null;
		
		if(PuzzleManagerObj != null)
		{
			pm = PuzzleManagerObj.GetComponent<PuzzleManager>();
		}
		
		// Reset to -1 every frame, so a forced score is set only on the frame a star button is
		// pressed; when several are pressed at once, the later check wins, Star3 over Star2 over
		// Star1.
		mGame.mDebugForceScore = -1;
		param = GameObject.Find("DebugStar1").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true && mGame.mCurrentStage != null)
		{
			mGame.mDebugForceScore = mGame.mCurrentStage.BronzeScore;
		}
		
		param = GameObject.Find("DebugStar2").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true && mGame.mCurrentStage != null)
		{
			mGame.mDebugForceScore = mGame.mCurrentStage.SilverScore;
		}
		
		param = GameObject.Find("DebugStar3").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true && mGame.mCurrentStage != null)
		{
			mGame.mDebugForceScore = mGame.mCurrentStage.GoldScore;
		}
		
		param = GameObject.Find("DebugSkillCharge").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true)
		{
			// Skill charge, force win and force lose each equal their button's press result on
			// every frame, so they are true only on the frame of a press.
			mGame.mDebugSkillCharge = true;
		}
		else
		{
			mGame.mDebugSkillCharge = false;
		}
		
		param = GameObject.Find("DebugForceWin").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true)
		{
			mGame.mDebugForceWin = true;
		}
		else
		{
			mGame.mDebugForceWin = false;
		}

		param = GameObject.Find("DebugForceLose").GetComponent<DebugDialogParam>();
		if(param.CheckPushed() == true)
		{
			mGame.mDebugForceLose = true;
		}
		else
		{
			mGame.mDebugForceLose = false;
		}
		
		if(pm != null)
		{
			param = GameObject.Find("DebugForceMoves").GetComponent<DebugDialogParam>();
			// The moves count is written into the puzzle every frame while the manager exists.
			pm.mMoves = (int)param.mParamValue;
		}
	}
	#endregion
	
	// SNSページ
	#region SNS
	private void OnEnter_SNS(DebugDialog self)
	{
		GameObject			go = self.mCurrentPageObject;
		DebugDialogParam	param;
		
		float	param_y = 230.0f;
		float	param_h = 70.0f;
		
		// SNS投稿
		param = Util.CreateGameObject("POST", go).AddComponent<DebugDialogParam>();
		param.Init("Post", 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// SNS友人招待
		param = Util.CreateGameObject("INVITE", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("Invite", 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// 手前で用意したスクリーンショットを投稿
		param = Util.CreateGameObject("SCREEN_SHOT", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("ScreenShot", 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;

		// 手前で用意したスクリーンショットを写真アルバムへ保存
		param = Util.CreateGameObject("SCREEN_SHOT_TO_ALBUM", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("ScreenShot(ALBUM)", 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// 区切り
		param_y -= param_h;
		
		// クリップボードに文字列を入れる
		param = Util.CreateGameObject("SET_CLIPBOARD", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Shows the clipboard counter from earlier presses, because the counter is static.
		param.Init("SET CLIPBOARD", mSNS_CLIPBOARD);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// クリップボードから文字列を取り出す
		param = Util.CreateGameObject("GET_CLIPBOARD", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("GET_CLIPBOARD", 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// 回転に対応しているかどうか取得
		param = Util.CreateGameObject("ROTATION", mCurrentPageObject).AddComponent<DebugDialogParam>();
		// Rotation support is queried once here and again on each press of the control.
		bool isAvailableRotation = JALTAROUnity.isAvailableRotation();
		JALTAROLog.I("isAvailableRotation = "+isAvailableRotation);
		param.Init("ROTATION", isAvailableRotation ? 1 : 0);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// MACアドレスの取得
		param = Util.CreateGameObject("MACADDRESS", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("MACADDRESS", 0.0f);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// The static busy flag is cleared on entry, so a value left by an earlier instance does
		// not block the buttons.
		mSNS_Busy = false;
	}
	
	/// <summary>
	/// Clears the busy flag and closes any dialog this page opened before returning the base state
	/// to MAIN.
	/// </summary>
	private void OnLeave_SNS(DebugDialog self)
	{
		mSNS_Busy = false;
		if (mSNS_ConfirmDialog != null)
		{
			mSNS_ConfirmDialog.Close();
		}
		if (mSNS_PostDialog != null)
		{
			mSNS_PostDialog.Close();
		}
		if (mSNS_InviteDialog != null)
		{
			mSNS_InviteDialog.Close();
		}
		if (mSNS_ScreenShotDialog != null)
		{
			mSNS_ScreenShotDialog.Close();
		}
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	/// <summary>
	/// Opens the network error dialog only when no SNS message dialog is open, and holds the base
	/// state in WAIT until it closes.
	/// </summary>
	private void SNS_ShowErrorDialog(int errr)
	{
		if (mSNS_ConfirmDialog == null)
		{
			mSNS_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			mSNS_ConfirmDialog.Init(	Localization.Get("Network_Error_Title"),
			                        Localization.Get("Network_Error_Desc"),
			                        ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,true);
			mSNS_ConfirmDialog.SetClosedCallback(SNS_OnConfirmDialogClosed);
			mSNS_ConfirmDialog.SetBaseDepth(70);
			mBaseState.Change(BASE_STATE.WAIT);
		}
	}
	
	/// <summary>
	/// Shows arbitrary text, such as clipboard contents or the MAC address, with the same
	/// single-dialog rule.
	/// </summary>
	private void SNS_ShowMessageDialog(string text)
	{
		if (mSNS_ConfirmDialog == null)
		{
			mSNS_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			mSNS_ConfirmDialog.Init(	"message",
			                        text,
			                        ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,true);
			mSNS_ConfirmDialog.SetClosedCallback(SNS_OnConfirmDialogClosed);
			mSNS_ConfirmDialog.SetBaseDepth(70);
			mBaseState.Change(BASE_STATE.WAIT);
		}
	}
	
	private void SNS_OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mSNS_ConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	/// <summary>
	/// True exactly when mSNS_Busy is true.
	/// </summary>
	private bool SNS_IsBusy
	{
		get{
			bool busy = true;
			return (mSNS_Busy == busy);
		}
	}
	
	/// <summary>
	/// The post, invite and screenshot close callbacks each destroy their dialog, then clear the
	/// busy flag and return the base state to MAIN.
	/// </summary>
	private void SNS_OnPostDialogClosed()
	{
		Destroy(mSNS_PostDialog.gameObject);
		mSNS_PostDialog = null;
		
		mSNS_Busy = false;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	private void SNS_OnInviteDialogClosed()
	{
		Destroy(mSNS_InviteDialog.gameObject);
		mSNS_InviteDialog = null;
		
		mSNS_Busy = false;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	private void SNS_OnScreenShotDialogClosed()
	{
		Destroy(mSNS_ScreenShotDialog.gameObject);
		mSNS_ScreenShotDialog = null;
		
		mSNS_Busy = false;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	private void OnUpdate_SNS(DebugDialog self)
	{
		GameObject go = self.mCurrentPageObject;
		
		DebugDialogParam param = null;
		
		// SNS POST
		param = GameObject.Find("POST").GetComponent<DebugDialogParam>();
		// Each SNS action starts only while nothing else is busy, and marks the page busy until
		// its dialog closes.
		if ( SNS_IsBusy == false && param.CheckPushed() == true)
		{
			mSNS_PostDialog = Util.CreateGameObject("PostDialog", go).AddComponent<PostDialog>();
			mSNS_PostDialog.SetClosedCallback(SNS_OnPostDialogClosed);
			mSNS_Busy = true;
		}
		
		// SNS INVITE
		param = GameObject.Find("INVITE").GetComponent<DebugDialogParam>();
		if ( SNS_IsBusy == false && param.CheckPushed() == true)
		{
			mSNS_InviteDialog = Util.CreateGameObject("InviteDialog", go).AddComponent<InviteDialog>();
			mSNS_InviteDialog.SetClosedCallback(SNS_OnInviteDialogClosed);
			mSNS_Busy = true;
		}
		
		// SCREEN_SHOT
		param = GameObject.Find("SCREEN_SHOT").GetComponent<DebugDialogParam>();
		if ( SNS_IsBusy == false && param.CheckPushed() == true)
		{
			// The busy flag is set before OnScreenShotPushed, which clears it again if the base
			// state is not MAIN.
			mSNS_Busy = true;
			OnScreenShotPushed(false);
		}
		
		// SCREEN_SHOT_TO_ALBUM
		param = GameObject.Find("SCREEN_SHOT_TO_ALBUM").GetComponent<DebugDialogParam>();
		if ( SNS_IsBusy == false && param.CheckPushed() == true)
		{
			mSNS_Busy = true;
			OnScreenShotPushed(true);
		}
		
		// SET_CLIPBOARD
		param = GameObject.Find("SET_CLIPBOARD").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			++mSNS_CLIPBOARD;
			// The counter is incremented first, so the first press copies
			// copy_to_clipboard_#1_string_for_my_test.
			string buf = string.Format("copy_to_clipboard_#{0}_string_for_my_test", mSNS_CLIPBOARD);
			JALTAROUnity.setClipboardText(buf);
			param.SetValue(mSNS_CLIPBOARD);
		}
		
		// GET_CLIPBOARD
		param = GameObject.Find("GET_CLIPBOARD").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			string buf = JALTAROUnity.getClipboardText();
			SNS_ShowMessageDialog(buf);
			// The value goes back to 0 after the clipboard text has been shown.
			param.SetValue(0);
		}
		
		// ROTATION
		param = GameObject.Find("ROTATION").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			bool isAvailableRotation = JALTAROUnity.isAvailableRotation();
			JALTAROLog.I("isAvailableRotation = "+isAvailableRotation);
			param.SetValue(isAvailableRotation ? 1 : 0);
		}
		
		// MACADDRESS
		param = GameObject.Find("MACADDRESS").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			// The MAC address text is only displayed in a message dialog.
			string text = JALTAROUnity.getMacAddress();
			SNS_ShowMessageDialog("MAC ADDRESS:\n" + text);
		}
	}
	
	/// <summary>
	/// Runs only while the base dialog is in MAIN; it then holds the base state in WAIT and starts
	/// the capture coroutine, and the base state returns to MAIN only through a dialog close
	/// callback.
	/// </summary>
	public void OnScreenShotPushed(bool saveToAlbum) {
		if (mBaseState.GetStatus() != DialogBase.BASE_STATE.MAIN) {
			mSNS_Busy = false;
			return;
		}
		mBaseState.Reset(BASE_STATE.WAIT, true);
		mSNS_Busy = true;
		StartCoroutine(TakeScreenShot(saveToAlbum));
	}
	
	/// <summary>
	/// Picks an unused file name under the temp path's ss folder, captures the screen into it, and
	/// then either hands the file to the photo album or shows it in a ScreenShotDialog; every
	/// failure path opens the same error dialog.
	/// </summary>
	public IEnumerator TakeScreenShot(bool saveToAlbum) {
		int seqNo = 0;
		string tmpPath = null;
		{
			string tmpDir = Path.Combine(JALTAROUnity.getTempPath(), "ss");
			while (true) {
				// Candidate names join the current time in yyyyMMddHHmmss form with a two-digit
				// sequence number 00, 01 and so on, and one frame passes between attempts.
				string fname = string.Format("ScreenShot_{0}_{1}.png", DateTime.Now.ToString("yyyyMMddHHmmss"), seqNo.ToString("00"));
				tmpPath = Path.Combine(tmpDir, fname);
				++seqNo;
				yield return 0;
				
				// Stops at the first name not on disk, or after the hundredth try; in the second
				// case the still-existing path fails the check below.
				if (File.Exists(tmpPath) == true && seqNo < 100) {
					continue;
				}
				break;
			}
		}
		// シャッター音
		mGame.PlaySe("SE_CAMERA_SHUTTER", -1, 1f, 0f);			// +++ SE再生 +++
		
		// The shutter sound above has already played, even when the error path below is taken.
		JALTAROLog.I("TakeScreenShot: "+tmpPath);
		if (string.IsNullOrEmpty(tmpPath) || File.Exists(tmpPath) == true) {
			mSNS_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("ScreenShot_Error_Desc"));
			mSNS_ConfirmDialog.Init(	Localization.Get("ScreenShot_Error_Title"),
			                        message,
			                        ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,true);
			mSNS_ConfirmDialog.SetClosedCallback(SNS_OnScreenShotErrorDialogClosed);
			// Error dialogs are placed 100 above the base depth, above the ScreenShotDialog's
			// offset of 70.
			mSNS_ConfirmDialog.SetBaseDepth(mBaseDepth+100);
			yield break;
		}
		
		// Waits until the capture coroutine has written the file.
		yield return StartCoroutine(CaptureScreenShot(tmpPath));
		
		// Success is judged only by the file existing afterwards.
		if (File.Exists(tmpPath) == false) {
			JALTAROLog.W("TakeScreenShot failed to take a screen shot: "+tmpPath);
			mSNS_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("ScreenShot_Error_Desc"));
			mSNS_ConfirmDialog.Init(	Localization.Get("ScreenShot_Error_Title"),
			                        message,
			                        ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,true);
			mSNS_ConfirmDialog.SetClosedCallback(SNS_OnScreenShotErrorDialogClosed);
			mSNS_ConfirmDialog.SetBaseDepth(mBaseDepth+100);
			yield break;
		}
		
		if (saveToAlbum == true) {
			// Album saving is asynchronous: a false return shows the error at once; otherwise
			// JALTAROUnity later calls SNS_OnWriteToPhotoAlbum on this GameObject by name.
			if (JALTAROUnity.writeToPhotoAlbumAsync(tmpPath, gameObject, "SNS_OnWriteToPhotoAlbum") == false) {
				mSNS_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
				string message = string.Format(Localization.Get("ScreenShot_Error_Desc"));
				mSNS_ConfirmDialog.Init(	Localization.Get("ScreenShot_Error_Title"),
				                        message,
				                        ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,true);
				mSNS_ConfirmDialog.SetClosedCallback(SNS_OnScreenShotErrorDialogClosed);
				mSNS_ConfirmDialog.SetBaseDepth(mBaseDepth+100);
				yield break;
			}
		}
		else {
			// The dialog shows the saved file; its close callback releases the busy flag and the
			// base state.
			mSNS_ScreenShotDialog = Util.CreateGameObject("ScreenShotDialog", this.gameObject).AddComponent<ScreenShotDialog>();
			mSNS_ScreenShotDialog.Path = tmpPath;
			mSNS_ScreenShotDialog.SetClosedCallback(SNS_OnScreenShotDialogClosed);
			mSNS_ScreenShotDialog.SetBaseDepth(mBaseDepth+70);
		}
		yield break;
	}
	
	/// <summary>
	/// Called by name from the album write; it builds the error dialog with the received text
	/// appended.
	/// </summary>
	private void SNS_OnWriteToPhotoAlbum(string error) {
		mSNS_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
		string message = string.Format("{0}\n{1}", Localization.Get("ScreenShot_Error_Desc"), "OnWriteToPhotoAlbum: "+error);
		mSNS_ConfirmDialog.Init(	Localization.Get("ScreenShot_Error_Title"),
		                        message,
		                        ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,true);
		mSNS_ConfirmDialog.SetClosedCallback(SNS_OnScreenShotErrorDialogClosed);
		mSNS_ConfirmDialog.SetBaseDepth(mBaseDepth+100);
	}
	
	private IEnumerator CaptureScreenShot(string path) {
		// ReadPixels must read a fully rendered frame, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		// A full-screen RGB24 texture without mipmaps receives the pixels, and Apply uploads them
		// before encoding.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		yield return 0;
		
		byte[] screenshot = tex.EncodeToPNG();
		
		// The encoded PNG bytes are written raw and flushed; disposing the writer at the end of
		// the using block closes the file.
		using (JALTAROBinaryWriter _data = new JALTAROFileBinaryWriter(path, Encoding.UTF8, false, true)) {
			JALTAROLog.I("CaptureScreenShot: "+_data.Path+"   len="+screenshot.Length);
			_data.WriteRaw(screenshot, 0, screenshot.Length);
			_data.Flush();
		}
		
		JALTAROLog.I("CaptureScreenShot: File.Exists="+File.Exists(path));
	}
	
	/// <summary>
	/// Releases everything the screenshot flow held: the dialog reference, the busy flag and the
	/// base state.
	/// </summary>
	private void SNS_OnScreenShotErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mSNS_ConfirmDialog = null;
		mSNS_Busy = false;
		mBaseState.Change(BASE_STATE.MAIN);
	}
	#endregion
	
	// Server page
	#region Server
	private void OnEnter_Server(DebugDialog self)
	{
		GameObject			go = self.mCurrentPageObject;
		DebugDialogParam	param;
		
		float	param_y = 230.0f;
		float	param_h = 60.0f;
		float	param_min = 0;
		// The upper bound is 60 * 24 * 7 = 10080, one week in minutes.
		float	param_max = 60.0f * 24.0f * 7;
		
		// GetGameInfoの取得頻度(分)
		param = Util.CreateGameObject("GET_GAME_INFO_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_GAME_INFO_FREQ"), GameMain.GET_GAME_INFO_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetSupportの取得頻度(分)
		param = Util.CreateGameObject("GET_SUPPORT_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_SUPPORT_FREQ"), GameMain.GET_SUPPORT_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetSpPurchaseの取得頻度(分)
		param = Util.CreateGameObject("GET_SUPPORTPURCHASE_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_SUPPORTPURCHASE_FREQ"), GameMain.GET_SUPPORTPURCHASE_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetGiftの取得頻度(分)
		param = Util.CreateGameObject("GET_GIFT_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_GIFT_FREQ"), GameMain.GET_GIFT_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetAPPLYの取得頻度(分)
		param = Util.CreateGameObject("GET_APPLY_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_APPLY_FREQ"), GameMain.GET_APPLY_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetFriedの取得頻度(分)
		param = Util.CreateGameObject("GET_FRIEND_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_FRIEND_FREQ"), GameMain.GET_FRIEND_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetSocialFriendの取得頻度(分)
		param = Util.CreateGameObject("GET_SOCIAL_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_SOCIAL_FREQ"), GameMain.GET_SOCIAL_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetFriendIconの取得頻度(分)
		param = Util.CreateGameObject("GET_FRIEND_ICON_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_FRIEND_ICON_FREQ"), GameMain.GET_FRIEND_ICON_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetOneIconの取得頻度(分)
		param = Util.CreateGameObject("GET_ONE_ICON_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_ONE_ICON_FREQ"), GameMain.GET_ONE_ICON_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// GetRandomUserの取得頻度(分)
		param = Util.CreateGameObject("GET_RANDOMUSER_FREQ", go).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_GET_RANDOMUSER_FREQ"), GameMain.GET_RANDOMUSER_FREQ, 1f, param_min, param_max);
		param.transform.localPosition = new Vector3(0.0f, param_y, 0.0f);
		param_y -= param_h;
		
		// キャッシュのクリア
		param = Util.CreateGameObject("ClearCache", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ClearCache"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= (int)param_h;
		
		// SNS
		param = Util.CreateGameObject("ClearSNS", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ClearSNS"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= (int)param_h;
		
		// APPLY
		param = Util.CreateGameObject("ClearApply", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init(Localization.Get("Debug_ClearApply"), 0f);
		param.transform.localPosition = new Vector3(0, param_y, 0);
		param_y -= (int)param_h;
	}
	
	private void OnLeave_Server(DebugDialog self)
	{
	}
	
	private void OnUpdate_Server(DebugDialog self)
	{
		DebugDialogParam param = null;
		
		
		// GetGameInfo
		param = GameObject.Find("GET_GAME_INFO_FREQ").GetComponent<DebugDialogParam>();
		// Every fetch frequency is truncated to int and written into GameMain every frame.
		GameMain.GET_GAME_INFO_FREQ 	= (int)param.mParamValue;
		
		// GetSupport
		param = GameObject.Find("GET_SUPPORT_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_SUPPORT_FREQ 		= (int)param.mParamValue;

		// GetGift
		param = GameObject.Find("GET_GIFT_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_GIFT_FREQ 		= (int)param.mParamValue;

		// GetApply
		param = GameObject.Find("GET_APPLY_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_APPLY_FREQ 		= (int)param.mParamValue;

		// Get Friend
		param = GameObject.Find("GET_FRIEND_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_FRIEND_FREQ 		= (int)param.mParamValue;
		
		// GetSocialFriend
		param = GameObject.Find("GET_SOCIAL_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_SOCIAL_FREQ 		= (int)param.mParamValue;
		
		// GetFriendIcon
		param = GameObject.Find("GET_FRIEND_ICON_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_FRIEND_ICON_FREQ 	= (int)param.mParamValue;
		
		// GetOneIcon
		param = GameObject.Find("GET_ONE_ICON_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_ONE_ICON_FREQ 	= (int)param.mParamValue;
		
		// GetRandomUser
		param = GameObject.Find("GET_RANDOMUSER_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_RANDOMUSER_FREQ = (int)param.mParamValue;
		
		// GetSpPurchase
		param = GameObject.Find("GET_SUPPORTPURCHASE_FREQ").GetComponent<DebugDialogParam>();
		GameMain.GET_SUPPORTPURCHASE_FREQ = (int)param.mParamValue;
		
		// ClearCache
		param = GameObject.Find("ClearCache").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true)
		{
			// Clears the cached stage data.
			SMStageData.ClearCache();
			JALTAROLog.I("Stage Data Clear Cache!!");
		}
		
		// SNS
		param = GameObject.Find("ClearSNS").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true)
		{
			// Clears the Facebook social data; the response is only logged.
			BIJSNS sns = SocialManager.Instance[SNS.Facebook];
			sns.ClearData(delegate(BIJSNS.Response res, System.Object userdata) { JALTAROLog.I("SNS Data Clear Cache!!"); }, null);
		}
		
		// APPLY
		param = GameObject.Find("ClearApply").GetComponent<DebugDialogParam>();
		if (param.CheckPushed() == true)
		{
			// Empties the player's list of friend applications locally.
			mGame.mPlayer.ApplyFriends.Clear();
		}
	}
	#endregion


	#region ServerIAP
	private void OnEnter_ServerIAP(DebugDialog self)
	{
		GameObject			go = self.mCurrentPageObject;
		DebugDialogParam	param;

		float	param_y = 230.0f;
		float	param_h = 60.0f;

		param = Util.CreateGameObject("LOG", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("LOG", ServerIAP_LogEnabled ? 1 : 0);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		param = Util.CreateGameObject("COMMANDS", go).AddComponent<DebugDialogParam>();
		// The command slider runs from 0 to Length - 1, that is 0 to 8, and starts on the
		// do-nothing entry.
		param.Init(_ServerIAP_COMMANDS[0], 0f, 1f, 0f, _ServerIAP_COMMANDS.Length-1);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		param = Util.CreateGameObject("RUN", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("RUN", 0);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		param_y -= param_h;
		
		param = Util.CreateGameObject("MC", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("MC", 0);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		
		param_y -= param_h;
		param_y -= param_h;
		param_y -= param_h;
		
		param = Util.CreateGameObject("IMAGENUM", go).AddComponent<DebugDialogParam>();
		// Image number 0 to 999, shown zero-padded in the description by the update.
		param.Init("", 0f, 1f, 0f, 999f);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;

		param = Util.CreateGameObject("WALLPAPER", mCurrentPageObject).AddComponent<DebugDialogParam>();
		param.Init("WALLPAPER", 0);
		param.transform.localPosition = new Vector3(0f, param_y, 0f);
		param_y -= param_h;
		param_y -= param_h;
		
		ServerIAP_Busy = false;
		// Seven ServerIAP events and the wallpaper event all go to this page's handlers;
		// OnLeave_ServerIAP removes each of them, so the two lists must stay in step.
		ServerIAP.CurrencySpendEvent += ServerIAP_OnResult;
		ServerIAP.CurrencyCheckEvent += ServerIAP_OnResult;
		ServerIAP.SubcurrencyCheckEvent += ServerIAP_OnResult;
		ServerIAP.SubcurrencyChargeEvent += ServerIAP_OnResult;
		ServerIAP.BirthdayGetEvent += ServerIAP_OnResult;
		ServerIAP.BirthdaySetEvent += ServerIAP_OnResult;
		ServerIAP.ChargeCheckEvent += ServerIAP_OnResult;
		Server.GetWallPaperEvent += ServerIAP_OnGetWallPaper;
		
		// The flag is cleared after the LOG control was initialized from it.
		ServerIAP_LogEnabled = false;
		
		ServerIAP_DrawRect = new Rect(0, 0, Screen.width, Screen.height);
		GUIStyleState normal = new GUIStyleState();
		normal.textColor = Color.white;
		// A 1x1 black texture at 25% alpha serves as the box background.
		Texture2D back = new Texture2D(1,1);
		back.SetPixel(0,0, new Color(0, 0, 0, 0.25f));
		normal.background = back;
		ServerIAP_Style = new GUIStyle();
		ServerIAP_Style.normal = normal;
		ServerIAP_Style.contentOffset = new Vector2(2,2);
		ServerIAP_Style.fontSize = 10;
		ServerIAP_Style.alignment = TextAnchor.UpperLeft;
		ServerIAP_Style.wordWrap = false;
		ServerIAP_Style.stretchWidth = true;
		// logMessageReceived hands each main-thread log message to ServerIAP_HandleLog until the
		// page is left.
		Application.logMessageReceived += ServerIAP_HandleLog;
	}
	/// <summary>
	/// Reverses every subscription made on entry, clears the busy flag and closes any open error
	/// dialog.
	/// </summary>
	private void OnLeave_ServerIAP(DebugDialog self)
	{
		Application.logMessageReceived -= ServerIAP_HandleLog;
		ServerIAP.CurrencySpendEvent -= ServerIAP_OnResult;
		ServerIAP.CurrencyCheckEvent -= ServerIAP_OnResult;
		ServerIAP.SubcurrencyCheckEvent -= ServerIAP_OnResult;
		ServerIAP.SubcurrencyChargeEvent -= ServerIAP_OnResult;
		ServerIAP.BirthdayGetEvent -= ServerIAP_OnResult;
		ServerIAP.BirthdaySetEvent -= ServerIAP_OnResult;
		ServerIAP.ChargeCheckEvent -= ServerIAP_OnResult;
		Server.GetWallPaperEvent -= ServerIAP_OnGetWallPaper;
		
		ServerIAP_Busy = false;
		if (mServerIAP_ConfirmDialog != null)
		{
			mServerIAP_ConfirmDialog.Close();
		}
		mBaseState.Change(BASE_STATE.MAIN);
	}

	/// <summary>
	/// Drops the oldest entries while more than 50 remain and then appends, so the queue holds at
	/// most 51 lines.
	/// </summary>
	public static void ServerIAP_HandleLog (string condition, string stackTrace, LogType type) {
		while (ServerIAP_LogQueue.Count > 50) { ServerIAP_LogQueue.Dequeue(); }
		ServerIAP_Log log = new ServerIAP_Log();
		log.type = type;
		log.log = condition;
		ServerIAP_LogQueue.Enqueue(log);
	}

	/// <summary>
	/// Draws all queued lines, oldest first, as one box over the whole screen.
	/// </summary>
	void OnGUI_ServerIAP(DebugDialog self) {
		if (ServerIAP_LogEnabled == false) {
			return;
		}
		if (0 < ServerIAP_LogQueue.Count) {
			StringBuilder buf = new StringBuilder();
			ServerIAP_Log[] logs = ServerIAP_LogQueue.ToArray();
			if (logs != null) {
				for (int i = 0; i < logs.Length; i++) {
					buf.AppendLine(logs[i].log);
				}
				GUI.Box(ServerIAP_DrawRect, new GUIContent(buf.ToString()), ServerIAP_Style);
			}
		}
	}

	/// <summary>
	/// Opens the network error dialog only when none is open, and holds the base state in WAIT
	/// until it is closed.
	/// </summary>
	private void ServerIAP_ShowErrorDialog(int errr)
	{
		if (mServerIAP_ConfirmDialog == null)
		{
			mServerIAP_ConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			mServerIAP_ConfirmDialog.Init(	Localization.Get("Network_Error_Title"),
			                        	Localization.Get("Network_Error_Desc"),
			                        	ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,true);
			mServerIAP_ConfirmDialog.SetClosedCallback(ServerIAP_OnConfirmDialogClosed_Sales);
			mServerIAP_ConfirmDialog.SetBaseDepth(70);
			mBaseState.Change(BASE_STATE.WAIT);
		}
	}

	private void ServerIAP_OnConfirmDialogClosed_Sales(ConfirmDialog.SELECT_ITEM item)
	{
		mServerIAP_ConfirmDialog = null;
		mBaseState.Change(BASE_STATE.MAIN);
	}

	/// <summary>
	/// True exactly when ServerIAP_Busy is true.
	/// </summary>
	private bool ServerIAP_IsComminucate
	{
		get{
			bool busy = true;
			return (ServerIAP_Busy == busy);
		}
	}

	/// <summary>
	/// Shared handler for the seven ServerIAP events: it logs the result and the object's text,
	/// then clears the busy flag; a logging exception is swallowed so the flag is always cleared.
	/// </summary>
	private void ServerIAP_OnResult(int result, object ret_obj)
	{
		try {
			JALTAROLog.I(string.Format("ServerIAP_OnResult({0}) = {1}", result, ret_obj != null ? ret_obj.ToString() : "(null)"));
		} catch (Exception) {}
		ServerIAP_Busy = false;
	}

	/// <summary>
	/// Logs the wallpaper result and URL, then clears the busy flag.
	/// </summary>
	private void ServerIAP_OnGetWallPaper(int result, int code, string url)
	{
		try {
			JALTAROLog.I(string.Format("ServerIAP_OnGetWallPaper({0}) = {1}", result, url));
		} catch (Exception) {}
		ServerIAP_Busy = false;
	}

	void OnUpdate_ServerIAP(DebugDialog self)
	{
		GameObject go = self.mCurrentPageObject;
		DebugDialogParam param = null;

		param = GameObject.Find("LOG").GetComponent<DebugDialogParam>();
		if (param.CheckPushed()) {
			ServerIAP_LogEnabled = !ServerIAP_LogEnabled;
			param.SetValue(ServerIAP_LogEnabled ? 1 : 0);
		}

		param = GameObject.Find("COMMANDS").GetComponent<DebugDialogParam>();
		int cmd_no = (int)param.mParamValue;
		// The description follows the slider, e.g. value 3 shows 3)MC_Check.
		if (0 <= cmd_no && cmd_no < _ServerIAP_COMMANDS.Length) {
			param.SetDesc(_ServerIAP_COMMANDS[cmd_no]);
		}

		param = GameObject.Find("RUN").GetComponent<DebugDialogParam>();
		// While a request is pending, the RUN press is not read at all.
		if (ServerIAP_IsComminucate == true) {
			//none
		}
		else if (param.CheckPushed()) {
			bool cmd_result = false;
			bool send_command = true;
			switch (cmd_no) {
			// Entry 1 and the default case set send_command to false, so nothing is logged and no
			// dialog appears.
			case 1:		//"1)MC_Charge";
				send_command = false;
				break;
			case 2:		//"2)MC_Spend";
				// Each command is sent with fixed test arguments.
				cmd_result = ServerIAP.CurrencySpend(0, false);
				break;
			case 3:		//"3)MC_Check";
				cmd_result = ServerIAP.ChargeCheck();
				break;
			case 4:		//"4)SC_Check";
				cmd_result = ServerIAP.SubcurrencyCheck();
				break;
			case 5:		//"5)SC_Charge";
				cmd_result = ServerIAP.SubcurrencyCharge(new List<SCTarget>());
				break;
			case 6:		//"6)Birthday_Set";
				// Sends a birthday ten years before the current local time.
				cmd_result = ServerIAP.BirthdaySet(DateTime.Now.AddYears(-10));
				break;
			case 7:		//"7)Birthday_Get";
				cmd_result = ServerIAP.BirthdayGet();
				break;
			case 8:		//"8)Charge_Check";
				cmd_result = ServerIAP.ChargeCheck(0);
				break;
			default:
				send_command = false;
				break;
			}
			if (send_command) {
				// The page is busy only when the request was accepted; a false return shows the
				// network error dialog instead of waiting.
				ServerIAP_Busy = cmd_result;
				JALTAROLog.I(string.Format("{0} API result={1}", _ServerIAP_COMMANDS[cmd_no], cmd_result));
				if (cmd_result == false) {
					ServerIAP_ShowErrorDialog(1);
				}
			}
		}

		param = GameObject.Find("IMAGENUM").GetComponent<DebugDialogParam>();
		int image_no = (int)param.mParamValue;
		if (0 <= image_no && image_no < 1000) {
			// E.g. 7 shows 007; the WALLPAPER button sends the same text as its serial.
			param.SetDesc(string.Format("{0:000}", image_no));
		}

		param = GameObject.Find("WALLPAPER").GetComponent<DebugDialogParam>();
		if (ServerIAP_IsComminucate == true) {
			//none
		}
		else if (param.CheckPushed()) {
			bool cmd_result = false;
			string serial = string.Format("{0:000}", image_no);
			cmd_result = Server.GetWallPaper(serial);
			ServerIAP_Busy = cmd_result;
			JALTAROLog.I(string.Format("{0} WALLPAPER result={1}", serial, cmd_result));
			if (cmd_result == false) {
				ServerIAP_ShowErrorDialog(1);
			}
		}
		// The MC purchase dialog can open only while the base dialog is in MAIN.
		if(mBaseState.GetStatus() != BASE_STATE.MAIN)
		{
			return;	
		}
		param = GameObject.Find("MC").GetComponent<DebugDialogParam>();
		if ( param.CheckPushed() == true)
		{
			ServerIAP_dialog1 = Util.CreateGameObject("Debug_ServerIAP_PurchaseDialog", go).AddComponent<Debug_ServerIAP_PurchaseDialog>();
			ServerIAP_dialog1.Init();
			ServerIAP_dialog1.SetClosedCallback(ServerIAP_OnTestDialogClosed);
			// WAIT holds until ServerIAP_OnTestDialogClosed resets the base state to MAIN.
			mBaseState.Reset(BASE_STATE.WAIT, true);
		}
	}

	public void ServerIAP_OnTestDialogClosed()
	{
		mBaseState.Reset(BASE_STATE.MAIN, true);
	}

	#endregion

	/// <summary>
	/// Replaces any earlier callback; it is called once, from OnCloseFinished, with mSelectItem.
	/// </summary>
	public void SetClosedCallback(DebugDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}

}

/*
 * Base component for NGUI dialogs. Awake takes a depth from the game's dialog manager, registers
 * the dialog and attaches a jelly animator picked by mJellyflg. Start runs the Build coroutine
 * (BuildResource, then BuildDialog), and Update drives a BASE_STATE machine from INIT through OPEN
 * and MAIN to CLOSE, AFTER_CLOSE and WAIT. Derived dialogs override the virtual hooks and build
 * their contents with InitDialogFrame, InitDialogTitle, CreateCancelButton and CreateGemWindow,
 * which share mDialogUsedDepth and mBaseDepth to stack widget depths. Optional maintenance checks
 * poll static flags on GameMain and open error dialogs beside this one, and listeners registered
 * per CALLBACK_STATE fire next to each hook.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake fetches the UIPanel with GetComponent and writes its depth, and this attribute makes Unity
/// add the panel so that call finds one.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class DialogBase : MonoBehaviour
{
	#region COMMON

	/// <summary>
	/// Cached from the singleton in Awake; every later method reaches the dialog manager, player
	/// data, sounds and tutorial state through it.
	/// </summary>
	protected GameMain mGame;

	protected JellyDialog mJelly;
	/// <summary>
	/// Read once in Awake to choose the jelly component, so it must already hold its value when
	/// Awake runs, for example through a field initializer in a derived class.
	/// </summary>
	protected Def.DIALOG_PRODUCT mJellyflg;

	/// <summary>
	/// Count of depth slots already taken on top of mDialogDepth; each Init method gives its widget
	/// depth mDialogDepth + mDialogUsedDepth and then increments it.
	/// </summary>
	protected int mDialogUsedDepth = 0;
	protected float mBaseZ = 0;

	/// <summary>
	/// Seconds left in AFTER_CLOSE before the close listeners and OnCloseFinished run; Update sets
	/// it to 0.2 when the close animation ends.
	/// </summary>
	protected float mAfterCloseWaitTimer = 0f;

	protected UISprite mTitleBoard;
	protected UISprite mDialogFrame;
	/// <summary>
	/// Width chosen by the last InitDialogFrame call, forced width included; 0 until a frame is
	/// built.
	/// </summary>
	protected int mDialogFrameWidth = 0;
	protected bool mOpenImmediate = false;
	protected bool mCloseImmediate = false;

	/// <summary>
	/// Set when the close animation ends; if the state is back in INIT later, the next INIT frame
	/// resets the jelly instead of opening, and the frame after that opens normally.
	/// </summary>
	private bool mReuseDialog = false;

	/// <summary>
	/// Orientation at Start or at the last handled change; MAIN compares it with
	/// Util.ScreenOrientation every frame.
	/// </summary>
	protected ScreenOrientation mOrientation;

	/// <summary>
	/// When true, OPEN goes to MAINTENANCE_WAIT instead of MAIN after the open animation; only
	/// MaintenanceCheckOnStart sets it.
	/// </summary>
	private bool mMaintenanceCheckOnStart;
	/// <summary>
	/// When true, giving up in either maintenance dialog also calls OnBackKeyPress so the derived
	/// dialog can react as to a back press.
	/// </summary>
	private bool mCloseOnMaintenance;
	protected ConnectCommonErrorDialog mMaintenanceDialog;
	protected ConnectCommonErrorDialog mMaintenanceErrorDialog;
	private ConnectCommonErrorDialog.STYLE mMaintenanceDialogStyle;
	private ConnectCommonErrorDialog.STYLE mMaintenanceErrorDialogStyle;

	/// <summary>
	/// Created lazily by GetCallback with one slot per CALLBACK_STATE value, indexed by the enum's
	/// numeric value; null until a listener is first added or removed.
	/// </summary>
	private UnityEvent[] mCallback;

	protected bool mOpenSeEnable = true;
	
	/// <summary>
	/// Maintenance dialogs are created under this object so they sit beside the dialog; the dialog
	/// must have a parent transform.
	/// </summary>
	public GameObject ParentGameObject
	{
		get { return transform.parent.gameObject; }
	}
	
	#endregion

	#region IMPLEMENT OVERRIDE

	/// <summary>
	/// GetBusy reports busy in every state except MAIN; WAIT, EULA_WAIT and MAINTENANCE_DIALOG_WAIT
	/// do nothing in Update until a callback changes the state.
	/// </summary>
	public enum BASE_STATE
	{
		INIT = 0,
		OPEN,
		MAIN,
		CLOSE,
		AFTER_CLOSE,
		WAIT,
		EULA_WAIT,
		MAINTENANCE_WAIT,
		MAINTENANCE_DIALOG_WAIT,
	}
	
	protected StatusManager<BASE_STATE> mBaseState = new StatusManager<BASE_STATE>(BASE_STATE.INIT);
	protected float mJellyDialogOpenSpeed = 1.0f;
	protected float mJellyDialogCloseSpeed = 1.0f;
	protected bool mFocus = false;
	
	protected UIPanel mPanel;

	/// <summary>
	/// Set by Build only after BuildDialog returns; INIT waits on it so the open animation never
	/// starts on a half-built dialog.
	/// </summary>
	protected bool mBuildFinished = false;

	/// <summary>
	/// The manager hands out mDialogDepth and mBaseZ through out parameters; the depth goes to both
	/// panel depth and sortingOrder and becomes the base for every widget depth assigned later.
	/// Resister here pairs with Unresister in OnDestroy.
	/// </summary>
	public virtual void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;

		mGame.mDialogManager.GetNewDialogDepth(out mDialogDepth, out mBaseZ);
		mGame.mDialogManager.Resister(this);

		// Add Panel
		mPanel = GetComponent<UIPanel>();
		mPanel.depth = mDialogDepth;
		mPanel.sortingOrder = mDialogDepth;

		mBuildFinished = false;
		mDialogFrameWidth = 0;
		// Init Dialog Component
		if (mJellyflg == Def.DIALOG_PRODUCT.MENU_DIALOG)
		{
			// MENU_DIALOG and any unlisted value get JellyDialog, EVENT_DIALOG and LOSE_DIALOG
			// share JellySecondDialog (EVENT_DIALOG also gets target scale 1.0), and TROPHY_DIALOG
			// gets JellyThirdDialog.
			mJelly = gameObject.AddComponent<JellyDialog>();
		}
		else if (mJellyflg == Def.DIALOG_PRODUCT.EVENT_DIALOG)
		{
			mJelly = gameObject.AddComponent<JellySecondDialog>();
			mJelly.SetTargetScale(1.0f);
		}
		else if (mJellyflg == Def.DIALOG_PRODUCT.TROPHY_DIALOG)
		{
			mJelly = gameObject.AddComponent<JellyThirdDialog>();
		}
		else if (mJellyflg == Def.DIALOG_PRODUCT.LOSE_DIALOG)
		{
			mJelly = gameObject.AddComponent<JellySecondDialog>();
		}
		else
		{
			mJelly = gameObject.AddComponent<JellyDialog>();
		}

		// Both maintenance flags start false; only the maintenance check methods change them
		// later.
		mMaintenanceCheckOnStart = false;
		mCloseOnMaintenance = false;
	}

	/// <summary>
	/// Building starts only from INIT, so a dialog moved to AFTER_CLOSE by WillNotOpen before its
	/// first Start never builds or opens. Orientation is recorded first so MAIN's change check
	/// starts from the build-time orientation.
	/// </summary>
	public virtual void Start()
	{
		if (mBaseState.GetStatus() == BASE_STATE.INIT)
		{
			mOrientation = Util.ScreenOrientation;
			StartCoroutine(Build());
		}
	}

	public virtual void Update()
	{
		switch (mBaseState.GetStatus())
		{
			case BASE_STATE.INIT:
			{
				if (mBuildFinished == true)
				{
					if (mReuseDialog == true)
					{
						mJelly.Reset();
						mReuseDialog = false;
					}
					else
					{
						// Opening order is the virtual OnOpening, then its listeners, then the
						// jelly open and the switch to OPEN; the open sound is skipped after
						// SetOpenSeEnable(false).
						OnOpening();
						InvokeCallback(CALLBACK_STATE.OnOpening);

						mJelly.Open(mOpenImmediate);
						mBaseState.Change(BASE_STATE.OPEN);
						if (mOpenSeEnable == true)
						{
							mGame.PlaySe("SE_DIALOG_OPEN", -1);
						}
					}
				}
				break;
			}
			case BASE_STATE.OPEN:
			{
				if (mJelly.IsMoveFinished() == true)
				{
					OnOpenFinished();
					InvokeCallback(CALLBACK_STATE.OnOpenFinished);
				
					// A check requested while still in INIT is acted on only after the open
					// animation, so the maintenance dialogs appear over an already opened dialog.
					if (mMaintenanceCheckOnStart == true)
					{
						mBaseState.Change(BASE_STATE.MAINTENANCE_WAIT);
					}
					else
					{
						mBaseState.Change(BASE_STATE.MAIN);
					}
				}
				break;
			}
			case BASE_STATE.MAIN:
			{
				// On an orientation change the hook, its listeners and the gem relayout run before
				// mOrientation is updated, so each change is handled once.
				if (mOrientation != Util.ScreenOrientation)
				{
					OnScreenChanged(Util.ScreenOrientation);
					InvokeCallback(CALLBACK_STATE.OnScreenChanged);

					SetLayoutGemDisp(Util.ScreenOrientation);
					mOrientation = Util.ScreenOrientation;
				}
				
				// The back key is handled only in MAIN, so not while opening, closing or waiting
				// on a child dialog, and never while a tutorial plays.
				if (mGame.mBackKeyTrg == true)
				{
					if (mGame.mTutorialManager.IsTutorialPlaying() == false)
					{
						OnBackKeyPress();
						InvokeCallback(CALLBACK_STATE.OnBackKeyPress);
					}
				}

				break;
			}
			case BASE_STATE.CLOSE:
			{
				if (mJelly.IsMoveFinished() == true)
				{
					// Once the close animation ends, children are hidden and AFTER_CLOSE counts
					// 0.2 s down; on the first frame the timer falls below zero the state becomes
					// WAIT.
					mAfterCloseWaitTimer = 0.2f;
					NGUITools.SetActiveChildren(gameObject, false);
					mReuseDialog = true;
					mBaseState.Change(BASE_STATE.AFTER_CLOSE);
				}
				break;
			}
			case BASE_STATE.AFTER_CLOSE:
			{
				mAfterCloseWaitTimer -= Time.deltaTime;
				if (mAfterCloseWaitTimer < 0f)
				{
					// Unlike opening, listeners run before the virtual OnCloseFinished here, and
					// the state is already WAIT, so IsClosed is true inside both.
					mBaseState.Change(BASE_STATE.WAIT);
					InvokeCallback(CALLBACK_STATE.OnCloseFinished);
					OnCloseFinished();
				}
				break;
			}
			case BASE_STATE.WAIT:
				break;
			
			case BASE_STATE.EULA_WAIT:
				break;

			case BASE_STATE.MAINTENANCE_WAIT:
			{
				// Polls GameMain's static results each frame until the request is done. Success
				// without maintenance returns to MAIN, active maintenance opens
				// mMaintenanceDialog, and a failed check opens mMaintenanceErrorDialog, each with
				// the style passed to the maintenance check methods.
				if (GameMain.mMaintenanceProfileCheckDone == true)
				{
					if (GameMain.mMaintenanceProfileSucceed == true)
					{
						if (GameMain.MaintenanceMode == false)
						{
							mBaseState.Change(BASE_STATE.MAIN);
						}
						else
						{
							GameObject obj = Util.CreateGameObject("MaintenanceDialog", ParentGameObject);
							mMaintenanceDialog = obj.AddComponent<ConnectCommonErrorDialog>();
							mMaintenanceDialog.Init(string.Empty, string.Empty, mMaintenanceDialogStyle, -100);
							mMaintenanceDialog.SetClosedCallback(OnMaintenanceDialogClosed);
						
							// Stays in MAINTENANCE_DIALOG_WAIT until OnMaintenanceDialogClosed
							// moves the state on.
							mBaseState.Change(BASE_STATE.MAINTENANCE_DIALOG_WAIT);
						}
					}
					else
					{
						GameObject obj = Util.CreateGameObject("MaintenanceCheckErrorDialog", ParentGameObject);
						mMaintenanceErrorDialog = obj.AddComponent<ConnectCommonErrorDialog>();
						mMaintenanceErrorDialog.Init(string.Empty, string.Empty, mMaintenanceErrorDialogStyle, -100);
						mMaintenanceErrorDialog.SetClosedCallback(OnMaintenanceCheckErrorDialogClosed);

						mBaseState.Change(BASE_STATE.MAINTENANCE_DIALOG_WAIT);
					}
				}

				break;
			}

			case BASE_STATE.MAINTENANCE_DIALOG_WAIT:
				break;
		}

		mBaseState.Update();
		// The gem count refreshes in every state, including while closing.
		UpdateGemDisp();
	}
	
	public virtual void OnDestroy()
	{
		mGame.mDialogManager.Unresister(this);
	}

	#endregion
	
	#region NORMAL METHOD
	
	// Callback
	public virtual void OnOpening()
	{
		// Undoes the SetActiveChildren(false) from a finished close, so a reused dialog shows its
		// contents again; an override that skips the base call leaves them hidden.
		NGUITools.SetActiveChildren(gameObject, true);
		if (mParticleFeather == true)
		{
			mGame.mDialogManager.OpenParticle(transform.localPosition);
		}
	}
	
	public virtual void OnOpenFinished()
	{
		
	}
	
	public virtual void OnCloseFinished()
	{
	
	}
	
	public virtual void OnBackKeyPress()
	{
	
	}

	public virtual void OnScreenChanged(ScreenOrientation o)
	{

	}
	
	/// <summary>
	/// BuildResource is awaited as a nested coroutine so BuildDialog can use what it loaded, and
	/// mBuildFinished is set last so INIT starts the open only afterwards.
	/// </summary>
	private IEnumerator Build()
	{
		yield return StartCoroutine(BuildResource());
		
		BuildDialog();

		mBuildFinished = true;
	}
	
	/// <summary>
	/// The default just waits one frame; overrides load their assets here.
	/// </summary>
	public virtual IEnumerator BuildResource()
	{
		yield return 0;
	}
	
	public virtual void BuildDialog()
	{
		// Create Dialog Contents
	}
	
	// Open/Close/Busy/Jelly
	public virtual void Close()
	{
		mJelly.Close(mCloseImmediate);
		mBaseState.Reset(BASE_STATE.CLOSE, true);
	}

	public virtual bool IsClosing()
	{
		bool ret = false;
		switch (mBaseState.GetStatus())
		{
		case BASE_STATE.CLOSE:
		case BASE_STATE.AFTER_CLOSE:
		case BASE_STATE.WAIT:
			ret = true;
			break;
		}
		
		return ret;
	}

	/// <summary>
	/// True only once the close animation has finished (AFTER_CLOSE or WAIT); IsClosing also counts
	/// CLOSE.
	/// </summary>
	public virtual bool IsClosed()
	{
		bool ret = false;
		switch (mBaseState.GetStatus())
		{
		case BASE_STATE.AFTER_CLOSE:
		case BASE_STATE.WAIT:
			ret = true;
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Opening, closing and waiting on EULA or maintenance dialogs all count as busy, which blocks
	/// MaintenanceCheck and OnPushedEulaDisplay.
	/// </summary>
	public bool GetBusy()
	{
		if (mBaseState.GetStatus() == BASE_STATE.MAIN)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	public void SetJellyTargetScale(float scale)
	{
		if (mJelly != null)
		{
			mJelly.SetTargetScale(scale);
		}
	}
	
	public void SetOpenSeEnable(bool enable)
	{
		mOpenSeEnable = enable;
	}
	
	/// <summary>
	/// Read when INIT starts the open, so it has to be set before the build finishes.
	/// </summary>
	public void SetOpenImmediate(bool immediate)
	{
		mOpenImmediate = immediate;
	}

	/// <summary>
	/// Read when Close is called.
	/// </summary>
	public void SetCloseImmediate(bool immediate)
	{
		mCloseImmediate = immediate;
	}

	public void SetBaseDepth(int depth)
	{
	}

	/// <summary>
	/// Holds the depth the manager gave in Awake.
	/// </summary>
	public int GetSortingOder()
	{
		return mPanel.sortingOrder;
	}

	public UISprite GetTitleBoard()
	{
		return mTitleBoard;
	}
	
	public UISprite GetDialogFrame()
	{
		return mDialogFrame;
	}
	#endregion
	
	/// <summary>
	/// Maps a ratio of the frame's half size to local coordinates from its center: with a 590x390
	/// frame, (1, -0.5) gives (295, -97.5, 0). Returns zero before a frame exists.
	/// </summary>
	protected Vector3 GetPixelPos(Vector2 posRatio)
	{
		if (mDialogFrame == null)
		{
			return Vector3.zero;
		}
		Vector2 size = mDialogFrame.localSize;

		return new Vector3(size.x / 2.0f * posRatio.x , size.y / 2.0f * posRatio.y, 0f);
	}
	
	public void	OnFocus()
	{
		mFocus = true;
	}

	public void OnFocusLost()
	{
		mFocus = false;
	}
	
	/// <summary>
	/// Hides the children and jumps to AFTER_CLOSE with no animation, so the dialog reaches WAIT
	/// and fires the close listeners and OnCloseFinished once mAfterCloseWaitTimer drops below
	/// zero, which is the next frame while it still holds its initial 0.
	/// </summary>
	public void WillNotOpen()
	{
		NGUITools.SetActiveChildren(gameObject, false);
		mBaseState.Reset(BASE_STATE.AFTER_CLOSE, true);
	}
	/// <summary>
	/// Starts the maintenance profile request; its outcome is read later from GameMain's static
	/// flags in MAINTENANCE_WAIT and MaintenanceCheckResult.
	/// </summary>
	private void _MaintenanceCheckStart()
	{
		if (mGame.Network_GetMaintenanceProfile(string.Empty, string.Empty) == true)
		{
		}
	}
	/// <summary>
	/// Accepted only in INIT; it stores both dialog styles and the close flag, starts the request
	/// and stays in INIT, so OPEN moves to MAINTENANCE_WAIT after the animation. Returns false in
	/// any other state.
	/// </summary>
	protected bool MaintenanceCheckOnStart(ConnectCommonErrorDialog.STYLE aDialogStyle, ConnectCommonErrorDialog.STYLE aErrorDialogStyle, bool isClose = false)
	{
		if (mBaseState.GetStatus() != BASE_STATE.INIT)
		{
			return false;
		}
		
		mMaintenanceDialogStyle = aDialogStyle;
		mMaintenanceErrorDialogStyle = aErrorDialogStyle;
		mCloseOnMaintenance = isClose;
		
		_MaintenanceCheckStart();
		
		mMaintenanceCheckOnStart = true;
		
		return true;
	}
	
	/// <summary>
	/// Returns false unless the dialog is in MAIN; otherwise it starts the request and moves to
	/// MAINTENANCE_WAIT at once.
	/// </summary>
	protected bool MaintenanceCheck(ConnectCommonErrorDialog.STYLE aDialogStyle, ConnectCommonErrorDialog.STYLE aErrorDialogStyle, bool isClose = false)
	{
		if (GetBusy() == true)
		{
			return false;
		}
		
		mMaintenanceDialogStyle = aDialogStyle;
		mMaintenanceErrorDialogStyle = aErrorDialogStyle;
		mCloseOnMaintenance = isClose;

		_MaintenanceCheckStart();

		mBaseState.Change(BASE_STATE.MAINTENANCE_WAIT);
		
		return true;
	}
	
	public enum MAINTENANCE_RESULT
	{
		ERROR = -1,
		CHECKING = 0,
		OK = 1,
		IN_MAINTENANCE = 2,
	}
	
	/// <summary>
	/// The flags are checked in order, so an unfinished request reports CHECKING whatever the other
	/// flags hold, and only a finished, successful check can report IN_MAINTENANCE or OK.
	/// </summary>
	protected MAINTENANCE_RESULT MaintenanceCheckResult()
	{
		if (GameMain.mMaintenanceProfileCheckDone == false)
		{
			return MAINTENANCE_RESULT.CHECKING;
		}
		
		if (GameMain.mMaintenanceProfileSucceed == false)
		{
			return MAINTENANCE_RESULT.ERROR;
		}

		if (GameMain.MaintenanceMode == true)
		{
			return MAINTENANCE_RESULT.IN_MAINTENANCE;
		}
		
		return MAINTENANCE_RESULT.OK;
	}
	
	/// <summary>
	/// GIVEUP returns the dialog to MAIN and, with mCloseOnMaintenance, also runs OnBackKeyPress.
	/// Any other choice restarts the request and waits again, so retries repeat until the check
	/// passes or the user gives up.
	/// </summary>
	public virtual void OnMaintenanceDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM item, int a_state)
	{
		mMaintenanceDialog = null;
		
		if (item == ConnectCommonErrorDialog.SELECT_ITEM.GIVEUP)
		{
			mBaseState.Reset(BASE_STATE.MAIN, true);

			if (mCloseOnMaintenance == true)
			{
				OnBackKeyPress();
			}
		}
		else
		{
			_MaintenanceCheckStart();
			mBaseState.Change(BASE_STATE.MAINTENANCE_WAIT);
		}
	}
	
	/// <summary>
	/// Same flow for the dialog shown when the check itself failed; clearing
	/// mMaintenanceErrorDialog first marks that no error dialog is open.
	/// </summary>
	public virtual void OnMaintenanceCheckErrorDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM item, int a_state)
	{
		mMaintenanceErrorDialog = null;

		if (item == ConnectCommonErrorDialog.SELECT_ITEM.GIVEUP)
		{
			mBaseState.Reset(BASE_STATE.MAIN, false);
			
			if (mCloseOnMaintenance == true)
			{
				OnBackKeyPress();
			}
		}
		else
		{
			_MaintenanceCheckStart();
			mBaseState.Change(BASE_STATE.MAINTENANCE_WAIT);
		}
	}
	
	/// <summary>
	/// Local position that the atlas-key InitDialogFrame gives the dialog object.
	/// </summary>
	protected static readonly Vector2 BUILD_DIALOG_POSITION_OFFSET = new Vector2(0f, 0f);
	// 背景枠をスライス画像で作成にする時にサイズ調整する際に横幅に調整するためエッジの太さを用意しました
	// 画像を変更した際はここの数字も変更してもらえると助かります
	protected static float FRAME_EDGE_WIDTH = 10.0f;

	/// <summary>
	/// When true, OnOpening asks the dialog manager for a particle effect at the dialog's local
	/// position.
	/// </summary>
	protected bool mParticleFeather = true;
	public bool ParticleFeather
	{
		set { this.mParticleFeather = value; }
	}
	
	/// <summary>
	/// InitDialogFrame maps these to frame heights 180, 220, 390, 600, and 900 for both XLARGE and
	/// XLARGE_M.
	/// </summary>
	public enum DIALOG_SIZE
	{
		XSMALL = 0,
		SMALL,
		MEDIUM,
		LARGE,
		XLARGE,
		XLARGE_M,
	}
	
	public enum DIALOG_STYLE
	{
		TITLED = 0,
		NONTITLED,
	}
	
	/// <summary>
	/// Only a default; Awake overwrites mDialogDepth with the manager's value, and UpdateBaseDepth
	/// recomputes mBaseDepth after each Init method.
	/// </summary>
	protected int mDialogDepth = 50;
	protected int mBaseDepth = 50;

	/// <summary>
	/// The style-based InitDialogFrame reads these names and this atlas, so set them before calling
	/// it.
	/// </summary>
	public void SetFrameTitleSpriteName(string name)
	{
		mFrameTitleSpriteName = name;
	}

	public void SetFrameSpriteName(string name)
	{
		mFrameSpriteName = name;
	}

	public void SetFrameSpriteBaceAtlas(string atlas)
	{
		azn = atlas;
	}

	/// <summary>
	/// MEDIUM with no forced size gives a 590x390 sliced frame, and forceWidth or forceHeight
	/// replace a value only when positive. The collider is 700x625 centered at y 12.5, except
	/// XLARGE at 700x925. The frame takes one depth slot before UpdateBaseDepth moves mBaseDepth
	/// above it.
	/// </summary>
	public virtual void InitDialogFrame(DIALOG_SIZE size, string atlasKey = null, string spriteKey = null, int forceWidth = 0, int forceHeight = 0)
	{
		// atlas key nullならDialogBaseのatlasKeyに入り効率良いStatic使用。差し替えなどは新規作成してフラグで切る
		if (string.IsNullOrEmpty(atlasKey))
			atlasKey = "DIALOG_BASE";
		if (string.IsNullOrEmpty(spriteKey))
			spriteKey = "instruction_panel";
		
		ResImage ImageHud = ResourceManager.LoadImage(atlasKey);
		
		mDialogFrame = Util.CreateSprite("DlgBase", gameObject, ImageHud.Image);
		Util.SetSpriteInfo(mDialogFrame, spriteKey, mDialogDepth + mDialogUsedDepth, Vector3.zero, Vector3.one, false);
		mDialogFrame.type = UIBasicSprite.Type.Sliced;
		++mDialogUsedDepth;
		
		BoxCollider coll = gameObject.AddComponent<BoxCollider>();
		int width = 590;
		if (forceWidth > 0)
			width = forceWidth;
		
		int height = 0;
		switch (size)
		{
		case DIALOG_SIZE.XSMALL:
			height = 180;
			break;
		case DIALOG_SIZE.SMALL:
			height = 220;
			break;
		case DIALOG_SIZE.MEDIUM:
			height = 390;
			break;
		case DIALOG_SIZE.LARGE:
			height = 600;
			break;
		case DIALOG_SIZE.XLARGE_M:
		case DIALOG_SIZE.XLARGE:
			height = 900;
			break;
		}
		if (forceHeight > 0)
			height = forceHeight;

		gameObject.transform.localPosition = BUILD_DIALOG_POSITION_OFFSET;
		mDialogFrame.width = width;
		mDialogFrame.height = height;

		coll.center = new Vector3(0f, 12.5f, 0f);
		if (size == DIALOG_SIZE.XLARGE)
		{
			coll.size = new Vector3(700f, 925f, 1f);
		}
		else
		{
			coll.size  = new Vector3(700f, 625f, 1f);
		}
		
		mDialogFrameWidth = width;

		UpdateBaseDepth();
	}
	
	protected int mDialogTitlesize = 0;
	public void SetDialogTitleSize(int size)
	{
		mDialogTitlesize = size;
	}

	/// <summary>
	/// Needs mDialogFrame from InitDialogFrame, because the board sits at the frame's top edge less
	/// FRAME_EDGE_WIDTH: for a 390-high frame y = 195 - 10 = 185. Any nonzero forced value replaces
	/// the 442x85 default, and the board and label take two depth slots.
	/// </summary>
	public virtual void InitDialogTitle(string titleDescKey, string atlasKey = null, string spriteKey = null, int forceWidth = 0, int forceHeight = 0)
	{
		// atlas key nullならDialogBaseのatlasKeyに入り効率良いStatic使用。差し替えなどは新規作成してフラグで切る
		if (string.IsNullOrEmpty(atlasKey))
			atlasKey = "DIALOG_BASE";
		if (string.IsNullOrEmpty(spriteKey))
			spriteKey = "popup_panel_title";
			
		Vector2 frameSize = mDialogFrame.localSize;
		ResImage imageHud = ResourceManager.LoadImage(atlasKey);
		UIFont lblFont = GameMain.LoadFont();

		UILabel lbl = null;

		int width = 442;
		if(forceWidth != 0)
		{
			width = forceWidth;
		}
		int height = 85; 
		if(forceHeight != 0)
		{
			height = forceHeight;
		}

		mTitleBoard = Util.CreateSprite("TitleBoard", gameObject, imageHud.Image);
		Util.SetSpriteInfo(mTitleBoard, spriteKey, mDialogDepth + mDialogUsedDepth, new Vector3(0f, frameSize.y / 2f - FRAME_EDGE_WIDTH, 0f), Vector3.one, false);
		mTitleBoard.type = UIBasicSprite.Type.Sliced;
		mTitleBoard.width = width;
		mTitleBoard.height = height;
		mDialogUsedDepth++;

		lbl = Util.CreateLabel("Title", mTitleBoard.gameObject, lblFont);
		Util.SetLabelInfo(lbl, "", mDialogDepth + mDialogUsedDepth, new Vector3(0f, -2f, 0f), 38, 0, 0, UIWidget.Pivot.Center);
		++mDialogUsedDepth;
		Util.SetLabelText(lbl, titleDescKey);
		lbl.color = Def.DEFAULT_DIALOG_TITLE_COLOR;
		lbl.overflowMethod = UILabel.Overflow.ShrinkContent;
		// The label box is fixed at 370x38 with ShrinkContent, so a longer title is scaled down
		// rather than wrapped.
		lbl.SetDimensions(370, 38);
	
		UpdateBaseDepth();
	}
	
	/// <summary>
	/// Builds a tiled advanced frame from atlas azn with mFrameSpriteName and, for TITLED, a title
	/// board from the HUD atlas with mFrameTitleSpriteName. The dialog object moves to y -5 for
	/// every size, and the collider is 700x625 except for XLARGE and XLARGE_M, which get 700x925.
	/// </summary>
	public virtual void InitDialogFrame(DIALOG_SIZE size, DIALOG_STYLE style, string title, bool makeCharm = true, int forceWidth = 0, int forceHeight = 0)
	{
		ResImage imageHud = ResourceManager.LoadImage("HUD");
		ResImage imageBg = ResourceManager.LoadImage(azn);
		UIFont lblFont = GameMain.LoadFont();
		
		UILabel lbl = null;
		
		mDialogFrame = Util.CreateSprite("DlgBase", gameObject, imageBg.Image);
		Util.SetSpriteInfo(mDialogFrame, mFrameSpriteName, mDialogDepth + mDialogUsedDepth, Vector3.zero, Vector3.one, false);
		++mDialogUsedDepth;
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;

		BoxCollider coll = gameObject.AddComponent<BoxCollider>();
		int width = 590;
		if (forceWidth > 0)
		{
			width = forceWidth;
		}
		
		int height = 0;
		switch (size)
		{
		case DIALOG_SIZE.XSMALL:
			height = 180;
			break;
		case DIALOG_SIZE.SMALL:
			height = 220;
			break;
		case DIALOG_SIZE.MEDIUM:
			height = 390;
			break;
		case DIALOG_SIZE.LARGE:
			height = 600;
			break;
		case DIALOG_SIZE.XLARGE_M:
		case DIALOG_SIZE.XLARGE:
			height = 900;
			break;
		}
		if (forceHeight > 0)
		{
			height = forceHeight;
		}
		
		mDialogFrameWidth = width;
		
		float offsetY = -5.0f;

		switch (size)
		{
		case DIALOG_SIZE.XSMALL:
			mDialogFrame.width = width;
			mDialogFrame.height = height;
			gameObject.transform.localPosition = new Vector3(0f, offsetY, 0f);

			coll.center = new Vector3(0f, 12.5f, 0f);
			coll.size  = new Vector3(700f, 625f, 1f);
			break;
		case DIALOG_SIZE.SMALL:
			mDialogFrame.width = width;
			mDialogFrame.height = height;
			gameObject.transform.localPosition = new Vector3(0f, offsetY, 0f);

			coll.center = new Vector3(0f, 12.5f, 0f);
			coll.size  = new Vector3(700f, 625f, 1f);
			break;
		case DIALOG_SIZE.MEDIUM:
			mDialogFrame.width = width;
			mDialogFrame.height = height;
			gameObject.transform.localPosition = new Vector3(0f, offsetY, 0f);

			coll.center = new Vector3(0f, 12.5f, 0f);
			coll.size  = new Vector3(700f, 625f, 1f);
			break;
		case DIALOG_SIZE.LARGE:
			mDialogFrame.width = width;
			mDialogFrame.height = height;
			gameObject.transform.localPosition = new Vector3(0f, offsetY, 0f);
		
			coll.center = new Vector3(0f, 12.5f, 0f);
			coll.size  = new Vector3(700f, 625f, 1f);
			break;
		case DIALOG_SIZE.XLARGE_M:
		case DIALOG_SIZE.XLARGE:
			mDialogFrame.width = width;
			mDialogFrame.height = height;
			gameObject.transform.localPosition = new Vector3(0f, offsetY, 0f);

			coll.center = new Vector3(0f, 12.5f, 0f);
			coll.size  = new Vector3(700f, 925f, 1f);
			break;
		}

		// タイトル枠作成
		Vector2 size_ = mDialogFrame.localSize;
		if (style == DIALOG_STYLE.TITLED)
		{
			mTitleBoard = Util.CreateSprite("TitleBoard", gameObject, imageHud.Image);
			Util.SetSpriteInfo(mTitleBoard, mFrameTitleSpriteName, mDialogDepth + mDialogUsedDepth, new Vector3(0f, size_.y / 2f - FRAME_EDGE_WIDTH, 0f), Vector3.one, false);
			mDialogUsedDepth++;

			// The board is resized to mDialogTitlesize x 85 only after SetDialogTitleSize gave a
			// nonzero size; otherwise it keeps the size SetSpriteInfo gave it.
			if (mDialogTitlesize != 0)
			{
				mTitleBoard.width = mDialogTitlesize;
				mTitleBoard.height = 85;
			}
			
			lbl = Util.CreateLabel("Title", mTitleBoard.gameObject, lblFont);
			Util.SetLabelInfo(lbl, "", mDialogDepth + mDialogUsedDepth, new Vector3(0f, -2f, 0f), 38, 0, 0, UIWidget.Pivot.Center);
			++mDialogUsedDepth;
			Util.SetLabelText(lbl, title);
			lbl.color = new Color(155 / 255f, 153 / 255f, 93 / 255f, 1f);
			lbl.overflowMethod = UILabel.Overflow.ShrinkContent;
			lbl.SetDimensions(370, 38);
		}
		
		UpdateBaseDepth();
	}
	
	/// <summary>
	/// If the manager gave depth 100: frame 100, title board 101, label 102, mDialogUsedDepth 3, so
	/// mBaseDepth is 104, the cancel button is at 114 and the gem frame at 104.
	/// </summary>
	protected void UpdateBaseDepth()
	{
		mBaseDepth = mDialogDepth + mDialogUsedDepth + 1;
	}
	
	/// <summary>
	/// Returns null when no frame exists. The button goes to the frame's top-right corner, inset by
	/// FRAME_EDGE_WIDTH, so a 590x390 frame puts it at (285, 185); funcName names the method on
	/// this dialog that a click calls.
	/// </summary>
	public virtual UIButton CreateCancelButton(string funcName)
	{
		if (mDialogFrame == null)
		{
			return null;
		}
		
		ResImage resImage_ = ResourceManager.LoadImage("HUD");
		Vector2 size = mDialogFrame.localSize;

		UIButton btn = Util.CreateJellyImageButton("ButtonCancel", gameObject, resImage_.Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(btn, "button_return", "button_return", "button_return",
								mBaseDepth + 10, new Vector3(size.x / 2f - FRAME_EDGE_WIDTH, size.y / 2 - FRAME_EDGE_WIDTH , 0f), Vector3.one);
		Util.AddImageButtonMessage(btn, this, funcName, UIButtonMessage.Trigger.OnClick);

		return btn;
	}
	
	/// <summary>
	/// Needs a frame. The gem frame, icon and count use mBaseDepth to mBaseDepth + 2, and the count
	/// comes from mGame.mPlayer.Dollar, cached in mGemDisplayNum for UpdateGemDisp. The placement
	/// here stays only for orientations SetLayoutGemDisp does not handle, since the closing call
	/// moves it for portrait and landscape.
	/// </summary>
	public virtual void CreateGemWindow(bool isEula = false)
	{
		if (mDialogFrame == null)
		{
			return;
		}
		
		Vector2 size = mDialogFrame.localSize;
		
		Vector3 OffsetPos = ((Util.ScreenOrientation == ScreenOrientation.LandscapeLeft) || (Util.ScreenOrientation == ScreenOrientation.LandscapeRight)) ? mGemFramePositionOffsetL : mGemFramePositionOffsetP;
		
		ResImage resImage_ = ResourceManager.LoadImage("HUD");
		UIFont lblFont = GameMain.LoadFont();
		
		// ジェムウィンドウ
		mGemFrame = Util.CreateSprite("GemFrame", gameObject, resImage_.Image);
		Util.SetSpriteInfo(mGemFrame, "instruction_panel8", mBaseDepth, new Vector3(-180f + OffsetPos.x, -size.y / 2 - 30f + OffsetPos.y, 0f), Vector3.one, false);
		mGemFrame.type = UIBasicSprite.Type.Sliced;
		mGemFrame.width = 190;
		mGemFrame.height = 70;

		UISprite sprite_ = Util.CreateSprite("GemIcon", mGemFrame.gameObject, resImage_.Image);
		Util.SetSpriteInfo(sprite_, "jem_panel", mBaseDepth + 1, new Vector3(-4f, 0f, 0f), Vector3.one, false);
		
		mGemDisplayNum = mGame.mPlayer.Dollar;
		mGemNumLabel = Util.CreateLabel("GemNum", mGemFrame.gameObject, lblFont);
		Util.SetLabelInfo(mGemNumLabel, "" + mGemDisplayNum, mBaseDepth + 2, new Vector3(16f, -2f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		mGemNumLabel.color = Def.DEFAULT_MESSAGE_COLOR;

		// With isEula a 210x38 button labelled from "Rules_Title02" calls OnPushedEulaDisplay; for
		// a 590-wide frame its x is (590 - 210) / 2 - 30 = 160, on the gem frame's row.
		if (isEula == true)
		{
			mEulaButton = Util.CreateJellyImageButton("Display", gameObject, resImage_.Image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(mEulaButton, "instruction_panel7", "instruction_panel7", "instruction_panel7", mBaseDepth + 1, Vector3.zero, Vector3.one);
			Util.AddImageButtonMessage(mEulaButton, this, "OnPushedEulaDisplay", UIButtonMessage.Trigger.OnClick);

			Vector3 pos = mGemFrame.transform.localPosition;
			pos.x = (size.x - 210f) / 2 - 30f;
			mEulaButton.transform.localPosition = pos;

			UISprite spr_ = mEulaButton.GetComponent<UISprite>();
			if (spr_ != null)
			{
				spr_.width = 210;
				spr_.height = 38;
				spr_.type = UIBasicSprite.Type.Sliced;
			}

			BoxCollider coll = mEulaButton.GetComponent<BoxCollider>();
			if (coll != null)
			{
				coll.center = new Vector3(0f, 0f, 0f);
				coll.size  = new Vector3(210f, 38f, 1f);
			}
			
			UILabel lbl_ = Util.CreateLabel("Label", mEulaButton.gameObject, lblFont);
			string temp = Util.MakeLText("Rules_Title02");
			Util.SetLabelInfo(lbl_, temp, mBaseDepth + 6, new Vector3(0f, 0f, 0f), 20, 0, 0, UIWidget.Pivot.Center);
			lbl_.color = new Color32(255, 255, 255, 255);
		}
		
		SetLayoutGemDisp(Util.ScreenOrientation);
	}

	/// <summary>
	/// Rewrites the label only when the player's value differs from the cached count, not every
	/// frame.
	/// </summary>
	private void UpdateGemDisp()
	{
		if (mGemFrame != null)
		{
			if (mGemDisplayNum != mGame.mPlayer.Dollar)
			{
				mGemDisplayNum = mGame.mPlayer.Dollar;
				mGemNumLabel.text = "" + mGemDisplayNum;
			}
		}
	}
	
	/// <summary>
	/// Portrait puts the gem frame 30 below the frame bottom (y -225 for a 390-high frame) with the
	/// EULA button on its row. Landscape puts it right of a 590x390 frame at (390, -145) with the
	/// button 64 higher, from (70 + 38) / 2 + 10. Other orientations leave positions unchanged.
	/// </summary>
	protected virtual void SetLayoutGemDisp(ScreenOrientation o)
	{
		if (mGemFrame == null)
		{
			return;
		}
		
		Vector2 size = mDialogFrame.localSize;
		
		if ((o == ScreenOrientation.Portrait) || (o == ScreenOrientation.PortraitUpsideDown))
		{
			mGemFrame.transform.localPosition = new Vector3(-194.0f + mGemFramePositionOffsetP.x, -size.y / 2 - 30f + mGemFramePositionOffsetP.y, 0f);
			if (mEulaButton != null)
			{
				Vector3 pos = mGemFrame.transform.localPosition;
				pos.x = (size.x - 210f) / 2 - 30f;
				mEulaButton.transform.localPosition = pos;
			}
		}
		else if ((o == ScreenOrientation.LandscapeLeft) || (o == ScreenOrientation.LandscapeRight))
		{
			mGemFrame.transform.localPosition = new Vector3(size.x / 2 + 95f + mGemFramePositionOffsetL.x, -size.y / 2 + 50f + mGemFramePositionOffsetL.y, 0f);
			if (mEulaButton != null)
			{
				Vector3 pos = mGemFrame.transform.localPosition;
				pos.y += ((mGemFrame.localSize.y + 38) / 2) + 10f;
				mEulaButton.transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Ignored while busy. EULA_WAIT keeps the dialog busy and stops back-key handling until
	/// OnEULADialogClosed returns to MAIN, and the EULA dialog is created as a child of this
	/// object.
	/// </summary>
	public virtual void OnPushedEulaDisplay()
	{
		if (GetBusy() == true)
		{
			return;
		}

		mBaseState.Change(BASE_STATE.EULA_WAIT);
		GameObject d = Util.CreateGameObject("EULADialog", gameObject);
		EULADialog dlg = d.AddComponent<EULADialog>();
		dlg.Init(EULADialog.MODE.ASCT);
		dlg.SetCallback(new EULADialog.OnDialogClosed(OnEULADialogClosed));
	}

	public virtual void OnEULADialogClosed(EULADialog.SELECT_ITEM item)
	{
		mBaseState.Change(BASE_STATE.MAIN);
	}
	
	/// <summary>
	/// Both set the same color, size 26 and spacing 6; only this one also switches overflow to
	/// ResizeHeight.
	/// </summary>
	public static void SetDialogLabelEffect(UILabel label)
	{
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.fontSize = 26;
		label.spacingY = 6;
	}
	
	public static void SetDialogLabelEffect2(UILabel label)
	{
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.fontSize = 26;
		label.spacingY = 6;
	}

	/// <summary>
	/// Each value indexes mCallback through its numeric value, so the values must stay consecutive
	/// from zero.
	/// </summary>
	public enum CALLBACK_STATE
	{
		OnOpening,
		OnOpenFinished,
		OnScreenChanged,
		OnBackKeyPress,
		OnCloseFinished,
	}
	
	/// <summary>
	/// Applies AddListener or RemoveListener to each non-null action; a null method or array does
	/// nothing.
	/// </summary>
	private void ExecCallbackMethod(UnityAction<UnityAction> method, params UnityAction[] calls)
	{
		if(method == null || calls == null)
		{
			return;
		}
		
		foreach(UnityAction call in calls)
		{
			if(call != null)
			{
				method(call);	
			}
		}
	}
		
	/// <summary>
	/// With force_create the array and the slot are made on demand; without it the result is null
	/// when either is missing, so invoking and clearing never allocate.
	/// </summary>
	UnityEvent GetCallback(CALLBACK_STATE type, bool force_create)
	{
		if(mCallback == null && force_create)
		{
			mCallback = new UnityEvent[Enum.GetNames(typeof(CALLBACK_STATE)).Length];
		}
		if(mCallback != null && mCallback[(byte)type] == null && force_create)
		{
			mCallback[(byte)type] = new UnityEvent();
		}
		
		return (mCallback != null)? mCallback[(byte)type] : null;
	}
	
	private void InvokeCallback(CALLBACK_STATE type)
	{
		UnityEvent callback = GetCallback(type, false);
		if(callback != null)
		{
			callback.Invoke();
		}
	}
	
	public void AddCallback(CALLBACK_STATE type, params UnityAction[] calls)
	{
		if(calls == null)
		{
			return;
		}
		
		UnityEvent callback = GetCallback(type, true);
		if(callback != null)
		{
			ExecCallbackMethod(callback.AddListener, calls);
		}
	}
	
	/// <summary>
	/// Passes force_create, so it allocates the slot even when nothing was registered.
	/// </summary>
	public void RemoveCallback(CALLBACK_STATE type, params UnityAction[] calls)
	{
		if(calls == null)
		{
			return;
		}
		
		UnityEvent callback = GetCallback(type, true);
		if(callback != null)
		{
			ExecCallbackMethod(callback.RemoveListener, calls);
		}
	}
	
	public void ClearCallback(CALLBACK_STATE type)
	{
		UnityEvent callback = GetCallback(type, false);
		if(callback != null)
		{
			callback.RemoveAllListeners();
		}
	}
	
	/// <summary>
	/// Clears every slot that exists; the array itself is kept.
	/// </summary>
	public void ClearCallback()
	{
		foreach(CALLBACK_STATE type in Enum.GetValues(typeof(CALLBACK_STATE)))
		{
			ClearCallback(type);
		}
	}
	
	/// <summary>
	/// Replaces all listeners of that type with calls.
	/// </summary>
	public void SetCallback(CALLBACK_STATE type, params UnityAction[] calls)
	{
		ClearCallback(type);
		AddCallback(type, calls);
	}

	/// <summary>
	/// Yields Unity's asynchronous unload so a caller can wait until it completes.
	/// </summary>
	public IEnumerator UnloadUnusedAssets()
	{
		yield return Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Defaults read by the style-based InitDialogFrame until the setters replace them.
	/// </summary>
	protected string mFrameTitleSpriteName = "popup_panel_title";
	protected string mFrameSpriteName = "instruction_panel";
	protected string azn = "DIALOG_BASE";

	
	#region Gem
	
	/// <summary>
	/// Set by CreateGemWindow; a non-null mGemFrame is what turns on UpdateGemDisp and
	/// SetLayoutGemDisp.
	/// </summary>
	protected UISprite mGemFrame;
	protected UILabel mGemNumLabel;
	protected UIButton mEulaButton;
	protected int mGemDisplayNum;
	
	/// <summary>
	/// Added to the gem frame position in the portrait (P) and landscape (L) layouts; they take
	/// effect from the next CreateGemWindow or SetLayoutGemDisp call.
	/// </summary>
	protected Vector3 mGemFramePositionOffsetP = Vector3.zero;
	protected Vector3 mGemFramePositionOffsetL = Vector3.zero;
	
	#endregion
}

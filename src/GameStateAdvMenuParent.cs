/*
 * Holds the shared state of a menu game state: a StatusManager-driven state machine that begins in
 * LOAD_WAIT, separate status trackers for network processing and gacha info retrieval, and
 * return-state fields that record where to go after dialogs, the login bonus or the information
 * screen. It also keeps references to the top and bottom bars, bottom buttons, dialogs, effects
 * and gray-screen overlay sprites. Start runs the base GameState setup first, then looks up the
 * scene's GameStateManager and creates a new OP_PSEffect.
 */
using UnityEngine;

public partial class GameStateAdvMenuParent : GameState
{
    /// <summary>
    /// Main state machine; it begins in LOAD_WAIT, so a new instance starts out waiting on loading.
    /// </summary>
    public StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);

    public GameStateAdvMenuParent.MODE mMode;

    public GameStateAdvMenuParent.OTHER_MODE mOtherMode;

    public GameStateAdvMenuParent.OTHER_RETURN_STATE mBeforeState;

    public GameStateAdvMenuParent.OTHER_RETURN_STATE mBeforeMailState;

    /// <summary>
    /// Defaults to LOAD_WAIT, the same as the main state machine, until another state is assigned.
    /// </summary>
    protected GameStateAdvMenuParent.STATE mNextState = GameStateAdvMenuParent.STATE.LOAD_WAIT;

    protected GameStateAdvMenuParent.STATE mDialogReturnState = GameStateAdvMenuParent.STATE.LOAD_WAIT;

    /// <summary>
    /// Starts as NONE, unlike the LOAD_WAIT defaults of mNextState and mDialogReturnState.
    /// </summary>
    private GameStateAdvMenuParent.STATE mBackToInformationState = GameStateAdvMenuParent.STATE.NONE;

    /// <summary>
    /// Static, so one value is shared by every instance and outlives any single one; it stays null
    /// until something assigns it.
    /// </summary>
    public static AdvStageData LastPlayStageData = null;

    /// <summary>
    /// Network status tracker that starts in NETWORK_WAIT, separate from the main state machine.
    /// </summary>
    private StatusManager<GameStateAdvMenuParent.NetworkState> mNetworkState = new StatusManager<GameStateAdvMenuParent.NetworkState>(GameStateAdvMenuParent.NetworkState.NETWORK_WAIT);

    private GameStateAdvMenuParent.NetworkProcessMode mNetworkMode;

    /// <summary>
    /// Starts true while the other flags here default to false.
    /// </summary>
    private bool mNetworkProcessComplete = true;

    private bool mGetGashaBannerComplete;

    /// <summary>
    /// Not initialized here, so it is null until assigned, unlike the two dictionaries created
    /// below.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, GameStateAdvMenuParent.GashaImageInfo> mGashaImageInfoDir;

    private bool mGetPGEventBanner;

    public string mGashaWebViewTitle;

    public string mGashaWebViewUrl;

    public string mHowToPlayWebViewTitle;

    public string mHowToPlayWebViewUrl;

    public string mSpBonusWebViewTitle;

    public string mSpBonusWebViewUrl;

    public bool mIsCreateWebView;

    private string mGuID;

    private int[] rewardList;

    /// <summary>
    /// Created at construction, so it is non-null and empty before any entry is added.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, bool> mNetworkConnectDone = new System.Collections.Generic.Dictionary<int, bool>();

    private string mResumeGuID;

    private System.Collections.Generic.Dictionary<int, bool> mNetworkResumeConnectDone = new System.Collections.Generic.Dictionary<int, bool>();

    public GameStateAdvMenuParent.GetGashaInfoState NextGashaInfoState;

    protected AdvSubGameState mSubGameState;

    protected AdvSubGameState mBeforeSubGameState;

    protected GameStateAdvMenuParent.STATE mReturnState;

    protected UISsSprite mDungeonButtonEffect;

    protected Attention mGasyaIconAttention;

    protected AdvStageData mSelectStageData;

    /// <summary>
    /// Defaults to WAIT, not LOAD_WAIT like the other return states.
    /// </summary>
    private GameStateAdvMenuParent.STATE mLoginBonusReturnState = GameStateAdvMenuParent.STATE.WAIT;

    protected UIPanel mGlobalMenuPanel;

    protected GameObject mAnchorTop;

    protected GameObject mAnchorBottom;

    protected UISsSprite mMedalCPEffect;

    protected UISsSprite mMedalCPAppealEffect;

    protected UISsSprite mGemCPEffect;

    protected UISsSprite mGemCPAppealEffect;

    protected GameObject mStatusParentGO;

    protected GameObject mStaminaBaseGO;

    protected UIButton mStaminaPlusButton;

    protected GameObject mGemBaseGO;

    protected UIButton mGemPlusButton;

    protected GameObject mChargeXPBaseGO;

    protected GameObject mBottomButtonsParentGO;

    protected GameObject mHomeButtonGO;

    protected UIButton mHomeButton;

    protected GameObject mTeamButtonGO;

    protected UIButton mTeamButton;

    protected GameObject mDungeonButtonGO;

    protected UIButton mDungeonButton;

    protected GameObject mGachaButtonGO;

    protected UIButton mGachaButton;

    protected GameObject mMailButtonGO;

    protected UIButton mMailButton;

    protected GameObject mSettingButtonGO;

    protected UIButton mSettingButton;

    protected GameObject mGashaLockGO;

    protected AdvMenuDialog mMenuDialog;

    protected WebViewDialog mWebViewDialog;

    protected NoticeDialog mNoticeDialog;

    protected WebViewMultiPageDialog mWebViewMultiPageDialog;

    protected EULADialog mASCTDialog;

    protected Attention mAdvMailAttention;

    private UISprite mDummySprite;

    /// <summary>
    /// Starts as Portrait.
    /// </summary>
    private ScreenOrientation mScreenOrientation = ScreenOrientation.Portrait;

    private GameObject mTopBarGO;

    private UISprite mTopBarRight;

    private UISprite mTopBarLeft;

    private GameObject mBottomBarGO;

    private UISprite mBottomBarRight;

    private UISprite mBottomBarLeft;

    public UISprite mModeTitleBase;

    public UILabel mModeTitle;

    public UIButton mDebugButton;

    /// <summary>
    /// Public, so Unity serializes it and an Inspector value replaces the default of 400.
    /// </summary>
    public int mModeTitleWidthPortrait = 400;

    private ConfirmDialog mConfirmDialog;

    private GameStateManager mGameState;

    /// <summary>
    /// Starts true.
    /// </summary>
    private bool nowButtonAction = true;

    /// <summary>
    /// Created at construction, so it starts empty rather than null.
    /// </summary>
    private System.Collections.Generic.List<UIButton> buttonList = new System.Collections.Generic.List<UIButton>();

    public int mBaseDepth;

    public bool mOwnReturn;

    private bool moving;

    public bool isHideWait;

    private bool hideMenu;

    public OP_PSEffect mOP_PSEffect;

    private SimpleSprite mGCBG;

    private SMDDebugDialog mDebugDialog;

    /// <summary>
    /// Gacha info tracker that starts in GASHAINFO_WAIT, independent of mState and mNetworkState.
    /// </summary>
    public StatusManager<GameStateAdvMenuParent.GetGashaInfoState> mGetGashaInfoState = new StatusManager<GameStateAdvMenuParent.GetGashaInfoState>(GameStateAdvMenuParent.GetGashaInfoState.GASHAINFO_WAIT);

    public int mGashaIndex;

    public short mEventId;

    private bool GetGashaInfoNow;

    /// <summary>
    /// Two distinct request objects are created up front, so the banner request and mGashaSWRequest
    /// never share an instance.
    /// </summary>
    public LinkBannerRequest mGashaLBRequest = new LinkBannerRequest();

    public LinkBannerRequest mGashaSWRequest = new LinkBannerRequest();

    private AdvWaveDataStageLoader mWaveDataStageLoader;

    private UIPanel mSubGrayScreenPanel;

    private UISprite mSubGrayScreen;

    private UISprite mSubWhiteScreen;

    protected bool mSubGrayOutFuncEnable;

    protected bool mSubGrayInFuncEnable;

    private float mSubGrayScreenAlpha;

    protected bool mDoResumeConnection;

    private int UpdateServerTimePhase;

    private bool isStartGetServerTime;

    private bool isGetServerTimeReserved;

    private LoginBonusScreen mLoginBonusScreen;

    /// <summary>
    /// Read-only access to mNextState; callers can read it but not set it.
    /// </summary>
    public STATE NextState
    {
        get
        {
            return this.mNextState;
        }
    }

    public GameObject StaminaBaseGO
    {
        get
        {
            return this.mStaminaBaseGO;
        }
    }

    /// <summary>
    /// base.Start runs before anything here. GameObject.Find only matches an active object with
    /// that exact name, so an active object named GameStateManager that carries a GameStateManager
    /// component must exist when Start runs.
    /// </summary>
    public override void Start()
    {
        base.Start();
        this.mGameState = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
        // Replaces whatever was in the public mOP_PSEffect field, including a value assigned
        // before Start ran.
        this.mOP_PSEffect = new OP_PSEffect();
    }
}

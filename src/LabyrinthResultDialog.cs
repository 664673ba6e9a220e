/*
 * Shows the labyrinth event's end-of-stage jewel result in one of three layouts (stage result,
 * course clear, all-stage clear) and animates the jewel totals into place. BuildResource loads the
 * atlases and sounds. BuildDialog lays out the widgets for mDisplayType. OnOpenFinished then
 * starts a state machine that Update advances one step per state change; each step starts a
 * coroutine whose completion callback picks the next state. The count-up steps share
 * mTotalAcquireJewel, mPrevTotalJewel and the gauge, so their order (course bonus, optional
 * double-up, first-clear reward) decides the numbers shown. On close, resources are released, a
 * RESULT breakdown goes out through ServerCram, and registered callbacks receive the total and
 * breakdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Callers call one Init overload before BuildDialog runs, because BuildDialog reads mDisplayType,
/// mAcquireJewel and mFixedAdditionalJewel. IsBusy keeps the OK and back actions inert until the
/// state machine reaches MAIN.
/// </summary>
public class LabyrinthResultDialog : DialogBase
{
    /// <summary>
    /// Steps of the presentation; Update runs a step's entry code only on the frame the state
    /// changes. A full RESULT run goes SHOW_BOX, COUNT_UP_JEWEL_1, POP_DOUBLE_UP_CHANCE_DIALOG,
    /// SHOW_DOUBLE_UP_CHANCE, COUNT_UP_JEWEL_2, OPEN_FIRST_CLEAR_BOX, COUNT_UP_JEWEL_3_0,
    /// SHOW_CLOSE_BUTTON, MAIN, with the offer and box steps left out when they don't apply. The
    /// clear layouts go SHOW_BOX, COUNT_UP_JEWEL_1, COUNT_UP_JEWEL_3_1 or _3_2, then SHOW_OK_BUTTON
    /// or straight to MAIN.
    /// </summary>
    private enum STATE
    {
        MAIN = 0,

        WAIT,

        SHOW_BOX,

        COUNT_UP_JEWEL_1,

        POP_DOUBLE_UP_CHANCE_DIALOG,

        SHOW_DOUBLE_UP_CHANCE,

        COUNT_UP_JEWEL_2,

        OPEN_FIRST_CLEAR_BOX,

        COUNT_UP_JEWEL_3_0,

        COUNT_UP_JEWEL_3_1,

        COUNT_UP_JEWEL_3_2,

        SHOW_CLOSE_BUTTON,

        SHOW_OK_BUTTON,
    }

    /// <summary>
    /// Callback slots. OnClosed fires from OnCloseFinished after the breakdown is filled.
    /// OnUpdatePossess fires when a non-immediate count-up starts, and again whenever the skip
    /// branch finishes a count-up, so a skipped step reports twice and an immediate one once.
    /// </summary>
    public enum SELECT_ITEM
    {
        OnClosed = 0,

        OnUpdatePossess,
    }

    /// <summary>
    /// The player's answer to the double-up offer. It stays NoOffer when the offer dialog never
    /// opens, and its integer value (0, 1, 2 in declaration order) is sent as doubleUpChanceSelect
    /// in OnCloseFinished.
    /// </summary>
    private enum DOUBLE_UP_CHANCE_STATE
    {
        NoOffer,

        Cancel,

        Consume,
    }

    /// <summary>
    /// Each member name doubles as the resource key: BuildResource builds
    /// ResourceInfo&lt;ResImage&gt;(type.ToString()), so renaming a member changes which atlas is
    /// requested.
    /// </summary>
    private enum LOAD_ATLAS
    {
        HUD,

        DIALOG_BASE,

        PUZZLE_CONTINUE_HUD_LABYRINTH,

        EVENTLABYRINTH_POINT,

        EVENTLABYRINTH_REWARD,
    }

    /// <summary>
    /// As with the atlases, member names are the sound keys: BuildResource loads them by name,
    /// PlaySe calls pass ToString() of a member, and the gauge receives SE_MAP_GET_RBKEY's name as
    /// its achieve sound.
    /// </summary>
    private enum LOAD_SOUND
    {
        SE_POINTEV_ADD_0,

        SE_GC_CAPSULEOPEN_NORMAL,

        SE_ORB_BREAK,

        SE_DIALY_COMPLETE_STAMP,

        SE_LABYRINTH_COURSE_CLEAR,

        SE_MAP_GET_RBKEY,
    }

    /// <summary>
    /// The integer value is formatted as two digits onto the title sprite prefix in BuildDialog, so
    /// reordering members changes the title shown. RESULT is the only layout with the double-up and
    /// first-clear rows and the server report.
    /// </summary>
    public enum DISPLAY_TYPE
    {
        RESULT,

        COURSE_CLEAR,

        STAGE_ALL_CLEAR,
    }

    /// <summary>
    /// Components of the jewel total handed to OnClosed listeners. Awake seeds every member with 0,
    /// and OnCloseFinished overwrites them only for RESULT.
    /// </summary>
    public enum CALLBACK_BREAKDOWN
    {
        IN_PUZZLE,

        COURSE_BONUS,

        DOUBLE_UP_CHANCE,

        FIRST_CLEAR,
    }

    /// <summary>
    /// Wraps one image or sound resource by key, with load, unload and completion checks. Only
    /// ResImage and ResSound are handled: for any other T, Load leaves Resource null. The finalizer
    /// and Dispose both route to UnLoad, at most once.
    /// </summary>
    public sealed class ResourceInfo<T> : IDisposable
        where T : ResourceInstance
    {
        /// <summary>
        /// Set only when Load finds the resource already DONE by the time it returns; UnLoad calls
        /// ResourceManager to release only while this is true.
        /// </summary>
        private bool mInit;

        private bool mForceNotUnload;

        /// <summary>
        /// Guards Dispose(bool) so the release runs once even if Dispose is called repeatedly.
        /// </summary>
        private bool mDisposed;

        public string Key
        {
            get;
            private set;
        }

        public T Resource
        {
            get;
            private set;
        }

        /// <summary>
        /// Non-null only for an image wrapper whose resource exists; for a sound wrapper it is
        /// always null.
        /// </summary>
        public JALTAROImage Image
        {
            get { return (Resource != null && typeof(T) == typeof(ResImage)) ? (Resource as ResImage).Image : null; }
        }

        /// <summary>
        /// Only stores the key; nothing is requested until Load.
        /// </summary>
        public ResourceInfo(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization; it
        /// releases through the same UnLoad path.
        /// </summary>
        ~ResourceInfo()
        {
            Dispose(false);
        }

        /// <summary>
        /// Replaces any current resource. If ResourceManager already holds the key as a registered
        /// image, it takes the synchronous LoadImage result and returns early. Otherwise it starts
        /// an async image or sound load, which may still be in progress when this returns, so
        /// callers poll IsDone as BuildResource does. not_unload is recorded only on a load that is
        /// already DONE.
        /// </summary>
        public void Load(bool not_unload = false)
        {
            // A reload first releases the previous resource under the same rules as an explicit
            // UnLoad.
            if (Resource != null)
            {
                UnLoad();
            }

            // Early path for a key that is already resident: the image is fetched directly and the
            // method returns without touching mInit, which UnLoad has just left false.
            if (ResourceManager.IsLoaded(Key))
            {
                if (typeof(T) == typeof(ResImage) && Res.ResImageDict.ContainsKey(Key))
                {
                    Resource = ResourceManager.LoadImage(Key) as T;
                }

                if (Resource != null)
                {
                    return;
                }
            }

            // Async request for the type; for a T that is neither image nor sound, Resource stays
            // null and IsDone never turns true.
            if (typeof(T) == typeof(ResImage))
            {
                Resource = ResourceManager.LoadImageAsync(Key, false) as T;
            }
            else if (typeof(T) == typeof(ResSound))
            {
                Resource = ResourceManager.LoadSoundAsync(Key) as T;
            }

            // mInit marks only a load that had finished by the time Load returns; a load still in
            // progress leaves it false.
            if (Resource != null && Resource.LoadState == ResourceInstance.LOADSTATE.DONE)
            {
                mInit = true;
                mForceNotUnload = not_unload;
            }
        }

        /// <summary>
        /// Drops the reference and releases through ResourceManager only when mInit is set;
        /// otherwise Resource is left as it is. In every case mInit ends false, so a second call
        /// releases nothing further.
        /// </summary>
        public void UnLoad()
        {
            if (mInit)
            {
                Resource = null;
                if (typeof(T) == typeof(ResImage))
                {
                    ResourceManager.UnloadImage(Key, false);
                }
                else if (typeof(T) == typeof(ResSound))
                {
                    ResourceManager.UnloadSound(Key);
                }
            }

            mInit = false;
        }

        /// <summary>
        /// BuildResource waits on this each frame, so a resource that never reaches DONE holds that
        /// coroutine indefinitely.
        /// </summary>
        public bool IsDone()
        {
            return Resource != null && Resource.LoadState == ResourceInstance.LOADSTATE.DONE;
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public void Dispose()
        {
            // Runs the shared release, then tells the runtime the finalizer has nothing left to
            // do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 破棄(継承先用).
        /// </summary>
        /// <param name="disposing">マネージ解放かどうか.</param>
        private void Dispose(bool disposing)
        {
            // Second and later calls return at once, so UnLoad runs once per instance through this
            // path.
            if (mDisposed)
            {
                // 解放済み.
                return;
            }

            if (disposing)
            {
            }

            // リソースの解放.
            UnLoad();

            mDisposed = true;
        }
    }

    /// <summary>
    /// In and out tangent for the first key of the possess-count curve in
    /// AnimationPossessJewelAsync (the in tangent is negated). It shapes how quickly the count
    /// leaves its start value.
    /// </summary>
    private const float TANGENT_UP = 1.5708f;

    /// <summary>
    /// Cache for the GameObject property below.
    /// </summary>
    private GameObject mGameObject;

    /// <summary>
    /// The player's saved data for the current event, filled in BuildDialog; CourseID and
    /// LabyrinthData are read from here.
    /// </summary>
    private PlayerEventData mPlayerEventData;

    /// <summary>
    /// Settings for the current event: the course list with bonus rates and double-up conditions,
    /// the reward list for the gauge, and the per-stage labyrinth settings.
    /// </summary>
    private SMEventPageData mEventPageData;

    // StatusManager Class
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);

    // 宝石加算前の合計宝石数
    private int mPrevTotalJewel = 0;

    // 固定の宝石増加量
    private int mFixedAdditionalJewel = -1;

    /// <summary>
    /// Row built hidden in BuildDialog for RESULT and revealed by AnimationJewelUpChanceAsync when
    /// the offer is consumed.
    /// </summary>
    private GameObject mJewelUpChanceRoot;

    /// <summary>
    /// Positioned by SetLayout whenever it is set; every use is null-checked.
    /// </summary>
    private Transform mJewelFrame;

    // 所持宝石数のラベル
    private UILabel mLabelPossessJewel;

    // 初回クリア報酬数
    private UISprite[] mSpriteFirstClear;

    /// <summary>
    /// Created with the sprite name "null" and rotated 45 degrees; AnimationFirstClearCountAsync
    /// swaps in the times sign when counting starts.
    /// </summary>
    private UISprite mSpriteFirstClearHeader;

    // 宝石獲得数
    private int mAcquireJewel = 0;

    // 獲得宝石の合計
    private int mTotalAcquireJewel = 0;

    // 宝石獲得数画像
    private NumberImageString mImageAcquireJewel;

    /// <summary>
    /// Stays RESULT until Init sets it.
    /// </summary>
    private LabyrinthResultDialog.DISPLAY_TYPE mDisplayType = LabyrinthResultDialog.DISPLAY_TYPE.RESULT;

    /// <summary>
    /// Whether the player holds a double-up chance. It is one of three ways to qualify for the
    /// offer and is reported as doubleUpChanceRemain, 1 or 0.
    /// </summary>
    private bool mHasJewelUpChance = false;

    // コンティニューした回数
    private int mContinueCount = 0;

    // 初回クリアフラグ
    private bool mIsFirstClear = false;

    // ボックスアニメ
    private PartsChangedSprite mBoxAnime;

    /// <summary>
    /// Placeholder in the dialog hierarchy whose position and active state LateUpdate copies onto
    /// mBoxAnime, because the animation lives under a separate camera.
    /// </summary>
    private Transform mBoxAnimeSyncDummy;

    /// <summary>
    /// Camera object made by CreateLoopSsSprite that owns the box animation. It also parents the
    /// double-up dialog and the gray screen, and OnCloseFinished destroys it.
    /// </summary>
    private GameObject mBoxAnimeDemoCamera;

    /// <summary>
    /// Created lazily by GetCallback with force_create; stays null until a listener is added or
    /// removed.
    /// </summary>
    private Dictionary<SELECT_ITEM, CallBackEvent> mCallback;

    /// <summary>
    /// Filled by BuildResource, then emptied and set to null by OnCloseFinished. Every widget
    /// lookup by LOAD_ATLAS key assumes BuildResource ran first; otherwise the Dictionary indexer
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<LOAD_ATLAS, ResourceInfo<ResImage>> mAtlas = new Dictionary<LOAD_ATLAS, ResourceInfo<ResImage>>(new LoadAtlasComparer());

    private Dictionary<LOAD_SOUND, ResourceInfo<ResSound>> mSound = new Dictionary<LOAD_SOUND, ResourceInfo<ResSound>>(new LoadSoundComparer());

    /// <summary>
    /// Reward gauge built from EventRewardList and started at mPrevTotalJewel; each count-up step
    /// animates it by that step's amount.
    /// </summary>
    private GaugeSprite mGauge;

    /// <summary>
    /// Full-screen transparent button that sets mIsSkip; active only while a count-up can be
    /// skipped.
    /// </summary>
    private GameObject mInputArea;

    /// <summary>
    /// Set by a tap on mInputArea. It is reset to false before each RESULT stage that should
    /// animate, and read by the count-up loop and by the first-clear steps.
    /// </summary>
    private bool mIsSkip;

    // 内訳
    private Dictionary<CALLBACK_BREAKDOWN, int> mBreakDownData = new Dictionary<CALLBACK_BREAKDOWN, int>(new BreakDownComparer());

    /// <summary>
    /// Supplied by Init; used to move the gray screen under the double-up dialog and to restore it
    /// afterwards.
    /// </summary>
    private GameState mGameState;

    /// <summary>
    /// Starts at NoOffer (value 0) and is changed only by the double-up dialog's close handler.
    /// </summary>
    private LabyrinthResultDialog.DOUBLE_UP_CHANCE_STATE mDoubleUpChanceState;

    /// <summary>
    /// Fetches gameObject on first read and keeps it; Unity's bool conversion refetches once the
    /// cached reference no longer tests as alive.
    /// </summary>
    public GameObject GameObject
    {
        get
        {
            if (!mGameObject)
            {
                mGameObject = gameObject;
            }
            return mGameObject;
        }
    }

    /// <summary>
    /// Fading copy of the total made by AnimationAcquireJewelAsync, held here so a skip can destroy
    /// it mid-fade.
    /// </summary>
    private GameObject mAcquireCopy;

    /// <summary>
    /// True while the base dialog is busy or the state machine is anywhere but MAIN, so OK and back
    /// presses are ignored until the last step has run.
    /// </summary>
    protected bool IsBusy
    {
        get { return GetBusy() || mState.GetStatus() != STATE.MAIN; }
    }

    /// <summary>
    /// Set true only when the player consumes the offer; OnCloseFinished uses it to compute the
    /// doubleUpChance share.
    /// </summary>
    public bool IsDoubleUpChance
    {
        get;
        private set;
    }

    /// <summary>
    /// RESULT-only OK button, built hidden and shown by SHOW_CLOSE_BUTTON; the clear layouts create
    /// their own in SHOW_OK_BUTTON.
    /// </summary>
    private UIButton mButtonOK;

    /// <summary>
    /// Seeds one zero entry per CALLBACK_BREAKDOWN, so the dictionary always holds all four keys.
    /// OnCloseFinished's indexer assignments then overwrite them, and InvokeCallback always passes
    /// four pairs.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        foreach (CALLBACK_BREAKDOWN val in Enum.GetValues(typeof(CALLBACK_BREAKDOWN)))
        {
            mBreakDownData.Add(val, 0);
        }
    }

    /// <summary>
    /// Runs a state's entry action only on a frame where mState reports a change. Each action
    /// either changes state directly or starts a coroutine whose callback changes it later;
    /// mState.Update() then runs after the switch.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (mState.IsChanged())
        {
            switch (mState.GetStatus())
            {
                case STATE.SHOW_BOX:
                    {
                        // The box step is a coroutine so it can wait a second on the box sound
                        // before moving to COUNT_UP_JEWEL_1.
                        StartCoroutine(AnimationBoxAsync());
                        break;
                    }
                case STATE.COUNT_UP_JEWEL_1:
                    {
                        // The clear layouts bypass all RESULT steps and go to the fixed-amount
                        // count-up. The skip area is hidden because the count-up loop honours skip
                        // only in RESULT.
                        switch (mDisplayType)
                        {
                            case DISPLAY_TYPE.COURSE_CLEAR:
                                {
                                    mInputArea.SetActive(false);
                                    mState.Change(STATE.COUNT_UP_JEWEL_3_1);
                                    break;
                                }
                            case DISPLAY_TYPE.STAGE_ALL_CLEAR:
                                {
                                    mInputArea.SetActive(false);
                                    mState.Change(STATE.COUNT_UP_JEWEL_3_2);
                                    break;
                                }
                            case DISPLAY_TYPE.RESULT:
                                {
                                    // With nothing earned and no first clear, there is nothing to
                                    // count. With nothing earned but a first clear, only the
                                    // reward chest opens.
                                    if (mAcquireJewel == 0 && !mIsFirstClear)
                                    {
                                        mState.Change(STATE.SHOW_CLOSE_BUTTON);
                                    }
                                    else if (mAcquireJewel == 0)
                                    {
                                        mState.Change(STATE.OPEN_FIRST_CLEAR_BOX);
                                    }
                                    else
                                    {
                                        // Clears any earlier tap so the course-bonus count
                                        // animates. GetMultipliedCourseBonus() with ratio 1 is the
                                        // earned jewels scaled by the course rate, and mul 1 adds
                                        // it unchanged.
                                        mIsSkip = false;
                                        mInputArea.SetActive(true);
                                        StartCoroutine(AnimationJewelCountUpAsync(GetMultipliedCourseBonus(), 1, false, delegate
                                        {
                                            short series;
                                            int world, stage;

                                            // The stage number is split into series, world and
                                            // stage to find this stage's labyrinth setting.
                                            Def.SplitEventStageNo(this.mGame.mCurrentStage.StageNumber, out series, out world, out stage);
                                            SMEventLabyrinthStageSetting stage_setting = this.mEventPageData.GetLabyrinthStageSetting(world, stage, series);

                                            mInputArea.SetActive(false);

                                            // The offer needs a known course and in-puzzle jewels
                                            // of at least that course's JewelUpChanceCondition.
                                            // This delegate runs after the count-up has advanced
                                            // mPrevTotalJewel, so IsNextRewardCharacter judges the
                                            // reward that follows the course bonus.
                                            if (mPlayerEventData != null
                                                && mEventPageData != null
                                                && mEventPageData.EventCourseList != null
                                                && mEventPageData.EventCourseList.ContainsKey(mPlayerEventData.CourseID)
                                                && mAcquireJewel >= mEventPageData.EventCourseList[mPlayerEventData.CourseID].JewelUpChanceCondition)
                                            {
                                                // Any one of these qualifies: a chance already held,
                                                // at least one continue, or a character as the next
                                                // reward.
                                                if (mHasJewelUpChance || mContinueCount >= 1 || IsNextRewardCharacter())
                                                {
                                                    mIsSkip = false;
                                                    mState.Change(STATE.POP_DOUBLE_UP_CHANCE_DIALOG);
                                                    return;
                                                }
                                            }

                                            // Without the offer, the flow takes the same branch as
                                            // the Cancel answer.
                                            if (mIsFirstClear)
                                            {
                                                mState.Change(STATE.OPEN_FIRST_CLEAR_BOX);
                                            }
                                            else
                                            {
                                                mState.Change(STATE.COUNT_UP_JEWEL_3_0);
                                            }
                                        }));
                                    }
                                    break;
                                }
                        }

                        break;
                    }
                case STATE.POP_DOUBLE_UP_CHANCE_DIALOG:
                    {
                        // Reparents the gray overlay to the demo camera at depth 10 when both
                        // exist; the close handler restores it.
                        if (mGameState != null && mBoxAnimeDemoCamera != null)
                        {
                            mGameState.SetParentGrayScreen(mBoxAnimeDemoCamera.transform, 10, true);
                        }

                        // ジュエルアップチャンス表示ダイアログ
                        JewelUpChanceDialog dialog = Util.CreateGameObject("DoubleUpChanceDialog", mBoxAnimeDemoCamera ? mBoxAnimeDemoCamera : this.GameObject.transform.parent.gameObject).AddComponent<JewelUpChanceDialog>();

                        // ダイアログのCLOSE時の挙動定義
                        dialog.SetClosedEvent(new UnityEngine.Events.UnityAction<JewelUpChanceDialog.SELECT_ITEM>[]
                        {
                            (i) =>
                            {
                                // Close時、新設したグレースケールコンテナを元に戻す
                                mGameState.RestoreGrayScreenParent();

                                // Consume leads to the reveal and the doubling. Cancel and any
                                // other result take the no-offer path: the first-clear chest, or
                                // straight to the first-clear count.
                                switch (i)
                                {
                                    case JewelUpChanceDialog.SELECT_ITEM.CONSUME:
                                        mDoubleUpChanceState = DOUBLE_UP_CHANCE_STATE.Consume;
                                        // IsDoubleUpChance feeds the doubleUpChance share reported
                                        // in OnCloseFinished.
                                        IsDoubleUpChance = true;
                                        mState.Change(STATE.SHOW_DOUBLE_UP_CHANCE);
                                        break;

                                    case JewelUpChanceDialog.SELECT_ITEM.CANCEL:
                                    default:
                                        mDoubleUpChanceState = DOUBLE_UP_CHANCE_STATE.Cancel;
                                        IsDoubleUpChance = false;
                                        if (mIsFirstClear)
                                        {
                                            mState.Change(STATE.OPEN_FIRST_CLEAR_BOX);
                                        }
                                        else
                                        {
                                            mState.Change(STATE.COUNT_UP_JEWEL_3_0);
                                        }
                                        break;
                                }

                                // 自分で自分のインスタンスを Destroy してしまう（終わったらもう使わなくなるから）
                                UnityEngine.Object.Destroy(dialog.gameObject);
                                dialog = null;
                            }
                        });

                        // ダイアログの初期化
                        dialog.Init(GetMultipliedCourseBonus());

                        break;
                    }
                case STATE.SHOW_DOUBLE_UP_CHANCE:
                    {
                        // Clears any tap from the earlier steps so the reveal, and the doubling
                        // count after it, animate; the skip area stays active through
                        // COUNT_UP_JEWEL_2.
                        mIsSkip = false;
                        mInputArea.SetActive(true);
                        StartCoroutine(AnimationJewelUpChanceAsync());
                        break;
                    }
                case STATE.COUNT_UP_JEWEL_2:
                    {
                        // Adds 0 and multiplies by 2, doubling what has been counted so far. With
                        // 120 counted, CeilToInt((120 + 0) * 2) - 120 adds 120 more.
                        StartCoroutine(AnimationJewelCountUpAsync(0, 2.0f, false, delegate
                        {
                            if (mIsFirstClear)
                            {
                                mState.Change(STATE.OPEN_FIRST_CLEAR_BOX);
                            }
                            else
                            {
                                mState.Change(STATE.COUNT_UP_JEWEL_3_0);
                            }
                        }));
                        break;
                    }
                case STATE.OPEN_FIRST_CLEAR_BOX:
                    {
                        // mIsSkip carries over from the previous count-up, so a tap there also
                        // makes the chest jump to its open loop at once.
                        StartCoroutine(AnimationFirstClearBoxAsync(mIsSkip));
                        break;
                    }
                case STATE.COUNT_UP_JEWEL_3_0:
                    {
                        // The stage setting is looked up again from the current stage number. The
                        // count-up adds the stage's ItemAmount with mul 1 and passes mIsSkip as
                        // is_immediate, so an earlier tap finishes it in the loop's first pass,
                        // before any frame is yielded.
                        int world, stage;
                        short series;
                        Def.SplitEventStageNo(mGame.mCurrentStage.StageNumber, out series, out world, out stage);
                        SMEventLabyrinthStageSetting stage_setting = mEventPageData.GetLabyrinthStageSetting(world, stage, series);
                        if (stage_setting != null && mIsFirstClear)
                        {
                            // The skip area is left off when already skipping, because the
                            // immediate path completes within this call.
                            if (!mIsSkip)
                            {
                                mInputArea.SetActive(true);
                            }
                            StartCoroutine(AnimationJewelCountUpAsync(stage_setting.ItemAmount, 1, mIsSkip, delegate
                            {
                                mState.Change(STATE.SHOW_CLOSE_BUTTON);
                            }));
                        }
                        else
                        {
                            mState.Change(STATE.SHOW_CLOSE_BUTTON);
                        }
                        break;
                    }
                case STATE.COUNT_UP_JEWEL_3_1:
                case STATE.COUNT_UP_JEWEL_3_2:
                {
                    // -1 means Init was given no fixed amount: there is nothing to count, and the
                    // dialog goes idle with no OK button, leaving the back key to close it.
                    if (mFixedAdditionalJewel == -1)
                    {
                        mState.Change(STATE.MAIN);
                    }
                    else
                    {
                        // The fixed amount runs four parallel animations (possess label, gauge,
                        // total and reward digits), then SHOW_OK_BUTTON adds the button.
                        StartCoroutine(this.AnimationJewelCountUpAsync(mFixedAdditionalJewel, 1, false, new UnityEngine.Events.UnityAction(() =>
                        {
                            mState.Change(STATE.SHOW_OK_BUTTON);
                        })));
                    }
                    break;
                }
                case STATE.SHOW_CLOSE_BUTTON:
                    {
                        // Close ボタンがタップできるように画面に常駐している InputArea 解除
                        mInputArea.SetActive(false);
                        if (mButtonOK != null)
                        {
                            NGUITools.SetActive(mButtonOK.gameObject, true);
                        }
                        // Reaching MAIN clears IsBusy, so the OK button and the back key now close
                        // the dialog.
                        mState.Change(STATE.MAIN);
                        break;
                    }
                case STATE.SHOW_OK_BUTTON:
                    {
                        mInputArea.SetActive(false);
                        // The clear layouts build their OK button only now, one depth above the
                        // base, so it appears once the count-up has ended.
                        string spriteKey = "LC_button_ok2";
                        UIButton button = Util.CreateJellyImageButton("OK Button", GameObject, mAtlas[LOAD_ATLAS.HUD].Image, Util.BUTTON_TYPE.NORMAL);
                        Util.SetImageButtonInfo(button, spriteKey, spriteKey, spriteKey, mBaseDepth + 1, new Vector3(0, -230.0f), Vector3.one);
                        Util.SetImageButtonMessage(button, this, "OnOkButton_Click", UIButtonMessage.Trigger.OnClick);
                        mState.Change(STATE.MAIN);
                        break;
                    }
            }
        }

        mState.Update();
    }

    /// <summary>
    /// 後処理.
    /// </summary>
    private void LateUpdate()
    {
        // Runs after all Update calls, so the box animation under the demo camera follows the
        // dummy's world position this frame. Its active state follows the dummy's
        // activeInHierarchy, so hiding any ancestor of the dummy hides the animation too.
        if (mBoxAnimeSyncDummy && mBoxAnime)
        {
            mBoxAnime.SetPosition(mBoxAnimeSyncDummy.position.x, mBoxAnimeSyncDummy.position.y);
            if (mBoxAnime.gameObject.activeSelf != mBoxAnimeSyncDummy.gameObject.activeInHierarchy)
            {
                mBoxAnime.gameObject.SetActive(mBoxAnimeSyncDummy.gameObject.activeInHierarchy);
            }
        }
    }

    /// <summary>
    /// Entry point for the variable-amount RESULT flow. It delegates with -1 as the fixed amount,
    /// which makes a clear-layout count-up stop at MAIN, then records the in-puzzle jewels,
    /// continue count and chance flag used by the offer check.
    /// </summary>
    public void Init(int acquire_jewel, int prev_total_jewel, int continue_count, bool has_jewel_up_chance, GameState game_state, DISPLAY_TYPE type)
    {
        // Must come first: the overload sets mFixedAdditionalJewel to -1 along with the shared
        // fields, and the lines below add the RESULT-only values.
        Init(-1, prev_total_jewel, game_state, type);

        mAcquireJewel = acquire_jewel;
        mContinueCount = continue_count;
        mHasJewelUpChance = has_jewel_up_chance;
    }

    /// <summary>
    /// Entry point for the clear layouts. fixed_acquire_jewel is counted up in
    /// COUNT_UP_JEWEL_3_1/3_2 and also sizes the reward digits and the total in BuildDialog;
    /// prev_total_jewel seeds the gauge.
    /// </summary>
    public void Init(int fixed_acquire_jewel, int prev_total_jewel, GameState game_state, DISPLAY_TYPE type)
    {
        mPrevTotalJewel = prev_total_jewel;
        mDisplayType = type;
        mFixedAdditionalJewel = fixed_acquire_jewel;
        mGameState = game_state;
    }

    /// <summary>
    /// Creates the widgets for mDisplayType from the atlases BuildResource loaded, keeping in
    /// fields the ones the animations update later. Only RESULT reads the stage setting and calls
    /// ClearStageProcess(series, stage_no, true), keeping its result as mIsFirstClear.
    /// </summary>
    public override void BuildDialog()
    {
        UISprite sprite = null;
        UILabel label = null;
        UIFont font = GameMain.LoadFont();
        UIGrid grid = null;
        NumberImageString image = null;
        GameObject go = null;

/*** UI DEFINITION AREA START ***/
        Vector3 gemFrameOffset = (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft
            || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
            ? mGemFramePositionOffsetL : mGemFramePositionOffsetP;

        mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, mGame.mPlayer.Data.CurrentEventID, out this.mPlayerEventData);

        this.mEventPageData = GameMain.GetEventPageData(mGame.mPlayer.Data.CurrentEventID);

        // Course rate in tenths: a CourseBonusRate of 15 is drawn as 1.5 below and divided by 10
        // in GetMultipliedCourseBonus. With no course (CourseID below 0), 10 is used, that is 1.0.
        int courseMagnification = (this.mPlayerEventData.CourseID >= 0) ? this.mEventPageData.EventCourseList[this.mPlayerEventData.CourseID].CourseBonusRate : 10;
        // Used only to size the total-jewel digits. RESULT recomputes it as the doubled bonus plus
        // the first-clear amount, and the clear layouts use their fixed amount.
        int multipliedCourseBonus = GetMultipliedCourseBonus(2.0f);

        SMEventLabyrinthStageSetting stage_setting = null;
        if (mDisplayType == DISPLAY_TYPE.RESULT)
        {
            int world, stage;
            short series;
            Def.SplitEventStageNo(mGame.mCurrentStage.StageNumber, out series, out world, out stage);
            stage_setting = mEventPageData.GetLabyrinthStageSetting(world, stage, series);

            int stage_no = Def.GetStageNo(world, stage);
            // mIsFirstClear decides whether the first-clear row shows a chest animation and a
            // count, or a static chest with the already-cleared mark.
            mIsFirstClear = mPlayerEventData.LabyrinthData.ClearStageProcess(series, stage_no, true);

            multipliedCourseBonus = GetMultipliedCourseBonus(2.0f, (stage_setting != null) ? stage_setting.ItemAmount : 0);
        }
        else if (mDisplayType == DISPLAY_TYPE.COURSE_CLEAR || mDisplayType == DISPLAY_TYPE.STAGE_ALL_CLEAR)
        {
            multipliedCourseBonus = mFixedAdditionalJewel;
        }

        InitDialogFrame(DIALOG_SIZE.LARGE);
        InitDialogTitle(string.Empty);

        // Offset of the two title ornaments from the centre; the all-clear layout spreads them
        // wider, 185 instead of 145.
        float offset_x = 0.0f;
        GameObject sprite_go = mTitleBoard.gameObject;
        switch (mDisplayType)
        {
            case DISPLAY_TYPE.COURSE_CLEAR:
            case DISPLAY_TYPE.RESULT:
                offset_x = 145;
                break;

            case DISPLAY_TYPE.STAGE_ALL_CLEAR:
                offset_x = 185;
                break;
        }

        // タイトルロゴの調整
        sprite = Util.CreateSprite("OrnamentL", sprite_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
        Util.SetSpriteInfo(sprite, "LC_result_jewel00", mBaseDepth + 1, new Vector3(-offset_x, 0), Vector3.one, false);

        sprite = Util.CreateSprite("OrnamentR", sprite_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
        Util.SetSpriteInfo(sprite, "LC_result_jewel01", mBaseDepth + 1, new Vector3(offset_x, 0), Vector3.one, false);

        sprite = Util.CreateSprite("TitleSprite", sprite_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
        UISprite titleObj1 = sprite;
        StringBuilder builder = new StringBuilder("LC_result_title");
        int disp = (int)mDisplayType;
        // The title sprite name is the prefix plus the DISPLAY_TYPE value in two digits; for
        // example, STAGE_ALL_CLEAR (2) gives LC_result_title02.
        Util.SetSpriteInfo(titleObj1, builder.Append(disp.ToString("00")).ToString(), mBaseDepth + 2, Vector3.zero, Vector3.one, false);
        sprite.SetLocalPositionY(-1);

        // The gauge is assembled from a sliced frame, a horizontally filled body with width limits
        // 22 and 262, an icon slot, a value label and a complete mark. It is then built over the
        // event reward list and set to mPrevTotalJewel.
        GaugeSprite.Config gaugeConfig = new GaugeSprite.Config();
        sprite = Util.CreateSprite("GaugeFrame", sprite_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
        Util.SetSpriteInfo(sprite, "event_instruction_panel01", mBaseDepth + 1, new Vector3(0, -79), Vector3.one, false);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(330, 63);
        sprite_go = sprite.gameObject;
        gaugeConfig.Frame = sprite;

        sprite = Util.CreateSprite("Body", sprite_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
        Util.SetSpriteInfo(sprite, "event_gauge02", mBaseDepth + 2, new Vector3(-160.0f, 2), Vector3.one, false, UIWidget.Pivot.Left);
        sprite.type = UIBasicSprite.Type.Filled;
        sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
        sprite.SetDimensions(262, 33);
        gaugeConfig.Body = sprite;

        gaugeConfig.Icon = Util.CreateGameObject("Item", sprite_go);
        gaugeConfig.Icon.transform.SetLocalPosition(133, 1);
        gaugeConfig.IconSize = new IntVector2(55, 55);
        gaugeConfig.IconDepth = mBaseDepth + 3;

        label = Util.CreateLabel("Label", sprite_go, font);
        Util.SetLabelInfo(label, "0", mBaseDepth + 4, new Vector3(-143, -17), 21, 200, 0, UIWidget.Pivot.Left);
        Util.SetLabelColor(label, Color.white);
        Util.SetLabeShrinkContent(label, 200, 21);
        label.effectStyle = UILabel.Effect.Outline8;
        label.effectDistance = new Vector2(2, 2);
        label.effectColor = Def.DEFAULT_MESSAGE_COLOR;
        gaugeConfig.Label = label;

        sprite = Util.CreateSprite("Complete", sprite_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
        Util.SetSpriteInfo(sprite, "oldevent_Complete", mBaseDepth + 5, new Vector3(-22.0f, 5.0f), Vector3.one, false);
        gaugeConfig.Complete = sprite;

        gaugeConfig.MaxHorizontalDimension = 262;
        gaugeConfig.MinHorizontalDimension = 22;
        gaugeConfig.LocalizeKey = "Labyrinth_CharacterIncentive_02";
        gaugeConfig.IsShowNonNextReward = true;
        gaugeConfig.AchieveSeKey = LOAD_SOUND.SE_MAP_GET_RBKEY.ToString();
        gaugeConfig.CompleteIconAtlas = mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image;
        gaugeConfig.CompleteIconKey = "event_instruction_ALLGET";

        mGauge = new GaugeSprite(gaugeConfig, mEventPageData.EventRewardList.ToArray());
        mGauge.SetValue(mPrevTotalJewel);

        // Only the clear layouts show a box at the top. Both swap animation parts so the same
        // animation shows different images, start hidden and paused, and replay from frame 50
        // whenever they finish.
        switch (mDisplayType)
        {
            case DISPLAY_TYPE.COURSE_CLEAR:
                sprite = Util.CreateSprite("ItemFrame", GameObject, mAtlas[LOAD_ATLAS.HUD].Image);
            Util.SetSpriteInfo(sprite, "instruction_panel12", mBaseDepth + 1, new Vector3(0, 107), Vector3.one, false);
                sprite.type = UIBasicSprite.Type.Sliced;
                sprite.SetDimensions(505, 105);

            // CreateLoopSsSprite also fills mBoxAnimeDemoCamera; the box stays hidden until
            // AnimationBoxAsync activates it and its sync dummy.
            mBoxAnime = CreateLoopSsSprite(
                GameStateEventLabyrinth.RewardItemGetAnimationFormat,
                true,
                sprite.gameObject,
                mBaseDepth + 2,
                out mBoxAnimeDemoCamera,
                new CHANGE_PART_INFO[]
                {
                    new CHANGE_PART_INFO{ partName = "change_B_TBox_getA", spriteName = "null", },
                    new CHANGE_PART_INFO{ partName = "change_B_TBox_getB", spriteName = "null", },
                    new CHANGE_PART_INFO{ partName = "change_B_jewel_mix", spriteName = "null" },
                    new CHANGE_PART_INFO{ partName = "change_B_jewel_add", spriteName = "null" },
                    new CHANGE_PART_INFO{ partName = "change_A_jewel_mix", spriteName = "dummy1" },
                    new CHANGE_PART_INFO{ partName = "change_A_jewel_add", spriteName = "dummy1" },
                });
            // Each time the animation ends it jumps to frame 50 and plays again, so after the
            // first run only the part from frame 50 on repeats.
            mBoxAnime._sprite.AnimationFinished = delegate(SsSprite _)
            {
                mBoxAnime._sprite.AnimFrame = 50.0f;
                mBoxAnime._sprite.Play();
            };

                mBoxAnime.SetLocalScale(0.65f, 0.65f, 1.0f);

            mBoxAnime.gameObject.SetActive(false);

            mBoxAnimeSyncDummy = Util.CreateGameObject("SyncDummy", sprite.gameObject).transform;
            mBoxAnimeSyncDummy.gameObject.SetActive(false);
            break;
            case DISPLAY_TYPE.STAGE_ALL_CLEAR:
                sprite = Util.CreateSprite("ItemFrame", GameObject, mAtlas[LOAD_ATLAS.HUD].Image);
                Util.SetSpriteInfo(sprite, "instruction_panel12", mBaseDepth + 1, new Vector3(0, 107), Vector3.one, false);
                sprite.type = UIBasicSprite.Type.Sliced;
                sprite.SetDimensions(505, 105);

                mBoxAnime = CreateLoopSsSprite(
                GameStateEventLabyrinth.RewardItemGetAnimationFormat,
                true,
                sprite.gameObject,
                mBaseDepth + 2,
                out mBoxAnimeDemoCamera,
                new CHANGE_PART_INFO[]
                {
                    new CHANGE_PART_INFO{ partName = "change_B_TBox_getA", spriteName = "adv_TBox2_getA", },
                    new CHANGE_PART_INFO{ partName = "change_B_TBox_getB", spriteName = "adv_TBox2_getB", },
                    new CHANGE_PART_INFO{ partName = "change_B_jewel_mix", spriteName = "icon_jewel" },
                    new CHANGE_PART_INFO{ partName = "change_B_jewel_add", spriteName = "icon_jewel" },
                    new CHANGE_PART_INFO{ partName = "change_A_jewel_mix", spriteName = "null" },
                    new CHANGE_PART_INFO{ partName = "change_A_jewel_add", spriteName = "null" },
                });
                mBoxAnime._sprite.AnimationFinished = delegate(SsSprite _)
                {
                    mBoxAnime._sprite.AnimFrame = 50.0f;
                    mBoxAnime._sprite.Play();
                };

                mBoxAnime.SetLocalScale(0.65f, 0.65f, 1.0f);

                mBoxAnime.gameObject.SetActive(false);

                mBoxAnimeSyncDummy = Util.CreateGameObject("SyncDummy", sprite.gameObject).transform;
                mBoxAnimeSyncDummy.gameObject.SetActive(false);
                // The all-clear dummy sits 5 units higher, and LateUpdate moves the animation
                // there.
                mBoxAnimeSyncDummy.SetLocalPosition(0, 5);
                break;
        }

        // RESULT uses a 378-high inner frame at y -12; the clear layouts use a 228-high frame
        // lowered to -72.
        int height = 378;
        float offset_y = -12.0f;

        switch (mDisplayType)
        {
            case DISPLAY_TYPE.COURSE_CLEAR:
            case DISPLAY_TYPE.STAGE_ALL_CLEAR:
                offset_y = -72.0f;
                height = 228;
                break;
        }

        // Frame
        sprite = Util.CreateSprite("InnerFrame", GameObject, mAtlas[LOAD_ATLAS.DIALOG_BASE].Image);
        Util.SetSpriteInfo(sprite, "instruction_panel2", mBaseDepth + 1, new Vector3(0, offset_y), Vector3.one, false);

        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(510, height);

        GameObject inner_frame = sprite.gameObject;

        switch(mDisplayType)
        {
            case DISPLAY_TYPE.RESULT:
            {
                sprite = Util.CreateSprite("Silhouette", inner_frame, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                Util.SetSpriteInfo(sprite, "result_silhouette", mBaseDepth + 2, new Vector3(111, -10), Vector3.one, false);
                sprite.SetDimensions(272, 344);

                // 獲得ジュエル数領域
                go = Util.CreateGameObject("Jewel", inner_frame);
                go.transform.SetLocalPosition(0, 140);
                go.transform.SetLocalScale(0.9f, 0.9f, 1.0f);
                {
                    label = Util.CreateLabel("Label", go, font);
                    Util.SetLabelInfo(label, Localization.Get("Labyrinth_Result_00"), mBaseDepth + 3, new Vector3(-245, 0), 31, 300, 0, UIWidget.Pivot.Left);
                    Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
                    Util.SetLabeShrinkContent(label, 300, 31);

                    // Digit count from log10: 0 gets 1 digit, 80 gives floor(1.90) + 1 = 2, and
                    // 100 gives 3.
                    int digit = (mAcquireJewel == 0) ? 1 : ((int)Mathf.Log10(mAcquireJewel) + 1);
                    image = Util.CreateGameObject("Num", go).AddComponent<NumberImageString>();
                    image.Init(digit, mAcquireJewel, mBaseDepth + 3, 1.0f, UIWidget.Pivot.Right, false, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image, false,
                        "result_num0",
                        "result_num1",
                        "result_num2",
                        "result_num3",
                        "result_num4",
                        "result_num5",
                        "result_num6",
                        "result_num7",
                        "result_num8",
                        "result_num9");
                    image.SetPitch(31);
                    image.SetLocalPosition(235, 4);
                }

                // The course-bonus row needs the player's event data; without it the row is
                // omitted.
                if (mPlayerEventData != null)
                {
                    // コースボーナス領域
                    go = Util.CreateGameObject("CourseBonus", inner_frame);
                    go.transform.SetLocalPosition(0, 100);
                    go.transform.SetLocalScale(0.9f, 0.9f, 1.0f);
                    {
                        label = Util.CreateLabel("Label", go, font);
                        Util.SetLabelInfo(label, Localization.Get("Labyrinth_Result_01"), mBaseDepth + 3, new Vector3(-245, 0), 31, 300, 0, UIWidget.Pivot.Left);
                        Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
                        Util.SetLabeShrinkContent(label, 300, 31);

                        // グリッドの設定
                        grid = Util.CreateGameObject("Num", go).AddComponent<UIGrid>();
                        grid.cellWidth = 21;
                        grid.pivot = UIWidget.Pivot.Right;
                        grid.SetLocalPosition(220, 3);
                        go = grid.gameObject;

                        // Builds the rate as image digits: with 15, work % 10 gives the tenths
                        // sprite result_num5 and work / 10 gives result_num1. Each sprite is moved
                        // to first sibling, so the final child order is Cross, Dummy, Integer,
                        // Dot, Decimal.
                        int work = courseMagnification;
                        // 1/10の位
                        sprite = Util.CreateSprite("Decimal", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                        Util.SetSpriteInfo(sprite, new StringBuilder("result_num").Append(work % 10).ToString(), mBaseDepth + 6, Vector3.zero, Vector3.one, false);
                        sprite.transform.SetAsFirstSibling();
                        sprite = Util.CreateSprite("Dot", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                        Util.SetSpriteInfo(sprite, "result_num_period", mBaseDepth + 5, Vector3.zero, Vector3.one, false);
                        sprite.transform.SetAsFirstSibling();
                        work /= 10;

                        // 1の位
                        sprite = Util.CreateSprite("Integer", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                        Util.SetSpriteInfo(sprite, new StringBuilder("result_num").Append(work).ToString(), mBaseDepth + 4, Vector3.zero, Vector3.one, false);
                        sprite.transform.SetAsFirstSibling();

                        // ダミー
                        Util.CreateGameObject("Dummy", go).transform.SetAsFirstSibling();

                        // 掛け算マーク
                        sprite = Util.CreateSprite("Cross", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                        Util.SetSpriteInfo(sprite, "result_num_times", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
                        sprite.transform.SetAsFirstSibling();
                    }
                }

                // ジュエルアップチャンス
                mJewelUpChanceRoot = Util.CreateGameObject("JewelUpChance", inner_frame);
                // Hidden until AnimationJewelUpChanceAsync scales it from 2 down to this 0.9 and
                // fades it in. Its children are added in display order, unlike the course-bonus
                // grid.
                mJewelUpChanceRoot.transform.SetLocalPosition(0, 27);
                mJewelUpChanceRoot.transform.SetLocalScale(0.9f, 0.9f, 1.0f);
                NGUITools.SetActive(mJewelUpChanceRoot, false);
                {
                    sprite = Util.CreateSprite("Image", mJewelUpChanceRoot, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                    Util.SetSpriteInfo(sprite, "LC_result_chance", mBaseDepth + 3, new Vector3(-128, 0), Vector3.one, false);

                    // グリッドの設定
                    grid = Util.CreateGameObject("Num", mJewelUpChanceRoot).AddComponent<UIGrid>();
                    grid.cellWidth = 25;
                    grid.pivot = UIWidget.Pivot.Right;
                    grid.SetLocalPosition(220, -2);
                    go = grid.gameObject;

                    // 掛け算マーク
                    sprite = Util.CreateSprite("Cross", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                    Util.SetSpriteInfo(sprite, "result_jewelup_num_times", mBaseDepth + 3, Vector3.zero, Vector3.one, false);

                    // ダミー
                    Util.CreateGameObject("Dummy", go);

                    // 整数
                    sprite = Util.CreateSprite("Integer", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                    Util.SetSpriteInfo(sprite, "result_jewelup_num2", mBaseDepth + 4, Vector3.zero, Vector3.one, false);

                    // 小数点
                    sprite = Util.CreateSprite("Dot", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                    Util.SetSpriteInfo(sprite, "result_jewelup_num_period", mBaseDepth + 5, Vector3.zero, Vector3.one, false);

                    // 小数
                    sprite = Util.CreateSprite("Decimal", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                    Util.SetSpriteInfo(sprite, "result_jewelup_num0", mBaseDepth + 6, Vector3.zero, Vector3.one, false);
                }

                // 初回クリア報酬領域
                go = Util.CreateGameObject("FirstClearReward", inner_frame);
                go.transform.SetLocalPosition(0, -53);
                go.transform.SetLocalScale(0.9f, 0.9f, 1.0f);
                {
                    label = Util.CreateLabel("Text", go, font);
                    Util.SetLabelInfo(label, Localization.Get("Labyrinth_Get_Treasure_Title"), mBaseDepth + 3, new Vector3(-188, 0), 31, 260, 0, UIWidget.Pivot.Left);
                    Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
                    Util.SetLabeShrinkContent(label, 260, 31);
                    label.spacingX = -1;

                    // 初回クリアアニメ
                    if (mIsFirstClear)
                    {
                        // The stage's box kind picks the chest sprites for the animation. The
                        // animation is parked at frame 5 until AnimationFirstClearBoxAsync plays
                        // it, and its sync dummy marks the chest slot.
                        if (stage_setting != null)
                        {
                            short boxKind = stage_setting.BoxKind;

                            mBoxAnime = CreateLoopSsSprite(
                                GameStateEventLabyrinth.RewardItemGetAnimationFormat,
                                true,
                                go,
                                mBaseDepth + 5,
                                out mBoxAnimeDemoCamera,
                                new CHANGE_PART_INFO[]
                                {
                                    new CHANGE_PART_INFO{ partName = "change_B_TBox_getA", spriteName = string.Format("adv_TBox{0}_getA", boxKind) },
                                    new CHANGE_PART_INFO{ partName = "change_B_TBox_getB", spriteName = string.Format("adv_TBox{0}_getB", boxKind) },
                                    new CHANGE_PART_INFO{ partName = "change_B_jewel_mix", spriteName = "icon_jewel" },
                                    new CHANGE_PART_INFO{ partName = "change_B_jewel_add", spriteName = "icon_jewel" },
                                    new CHANGE_PART_INFO{ partName = "change_A_jewel_mix", spriteName = "null" },
                                    new CHANGE_PART_INFO{ partName = "change_A_jewel_add", spriteName = "null" },
                                });
                            mBoxAnime._sprite.AnimFrame = 5.0f;

                            mBoxAnime.SetLocalScale(0.45f, 0.45f, 1.0f);

                            mBoxAnime.SetLocalPosition(-205.0f, -110.0f);

                            mBoxAnimeSyncDummy = Util.CreateGameObject("SyncDummy", go).transform;
                            mBoxAnimeSyncDummy.SetLocalPosition(-225, 10);
                        }

                        // グリッドの設定
                        grid = Util.CreateGameObject("Num", go).AddComponent<UIGrid>();
                        grid.cellWidth = 31;
                        grid.pivot = UIWidget.Pivot.Right;
                        grid.SetLocalPosition(220, -3);
                        go = grid.gameObject;

                        if (stage_setting != null)
                        {
                            int work = stage_setting.ItemAmount;

                            // One sprite per digit of ItemAmount, named "null" until counting
                            // fills them. Each is moved to first sibling, so Num0 ends last, and
                            // AnimationFirstClearCountAsync writes the ones digit into index 0.
                            int amount = (work == 0) ? 1 : ((int)Mathf.Log10(work) + 1);
                            mSpriteFirstClear = new UISprite[amount];
                            for (int i = 0; i < amount; ++i)
                            {
                                mSpriteFirstClear[i] = Util.CreateSprite("Num" + i, go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                                Util.SetSpriteInfo(mSpriteFirstClear[i], "null", mBaseDepth + 6, Vector3.zero, Vector3.one, false);
                                mSpriteFirstClear[i].transform.SetAsFirstSibling();
                            }

                            // 掛け算マーク
                            mSpriteFirstClearHeader = Util.CreateSprite("Cross", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                            Util.SetSpriteInfo(mSpriteFirstClearHeader, "null", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
                            mSpriteFirstClearHeader.SetLocalEulerAnglesZ(45);
                            mSpriteFirstClearHeader.transform.SetAsFirstSibling();
                        }
                    }
                    else
                    {
                        // A stage already cleared shows a static chest sprite of the same box kind
                        // and the already-cleared mark instead of a count.
                        if (stage_setting != null)
                        {
                            short boxKind = stage_setting.BoxKind;

                                // BOX
                                sprite = Util.CreateSprite("Box", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_REWARD].Image);
                                Util.SetSpriteInfo(sprite, string.Format("adv_TBox{0}_getB", boxKind), mBaseDepth + 5, new Vector3(-225.0f, 8), Vector3.one, false);
                            }

                            // 取得済み
                            sprite = Util.CreateSprite("Already", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                            Util.SetSpriteInfo(sprite, "LC_result_clear00", mBaseDepth + 3, new Vector3(180, -3), Vector3.one, false);
                    }
                }

                // セパレーター
                sprite = Util.CreateSprite("Separator", GameObject, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                Util.SetSpriteInfo(sprite, "result_line00", mBaseDepth + 3, new Vector3(0, -100), Vector3.one, false);

                // 獲得ジュエル合計
                go = Util.CreateGameObject("TotalAcquire", inner_frame);
                go.transform.SetLocalPosition(0, -140);
                {
                    label = Util.CreateLabel("Label", go, font);
                    Util.SetLabelInfo(label, Localization.Get("Labyrinth_Result_02"), mBaseDepth + 3, new Vector3(-225, 0), 35, 300, 0, UIWidget.Pivot.Left);
                    Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
                    Util.SetLabeShrinkContent(label, 215, 35);

                    // The total is centred, so each digit beyond the first moves it half a pitch
                    // left: 3 digits give x = 192 - 41 * 0.5 * 2 = 151.
                    float pitch = 41.0f;
                    int digit = (multipliedCourseBonus == 0) ? 1 : ((int)Mathf.Log10(multipliedCourseBonus) + 1);
                    mImageAcquireJewel = Util.CreateGameObject("Num", go).AddComponent<NumberImageString>();
                    // Starts at 0; AnimationAcquireJewelAsync counts it up from mTotalAcquireJewel
                    // in each step.
                    mImageAcquireJewel.Init(digit, 0, mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image, false,
                        "result_total_num0",
                        "result_total_num1",
                        "result_total_num2",
                        "result_total_num3",
                        "result_total_num4",
                        "result_total_num5",
                        "result_total_num6",
                        "result_total_num7",
                        "result_total_num8",
                        "result_total_num9");
                    mImageAcquireJewel.SetPitch(pitch);
                    mImageAcquireJewel.SetLocalPosition(192 - (pitch * 0.5f * (digit - 1)), 8);
                }

                // OK ボタン
                string spriteKey = "LC_button_ok2";
                // Built hidden; SHOW_CLOSE_BUTTON activates it at the end, and OnOkButton_Click
                // ignores taps while IsBusy.
                mButtonOK = Util.CreateJellyImageButton("Button", GameObject, mAtlas[LOAD_ATLAS.HUD].Image, Util.BUTTON_TYPE.NORMAL);
                Util.SetImageButtonInfo(mButtonOK, spriteKey, spriteKey, spriteKey, mBaseDepth + 2, new Vector3(0.0f, -240.0f), Vector3.one);
                Util.AddImageButtonMessage(mButtonOK, this, "OnOkButton_Click", UIButtonMessage.Trigger.OnClick);
                NGUITools.SetActive(mButtonOK.gameObject, false);
                break;
            }
            case DISPLAY_TYPE.COURSE_CLEAR:
            case DISPLAY_TYPE.STAGE_ALL_CLEAR:
            {
                // Both clear layouts share one label whose text key depends on the type and is
                // formatted with CourseID + 1, a 1-based course number.
                string logKey = null;
                switch (mDisplayType)
                {
                    case DISPLAY_TYPE.COURSE_CLEAR:
                    {
                        logKey = "Labyrinth_Course_Clear_Title";
                        break;
                    }
                    case DISPLAY_TYPE.STAGE_ALL_CLEAR:
                    {
                        logKey = "Labyrinth_AllCrear_Desc";
                        break;
                    }
                }

                // 初回クリア報酬領域
                go = Util.CreateGameObject("ClearReward", inner_frame);
                go.transform.SetLocalPosition(0, 58);
                {
                    label = Util.CreateLabel("Text", go, font);
                    Util.SetLabelInfo(label, string.Format(Localization.Get(logKey), mPlayerEventData.CourseID + 1), mBaseDepth + 3, new Vector3(-225, 0), 31, 260, 0, UIWidget.Pivot.Left);
                    Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
                    Util.SetLabeShrinkContent(label, 300, 31);
                    label.spacingX = -1;

                    // グリッドの設定
                    grid = Util.CreateGameObject("Num", go).AddComponent<UIGrid>();
                    grid.cellWidth = 31;
                    grid.pivot = UIWidget.Pivot.Right;
                    grid.SetLocalPosition(210, -3);
                    go = grid.gameObject;

                    // With -1 (no fixed amount), no digit sprites or header are made, and
                    // AnimationFirstClearCountAsync's null checks leave them alone.
                    if (mFixedAdditionalJewel != -1)
                    {
                        int work = mFixedAdditionalJewel;

                        int amount = (work == 0) ? 1 : ((int)Mathf.Log10(work) + 1);
                        mSpriteFirstClear = new UISprite[amount];
                        for (int i = 0; i < amount; ++i)
                        {
                            mSpriteFirstClear[i] = Util.CreateSprite("Num" + i, go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                            Util.SetSpriteInfo(mSpriteFirstClear[i], "null", mBaseDepth + 6, Vector3.zero, Vector3.one, false);
                            mSpriteFirstClear[i].transform.SetAsFirstSibling();
                        }

                        // 掛け算マーク
                        mSpriteFirstClearHeader = Util.CreateSprite("Cross", go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                        Util.SetSpriteInfo(mSpriteFirstClearHeader, "null", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
                        mSpriteFirstClearHeader.SetLocalEulerAnglesZ(45);
                        mSpriteFirstClearHeader.transform.SetAsFirstSibling();
                    }
                }

                // セパレーター
                sprite = Util.CreateSprite("Separator", GameObject, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image);
                Util.SetSpriteInfo(sprite, "result_line00", mBaseDepth + 3, new Vector3(0, -78), Vector3.one, false);

                // 獲得ジュエル合計
                go = Util.CreateGameObject("TotalAcquire", inner_frame);
                go.transform.SetLocalPosition(0, -59);
                {
                    label = Util.CreateLabel("Label", go, font);
                    Util.SetLabelInfo(label, Localization.Get("Labyrinth_Result_02"), mBaseDepth + 3, new Vector3(-225, 0), 35, 300, 0, UIWidget.Pivot.Left);
                    Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
                    Util.SetLabeShrinkContent(label, 215, 35);

                    // Same sizing as the RESULT total: the digit count of the fixed amount,
                    // shifted left half a pitch per extra digit.
                    float pitch = 41.0f;
                    int digit = (multipliedCourseBonus == 0) ? 1 : ((int)Mathf.Log10(multipliedCourseBonus) + 1);
                    mImageAcquireJewel = Util.CreateGameObject("Num", go).AddComponent<NumberImageString>();
                    mImageAcquireJewel.Init(digit, 0, mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image, false,
                        "result_total_num0",
                        "result_total_num1",
                        "result_total_num2",
                        "result_total_num3",
                        "result_total_num4",
                        "result_total_num5",
                        "result_total_num6",
                        "result_total_num7",
                        "result_total_num8",
                        "result_total_num9");
                    mImageAcquireJewel.SetPitch(pitch);
                    mImageAcquireJewel.SetLocalPosition(192 - (pitch * 0.5f * (digit - 1)), 8);
                }

                break;
            }
        }
/*** UI DEFINITION AREA END ***/

        // Skip
        mInputArea = Util.CreateImageButton("SkipArea", GameObject, mAtlas[LOAD_ATLAS.HUD].Image).gameObject;
        // Full-screen skip catcher: a transparent sprite, white for every button colour so taps
        // show no tint, depth 100 above the base, sized 1136 square with a matching collider, and
        // inactive until a count-up enables it.
        var inputUIButton = mInputArea.GetComponent<UIButton>();
        {
            Util.SetImageButtonMessage(inputUIButton, this, "OnSkipArea_Clicked", UIButtonMessage.Trigger.OnClick);
            inputUIButton.hover = inputUIButton.pressed = inputUIButton.disabledColor = Color.white;
        }
        sprite = mInputArea.GetComponent<UISprite>();
        Util.SetImageButtonInfo(inputUIButton, "null", "null", "null", mBaseDepth + 100, Vector3.zero, Vector3.one);
        sprite.SetDimensions(1136, 1136);
        sprite.ResizeCollider();
        mInputArea.SetActive(false);

        // オリエンテーション 反映
        SetLayout(Util.ScreenOrientation);
    }

    /// <summary>
    /// Places mJewelFrame relative to the dialog frame's size. Portrait uses a fixed x of 194;
    /// landscape uses half the frame width plus 95. Both sit near the bottom edge and add the
    /// orientation's offset.
    /// </summary>
    private void SetLayout(ScreenOrientation o)
    {
        switch (o)
        {
            // 背面配置オブジェクト位置補正
            case ScreenOrientation.Portrait:
            case ScreenOrientation.PortraitUpsideDown:
                if (mJewelFrame)
                {
                    mJewelFrame.SetLocalPosition((194) + mGemFramePositionOffsetP.x, -(mDialogFrame.localSize.y / 2) + (-30) + mGemFramePositionOffsetP.y);
                }
                break;
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
                if (mJewelFrame)
                {
                    mJewelFrame.SetLocalPosition((mDialogFrame.localSize.x / 2) + 95 + mGemFramePositionOffsetL.x, -(mDialogFrame.localSize.y / 2) + (50) + mGemFramePositionOffsetL.y);
                }
                break;
        }
    }

    /// <summary>
    /// Re-skins an SsSprite animation. For each non-root part whose name matches an entry, the UVs
    /// are replaced with the named sprite's rectangle in the reward atlas, and the part's quad is
    /// rebuilt from that sprite's pixel size. A null array returns at once; duplicate part names in
    /// change_parts throw from Dictionary.Add.
    /// </summary>
    private void ChangeAnime(PartsChangedSprite sprite, params CHANGE_PART_INFO[] change_parts)
    {
        if (change_parts == null)
        {
            return;
        }

        // Parts are matched by the string hash code of their names.
        Dictionary<int, CHANGE_PART_INFO> infos = new Dictionary<int, CHANGE_PART_INFO>();
        for (int i = 0; i < change_parts.Length; ++i)
        {
            infos.Add(change_parts[i].partName.GetHashCode(), change_parts[i]);
        }

        SsPartRes[] parts = sprite._sprite.PartResList;
        for (int i = 0; i < parts.Length; ++i)
        {
            if (parts[i].IsRoot)
            {
                continue;
            }

            CHANGE_PART_INFO info;
            if (!infos.TryGetValue(parts[i].Name.GetHashCode(), out info))
            {
                continue;
            }

            // UV書き換え
            Vector2 uv = mAtlas[LOAD_ATLAS.EVENTLABYRINTH_REWARD].Image.GetOffset(info.spriteName);
            Vector2 size;
            size = mAtlas[LOAD_ATLAS.EVENTLABYRINTH_REWARD].Image.GetSize(info.spriteName);
            float u0 = uv.x;
            float v1 = uv.y;
            float u1 = uv.x + size.x;
            float v0 = uv.y + size.y;
            parts[i].UVs = new Vector2[]{
                new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u1, v1), new Vector2(u0, v1),
            };

            // 貼り付け座標補正
            float top;
            Vector4 padding = mAtlas[LOAD_ATLAS.EVENTLABYRINTH_REWARD].Image.GetPixelPadding(info.spriteName);
            size = mAtlas[LOAD_ATLAS.EVENTLABYRINTH_REWARD].Image.GetPixelSize(info.spriteName);
            // The pivot is the entry's centerOffset when enabled, otherwise the part's own origin.
            // A part whose picture area is 1 by 1 pixel takes the sprite's centre instead.
            if (info.enableOffset)
            {
                uv = info.centerOffset;
            }
            else
            {
                uv = new Vector2(parts[i].OriginX, parts[i].OriginY);
                int x = parts[i].PicArea.Right - parts[i].PicArea.Left;
                int y = parts[i].PicArea.Bottom - parts[i].PicArea.Top;
                if (x == 1 && y == 1)
                {
                    uv.x = size.x * 0.5f;
                    uv.y = size.y * 0.5f;
                }
            }
            // Padding x and y shift the pivot, and x+z and y+w trim the size; the quad then spans
            // from -pivot to size - pivot. A 100x80 sprite with no padding and pivot (50,40) spans
            // x from -50 to 50 and y from 40 to -40.
            uv.x += padding.x;
            uv.y += padding.y;
            size.x -= (padding.x + padding.z);
            size.y -= (padding.y + padding.w);
            u0 = -uv.x;
            u1 = size.x - uv.x;
            v0 = uv.y;
            v1 = -(size.y - uv.y);
            top = 0.0f;
            parts[i].OrgVertices = new Vector3[]{
                new Vector3(u0, v0, top), new Vector3(u1, v0, top), new Vector3(u1, v1, top), new Vector3(u0, v1, top),
            };
        }

        Debug.LogError("Change Parts");
    }

    // 宝石獲得アニメーション 生成関数
    private PartsChangedSprite CreateLoopSsSprite(string key, bool is_start_pause, GameObject parent, int depth, out GameObject demo_camera, params CHANGE_PART_INFO[] change_parts)
    {
        // デモ用カメラ準備
        demo_camera = Instantiate(GameMain.GetOriginalPrefabGOs(Res.PREFAB.DEMO_CAMERA)) as GameObject;
        // The animation gets its own camera under the same parent as the main camera, drawn at
        // depth 1 so it renders after lower-depth cameras. The caller owns the returned camera
        // object and must destroy it, as OnCloseFinished does.
        demo_camera.transform.parent = mGame.mCamera.transform.parent;
        demo_camera.transform.SetLocalPosition(Vector3.zero);
        demo_camera.transform.SetLocalScale(Vector3.one);
        var camera = demo_camera.GetComponent<Camera>();
        camera.depth = 1.0f;

        // The sprite uses the reward atlas and the LABYRINTHREWARD_ITEMGET animation with the
        // given part swaps. It plays once per run and is kept when it ends, so AnimationFinished
        // handlers can restart it.
        PartsChangedSprite sprite = Util.CreateGameObject("Animation", camera.gameObject).AddComponent<PartsChangedSprite>();
        sprite.Atlas = mAtlas[LOAD_ATLAS.EVENTLABYRINTH_REWARD].Image;
        sprite.ChangeAnime("LABYRINTHREWARD_ITEMGET", change_parts, true);
        sprite.mPlayCount = 1;
        sprite._sprite.DestroyAtEnd = false;
        sprite._sprite.Play();
        // A paused start shows the first pose until someone calls Play; RESULT sets frame 5 first.
        if (is_start_pause)
        {
            sprite._sprite.PlayAtStart = false;
            sprite._sprite.Pause();
        }

        return sprite;
    }

    /// <summary>
    /// Combines mAcquireJewel with the course rate in tenths (rate 15 gives 1.5), the ratio and an
    /// additive amount through Util.CalcBonusToInt. Ratio 2.0 is used for the doubled value and
    /// additional for the first-clear amount. The rate is read from the event data again on every
    /// call.
    /// </summary>
    private int GetMultipliedCourseBonus(float ratio = 1, int additional = 0)
    {
        int courseMagnification = (this.mPlayerEventData.CourseID >= 0) ? this.mEventPageData.EventCourseList[this.mPlayerEventData.CourseID].CourseBonusRate : 10;

        return Util.CalcBonusToInt(mAcquireJewel, courseMagnification / 10f, ratio, additional);
    }

    // 現段階の獲得宝石数がどの報酬マスの間にあるか比率で返す
    private float GetTargetAchieveRatio(int target)
    {
        if (mEventPageData == null || mEventPageData.EventRewardList == null)
        {
            return 1.0f;
        }

        // higher is the first reward key above the course-multiplied jewels and lower the last key
        // at or below it, in the keys' enumeration order; each is 0 when none match. With keys
        // 100, 200, 300 and a bonus of 150, higher is 200 and lower 100, so target 150 gives (150
        // - 100) / (200 - 100) = 0.5.
        int higher = mEventPageData.EventRewardList.Keys.FirstOrDefault(n => GetMultipliedCourseBonus() < n);
        int lower = mEventPageData.EventRewardList.Keys.LastOrDefault(n => GetMultipliedCourseBonus() >= n);
        return (float)(target - lower) / (float)(higher - lower);
    }

    // 獲得宝石数の次の報酬がキャラであるか判定する
    private bool IsNextRewardCharacter()
    {
        if (mEventPageData == null || mEventPageData.EventRewardList == null)
        {
            return false;
        }

        // The next reward is the first key above mPrevTotalJewel; when none is found the default 0
        // is looked up, and the ContainsKey check decides.
        int nextRewardId = mEventPageData.EventRewardList.Keys.FirstOrDefault(n => this.mPrevTotalJewel < n);
        if (!mEventPageData.EventRewardList.ContainsKey(nextRewardId))
        {
            return false;
        }
        SMEventRewardSetting rewardSetting = mEventPageData.EventRewardList[nextRewardId];
        if (rewardSetting == null)
        {
            return false;
        }

        // GC-item rewards count when their adv reward entry has Category 24; other rewards count
        // when the accessory is of type PARTNER.
        if (rewardSetting.IsGCItem != 0)
        {
            AdvRewardListData advData = SingletonMonoBehaviour<GameMain>.Instance.mAdvRewardListDict[rewardSetting.RewardID];
            if (advData != null && advData.Category == 24)
            {
                return true;
            }
        }
        else
        {
            AccessoryData accessoryData = SingletonMonoBehaviour<GameMain>.Instance.GetAccessoryData(rewardSetting.RewardID);
            if (accessoryData != null && accessoryData.AccessoryType == AccessoryData.ACCESSORY_TYPE.PARTNER)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads every LOAD_ATLAS and LOAD_SOUND entry by member name, replacing any existing entry,
    /// then yields one frame at a time until every image and then every sound reports DONE. The
    /// final change to WAIT leaves the state machine waiting for OnOpenFinished.
    /// </summary>
    public override IEnumerator BuildResource()
    {
        // OnCloseFinished sets both maps to null, so a rebuild recreates them here, without the
        // enum comparers the field initialisers use.
        if (mAtlas == null)
        {
            mAtlas = new Dictionary<LOAD_ATLAS, ResourceInfo<ResImage>>();
        }

        foreach (LOAD_ATLAS type in Enum.GetValues(typeof(LOAD_ATLAS)))
        {
            // An existing entry is released and removed before its replacement is added; adding
            // without the removal would throw on the duplicate key.
            if (mAtlas.ContainsKey(type) && mAtlas[type] != null)
            {
                mAtlas[type].UnLoad();
                mAtlas.Remove(type);
            }

            ResourceInfo<ResImage> image = new ResourceInfo<ResImage>(type.ToString());
            mAtlas.Add(type, image);
            image.Load();
        }

        if (mSound == null)
        {
            mSound = new Dictionary<LOAD_SOUND, ResourceInfo<ResSound>>();
        }

        foreach (LOAD_SOUND type in Enum.GetValues(typeof(LOAD_SOUND)))
        {
            if (mSound.ContainsKey(type) && mSound[type] != null)
            {
                mSound[type].UnLoad();
                mSound.Remove(type);
            }

            ResourceInfo<ResSound> sound = new ResourceInfo<ResSound>(type.ToString());
            mSound.Add(type, sound);
            sound.Load();
        }

        // All images are waited on before any sound is checked, though all loads were already
        // requested above.
        foreach (ResourceInfo<ResImage> image in mAtlas.Values)
        {
            while (!image.IsDone())
            {
                yield return null;
            }
        }

        foreach (ResourceInfo<ResSound> sound in mSound.Values)
        {
            while (!sound.IsDone())
            {
                yield return null;
            }
        }

        // StateManager for UI
        mState.Change(STATE.WAIT);
        yield break;
    }

    /// <summary>
    /// Only the clear layouts have a box at this point. The first time, it activates the box and
    /// its dummy, plays it with the layout's sound and waits one second before counting. RESULT
    /// moves on at once; its chest opens later in OPEN_FIRST_CLEAR_BOX.
    /// </summary>
    private IEnumerator AnimationBoxAsync()
    {
        if (mDisplayType == DISPLAY_TYPE.COURSE_CLEAR || mDisplayType == DISPLAY_TYPE.STAGE_ALL_CLEAR)
        {
            if (!mBoxAnime.gameObject.activeSelf)
            {
                mBoxAnime.gameObject.SetActive(true);
                mBoxAnimeSyncDummy.gameObject.SetActive(true);
                mBoxAnime._sprite.Play();
                switch (mDisplayType)
                {
                    case DISPLAY_TYPE.STAGE_ALL_CLEAR:
                        mGame.PlaySe(LOAD_SOUND.SE_GC_CAPSULEOPEN_NORMAL.ToString(), -1);
                        break;
                    case DISPLAY_TYPE.COURSE_CLEAR:
                        mGame.PlaySe(LOAD_SOUND.SE_LABYRINTH_COURSE_CLEAR.ToString(), -1);
                            break;
                    }
                yield return new WaitForSeconds(1);
            }
        }

        mState.Change(STATE.COUNT_UP_JEWEL_1);
    }

    /// <summary>
    /// Shared count-up step. It works out how many jewels this step adds and starts up to four
    /// parallel animations, each of which sets a bit in finished. It waits until all bits are set
    /// or a RESULT skip occurs, then advances mPrevTotalJewel and mTotalAcquireJewel and calls
    /// on_finish. The totals move only after the animations, so every animation starts from the old
    /// values.
    /// </summary>
    private IEnumerator AnimationJewelCountUpAsync(int add_value, float mul_value, bool is_immediate, UnityEngine.Events.UnityAction on_finish = null)
    {
        // 完了を待つ演出の数
        int wait_count = 3;
        // The fourth bit belongs to the reward digits, animated in RESULT only during
        // COUNT_UP_JEWEL_3_0 and always in the clear layouts. This count must match the condition
        // that starts that animation below, or the loop waits on a bit nothing sets.
        if (mDisplayType == DISPLAY_TYPE.RESULT)
        {
            if (mState.GetStatus() == STATE.COUNT_UP_JEWEL_3_0)
            {
                ++wait_count;
            }
        }
        else if (mDisplayType == DISPLAY_TYPE.COURSE_CLEAR || mDisplayType == DISPLAY_TYPE.STAGE_ALL_CLEAR)
        {
            ++wait_count;
        }
        BitArray finished = new BitArray(wait_count);

        // RESULT's doubling step holds the total for an extra 0.25 s after its count.
        float VALUE_MOVE_TIME = (mDisplayType == DISPLAY_TYPE.RESULT && mState.GetStatus() == STATE.COUNT_UP_JEWEL_2) ? 0.25f : 0.0f;

        List<Coroutine> coroutine_list = new List<Coroutine>();

        // This step's amount relative to what was already counted: ceil((counted + add) * mul) -
        // counted. Course bonus with counted 0, add 120, mul 1 gives 120; doubling with counted
        // 120, add 0, mul 2 gives 120; a first-clear of 30 after 240 gives 30.
        int tmp_add = Mathf.CeilToInt((mTotalAcquireJewel + add_value) * mul_value) - mTotalAcquireJewel;
        // Gauge end value, taken now so a skip can jump straight to it.
        int gage_value = this.mGauge.Value + tmp_add;
        // An immediate run starts nothing here; the loop below finishes it on its first pass.
        if (is_immediate)
        {
            // no action
        }
        else
        {
            // 獲得音再生
            this.mGame.PlaySe(LOAD_SOUND.SE_DIALY_COMPLETE_STAMP.ToString(), -1);

            // Bit 0 is the possess label, bit 1 the gauge, bit 2 the total display and bit 3 the
            // reward digits.
            coroutine_list.Add(this.StartCoroutine(this.AnimationPossessJewelAsync(tmp_add, false, delegate { finished.Set(0, true); })));

            if (mGauge != null)
            {
                mGauge.Animation(tmp_add, 1.0f, delegate { finished.Set(1, true); });
            }
            else
            {
                finished.Set(1, true);
            }

            coroutine_list.Add(this.StartCoroutine(this.AnimationAcquireJewelAsync(tmp_add, false, VALUE_MOVE_TIME, delegate { finished.Set(2, true); })));

            if (mDisplayType == DISPLAY_TYPE.RESULT)
            {
                if (mState.GetStatus() == STATE.COUNT_UP_JEWEL_3_0)
                {
                    coroutine_list.Add(this.StartCoroutine(this.AnimationFirstClearCountAsync(tmp_add, false, delegate { finished.Set(3, true); })));
                }
            }
            else if (mDisplayType == DISPLAY_TYPE.COURSE_CLEAR || mDisplayType == DISPLAY_TYPE.STAGE_ALL_CLEAR)
            {
                coroutine_list.Add(this.StartCoroutine(this.AnimationFirstClearCountAsync(tmp_add, false, delegate { finished.Set(3, true); })));
            }

            // Listeners see mTotalAcquireJewel before this step's addition, because it advances
            // only after the loop.
            this.InvokeCallback(SELECT_ITEM.OnUpdatePossess);
        }

        // Ends when every bit is set; a RESULT skip or an immediate run instead breaks out after
        // restarting the parts in skip mode.
        while (true)
        {
            int i = 0;
            for (; i < finished.Length; ++i)
            {
                if (!finished[i])
                {
                    break;
                }
            }

            if (i == finished.Length)
            {
                break;
            }

            // Skip is honoured only in RESULT; in the clear layouts the animations always play to
            // the end.
            if (mDisplayType == DISPLAY_TYPE.RESULT && (this.mIsSkip || is_immediate))
            {
                // Running animations are stopped and replaced by skip versions that write final
                // values at once. The gauge is set directly to the value taken before the
                // animations, and the loop breaks without waiting on the finished bits.
                foreach (Coroutine coroutine in coroutine_list)
                {
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                    }
                }

                if (mGauge != null)
                {
                    mGauge.StopAnimation();
                }

                coroutine_list.Add(this.StartCoroutine(this.AnimationPossessJewelAsync(tmp_add, true, delegate { finished.Set(0, true); })));

                if (mGauge != null)
                {
                    mGauge.SetValue(gage_value);
                }

                coroutine_list.Add(this.StartCoroutine(this.AnimationAcquireJewelAsync(tmp_add, true, VALUE_MOVE_TIME, delegate { finished.Set(2, true); })));

                if (mDisplayType == DISPLAY_TYPE.RESULT)
                {
                    if (mState.GetStatus() == STATE.COUNT_UP_JEWEL_3_0)
                    {
                        coroutine_list.Add(this.StartCoroutine(this.AnimationFirstClearCountAsync(tmp_add, true, delegate { finished.Set(3, true); })));
                    }
                }
                else if (mDisplayType == DISPLAY_TYPE.COURSE_CLEAR || mDisplayType == DISPLAY_TYPE.STAGE_ALL_CLEAR)
                {
                    coroutine_list.Add(this.StartCoroutine(this.AnimationFirstClearCountAsync(tmp_add, true, delegate { finished.Set(3, true); })));
                }

                this.InvokeCallback(SELECT_ITEM.OnUpdatePossess);

                // スキップ時は拡大中のラベルのスケールを 1 に戻す
                if (mLabelPossessJewel)
                {
                    mLabelPossessJewel.SetLocalScale(1, 1, 1);
                }

                // スキップ時はカウントアップ演出用の複製ナンバー削除
                if (mAcquireCopy)
                {
                    Destroy(mAcquireCopy);
                }
                mAcquireCopy = null;

                break;
            }

            yield return null;
        }

        // mPrevTotalJewel is the running possess count and mTotalAcquireJewel the running total
        // for this dialog; the next step's tmp_add and curves start from these.
        mPrevTotalJewel += tmp_add;
        mTotalAcquireJewel += tmp_add;

        if (on_finish != null)
        {
            on_finish(); // 次へ遷移
        }
    }

    // 初回クリア報酬数のカウントアップ表示
    private IEnumerator AnimationFirstClearCountAsync(int add, bool is_skip, UnityEngine.Events.UnityAction on_finish = null)
    {
        // Turns the header into the times sign before counting starts; it was created with the
        // sprite name "null".
        if (mSpriteFirstClearHeader != null)
        {
            Util.SetSpriteImageName(mSpriteFirstClearHeader, "result_num_times", Vector3.one);
        }

        // Skip writes the digits of add from the ones place upward, starting at index 0: 30 sets
        // index 0 to result_num0 and index 1 to result_num3. A value of 0 writes nothing, and
        // digits beyond the array length are dropped.
        if (is_skip)
        {
            if (mSpriteFirstClear != null)
            {
                int value = add;
                int idx = 0;
                while (value > 0)
                {
                    if (idx >= 0 && idx < mSpriteFirstClear.Length)
                    {
                        Util.SetSpriteImageName(
                            mSpriteFirstClear[idx],
                            new StringBuilder("result_num").Append(value % 10).ToString(),
                            Vector3.one);
                    }

                    value /= 10;

                    ++idx;
                }
            }
        }
        else
        {
            // Counts linearly from 0 to add over one second, truncating: with add 30, 0.5 s shows
            // 15. The clamp below makes the last pass evaluate exactly at 1.0, so the final frame
            // shows add itself.
            AnimationCurve animNum = AnimationCurve.Linear(0, 0, 1, add);

            float time = 0.0f;
            while (time <= 1.0f)
            {
                int idx = 0;
                int value = (int)animNum.Evaluate(time);
                if (mSpriteFirstClear != null)
                {
                    while (value > 0)
                    {
                        if (idx >= 0 && idx < mSpriteFirstClear.Length)
                        {
                            Util.SetSpriteImageName(
                                mSpriteFirstClear[idx],
                                new StringBuilder("result_num").Append(value % 10).ToString(),
                                Vector3.one);
                        }

                        value /= 10;

                        ++idx;
                    }
                }

                yield return null;

                // When a frame steps past the end, time is pinned to the end so one last pass runs
                // at the exact end value; the following step moves it beyond and ends the loop.
                float tmp = time;
                time += Time.deltaTime;
                if (tmp < 1.0f && time > 1.0f)
                {
                    time = 1.0f;
                }
            }
        }

        if (on_finish != null)
        {
            on_finish();
        }
    }

    // 獲得宝石合計のカウントアップ演出
    private IEnumerator AnimationAcquireJewelAsync(int add, bool is_skip, float after_math = 0, UnityEngine.Events.UnityAction on_finish = null)
    {
        // Counts the total display from mTotalAcquireJewel to that plus add over one second,
        // rounding up, then overlays a copy of the final number that grows from scale 1 to 2 and
        // fades out over 0.5 s. With is_skip both times are 0: the final value is set on the first
        // pass, one frame is yielded, and no copy is made.
        if (mImageAcquireJewel != null)
        {
            float NUM_ANIMATION_TIME = is_skip ? 0.0f : 1.0f;
            float FADE_ANIMATION_TIME = is_skip ? 0.0f : 0.5f;

            AnimationCurve animNum = AnimationCurve.Linear(0, mTotalAcquireJewel, NUM_ANIMATION_TIME, mTotalAcquireJewel + add);

            int value = 0;
            float time = 0.0f;
            while (time <= NUM_ANIMATION_TIME)
            {
                value = Mathf.CeilToInt(animNum.Evaluate(time));

                mImageAcquireJewel.SetNum(value);

                yield return null;

                float tmp = time;
                time += Time.deltaTime;
                if (tmp < NUM_ANIMATION_TIME && time > NUM_ANIMATION_TIME)
                {
                    time = NUM_ANIMATION_TIME;
                }
            }

            if (is_skip == false)
            {
                float pitch = 41.0f;
                // The copy is sized to the final value's digit count; 240 gives floor(2.38) + 1 =
                // 3 digits.
                int digit = (value == 0) ? 1 : ((int)Mathf.Log10(value) + 1);
                NumberImageString image = Util.CreateGameObject("Num", mImageAcquireJewel.gameObject).AddComponent<NumberImageString>();
                image.Init(digit, value, mBaseDepth + 7, 1.0f, UIWidget.Pivot.Center, false, mAtlas[LOAD_ATLAS.EVENTLABYRINTH_POINT].Image, false,
                    "result_total_num0",
                    "result_total_num1",
                    "result_total_num2",
                    "result_total_num3",
                    "result_total_num4",
                    "result_total_num5",
                    "result_total_num6",
                    "result_total_num7",
                    "result_total_num8",
                    "result_total_num9");
                image.SetPitch(pitch);

                var numSprites = image.GetComponentsInChildren<UISprite>(true);

                // Stored so the skip branch in AnimationJewelCountUpAsync can destroy it if the
                // fade is cut short.
                mAcquireCopy = image.gameObject;

                AnimationCurve animScale = AnimationCurve.Linear(0.0f, 1.0f, FADE_ANIMATION_TIME, 2.0f);
                AnimationCurve animAlpha = AnimationCurve.Linear(0.0f, 1.0f, FADE_ANIMATION_TIME, 0.0f);

                time = 0.0f;
                while (time <= FADE_ANIMATION_TIME)
                {
                    image.SetLocalScale(animScale.Evaluate(time));

                    float alpha = animAlpha.Evaluate(time);
                    if (numSprites != null)
                    {
                        foreach (UISprite sprite in numSprites)
                        {
                            if (sprite != null)
                            {
                                sprite.color = new Color(sprite.color.r,
                                                         sprite.color.g,
                                                         sprite.color.b,
                                                         alpha);
                            }
                        }
                    }

                    yield return null;

                    float tmp = time;
                    time += Time.deltaTime;
                    if (tmp < FADE_ANIMATION_TIME && time > FADE_ANIMATION_TIME)
                    {
                        time = FADE_ANIMATION_TIME;
                    }
                }
                Destroy(image.gameObject);
            }
        }

        // after_math adds a hold before on_finish; it is 0.25 s in the doubling step and is
        // ignored when skipping.
        if (after_math > 0 && !is_skip)
        {
            yield return new WaitForSeconds(after_math);
        }

        if (on_finish != null)
        {
            on_finish(); // 次へ遷移
        }
    }

    // 所持宝石数のカウントアップ演出
    private IEnumerator AnimationPossessJewelAsync(int add, bool is_skip, UnityEngine.Events.UnityAction on_finish = null)
    {
        // Counts the possess label over 1.5 s along a curve whose first key uses TANGENT_UP,
        // pulsing its scale, then plays a sound and holds 0.5 s; skip sets only the final text.
        // Every path checks mLabelPossessJewel first, so without the label the step just calls
        // on_finish.
        const float VW_TIME = 1.5f;
        const float STAY_TIME = 0.5f;

        if (is_skip)
        {
            if (mLabelPossessJewel != null)
            {
                // The "#" format prints nothing for 0, so a total of 0 leaves the label empty.
                Util.SetLabelText(mLabelPossessJewel, (mPrevTotalJewel + add).ToString("#"));
            }
        }
        else
        {
            if (mLabelPossessJewel)
            {
                AnimationCurve animNum = new AnimationCurve(
                    new Keyframe(0.0f, mPrevTotalJewel, -TANGENT_UP, TANGENT_UP),
                    new Keyframe(VW_TIME, mPrevTotalJewel + add, 0.0f, 0.0f)
                    );
                // Two keys, scale 1.0 at 0 and 1.125 at 0.25 s (VW_TIME / 6), with PingPong wrap
                // on both ends, so the label swings between 1 and 1.125 every 0.25 s for the whole
                // count.
                AnimationCurve animScale = new AnimationCurve();
                for (int i = 0; i < 2; ++i)
                {
                    animScale.AddKey(i * (VW_TIME / 6), 1.0f + ((i % 2) * 0.125f));
                }
                animScale.postWrapMode = animScale.preWrapMode = WrapMode.PingPong;

                float time = 0.0f;
                while (time <= VW_TIME)
                {
                    int value = (int)animNum.Evaluate(time);
                    Util.SetLabelText(mLabelPossessJewel, value.ToString("#"));
                    mLabelPossessJewel.SetLocalScale(animScale.Evaluate(time));
                    yield return null;

                    float tmp = time;
                    time += Time.deltaTime;
                    if (tmp < VW_TIME && time > VW_TIME)
                    {
                        time = VW_TIME;
                    }
                }

                // The sound and hold come after the count reaches its end, and bit 0 is set only
                // after the hold.
                mGame.PlaySe(LOAD_SOUND.SE_POINTEV_ADD_0.ToString(), -1);

                yield return new WaitForSeconds(STAY_TIME);
            }
        }

        if (on_finish != null)
        {
            on_finish(); // 次へ遷移
        }
    }

    // ジュエルアップチャンスの表示演出
    private IEnumerator AnimationJewelUpChanceAsync()
    {
        // Reveals the chance row: scale from 2 to 0.9 and alpha from 0 to 1 over 0.25 s, then a
        // sound and a 0.5 s hold. The state moves to COUNT_UP_JEWEL_2 whether or not the row
        // exists.
        if (mJewelUpChanceRoot)
        {
            AnimationCurve animScale = AnimationCurve.Linear(0.0f, 2.0f, 0.25f, 0.9f);
            AnimationCurve animAlpha = AnimationCurve.Linear(0.0f, 0.0f, 0.25f, 1.0f);

            NGUITools.SetActive(mJewelUpChanceRoot, true);

            UISprite[] sprites = mJewelUpChanceRoot.GetComponentsInChildren<UISprite>(true);
            float time = 0.0f;
            while (time <= 0.25f)
            {
                mJewelUpChanceRoot.transform.SetLocalScale(animScale.Evaluate(time));

                float alpha = animAlpha.Evaluate(time);
                if (sprites != null)
                {
                    foreach (UISprite sprite in sprites)
                    {
                        if (sprite != null)
                        {
                            sprite.color = new Color(sprite.color.r,
                                                     sprite.color.g,
                                                     sprite.color.b,
                                                     alpha);
                        }
                    }
                }

                yield return null;

                float tmp = time;
                time += Time.deltaTime;
                if (tmp < 0.25f && time > 0.25f)
                {
                    time = 0.25f;
                }
            }

            mGame.PlaySe(LOAD_SOUND.SE_ORB_BREAK.ToString(), -1);

            yield return new WaitForSeconds(0.5f);
        }

        mState.Change(STATE.COUNT_UP_JEWEL_2);
    }

    /// <summary>
    /// Plays the chest animation, which was built paused at frame 5, and sets it to restart from
    /// frame 50 whenever it finishes. Skip jumps straight to frame 50 and drops the 0.5 s wait. The
    /// next state is COUNT_UP_JEWEL_3_0 in every case, even without a chest.
    /// </summary>
    private IEnumerator AnimationFirstClearBoxAsync(bool is_skip)
    {
        if (mBoxAnime != null)
        {
            if (is_skip)
            {
                mBoxAnime._sprite.AnimFrame = 50.0f;
            }
            mBoxAnime._sprite.AnimationFinished = delegate(SsSprite _)
            {
                mBoxAnime._sprite.AnimFrame = 50.0f;
                mBoxAnime._sprite.Play();
            };
            mBoxAnime._sprite.Play();

            mGame.PlaySe(LOAD_SOUND.SE_GC_CAPSULEOPEN_NORMAL.ToString(), -1);

            float time = 0.5f;
            while (!is_skip && (time -= Time.deltaTime) > 0.0f)
            {
                yield return null;
            }
        }

        mState.Change(STATE.COUNT_UP_JEWEL_3_0);
    }

    // ******************** CALLBACK ********************

    private void OnCencelButton_Click(GameObject go)
    {
        // Reached from the back key in RESULT; like OK, it closes only once the state machine is
        // idle.
        if (IsBusy)
        {
            return;
        }
        mGame.PlaySe("SE_NEGATIVE", -1);
        Close();
    }

    /// <summary>
    /// Bound by name through button messages; ignored while IsBusy, then closes with the positive
    /// sound.
    /// </summary>
    private void OnOkButton_Click(GameObject go)
    {
        if (IsBusy)
        {
            return;
        }
        mGame.PlaySe("SE_POSITIVE", -1);
        Close();
    }

    /// <summary>
    /// Starts the presentation once the opening transition has finished; nothing counts before
    /// this.
    /// </summary>
    public override void OnOpenFinished()
    {
        mState.Change(STATE.SHOW_BOX);
    }

    /// <summary>
    /// Releases the resources, disposes the gauge and destroys the demo camera. For RESULT it then
    /// reports the jewel breakdown to the server and stores it for OnClosed listeners, which are
    /// invoked last so they see the filled breakdown.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (mAtlas != null)
        {
            foreach (var value in mAtlas.Values)
            {
                value.UnLoad();
            }

            mAtlas.Clear();
        }

        if (mSound != null)
        {
            foreach (var sound in mSound.Values)
            {
                sound.UnLoad();
            }

            mSound.Clear();
        }

        if (mGauge != null)
        {
            mGauge.Dispose();
        }

        if (mBoxAnimeDemoCamera)
        {
            GameMain.SafeDestroy(mBoxAnimeDemoCamera);
        }
        mBoxAnimeDemoCamera = null;

        // Nulling the maps makes a later BuildResource create fresh ones.
        mAtlas = null;
        mSound = null;
        mGauge = null;

        if (mDisplayType == LabyrinthResultDialog.DISPLAY_TYPE.RESULT)
        {
            // The RESULT breakdown: inPuzzle is the earned jewels, courseBonus the multiplied
            // bonus minus them, doubleUpChance the doubled bonus minus both when the offer was
            // consumed, and firstClear the stage's ItemAmount on a first clear. If the bonus is
            // 120 for 80 earned and the doubled call gives 240, the parts are 80, 40 and 120,
            // totalling 240 plus firstClear.
            PlayerStageData playerStageData = null;
            int eventID = this.mGame.mCurrentStage.EventID;
            short series = 0;
            int world, stage;
            Def.SplitEventStageNo(mGame.mCurrentStage.StageNumber, out series, out world, out stage);
            SMEventLabyrinthStageSetting stageSetting = this.mEventPageData.GetLabyrinthStageSetting(world, stage, series);
            this.mGame.mPlayer.GetStageChallengeData(this.mGame.mCurrentStage.Series, eventID, series, Def.GetStageNo(world, stage), out playerStageData);
            int puzzleStageNo = Def.GetStageNo((int)series, world, stage);
            int stageId = Def.GetStageNoForServer(this.mGame.mCurrentStage.EventID, puzzleStageNo);
            int eventId = this.mGame.mCurrentStage.EventID;
            int inPuzzle = mAcquireJewel; // 攻略中獲得宝石
            int courseBonus = (GetMultipliedCourseBonus() - mAcquireJewel); // コースボーナス分
            int doubleUpChance = (IsDoubleUpChance) ? GetMultipliedCourseBonus(2.0f) - (courseBonus + inPuzzle) : 0;
            int firstClear = (mIsFirstClear && stageSetting != null) ? stageSetting.ItemAmount : 0;
            int totalNum = inPuzzle + courseBonus + doubleUpChance + firstClear;
            int doubleUpChanceRemain = mHasJewelUpChance ? 1 : 0;
            int doubleUpChanceSelect = (int)mDoubleUpChanceState;
            // Defaults to 3 and is replaced by the GemAmount of the segment's bonus shop item when
            // one exists.
            int jewelMagnification = 3;
            int doubleUpChanceHave = this.mGame.mServerCramVariableData.Labyrinth.ContainsKey(eventId) ? this.mGame.mServerCramVariableData.Labyrinth[eventId].DoubleUpChanceCount : 0;
            int jewelPossession = 0;
            int segmentItemId = this.mGame.SegmentProfile.LabyrinthBonusItemID;
            if (this.mGame.mShopItemData.ContainsKey(segmentItemId))
            {
                jewelMagnification = this.mGame.mShopItemData[segmentItemId].GemAmount;
            }
            // The stored labyrinth jewel amount plus this result's total; left at 0 without
            // labyrinth data.
            if (mPlayerEventData != null && mPlayerEventData.LabyrinthData != null)
            {
                jewelPossession = mPlayerEventData.LabyrinthData.JewelAmount + totalNum;
            }

            ServerCram.EventLabyrinthResult(stageId, eventId, totalNum, inPuzzle, courseBonus, doubleUpChance, firstClear, jewelPossession, doubleUpChanceRemain, doubleUpChanceSelect, jewelMagnification, 2.0f, doubleUpChanceHave);

            // The breakdown changes only here, so callbacks for the clear layouts receive the
            // zeros seeded in Awake.
            mBreakDownData[CALLBACK_BREAKDOWN.IN_PUZZLE] = inPuzzle;

            mBreakDownData[CALLBACK_BREAKDOWN.COURSE_BONUS] = courseBonus;

            mBreakDownData[CALLBACK_BREAKDOWN.DOUBLE_UP_CHANCE] = doubleUpChance;

            mBreakDownData[CALLBACK_BREAKDOWN.FIRST_CLEAR] = firstClear;
        }

        // コールバック処理実行
        InvokeCallback(LabyrinthResultDialog.SELECT_ITEM.OnClosed);
    }

    /// <summary>
    /// The clear layouts close with the positive sound and RESULT with the negative one; both go
    /// through the IsBusy check.
    /// </summary>
    public override void OnBackKeyPress()
    {
        switch (mDisplayType)
        {
            case LabyrinthResultDialog.DISPLAY_TYPE.COURSE_CLEAR:
            case LabyrinthResultDialog.DISPLAY_TYPE.STAGE_ALL_CLEAR:
                {
                    OnOkButton_Click(null);
                    break;
                }
            default:
                {
                    OnCencelButton_Click(null);
                    break;
                }
        }
    }

    public override void OnScreenChanged(ScreenOrientation o)
    {
        base.OnScreenChanged(o);

        // Re-places the orientation-dependent widgets after the base class has handled the change.
        SetLayout(o);
    }

    // 入力受け付けエリア
    private void OnSkipArea_Clicked(GameObject go)
    {
        // Only raises the flag: a running count-up loop sees it on its next frame, and the RESULT
        // flow clears it before later animated steps.
        mIsSkip = true;
    }

    /// <summary>
    /// Applies AddListener or RemoveListener to each non-null listener; a null method or array does
    /// nothing.
    /// </summary>
    private void ExecCallbackMethod(UnityEngine.Events.UnityAction<UnityEngine.Events.UnityAction<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]>> method, params UnityEngine.Events.UnityAction<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]>[] calls)
    {
        if (method == null || calls == null)
        {
            return;
        }

        foreach (UnityEngine.Events.UnityAction<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]> call in calls)
        {
            if (call != null)
            {
                method(call);
            }
        }
    }

    /// <summary>
    /// With force_create, the map and an empty event for the type are created on demand; without
    /// it, a type never registered returns null.
    /// </summary>
    private CallBackEvent GetCallback(SELECT_ITEM type, bool force_create)
    {
        if (mCallback == null && force_create)
        {
            mCallback = new Dictionary<SELECT_ITEM, CallBackEvent>();
        }

        if (mCallback != null && (mCallback.ContainsKey(type) == false) && force_create)
        {
            mCallback.Add(type, new CallBackEvent());
        }

        return (mCallback != null && mCallback.ContainsKey(type)) ? mCallback[type] : null;
    }

    private void InvokeCallback(SELECT_ITEM type)
    {
        var callback = GetCallback(type, false);
        if (callback != null)
        {
            // Sends the running total and a snapshot array of the four breakdown pairs.
            callback.Invoke(this.mTotalAcquireJewel, mBreakDownData.ToArray());
        }
    }

    /// <summary>
    /// Registers listeners, creating the event for the type on first use; a null array is ignored.
    /// </summary>
    public void AddCallback(SELECT_ITEM type, params UnityEngine.Events.UnityAction<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]>[] calls)
    {
        if (calls == null)
        {
            return;
        }

        var callback = GetCallback(type, true);
        if (callback != null)
        {
            ExecCallbackMethod(callback.AddListener, calls);
        }
    }

    public void RemoveCallback(SELECT_ITEM type, params UnityEngine.Events.UnityAction<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]>[] calls)
    {
        if (calls == null)
        {
            return;
        }

        // Creates an empty event if none existed, then removes the given listeners from it.
        var callback = GetCallback(type, true);
        if (callback != null)
        {
            ExecCallbackMethod(callback.RemoveListener, calls);
        }
    }

    public void ClearCallback(SELECT_ITEM type)
    {
        var callback = GetCallback(type, false);
        if (callback != null)
        {
            callback.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Clears every SELECT_ITEM slot; slots never registered are skipped because GetCallback
    /// returns null for them.
    /// </summary>
    public void ClearCallback()
    {
        foreach (SELECT_ITEM type in Enum.GetValues(typeof(SELECT_ITEM)))
        {
            ClearCallback(type);
        }
    }

    /// <summary>
    /// Replaces rather than appends: existing listeners for the type are cleared first.
    /// </summary>
    public void SetCallback(SELECT_ITEM type, params UnityEngine.Events.UnityAction<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]>[] calls)
    {
        ClearCallback(type);
        AddCallback(type, calls);
    }

    /// <summary>
    /// Concrete UnityEvent carrying the total and the breakdown pairs.
    /// </summary>
    private sealed class CallBackEvent : UnityEngine.Events.UnityEvent<int, KeyValuePair<CALLBACK_BREAKDOWN, int>[]>
    {
    }

    /// <summary>
    /// Equality by == and hash by the enum's integer value, for the mAtlas keys.
    /// </summary>
    private sealed class LoadAtlasComparer : IEqualityComparer<LabyrinthResultDialog.LOAD_ATLAS>
    {
        public bool Equals(LabyrinthResultDialog.LOAD_ATLAS x, LabyrinthResultDialog.LOAD_ATLAS y)
        {
            return x == y;
        }

        public int GetHashCode(LabyrinthResultDialog.LOAD_ATLAS arg)
        {
            return (int)arg;
        }
    }

    /// <summary>
    /// Same scheme for the mSound keys.
    /// </summary>
    private sealed class LoadSoundComparer : IEqualityComparer<LabyrinthResultDialog.LOAD_SOUND>
    {
        public bool Equals(LabyrinthResultDialog.LOAD_SOUND x, LabyrinthResultDialog.LOAD_SOUND y)
        {
            return x == y;
        }

        public int GetHashCode(LabyrinthResultDialog.LOAD_SOUND arg)
        {
            return (int)arg;
        }
    }

    /// <summary>
    /// Same scheme for the mBreakDownData keys.
    /// </summary>
    private sealed class BreakDownComparer : IEqualityComparer<LabyrinthResultDialog.CALLBACK_BREAKDOWN>
    {
        public bool Equals(LabyrinthResultDialog.CALLBACK_BREAKDOWN x, LabyrinthResultDialog.CALLBACK_BREAKDOWN y)
        {
            return x == y;
        }

        public int GetHashCode(LabyrinthResultDialog.CALLBACK_BREAKDOWN arg)
        {
            return (int)arg;
        }
    }
}

/*
 * Runs the stage-clear result dialog. BuildDialog lays out the title, star slots, the score or a
 * star-get message, the buttons and one tile sprite per collected item. Update then steps a state
 * machine that plays the star animation, reveals each collected item and may offer a star-get
 * chance before settling in MAIN. Buttons act only in MAIN while the dialog is not busy; they
 * record a SELECT_ITEM and close, and OnCloseFinished passes that choice to the callback from
 * SetClosedCallback. Posting and screenshots park the machine in WAIT and return it to MAIN from
 * their completion callbacks, coordinated through flags that message callbacks set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class WinDialog : DialogBase
{
    /// <summary>
    /// Choice reported to the OnDialogClosed callback. MAP is the enum's zero value, so it is what
    /// gets reported if the dialog closes before any button stores another choice.
    /// </summary>
    public enum SELECT_ITEM
    {
        MAP = 0,
        REPLAY,
        NEXT,
        STARGET
    }

    /// <summary>
    /// STARGET is set in Start when the stage's win condition is STARGET. In that mode the first
    /// two stars are drawn filled in advance, only the third animates, a message replaces the score
    /// and replay is disabled.
    /// </summary>
    public enum MODE
    {
        NORMAL = 0,
        STARGET
    }

    /// <summary>
    /// Update moves INIT to STAR, GET or MAIN, STAR to GET, GET to CHECK_STARGET, and CHECK_STARGET
    /// to WAIT_STARGET or MAIN. WAIT holds while a chance dialog, a post or a screenshot is
    /// pending, and buttons respond only in MAIN.
    /// </summary>
    public enum STATE
    {
        INIT = 0,
        MAIN,
        WAIT,
        STAR,
        GET,
        GET_ACCESSORY,
        BOX_OPEN,
        BOX_WAIT,
        CHECK_STARGET,
        WAIT_STARGET
    }

    /// <summary>
    /// Receives the SELECT_ITEM stored before closing; invoked from OnCloseFinished.
    /// </summary>
    public delegate void OnDialogClosed(WinDialog.SELECT_ITEM i);

    /// <summary>
    /// Source of the score that is displayed, compared with the bronze threshold and recorded when
    /// a star-get chance is consumed.
    /// </summary>
    private PuzzleManager mManager;
    private WinDialog.SELECT_ITEM mSelectItem;
    protected StatusManager<WinDialog.STATE> mState = new StatusManager<WinDialog.STATE>(WinDialog.STATE.INIT);
    protected WinDialog.MODE mMode;
    private WinDialog.OnDialogClosed mCallback;
    /// <summary>
    /// Vertical position of the star row. BuildDialog sets it to 150 with no collected items or 174
    /// with some, and StarEffect reuses it so the animated stars land on the empty slots.
    /// </summary>
    private float mStarYpos;
    private UISprite mGetIcon;
    private int mBoxSearchIndex;
    private int mOpenBoxIndex;
    /// <summary>
    /// Stars earned, supplied by Init. StarEffect plays one animation per star up to three, and
    /// CHECK_STARGET considers a chance only when this is exactly 2.
    /// </summary>
    private int mStarNum;
    /// <summary>
    /// Items collected in the stage, from Init. mCollectItemSprites is built in BuildDialog with
    /// the same length and index order, and GetEffectSub relies on that to pair each item with its
    /// sprite.
    /// </summary>
    private SpecialSpawnData[] mCollectItems;
    private UISprite[] mCollectItemSprites;
    private PostDialog mPostDialog;
    /// <summary>
    /// Third-star animation, created disabled in BuildDialog only in STARGET mode and otherwise
    /// null. StarEffectSub enables and plays it after the gold star lands.
    /// </summary>
    private UISsSprite mThirdStarEffect;
    /// <summary>
    /// Loaded asynchronously in CHECK_STARGET and awaited in WAIT_STARGET; it is unloaded by name
    /// once the chance check finishes, whichever way it ends.
    /// </summary>
    private ResScriptableObject mResSpecialChance;
    /// <summary>
    /// Screenshot button, shown only while the state is MAIN and repositioned each time it is
    /// revealed.
    /// </summary>
    private UIButton mCamera;
    /// <summary>
    /// Set by OnSaveImageResult, or directly when the album write cannot start. CopyImageToGallery
    /// polls mImageSaveFinished each frame, and TakeScreenShot reads mImageSaveError afterwards.
    /// </summary>
    private bool mImageSaveFinished;
    private bool mImageSaveError;
    /// <summary>
    /// Set by OnCheckIOSPermissionResult. CheckIOSPermission polls mPermissionCheckFinished and
    /// then branches on mPermissionAllowed.
    /// </summary>
    private bool mPermissionCheckFinished;
    private bool mPermissionAllowed;

    /// <summary>
    /// Finds the PuzzleManager by object name for its score, then switches to STARGET mode when the
    /// current stage is won by the star-get condition.
    /// </summary>
    public override void Start()
    {
        this.mManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
        base.Start();
        if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
        {
            this.mMode = WinDialog.MODE.STARGET;
        }
    }

    /// <summary>
    /// Does nothing while the dialog is busy, then runs the step for the current state. Animation
    /// states start their coroutine only when IsChanged reports a fresh entry, so the coroutine is
    /// not restarted every frame.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (this.GetBusy())
        {
            return;
        }
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        switch (this.mState.GetStatus())
        {
            // Daily challenge puzzles skip stars and items and go straight to MAIN. Otherwise, a
            // score at or above the bronze threshold, or STARGET mode, plays the stars first. A
            // lower score goes directly to the item reveal.
            case WinDialog.STATE.INIT:
                if (this.mGame.IsDailyChallengePuzzle)
                {
                    this.mState.Change(WinDialog.STATE.MAIN);
                }
                else if (this.mManager.mScore >= this.mGame.mCurrentStage.BronzeScore || this.mMode == WinDialog.MODE.STARGET)
                {
                    this.mState.Change(WinDialog.STATE.STAR);
                }
                else
                {
                    this.mState.Change(WinDialog.STATE.GET);
                }
                break;

            case WinDialog.STATE.MAIN:
                // Debug repeat mode grants one life and replays at once. OnReplayPushed accepts
                // the null sender and skips its button-enabled check.
                if (this.mGame.mDebugRepeatPlayMode)
                {
                    this.mGame.mPlayer.AddLifeCount(1);
                    this.OnReplayPushed(null);
                }
                break;

            case WinDialog.STATE.STAR:
                if (this.mState.IsChanged())
                {
                    base.StartCoroutine(this.StarEffect());
                }
                break;

            case WinDialog.STATE.GET:
                if (this.mState.IsChanged())
                {
                    base.StartCoroutine(this.GetEffect());
                }
                break;

            // Decides once per entry whether to offer a star-get chance. It needs a current event
            // page of type SM_STAR, a dialog not already in STARGET mode and exactly two stars
            // this clear. It also needs fewer than three stars recorded for the stage and at least
            // one stage numbered 9900 or above in the list from GetMapStages(9).
            case WinDialog.STATE.CHECK_STARGET:
                if (this.mState.IsChanged())
                {
                    bool isChance = false;
                    SMEventPageData currentEventPageData = GameMain.GetCurrentEventPageData();
                    if (currentEventPageData != null && currentEventPageData.EventSetting.EventType == Def.EVENT_TYPE.SM_STAR && this.mMode != WinDialog.MODE.STARGET)
                    {
                        if (this.mStarNum == 2)
                        {
                            int gotStars = 0;
                            short planeNo;
                            int mapNo;
                            int subNo;
                            // The event stage number is split into plane, map and sub numbers, and
                            // map and sub are recombined into the stage number used for the
                            // clear-data lookup. When no clear data exists, gotStars stays 0 and
                            // counts as fewer than three.
                            Def.SplitEventStageNo(this.mGame.mCurrentStage.StageNumber, out planeNo, out mapNo, out subNo);
                            int stageNo = Def.GetStageNo(mapNo, subNo);
                            PlayerClearData playerClearData = null;
                            if (this.mGame.mPlayer.GetStageClearData(this.mGame.mCurrentStage.Series, this.mGame.mCurrentStage.EventID, planeNo, stageNo, out playerClearData))
                            {
                                gotStars = playerClearData.GotStars;
                            }
                            if (gotStars < 3)
                            {
                                List<SMMapStageSetting> mapStages = currentEventPageData.GetMapStages(9);
                                // Iterates backwards so that RemoveAt does not shift entries still
                                // to be checked. What remains are the stages numbered 9900 or
                                // above.
                                for (int i = mapStages.Count - 1; i >= 0; i--)
                                {
                                    if (mapStages[i].mStageNo < 9900)
                                    {
                                        mapStages.RemoveAt(i);
                                    }
                                }
                                if (mapStages.Count > 0)
                                {
                                    isChance = true;
                                }
                            }
                        }
                        // The debug button appears for any SM_STAR event outside STARGET mode,
                        // whether or not the chance qualifies. Its handler OnDbgStargetPushed acts
                        // only in MAIN.
                        if (GameMain.USE_DEBUG_DIALOG)
                        {
                            ResImage resPuzzleHud = ResourceManager.LoadImage("PUZZLE_HUD");
                            UIButton dbgButton = Util.CreateJellyImageButton("ButtonDbgStarget", base.gameObject, resPuzzleHud.Image, Util.BUTTON_TYPE.NORMAL);
                            Util.SetImageButtonInfo(dbgButton, "scorestar", "scorestar", "scorestar", this.mBaseDepth + 6, new Vector3(0f, -140f, 0f), new Vector3(2f, 2f, 0f));
                            Util.AddImageButtonMessage(dbgButton, this, "OnDbgStargetPushed", UIButtonMessage.Trigger.OnClick);
                        }
                    }
                    if (isChance)
                    {
                        // Only starts the load; WAIT_STARGET polls its progress on later frames.
                        this.mResSpecialChance = ResourceManager.LoadScriptableObjectAsync("SPECIAL_CHANCE", false);
                        this.mState.Change(WinDialog.STATE.WAIT_STARGET);
                    }
                    else
                    {
                        this.mState.Change(WinDialog.STATE.MAIN);
                    }
                }
                break;

            // Runs every frame until the load completes or the check fails, and a null resource
            // goes to MAIN. When a chance list exists, some entry inside its start/end window must
            // hold an enabled data item of type 6; otherwise the resource is unloaded and the
            // state returns to MAIN. A null chance list skips this check entirely.
            case WinDialog.STATE.WAIT_STARGET:
                if (this.mResSpecialChance == null)
                {
                    this.mState.Change(WinDialog.STATE.MAIN);
                }
                else
                {
                    if (this.mGame.mSegmentProfile.ChanceList != null)
                    {
                        bool isEnable = false;
                        DateTime now = DateTimeUtil.Now();
                        for (int j = 0; j < this.mGame.mSegmentProfile.ChanceList.Count; j++)
                        {
                            ChanceCommInfo common = this.mGame.SegmentProfile.ChanceList[j].Common;
                            // Entries whose window does not contain the current time, or that
                            // carry no data, are skipped.
                            if (now < common.StartTime || common.EndTime < now)
                            {
                                continue;
                            }
                            else if (this.mGame.SegmentProfile.ChanceList[j].Data == null)
                            {
                                continue;
                            }
                            else
                            {
                                for (int k = 0; k < this.mGame.mSegmentProfile.ChanceList[j].Data.Count; k++)
                                {
                                    if (this.mGame.mSegmentProfile.ChanceList[j].Data[k].Type != 6)
                                    {
                                        continue;
                                    }
                                    if (!this.mGame.mSegmentProfile.ChanceList[j].Data[k].IsEnable)
                                    {
                                        continue;
                                    }
                                    isEnable = true;
                                    break;
                                }
                                // Stops scanning entries at the first qualifying data item.
                                if (isEnable)
                                {
                                    break;
                                }
                            }
                        }
                        if (!isEnable)
                        {
                            ResourceManager.UnloadScriptableObject("SPECIAL_CHANCE");
                            this.mState.Change(WinDialog.STATE.MAIN);
                            break;
                        }
                    }
                    // Not loaded yet: the state is left unchanged and retried next frame, which
                    // repeats the chance-list scan above.
                    if (this.mResSpecialChance.LoadState != ResourceInstance.LOADSTATE.DONE)
                    {
                        break;
                    }
                    // The STAR_GET counter is created on demand, incremented and saved before
                    // TryMake. Each attempt is therefore counted even when no dialog gets made.
                    if (this.mGame.mPlayer.Data.ChanceCount == null)
                    {
                        this.mGame.mPlayer.Data.ChanceCount = new Dictionary<SpecialChanceConditionSet.CHANCE_MODE, short>();
                    }
                    if (!this.mGame.mPlayer.Data.ChanceCount.ContainsKey(SpecialChanceConditionSet.CHANCE_MODE.STAR_GET))
                    {
                        this.mGame.mPlayer.Data.ChanceCount.Add(SpecialChanceConditionSet.CHANCE_MODE.STAR_GET, 0);
                    }
                    this.mGame.mPlayer.Data.ChanceCount[SpecialChanceConditionSet.CHANCE_MODE.STAR_GET] += 1;
                    this.mGame.Save();
                    BoosterChanceDialog boosterChanceDialog = null;
                    // Options pass the two stars earned and mark the result as a win, not a loss.
                    SpecialChanceConditionItem.Option option = default(SpecialChanceConditionItem.Option);
                    option.GetStarCount = new int?(this.mStarNum);
                    option.IsLose = new bool?(false);
                    // On success the chance dialog is parented to this dialog's parent, and its
                    // close reports to OnStarGetChallengeClosed while the state waits in WAIT. On
                    // failure the state goes to MAIN. The resource is unloaded in both cases.
                    if (BoosterChanceDialog.TryMake(SpecialChanceConditionSet.CHANCE_MODE.STAR_GET, base.transform.parent.gameObject, out boosterChanceDialog, option))
                    {
                        boosterChanceDialog.SetClosedEvent(new UnityAction<BoosterChanceDialog.SELECT_ITEM>[]
                        {
                            new UnityAction<BoosterChanceDialog.SELECT_ITEM>(this.OnStarGetChallengeClosed)
                        });
                        this.mState.Change(WinDialog.STATE.WAIT);
                    }
                    else
                    {
                        this.mState.Change(WinDialog.STATE.MAIN);
                    }
                    ResourceManager.UnloadScriptableObject("SPECIAL_CHANCE");
                }
                break;
        }
        // Shows the camera button only in MAIN and re-lays it out on each reveal so it follows the
        // current anchor. In every other state it is hidden, and this is also what brings it back
        // after a screenshot returns to MAIN.
        if (this.mCamera != null)
        {
            switch (this.mState.GetStatus())
            {
                case WinDialog.STATE.MAIN:
                    if (!this.mCamera.gameObject.activeSelf)
                    {
                        this.SetLayoutCameraButton();
                        this.mCamera.gameObject.SetActive(true);
                    }
                    break;

                default:
                    if (this.mCamera.gameObject.activeSelf)
                    {
                        this.mCamera.gameObject.SetActive(false);
                    }
                    break;
            }
        }
        this.mState.Update();
    }

    /// <summary>
    /// Plays star animations one after another, each finishing before the next: bronze at x -30,
    /// silver at x 90 set 20 higher than the outer two, then gold at x 210 with the third-star
    /// animation. In STARGET mode the first two are skipped because BuildDialog already drew them
    /// filled. The coroutine ends by moving to GET in every case, including zero stars.
    /// </summary>
    private IEnumerator StarEffect()
    {
        ResImage res = ResourceManager.LoadImage("HUD");
        if (this.mStarNum >= 1)
        {
            if (this.mMode == WinDialog.MODE.NORMAL)
            {
                yield return base.StartCoroutine(this.StarEffectSub(new Vector3(-30f, this.mStarYpos - 20f, 0f), "SE_RESULT_STAR_BRONZE", res.Image, null));
            }
        }
        if (this.mStarNum >= 2)
        {
            if (this.mMode == WinDialog.MODE.NORMAL)
            {
                yield return base.StartCoroutine(this.StarEffectSub(new Vector3(90f, this.mStarYpos, 0f), "SE_RESULT_STAR_SILVER", res.Image, null));
            }
        }
        if (this.mStarNum >= 3)
        {
            yield return base.StartCoroutine(this.StarEffectSub(new Vector3(210f, this.mStarYpos - 20f, 0f), "SE_RESULT_STAR_GOLD", res.Image, this.mThirdStarEffect));
        }
        this.mState.Change(WinDialog.STATE.GET);
        yield break;
    }

    /// <summary>
    /// Creates a gold star at scale 0.01 and plays its sound. Each frame it then advances the angle
    /// by 360 degrees per second, scales the star by sin(angle) * 3 and rotates it in proportion to
    /// progress. The loop ends once AddDegree reports that the target has been reached.
    /// </summary>
    private IEnumerator StarEffectSub(Vector3 pos, string key, JALTAROImage atlas, UISsSprite effect = null)
    {
        UISprite starSprite = Util.CreateSprite("Star", base.gameObject, atlas);
        Util.SetSpriteInfo(starSprite, "star_gold", this.mBaseDepth + 5, pos, new Vector3(0.01f, 0.01f, 1f), false, UIWidget.Pivot.Center);
        this.mGame.PlaySe(key, 3, 1f, 0f);
        float maxSize = 3f;
        float endSize = 1f;
        // The target is chosen so that sin(targetAngle) * maxSize equals endSize. asin(1/3) is
        // about 19.47 degrees (57.29578 converts radians to degrees), so the target is about
        // 160.53 degrees. There the scale has passed its peak of 3 at 90 degrees and settled at 1,
        // which takes about 0.45 seconds at 360 degrees per second.
        float targetAngle = 180f - Mathf.Asin(endSize / maxSize) * 57.29578f;
        bool isLoop = true;
        Util.TriFunc triFunc = Util.CreateTriFunc(0f, targetAngle, Util.TriFunc.MAXFUNC.STOP);
        while (isLoop)
        {
            isLoop = !triFunc.AddDegree(Time.deltaTime * 360f);
            // Progress as a fraction of maxDegree is mapped onto 360 degrees of rotation, so the
            // star spins one full turn by the time degree reaches maxDegree.
            float z = triFunc.degree / triFunc.maxDegree * 360f;
            float scale = triFunc.Sin() * maxSize;
            Util.SetSpriteScale(starSprite, new Vector3(scale, scale, 1f), false);
            starSprite.transform.localRotation = Quaternion.Euler(0f, 0f, z);
            yield return null;
        }
        // An effect is passed only for the gold star, and it is null in NORMAL mode.
        if (effect != null)
        {
            effect.enabled = true;
            effect.Play();
        }
        yield break;
    }

    /// <summary>
    /// Reveals each collected item in index order, one after another, then moves to CHECK_STARGET.
    /// With no items it moves on immediately.
    /// </summary>
    private IEnumerator GetEffect()
    {
        for (int i = 0; i < this.mCollectItems.Length; i++)
        {
            yield return base.StartCoroutine(this.GetEffectSub(i));
        }
        this.mState.Change(WinDialog.STATE.CHECK_STARGET);
        yield break;
    }

    /// <summary>
    /// Reveals item i only if it is an accessory with accessory data. The icon name is picked from
    /// its accessory type; types not listed leave the name empty, so the item keeps its tile sprite
    /// and no animation plays.
    /// </summary>
    private IEnumerator GetEffectSub(int i)
    {
        ResImage resImageHud = ResourceManager.LoadImage("HUD");
        AccessoryData data = this.mGame.GetAccessoryData(this.mCollectItems[i].ItemIndex);
        if (this.mCollectItems[i].Category == Def.ITEM_CATEGORY.ACCESSORY && data != null)
        {
            string imageName = string.Empty;
            switch (data.AccessoryType)
            {
                case AccessoryData.ACCESSORY_TYPE.BOOSTER:
                {
                    Def.BOOSTER_KIND boosterKind;
                    int boosterCount;
                    data.GetBooster(out boosterKind, out boosterCount);
                    // The booster kind is cast to an index into mBoosterData, and that entry's
                    // purchase icon is used.
                    BoosterData boosterData = this.mGame.mBoosterData[(int)boosterKind];
                    imageName = boosterData.iconBuy;
                    break;
                }
                case AccessoryData.ACCESSORY_TYPE.WALL_PAPER:
                    imageName = "ac_icon_wallpaper_complete";
                    break;

                case AccessoryData.ACCESSORY_TYPE.WALL_PAPER_PIECE:
                    imageName = "icon_wallpaper";
                    break;

                case AccessoryData.ACCESSORY_TYPE.HEART:
                    imageName = "icon_heart";
                    break;

                case AccessoryData.ACCESSORY_TYPE.HEART_PIECE:
                    imageName = "icon_dailyEvent_stamp01";
                    break;

                case AccessoryData.ACCESSORY_TYPE.TROPHY:
                    imageName = "icon_ranking_trophy";
                    break;

                case AccessoryData.ACCESSORY_TYPE.GROWUP:
                case AccessoryData.ACCESSORY_TYPE.GROWUP_F:
                    imageName = "icon_level";
                    break;

                case AccessoryData.ACCESSORY_TYPE.GROWUP_PIECE:
                    imageName = "icon_dailyEvent_stamp02";
                    break;

                case AccessoryData.ACCESSORY_TYPE.SP_DAILY:
                    imageName = "icon_specialdaily_stamp00";
                    // Starts from the stamp00 default. With a special daily event active, it uses
                    // the ImageID of the event data whose ID matches, or 0 when none matches. The
                    // ID is appended after a literal 0, so ImageID 3 gives
                    // icon_specialdaily_stamp03.
                    if (this.mGame.EventProfile.SDailyEvent != null)
                    {
                        int imageID = 0;
                        for (int j = 0; j < this.mGame.mSpecialDailyEventData.Count; j++)
                        {
                            if (this.mGame.EventProfile.SDailyEvent.SpecialEventID.CompareTo(this.mGame.mSpecialDailyEventData[j].ID) == 0)
                            {
                                imageID = this.mGame.mSpecialDailyEventData[j].ImageID;
                                break;
                            }
                        }
                        imageName = "icon_specialdaily_stamp0" + imageID;
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(imageName))
            {
                // A burst sprite is drawn over the item at a higher depth. The angle rises by 180
                // degrees per second and the scale is 0.01 + 2 * sin(angle), so after about half a
                // second it reaches roughly 2.01 at 90 degrees while having rotated that many
                // degrees.
                UISprite effect = Util.CreateSprite("OpenEffect", base.gameObject, resImageHud.Image);
                Util.SetSpriteInfo(effect, "box_open", this.mBaseDepth + 5, this.mCollectItemSprites[i].transform.localPosition, Vector3.one, false, UIWidget.Pivot.Center);
                float angle = 0f;
                while (angle < 90f)
                {
                    angle += Time.deltaTime * 180f;
                    float ratio = Mathf.Sin(angle * 0.0174532924f);
                    effect.transform.localScale = new Vector3(0.01f + ratio * 2f, 0.01f + ratio * 2f, 1f);
                    effect.transform.localRotation = Quaternion.Euler(0f, 0f, angle * 1f);
                    yield return null;
                }
                // The icon is swapped at the burst's largest size. The sprite's atlas is switched
                // to HUD because the sprite was built from the tile atlas. Special daily stamps
                // use 0.93 scale and move up 4 units; other icons use 1.2.
                BIJNGUIImage atlas = resImageHud.Image;
                this.mCollectItemSprites[i].atlas = atlas.Atlas;
                if (data.AccessoryType == AccessoryData.ACCESSORY_TYPE.SP_DAILY)
                {
                    Util.SetSpriteImageName(this.mCollectItemSprites[i], imageName, new Vector3(0.93f, 0.93f, 1f), false);
                    this.mCollectItemSprites[i].transform.localPosition += new Vector3(0f, 4f, 0f);
                }
                else
                {
                    Util.SetSpriteImageName(this.mCollectItemSprites[i], imageName, new Vector3(1.2f, 1.2f, 1f), false);
                }
                // The second half continues to 180 degrees, shrinking the burst back toward 0.01
                // before destroying it. Each revealed item takes about one second in total.
                while (angle < 180f)
                {
                    angle += Time.deltaTime * 180f;
                    float ratio = Mathf.Sin(angle * 0.0174532924f);
                    effect.transform.localScale = new Vector3(0.01f + ratio * 2f, 0.01f + ratio * 2f, 1f);
                    effect.transform.localRotation = Quaternion.Euler(0f, 0f, angle * 1f);
                    yield return null;
                }
                UnityEngine.Object.Destroy(effect.gameObject);
            }
        }
        yield break;
    }

    /// <summary>
    /// Supplies the star count and collected items. It must run before BuildDialog and the effect
    /// coroutines, which read mCollectItems.Length and would throw on null.
    /// </summary>
    public void Init(int starNum, SpecialSpawnData[] collectItems)
    {
        this.mStarNum = starNum;
        this.mCollectItems = collectItems;
    }

    /// <summary>
    /// Builds the static layout. Daily challenge puzzles get a medium frame, no star slots, a
    /// single centred Next button and a no-stars notice. Other stages get a large frame, three star
    /// slots, Replay and Next, and optionally a post button. Vertical positions shift up when there
    /// are collected items, leaving room for the item row at y -68.
    /// </summary>
    public override void BuildDialog()
    {
        ResImage resHud = ResourceManager.LoadImage("HUD");
        ResImage resPuzzleHud = ResourceManager.LoadImage("PUZZLE_HUD");
        ResImage resPuzzleTile = ResourceManager.LoadImage("PUZZLE_TILE");
        UIFont atlasFont = GameMain.LoadFont();
        bool isDailyChallengePuzzle = this.mGame.IsDailyChallengePuzzle;
        string title;
        if (this.mGame.IsDailyChallengePuzzle)
        {
            title = Localization.Get("LevelInfo_Level") + this.mGame.SelectedDailyChallengeStageNo;
            if (this.mGame.mDebugDailyChallengeVisibleBaseStage)
            {
                // A debug option appends the underlying series and display stage number as a
                // superscript.
                string baseTitle = title;
                title = string.Concat(new object[]
                {
                    baseTitle,
                    "[sup](",
                    this.mGame.mCurrentStage.Series,
                    this.mGame.mCurrentStage.DisplayStageNumber,
                    ")[/sup]"
                });
            }
        }
        else
        {
            ISMStageData stage;
            // In STARGET mode the title shows the stage returned by GetPreStage rather than the
            // current stage.
            if (this.mMode == WinDialog.MODE.NORMAL)
            {
                stage = this.mGame.mCurrentStage;
            }
            else
            {
                SMMapStageSetting stageSetting;
                this.mGame.GetPreStage(out stage, out stageSetting, 1);
            }
            if (this.mGame.mEventMode)
            {
                title = this.mGame.mEventName + stage.DisplayStageNumber;
            }
            else
            {
                title = Localization.Get("LevelInfo_Level") + stage.DisplayStageNumber;
            }
        }
        if (isDailyChallengePuzzle)
        {
            base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 470);
        }
        else
        {
            base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
        }
        base.InitDialogTitle(title, null, null, 0, 0);
        // For example, with no items the outer stars sit at y 130 and the middle one at 150; with
        // items they sit at 154 and 174.
        if (this.mCollectItems.Length == 0)
        {
            this.mStarYpos = 150f;
        }
        else
        {
            this.mStarYpos = 174f;
        }
        if (!isDailyChallengePuzzle)
        {
            UISprite uISprite = Util.CreateSprite("Star", base.gameObject, resHud.Image);
            Util.SetSpriteInfo(uISprite, "star_gold_empty", this.mBaseDepth + 3, new Vector3(-30f, this.mStarYpos - 20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            // In STARGET mode, a filled gold star is added as a child at local zero over each of
            // the first two empty slots. The third-star animation is prepared disabled at the
            // third slot for StarEffectSub.
            if (this.mMode == WinDialog.MODE.STARGET)
            {
                uISprite = Util.CreateSprite("Star", uISprite.gameObject, resHud.Image);
                Util.SetSpriteInfo(uISprite, "star_gold", this.mBaseDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            }
            uISprite = Util.CreateSprite("Star", base.gameObject, resHud.Image);
            Util.SetSpriteInfo(uISprite, "star_gold_empty", this.mBaseDepth + 3, new Vector3(90f, this.mStarYpos, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            if (this.mMode == WinDialog.MODE.STARGET)
            {
                uISprite = Util.CreateSprite("Star", uISprite.gameObject, resHud.Image);
                Util.SetSpriteInfo(uISprite, "star_gold", this.mBaseDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                this.mThirdStarEffect = Util.CreateGameObject("ThirdSarEffect", base.gameObject).AddComponent<UISsSprite>();
                this.mThirdStarEffect.Animation = ResourceManager.LoadSsAnimation("EFFECT_STARGET").SsAnime;
                this.mThirdStarEffect.depth = this.mBaseDepth + 2;
                this.mThirdStarEffect.transform.localPosition = new Vector3(210f, this.mStarYpos - 20f, 0f);
                this.mThirdStarEffect.enabled = false;
            }
            uISprite = Util.CreateSprite("Star", base.gameObject, resHud.Image);
            Util.SetSpriteInfo(uISprite, "star_gold_empty", this.mBaseDepth + 3, new Vector3(210f, this.mStarYpos - 20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        }
        // The character, score label and score digits each take one of three vertical positions:
        // daily challenge, no items, or with items.
        float posY;
        if (isDailyChallengePuzzle)
        {
            posY = 33f;
        }
        else if (this.mCollectItems.Length == 0)
        {
            posY = 60f;
        }
        else
        {
            posY = 110f;
        }
        UISprite uISprite2 = Util.CreateSprite("Character", base.gameObject, resPuzzleHud.Image);
        Util.SetSpriteInfo(uISprite2, isDailyChallengePuzzle ? "daily_puzzle_chara01" : "chara_claer", this.mBaseDepth + 3, new Vector3(-170f, posY, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        if (this.mMode == WinDialog.MODE.NORMAL)
        {
            if (isDailyChallengePuzzle)
            {
                posY = 35f;
            }
            else if (this.mCollectItems.Length == 0)
            {
                posY = 40f;
            }
            else
            {
                posY = 90f;
            }
            UILabel scoreLabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
            Util.SetLabelInfo(scoreLabel, Localization.Get("Score"), this.mBaseDepth + 3, new Vector3(90f, posY, 0f), 30, 0, 0, UIWidget.Pivot.Center);
            scoreLabel.color = Def.DEFAULT_MESSAGE_COLOR;
            // Ten sprite names, one per digit in order from 0 to 9, handed to NumberImageString to
            // draw the score.
            string[] numberNames = new string[]
            {
                "num_buy_big0",
                "num_buy_big1",
                "num_buy_big2",
                "num_buy_big3",
                "num_buy_big4",
                "num_buy_big5",
                "num_buy_big6",
                "num_buy_big7",
                "num_buy_big8",
                "num_buy_big9"
            };
            if (isDailyChallengePuzzle)
            {
                posY = -17f;
            }
            else if (this.mCollectItems.Length == 0)
            {
                posY = -10f;
            }
            else
            {
                posY = 40f;
            }
            NumberImageString numberImageString = Util.CreateGameObject("Score", base.gameObject).AddComponent<NumberImageString>();
            numberImageString.Init(7, this.mManager.mScore, this.mBaseDepth + 3, 0.6f, UIWidget.Pivot.Center, false, resHud.Image, false, numberNames);
            numberImageString.transform.localPosition = new Vector3(90f, posY, 0f);
            numberImageString.SetPitch(70f);
        }
        else
        {
            // STARGET mode shows a fixed clear message in place of the score.
            uISprite2 = Util.CreateSprite("ThirdStarMsg", base.gameObject, resPuzzleHud.Image);
            Util.SetSpriteInfo(uISprite2, "LC_starget_clear", this.mBaseDepth + 3, new Vector3(90f, -30f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        }
        if (!isDailyChallengePuzzle)
        {
            UIButton uIButton = Util.CreateJellyImageButton("ButtonReplay", base.gameObject, resHud.Image, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(uIButton, "LC_button_retry", "LC_button_retry", "LC_button_retry", this.mBaseDepth + 4, new Vector3(-120f, -224f, 0f), Vector3.one);
            Util.AddImageButtonMessage(uIButton, this, "OnReplayPushed", UIButtonMessage.Trigger.OnClick);
            // Replay stays enabled only in NORMAL mode, and only while the event is not expired
            // and is not a labyrinth event. An expired event also shows a red outlined label above
            // the button; a labyrinth event greys every button colour. OnReplayPushed rejects taps
            // on a disabled button.
            if (this.mMode == WinDialog.MODE.NORMAL)
            {
                bool isExpired = false;
                if (Def.IsEventSeries(this.mGame.mCurrentStage.Series))
                {
                    isExpired = this.mGame.IsSeasonEventExpired(this.mGame.mCurrentStage.EventID);
                }
                if (isExpired)
                {
                    UILabel expiredLabel = Util.CreateLabel("ExpiredText", base.gameObject, atlasFont);
                    Util.SetLabelInfo(expiredLabel, Localization.Get("EventExpired_Title"), this.mBaseDepth + 5, new Vector3(-115f, -190f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
                    expiredLabel.color = Color.red;
                    expiredLabel.effectStyle = UILabel.Effect.Outline8;
                    expiredLabel.effectColor = Color.white;
                    expiredLabel.effectDistance = new Vector2(2f, 2f);
                    uIButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                }
                else if (this.mGame.mCurrentMapPageData is SMEventPageData && (this.mGame.mCurrentMapPageData as SMEventPageData).EventSetting != null)
                {
                    switch ((this.mGame.mCurrentMapPageData as SMEventPageData).EventSetting.EventType)
                    {
                        case Def.EVENT_TYPE.SM_LABYRINTH:
                            uIButton.defaultColor = (uIButton.pressed = (uIButton.disabledColor = (uIButton.hover = Color.gray)));
                            uIButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                            break;
                    }
                }
            }
            else
            {
                uIButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
            }
            uIButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, resHud.Image, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(uIButton, "LC_button_next", "LC_button_next", "LC_button_next", this.mBaseDepth + 4, new Vector3(120f, -224f, 0f), Vector3.one);
            Util.AddImageButtonMessage(uIButton, this, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
            // The post button is added only when posting is enabled and the game is not in event
            // mode.
            if (GameMain.IsSNSFunctionEnabled(SNS_FLAG.Post) && !this.mGame.mEventMode)
            {
                uIButton = Util.CreateJellyImageButton("ButtonSNS", base.gameObject, resHud.Image, Util.BUTTON_TYPE.NORMAL);
                Util.SetImageButtonInfo(uIButton, "LC_button_posting", "LC_button_posting", "LC_button_posting", this.mBaseDepth + 4, new Vector3(0f, -140f, 0f), Vector3.one);
                Util.AddImageButtonMessage(uIButton, this, "OnSNSPushed", UIButtonMessage.Trigger.OnClick);
            }
        }
        else
        {
            UIButton nextButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, resHud.Image, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(nextButton, "LC_button_next", "LC_button_next", "LC_button_next", this.mBaseDepth + 4, new Vector3(0f, -160f), Vector3.one);
            Util.AddImageButtonMessage(nextButton, this, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
        }
        // Items are spaced evenly across 400 units centred on x 0. With 3 items the pitch is 100
        // and they sit at x -100, 0 and 100; with 1 item the pitch is 200 and it sits at x 0. Each
        // item first shows the first drop image of its tile kind over a background sprite.
        float itemPitch = 400f / (float)(this.mCollectItems.Length + 1);
        int itemCount = 1;
        this.mCollectItemSprites = new UISprite[this.mCollectItems.Length];
        for (int i = 0; i < this.mCollectItems.Length; i++)
        {
            float posX = -200f + itemPitch * (float)itemCount;
            this.mCollectItemSprites[i] = Util.CreateSprite("Box" + i, base.gameObject, resPuzzleTile.Image);
            int tileKind = (int)this.mCollectItems[i].Kind;
            Util.SetSpriteInfo(this.mCollectItemSprites[i], this.mGame.mTileData[tileKind].DropImageNames[0][0], this.mBaseDepth + 4, new Vector3(posX, -68f, 0f), new Vector3(1.2f, 1.2f, 1f), false, UIWidget.Pivot.Center);
            UISprite uISprite = Util.CreateSprite("BoxBase", base.gameObject, resHud.Image);
            Util.SetSpriteInfo(uISprite, "itemGet_bg", this.mBaseDepth + 2, new Vector3(posX, -68f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            itemCount++;
        }
        this.mBoxSearchIndex = 0;
        if (isDailyChallengePuzzle)
        {
            UILabel noStarsLabel = Util.CreateLabel("NoStarsLabel", base.gameObject, atlasFont);
            Util.SetLabelInfo(noStarsLabel, Localization.Get("NoStars"), this.mBaseDepth + 4, new Vector3(91f, -70f), 19, 0, 0, UIWidget.Pivot.Center);
            Util.SetLabelColor(noStarsLabel, new Color32(255, 65, 110, 255));
            uISprite2 = Util.CreateSprite("StageClear", base.gameObject, resPuzzleHud.Image);
            Util.SetSpriteInfo(uISprite2, "daily_puzzle_clear00", this.mBaseDepth + 4, new Vector3(90f, 85f), Vector3.one, false, UIWidget.Pivot.Center);
        }
        // The camera button is created away from its final spot and hidden. Update shows it, and
        // SetLayoutCameraButton positions it, once the state reaches MAIN.
        this.mCamera = Util.CreateJellyImageButton("ButtonCamera", base.gameObject, resHud.Image, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(this.mCamera, "button_camera", "button_camera", "button_camera", this.mBaseDepth + 6, new Vector3(1384f, 1384f), Vector3.one);
        Util.AddImageButtonMessage(this.mCamera, this, "OnCameraPushed", UIButtonMessage.Trigger.OnClick);
        this.mCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-anchors the camera button when the screen orientation changes.
    /// </summary>
    public override void OnScreenChanged(ScreenOrientation o)
    {
        this.SetLayoutCameraButton();
    }

    public override void OnOpenFinished()
    {
        base.OnOpenFinished();
    }

    /// <summary>
    /// Closes any open post dialog, then reports the stored choice to the callback if one was set.
    /// </summary>
    public override void OnCloseFinished()
    {
        this.CloseSubDialogs();
        if (this.mCallback != null)
        {
            this.mCallback(this.mSelectItem);
        }
    }

    public override void Close()
    {
        this.CloseSubDialogs();
        base.Close();
    }

    private void CloseSubDialogs()
    {
        if (this.mPostDialog != null)
        {
            this.mPostDialog.Close();
        }
    }

    /// <summary>
    /// The back key behaves like the map button, so it is ignored outside MAIN or while busy.
    /// </summary>
    public override void OnBackKeyPress()
    {
        this.OnMapPushed(null);
    }

    public void OnMapPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != WinDialog.STATE.MAIN)
        {
            return;
        }
        this.mGame.PlaySe("SE_POSITIVE", -1);
        this.mGame.PlaySe("VOICE_025", 2);
        this.mSelectItem = WinDialog.SELECT_ITEM.MAP;
        this.Close();
    }

    /// <summary>
    /// A null sender, used by debug repeat mode, skips the check that blocks taps on a disabled
    /// replay button.
    /// </summary>
    public void OnReplayPushed(GameObject go)
    {
        if (go != null && !go.GetComponent<JellyImageButton>().IsEnable())
        {
            return;
        }
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != WinDialog.STATE.MAIN)
        {
            return;
        }
        this.mGame.PlaySe("SE_POSITIVE", -1);
        this.mGame.PlaySe("VOICE_024", 2);
        this.mSelectItem = WinDialog.SELECT_ITEM.REPLAY;
        this.Close();
    }

    /// <summary>
    /// Reports MAP, the same choice that OnMapPushed stores.
    /// </summary>
    public void OnNextPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != WinDialog.STATE.MAIN)
        {
            return;
        }
        this.mGame.PlaySe("SE_POSITIVE", -1);
        this.mGame.PlaySe("VOICE_025", 2);
        this.mSelectItem = WinDialog.SELECT_ITEM.MAP;
        this.Close();
    }

    /// <summary>
    /// Parks the state in WAIT and opens a post dialog under this dialog's parent, drawn 70 depth
    /// units above it. OnPostDialogClosed destroys that dialog and returns to MAIN.
    /// </summary>
    public void OnSNSPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != WinDialog.STATE.MAIN)
        {
            return;
        }
        this.mState.Reset(WinDialog.STATE.WAIT, true);
        GameObject parent = base.gameObject.transform.parent.gameObject;
        this.mPostDialog = Util.CreateGameObject("PostDialog", parent).AddComponent<PostDialog>();
        this.mPostDialog.SetClosedCallback(new PostDialog.OnDialogClosed(this.OnPostDialogClosed));
        this.mPostDialog.SetBaseDepth(this.mBaseDepth + 70);
    }

    private void OnPostDialogClosed()
    {
        UnityEngine.Object.Destroy(this.mPostDialog.gameObject);
        this.mPostDialog = null;
        this.mState.Change(WinDialog.STATE.MAIN);
    }

    public void SetClosedCallback(WinDialog.OnDialogClosed callback)
    {
        this.mCallback = callback;
    }

    /// <summary>
    /// Consuming the chance, whether first or not, records the current score in mOrgStageScore and
    /// closes with STARGET. Cancelling returns to MAIN, and any other result leaves the state
    /// unchanged.
    /// </summary>
    public void OnStarGetChallengeClosed(BoosterChanceDialog.SELECT_ITEM item)
    {
        switch (item)
        {
            case BoosterChanceDialog.SELECT_ITEM.CONSUME:
            case BoosterChanceDialog.SELECT_ITEM.FIRST_CONSUME:
                this.mGame.PlaySe("VOICE_003", 2);
                this.mSelectItem = WinDialog.SELECT_ITEM.STARGET;
                ServerCramVariableData.mOrgStageScore = this.mManager.mScore;
                this.Close();
                break;
            case BoosterChanceDialog.SELECT_ITEM.CANCEL:
                this.mState.Change(WinDialog.STATE.MAIN);
                break;
        }
    }

    /// <summary>
    /// Debug shortcut that behaves as if the chance had been consumed.
    /// </summary>
    public void OnDbgStargetPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != WinDialog.STATE.MAIN)
        {
            return;
        }
        this.OnStarGetChallengeClosed(BoosterChanceDialog.SELECT_ITEM.CONSUME);
    }

    /// <summary>
    /// Parks the state in WAIT, which also makes Update hide the camera button, then runs the
    /// permission check. If permission is granted, TakeScreenShot runs; if denied, the error dialog
    /// appears, and closing it returns to MAIN.
    /// </summary>
    public void OnCameraPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != WinDialog.STATE.MAIN)
        {
            return;
        }
        this.mState.Reset(WinDialog.STATE.WAIT, true);
        base.StartCoroutine(this.CheckIOSPermission(delegate
        {
            base.StartCoroutine(this.TakeScreenShot());
        }, delegate
        {
            this.ShowScreenShotErrorDialog();
        }));
    }

    /// <summary>
    /// Computes the top-left screen anchor for the current orientation from the root's manual
    /// height and width. It divides by the dialog's default scale to convert to local units, then
    /// insets the button 70 units right and 70 down.
    /// </summary>
    private void SetLayoutCameraButton()
    {
        if (this.mCamera != null)
        {
            Vector2 anchorPos = UIChildAnchor.CalculateLocalPos(this.mGame.mRoot.manualHeight, this.mGame.mRoot.manualWidth, UIAnchor.Side.TopLeft, Util.ScreenOrientation);
            anchorPos /= this.mJelly.GetDefaultScale();
            this.mCamera.gameObject.transform.localPosition = new Vector3(anchorPos.x + 70f, anchorPos.y - 70f);
        }
    }

    /// <summary>
    /// OK-only dialog parented to this one. Closing it returns the state to MAIN, so every
    /// screenshot failure ends back in MAIN once the dialog is dismissed.
    /// </summary>
    private void ShowScreenShotErrorDialog()
    {
        ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.gameObject).AddComponent<ConfirmDialog>();
        string message = string.Format(Localization.Get("ScreenShotError_Desc"), new object[0]);
        confirmDialog.Init(Localization.Get("ScreenShotError_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
        confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnScreenShotErrorDialogClosed));
    }

    private void OnScreenShotErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        this.mState.Change(WinDialog.STATE.MAIN);
    }

    /**
     * レベルクリアダイアログのスクリーンショットを一時ファイルに保存し、
     * フォトアルバムへコピーする。
     */
    public IEnumerator TakeScreenShot()
    {
        // Builds a file name in the temp folder's ss directory from the current time to the second
        // plus a two-digit sequence. It tries up to 100 sequence numbers, one frame apart, until
        // the name is not taken.
        int seqNo = 0;
        string tmpPath = null;
        do
        {
            string fname = string.Format("ScreenShot_{0}_{1}.png", DateTime.Now.ToString("yyyyMMddHHmmss"), seqNo.ToString("00"));
            tmpPath = Path.Combine(Path.Combine(JALTAROUnity.getTempPath(), "ss"), fname);
            seqNo++;
            yield return null;
        }
        while (File.Exists(tmpPath) && seqNo < 100);
        this.mGame.PlaySe("SE_CAMERA_SHUTTER", -1);
        yield return base.StartCoroutine(this.mGame.mGameStateManager.mGameState.CameraFlash());
        // A name still taken after 100 tries fails here, before anything is captured.
        if (string.IsNullOrEmpty(tmpPath) || File.Exists(tmpPath))
        {
            this.ShowScreenShotErrorDialog();
        }
        else
        {
            // The camera button is hidden before capture so that it does not appear in the image.
            this.mCamera.gameObject.SetActive(false);
            yield return base.StartCoroutine(this.CaptureScreenShot(tmpPath));
            // The temporary file is deleted whatever the album copy's result. The error flag set
            // by the copy then chooses between the error dialog and MAIN.
            if (!File.Exists(tmpPath))
            {
                this.ShowScreenShotErrorDialog();
            }
            else
            {
                yield return base.StartCoroutine(this.CopyImageToGallery(tmpPath));
                if (File.Exists(tmpPath))
                {
                    File.Delete(tmpPath);
                }
                if (this.mImageSaveError)
                {
                    this.ShowScreenShotErrorDialog();
                }
                else
                {
                    this.mState.Change(WinDialog.STATE.MAIN);
                }
            }
        }
        yield break;
    }

    private IEnumerator CaptureScreenShot(string path)
    {
        // ReadPixels must run after rendering finishes, so the capture waits for the end of the
        // frame. The full screen is read into an RGB texture without alpha or mipmaps, and Apply
        // uploads it.
        yield return new WaitForEndOfFrame();
        // read screen pixels
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
        tex.Apply();
        yield return null;
        // save image
        byte[] screenshot = tex.EncodeToPNG();
        using (JALTAROBinaryWriter writer = new JALTAROFileBinaryWriter(path, Encoding.UTF8, false, true))
        {
            writer.WriteRaw(screenshot, 0, screenshot.Length);
            writer.Flush();
        }
        yield break;
    }

    /// <summary>
    /// Resets both flags, then asks the platform layer to save the file. If the request starts, it
    /// polls each frame until OnSaveImageResult is sent back to this object; otherwise it marks the
    /// save as finished and failed at once.
    /// </summary>
    public IEnumerator CopyImageToGallery(string path)
    {
        this.mImageSaveFinished = false;
        this.mImageSaveError = false;
        if (JALTAROUnity.writeToPhotoAlbumAsync(path, base.gameObject, "OnSaveImageResult"))
        {
            while (true)
            {
                if (this.mImageSaveFinished)
                {
                    break;
                }
                yield return null;
            }
        }
        else
        {
            this.mImageSaveFinished = true;
            this.mImageSaveError = true;
        }
        yield break;
    }

    /// <summary>
    /// An empty or null message means success; any text is treated as an error and logged.
    /// </summary>
    public void OnSaveImageResult(string message)
    {
        this.mImageSaveFinished = true;
        if (string.IsNullOrEmpty(message))
        {
            this.mImageSaveError = false;
        }
        else
        {
            this.mImageSaveError = true;
            Debug.LogError("ScreenShotStart : メッセージ開始\n" + message + "\nメッセージここまで");
        }
    }

    /// <summary>
    /// Requests photo permission with the result sent back to OnCheckIOSPermissionResult on this
    /// object, and polls each frame until it arrives. It then runs whichever callback matches,
    /// skipping a null one.
    /// </summary>
    private IEnumerator CheckIOSPermission(Action _OkCallback, Action _failedCallback)
    {
        this.mPermissionCheckFinished = false;
        this.mPermissionAllowed = false;
        JALTAROUnity.checkPermissionPhoto(base.gameObject, "OnCheckIOSPermissionResult");
        while (!this.mPermissionCheckFinished)
        {
            yield return null;
        }
        if (this.mPermissionAllowed)
        {
            if (_OkCallback != null)
            {
                _OkCallback();
            }
        }
        else if (_failedCallback != null)
        {
            _failedCallback();
        }
        yield break;
    }

    /// <summary>
    /// Only the exact string "true" grants permission; any other value, including null, denies it.
    /// </summary>
    public void OnCheckIOSPermissionResult(string result)
    {
        if (result == "true")
        {
            this.mPermissionAllowed = true;
        }
        else
        {
            this.mPermissionAllowed = false;
        }
        this.mPermissionCheckFinished = true;
    }
}

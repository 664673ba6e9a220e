/*
 * Builds the end-of-stage dialog for a puzzle: the stage title, the final score drawn with digit
 * images, a booster tip chosen at random, and buttons to retry, go back to the map, or ask friends
 * for help. An extra countdown panel appears when the unlimited-heart timer is active. The dialog
 * reads the score and stars from the scene's PuzzleManager, stores the player's choice in
 * mSelectItem, and passes it to mCallback only after closing, once the continue HUD atlas has been
 * unloaded. Retrying with no lives opens a heart-purchase dialog and puts the state in WAIT. An
 * auth error reported by that dialog is turned into a close plus a call to mAuthErrorCallback.
 * Friend help opens child dialogs under the same parent as this dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FinishDialog : DialogBase
{
    /// <summary>
    /// Receives the choice stored in mSelectItem; CloseProcess invokes it after the atlas has been
    /// unloaded.
    /// </summary>
    public delegate void OnDialogClosed(FinishDialog.SELECT_ITEM i);

    public enum SELECT_ITEM : int
    {
        RETRY = 0,
        NO = 1,
        FRIENDHELP = 2
    }

    /// <summary>
    /// MAIN accepts the map and back actions. WAIT is used while the heart dialog is open and after
    /// an auth-error close. AUTHERROR_RETURN_TITLE is handled by Update on the next frame and then
    /// leaves straight to WAIT.
    /// </summary>
    public enum STATE : int
    {
        MAIN,
        WAIT,
        AUTHERROR_RETURN_TITLE
    }

    private PuzzleManager mManager;

    /// <summary>
    /// Starts as RETRY (value 0). Both the retry path and the map path set it before calling Close.
    /// </summary>
    private FinishDialog.SELECT_ITEM mSelectItem;

    private FinishDialog.OnDialogClosed mCallback;

    /// <summary>
    /// True only when a clickable help button was created; OnOpenFinished relies on it to know that
    /// mFriendHelpButton exists.
    /// </summary>
    private bool mFriendHelpflg;

    /// <summary>
    /// After help has been sent, this collider is shrunk to zero size so the grayed-out button can
    /// no longer be clicked.
    /// </summary>
    private BoxCollider mColliderFriend;
    private UIButton mFriendHelpButton;

    /// <summary>
    /// While this or mBuyHeartDialog is non-null, new friend-help requests are ignored; a non-null
    /// mHelpDialog also blocks retry and map.
    /// </summary>
    private FriendHelpDialog mHelpDialog;
    private BuyHeartDialog mBuyHeartDialog;
    private FriendHelpOKDialog mHelpOKDialog;
    private ConfirmDialog mConfirmDialog;
    protected StatusManager<FinishDialog.STATE> mState = new StatusManager<FinishDialog.STATE>(FinishDialog.STATE.MAIN);
    private string mImageName = "LC_button_friendHelp";


    public override void Start()
    {
        // BuildDialog and OnFriendHelpPushed read the score and stars from this manager, so the
        // scene needs an object named PuzzleManager.
        this.mManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
        base.Start();
    }

    /// <summary>
    /// Starts an async load and yields one frame at a time until it reports DONE. BuildDialog then
    /// fetches the same atlas by key, and CloseProcess unloads it.
    /// </summary>
    public override IEnumerator BuildResource()
    {
        ResImage image = ResourceManager.LoadImageAsync("PUZZLE_CONTINUE_HUD", false);
        while (image.LoadState != ResourceInstance.LOADSTATE.DONE)
        {
            yield return null;
        }
        yield break;
    }

    public override void Update()
    {
        base.Update();
        switch (mState.GetStatus())
        {
            case STATE.WAIT:
                break;
            // In debug repeat mode, every frame spent in MAIN adds one life and retries. The added
            // life keeps retry from opening the heart dialog, so the dialog closes itself with
            // RETRY and no input.
            case STATE.MAIN:
                if (mGame.mDebugRepeatPlayMode)
                {
                    mGame.mPlayer.AddLifeCount(1);
                    OnRetryPushed(null);
                }
                break;
            // Entered from OnDialogAuthErrorClosed. mCallback is cleared first so the normal
            // choice callback never fires for this close. The auth callback then runs and the
            // dialog closes, and the move to WAIT stops this branch from running again on the next
            // frame.
            case STATE.AUTHERROR_RETURN_TITLE:
                SetClosedCallback(null);
                if (mAuthErrorCallback != null)
                    mAuthErrorCallback();
                Close();
                mState.Change(STATE.WAIT);
                break;
        }
        mState.Update();
    }

    public override void BuildDialog()
    {
        string title;
        // Daily challenges show the "Level" text plus the selected challenge number. A debug flag
        // adds the underlying series and stage number as superscript. Event stages use the event
        // name instead of the "Level" text.
        if (mGame.IsDailyChallengePuzzle)
        {
            title = Localization.Get("LevelInfo_Level") + mGame.SelectedDailyChallengeStageNo;
            if (mGame.mDebugDailyChallengeVisibleBaseStage)
            {
                // baseStageNo 表示
                title += "[sup](" + mGame.mCurrentStage.Series + mGame.mCurrentStage.DisplayStageNumber + ")[/sup]";
            }
        }
        else if (mGame.mEventMode)
        {
            title = this.mGame.mEventName + this.mGame.mCurrentStage.DisplayStageNumber;
        }
        else
        {
            title = Localization.Get("LevelInfo_Level") + this.mGame.mCurrentStage.DisplayStageNumber;
        }
        this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
        this.InitDialogTitle(title, null, null, 0, 0);

        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage atlas = ResourceManager.LoadImage("PUZZLE_CONTINUE_HUD").Image;
        UIFont font = GameMain.LoadFont();
        UISprite sprite = Util.CreateSprite("Character", base.gameObject, atlas);
        Util.SetSpriteInfo(sprite, "chara_miss", this.mBaseDepth + 4, new UnityEngine.Vector3(-160f, 100f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        UILabel descLabel = Util.CreateLabel("Desc", base.gameObject, font);
        Util.SetLabelInfo(descLabel, Localization.Get("Finish_Desc"), this.mBaseDepth + 3, new UnityEngine.Vector3(100f, 170f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
        descLabel.color = Def.DEFAULT_MESSAGE_COLOR;
        UILabel scoreLabel = Util.CreateLabel("Desc", base.gameObject, font);
        Util.SetLabelInfo(scoreLabel, Localization.Get("Score"), this.mBaseDepth + 3, new UnityEngine.Vector3(100f, 100f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
        scoreLabel.color = Def.DEFAULT_MESSAGE_COLOR;
        // Listed in index order, so fontKeys[d] is the image for digit d.
        string[] fontKeys = new string[]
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
        NumberImageString numberImageString = Util.CreateGameObject("Score", base.gameObject).AddComponent<NumberImageString>();
        numberImageString.Init(7, this.mManager.mScore, this.mBaseDepth + 3, 0.5f, UIWidget.Pivot.Center, false, image, false, fontKeys);
        numberImageString.transform.localPosition = new Vector3(100f, 60f, 0f);
        numberImageString.SetPitch(70f);
        UIButton retryButton = Util.CreateJellyImageButton("ButtonRetry", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(retryButton, "LC_button_retry", "LC_button_retry", "LC_button_retry", this.mBaseDepth + 4, new UnityEngine.Vector3(-115f, -224f, 0f), UnityEngine.Vector3.one);
        Util.AddImageButtonMessage(retryButton, this, "OnRetryPushed", UIButtonMessage.Trigger.OnClick);
        // For an event stage whose event has expired, a red outlined label is placed over the
        // retry button and the button is disabled. OnRetryPushed then ignores clicks on it, but
        // the map button still works.
        bool isExpired = false;
        if (Def.IsEventSeries(this.mGame.mCurrentStage.Series))
        {
            isExpired = this.mGame.IsSeasonEventExpired(this.mGame.mCurrentStage.EventID);
        }
        if (isExpired)
        {
            UILabel expiredLabel = Util.CreateLabel("ExpiredText", base.gameObject, font);
            Util.SetLabelInfo(expiredLabel, Localization.Get("EventExpired_Title"), this.mBaseDepth + 5, new UnityEngine.Vector3(-110f, -191f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
            expiredLabel.color = Color.red;
            expiredLabel.effectStyle = UILabel.Effect.Outline8;
            expiredLabel.effectColor = Color.white;
            expiredLabel.effectDistance = new UnityEngine.Vector2(2f, 2f);
            JellyImageButton jellyButton = retryButton.gameObject.GetComponent<JellyImageButton>();
            jellyButton.SetButtonEnable(false);
        }
        UIButton mapButton = Util.CreateJellyImageButton("ButtonNo", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(mapButton, "LC_button_map", "LC_button_map", "LC_button_map", this.mBaseDepth + 4, new UnityEngine.Vector3(115f, -224f, 0f), UnityEngine.Vector3.one);
        Util.AddImageButtonMessage(mapButton, this, "OnNoPushed", UIButtonMessage.Trigger.OnClick);

        // Nothing related to friend help is drawn unless the profile enables it and the initial
        // tutorial is finished.
        if (this.mGame.GameProfile.EnableFriendHelp && this.mGame.mTutorialManager.IsInitialTutorialCompleted())
        {
            mFriendHelpflg = this.mGame.mPlayer.SendFriendHelpStatus();
            int clearedStageNo;
            int clearedStageSubNo;
            Def.SplitStageNo(this.mGame.mCurrentStage.StageNumber, out clearedStageNo, out clearedStageSubNo);
            bool hasClearData;
            PlayerClearData playerClearData;
            // Help is withheld for sub-stages (sub number not zero), for the SM_EV series, and for
            // stages that already have clear data. The || short-circuits, so clear data is only
            // looked up when the first two checks fail. For example, a stage the player has
            // cleared before returns clear data, so it gets the gray sprite.
            if (clearedStageSubNo != 0 || mGame.mCurrentStage.Series == Def.SERIES.SM_EV || (hasClearData = this.mGame.mPlayer.GetStageClearData(this.mGame.mCurrentStage.Series, this.mGame.mCurrentStage.StageNumber, out playerClearData)))
            {
                mFriendHelpflg = false;
            }

            mImageName = "LC_button_friendHelp";
            // When help is allowed, a real button is created and its collider kept for later
            // disabling. Otherwise a plain gray sprite takes the same spot and can't be clicked.
            if (mFriendHelpflg)
            {
                mFriendHelpButton = Util.CreateJellyImageButton("ButtonHelp", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
                Util.SetImageButtonInfo(mFriendHelpButton, mImageName, mImageName, mImageName, this.mBaseDepth + 4, new UnityEngine.Vector3(0f, -223f, 0f), UnityEngine.Vector3.one);
                Util.AddImageButtonMessage(mFriendHelpButton, this, "OnFriendHelpPushed", UIButtonMessage.Trigger.OnClick);
                mColliderFriend = mFriendHelpButton.GetComponent<BoxCollider>();
            }
            else
            {
                sprite = Util.CreateSprite("ButtonHelp", base.gameObject, image);
                Util.SetSpriteInfo(sprite, mImageName, mBaseDepth + 4, new Vector3(0f, -223f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
                sprite.color = UnityEngine.Color.gray;
            }
        }


        // Each win condition has its own list of candidate boosters. Random.Range with int bounds
        // excludes the upper bound, so every candidate is equally likely; a CLEAN stage, for
        // example, shows TAP_BOMB2 or SELECT_ONE, each half the time. A win type not listed leaves
        // the list empty, and the tip falls back to WAVE_BOMB.
        List<Def.BOOSTER_KIND> boosterKinds = new List<Def.BOOSTER_KIND>();
        Def.TILE_KIND[] normaKindArray = this.mGame.mCurrentStage.GetNormaKindArray();
        Def.BOOSTER_KIND kind = Def.BOOSTER_KIND.WAVE_BOMB;
        switch (this.mGame.mCurrentStage.WinType)
        {
            case Def.STAGE_WIN_CONDITION.SCORE:
                boosterKinds.Add(Def.BOOSTER_KIND.WAVE_BOMB);
                boosterKinds.Add(Def.BOOSTER_KIND.RAINBOW);
                boosterKinds.Add(Def.BOOSTER_KIND.ADD_SCORE);
                break;
            case Def.STAGE_WIN_CONDITION.EATEN:
                boosterKinds.Add(Def.BOOSTER_KIND.RAINBOW);
                boosterKinds.Add(Def.BOOSTER_KIND.COLOR_CRUSH);
                break;
            case Def.STAGE_WIN_CONDITION.CLEAN:
                boosterKinds.Add(Def.BOOSTER_KIND.TAP_BOMB2);
                boosterKinds.Add(Def.BOOSTER_KIND.SELECT_ONE);
                break;
            case Def.STAGE_WIN_CONDITION.COLLECT:
                boosterKinds.Add(Def.BOOSTER_KIND.SELECT_ONE);
                boosterKinds.Add(Def.BOOSTER_KIND.SELECT_COLLECT);
                break;
            case Def.STAGE_WIN_CONDITION.DEFEAT:
                boosterKinds.Add(Def.BOOSTER_KIND.SKILL_CHARGE);
                boosterKinds.Add(Def.BOOSTER_KIND.COLOR_CRUSH);
                break;
            case Def.STAGE_WIN_CONDITION.ENEMY:
                boosterKinds.Add(Def.BOOSTER_KIND.TAP_BOMB2);
                boosterKinds.Add(Def.BOOSTER_KIND.BLOCK_CRUSH);
                break;
            case Def.STAGE_WIN_CONDITION.FIND:
                boosterKinds.Add(Def.BOOSTER_KIND.RAINBOW);
                boosterKinds.Add(Def.BOOSTER_KIND.SELECT_ONE);
                break;
            case Def.STAGE_WIN_CONDITION.GROWUP:
                boosterKinds.Add(Def.BOOSTER_KIND.TAP_BOMB2);
                boosterKinds.Add(Def.BOOSTER_KIND.BLOCK_CRUSH);
                break;
            case Def.STAGE_WIN_CONDITION.PAIR:
                boosterKinds.Add(Def.BOOSTER_KIND.SELECT_ONE);
                boosterKinds.Add(Def.BOOSTER_KIND.PAIR_MAKER);
                break;
        }
        if (boosterKinds.Count > 0)
        {
            kind = boosterKinds[UnityEngine.Random.Range(0, boosterKinds.Count)];
        }
        // The panel sprite's GameObject becomes the parent of the ribbon, icon, name and
        // description, so their positions are relative to the panel centre at (0, -100).
        sprite = Util.CreateSprite("BoosterInfo", base.gameObject, image);
        Util.SetSpriteInfo(sprite, "instruction_panel15", this.mBaseDepth + 4, new UnityEngine.Vector3(0f, -100f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(520, 140);
        GameObject boosterInfo_Root = sprite.gameObject;
        sprite = Util.CreateSprite("TitleRibbon", boosterInfo_Root, image);
        Util.SetSpriteInfo(sprite, "instruction_accessory10", this.mBaseDepth + 5, new UnityEngine.Vector3(0f, 60f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(480, 42);
        sprite = Util.CreateSprite("TitleMessage", boosterInfo_Root, image);
        Util.SetSpriteInfo(sprite, "LC_boosterTips_text", this.mBaseDepth + 6, new UnityEngine.Vector3(-138f, 62f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        sprite = Util.CreateSprite("Icon", boosterInfo_Root, image);
        // mBoosterData is indexed by the booster kind's integer value, so its order has to match
        // the enum.
        Util.SetSpriteInfo(sprite, this.mGame.mBoosterData[(int)kind].iconBuy, this.mBaseDepth + 5, new UnityEngine.Vector3(-190f, -4f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        sprite.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
        UILabel uILabel4 = Util.CreateLabel("Name", boosterInfo_Root, font);
        Util.SetLabelInfo(uILabel4, Localization.Get(this.mGame.mBoosterData[(int)kind].name), this.mBaseDepth + 6, new UnityEngine.Vector3(90f, 60f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
        uILabel4.color = Color.white;
        uILabel4.effectStyle = UILabel.Effect.Shadow;
        uILabel4.effectColor = Color.black;
        uILabel4 = Util.CreateLabel("Desc", boosterInfo_Root, font);
        Util.SetLabelInfo(uILabel4, Localization.Get(this.mGame.mBoosterData[(int)kind].recommendMessage), this.mBaseDepth + 5, new UnityEngine.Vector3(-120f, -8f, 0f), 22, 0, 0, UIWidget.Pivot.Left);
        uILabel4.overflowMethod = UILabel.Overflow.ShrinkContent;
        uILabel4.SetDimensions(340, 120);
        uILabel4.color = Def.DEFAULT_MESSAGE_COLOR;

        // Uses the same threshold of 3 as UpdateMugenHeartFinishInfo. When the panel is shown, the
        // description, score label and score digits move up to make room for it on the right.
        if ((int)this.mGame.mPlayer.Data.mMugenHeart >= 3)
        {
            sprite = Util.CreateSprite("MugenHeartInfo", base.gameObject, image);
            Util.SetSpriteInfo(sprite, "instruction_panel2", this.mBaseDepth + 4, new Vector3(104f, 40f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
            sprite.type = UIBasicSprite.Type.Sliced;
            sprite.SetDimensions(300, 85);
            GameObject mugenHeartRoot = sprite.gameObject;
            sprite = Util.CreateSprite("Icon", mugenHeartRoot, image);
            Util.SetSpriteInfo(sprite, "icon_heartinfinite", this.mBaseDepth + 5, new Vector3(-74f, -1f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
            uILabel4 = Util.CreateLabel("Desc", mugenHeartRoot, font);
            Util.SetLabelInfo(uILabel4, Localization.Get("LimitTimer_Title"), this.mBaseDepth + 5, new Vector3(45f, 25f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
            uILabel4.color = Def.DEFAULT_MESSAGE_COLOR;
            uILabel4.fontSize = 20;
            UILabel label = Util.CreateLabel("Time", mugenHeartRoot, font);
            Util.SetLabelInfo(label, "0:00", this.mBaseDepth + 5, new Vector3(45f, -10f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
            label.color = Color.red;
            label.fontSize = 45;
            base.StartCoroutine(this.UpdateMugenHeartFinishInfo(label));
            descLabel.transform.localPosition = new Vector3(100f, 190f, 0f);
            scoreLabel.transform.localPosition = new Vector3(100f, 150f, 0f);
            numberImageString.transform.localPosition = new Vector3(100f, 112f, 0f);
        }
    }

    /// <summary>
    /// Loops every frame for as long as the coroutine runs and writes the remaining seconds as
    /// m:ss. For example, 125 gives 2 and 5, shown as "2:05". Minutes are not capped, so 3725 shows
    /// "62:05". Zero or negative time, or falling below the threshold, shows "0:00".
    /// </summary>
    protected virtual IEnumerator UpdateMugenHeartFinishInfo(UILabel Time)
    {
        while (true)
        {
            if ((int)mGame.mPlayer.Data.mMugenHeart >= 3)
            {
                long totalSec = mGame.GetMugenHeartEndSec();
                if (0L < totalSec)
                {
                    long min = totalSec / 60L;
                    long sec = totalSec % 60L;
                    Util.SetLabelText(Time, string.Format("{0:0}:{1:00}", min, sec));
                }
                else
                {
                    // 0:00;
                    Util.SetLabelText(Time, "0:00");
                }
            }
            else
            {
                // 0:00;
                Util.SetLabelText(Time, "0:00");
            }
            yield return null;
        }
    }

    /// <summary>
    /// Ignored while a help dialog or heart dialog is open. With at least one friend, it opens
    /// FriendHelpDialog and passes it the stars from the manager. With no friends, it opens an
    /// OK-only notice at depth 70. The positive sound plays in both cases.
    /// </summary>
    public void OnFriendHelpPushed(GameObject go)
    {
        if (this.mHelpDialog == null && this.mBuyHeartDialog == null)
        {
            if (this.mGame.mPlayer.Friends.Count > 0)
            {
                this.mHelpDialog = Util.CreateGameObject("FriendhelpDialog", base.transform.parent.gameObject).AddComponent<FriendHelpDialog>();
                this.mHelpDialog.mStars = this.mManager.CheckGotStars();
                this.mHelpDialog.SetClosedCallback(new FriendHelpDialog.OnDialogClosed(this.OnFriendHelpDialogClosed));
            }
            else
            {
                this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
                string message = string.Format(Localization.Get("FriendHelp_Error00_Desc"), new object[0]);
                this.mConfirmDialog.Init(Localization.Get("FriendHelp_Error00_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
                this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
                this.mConfirmDialog.SetBaseDepth(70);
            }
            this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
        }
    }

    private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mConfirmDialog = null;
    }

    /// <summary>
    /// OK opens the success dialog. ERROR opens a network-error notice under ParentGameObject. Any
    /// other result opens nothing. In every case the help dialog is destroyed and its reference
    /// cleared, which unblocks retry, map and further help requests.
    /// </summary>
    public void OnFriendHelpDialogClosed(FriendHelpDialog.SELECT_ITEM i)
    {
        if (i == FriendHelpDialog.SELECT_ITEM.OK)
        {
            this.mHelpOKDialog = Util.CreateGameObject("FriendhelpDialog", base.transform.parent.gameObject).AddComponent<FriendHelpOKDialog>();
            this.mHelpOKDialog.SetClosedCallback(new FriendHelpOKDialog.OnDialogClosed(this.OnFriendHelpOKDialogClosed));
        }
        else if (i == FriendHelpDialog.SELECT_ITEM.ERROR)
        {

            mConfirmDialog = Util.CreateGameObject("FriendHelpNGDialog", ParentGameObject).AddComponent<ConfirmDialog>();
            string message = Localization.Get("Network_Error_Desc01") + Localization.Get("Network_ErrorTwo_Desc");
            mConfirmDialog.Init(Localization.Get("FriendHelp_Error00_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);

            mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnFriendHelpErrorDialogClosed));


        }
        UnityEngine.Object.Destroy(this.mHelpDialog.gameObject);
        this.mHelpDialog = null;
    }

    /// <summary>
    /// Marks help as sent: the button turns gray and its collider is zeroed so it can't be used
    /// again, and then the success dialog is destroyed.
    /// </summary>
    public void OnFriendHelpOKDialogClosed(FriendHelpOKDialog.SELECT_ITEM i)
    {
        Util.SetImageButtonGraphic(this.mFriendHelpButton, this.mImageName, this.mImageName, this.mImageName);
        Util.SetImageButtonColor(this.mFriendHelpButton, Color.gray);
        if (this.mColliderFriend != null)
        {
            this.mColliderFriend.size = Vector3.zero;
        }
        UnityEngine.Object.Destroy(this.mHelpOKDialog.gameObject);
    }

    private void OnFriendHelpErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
        this.mConfirmDialog = null;
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// The tutorial only runs when the help button exists and FRIEND_HELP_0 is not yet complete.
    /// Both tutorial callbacks mark it complete, and the arrow points at the help button.
    /// </summary>
    public override void OnOpenFinished()
    {
        if (!this.mFriendHelpflg)
        {
            return;
        }
        if (!this.mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.FRIEND_HELP_0, false))
        {
            this.mGame.mTutorialManager.TutorialStart(Def.TUTORIAL_INDEX.FRIEND_HELP_0, 
                this.mGame.mAnchor.gameObject, (Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem) =>
            {
                this.mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.FRIEND_HELP_0);
            }, 
            
            (Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem) =>
            {
                this.mGame.mTutorialManager.TutorialComplete (Def.TUTORIAL_INDEX.FRIEND_HELP_0);
            }, false);
            this.mGame.mTutorialManager.SetTutorialArrow(this.mGame.mAnchor.gameObject, this.mFriendHelpButton.gameObject, false, 80, Def.DIR.NONE);
        }

    }

    /// <summary>
    /// Hands off to a coroutine, because the unload step has to be waited on before the callback
    /// runs.
    /// </summary>
    public override void OnCloseFinished()
    {
        base.StartCoroutine(this.CloseProcess());
    }

    /// <summary>
    /// Releases the atlas loaded in BuildResource and waits until unused assets are unloaded. Only
    /// then does the caller receive the choice, so the caller's next scene work starts after
    /// cleanup.
    /// </summary>
    public IEnumerator CloseProcess()
    {
        ResourceManager.UnloadImage("PUZZLE_CONTINUE_HUD", false);
        yield return base.StartCoroutine(this.UnloadUnusedAssets());
        if (this.mCallback != null)
        {
            this.mCallback(this.mSelectItem);
        }
    }

    /// <summary>
    /// The back key takes the map path, with the same state and busy checks.
    /// </summary>
    public override void OnBackKeyPress()
    {
        this.OnNoPushed(null);
    }

    /// <summary>
    /// Ignored while busy or while a help dialog is open. go is non-null for a real click, so the
    /// disabled retry button of an expired event is rejected; debug repeat passes null and skips
    /// that check. With no lives left, a heart dialog opens at depth 65 and the state becomes WAIT
    /// instead of closing; otherwise the dialog closes with RETRY.
    /// </summary>
    public void OnRetryPushed(GameObject go)
    {
        if (!this.GetBusy() && this.mHelpDialog == null)
        {
            if (go != null && !go.GetComponent<JellyImageButton>().IsEnable())
            {
                return;
            }
            if (this.mGame.mPlayer.LifeCount < 1)
            {
                GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.HEART_STAGE;
                this.mBuyHeartDialog = Util.CreateGameObject("HeartDialog", base.transform.parent.gameObject).AddComponent<BuyHeartDialog>();
                this.mBuyHeartDialog.SetBaseDepth(65);
                this.mBuyHeartDialog.Place = 1;
                this.mBuyHeartDialog.SetClosedCallback(new BuyHeartDialog.OnDialogClosed(this.OnHeartDialogClosed));
                this.mBuyHeartDialog.SetAuthErrorClosedCallback(new ConnectAuthParam.OnUserTransferedHandler(this.OnDialogAuthErrorClosed));
                this.mState.Change(FinishDialog.STATE.WAIT);
            }
            else
            {
                this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
                this.mGame.PlaySe("VOICE_024", 2, 1f, 0f);
                this.mSelectItem = FinishDialog.SELECT_ITEM.RETRY;
                this.Close();
            }
        }
    }

    /// <summary>
    /// Works only in MAIN, so the map path is blocked while the heart dialog is open or after an
    /// auth-error close.
    /// </summary>
    public void OnNoPushed(GameObject go)
    {
        if (this.mState.GetStatus() != FinishDialog.STATE.MAIN)
        {
            return;
        }
        if (!this.GetBusy() && this.mHelpDialog == null)
        {
            this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
            this.mGame.PlaySe("VOICE_027", 2, 1f, 0f);
            this.mSelectItem = FinishDialog.SELECT_ITEM.NO;
            this.Close();
        }
    }

    /// <summary>
    /// Any result puts the state back to MAIN without retrying, so the player has to press retry
    /// again, now possibly with a life.
    /// </summary>
    public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
    {
        mState.Change(FinishDialog.STATE.MAIN);
        this.mBuyHeartDialog = null;
    }

    public void SetClosedCallback(FinishDialog.OnDialogClosed callback)
    {
        this.mCallback = callback;
    }



    /// <summary>
    /// Reported by the heart dialog. The close itself is done by Update on the next frame, from the
    /// AUTHERROR_RETURN_TITLE state.
    /// </summary>
    public void OnDialogAuthErrorClosed()
    {
        mState.Change(FinishDialog.STATE.AUTHERROR_RETURN_TITLE);
    }
    /// <summary>
    /// Invoked once from Update when an auth error closes this dialog; it may be null.
    /// </summary>
    private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;
    public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
    {
        this.mAuthErrorCallback = callback;
    }
}

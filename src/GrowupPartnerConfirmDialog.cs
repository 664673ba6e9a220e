/*
 * Shows a confirmation dialog for raising one companion's level by one. It builds the companion's
 * animated figure, badges for the current and next level, a text for the next level, and a growth
 * button. Init must run first with a companion number, because BuildResource and BuildDialog read
 * the CompanionData it looks up. BuildDialog positions the Partner that BuildResource created, so
 * the resource step must come first. While MAP_LEVEL9_7 is incomplete and the player's series-0
 * stage level is 900, BuildDialog withholds the growth button and starts MAP_LEVEL9_3, and Update
 * adds the button once MAP_LEVEL9_5 is current. Closing destroys the figure, unloads unused
 * assets, then reports PLAY, CANCEL or BACK through the closed callback.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GrowupPartnerConfirmDialog : DialogBase
{
	/// <summary>
	/// Container created in BuildDialog that holds mConfirmSelectGO.
	/// </summary>
	GameObject mScrollGO = null;

    float mStateTime = 0.0f;

    /// <summary>
    /// Parent of the level badges, the text and the growth button; Update attaches its
    /// tutorial-created button here, so BuildDialog must have created it first.
    /// </summary>
    GameObject mConfirmSelectGO;

    /// <summary>
    /// Set by BuildDialog in the normal case, or by Update on the tutorial path where BuildDialog
    /// skipped it.
    /// </summary>
    UIButton mGrowUpbutton;

    UISprite mSelectedPartner;

    UISprite mSelectedPartnerLvl;

    UISprite mSelectedPartnerAfterLvl;

    /// <summary>
    /// Result handed to the closed callback: PLAY from the growth button or a list pick, CANCEL
    /// from OnCancelPushed, BACK from the cancel button or back key.
    /// </summary>
    public enum SELECT_ITEM
    {
        PLAY = 0,
        CANCEL,
        BACK
    }

    public enum STATE
    {
        MAIN = 0,
		WAIT,
    }

    public delegate void OnDialogClosed(SELECT_ITEM i);

    /// <summary>
    /// Defaults to PLAY, so a close that passes through no handler still reports PLAY.
    /// </summary>
    SELECT_ITEM mSelectItem = SELECT_ITEM.PLAY;

	Partner mPartner = null;

    CompanionData mCompanionData = null;

    OnDialogClosed mCallback = null;

    /// <summary>
    /// OnCancelPushed, OnPartnerPushedFromList and OnBackToCompanionPushed act only in MAIN; Update
    /// switches to WAIT after making the tutorial button, and SetInputEnabled moves between the
    /// two.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    public bool IsReplayStamp { get; private set; }

    AccessoryData mData = null;

    public AccessoryData.ACCESSORY_TYPE AccessoryType;

    public AccessoryData Data
    {
        get
        {
            return mData;
        }
    }

    public bool CanRepeat { get; set; }

    /// <summary>
    /// Index into mGame.mCompanionData, also overwritten by OnPartnerPushedFromList.
    /// </summary>
    public  int SelectedPartnerNo { get; private set; }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// A null companion entry is only logged; the build steps read its index, maxLevel and
    /// motionType, so a valid entry is required before the dialog builds.
    /// </summary>
    public void Init(AccessoryData a_data, int mSelectedPartnerNo, bool a_close, AccessoryData.ACCESSORY_TYPE a_type)
    {
        mData = a_data;
        SelectedPartnerNo = mSelectedPartnerNo;
        mCompanionData = mGame.mCompanionData[mSelectedPartnerNo];
        IsReplayStamp = a_close;
        AccessoryType = a_type;
        if (mCompanionData == null)
        {
            JALTAROLog.E("Companion Data is NULL !!!");
        }
    }

    /// <summary>
    /// Sets only the flag and leaves companion data and number untouched.
    /// </summary>
    public void Init(bool a_close)
    {
        IsReplayStamp = a_close;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// While busy only the state machine advances; otherwise MAIN waits for the MAP_LEVEL9_5
    /// tutorial step to create the growth button.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (GetBusy())
        {
            mState.Update();
            return;
        }

        switch (mState.GetStatus())
        {
        case STATE.MAIN:
            if (mGame.mTutorialManager.IsTutorialPlaying() && mGame.mTutorialManager.GetCurrentTutorial() == Def.TUTORIAL_INDEX.MAP_LEVEL9_5)
            {
                // nowLevel stays 0 when no entry has Series 0, so the button branch is skipped.
                int nowLevel = 0;
                List<PlayStageParam> playeList = mGame.mPlayer.PlayStage;
    			for (int i = 0; i < playeList.Count; i++) {
    				if(playeList[i].Series == 0){
    					nowLevel = playeList[i].Level;
    					break;
    				}
    			}
                
                // For example, a first series-0 entry with Level 900 creates the button; any other
                // level leaves MAIN unchanged and this check runs again next frame.
                if (nowLevel == 900)
                {
                    JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
                    mGrowUpbutton = Util.CreateJellyImageButton("ButtonPlay", mConfirmSelectGO.gameObject, hudImage);
                    Util.SetImageButtonInfo(mGrowUpbutton, "LC_button_growth", "LC_button_growth", "LC_button_growth", mBaseDepth + 3, new Vector3(0, -129, 0), Vector3.one);
                    Util.AddImageButtonMessage(mGrowUpbutton, this, "OnOKPushed", UIButtonMessage.Trigger.OnClick);

                    // The arrow is removed and MAP_LEVEL9_5 completed before the finger points at
                    // the new button, which AddAllowedButton then registers.
                    mGame.mTutorialManager.DeleteTutorialPointArrow();
                    mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.MAP_LEVEL9_5);
                    mGame.mTutorialManager.SetTutorialFinger(mGrowUpbutton.gameObject, mGrowUpbutton.gameObject, Def.DIR.NONE, 100);
                    mGame.mTutorialManager.AddAllowedButton(mGrowUpbutton.gameObject);
                
                    // Moving to WAIT keeps this branch from creating another button on every later
                    // frame.
                    mState.Change(STATE.WAIT);
                }
            }
            break;
        }

        mState.Update();
    }

    /// <summary>
    /// Coroutine that creates the Partner at the companion's current level and yields one frame at
    /// a time until its load reports finished.
    /// </summary>
    public override IEnumerator BuildResource()
    {
        mPartner = Util.CreateGameObject("Partner", this.gameObject).AddComponent<Partner>();
        mPartner.transform.localPosition = Vector3.zero;
        int level = mGame.mPlayer.GetCompanionLevel(mCompanionData.index, true);
        mPartner.Init(mCompanionData.index, Vector3.zero, 1.0f, level, this.gameObject, true, mBaseDepth + 2,false);

        // パートナーのロードが完了するまで待つ
        while (!mPartner.IsPartnerLoadFinished())
        {
            yield return 0;
        }
    }
	/// <summary>
	/// HUD image kept as a field; BuildDialog uses it for the badges, button and shadow.
	/// </summary>
	JALTAROImage atlas;
    public override void BuildDialog()
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, mBaseZ);



        // Atlas 
        atlas = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage iconImage = ResourceManager.LoadImage("ICON").Image;

        // フォント
        UIFont font = GameMain.LoadFont();

        InitDialogFrame(DIALOG_SIZE.LARGE);
        string title = Localization.Get("GetLevelup_Title_00");
		InitDialogTitle(title);
        // メッセ？ジ
        UILabel label = Util.CreateLabel("Title",mTitleBoard.gameObject, font);
        Util.SetLabelInfo(label, string.Empty, mBaseDepth + 4, new Vector3(32, -4, 0), 38, 0, 0, UIWidget.Pivot.Center);
        label.color = Def.DEFAULT_MESSAGE_COLOR;
        title = Util.MakeLText("GetLevelup_Title_00");
        Util.SetLabelText(label, title);
        DialogBase.SetDialogLabelEffect(label);
        label.fontSize = 38;

        JALTAROImage HUDImage = ResourceManager.LoadImage("HUD").Image;
        UISprite levelUpIcon = Util.CreateSprite("IconLVUP", mTitleBoard.gameObject, HUDImage);
        Util.SetSpriteInfo(levelUpIcon, "icon_level", mBaseDepth + 1, new Vector3(-148, 1, 0), Vector3.one, false);


        //Partner
        mScrollGO = Util.CreateGameObject("ScrollGO", this.gameObject);
        mConfirmSelectGO = Util.CreateGameObject("ConfirmSelectGO", mScrollGO);
        mConfirmSelectGO.transform.localPosition = new Vector3(0, -99, 0);

        label = Util.CreateLabel("ConfirmPartner", mConfirmSelectGO.gameObject, font);
        title = Util.MakeLText("Growup_ConfirmPartner");
        Util.SetLabelInfo(label, title, mBaseDepth + 3, new Vector3(0f, 300, 0), 30, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.SetDimensions(mDialogFrame.width - 30, 30);
        label.fontSize = 30;
        label.color = Def.DEFAULT_MESSAGE_COLOR;

        mSelectedPartner = Util.CreateSprite("SelectedPartner", this.gameObject, iconImage);

        // Level drives the badges and the text key below.
        int level = mGame.mPlayer.GetCompanionLevel(SelectedPartnerNo, true);

        //Lvl
        mSelectedPartnerAfterLvl = Util.CreateSprite("SelectedPartnerAfterLvl", mSelectedPartner.gameObject, atlas);
        //Lvl switch

        UISprite currentLevelSprite = Util.CreateSprite("Lvlleft", mConfirmSelectGO.gameObject, atlas);
        // Current badge name is built from the level, e.g. level 2 gives "lv_2_2".
        string spriteName = "lv_" + level + "_2";
        Util.SetSpriteInfo(currentLevelSprite, spriteName, mBaseDepth + 1, new Vector3(-79, -28, 0), Vector3.one, false);

        UISprite nextLevelSprite = Util.CreateSprite("Lvlright", mConfirmSelectGO.gameObject, atlas);
        // If the next level is below maxLevel the normal table is used, otherwise the max table;
        // with maxLevel 5, level 3 reads the normal entry 4 and level 4 reads the max entry 5.
        if (level + 1 < mCompanionData.maxLevel)
        {
            spriteName = Def.CharacterViewLevelImageTbl[level + 1];
        }
        else {
            spriteName = Def.CharacterViewLevelMaxImageTbl[level + 1];
        }
        Util.SetSpriteInfo(nextLevelSprite, spriteName, mBaseDepth + 1, new Vector3(79, -28, 0), Vector3.one, false);

        UISprite arrowSprite = Util.CreateSprite("Lvlmid_arrow", mConfirmSelectGO.gameObject, atlas);
        spriteName = "arrow2";
        Util.SetSpriteInfo(arrowSprite, spriteName, mBaseDepth + 1, new Vector3(0, -28, 0), Vector3.one, false);
        // Key is "PartnerDesc_Common" plus the next level, with "_02" added only when motionType
        // is nonzero and level is 3; level 3 with motionType 1 gives "PartnerDesc_Common4_02".
        if (mCompanionData.motionType == 0)
        {
            title = Util.MakeLText(("PartnerDesc_Common" + (level + 1)));
        }
        else if (level == 3){
            title = Util.MakeLText(("PartnerDesc_Common" + (level + 1) + "_02"));
        }
        else
        {
            title = Util.MakeLText(("PartnerDesc_Common" + (level + 1)));
        }

        label = Util.CreateLabel("lvldesk_Down", mConfirmSelectGO.gameObject, font);
        Util.SetLabelInfo(label, title, mBaseDepth + 3, new Vector3(0, -74, 0), 30, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.SetDimensions(mDialogFrame.width - 30, 30);
        label.fontSize = 26;

        // Stays true unless the tutorial branch below takes over button creation.
        bool createButton = true;
        if (!mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL9_7, false)){
            int nowLevel = 0;
            List<PlayStageParam> playeList = mGame.mPlayer.PlayStage;
			for (int i = 0; i < playeList.Count; i++) {
				if(playeList[i].Series == 0){
					nowLevel = playeList[i].Level;
					break;
				}
			}
			
            // Completes MAP_LEVEL9_2, starts MAP_LEVEL9_3 under ParentGameObject and points an
            // arrow at the text label; the button is withheld so Update can create it later.
            if (nowLevel == 900){
                mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.MAP_LEVEL9_2);
                mGame.mTutorialManager.TutorialStart(
                    Def.TUTORIAL_INDEX.MAP_LEVEL9_3,
                    ParentGameObject,
                    this.OnTutorialMessageFinished,
                    this.OnTutorialMessageClosed,
                    true
                );
                mGame.mTutorialManager.SetTutorialPoint1Arrow(gameObject, label.gameObject, false, 100, Def.DIR.NONE);
                createButton = false;
            }
        }

        if (createButton)
        {
			mGrowUpbutton = Util.CreateJellyImageButton("ButtonPlay", mConfirmSelectGO.gameObject, atlas);
            Util.SetImageButtonInfo(mGrowUpbutton, "LC_button_growth", "LC_button_growth", "LC_button_growth", mBaseDepth + 3, new Vector3(0, -129, 0), Vector3.one);
            Util.AddImageButtonMessage(mGrowUpbutton, this, "OnOKPushed", UIButtonMessage.Trigger.OnClick);
        }
        // mPartner comes from BuildResource; tall companions get scale 0.5, others 0.58.
        mPartner.SetPartnerUIScreenDepth(mBaseDepth + 2);
		if(mCompanionData.IsTall()){
	        mPartner.SetPartnerScreenScale(0.5f);
		}else{
	        mPartner.SetPartnerScreenScale(0.58f);
		}
        mPartner.SetPartnerScreenPos(new Vector3(0, -98, 0));
        mPartner.SetPartnerScreenEnable(true);
        mPartner.MakeUIShadow(atlas, "character_foot2", mBaseDepth + 1);
        // Cancel button routes to OnBackToCompanionPushed, so it reports BACK, not CANCEL.
        CreateCancelButton("OnBackToCompanionPushed");
    }

    /// <summary>
    /// Completes the given step and starts whatever TutorialComplete returns next; on reaching
    /// MAP_LEVEL9_5 the arrow is removed, the step Update waits for.
    /// </summary>
    public void OnTutorialMessageFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        Def.TUTORIAL_INDEX nextTutorial = mGame.mTutorialManager.TutorialComplete(index);
        if (nextTutorial != Def.TUTORIAL_INDEX.NONE)
        {
            TutorialStart(nextTutorial);
            if (nextTutorial == Def.TUTORIAL_INDEX.MAP_LEVEL9_5)
            {
                mGame.mTutorialManager.DeleteTutorialPointArrow();
            }
        }
    }

    /// <summary>
    /// Starts a tutorial step anchored on mGame.mAnchor with this dialog's two handlers.
    /// </summary>
    private void TutorialStart(Def.TUTORIAL_INDEX index)
    {
        mGame.mTutorialManager.TutorialStart(index,
                                             mGame.mAnchor.gameObject,
                                             this.OnTutorialMessageClosed,
                                             this.OnTutorialMessageFinished);
    }

    /// <summary>
    /// Completes the step and chains to the next one, without the arrow handling of
    /// OnTutorialMessageFinished.
    /// </summary>
    public void OnTutorialMessageClosed(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        Def.TUTORIAL_INDEX nextTutorial = mGame.mTutorialManager.TutorialComplete(index);
        if (nextTutorial != Def.TUTORIAL_INDEX.NONE)
        {
            TutorialStart(nextTutorial);
        }
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnOpening()
    {
        base.OnOpening();
    }

    public override void OnOpenFinished()
    {
        base.OnOpenFinished();
    }

    /// <summary>
    /// The figure is destroyed before the unload so its assets can be released.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (mPartner != null)
        {
            GameObject.Destroy(mPartner.gameObject);
        }

        StartCoroutine(CloseProcess());
    }

    /// <summary>
    /// Waits for the unload to finish, so the callback always runs after assets are released.
    /// </summary>
    public IEnumerator CloseProcess()
    {
        yield return StartCoroutine(UnloadUnusedAssets());

        // コールバック実行
        if (mCallback != null)
        {
            mCallback(mSelectItem);
        }
    }

    /// <summary>
    /// Back key follows the same path as the cancel button and reports BACK.
    /// </summary>
    public override void OnBackKeyPress()
    {
        OnBackToCompanionPushed(null);
    }

    /// <summary>
    /// Checks only busy, not MAIN, so the tutorial-created button still works after Update switches
    /// to WAIT.
    /// </summary>
    public void OnOKPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }
        mGame.PlaySe("SE_POSITIVE", -1);
        mSelectItem = SELECT_ITEM.PLAY;
        Close();
    }

    public void OnCancelPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        mGame.PlaySe("SE_NEGATIVE", -1);
        
        mSelectItem = SELECT_ITEM.CANCEL;
        Close();
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }

    /// <summary>
    /// true resets to MAIN, re-enabling the state-checked handlers; false resets to WAIT.
    /// </summary>
    public void SetInputEnabled(bool _enable)
    {
        if (_enable == true)
        {
            mState.Reset(STATE.MAIN, true);
        }
        else {
            mState.Reset(STATE.WAIT, true);
        }
    }

    /// <summary>
    /// Parses the number after the first underscore of the object name, e.g. "Icon_3" gives 3;
    /// parsing happens before the busy and state checks, so the number can change even when the
    /// close is refused.
    /// </summary>
    public void OnPartnerPushedFromList(GameObject a_go)
    {
        if (a_go != null)
        {
            string name = a_go.name;
            if (name.Contains("_"))
            {
                string[] fields = name.Split('_');
                if (fields.Length > 1)
                {
                    int categoryIndex = int.Parse(fields[1]);
                    SelectedPartnerNo = categoryIndex;
                }
            }
        }
        if (GetBusy())
        {
            return;
        }
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        mSelectItem = SELECT_ITEM.PLAY;
        Close();
    }
    
    /// <summary>
    /// Ignored while busy or outside MAIN; otherwise plays the negative sound and closes with BACK.
    /// </summary>
    public void OnBackToCompanionPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        mGame.PlaySe("SE_NEGATIVE", -1);

        mSelectItem = SELECT_ITEM.BACK;
        Close();
    }
}

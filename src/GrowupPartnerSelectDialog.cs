/*
 * Lets the player pick which companion to level up from a scrolling list built from
 * PartnerListItem data. Only unlocked companions below max level get a tappable icon, and a
 * counter of owned growth items appears when no AccessoryData was given. The list is created in
 * OnOpenFinished after the dialog has opened, and OnCreateIconListItem fills each row; tapping an
 * icon records the companion number parsed from its name and closes with PLAY. Update drives a
 * tutorial sequence: with MAP_LEVEL9_1_2 current it points at the cancel button, then with
 * MAP_LEVEL9_2 it points a finger at companion 0's icon. On close the callback receives the result
 * and the dialog destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GrowupPartnerSelectDialog : DialogBase
{

	public enum SELECT_ITEM
	{
		PLAY = 0,
        CANCEL
	}


	public enum STATE
	{
		MAIN = 0,
        TUTORIAL,
		WAIT,
	}

	public delegate void OnDialogClosed (SELECT_ITEM i);

    /// <summary>
    /// Defaults to CANCEL, so a close without a tapped icon reports CANCEL.
    /// </summary>
    SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;

	OnDialogClosed mCallback = null;

	//dialog内のボタン
    UIButton mInTutorialButton;

	UIButton mCancelButton;

    /// <summary>
    /// Tutorial flow is MAIN, then TUTORIAL, then WAIT; OnCancelPushed acts only in MAIN, while
    /// OnCharacterPushed checks only busy.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    AccessoryData mData = null;

    public AccessoryData.ACCESSORY_TYPE AccessoryType;

    public AccessoryData Data
    {
        get
        {
            return mData;
        }
    }

    public bool IsCloseButton { get; private set; }

    /// <summary>
    /// Reset to 0 by the three-argument Init and set by OnCharacterPushed.
    /// </summary>
    public int SelectedPartnerNo { get; private set; }

    public bool CanRepeat { get; set; }

	/// <summary>
	/// Layout built in BuildDialog and used by ListOpen; the list itself exists only after opening
	/// finishes.
	/// </summary>
	SMVerticalListInfo mIconListInfo;
	SMVerticalList mIconList = null;
	GameObject mListCenter;
    /// <summary>
    /// Last growth count shown, compared with the player's count each frame to avoid rewriting the
    /// label.
    /// </summary>
    int mGrowthDisplayNum;
    UISprite mGrowthNumFrame = null;
    UILabel mGrowthNumLabel = null;
	public override void Start ()
	{
		base.Start ();
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

    /// <summary>
    /// Besides storing the arguments, resets the selection to 0.
    /// </summary>
    public void Init(AccessoryData a_data, bool a_close, AccessoryData.ACCESSORY_TYPE a_type)
    {
        mData = a_data;
        SelectedPartnerNo = 0;
		IsCloseButton = a_close;
        AccessoryType = a_type;
    }

    public void Init(bool a_close)
    {
        IsCloseButton = a_close;
    }

    /// <summary>
    /// While busy only the state machine advances; otherwise the tutorial steps are checked and the
    /// growth counter refreshed.
    /// </summary>
    public override void Update()
    {
        base.Update();

		if (GetBusy()){
            mState.Update();
            return;
		}

		switch (mState.GetStatus()){
        case STATE.MAIN:
                // Requires the tutorial button, so nothing happens until the list has built
                // companion 0's row.
                if (mInTutorialButton != null && 
                    mGame.mTutorialManager.IsTutorialPlaying() && 
                    mGame.mTutorialManager.GetCurrentTutorial() == Def.TUTORIAL_INDEX.MAP_LEVEL9_1_2)
                {
                    // nowLevel stays 0 without a series-0 entry, and the tutorial stays in MAIN.
                    int nowLevel = 0;
                    List<PlayStageParam> playeList = mGame.mPlayer.PlayStage;
    				for (int i = 0; i < playeList.Count; i++) {
    					if(playeList[i].Series == 0){
    						nowLevel = playeList[i].Level;
    						break;
    					}
    				}
                    if (nowLevel == 900)
                    {
                        mGame.mTutorialManager.SetTutorialArrow(mCancelButton.gameObject, mCancelButton.gameObject, false, 80, Def.DIR.NONE);
                        // TUTORIAL waits for MAP_LEVEL9_2, which the confirm dialog completes when
                        // it starts MAP_LEVEL9_3.
                        mState.Change(STATE.TUTORIAL);
                    }
                }
                break;
        case STATE.TUTORIAL:
                if (mGame.mTutorialManager.IsTutorialPlaying() && 
                    mGame.mTutorialManager.GetCurrentTutorial() == Def.TUTORIAL_INDEX.MAP_LEVEL9_2)
                    {
                        int nowLevel = 0;
                        List<PlayStageParam> playeList = mGame.mPlayer.PlayStage;
        				for (int i = 0; i < playeList.Count; i++) {
        					if(playeList[i].Series == 0){
        						nowLevel = playeList[i].Level;
        						break;
        					}
        				}
                        if (nowLevel == 900)
                        {
                            // The finger moves to companion 0's icon, which is then registered as
                            // an allowed button.
                            mGame.mTutorialManager.SetTutorialFinger(mInTutorialButton.gameObject, mInTutorialButton.gameObject, Def.DIR.NONE, 100);
                            mGame.mTutorialManager.SetTutorialArrowOffset(0, -40f);
                            mGame.mTutorialManager.AddAllowedButton(mInTutorialButton.gameObject);
                        
                            // WAIT stops both tutorial branches from repeating on later frames.
                            mState.Change(STATE.WAIT);
                        }
                    }
                break;
        }
        mState.Update();
        // Runs on every non-busy frame, after the state update.
        UpdateGrowthDisp();
    }

    public override void BuildDialog ()
	{
		/** フォント */
		UIFont font = GameMain.LoadFont ();

        InitDialogFrame(DIALOG_SIZE.LARGE);
		string title = string.Empty;



		InitDialogTitle(title);

        // Tittle setting.
        UILabel label = Util.CreateLabel("Title", mTitleBoard.gameObject, font);
        Util.SetLabelInfo(label, string.Empty, mBaseDepth + 4, new Vector3(32, -4, 0), 38, 0, 0, UIWidget.Pivot.Center);
        label.color = Def.DEFAULT_MESSAGE_COLOR;
        title = Util.MakeLText("GetLevelup_Title_00");
        Util.SetLabelText(label, title);
        DialogBase.SetDialogLabelEffect(label);
        label.fontSize = 38;

        JALTAROImage HUDImage = ResourceManager.LoadImage("HUD").Image;
        UISprite ic = Util.CreateSprite("IconLVUP", mTitleBoard.gameObject, HUDImage);
        Util.SetSpriteInfo(ic, "icon_level", mBaseDepth + 1, new Vector3(-148, 1, 0), Vector3.one, false);


        // The list is built later in ListOpen.
        mIconListInfo = new SMVerticalListInfo(4, 490, 410, 4, 490, 410, 1, 130, 0);

        label = Util.CreateLabel("DescTop", gameObject, font);
        Util.SetLabelInfo(label, Localization.Get("GetLevelup_Desk"), mBaseDepth + 2, new Vector3(0, 222, 0), 26, 0, 0, UIWidget.Pivot.Center);
        label.color = Def.DEFAULT_MESSAGE_COLOR;

        label = Util.CreateLabel("DescBot", gameObject, font);
        Util.SetLabelInfo(label, Localization.Get("GetLevelupAction_Desk"), mBaseDepth + 2, new Vector3(0, -248, 0), 26, 0, 0, UIWidget.Pivot.Center);
        label.color = Def.DEFAULT_MESSAGE_COLOR;

        // Kept so the MAIN tutorial step can point at it.
        mCancelButton = CreateCancelButton("OnCancelPushed");

        // The growth counter appears only when Init gave no AccessoryData.
        if (mData == null)
        {
            CreateGrowthWindow();
        }
	}
    
    /// <summary>
    /// Returns without a dialog frame; places the counter below the frame, then OnScreenChanged
    /// moves it for the current orientation.
    /// </summary>
    private void CreateGrowthWindow()
    {
        if (mDialogFrame == null) { return; }

        Vector2 frameSize = mDialogFrame.localSize;
        // Landscape orientations use mGemFramePositionOffsetL, all others
        // mGemFramePositionOffsetP.
        Vector3 framePosOffset = (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft
            || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
                                 ? mGemFramePositionOffsetL
                                 : mGemFramePositionOffsetP;

        // Atlas 
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        // フォント
        UIFont font = GameMain.LoadFont();

        mGrowthNumFrame = Util.CreateSprite("GrowthFrame", gameObject, image);
        Util.SetSpriteInfo(mGrowthNumFrame, "instruction_panel8", mBaseDepth, 
                           new Vector3(0 + framePosOffset.x, -frameSize.y / 2 - 30 + framePosOffset.y, 0),
                           Vector3.one, false, UIWidget.Pivot.Center);
        mGrowthNumFrame.type = UIBasicSprite.Type.Sliced;
        mGrowthNumFrame.SetDimensions(190, 70);

        UISprite growthIcon = Util.CreateSprite("GrowthIcon", mGrowthNumFrame.gameObject, image);
        Util.SetSpriteInfo(growthIcon, "growth_panel", mBaseDepth+1,
                           new Vector3(-4, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);

        // Initial count of the GROWTH consumable, shown as the label text.
        mGrowthDisplayNum = mGame.mPlayer.GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.SURPPORT_ITEM.GROWTH);
        mGrowthNumLabel = Util.CreateLabel("GrowthNum", mGrowthNumFrame.gameObject, font);
        Util.SetLabelInfo(mGrowthNumLabel, string.Empty + mGrowthDisplayNum, mBaseDepth + 2, new Vector3(16, -2, 0), 26, 0, 0, UIWidget.Pivot.Center);
        mGrowthNumLabel.color = Def.DEFAULT_MESSAGE_COLOR;

        OnScreenChanged(Util.ScreenOrientation);
    }

    /// <summary>
    /// Does nothing until CreateGrowthWindow has made the frame; the label is rewritten only when
    /// the count changed.
    /// </summary>
    private void UpdateGrowthDisp()
    {
        if (mGrowthNumFrame != null)
        {
            if (mGrowthDisplayNum != mGame.mPlayer.GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.SURPPORT_ITEM.GROWTH))
            {
                mGrowthDisplayNum = mGame.mPlayer.GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.SURPPORT_ITEM.GROWTH);
                mGrowthNumLabel.text = mGrowthDisplayNum.ToString();
            }
        }
    }

    /// <summary>
    /// Portrait puts the counter at x -194, y -height/2 - 30; landscape at x width/2 + 95, y
    /// -height/2 + 50, each plus its offset; a 540x600 frame in landscape gives (365, -250) before
    /// offsets.
    /// </summary>
    public override void OnScreenChanged(ScreenOrientation o)
    {
        if (mGrowthNumFrame == null) { return; }
        Vector2 frameSize = mDialogFrame.localSize;
        // Background frame position.
        if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
        {
            mGrowthNumFrame.transform.localPosition = new Vector3(-194 + mGemFramePositionOffsetP.x,
                                                                  -frameSize.y / 2 - 30 + mGemFramePositionOffsetP.y, 0);
        }
        else if (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)
        {
            mGrowthNumFrame.transform.localPosition = new Vector3(frameSize.x / 2 + 95 + mGemFramePositionOffsetL.x,
                                                                  -frameSize.y / 2 + 50 + mGemFramePositionOffsetL.y, 0);
        }
    }

	/// <summary>
	/// Builds the list from PartnerListItem data under a "GridRoot" object, with a sliced
	/// background panel.
	/// </summary>
	private void ListOpen()
	{
        List <SMVerticalListItem> itemDatas = PartnerListItem.CreatePartnerList(false);
        mListCenter = Util.CreateGameObject("GridRoot", gameObject);
        mListCenter.transform.localPosition = new Vector3(-8, -12, 0);
        mIconList = SMVerticalList.Make(mListCenter, this, mIconListInfo, itemDatas, 0, 0, mBaseDepth + 1,
                                        true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);

        // Each row is filled through OnCreateIconListItem as the list creates it.
        mIconList.OnCreateItem = OnCreateIconListItem;

		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UISprite ContentBG = Util.CreateSprite ("ListBg", mListCenter.gameObject, image);
        Util.SetSpriteInfo(ContentBG, "instruction_panel2", mBaseDepth + 2, new Vector3(8, 0, 0), Vector3.one, false);
        ContentBG.SetDimensions(530, 430);
        ContentBG.type = UIBasicSprite.Type.Sliced;
	}

    /// <summary>
    /// Every row gets a blank cell-sized background; rows without companion data are category
    /// headers, getting a ribbon unless the category is 255.
    /// </summary>
    private void OnCreateIconListItem(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
    {
        // Atlas
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage icons = ResourceManager.LoadImage("ICON").Image;

		UIButton button = null;
		UISprite background = null;
		UISprite lvlAfter = null;
        GameObject parentObj = null;

		// Make back panel.
		background = Util.CreateSprite("Back", itemGO, image);
		Util.SetSpriteInfo (background, "null", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		background.width = (int)mIconList.mList.cellWidth;
		background.height = (int)mIconList.mList.cellHeight;
		PartnerListItem infoItem = (PartnerListItem)item;

		// パートナーデータがなければカテゴリヘッダーのみ
		if (infoItem.data == null) {
			if (infoItem.category != 255) {
				PartnerListItem.CreateCategoryRibbon (itemGO, mBaseDepth + 2, infoItem.category);
			}
			return;
		}
        // Locked companions keep the question icon and the "null" level sprite.
        string tmpCName = "icon_chara_question";
        string tmpLvName = "null";
        bool lvUpButtonOn = false;
        int companionLevel = mGame.mPlayer.GetCompanionLevel(infoItem.data.index, true);
        if (infoItem.enable)
        {
            tmpCName = infoItem.data.iconName;

            // With maxLevel 5, level 3 shows the normal level image and a button; level 5 shows
            // the max image on a plain sprite.
            if (infoItem.data.maxLevel > companionLevel)
            {
                tmpLvName = Def.CharacterIconLevelImageTbl[companionLevel];
                lvUpButtonOn = true;
            }
            else
            {
                tmpLvName = Def.CharacterIconLevelMaxImageTbl[companionLevel];
            }
        }

        if (lvUpButtonOn)
        {
            // The "Icon_<index>" name is what OnCharacterPushed parses to get the companion
            // number.
            button = Util.CreateJellyImageButton("Icon_" + infoItem.data.index, itemGO, icons);
            Util.SetImageButtonInfo(button, tmpCName, tmpCName, tmpCName, mBaseDepth + 2, Vector3.one, Vector3.one);
            Util.AddImageButtonMessage(button, this, "OnCharacterPushed", UIButtonMessage.Trigger.OnClick);
            button.GetComponent<JellyImageButton>().SetBaseScale(0.9f);
            button.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);

            // Lets drags that start on the button still scroll the list.
            UIDragScrollView dragScroll = button.gameObject.AddComponent<UIDragScrollView>();
            dragScroll.scrollView = mIconList.mListScrollView;
            parentObj = button.gameObject;
            if (infoItem.data.index == 0 && !mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL9_7, false))
            {
                mInTutorialButton = button;
            }
        }
        else
        {
            // Non-tappable companions get a plain sprite at the same 0.9 scale.
            background = Util.CreateSprite("Icon_" + infoItem.data.index, itemGO, icons);
            Util.SetSpriteInfo(background, tmpCName, mBaseDepth + 2, Vector3.zero, new Vector3(0.9f, 0.9f, 1.0f), false);
            parentObj = background.gameObject;
        }
        // Level badge hangs under the icon, button or sprite, so it moves and scales with it.
        lvlAfter = Util.CreateSprite("Lvl_" + infoItem.data.index, parentObj, image);
        Util.SetSpriteInfo(lvlAfter, tmpLvName, mBaseDepth + 3, new Vector3(0, -55, 0), Vector3.one, false);
    }
    

	/// <summary>
	/// For "Icon_12" the split gives ["Icon","12"] and the selection becomes 12; a name without an
	/// underscore keeps the previous selection.
	/// </summary>
	public void OnCharacterPushed(GameObject a_go)
	{
        if (GetBusy())
        {
            return;
        }
		if (a_go != null) {
			string name = a_go.name;
			if (name.Contains ("_")) {
				string[] fields = name.Split ('_');
				if (fields.Length > 1) {
					int categoryIndex = int.Parse (fields [1]);
					SelectedPartnerNo = categoryIndex;
				}
			}
		}
        mGame.PlaySe("SE_POSITIVE", -1);
        mSelectItem = SELECT_ITEM.PLAY;
        Close();
    }

	/// <summary>
	/// Builds the list only after the opening animation finishes.
	/// </summary>
	public override void OnOpenFinished ()
	{
		ListOpen ();
	}

	/// <summary>
	/// The callback runs before Destroy, while this dialog still exists.
	/// </summary>
	public override void OnCloseFinished ()
	{
		// コールバック実行
		if (mCallback != null) {
			mCallback (mSelectItem);
		}
		GameObject.Destroy (gameObject);
	}

	public override void Close ()
	{
		base.Close ();
	}

    /// <summary>
    /// Back key follows the cancel path and reports CANCEL.
    /// </summary>
    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

	/// <summary>
	/// Ignored while busy or outside MAIN, so it does nothing during the tutorial states.
	/// </summary>
	public void OnCancelPushed (GameObject go)
	{
		if (GetBusy ()) {
			return;
		}
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        mGame.PlaySe("SE_NEGATIVE", -1);

		mSelectItem = SELECT_ITEM.CANCEL;
		Close ();
	}
		
	public void SetClosedCallback (OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

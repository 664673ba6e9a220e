/*
 * Shows the missions whose progress changed and animates each one's trophy gauge filling, its
 * level-ups and its remaining-count number. Init supplies the mission ids, BuildResource waits for
 * the trophy atlas, BuildDialog builds the frame and a dialog-wide invisible skip button, and
 * OnOpenFinished builds the scrolling list. For each row, OnCreateItem starts a MoveGauge and a
 * MoveNum coroutine. A tap on the dialog or on any row sets mSkipflg, which makes every coroutine
 * jump to its last stage. Each MoveGauge marks its own slot in mSkipBool when it finishes, and the
 * static mCloseFlg ends the MoveNum loops once Close runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionGaugeUpDialog : DialogBase {
    /// <summary>
    /// Update handles only MAIN and WAIT, and OnCancelPushed ignores the cancel unless the state is
    /// MAIN.
    /// </summary>
    public enum STATE
    {
        MAIN,
        WAIT,
        NETWORK_00,
        NETWORK_00_01,
        NETWORK_01_00,
        NETWORK_01_01,
    }

    /// <summary>
    /// Passed in through Init and kept in the public mCrearData field.
    /// </summary>
    public enum CLEARDATA
    {
        NONE,
        LOSE,
        FIRSTWIN,
    }

    public delegate void OnDialogClosed();

    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
    private OnDialogClosed mCallback;

    private SMVerticalListInfo mListInfo;
    private SMVerticalList mItemList;
    private FriendItem mSelectedFriend;
	private UISprite mGauge;

    /// <summary>
    /// Mission ids set by Init; OnOpenFinished creates one list row per entry, in this order.
    /// </summary>
    private System.Collections.Generic.List<int> mMissionNum = new System.Collections.Generic.List<int>();

	private ConfirmDialog mConfirmDialog;

    private UISsSprite mUISsAnime;
    
    private bool mShineEffect;

    /// <summary>
    /// Next free slot index in mSkipBool; each MoveGauge takes one slot and then increments this.
    /// </summary>
    private int mSkipBoolCount;

    /// <summary>
    /// One-shot flag, so the scroll bar is positioned only once after the list contents exist.
    /// </summary>
    bool scrollBarPosition = true;
    private float mScrollBarPos;

	public CLEARDATA mCrearData;

	private UIButton mSkipbutton;
	private bool mSkipflg = false;

	/// <summary>
	/// One entry per MoveGauge coroutine, set true when that row's gauge finishes; mSkipButtonList
	/// holds each row's invisible tap button.
	/// </summary>
	private System.Collections.Generic.List<bool> mSkipBool = new System.Collections.Generic.List<bool>();
	private System.Collections.Generic.List<UIButton> mSkipButtonList = new System.Collections.Generic.List<UIButton>();

	private float mTap = 0.0f; //!< 押したときのY座標
	private float mRelease = 0.0f; //!< リリースしたときのY座標

	// SE多重再生防止フラグ
	private bool mDonePlaySE_Gauge = false;

	/// <summary>
	/// Delay in seconds before MoveGauge and MoveNum start animating.
	/// </summary>
	private float mWait = 0.2f;

	/// <summary>
	/// Static, so it is shared by every instance: BuildDialog clears it, Close sets it, and MoveNum
	/// keeps looping only while it is false.
	/// </summary>
	private static bool mCloseFlg = true;

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();

		// While the dialog is busy, only the state machine is ticked and the list is left alone.
		if( GetBusy() )
		{
			mState.Update();
			return;
		}

		switch( mState.GetStatus() )
		{
			case STATE.MAIN:
                // Waits until the list has created its contents before placing the scroll bar,
                // then clears the flag so this runs once.
                if (mItemList != null && mItemList.IsContentsCreated && scrollBarPosition)
                {
                    mItemList.SetScrollBarPosition(new Vector3(265f, 0f, 0f));
                    scrollBarPosition = false;
                }
                if (mItemList != null)
                {
                    mScrollBarPos = mItemList.Scroll();
                }
				break;
            case STATE.WAIT:
                break;
		}

		mState.Update();
	}

	public override IEnumerator BuildResource()
	{
		// Yields one frame at a time until the load is DONE, so the trophy atlas is loaded before
		// BuildDialog and OnCreateItem use it.
		ResImage trophyAtlas = ResourceManager.LoadImageAsync("TROPHY");

		while( trophyAtlas.LoadState != ResourceInstance.LOADSTATE.DONE )
		{
			yield return 0;
		}

		yield break;
	}

	public override void BuildDialog()
	{
		JALTAROImage ImageHudAtlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage ImageTrophyAtlas = ResourceManager.LoadImage("TROPHY").Image;

		UIFont atlasFont = GameMain.LoadFont();

		InitDialogFrame( DIALOG_SIZE.LARGE ,"DIALOG_BASE","instruction_panel11",0,0);
		
		UISprite Board = Util.CreateSprite("TitleBoard", this.gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo(Board, "panel_mission", mBaseDepth + 7, new Vector3(0f, 289f, 0f), Vector3.one, false);
		Board.SetDimensions(407, 70);
		Board.type = UIBasicSprite.Type.Sliced;

		UISprite icon = Util.CreateSprite("TitleIcon", gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo(icon, "icon_trophy", mBaseDepth + 135, new Vector3(-157,292,0), Vector3.one, false);
		icon.SetDimensions(95,95);
		
		UISprite texit = Util.CreateSprite ("titleName", this.gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo (texit, "LC_text_mission", mBaseDepth + 135, new Vector3 (0,290,0), Vector3.one, false);
		
		SetLayout(Util.ScreenOrientation);

		string text = Localization.Get("FriendList");

		text = string.Format(Localization.Get("TrophyPage_Desc00"));
		UILabel label = Util.CreateLabel( "Desc" , gameObject , atlasFont );
		Util.SetLabelInfo( label , text , mBaseDepth + 1 , new Vector3(0, 212 , 0) , 22 , 0 , 0 , UIWidget.Pivot.Center );
		label.color = new Color(0.54509807f, 0.38431373f, 0.18039216f, 1f);

		// Button with "null" sprites and a 560x560 collider at the centre, so a click almost
		// anywhere on the dialog calls OnSkipPushed.
		mSkipbutton = Util.CreateJellyImageButton("NullSkip", base.gameObject, ImageHudAtlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(mSkipbutton, "null", "null", "null", mBaseDepth + 100, new Vector3(0f, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(mSkipbutton, this, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
		BoxCollider collider = mSkipbutton.GetComponent<BoxCollider>();
		collider.size = new Vector3(560, 560, 1);

		// The cancel button reaches OnCancelPushed, which closes the dialog only when it is not
		// busy and the state is MAIN.
		CreateCancelButton("OnCancelPushed");

		//クローズフラグオフ
		mCloseFlg = false;
	}

	/// <summary>
	/// Sets the flag that every MoveGauge and MoveNum coroutine checks each frame. It then destroys
	/// the dialog-wide button and every row button, and clears the list so later calls find nothing
	/// to destroy.
	/// </summary>
	public void OnSkipPushed()
	{
		mSkipflg = true;
		//スキップボタン削除
		if (mSkipbutton != null)
		{
			GameObject.Destroy(mSkipbutton.gameObject);
			mSkipbutton = null;
		}
		// Bounded by mSkipBool.Count, with a separate count check on mSkipButtonList, so a row
		// without a button is skipped.
		for (int i = 0; i < mSkipBool.Count; i++)
		{
			if (mSkipButtonList != null && mSkipButtonList.Count > i && mSkipButtonList[i] != null)
			{
				GameObject.Destroy(mSkipButtonList[i].gameObject);
				mSkipButtonList[i] = null;
			}
		}
		mSkipButtonList.Clear();
	}
	/// <summary>
	/// Row buttons fire on press, so pressing any row skips the animation of every row.
	/// </summary>
	public void OnTapPushed()
	{
		OnSkipPushed();
	}

	public override void OnOpenFinished()
	{
		// Builds one list item per mission id. Reading the gauge info first and then zeroing
		// mAddValue means the same gain is not shown again next time.
		var items = new List<SMVerticalListItem>();
		var missionItems = new List<TrophyMissionGuageUpListItem>();
		for( int i = 0; i < mMissionNum.Count; i++ )
		{
			MissionInfo info = MissionManager.GetMissionInfo(mMissionNum[i]);
			TrophyMissionGuageUpListItem item = new TrophyMissionGuageUpListItem();
			List<ShowGuageInfo> guageInfo = MissionManager.GetShowGuageInfo(info);
			item.data = guageInfo;
			// 見せた進みは、次からは前までの値になる
			info.mAddValue = 0;
			item.id = mMissionNum[i];
			item.name = info.mData.mName;
			item.maxMission = info.mData.mMaxStep;
			missionItems.Add(item);
		}

		for (int i = 0; i < missionItems.Count; i++)
		{
			items.Add(missionItems[i] as SMVerticalListItem);
		}

		
		mListInfo = new SMVerticalListInfo( 1 , 6000f , 412f , 1 , 6000f , 455f , 1 , 156 , 0 );

		// Each row's visuals are built through the OnCreateItem callback, which is assigned to
		// this list.
		mItemList = SMVerticalList.Make( gameObject , this , mListInfo , items , 0 , -37f , mBaseDepth + 1 , true , UIScrollView.Movement.Vertical , false/*onlyTap*/, false/*scrollBar*/, UIWidget.Pivot.Top );
		mItemList.OnCreateItem = OnCreateItem;

	}

	/// <summary>
	/// Builds one row: an invisible tap button, the board, title, reward, level ribbon, gauge and
	/// remaining-count number. It then starts this row's gauge and number coroutines. It reads
	/// data[0], so each item needs at least one gauge stage.
	/// </summary>
	void OnCreateItem(GameObject itemGO,
	                          int index,
	                          SMVerticalListItem item,
	                          SMVerticalListItem lastItem)
	{
		int depth = mBaseDepth + 5;
		
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage ImageTrophyAtlas = ResourceManager.LoadImage("TROPHY").Image;
		UIFont atlasFont = GameMain.LoadFont();
		
		UISprite Board = null;
		UISprite bord = null;
		UILabel texit = null;
		
		TrophyMissionGuageUpListItemData data = new TrophyMissionGuageUpListItemData();

		
		float width = mItemList.mList.cellWidth;
		float height = mItemList.mList.cellHeight;

		// Sized to the whole cell and added to mSkipButtonList, so OnSkipPushed or a finishing
		// MoveGauge can remove it.
		UIButton goUI_Button = Util.CreateImageButton("ListSkipButton", itemGO, atlas);
		Util.SetImageButtonInfo(goUI_Button, "null", "null", "null", mBaseDepth + 100, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(goUI_Button, this, "OnTapPushed", UIButtonMessage.Trigger.OnPress);
		BoxCollider collider = goUI_Button.GetComponent<BoxCollider>();
		collider.size = new Vector3(width, height, 1);
		mSkipButtonList.Add(goUI_Button);

		TrophyMissionGuageUpListItem trophyitem = item as TrophyMissionGuageUpListItem;
		data.data = trophyitem;
		data.itemGo = itemGO;

		Board = Util.CreateSprite("FriendBoard", itemGO, ImageTrophyAtlas);
		Util.SetSpriteInfo(Board, "instruction_panel2_lace", mBaseDepth + 1, new Vector3(0f, 0f, 0f), Vector3.one, false);
		
		data.boardImage = Board.gameObject;

		string name = string.Format(Localization.Get(trophyitem.name), 0);
		texit = Util.CreateLabel("Mission_Title", Board.gameObject, atlasFont);
		Util.SetLabelInfo(texit, name, mBaseDepth + 8, new Vector3(-180, 30, 0), 20, 0, 0, UIWidget.Pivot.Left);
		texit.color = Def.DEFAULT_MESSAGE_COLOR;
		texit.overflowMethod = UILabel.Overflow.ShrinkContent;
		texit.SetDimensions(253, 50);

		bord = Util.CreateSprite("trophyNumBack", Board.gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo(bord, "trophy_panel", mBaseDepth + 8, new Vector3(140f, 33f, 0f), Vector3.one, false);

		//　報酬
		UILabel EXData = Util.CreateLabel("Price", bord.gameObject, atlasFont);
		// Shows the first stage's reward; MoveNum replaces the text as later stages are reached or
		// skipped to.
		Util.SetLabelInfo(EXData, "" + trophyitem.data[0].mReward, mBaseDepth + 9, new Vector3(21, -7, 0), 30, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect2( EXData );

		bord = Util.CreateSprite("Line", Board.gameObject, atlas);
		Util.SetSpriteInfo(bord, "line00", mBaseDepth + 3, new Vector3(0f, 0f, 0f), Vector3.one, false);
		bord.type = UIBasicSprite.Type.Sliced;
		bord.SetDimensions(375, 6);

		//Lv表記
		UISprite lv = Util.CreateSprite("redbar", Board.gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo(lv, "instruction_accessory30", mBaseDepth + 3, new Vector3(-222f, 47f, 0f), Vector3.one, false);
		lv.type = UIBasicSprite.Type.Sliced;
		lv.SetDimensions(102, 34);
		lv.transform.localRotation = Quaternion.Euler(0, 0, 30f);
		
		// A mission with a single step shows the "no level" text instead of the step number.
		if (trophyitem.maxMission != 1) {
			name = string.Format (Localization.Get ("TrophyMission_Lv"), trophyitem.data [0].mStep);
		} else {
			name = string.Format (Localization.Get ("TrophyMission_Lv_nothing"));
		}
		UILabel lv_text = Util.CreateLabel("LvNum", lv.gameObject, atlasFont);
		Util.SetLabelInfo(lv_text, name, mBaseDepth + 5, new Vector3(0, 0, 0), 20, 0, 0, UIWidget.Pivot.Center);
		lv_text.color = Color.white;
		lv_text.transform.localRotation = Quaternion.Euler(0, 0, 0);

		// mGauge is overwritten for every row, so it holds only the gauge created last.
		mGauge = Util.CreateSprite("GaugeBase", Board.gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo(mGauge, "gauge_trophy", mBaseDepth + 3, new Vector3(-50.3f, -28f, 0f), Vector3.one, false);
		mGauge.type = UIBasicSprite.Type.Sliced;
		mGauge.SetDimensions(250, 53);
		
		UISprite fill = Util.CreateSprite("Fill", mGauge.gameObject, ImageTrophyAtlas);
		Util.SetSpriteInfo(fill, "gauge_trophy_bar", mBaseDepth + 4, new Vector3(1f,-1f, 0), Vector3.one, false);
		fill.SetDimensions(232, 27);
		fill.type = UIBasicSprite.Type.Filled;
		fill.fillDirection = UIBasicSprite.FillDirection.Horizontal;

		// Target value after the change, clamped to mStep. For example, current 3 plus change 4 is
		// 7, which with mStep 5 becomes next = 5.
		int changeValue = trophyitem.data[0].mCurrentValue + trophyitem.data[0].mChangeValue;
		
		fill.fillAmount = 0f;
		int next = changeValue;
		if (next > trophyitem.data [0].mStep) {
			next = trophyitem.data [0].mStep;
		}

		// Both branches start the same MoveGauge coroutine on this row's fill sprite, level
		// sprite, label and board.
		if (trophyitem.data [0].mStep <= 1) {
			StartCoroutine (MoveGauge (trophyitem.data, fill , itemGO, lv, lv_text, Board.gameObject));
		} else {
			float r1 = (float)trophyitem.data [0].mCurrentValue - (float)trophyitem.data [0].mGuageSize;
			float r2 = (float)trophyitem.data [0].mGuageSize;
			
			StartCoroutine (MoveGauge (trophyitem.data, fill , itemGO, lv, lv_text, Board.gameObject));
		}
		
		bord = Util.CreateSprite("ato", Board.gameObject, ImageTrophyAtlas);
		float pos = -2;
		int size = 119;
		Util.SetSpriteInfo(bord, "LC_gauge_trophy2", mBaseDepth + 8, new Vector3(pos, -49, 0), Vector3.one, false);
		bord.type = UIBasicSprite.Type.Sliced;
		bord.SetDimensions(size, 21);
		
		NumberImageString numbersprite = Util.CreateGameObject("Number", Board.gameObject).AddComponent<NumberImageString>();
		// Starts from mGuageSize minus the clamped next; MoveNum's first SetNum then replaces it
		// with gauge size minus the current value.
		numbersprite.Init(6, trophyitem.data[0].mGuageSize -next, mBaseDepth + 15, 0.5f, UIWidget.Pivot.Right, false, atlas, false, null);
		numbersprite.transform.localPosition = new Vector3(53, -47, 0);
		numbersprite.SetPitch(34.0f);

		StartCoroutine (MoveNum (trophyitem.data, numbersprite, EXData));
	}

	void OnGetAnimeFinished(UISsSprite sprite)
	{
	}
	
	/// <summary>
	/// Counts the "remaining" number down by 2 per frame (1 for an odd last unit) while the change
	/// is used up, moving to the next stage when value reaches gauge size. For example, current 4,
	/// change 5, size 10 shows 6, then 4, 2 and 1, and stops when the change reaches 0.
	/// </summary>
	private	IEnumerator MoveNum(List<ShowGuageInfo> showguage,NumberImageString num, UILabel changeEXNum)
	{	
		float angle = 0;
		int changeNum = 0;
		float value = showguage[0].mCurrentValue;
		float changeValue = showguage[0].mChangeValue;
		float maxNum = showguage[0].mGuageSize;
		int next = 0;

		// Remaining is floored at 0 when the current value already meets the gauge size.
		if (maxNum > value) {
			num.SetNum ((int)(maxNum - value));
		} else {
			num.SetNum(0);
		} 

		//クエストゲージ待ち時間	
		yield return new WaitForSeconds(mWait);

		// Ends when the dialog closes, on skip, or once the change is used up.
		while(!mCloseFlg)
		{	
			// Skip jumps to the last stage and shows its final remaining, (size minus value plus
			// change), floored at 0, and its reward.
			if(mSkipflg)
			{
				next = showguage.Count-1;
				value = showguage[next].mCurrentValue;
				maxNum = showguage[next].mGuageSize;
				changeValue = showguage[next].mChangeValue;
				changeEXNum.text = "" + showguage[next].mReward;
				if (maxNum > (value + changeValue)) {
					num.SetNum ((int)(maxNum - (value + changeValue)));
				} else {
					num.SetNum(0);
				}
				break;
			}
			if (value >= maxNum) {
				next += 1;
				if (showguage.Count > next) {
					value = showguage [next].mCurrentValue;
					maxNum = showguage [next].mGuageSize;
					changeValue = showguage [next].mChangeValue;
					changeEXNum.text = "" + showguage [next].mReward;
					// A new stage with no change shows its remaining now, because the next step
					// breaks out of the loop.
					if (changeValue == 0) {
						num.SetNum ((int)(maxNum - value));
					} 
				}
			}
			if (changeValue > 0) {
				if (changeValue > 1) {
					changeValue -= 2;
					changeNum = 2;
				} else if (changeValue > 0) {
					changeValue--;
					changeNum = 1;
				}
				value += changeNum;
				if (maxNum > value) {
					if(num != null)
					{
						num.SetNum ((int)(maxNum - value));
					}
				} else {
					if(num != null)
					{
						num.SetNum(0);
					}
				}
			} else {
				break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Registers a slot in mSkipBool and places a charge effect at the gauge's fill point. After
	/// mWait it fills the gauge 2 units per frame; each time the gauge is full it moves to the next
	/// stage with level-up and ribbon effects. When the change is used up it marks its slot, and
	/// once every slot is done it sets mSkipflg.
	/// </summary>
	private	IEnumerator MoveGauge(List<ShowGuageInfo> showguage, UISprite gauge, GameObject itemGo, UISprite redSprite, UILabel ribbonLabel, GameObject boardGameobject)
	{
		//スキップボタン　表示
		mSkipBool.Add(false);
		
		// Copies the slot index before incrementing, so each row's coroutine later writes only its
		// own entry.
		int SkipBoolCount = mSkipBoolCount;
		mSkipBoolCount++;
		float angle = 0;
		float value = showguage[0].mCurrentValue;
		float changeValue = showguage[0].mChangeValue;
		float maxNum = showguage[0].mGuageSize;
		int next = 0;

		// Fill fraction of the stage; current 3 of size 10 gives 0.3.
		gauge.fillAmount = value / maxNum;
		
		int changeNum = 0;
		bool effect = true;

		UISsSprite uiSsAnime = null;
		uiSsAnime = Util.CreateGameObject("Charge", itemGo).AddComponent<UISsSprite>();
		uiSsAnime.Animation = ResourceManager.LoadSsAnimation("EFFECT_CHARGE_TROPHY").SsAnime;
		uiSsAnime.depth = mBaseDepth + 10;
		uiSsAnime.transform.localScale = new Vector3(1, 1, 1);
		
		uiSsAnime.Play();
		
		// Start position along a 200-unit track, capped at 200; a fill of 0.3 gives posX 60, so
		// the effect sits at x = -106.
		float posX = 200 * (value / maxNum);
			
		if (posX >= 200) {
			posX =200;
		}
		
		uiSsAnime.transform.localPosition = new Vector3(-166 + posX, -28, 1);

		//クエストゲージ待ち時間	
		yield return new WaitForSeconds(mWait);
		
		if (uiSsAnime != null) 
		{
			NGUITools.SetActive(uiSsAnime.gameObject, true);
		}
		
		UISsSprite uiRibbonAnime = null;
		
		// SE多重再生防止切り替え
		if (mDonePlaySE_Gauge != true) {
			mGame.PlaySe ("SE_CLEAR_BONUS_JUMP", -1);		
			mDonePlaySE_Gauge = true;
		}
		UILabel label = null;
		string str = null;
		UISsSprite uiSsAnimeLvUp = null;
		while(true)
		{
			// Skip jumps to the last stage and fills to (value plus change) over size. If any
			// level-up happened, it writes the final level into the ribbon labels, then hides the
			// charge effect.
			if(mSkipflg)
			{
				next = showguage.Count-1;
				value = showguage[next].mCurrentValue;
				maxNum = showguage[next].mGuageSize;
				changeValue = showguage[next].mChangeValue;
				gauge.fillAmount = (value + changeValue) / maxNum;
				
				if(next>0)
				{
					str = string.Format (Localization.Get ("TrophyMission_Lv"),showguage[next].mStep);
					ribbonLabel.text = "" + str;
					
					if(label != null)
					{
						label.text = "" + str;
					}
					
					// A null ribbon animation means no animated level-up ran in this row, so a
					// static level-up sprite is placed where the LVUP animation would play.
					if(uiRibbonAnime == null)
					{	
						JALTAROImage trophyAtlas = ResourceManager.LoadImage("TROPHY").Image;
						
						if(boardGameobject != null)
						{
							UISprite bord = Util.CreateSprite("trophy_lvup" , boardGameobject, trophyAtlas);
							Util.SetSpriteInfo(bord, "efc_Lvup_font", mBaseDepth + 8, new Vector3(155, -36, 0), Vector3.one, false);
						}
						
					}
				}
				
				if (uiSsAnime != null) 
				{
					NGUITools.SetActive(uiSsAnime.gameObject, false);
				}
				
				if (next > 0) {
					mGame.TrophyGuideWinCompFlg = true;
				}
				
				break;
			}
			// A full gauge sets TrophyGuideWinCompFlg and moves to the next stage. The previous
			// level-up and ribbon effects are destroyed, so only the latest is shown.
			if (value >= maxNum) {
				
				mGame.TrophyGuideWinCompFlg = true;
				next += 1;
				if (showguage.Count > next) {
					value = showguage [next].mCurrentValue;
					maxNum = showguage [next].mGuageSize;
					changeValue = showguage [next].mChangeValue;
					
					if(uiRibbonAnime != null)
					{
						GameObject.Destroy(uiRibbonAnime.gameObject);
						uiRibbonAnime = null;
					}
					if(uiSsAnimeLvUp != null)
					{
						GameObject.Destroy(uiSsAnimeLvUp.gameObject);
						uiSsAnimeLvUp = null;
					}
					
					if(boardGameobject != null)
					{
						uiSsAnimeLvUp = Util.CreateGameObject("LVUP", boardGameobject).AddComponent<UISsSprite>();
						uiSsAnimeLvUp.Animation = ResourceManager.LoadSsAnimation("EFFECT_TROPHY_GAUGE_LVUP").SsAnime;
						uiSsAnimeLvUp.depth = mBaseDepth + 10;
						uiSsAnimeLvUp.transform.localScale = new Vector3(1,1,1);
						uiSsAnimeLvUp.transform.localPosition = new Vector3(155,-36,0);
						uiSsAnimeLvUp.PlayCount = 1;
						uiSsAnimeLvUp.Play();
					}
					
					if(redSprite != null)
					{	
						// Removes the row's static LvNum label and replaces it with an animated
						// ribbon holding its own label. That label is kept so a later skip can
						// update its text.
						Transform ribbon = redSprite.transform.FindChild("LvNum");
						
						if(ribbon != null)
						{
							GameObject.Destroy(ribbon.gameObject);
						}
						
						ribbon = null;
						
						uiRibbonAnime = Util.CreateGameObject("Ribbon", redSprite.gameObject).AddComponent<UISsSprite>();
						uiRibbonAnime.Animation = ResourceManager.LoadSsAnimation("EFFECT_TROPHY_RIBBON").SsAnime;
						uiRibbonAnime.depth = mBaseDepth + 20;
						uiRibbonAnime.transform.localScale = new Vector3(1,1,1);
						
						uiRibbonAnime.Play();
						uiRibbonAnime.PlayCount = 1;
						
						UIFont atlasFont = GameMain.LoadFont();
						str = string.Format ( Localization.Get ("TrophyMission_Lv") ,showguage[next].mStep);
						
						if(uiRibbonAnime != null)
						{
							label = Util.CreateLabel("LvNum", uiRibbonAnime.gameObject, atlasFont);
							Util.SetLabelInfo(label, "" + str, mBaseDepth + 5, new Vector3(0, 0, 0), 20, 0, 0, UIWidget.Pivot.Center);
							label.color = Color.white;
							label.transform.localRotation = Quaternion.Euler(0, 0, 0);
							
							label.depth = mBaseDepth + 21;
							label.transform.localRotation = Quaternion.Euler(0,0,30);
							
							StartCoroutine(UpdateLabelJump(label));
							
						}
						
						
					}
					
					mGame.PlaySe("SE_GAUGE_MAX", 1, 1f);
					
					// A stage with no change gets its fill set now, because the loop ends on the
					// next step.
					if (changeValue == 0) {
						gauge.fillAmount = value / maxNum;
					}
				}
			}
			// Fills 2 per frame, or 1 for an odd last unit. The effect then tracks the fill along
			// 232 units: value 9 of 10 gives posX 208.8, so x = 42.8.
			if (changeValue > 0) {
				if (changeValue > 1) {
					changeValue -= 2;
					changeNum = 2;
				} else if (changeValue > 0) {
					changeValue--;
					changeNum = 1;
				}
				
				value += changeNum;
				gauge.fillAmount = value / maxNum;
				if (effect) {
					effect = false;
				}
				
				posX = 232 * (value / maxNum);
				if (posX >= 232) {
					posX = 232;
				}
				
				if (uiSsAnime != null) {
					
					uiSsAnime.transform.localPosition = new Vector3 (-166 + posX, -28, 1);
					
				}
				
				mShineEffect = true;
			} else {
				
				// Change used up: hides the effect and marks this row done in mSkipBool.
				if (uiSsAnime != null) 
				{
					NGUITools.SetActive(uiSsAnime.gameObject, false);
				}
				// スキップボタンが増えた時の対応
				//スキップボタン削除
				mSkipBool[SkipBoolCount] = true;
				
				bool mSkipButtonDelete = true;
				
				for(int i = 0; i < mSkipBool.Count; i++)
				{
					if(!mSkipBool[i])
					{
						mSkipButtonDelete = false;
						break;
					}
				}
				
				// When every row is done, setting mSkipflg makes any MoveNum still counting jump
				// to its final value, and the dialog-wide skip button is removed.
				if(mSkipButtonDelete)
				{
					mSkipflg = true;
					if (mSkipbutton != null)
					{
						GameObject.Destroy(mSkipbutton.gameObject);
						mSkipbutton = null;
					}
				}

				// Every row's tap button is destroyed as soon as any one row finishes, while the
				// dialog-wide button stays until all rows are done.
				for(int i = 0; i < mSkipButtonList.Count; i++)
				{
					
					if(mSkipButtonList.Count > i && mSkipButtonList[i] != null)
					{
						GameObject.Destroy(mSkipButtonList[i].gameObject);
						mSkipButtonList[i] = null;
					}
				}
				
				mSkipButtonList.Clear();
				
				break;
			}
			yield return null;
		}

		yield break;
	}

	/// <summary>
	/// After a 0.1 s delay, swells the label's scale by up to 1.3 using |sin|, advancing 540
	/// degrees per second. That gives two pulses over about 0.67 s before the original scale is
	/// restored; at 90 degrees the scale is base plus 1.3.
	/// </summary>
	private	IEnumerator UpdateLabelJump(UILabel Jump)
	{
		float counter = 0f;
		bool is_draw = true;
		Vector3 BaseScale = Jump.transform.localScale;

		float delay_timer = 0.1f;
		while(true)
		{
			// Stops if the label has been destroyed, for example when its ribbon is replaced.
			if (Jump == null) {
				break;
			}
			if (is_draw == true)
			{
				if (delay_timer <= 0)
				{
					counter += UnityEngine.Time.deltaTime * 540.0f;
					if (counter > 360.0f)
					{
						counter = 0;
						Jump.transform.localScale = BaseScale ;
						break;
					}
					if(Jump!=null)
					{
						Vector3 pos = Jump.transform.localScale;
						pos.x = BaseScale.x + Mathf.Abs(Mathf.Sin(counter * Mathf.Deg2Rad)) * 1.3f;
						pos.y = BaseScale.y + Mathf.Abs(Mathf.Sin(counter * Mathf.Deg2Rad)) * 1.3f;
						Jump.transform.localScale = pos ;
					}
				} 
				else
				{
					delay_timer -= UnityEngine.Time.deltaTime;
				}
			} else {
				delay_timer = 5f;
				counter =0;
				Jump.transform.localPosition = BaseScale;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Must be called before the dialog opens, because OnOpenFinished reads mMissionNum; the
	/// caller's list is stored, not copied.
	/// </summary>
	public void Init(System.Collections.Generic.List<int> MissionNum,CLEARDATA creardata)
	{
		mMissionNum = MissionNum;
		mCrearData = creardata;
	}

	
	public override void OnScreenChanged(ScreenOrientation o)
	{
		if (!GetBusy()) //!< 初期化処理が終わっているか
		{
			SetLayout(o);
		}
	}

	private void SetLayout(ScreenOrientation o)
	{
		Vector2 vec = Util.LogScreenSize();
		switch(o)
		{
			case ScreenOrientation.LandscapeLeft:
			case ScreenOrientation.LandscapeRight:
				break;
			case ScreenOrientation.Portrait:
				break;
			case ScreenOrientation.PortraitUpsideDown:
				break;
		}
	}

	/// <summary>
	/// Runs the closed callback first, then destroys the dialog object.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
			mCallback();

		Destroy(gameObject);
	}

	/// <summary>
	/// Setting the static flag ends every MoveNum loop, and the list and its rows are destroyed
	/// through SafeDestroy.
	/// </summary>
	public override void Close()
	{
		base.Close();

		mCloseFlg = true;
		if (mItemList != null)
		{
			GameMain.SafeDestroy(mItemList.gameObject);
			mItemList = null;
		}
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	/// <summary>
	/// Ignored while busy or outside MAIN; otherwise plays the negative sound and closes the
	/// dialog.
	/// </summary>
	public void OnCancelPushed( GameObject go )
	{
		if( GetBusy() )
			return;

		if (mState.GetStatus() != STATE.MAIN)
			return;

        mGame.PlaySe("SE_NEGATIVE", -1);

        Close();
	}

	/// <summary>
	/// Stores the callback that OnCloseFinished invokes before the dialog destroys itself.
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

/*
 * Shows the result of raising a companion's level by one. Init applies the level gain, pays its
 * cost, saves, and reports the new levels through ServerCram, all before the dialog is shown.
 * Update then walks a state machine: a one-shot level-up animation whose finish callback moves the
 * state on, then the partner's hit motion (which also builds the labels and halo), the win motion,
 * a short pause, and finally the OK button in MAIN2. BuildResource must finish loading the partner
 * before the hit state uses it, and a tutorial started by BuildDialog can hold back the OK button.
 * Closing destroys the partner and animations and unloads unused assets, then calls the registered
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GrowupResultDialog : DialogBase {
	/// <summary>
	/// Steps of the result sequence in the order Update walks them. The *_WAIT states idle until a
	/// motion, an animation callback or a timer moves them on. MAIN2 is the only state in which
	/// OnClosePushed closes the dialog, and WAIT parks it.
	/// </summary>
	public enum STATE{
		INIT = 0,
		ANIMATION_LEVELUP,
		ANIMATION_LEVELUP_WAIT,
		ANIMATION_BEFORE_HIT,
		ANIMATION_HIT,
		ANIMATION_HIT_WAIT,
		ANIMATION_WIN,
		ANIMATION_WIN_WAIT,
		MAIN,
		MAIN2,
		WAIT,
	}

	/// <summary>
	/// Where the dialog was opened from. Init reports MENU as 50 and anything else as 51, and
	/// GETTING is the default.
	/// </summary>
	public enum PLACE{
		MENU = 50,
		GETTING,
	}

	public enum SELECT_ITEM{
		OK,
	}

	/// <summary>
	/// Starts in INIT, which Update moves straight on to ANIMATION_LEVELUP.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	public delegate void OnDialogClosed(SELECT_ITEM i);
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;

	private PLACE mPlace = PLACE.GETTING;

	private Partner mPartner;
	private CompanionData mCompanionData;
	private JALTAROImage atlas;
	private UISsSprite mPartnerHalo;
	private UISsSprite mLevelupAnime = null;
	private UIButton mButton;
	private float mStateTime = 0f;
	/// <summary>
	/// Set by BuildDialog when it starts the MAP_LEVEL9_6 tutorial; while it is true, MAIN's
	/// general branch does not create the OK button.
	/// </summary>
	private bool mTutorialCurrent = false;
	
	private AccessoryData mData = null;
	
	MapAvater mMapAvater = null;

	public void SetPlace(PLACE aPlace){
		mPlace = aPlace;
	}

	public AccessoryData Data{
		get{
			return mData;
		}
	}

	/// <summary>
	/// Holds the a_close flag passed to either Init overload.
	/// </summary>
	public bool IsReplayStamp{get;private set;}
	public bool CanRepeat{get;set;}
	
	private static TutorialMessageDialog.OnDialogClosed mTutorialOpenningCloseCallbackGrowupResult;
	private static TutorialMessageDialog.OnDialogClosed mTutorialCloseCallbackGrowupResult;


	public override void Start() {
		base.Start();
	}
	
	public override void OnDestroy() {
		base.OnDestroy();
	}
	
	/// <summary>
	/// Must run before BuildResource and BuildDialogInternal, which read mCompanionData. With
	/// a_addAccessory false only the data and flag are stored. Otherwise the companion gains one
	/// level and the cost is paid: with a_data the accessory is granted, and one growup is
	/// subtracted only for GROWUP; without a_data, a_type picks the cost. Example: GROWUP_PIECE
	/// with 30 pieces leaves 6, while with 20 pieces one growup is spent instead.
	/// </summary>
	public void Init(AccessoryData a_data, int a_companionID, bool a_addAccessory = true, AccessoryData.ACCESSORY_TYPE a_type = AccessoryData.ACCESSORY_TYPE.NONE, bool a_close = false) {
		IsReplayStamp = a_close;
		mData = a_data;
		
		mCompanionData = mGame.mCompanionData[a_companionID];
		if (mCompanionData == null) {
			JALTAROLog.E("Companion Data is NULL !!!");
		}
		
		if (a_addAccessory) {
			// Level before the gain, sent in the report as the previous level.
			int companionLevel = mGame.mPlayer.GetCompanionLevel(a_companionID, true);
			mGame.mPlayer.AddCompanionLevel(mCompanionData.index, 1);
			if (mData != null) {
				if (mData.AccessoryType == AccessoryData.ACCESSORY_TYPE.GROWUP) {
					mGame.mPlayer.AddAccessory(mData, true, true, 7, GiftMailType.GIFT);
					mGame.mPlayer.SubGrowup(1);
				} else if (mData.AccessoryType == AccessoryData.ACCESSORY_TYPE.GROWUP_F) {
					mGame.mPlayer.AddAccessory(mData, true, true, 7, GiftMailType.GIFT);
				} else {
					JALTAROLog.E("Growup AccessoryData Type ERROR!! : " + mData.AccessoryType);
				}
			} else {
				if (a_type == AccessoryData.ACCESSORY_TYPE.GROWUP) {
					mGame.mPlayer.SubGrowup(1);
				} else if (a_type == AccessoryData.ACCESSORY_TYPE.GROWUP_PIECE) {
					if (mGame.mPlayer.GrowUpPiece >= 24) {
						
						mGame.mPlayer.SubGrowupPiece(24);
					} else {
						mGame.mPlayer.SubGrowup(1);
					}
				}
			}


			// The hero mission advances only when this gain lands exactly on level 5, so a later
			// gain from 5 to 6 does not count again.
			if(mGame.mPlayer.GetCompanionLevel(a_companionID, true) == 5)
			{
				MissionManager.UpdateMission(Mission.TYPE.HERO,1);
			}
			
			// Saves after the level and cost changes, before the achievement check and the server
			// report.
			mGame.Save();

			mGame.AchievementPartnerLvlMax();

			#region CRAMDATA
			int playerTreasureId = a_companionID;
			int playerSeriesStock = (int)mGame.mPlayer.Data.LastPlaySeries;
			int playerLevelStock = mGame.mPlayer.Data.LastPlayLevel;
			int playerSeriesAdv = (int)mGame.mPlayer.AdvSaveData.LastPlaySeries;
			int playerLevelAdv = mGame.mPlayer.AdvSaveData.LastPlayLevel;
			int treasureLevel = mGame.mPlayer.GetCompanionLevel(a_companionID, true);
			// Each companion index adds one character. An unlocked companion's level 0-9 becomes
			// that digit and 10-35 becomes a letter A-Z; a locked companion or a level above 35
			// becomes '0'. Example: levels 3, 12 and a locked one give "3C0".
			string str = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ ";
			string charaLvList = string.Empty;
			for (int j = 0; j < (mGame.mCompanionData.Count); ++j)
			{
				byte index = 0;
				if (mGame.mPlayer.IsCompanionUnlock(j))
				{
					index = (byte)mGame.mPlayer.GetCompanionLevel(j, true);
				}
				if (index <= 9)
				{
				}
				else
				{
					if (index <= 35)
					{
					}
					else
					{
						index = 0;
					}
				}
				
				charaLvList += str.Substring(index, 1);
			}

			// Same numbers as the PLACE values: 50 from the menu, 51 otherwise.
			int playChange = mPlace == PLACE.MENU ? 50 : 51;
			ServerCram.CharacterLevelUP(playerTreasureId, playerSeriesStock, playerLevelStock, playerSeriesAdv,
				playerLevelAdv, companionLevel, treasureLevel, charaLvList, playChange);
			#endregion
		}
	}

	/// <summary>
	/// Only records the close flag; unlike the other overload it touches no companion or player
	/// data.
	/// </summary>
	public void Init(bool a_close){
		IsReplayStamp = a_close;
	}
	
	/// <summary>
	/// The avatar given here gets its icon refreshed in OnOpenFinished.
	/// </summary>
	public void MapUpdateInit(MapAvater a_avater) {
		mMapAvater = a_avater;
	}
	
	/// <summary>
	/// While the dialog is busy, only the state manager is ticked, so the sequence pauses.
	/// mState.Update runs at the end of every frame, after any Change made in the switch.
	/// </summary>
	public override void Update() {
		base.Update();
		if (GetBusy()) {
			// ダイアログ操作不能時は更新しない
			mState.Update();
			return;
		}
		
		switch (mState.GetStatus()) {
		case STATE.INIT:
			mState.Change(STATE.ANIMATION_LEVELUP);
			break;
		case STATE.ANIMATION_LEVELUP:
			// Runs for a single frame before the state moves to ANIMATION_LEVELUP_WAIT. Only
			// OnLevelUpAnimationFinished, hooked up here, leaves that wait.
			mLevelupAnime = Util.CreateGameObject("PartnerHalo", this.gameObject).AddComponent<UISsSprite>();
			mLevelupAnime.Animation = ResourceManager.LoadSsAnimation("LEVELUP_ANIM").SsAnime;
			mLevelupAnime.depth = mBaseDepth + 2;
			mLevelupAnime.gameObject.transform.localPosition = new Vector3(0,0,0);
			mLevelupAnime.Play();
			mLevelupAnime.PlayCount = 1; // 再生回数は1回のみ
			mLevelupAnime.AnimationFinished += OnLevelUpAnimationFinished;
			mGame.PlaySe("VOICE_004", -1);
			mState.Change(STATE.ANIMATION_LEVELUP_WAIT);
			break;
		case STATE.ANIMATION_LEVELUP_WAIT:
			break;
		// Removes the level-up animation before the partner's motions start.
		case STATE.ANIMATION_BEFORE_HIT:
			if (mLevelupAnime != null) {		// 通常のレベルアップ時は消す
				UnityEngine.Object.Destroy(mLevelupAnime.gameObject);
				mLevelupAnime = null;
			}
			mState.Change(STATE.ANIMATION_HIT);
			break;
		case STATE.ANIMATION_HIT:
			// Labels, halo and partner placement are built only now, so they appear together with
			// the hit motion. mPartner is created in BuildResource.
			mPartner.StartMotion(CompanionData.MOTION.HIT0, false);
			BuildDialogInternal();
			mState.Change(STATE.ANIMATION_HIT_WAIT);
			break;
		case STATE.ANIMATION_HIT_WAIT:
			if (mPartner.IsMotionFinished()) {
				mState.Change(STATE.ANIMATION_WIN);
			}
			break;
		case STATE.ANIMATION_WIN:
			mPartner.StartMotion(CompanionData.MOTION.WIN, true);
			mState.Change(STATE.ANIMATION_WIN_WAIT);
			break;
		case STATE.ANIMATION_WIN_WAIT:
			// The timer restarts on entering the state, and the dialog moves to MAIN once it
			// passes 0.2 seconds. Example: at 0.06 s per frame the sums are 0.06, 0.12, 0.18,
			// 0.24, so the fourth frame switches.
			if (mState.IsChanged()) {
				mStateTime = 0.0f;
			}
			mStateTime += Time.deltaTime;
			if (mStateTime > 0.2f) {
				mState.Change(STATE.MAIN);
			}
			break;
		case STATE.MAIN:
			// If MAP_LEVEL9_7 is complete and the first Series 0 stage has Level 900, the OK
			// button is created here even when a tutorial was started. Separately, it is created
			// whenever BuildDialog started no tutorial. If neither holds, the dialog stays in MAIN
			// and checks again every frame.
			if(mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL9_7, false) == true)
			{
				int m_PlayLevel = 0;
				List<PlayStageParam> stages = mGame.mPlayer.PlayStage;
				// Only the first Series 0 entry counts; with none, the level stays 0.
				for (int i = 0; i < stages.Count; i++) 
				{
					if (stages[i].Series == 0)
					{
						m_PlayLevel = stages[i].Level;
						break;
					}
				}
				
				if(m_PlayLevel == 900)
				{
					mButton = Util.CreateJellyImageButton("ButtonOK", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
					Util.SetImageButtonInfo(mButton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0.0f, -227.0f, 0.0f), Vector3.one);
					Util.AddImageButtonMessage(mButton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
					mState.Change(STATE.MAIN2);
				}
			}
			if(mTutorialCurrent == false)
			{
				mButton = Util.CreateJellyImageButton("ButtonOK", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
				Util.SetImageButtonInfo(mButton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0.0f, -227.0f, 0.0f), Vector3.one);
				Util.AddImageButtonMessage(mButton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
				mState.Change(STATE.MAIN2);
			}
            break;
		case STATE.MAIN2:
			break;
		case STATE.WAIT:
			break;
		}
		mState.Update();
	}

	/// <summary>
	/// Creates the partner at the companion's current level, already raised by Init, and yields
	/// each frame until it has loaded.
	/// </summary>
	public override IEnumerator BuildResource() {
		mPartner = Util.CreateGameObject("Partner", this.gameObject).AddComponent<Partner>();
		mPartner.transform.localPosition = Vector3.zero;
		int level = mGame.mPlayer.GetCompanionLevel(mCompanionData.index, true);
		mPartner.Init(mCompanionData.index, Vector3.zero, 1.0f, level, this.gameObject, true, mBaseDepth+2, false);

		while(mPartner.IsPartnerLoadFinished() == false ) { yield return 0; } // ロード完了待ち
	}
	
	/// <summary>
	/// Called once, from ANIMATION_HIT. The level badge comes from the normal table below maxLevel
	/// and from the max table at or above it, both indexed by the current level. The description
	/// key is PartnerDesc_CommonGrow plus the level. A "_02" suffix is added only at level 4 for
	/// companions whose motion type is not NORMAL, for example PartnerDesc_CommonGrow4_02.
	/// </summary>
	private void BuildDialogInternal() {
		UIFont atlasFont = GameMain.LoadFont();
		
		UILabel label = null;
		
		int nowLevel = mGame.mPlayer.GetCompanionLevel(mCompanionData.index, true);
		int bkLevel = nowLevel;
		string achievement;
		
		if (nowLevel < mCompanionData.maxLevel) {
			achievement = Def.CharacterViewLevelImageTbl[nowLevel];
		} else {
			achievement = Def.CharacterViewLevelMaxImageTbl[nowLevel];
		}
		
		UISprite board = Util.CreateSprite("lvl", this.gameObject, atlas);
		Util.SetSpriteInfo(board, achievement, mBaseDepth + 2, new Vector3(-82.0f,215.0f,0.0f), Vector3.one, false);
		
		string text = string.Empty;
		
		text += Util.MakeLText("GrowupResult_Desk");
		
		label = Util.CreateLabel("Desc", this.gameObject, atlasFont);
		Util.SetLabelInfo(label, text, mBaseDepth + 2, new Vector3(70.0f,209.0f,0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		
		if(mCompanionData.motionType == (int)Constants.Partner.MOTIONTYPE.NORMAL)
		{
      text = Util.MakeLText("PartnerDesc_CommonGrow" + bkLevel);
		}
    else
    {
      if(bkLevel == 4)
      {
        text = Util.MakeLText("PartnerDesc_CommonGrow" + bkLevel + "_02");
      }
      else
      {
        text = Util.MakeLText("PartnerDesc_CommonGrow" + bkLevel);
      }
    }
		label = Util.CreateLabel("Desc", this.gameObject, atlasFont);
		Util.SetLabelInfo(label, text, mBaseDepth + 2, new Vector3(0,-155,0), 30, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		// The halo sits at depth +1, behind the labels (+2), the shadow (+3) and the partner (+5).
		mPartnerHalo = Util.CreateGameObject("PartnerHalo", this.gameObject).AddComponent<UISsSprite>();
		mPartnerHalo.Animation = ResourceManager.LoadSsAnimation("MAP_HALO").SsAnime;
		mPartnerHalo.depth = mBaseDepth + 1;
		mPartnerHalo.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f); 
		mPartnerHalo.gameObject.transform.localPosition = new Vector3(0,35,0);
		mPartnerHalo.Play();

		mPartner.SetPartnerUIScreenDepth(mBaseDepth+5);
		// Tall companions are scaled to 0.5 instead of 0.58.
		if(mCompanionData.IsTall() == true)
			mPartner.SetPartnerScreenScale(0.5f);
		else
			mPartner.SetPartnerScreenScale(0.58f);
			
		mPartner.SetPartnerScreenPos(new Vector3(0.0f, -98.0f));
		mPartner.SetPartnerScreenEnable(true);
		mPartner.MakeUIShadow(atlas, "character_foot2", mBaseDepth+3);
	}

	// 構築
	public override void BuildDialog() {
		// ダイアログカメラ上の設置位置を調整
		gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, mBaseZ);
		
		// This atlas is also used for the OK button created in Update and for the partner's
		// shadow.
		atlas = ResourceManager.LoadImage("HUD").Image;
		
		string title = Localization.Get("GrowupResult_Title");
		
		InitDialogFrame(DIALOG_SIZE.LARGE);
		InitDialogTitle(title);

		// If MAP_LEVEL9_7 is not yet complete and the first Series 0 stage has Level 900, this
		// starts the MAP_LEVEL9_6 tutorial with callbacks that do nothing. It also sets
		// mTutorialCurrent, which keeps MAIN's general branch from adding the OK button.
		if(mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL9_7, false) == false)
		{
			int m_PlayLevel = 0;
			List<PlayStageParam> stages = mGame.mPlayer.PlayStage;
			for (int i = 0; i < stages.Count; i++) 
			{
				if (stages[i].Series == 0)
				{
					m_PlayLevel = stages[i].Level;
					break;
				}
			}
			
			if(m_PlayLevel == 900)
			{
				mGame.mTutorialManager.TutorialStart(Def.TUTORIAL_INDEX.MAP_LEVEL9_6, ParentGameObject, delegate(Def.TUTORIAL_INDEX Index, TutorialMessageDialog.SELECT_ITEM selectItem) 
				{
					return;
				}, delegate(Def.TUTORIAL_INDEX Index, TutorialMessageDialog.SELECT_ITEM selectItem) 
				{
					return;
				}, true);
				mTutorialCurrent = true;
			}
		}
	}
	
	/// <summary>
	/// Ignored while busy or outside MAIN2, so neither the button nor the back key can close the
	/// dialog before the sequence ends. Setting WAIT before Close makes a second press get refused.
	/// </summary>
	public void OnClosePushed() {
		if (GetBusy()) {
			// ダイアログ操作不能
			return;
		}
		
		if (mState.GetStatus() != STATE.MAIN2) {
			// ボタンを押せる状態ではないので押させない。
			return;
		}
		
		mState.Reset(STATE.WAIT, true);
		
		mGame.PlaySe("SE_POSITIVE", -1);
		
		Close();
	}
	
	public override void Close() {
		base.Close();
	}
	
	public override void OnOpening() {
		base.OnOpening();
	}
	
	public override void OnOpenFinished() {
		if(mMapAvater != null) mMapAvater.SetIcon();
		
		mGame.Network_NicknameEdit("");
		
		base.OnOpenFinished();
	}
	
	/// <summary>
	/// Destruction of the partner and both animations is requested before the coroutine unloads
	/// assets and calls back.
	/// </summary>
	public override void OnCloseFinished() {
		if(mPartner!=null)
			GameObject.Destroy(mPartner.gameObject);

		if(mPartnerHalo!=null) {
			Destroy(mPartnerHalo.gameObject);
		}
		if(mLevelupAnime!=null) {
			Destroy(mLevelupAnime.gameObject);
		}

		StartCoroutine(CloseProcess());
	}

	/// <summary>
	/// The callback receives mSelectItem, which this class never assigns, so it carries the enum
	/// default OK.
	/// </summary>
	public IEnumerator CloseProcess() {
		// UnloadUnusedAssetsはコストが高いため、やり過ぎない方がよい。
		yield return StartCoroutine(UnloadUnusedAssets());
		
		if (mCallback != null) {
			mCallback(this.mSelectItem);
		}
	}

	public override void OnBackKeyPress() {
		OnClosePushed();
	}
	
	public void SetClosedCallback(OnDialogClosed callback) {
		mCallback = callback;
	}
	
	public void SetInputEnabled(bool _enable) {
		// Enabling input goes back to MAIN, which rebuilds the OK button; disabling it parks the
		// dialog in WAIT, where close input is ignored.
		if (_enable) {
			mState.Reset(STATE.MAIN, true);
		} else {
			mState.Reset(STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Fires when the one-shot level-up animation ends, releasing ANIMATION_LEVELUP_WAIT.
	/// </summary>
	private void OnLevelUpAnimationFinished(UISsSprite sprite) {
		mState.Change(STATE.ANIMATION_BEFORE_HIT);
	}
}

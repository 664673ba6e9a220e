/*
 * Declares the dungeon-select sub-state's state codes, result and mode enums, layout constants,
 * and the fields shared across this partial class. Init picks normal or event mode from the
 * parent's mEventId. It also reads the last played stage to set the first-clear and area-reset
 * flags. Start builds the three anchors, and LoadInitResources adds an event HUD atlas in event
 * modes. The GO, return, bonus-list and reward-list handlers return early while IsBusy is true.
 * The coroutines end by setting the next state, and the chosen stage reaches the parent once
 * through IsStateFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SubGameStateAdvDungeon.TypesAndInit.cs
	@brief	ADVメニューのダンジョン選択画面(サブステート)の残り: 状態の値、部品、
			初期化、画面の組み立て、ボタン、ダンジョン解放の演出、ポイントゲージ。
			親(GameStateAdvMenuParent)が DUNGEON_INIT で作る。
*/
//------------------------------------------------------------------------------
public partial class SubGameStateAdvDungeon : AdvSubGameState
{
	//--- state に入る値 ---
	public static class STATE
	{
		/// <summary>
		/// Plain int constants so they fit the int state field and can be aliased by DEF_STATE; the
		/// numbers only need to be unique.
		/// </summary>
		public const int INIT = 0;
		public const int WAIT = 1;
		public const int MAIN = 2;
		public const int EXIT = 3;
		public const int TUTORIAL_WAIT = 4;
		public const int BACK_WAIT = 5;
		public const int ADV_MENU = 6;
		public const int RETURN_HOME = 7;
		public const int ERROR_RETURN_TITLE = 8;
		public const int ACQUISITION_ANIME_INIT = 10;
		public const int ACQUISITION_ANIME_EXEC = 11;
		public const int NEW_DUNGEON_UNLOCK_ANIME_INIT = 12;
		public const int NEW_DUNGEON_UNLOCK_ANIME_EXEC = 13;
		public const int NEW_DUNGEON_UNLOCK_DIALOG_INIT = 14;
		public const int POINT_GET_INIT = 15;
		public const int POINT_GET_EXEC = 16;
		public const int RESET_AREA_RENDER_INIT = 17;
		public const int RESET_AREA_RENDER_EXEC = 18;
		public const int POINT_GAUGE_MOVE_INIT = 19;
		public const int POINT_GAUGE_MOVE_EXEC = 20;
		public const int TO_COURSE_TRY_DIALOG = 21;
		public const int TO_COURSE_TRY_DIALOG_EXEC = 22;
		public const int MULTI_LOSE_DIALOG_INIT = 23;
		public const int MULTI_LOSE_DIALOG_EXEC = 24;
		public const int REWARD_GET_INIT = 25;
		public const int REWARD_GET_EXEC = 26;
		public const int TUTORIAL_START = 30;
		public const int TUTORIAL_TO_PUZZLE = 31;
		public const int TUTORIAL_MAINTENANCE_CHECK = 32;
		public const int TUTORIAL_MASTER_VERSION_CHECK_START = 33;
		public const int TUTORIAL_MASTER_VERSION_CHECK = 34;
		public const int TUTORIAL_START_COMMUNICATE3 = 35;
		public const int TUTORIAL_START_COMMUNICATE4 = 36;
	}

	//--- リストの動きの後に入る state ---
	public static class DEF_STATE
	{
		// 負けてエリアが最初に戻った: エリア表示を描き直す
		public const int OPEN_AREA_MAP = STATE.RESET_AREA_RENDER_INIT;
		// 前のプレイでポイントを得た: ゲージを動かす
		public const int OPEN_EVENT_POINTGET_MAP = STATE.POINT_GAUGE_MOVE_INIT;
	}

	//--- 画面の終わり方 ---
	public enum RESULT
	{
		NONE,
		GOTO_PUZZLE,
		GOTO_ANOTHERMODE,
		RETURN_HOME,
		MAINTENANCE_RETURN_TITLE,
		ADV_MAINTENANCE_RETURN_MAP,
		AUTHERROR_RETURN_TITLE,
	}

	//--- 出すダンジョンの種類 ---
	public enum DGMODE
	{
		/// <summary>
		/// Init keeps NORMAL unless the parent's event has dungeons; the first dungeon's eventType
		/// then picks point-get or tower.
		/// </summary>
		NORMAL,
		TOWER_EVENT,
		POINTGET_EVENT,
	}

	//--- 難易度(AdvDungeonData.difficulty) ---
	public enum DGLV
	{
		/// <summary>
		/// Stored as ints in mSelectedDifficultyID, so the numbers must keep matching the data.
		/// </summary>
		NORMAL = 0,
		EXTRA = 1,
		ULTRA = 2,
	}

	//--- イベントの案内ページ ---
	public class EventPageInfo
	{
		/// <summary>
		/// Init fills both URLs from the same AdvSettings.HelpUrl.
		/// </summary>
		public string HelpURL;
		public string SpBonusListURL;
	}

	private const float LISTMODE_STAGE_TOP_WIDTH = 250f;
	private const float LISTMODE_STAGE_BOT_WIDTH = 200f;
	private const float DUNGEON_BUTTON_NOEVENT_HEIGHT = 252f;
	private const int TOWEREVENT_DUNGEON_HEIGHT = 250;
	private const float TWEEN_MOVE_AMOUNT = 640f;

	public int DebugState;
	/// <summary>
	/// State entered when a tutorial chain ends in OnTutorialMessageFinished.
	/// </summary>
	public int NextState = STATE.MAIN;
	/// <summary>
	/// IsStateFinish hands a stage to the parent only for GOTO_PUZZLE.
	/// </summary>
	public RESULT mResult = RESULT.NONE;

	// 選んでいる種類・難易度・イベント
	public DGMODE mSelectDGMode = DGMODE.NORMAL;
	public int mSelectedDifficultyID = (int)DGLV.NORMAL;
	/// <summary>
	/// Set from the parent's mEventId in Init, and used only in the event modes.
	/// </summary>
	public short mSelectedEventID;
	/// <summary>
	/// Page info by event id, kept in separate maps for point-get and tower events; Init adds the
	/// shown event.
	/// </summary>
	private Dictionary<short, EventPageInfo> mPGEventDict = new Dictionary<short, EventPageInfo>();
	private Dictionary<short, EventPageInfo> mTWEventDict = new Dictionary<short, EventPageInfo>();

	// 前に遊んだステージ(初クリア、負けの判定に使う)と選んだステージ
	private AdvStageData mLastStageData;
	private AdvStageData mSelectStageData;
	private AdvDungeonData mSelectDungeonData;
	private bool mIsLastPlayDungeonFirstClear;
	/// <summary>
	/// True only when the last stage cleared its dungeon and the screen is in point-get mode.
	/// </summary>
	private bool bPGEventDungeonClear;
	private bool mAreaReset;
	/// <summary>
	/// Makes SetPlayStage run at most once, however often IsStateFinish is called.
	/// </summary>
	private bool mPlayStageHandedOver;

	// 通信とエラー
	private bool mMaintenanceError;
	private bool mAdvMaintenanceError;
	private bool mAuthError;
	private int mNextCommunicate;
	private float mTime;

	// チュートリアル
	private bool mIsNeedTutorialCheck;
	private bool staminaTutorialNow;

	// 画面の部品
	protected UIAnchor mAnchorTop;
	protected UIAnchor mAnchorCenter;
	protected UIAnchor mAnchorBottom;
	private UISprite mHousingScreen;
	private UISprite mHousingBase;
	private GameObject mClippingPanelGO;
	private UIPanel mClippingPanel;
	private UIButton mReturnButton;
	private UISprite mDifficultySprite;
	private UIButton mHowToPlayButton;
	private UIButton mRewardListButton;
	private AdvExpGauge mPointGauge;
	private UISprite mSpListPanel;
	private UIButton mSpListButton;
	private UILabel mSpListLabel;
	private GameObject mTWEventBgGo;
	private bool nowButtonAction = true;
	private List<UIButton> buttonList = new List<UIButton>();
	private List<GameObject> itemGoList = new List<GameObject>();
	private List<JellyImageButton> mNext2ButtonEnableList = new List<JellyImageButton>();

	// ダンジョンのリスト
	private SMVerticalListInfo mListInfo;
	private SMCustomList mItemList;
	private GameObject mItemListPGO;
	private Vector2 mItemListPGO_Pos = Vector2.zero;
	private SMListMoveSlide mItemListBehavior;
	private Vector2 mSlideInInitPosOffset;
	private Vector2 mSlideInTargetPosOffset;
	private float mListDispY;
	private bool mIsOrtChange;
	private bool moving;
	private bool mIsDungeonListItemMoving;
	private bool mIsDungeonListItemMoveFinished;
	private List<AdvItemDungeonData> mCreatedDungeonData = new List<AdvItemDungeonData>();
	private Dictionary<int, UILabel> mAreaLabelDict = new Dictionary<int, UILabel>();

	// クリアと解放の演出
	private UISsSprite mClearAnime;
	private bool mIsClearAnimationFinished;
	private List<AdvDungeonData> mUnlockDungeonDataList = new List<AdvDungeonData>();
	private UISprite mNewEffectSprite;
	private UISprite mLockIconSprite;
	private JellyImageButton mLockButton;
	private bool mIsNewDungeonUnlockAnimationFinished;
	private bool firstUnlockFlg;

	// ダイアログ
	private ConfirmDialog mConfirmDialog;
	private AdvPointTryDialog mAdvPointTryDialog;
	private AdvRewardGetDialog mAdvRewardGetDialog;
	private AdvRewardListData[] mRewardGetRewardList;

	//------------------------------------------------------------------------------
	/**
		@brief	初期化。親の選んだイベント(mEventId)があればそのイベントのダンジョン、無ければ通常のダンジョンを出す
	*/
	//------------------------------------------------------------------------------
	public void Init(GameStateAdvMenuParent _ps, GameObject _uiparentroot, int _depth)
	{
		mParentState = _ps;
		mBaseDepth = _depth;
		mRoot = Util.CreateGameObject(GetType().Name + "Root", _uiparentroot);
		state = STATE.INIT;
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		game.AddMissingAdvSaveData();

		mSelectDGMode = DGMODE.NORMAL;
		// An event id of 0 skips the lookup, and a null or empty list also leaves the mode at
		// NORMAL.
		List<AdvDungeonData> eventList = (_ps.mEventId != 0) ? game.GetEventDungeonList(_ps.mEventId) : null;
		if (eventList != null && eventList.Count > 0)
		{
			mSelectedEventID = _ps.mEventId;
			EventPageInfo page = new EventPageInfo();
			page.HelpURL = game.GameProfile.AdvSettings.HelpUrl;
			page.SpBonusListURL = game.GameProfile.AdvSettings.HelpUrl;
			// Only the first dungeon's eventType is checked; any category other than
			// CATEGORY_EVENT is treated as a tower event.
			if (eventList[0].eventType == (int)Def.AdvDungeonCategory.CATEGORY_EVENT)
			{
				mSelectDGMode = DGMODE.POINTGET_EVENT;
				mPGEventDict[mSelectedEventID] = page;
			}
			else
			{
				mSelectDGMode = DGMODE.TOWER_EVENT;
				mTWEventDict[mSelectedEventID] = page;
			}
		}

		// 前に遊んだステージ: このプレイでダンジョンを初めてクリアしたか、イベントで負けたか
		mLastStageData = GameStateAdvMenuParent.LastPlayStageData;
		if (mLastStageData != null)
		{
			mIsLastPlayDungeonFirstClear = mLastStageData.dungeonClearFlag;
			bPGEventDungeonClear = mLastStageData.dungeonClearFlag && mSelectDGMode == DGMODE.POINTGET_EVENT;
			// The flag is cleared on the shared stage data, so a later Init reading the same
			// object does not repeat the first-clear handling.
			mLastStageData.dungeonClearFlag = false;
			AdvPGEventDungeonSaveData pg;
			// An area reset needs point-get mode, a saved entry for the stage's dungeon, and a
			// last-lose id equal to this stage's index. The id is then set to 0 so the reset is
			// shown once.
			if (mSelectDGMode == DGMODE.POINTGET_EVENT
				&& game.mPGEventDungeonSaveData.TryGetValue(mLastStageData.dungeon_index, out pg)
				&& pg.mLastLoseStageId == mLastStageData.index)
			{
				mAreaReset = true;
				pg.mLastLoseStageId = 0;
			}
		}
	}

	public override void Start()
	{
		// Looks up the GameObject named Camera and builds the three anchors on it before
		// base.Start runs.
		Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
		mAnchorTop = Util.CreateAnchorWithChild("AnchorTop", mRoot, UIAnchor.Side.Top, camera);
		mAnchorCenter = Util.CreateAnchorWithChild("AnchorCenter", mRoot, UIAnchor.Side.Center, camera);
		mAnchorBottom = Util.CreateAnchorWithChild("AnchorBottom", mRoot, UIAnchor.Side.Bottom, camera);
		base.Start();
	}

	public override bool IsBusy()
	{
		// Free only when loading is done, no end was requested, no list is moving, and the state
		// is MAIN.
		return !(mLoadFinished && !mEndRequest && !moving && state == STATE.MAIN);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	画面が終わったか。ステージを選んで終わった時は、親にそのステージを渡す(親が PLAY で始める)
	*/
	//------------------------------------------------------------------------------
	public override bool IsStateFinish()
	{
		// The handover happens on the first call that sees the finish with GOTO_PUZZLE.
		if (mStateFinish && mResult == RESULT.GOTO_PUZZLE && !mPlayStageHandedOver)
		{
			mPlayStageHandedOver = true;
			mParentState.SetPlayStage(mSelectStageData);
		}
		return mStateFinish;
	}

	public override IEnumerator LoadInitResources()
	{
		mLoadResources["ADVMENUPLAY"] = ResourceManager.LoadImageAsync("ADVMENUPLAY");
		mLoadResources["ADVHUD"] = ResourceManager.LoadImageAsync("ADVHUD");
		if (mSelectDGMode != DGMODE.NORMAL)
		{
			// Example: event id 3 gives ADVEVENTHUD03, because the format pads the id to two
			// digits.
			string key = "ADVEVENTHUD" + mSelectedEventID.ToString("00");
			mLoadResources[key] = ResourceManager.LoadImageAsync(key);
		}
		// Waits for the base coroutine after these requests are queued in mLoadResources.
		yield return StartCoroutine(base.LoadInitResources());
	}

	//------------------------------------------------------------------------------
	/**
		@brief	向きに合わせて部品とリストを作り直す。_right はリストが右から入るか
	*/
	//------------------------------------------------------------------------------
	private void SetLayout(ScreenOrientation o, bool _ortchange, bool _right)
	{
		// Both portrait orientations count as portrait, and any other value uses the landscape
		// offset.
		bool portrait = (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown);
		if (mHousingScreen != null)
		{
			mHousingScreen.transform.localPosition = new Vector3(0f, portrait ? 60f : 20f, 0f);
		}
		ResetList_Dungeon(_ortchange, _right, portrait);
	}

	// 画面の題: 通常は難易度を含まない「プレイ」、イベントはイベント名
	private void UpdateTitleText()
	{
		if (mSelectDGMode != DGMODE.NORMAL)
		{
			// Uses the first dungeon's eventName; a missing list or an empty name falls back to
			// the normal title.
			List<AdvDungeonData> list = mGame.GetEventDungeonList(mSelectedEventID);
			if (list != null && list.Count > 0 && !string.IsNullOrEmpty(list[0].eventName))
			{
				SetModeTitleText(list[0].eventName);
				return;
			}
		}
		SetModeTitleText(Localization.Get("AdvMode_Play00"));
	}

	//------------------------------------------------------------------------------
	/**
		@brief	前のリストを消す。向きの変更でもページの切り替えでもすぐに消す(滑らせる演出は無い)
	*/
	//------------------------------------------------------------------------------
	private void TweenDestroyList(bool _ortchange, bool _right)
	{
		// The button and object lists are cleared before the list root is destroyed, so no
		// references to destroyed items remain in them.
		buttonList.Clear();
		itemGoList.Clear();
		mNext2ButtonEnableList.Clear();
		mLockButton = null;
		mLockIconSprite = null;
		// The fields are nulled after SafeDestroy, so later checks see no list.
		GameMain.SafeDestroy(mItemListPGO);
		mItemListPGO = null;
		mItemList = null;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	チュートリアル: この画面で始めるもの。ダンジョン選択のチュートリアルの表は無いので NONE
	*/
	//------------------------------------------------------------------------------
	private Def.TUTORIAL_INDEX TutorialStartCheck()
	{
		return Def.TUTORIAL_INDEX.NONE;
	}

	private void TutorialStart(Def.TUTORIAL_INDEX a_index)
	{
		// Both callbacks are this class's handlers, and the finished handler continues the chain.
		mGame.mTutorialManager.TutorialStart(a_index, mGame.mAnchor.gameObject, OnTutorialMessageClosed, OnTutorialMessageFinished, false);
	}

	public void OnTutorialMessageClosed(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
	}

	public void OnTutorialMessageFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		// TutorialComplete returns the next tutorial. The chain continues until it returns NONE;
		// then staminaTutorialNow is cleared and the state becomes NextState, MAIN by default.
		Def.TUTORIAL_INDEX next = mGame.mTutorialManager.TutorialComplete(index);
		if (next != Def.TUTORIAL_INDEX.NONE)
		{
			TutorialStart(next);
			return;
		}
		staminaTutorialNow = false;
		state = NextState;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	ダンジョンの GO ボタン: そのダンジョンの開いている一番先のステージで遊ぶ
	*/
	//------------------------------------------------------------------------------
	public void OnGoPushed_Dungeon(GameObject go)
	{
		// A stage already chosen blocks further presses, so one tap starts only one play.
		if (IsBusy() || mSelectStageData != null)
		{
			return;
		}
		SMVerticalComponent component = go.GetComponent<SMVerticalComponent>();
		// The pressed object must carry a list component whose item is a dungeon item with
		// unlocked data; anything else is ignored.
		AdvListItem_Dungeon item = (component != null) ? component.ListItem as AdvListItem_Dungeon : null;
		if (item == null || item.data == null || !item.data.IsUnlock())
		{
			return;
		}
		JellyImageButton jb = go.GetComponent<JellyImageButton>();
		// A disabled jelly button also ignores the press.
		if (jb != null && !jb.IsEnable())
		{
			return;
		}
		List<AdvStageData> stages = mGame.GetAdvStageDataListFromDungeon(item.data.index);
		if (stages == null || stages.Count == 0)
		{
			return;
		}
		// 並びはステージ番号の大きい順なので、最初に開いているものが一番先
		stages.Sort();
		AdvStageData stage = null;
		// Example: if the sorted order is 5, 4, 3 and only 4 and 3 are unlocked, stage 4 is
		// picked.
		for (int i = 0; i < stages.Count; i++)
		{
			if (stages[i].IsUnlock())
			{
				stage = stages[i];
				break;
			}
		}
		// When no stage is unlocked or AdvStamina is below the stage's cost, the negative sound
		// plays and nothing else changes.
		if (stage == null || mGame.mPlayer.AdvStamina < stage.stamina)
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		mSelectDungeonData = item.data;
		mSelectStageData = stage;
		// Buttons are switched off and the flow moves to TUTORIAL_START; the stage reaches the
		// parent later, in IsStateFinish.
		SetEnableButton_Sub(false);
		state = STATE.TUTORIAL_START;
	}

	public void OnPushedReturn(GameObject go)
	{
		if (IsBusy())
		{
			return;
		}
		mGame.PlaySe("SE_NEGATIVE", -1);
		// Going home is left to the parent; this screen's state is not changed here.
		mParentState.OnHomePushed(null);
	}

	private void OnBackPushed()
	{
		// Passes null because OnPushedReturn does not use the object.
		OnPushedReturn(null);
	}

	public void OnPushedHowToPlay()
	{
		// Unlike the other handlers, this one checks no IsBusy and plays no sound.
		mParentState.CreateHowToPlayWebViewDialog();
	}

	public void OnPushedSpBonusList(GameObject go)
	{
		if (IsBusy())
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		mParentState.CreateSpecialBonusWebViewDialog();
	}

	// 報酬一覧: ゲージの次の報酬の案内をダイアログで出す
	public void OnPushedRewardList(GameObject go)
	{
		if (IsBusy())
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		string desc = string.Empty;
		AdvPointGetEventData ev;
		// An unknown event id or a null description leaves desc empty, so the dialog has no body
		// text.
		if (mGame.mAdvPointGetEventDataDict.TryGetValue(mSelectedEventID, out ev) && ev.mRewardListDesc != null)
		{
			desc = ev.mRewardListDesc;
		}
		// The gray-out started here is undone in the closed callback, which also drops the dialog
		// reference.
		mParentState.SetStartGrayOut();
		mConfirmDialog = Util.CreateGameObject("RewardListDialog", mParentState.mRoot).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("AdvEvPointRewardList00"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
			DialogBase.DIALOG_SIZE.MEDIUM, string.Empty, string.Empty, true);
		mConfirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
		{
			mParentState.SetStartGrayIn();
			mConfirmDialog = null;
		});
	}

	// ダンジョン解放の案内を閉じた
	private void OnUnlockNoticeDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		mParentState.SetStartGrayIn();
		mConfirmDialog = null;
		state = STATE.MAIN;
	}

	// クリアポイントの案内を閉じた: 続けて解放の演出へ
	private void OnPointGetDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		mParentState.SetStartGrayIn();
		mConfirmDialog = null;
		// Closing the point dialog moves on to the unlock animation.
		state = STATE.NEW_DUNGEON_UNLOCK_ANIME_INIT;
	}

	// 通信エラーのダイアログ: 渡した state からやり直す
	private void OnConnectErrorRetry(int a_state)
	{
		mParentState.SetStartGrayIn();
		// a_state is the step to run again, so the failed step repeats after a retry.
		state = a_state;
	}

	private void OnMaintenancheCheckErrorDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM a_item, int a_state)
	{
		mParentState.SetStartGrayIn();
		state = a_state;
	}

	// 報酬の箱の絵: キャラクターは 3、それ以外は 0
	private int GetItemBoxSpriteId(AdvRewardListData data)
	{
		// Example: a CHARACTER reward uses box sprite 3, and every other category uses 0.
		return (data.Category == (int)Def.AdvReward.CHARACTER) ? 3 : 0;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	新しく開いたダンジョンの演出: 鍵を消し、ボタンを押せるようにして New を出す
	*/
	//------------------------------------------------------------------------------
	private IEnumerator OpenNewDungeon()
	{
		mGame.PlaySe("SE_POSITIVE", -1);
		if (mLockIconSprite != null)
		{
			// Over about half a second the icon grows from scale 1 toward 1.5 and fades from alpha
			// 1 to 0; at t = 0.25 the scale is 1.25 and alpha 0.5.
			float t = 0f;
			while (t < 0.5f)
			{
				t += Time.deltaTime;
				float s = 1f + t;
				mLockIconSprite.transform.localScale = new Vector3(s, s, 1f);
				mLockIconSprite.alpha = 1f - t * 2f;
				yield return null;
			}
			// The field is cleared with the object, so a second run skips the fade.
			GameMain.SafeDestroy(mLockIconSprite.gameObject);
			mLockIconSprite = null;
		}
		if (mLockButton != null)
		{
			// The button is enabled only after the icon is gone, and the reference is dropped so
			// it is enabled once.
			mLockButton.SetButtonEnable(true);
			mLockButton = null;
		}
		if (mNewEffectSprite != null)
		{
			NGUITools.SetActive(mNewEffectSprite.gameObject, true);
		}
		// Set only after every step above has run.
		mIsNewDungeonUnlockAnimationFinished = true;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	負けてエリアが戻った: エリアの表示を今開いている最初のステージにし、挑戦の案内へ
	*/
	//------------------------------------------------------------------------------
	private IEnumerator ResetAreaRender()
	{
		foreach (KeyValuePair<int, UILabel> kv in mAreaLabelDict)
		{
			// Each key is passed as a dungeon index to get its stages; dungeons with no stages or
			// with a null label are skipped.
			List<AdvStageData> stages = mGame.GetAdvStageDataListFromDungeon(kv.Key);
			if (stages == null || stages.Count == 0 || kv.Value == null)
			{
				continue;
			}
			stages.Sort();
			// Defaults to the last stage in sorted order for when none is unlocked; otherwise the
			// first unlocked one wins.
			AdvStageData area = stages[stages.Count - 1];
			for (int i = 0; i < stages.Count; i++)
			{
				if (stages[i].IsUnlock())
				{
					area = stages[i];
					break;
				}
			}
			kv.Value.text = area.name;
		}
		// Waits one frame before handing control back to the parent.
		yield return null;
		mParentState.SetStateReturnState();
		// With last-play data the flow goes to TO_COURSE_TRY_DIALOG; otherwise it returns to MAIN.
		state = (mLastStageData != null) ? STATE.TO_COURSE_TRY_DIALOG : STATE.MAIN;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	前のプレイで得たポイントの分だけゲージを進め、届いた報酬を受け取り一覧(REWARD_GET)へ
	*/
	//------------------------------------------------------------------------------
	private IEnumerator GaugeMoveStart()
	{
		int gained = 0;
		// gained stays 0 for an event with no entry. The entry is then reset to 0 so the same
		// points are not counted again.
		mGame.mAfterEventPointDict.TryGetValue(mSelectedEventID, out gained);
		mGame.mAfterEventPointDict[mSelectedEventID] = 0;
		int total = mGame.GetTotalPoint(mSelectedEventID);
		// Example: total 1200 with 300 gained gives before = 900; a negative result is clamped to
		// 0.
		int before = total - gained;
		if (before < 0)
		{
			before = 0;
		}
		// 前の合計から今の合計の間で届いた報酬
		List<AdvRewardListData> got = new List<AdvRewardListData>();
		AdvPointGetEventData ev;
		if (mGame.mAdvPointGetEventDataDict.TryGetValue(mSelectedEventID, out ev))
		{
			// Thresholds are sorted so rewards are collected in ascending point order.
			List<int> points = new List<int>(ev.mPGEvRewardDataDict.Keys);
			points.Sort();
			foreach (int p in points)
			{
				// A threshold counts when before < p <= total: with before 900 and total 1200,
				// rewards at 1000 and 1200 are taken, but one at 900 is not.
				if (p > before && p <= total)
				{
					// Rewards with no list data are skipped.
					AdvRewardListData data = mGame.GetRewardListData(ev.mPGEvRewardDataDict[p]);
					if (data != null)
					{
						got.Add(data);
					}
				}
			}
		}
		if (mPointGauge != null)
		{
			// A completed event shows a full gauge (1 of 1) with the max label instead of real
			// numbers.
			if (mGame.CheckPGEventIsCompleted(mSelectedEventID))
			{
				mPointGauge.SetPoint(1, 1);
				mPointGauge.SetPointMaxLabel();
			}
			else
			{
				mPointGauge.SetPoint(mGame.GetGaugeNowPoint(mSelectedEventID), mGame.GetGaugeMaxPoint(mSelectedEventID));
			}
		}
		yield return null;
		mParentState.SetStateReturnState();
		// An empty result is stored as null, which sends the flow to MAIN instead of
		// REWARD_GET_INIT.
		mRewardGetRewardList = (got.Count > 0) ? got.ToArray() : null;
		state = (mRewardGetRewardList != null) ? STATE.REWARD_GET_INIT : STATE.MAIN;
	}
}

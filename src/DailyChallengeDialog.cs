/*
 * Shows the daily challenge sheets as pages in a wrapping, horizontally scrolling dialog. The
 * player moves between pages with arrows, dots or dragging. After a won puzzle, the dialog plays
 * the stage-clear and reward sequence. BuildResource loads the atlases and sounds, and BuildDialog
 * builds the frame, one DailyChallengeSheetItem per page and the dot row. Init or
 * InitComeBackFromPuzzle chooses the state that OnOpenFinished enters, and Update runs a
 * StatusManager where MAIN allows paging and every other state locks it. Closing saves the
 * centered sheet, releases the loaded resources, raises the PLAY callback if a stage was chosen,
 * and destroys the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DailyChallengeDialog : DialogBase
{
	/// <summary>
	/// Minimum page count once the player has more than one sheet, so the wrap content always has
	/// at least three children to cycle through.
	/// </summary>
	private const int SCROLLVIEW_CONTENT_ITEM_COUNT = 3;

	public enum EVENT_TYPE : int
	{
		PLAY = 0,
		MIGHT_MAINTENANCE,
	}

	public enum LOAD_ATLAS : int
	{
		HUD = 0,
		DIALOG_BASE,
		DAILY_CHALLENGE_DIALOG,
	}

	public enum LOAD_SOUND : int
	{
		SE_OPEN_ITEMBOX = 0,
		SE_BINGO_SWIPE,
	}

	private enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT,
		CLEAR_EFFECT,
		UNLOCK_STAGE,
		COMPLETE_SHEET,
	}

	private enum MOVE_VECTOR
	{
		PREV = 0,
		NEXT,
	}

	public enum REWARD_TYPE : byte
	{
		STAGE = 0,
		COMPLETE
	}

	//コールバック関数
	private Dictionary<EVENT_TYPE, UnityEvent> mCallback;

	//リソース
	private Dictionary<LOAD_ATLAS, AtlasInfo> mAtlas = new Dictionary<LOAD_ATLAS, AtlasInfo>();
	private Dictionary<LOAD_SOUND, ResSound> mSound = new Dictionary<LOAD_SOUND, ResSound>();

	//操作
	private bool mCanOpenNewSheetDialog;

	//ゲーム
	private GameStateSMMapBase mGameState = null;

	//UI
	private UILabel mLabelSheetNo;
	private UIScrollView mScrollView;
	private UICenterOnChild mCenterOnChild;
	private Dictionary<int, UIButton> mSpriteDot = new Dictionary<int, UIButton>();
	private List<DailyChallengeSheetItem> mSheetList = new List<DailyChallengeSheetItem>();
	/// <summary>
	/// Transform that SetSheetPage is centering on; OnWrapItem_Center clears it when that transform
	/// becomes centered.
	/// </summary>
	private Transform mSheetPageTarget = null;

	//進行する管理システム
	private GameObject mRoot;
	/// <summary>
	/// One-based number of the sheet on the centered page; CloseProcess saves it as the last
	/// selected sheet.
	/// </summary>
	private int mNowSheetPage = 1;
	private bool mIsClearStageEffectMode = false;
	/// <summary>
	/// Zero-based shift that makes wrap index 0 show the sheet selected last time.
	/// </summary>
	private int mDefaultSheetNoOffset = 0;
	/// <summary>
	/// Status to resume once a SetSheetPage move has finished centering.
	/// </summary>
	private STATE mSheetMovedState = STATE.MAIN;
	/// <summary>
	/// Starts in INIT; Init and InitComeBackFromPuzzle move it to WAIT, and OnOpenFinished then
	/// switches to mOpenedState.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	private STATE mOpenedState = STATE.MAIN;
	private bool mCanScrollView = true;
	/// <summary>
	/// Arrow and dot colliders; they are disabled in every state except MAIN so paging can't start
	/// during effects or waits.
	/// </summary>
	private List<Collider> mSheetMoveCollider = new List<Collider>();

	//階の獲得演出
	private DailyChallengeSheetItem mClearStageSheet;
	/// <summary>
	/// Lazily finds the page whose number equals the selected sheet. A hit is cached; a miss
	/// returns null and is searched again on the next read.
	/// </summary>
	private DailyChallengeSheetItem ClearStageSheet
	{
		get
		{
			if (mClearStageSheet == null)
			{
				mClearStageSheet = mSheetList.FirstOrDefault(n =>
				{
					return n.No == mGame.SelectedDailyChallengeSheetNo;
				});
			}

			return mClearStageSheet;
		}
	}

	public bool IsSelectStage
	{
		private set; get;
	}

	public bool IsPlayStage
	{
		private set; get;
	}

	/// <summary>
	/// True while a page's stage info dialog is open; it blocks cancel and mugen heart polling.
	/// </summary>
	private bool mIsOpenStageInfoDialog = false;

	/// <summary>
	/// Set on the first entry into MAIN; from then on, centering a different page plays the swipe
	/// sound, so centering during the build stays silent.
	/// </summary>
	private bool mIsFirstPermissionState;

	public override void Update()
	{
		base.Update();

		// Entry actions run only on the frame the status has just changed, so each animation
		// starts once per state entry.
		if (this.mState.IsChanged())
		{
			STATE changed_state = this.mState.GetStatus();
			switch (changed_state)
			{
			case STATE.MAIN:
				if (this.mCanOpenNewSheetDialog)
				{
					// Cleared before the notice opens, so returning to MAIN from the notice's
					// close callback does not open it again.
					this.mCanOpenNewSheetDialog = false;
					ImageTextDescDialog find_new_sheet = Util.CreateGameObject("FindNewSheetDialog", this.mRoot).AddComponent<ImageTextDescDialog>();
					find_new_sheet.Init(new ImageTextDescDialog.ConfigAtlas
					{
						Atlas = LOAD_ATLAS.DAILY_CHALLENGE_DIALOG.ToString(),
						Sprite = "daily_howto00",
						Desc = Localization.Get("DC_SeatPlus_Desc"),
						ImageHeight = 112
					});
					find_new_sheet.SetCallback(
						CALLBACK_STATE.OnCloseFinished,
						() => { this.mState.Change(STATE.MAIN); }
					);

					// Parks the dialog in WAIT while the notice is shown; the close callback above
					// brings it back to MAIN.
					this.mState.Reset(STATE.WAIT, true);
				}

				if (mScrollView)
					mScrollView.enabled = mCanScrollView;

				if (mSheetMoveCollider != null)
				{
					foreach (var item in mSheetMoveCollider)
					{
						if (item != null)
							item.enabled = true;
					}
				}

				mIsFirstPermissionState = true;
				break;
			case STATE.CLEAR_EFFECT:
				// With no page for the selected sheet there is nothing to animate, so the sequence
				// ends at MAIN.
				if (ClearStageSheet == false)
				{
					this.mState.Change(STATE.MAIN);
					this.mIsClearStageEffectMode = false;
					break;
				}

				this.ClearStageSheet.PlayClearStage(GlobalVariables.Instance.SelectedDailyChallengeStageNo, this.mGameState, 0f, () =>
					{
						// Stage 5 or above leads to the sheet-complete reward; lower stages unlock
						// the next stage. For example, clearing stage 3 enters UNLOCK_STAGE.
						if (mGame.SelectedDailyChallengeStageNo >= 5)
						{
							//全て獲得演出
							this.mState.Change(STATE.COMPLETE_SHEET);
						}
						else
						{
							this.mState.Change(STATE.UNLOCK_STAGE);
						}
					}
				);
				break;
			case STATE.COMPLETE_SHEET:
				if (ClearStageSheet == false)
				{
					this.mState.Change(STATE.MAIN);
					this.mIsClearStageEffectMode = false;
					break;
				}

				ClearStageSheet.PlayOpenRewardBox(this.mGameState, 0f, () =>
					{
						// Picks the lowest sheet number among pages whose stay-stage entry exists
						// and is not 999. For example, qualifying pages for sheets 4 and 2 give 2;
						// -1 means none qualified.
						int nextSheetId = -1;
						foreach (var item in mSheetList)
						{
							if (item != null &&
								mGame.mPlayer.Data.DailyChallengeStayStage.ContainsKey(item.No) &&
								mGame.mPlayer.Data.DailyChallengeStayStage[item.No] != 999)
							{
								if (nextSheetId == -1 || item.No < nextSheetId)
								{
									nextSheetId = item.No;
								}
							}
						}

						if (nextSheetId == -1)
						{
							//クリアシートがなく次のシート開始
							string sheetManagerKey = GlobalVariables.Instance.SelectedDailyChallengeSetting.SheetName;
							if (mGame.mDebugDailyChallengeSheetSetName != string.Empty)
								sheetManagerKey = mGame.mDebugDailyChallengeSheetSetName;

							DailyChallengeSheet _sheet = mGame.mDailyChallengeData.FirstOrDefault(n =>
								{
									return n.SheetName == sheetManagerKey;
								}
							);

							// No matching sheet set: refresh the pages and return to MAIN without
							// showing a dialog.
							if (_sheet == null)
							{
								if (mSheetList != null)
								{
									foreach (var sheet in mSheetList)
									{
										if (sheet != null)
											sheet.SetInfo(sheet.No, false);
									}
								}

								this.mState.Change(STATE.MAIN);
								this.mIsClearStageEffectMode = false;

								return;
							}

							// Fewer stay-stage entries than the set's StageCount shows the notice
							// dialog; otherwise the completion dialog with the reward companion is
							// shown.
							if (mGame.mPlayer.Data.DailyChallengeStayStage.Keys.Count() < _sheet.StageCount)
							{
								//次のシート準備中
								StartCoroutine(this.mGameState.GrayOut());

								ImageTextDescDialog find_next_sheet = Util.CreateGameObject("FindNewSheetDialog", this.mRoot).AddComponent<ImageTextDescDialog>();
								find_next_sheet.Init(new ImageTextDescDialog.ConfigAtlas
									{
										Atlas = LOAD_ATLAS.DAILY_CHALLENGE_DIALOG.ToString(),
										Sprite = "daily_howto01",
										Desc = Localization.Get("DC_SeatPriorNotice_Desc"),
										ImageHeight = 112
									});
								
								find_next_sheet.SetCallback(
									CALLBACK_STATE.OnCloseFinished,
									() => { 
										if (mSheetList != null)
										{
											foreach (var sheet in mSheetList)
											{
												if (sheet != null)
													sheet.SetInfo(sheet.No, false);
											}
										}

										this.mState.Change(STATE.MAIN);
										this.mIsClearStageEffectMode = false;
									}
								);
							}
							else
							{
								mGame.PlaySe("VOICE_029", 2, 1f, 0f);

								// The reward item comes from a fixed accessory ID; its companion
								// ID is what the completion dialog displays.
								AccessoryData _RewardItemData = mGame.GetAccessoryData(1446);

								EventCompDialog dialog = Util.CreateGameObject("SheetCompDialog", this.mRoot).AddComponent<EventCompDialog>();
								dialog.Init(_RewardItemData.GetCompanionID(), "EVENTHUD", Def.EVENT_TYPE.SM_NONE);
								dialog.SetCallback(
									CALLBACK_STATE.OnCloseFinished,
									() =>
									{
										if (mSheetList != null)
										{
											foreach (var sheet in mSheetList)
											{
												if (sheet != null)
													sheet.SetInfo(sheet.No, false);
											}
										}

										this.mState.Change(STATE.MAIN);
										GameObject.Destroy(dialog.gameObject);
										this.mIsClearStageEffectMode = false;
									}
								);
							}
						}
						else
						{
							// Every exit from the reward sequence redraws the pages with
							// SetInfo(No, false), so they leave the clear-effect mode before MAIN.
							if (mSheetList != null)
							{
								foreach (var item2 in mSheetList)
								{
									if (item2 != null)
										item2.SetInfo(item2.No, false);
								}
							}

							// MAIN is requested before SetSheetPage reads mState.GetNextStatus(),
							// so MAIN is the status it resumes once the target page is centered.
							this.mState.Change(STATE.MAIN);
							this.mIsClearStageEffectMode = false;

							SetSheetPage(nextSheetId, MOVE_VECTOR.NEXT);
						}
					}
				);
				break;
			case STATE.UNLOCK_STAGE:
				if (ClearStageSheet == null)
				{
					this.mState.Change(STATE.MAIN);
					this.mIsClearStageEffectMode = false;
					break;
				}

				// Passes the stage the player now stays on in the selected sheet; the page
				// animates that stage opening.
				ClearStageSheet.PlayOpenNewStage(mGame.mPlayer.Data.DailyChallengeStayStage[mGame.SelectedDailyChallengeSheetNo], 0f, () =>
					{
						if (mSheetList != null)
						{
							foreach (var item in mSheetList)
							{
								if (item != null)
									item.SetInfo(item.No, false);
							}
						}

						this.mState.Change(STATE.MAIN);
						this.mIsClearStageEffectMode = false;
					}
				);
				break;
			default:
				break;
			}

			// This runs after the entry actions, so every state except MAIN, including WAIT, locks
			// scrolling and the paging colliders until MAIN is entered again.
			if (changed_state != STATE.MAIN)
			{
				if (mScrollView)
					mScrollView.enabled = false;

				if (mSheetMoveCollider != null)
				{
					foreach (var item in mSheetMoveCollider)
					{
						if (item != null)
							item.enabled = false;
					}
				}
			}
		}

		switch (this.mState.GetStatus())
		{
		case STATE.MAIN:
			// Mugen heart status is polled only in MAIN with no stage info dialog open, and only
			// for the three listed statuses.
			if (this.mGameState != null && !mIsOpenStageInfoDialog)
			{
				if (mGame.mPlayer.Data.mMugenHeart == Def.MUGEN_HEART_STATUS.TIME_OVER ||
					mGame.mPlayer.Data.mMugenHeart == Def.MUGEN_HEART_STATUS.TIME_OVER_PUZZLE ||
					mGame.mPlayer.Data.mMugenHeart == Def.MUGEN_HEART_STATUS.LAST_CHECK)
				{
					this.mGameState.UpdateMugenHeartStatus();
				}
			}
			break;
		default:
			break;
		}

		// Advances the status manager after this frame's entry actions and polling have read the
		// current status.
		this.mState.Update();
	}

	/// <summary>
	/// Normal open with the opening animation (mOpenImmediate false) and no clear effect, ending in
	/// MAIN. The offset makes wrap index 0 show the last selected sheet; for example, last sheet 3
	/// gives offset 2.
	/// </summary>
	public bool Init(GameObject dialog_root, GameStateSMMapBase game_state, bool can_open_new_sheet_dialog)
	{
		mRoot = dialog_root;
		mCanOpenNewSheetDialog = can_open_new_sheet_dialog;
		mGameState = game_state;
		mIsClearStageEffectMode = false;
		mOpenedState = STATE.MAIN;
		mState.Change(STATE.WAIT);
		mOpenImmediate = false;
		mDefaultSheetNoOffset = mGame.mPlayer.Data.DailyChallengeLastSelectSheetNo - 1;
		mGame.IsDailyChallengePuzzle = true;
		IsPlayStage = false;
		
		return true;
	}

	public bool InitComeBackFromPuzzle(GameObject dialog_root, GameStateSMMapBase game_state)
	{
		// CloseProcess sets both selections to -1 when closing without playing, so a return from
		// the puzzle with no selection is refused here before any field is touched.
		if (GlobalVariables.Instance.SelectedDailyChallengeSheetNo == -1 ||
			GlobalVariables.Instance.SelectedDailyChallengeStageNo == -1)
		{
			return false;
		}

		mRoot = dialog_root;
		mCanOpenNewSheetDialog = false;
		mGameState = game_state;
		// A won puzzle (LastWon == 1) opens straight into CLEAR_EFFECT and runs pages in
		// clear-effect mode; otherwise the dialog opens into MAIN.
		mIsClearStageEffectMode = mGame.LastWon == 1;
		mOpenedState = mIsClearStageEffectMode ? STATE.CLEAR_EFFECT : STATE.MAIN;
		mState.Change(STATE.WAIT);
		mOpenImmediate = true;
		mDefaultSheetNoOffset = mGame.mPlayer.Data.DailyChallengeLastSelectSheetNo - 1;
		mGame.IsDailyChallengePuzzle = true;
		IsPlayStage = false;

		return true;
	}

	public override void BuildDialog()
	{
		string name = string.Empty;
		UISprite sprite = null;
		UILabel label = null;
		UIFont font = GameMain.LoadFont();
		GameObject go = null;
		UIDragScrollView scroll = null;
		UIGrid grid = null;
		UIPanel panel = null;
		UIButton btn = null;

		InitDialogFrame(DIALOG_SIZE.LARGE, null, "daily_instruction_panel", 575, 575);
		this.mDialogFrame.type = UIBasicSprite.Type.Advanced;
		this.mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		this.mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		this.mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		this.mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		this.mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		
		InitDialogTitle(string.Empty, null, null, 430, 0);

		//見出しバナー
		sprite = Util.CreateSprite("Image", this.mTitleBoard.gameObject, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
		Util.SetSpriteInfo(sprite, "LC_daily_title", this.mBaseDepth + this.mDialogUsedDepth + 1, new Vector3(12.0f, 0.0f, 0.0f), Vector3.one, false);

		//キャラ
		sprite = Util.CreateSprite("Character", this.mTitleBoard.gameObject, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
		Util.SetSpriteInfo(sprite, "daily_chara00", this.mBaseDepth + 3, new Vector3(-177.0f, -43.0f, 0.0f), Vector3.one, false);

		CreateCancelButton("OnCancelButton_Clicked");

		GameObject sheets = Util.CreateGameObject("Sheet", this.gameObject);

		// Page count: 1 sheet gives 1 page, more than 3 sheets give one page per sheet, and any
		// other count gives 3 pages. For example, 2 sheets give 3 pages cycling through sheets 1
		// and 2.
		int sheet_count = (mGame.mPlayer.Data.DailyChallengeStayStage.Count == 1) ? 1 :
			(mGame.mPlayer.Data.DailyChallengeStayStage.Count > SCROLLVIEW_CONTENT_ITEM_COUNT) ? mGame.mPlayer.Data.DailyChallengeStayStage.Count : SCROLLVIEW_CONTENT_ITEM_COUNT;
		// A single page disables scrolling, the arrows and the drag hint text.
		this.mCanScrollView = (sheet_count > 1);

		//矢印
		if(this.mCanScrollView)
		{
			panel = Util.CreatePanel("Arrow", sheets, mBaseDepth + 2, mBaseDepth + 2);
			go = panel.gameObject;
			go.transform.SetLocalPosition(0.0f, -1.0f);

			name = "btn_banner02";
			btn = Util.CreateImageButton("Left", go, mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetImageButtonInfo(btn, name, name, name, mBaseDepth + 0, new Vector3(-228.0f, 0.0f, 0.0f), Vector3.one);

			if (sheet_count > 1)
			{
				Util.SetImageButtonMessage(btn, this, "OnArrowPrev_Clicked", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				Util.SetImageButtonColor(btn, Color.gray);
			}

			mSheetMoveCollider.Add(btn.GetComponent<Collider>());

			// The right arrow is mirrored with a negative x scale, and its pulse keeps that sign
			// through is_flip.
			StartCoroutine(AnimationCursorScaleAsync(btn, false));

			btn = Util.CreateImageButton("Right", go, mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetImageButtonInfo(btn, name, name, name, mBaseDepth + 0, new Vector3(223.0f, 0.0f, 0.0f), Vector3.one);
			btn.transform.SetLocalScaleX(-1.0f);

			if (sheet_count > 1)
			{
				Util.SetImageButtonMessage(btn, this, "OnArrowNext_Clicked", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				Util.SetImageButtonColor(btn, Color.gray);
			}

			mSheetMoveCollider.Add(btn.GetComponent<Collider>());

			StartCoroutine(AnimationCursorScaleAsync(btn, true));
		}

		go = Util.CreateGameObject("ScrollViewArea", sheets);
		go.transform.SetLocalPosition(0.0f, 1.0f);
		panel = Util.CreatePanel("ScrollView", go, mBaseDepth + 1, mBaseDepth + 1);
		panel.transform.SetLocalPositionY(-6.0f * 2.0f);
		go = panel.gameObject;
		mScrollView = go.AddComponent<UIScrollView>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.clipSoftness = new Vector2(10f, 0f);
		panel.SetRect(0.0f, 0.0f, 561.0f, 530.0f);
		mScrollView.contentPivot = UIWidget.Pivot.TopLeft;
		mScrollView.movement = UIScrollView.Movement.Horizontal;
		// Horizontal-only drag with no overshoot; UICenterOnChild snaps the nearest page to the
		// centre.
		mScrollView.dragEffect = UIScrollView.DragEffect.None;
		GameObject contents = Util.CreateGameObject("Contents", go);
		UIWrapContent wrap_content = contents.AddComponent<UIWrapContent>();
		mCenterOnChild = contents.AddComponent<UICenterOnChild>();
		// Spacing between wrapped pages: 432 + 50 = 482 units.
		wrap_content.itemSize = 432 + 50;

		// The wrap content asks OnWrapItem_Initialize to fill a page whenever it repositions one,
		// and OnWrapItem_Center reacts when a page snaps to the centre.
		wrap_content.onInitializeItem += OnWrapItem_Initialize;
		mCenterOnChild.onCenter += OnWrapItem_Center;

		for(int i = 0; i < sheet_count; i++)
		{
			sprite = Util.CreateSprite("SheetItem" + i.ToString(), contents, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			GameObject item = sprite.gameObject;
			BoxCollider col = item.AddComponent<BoxCollider>();
			scroll = item.AddComponent<UIDragScrollView>();
			// Background cycles through daily_panel00, 01 and 02 by index; for example, i = 4
			// gives daily_panel01. OnWrapItem_Initialize later replaces it according to the sheet
			// number.
			Util.SetSpriteInfo(sprite, "daily_panel" + (i % 3).ToString("00"), this.mBaseDepth + 0, Vector3.zero, Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(475, 370);
			
			scroll.scrollView = mScrollView;

			//ルート
			GameObject p1 = Util.CreateGameObject("Route", item);
			sprite = Util.CreateSprite("Image1_3", p1, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetSpriteInfo(sprite, "daily_route", this.mBaseDepth + 1, new Vector3(0.0f, 93.0f, 0.0f), Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(275, 10);

			GameObject p2 = Util.CreateGameObject("Route3_4", p1);
			sprite = Util.CreateSprite("Image_0", p2, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetSpriteInfo(sprite, "daily_route", this.mBaseDepth + 1, Vector3.zero, Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(306, 10);

			sprite = Util.CreateSprite("Image_1", p2, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetSpriteInfo(sprite, "daily_route", this.mBaseDepth + 1, new Vector3(148.0f, 41.0f, 0.0f), Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(10, 85);

			sprite = Util.CreateSprite("Image_2", p2, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetSpriteInfo(sprite, "daily_route", this.mBaseDepth + 1, new Vector3(-148.0f, -41.0f, 0.0f), Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(10, 85);

			sprite = Util.CreateSprite("Image4_Box", p1, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetSpriteInfo(sprite, "daily_route", this.mBaseDepth + 1, new Vector3(-30.0f, -87.0f, 0.0f), Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(255, 10);

			DailyChallengeSheetItem si = item.AddComponent<DailyChallengeSheetItem>();
			// Selecting a stage sets IsSelectStage. A PLAY event marks IsPlayStage and closes the
			// dialog, so CloseProcess forwards PLAY to outside listeners; MIGHT_MAINTENANCE is
			// forwarded at once.
			si.Init(this, () =>
			{
				IsSelectStage = true;
			}, mGame, mRoot, this.mAtlas.ToArray(), this.mBaseDepth + 2, this.mScrollView,
			(EVENT_TYPE _event) => 
			{
				switch (_event)
				{
				case EVENT_TYPE.MIGHT_MAINTENANCE:
					InvokeCallback(_event);
					break;
				case EVENT_TYPE.PLAY:
					IsPlayStage = true;
					Close();
					break;
				}

			});
			// These two callbacks keep mIsOpenStageInfoDialog in step with the page's stage info
			// dialog, and closing it also clears IsSelectStage.
			si.SetCallback(DailyChallengeSheetItem.EVENT_TYPE.OPEN_STAGE_DIALOG,
				() =>
				{
					mIsOpenStageInfoDialog = true;
				});
			si.SetCallback(DailyChallengeSheetItem.EVENT_TYPE.CLOSE_STAGE_DIALOG,
				() =>
				{
					mIsOpenStageInfoDialog = false;
					IsSelectStage = false;
				});

			mSheetList.Add(si);
		}

		//ドット
		go = Util.CreateGameObject("Dot", sheets);
		go.transform.SetLocalPosition(0.0f, -212.0f);
		grid = go.AddComponent<UIGrid>();
		grid.pivot = UIWidget.Pivot.Center;
		grid.arrangement = UIGrid.Arrangement.Horizontal;
		grid.cellWidth = 23.0f;
		grid.cellHeight = 14.0f;
		grid.maxPerLine = 0;

		// One dot per sheet, named 1 to n so OnDot_Clicked can parse the name back into a sheet
		// number; mSpriteDot keys them from 0.
		for (int i = 0; i < mGame.mPlayer.Data.DailyChallengeStayStage.Count; i++)
		{
			name = "event_load_dot";
			btn = Util.CreateImageButton((i + 1).ToString(), go, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
			Util.SetImageButtonInfo(btn, name, name, name, mBaseDepth + 3, Vector3.zero, Vector3.one);
			Util.SetImageButtonMessage(btn, this, "OnDot_Clicked", UIButtonMessage.Trigger.OnClick);

			mSheetMoveCollider.Add(btn.GetComponent<Collider>());

			mSpriteDot.Add(i, btn);
		}
			
		//その枚目
		panel = Util.CreatePanel("SheetDetail", sheets, mBaseDepth + 4, mBaseDepth + 3);
		panel.transform.SetLocalPosition(-170.0f, 180.0f, 0.0f);
		go = panel.gameObject;
		sprite = Util.CreateSprite("Band", go, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
		Util.SetSpriteInfo(sprite, "daily_no", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		mLabelSheetNo = Util.CreateLabel("Number", go, font);
		// Shows sheet 0 until the first OnWrapItem_Center writes the real number.
		Util.SetLabelInfo(mLabelSheetNo, string.Format(Localization.Get("DC_SeatNo"), 0), this.mBaseDepth + 5, new Vector3(0.0f, -4.0f), 26, 0, 0, UIWidget.Pivot.Center);
		mLabelSheetNo.overflowMethod = UILabel.Overflow.ShrinkContent;
		mLabelSheetNo.SetDimensions(100, 26);
		name = this.mCanScrollView ? "DC_Desc" : "DC_Desc_B";
		label = Util.CreateLabel("Desc", go, font);
		Util.SetLabelInfo(label, Localization.Get(name), mBaseDepth + 4, new Vector3(77.0f, 24.0f, 0.0f), 18, 0, 0, UIWidget.Pivot.Left);
		Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(365, 18);

		//残り時間
		sprite = Util.CreateSprite("RemainFrame", this.gameObject, this.mAtlas[LOAD_ATLAS.DAILY_CHALLENGE_DIALOG].Image);
		Util.SetSpriteInfo(sprite, "daily_total", this.mBaseDepth + 3, new Vector3(0.0f, -245.0f, 0.0f), Vector3.one, false);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(350, 31);

		// A debug end time replaces the setting's value whenever it is not -1; the minute is
		// zero-padded to two digits.
		long end_time = GlobalVariables.Instance.SelectedDailyChallengeSetting.EndTime;
		if (mGame.mDebugDailyChallengeEndTime != -1)
			end_time = mGame.mDebugDailyChallengeEndTime;

		System.DateTime dt = DateTimeUtil.UnixTimeStampToDateTime(end_time, true);
		label = Util.CreateLabel("Label", sprite.gameObject, font);
		Util.SetLabelInfo(label, string.Format(Localization.Get("DC_TimeLim_Desc"), dt.Month, dt.Day, dt.Hour, dt.Minute.ToString("00")), this.mBaseDepth + 4, Vector3.zero, 19, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
	}

	/// <summary>
	/// Starts an animated move to a sheet: it stores the status to resume, holds the dialog in
	/// WAIT, and lets OnWrapItem_Center restore that status when the target page is centered.
	/// </summary>
	private void SetSheetPage(int sheet_no, MOVE_VECTOR vector = MOVE_VECTOR.NEXT)
	{
		if (!mCenterOnChild || mSheetList == null)
			return;

		//動いた後の処理
		mSheetMovedState = mState.GetNextStatus();

		this.mState.Reset(STATE.WAIT, false);
		
		// Wraps the number into 1 to count. With 4 sheets, 0 becomes Repeat(-1, 4) + 1 = 4, and 5
		// becomes Repeat(4, 4) + 1 = 1.
		sheet_no = (int)Mathf.Repeat(sheet_no - 1, mGame.mPlayer.Data.DailyChallengeStayStage.Count) + 1;

		// Pages are sorted left to right. When several pages carry the same number, PREV takes the
		// leftmost match and NEXT takes the rightmost, so the scroll runs in the requested
		// direction.
		DailyChallengeSheetItem[] items = mSheetList.OrderBy(a => a.transform.localPosition.x).ToArray();

		switch(vector)
		{
		case MOVE_VECTOR.PREV:
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] && items[i].No == sheet_no)
				{
					mSheetPageTarget = items[i].transform;
					mCenterOnChild.CenterOn(mSheetPageTarget);
					break;
				}
			}
			break;
		case MOVE_VECTOR.NEXT:
		default:
			for (int i = items.Length - 1; i >= 0; i--)
			{
				if (items[i] && items[i].No == sheet_no)
				{
					mSheetPageTarget = items[i].transform;
					mCenterOnChild.CenterOn(mSheetPageTarget);
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Busy while the base dialog reports busy or the dialog is in any state but MAIN.
	/// </summary>
	private bool IsBusy()
	{
		return GetBusy()
			|| this.mState.GetStatus() != STATE.MAIN;
	}

	//-----------------------
	//必要なリソースの読み込み開始。
	//-----------------------
	public override IEnumerator BuildResource()
	{
		// Loads each LOAD_ATLAS and LOAD_SOUND value once, keyed by the enum name, then yields
		// until every atlas and then every sound reports done.
		if (mAtlas == null)
			mAtlas = new Dictionary<LOAD_ATLAS, AtlasInfo>();
		if (mSound == null)
			mSound = new Dictionary<LOAD_SOUND, ResSound>();
	
		//アトラス画像の読み込み
		foreach (LOAD_ATLAS type in System.Enum.GetValues(typeof(LOAD_ATLAS)))
		{
			AtlasInfo info = new AtlasInfo(type.ToString());
			this.mAtlas.Add(type, info);

			// HUD and DIALOG_BASE load synchronously and are marked not to unload, so disposing
			// them on close leaves them loaded; the dialog's own atlas loads asynchronously and is
			// released.
			bool is_not_unload = false;
			switch (type)
			{
			case LOAD_ATLAS.HUD:
			case LOAD_ATLAS.DIALOG_BASE:
				is_not_unload = true;
				break;
			default:
				break;
			}
			
			info.Load(is_not_unload);
		}
		
		//サウンド
		foreach (LOAD_SOUND type in System.Enum.GetValues(typeof(LOAD_SOUND)))
		{
			mSound.Add(type, ResourceManager.LoadSoundAsync(type.ToString()));
		}

		//画像が読み終わるまで待つ
		foreach (var info in mAtlas.Values)
		{
			while (!info.IsDone())
				yield return null;
		}

		foreach (var info in mSound.Values)
		{
			while (info.LoadState != ResourceInstance.LOADSTATE.DONE)
				yield return null;
		}

		yield return null;
	}

	//-----------------------
	//カーソルのスケールアニメーション
	//-----------------------
	IEnumerator AnimationCursorScaleAsync(UIButton btn, bool is_flip)
	{
		if(btn == null)
			yield break;

		AnimationCurve animScale = AnimationCurve.Linear(0.0f, 0.0f, 0.5f, 1.0f);
		animScale.postWrapMode = WrapMode.PingPong;
		animScale.preWrapMode = WrapMode.PingPong;

		float time = 0.0f;
		while (true)
		{
			float sin = animScale.Evaluate(time) * 90.0f * Mathf.Deg2Rad;
			float value = (sin * 0.15f) + 1.0f;
			btn.transform.SetLocalScale(is_flip ? -value : value, value);

			yield return null;

			time += Time.deltaTime;

			// Keeps time inside one ping-pong period so the float doesn't grow without limit.
			if (time > 1.0f)
				time -= 1.0f;
		}
	}


	//-----------------------
	//ダイアログのバックグラウンド復帰
	//-----------------------
	private IEnumerator CloseProcess()
	{
		// Without a chosen stage, the centered sheet is saved and both selections are reset to -1.
		// With a chosen stage, the selections are kept for the puzzle and the later
		// InitComeBackFromPuzzle.
		if(!IsPlayStage)
		{
			mGame.mPlayer.Data.DailyChallengeLastSelectSheetNo = mNowSheetPage;
			mGame.Save();
			mGame.SelectedDailyChallengeSheetNo = -1;
			mGame.SelectedDailyChallengeStageNo = -1;
		}

		if (mAtlas != null)
		{
			foreach (var info in mAtlas.Values)
			{
				info.Dispose();
			}
			mAtlas.Clear();
		}

		if (mSound != null)
		{
			foreach (var info in mSound.Keys)
			{
				ResourceManager.UnloadSound(info.ToString());
			}
			mSound.Clear();
		}

		yield return null;
		// Resources are released and unused assets unloaded before PLAY is raised, so the puzzle
		// starts after this dialog's atlases are freed.
		yield return this.UnloadUnusedAssets();

		if(IsPlayStage)
			InvokeCallback(EVENT_TYPE.PLAY);
		else
			mGame.IsDailyChallengePuzzle = false;

		GameObject.Destroy(this.gameObject);
	}


	//-----------------------
	//紐付け避け
	//-----------------------
	public override void OnOpenFinished()
	{
		base.OnOpenFinished();

		// Enters the state chosen by Init or InitComeBackFromPuzzle only after the open animation,
		// so clear effects don't play over it.
		mState.Change(this.mOpenedState);
	}

	//-----------------------
	//紐付け避け
	//-----------------------
	public override void OnCloseFinished()
	{
		StartCoroutine(CloseProcess());
	}

	//-----------------------
	//紐付け避け
	//-----------------------
	public override void OnBackKeyPress()
	{
		// The back key follows the same path and guards as the cancel button.
		this.OnCancelButton_Clicked(null);
	}

	private void OnCancelButton_Clicked(GameObject go)
	{
		// Ignored while moving, animating or waiting, and while a stage info dialog is open.
		if (this.IsBusy() || mIsOpenStageInfoDialog)
		{
			return;
		}

		this.mState.Change(STATE.WAIT);
		mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		
		Close();
	}

	//-----------------------
	//リストの枠が生成された。中身をセットする。
	//-----------------------
	private void OnWrapItem_Initialize(GameObject go, int wrap_index, int real_index)
	{
		// Maps the wrap content's real index to a sheet number and redraws the page. The sheet-set
		// lookup returns early when no set matches the configured or debug name.
		DailyChallengeSheetItem m = go.GetComponent<DailyChallengeSheetItem>();
		if (m == null)
			return;

		string sheetManagerKey = GlobalVariables.Instance.SelectedDailyChallengeSetting.SheetName;
		if (mGame.mDebugDailyChallengeSheetSetName != string.Empty)
			sheetManagerKey = mGame.mDebugDailyChallengeSheetSetName;

		DailyChallengeSheet _sheet = mGame.mDailyChallengeData.FirstOrDefault(n =>
			{
				return n.SheetName == sheetManagerKey;
			}
		);

		if (_sheet == null)
			return;

		int currentSheetNo = mGame.mPlayer.Data.DailyChallengeStayStage.Count();

		//値を負の時に使えなくなるので、最後のシートから計算して修正
		int _page = (int)Mathf.Repeat((real_index % currentSheetNo + mDefaultSheetNoOffset), currentSheetNo) + 1;

		if (_page <= 0)
		{
			_page = mGame.mPlayer.Data.DailyChallengeStayStage.Count() - (-_page);
		}

		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null)
		{
			// Background follows the sheet number: sheets 1 and 4 use daily_panel00.
			string s = "daily_panel" + ((_page - 1) % 3).ToString("00");

			Util.SetSpriteImageName(sprite, s, Vector3.one, false);
			sprite.SetDimensions(475, 370);
		}

		// Pages are filled in clear-effect mode while returning from a won puzzle.
		m.SetInfo(_page, this.mIsClearStageEffectMode);
	}

	//-----------------------
	//リストの枠の中心に切り替わった。
	//-----------------------
	private void OnWrapItem_Center(GameObject go)
	{
		DailyChallengeSheetItem m = go.GetComponent<DailyChallengeSheetItem>();
		if (m == null)
			return;

		// Swipe sound only for an actual page change after MAIN was first reached.
		if (mNowSheetPage != m.No && mIsFirstPermissionState)
		{
			mGame.PlaySe("SE_BINGO_SWIPE", -1, 1f, 0f);
		}
		
		mNowSheetPage = m.No;

		if (this.mLabelSheetNo)
			Util.SetLabelText(this.mLabelSheetNo, string.Format(Localization.Get("DC_SeatNo"), m.No));

		if (this.mSpriteDot != null)
		{
			foreach (var sprite in mSpriteDot)
			{
				// Highlights the dot whose zero-based key matches the sheet and greys the rest.
				if (sprite.Value)
					Util.SetImageButtonColor(sprite.Value, (sprite.Key == m.No - 1) ? Color.white : Color.gray);
			}
		}

		//移動が完了した
		if(this.mSheetPageTarget != null && go.transform == mSheetPageTarget)
		{
			this.mSheetPageTarget = null;
			mState.Change(this.mSheetMovedState);
		}
	}

	private void OnDot_Clicked(GameObject go)
	{
		int target;
		if (!int.TryParse(go.name, out target))
			return;

		MOVE_VECTOR vector = MOVE_VECTOR.NEXT;
		// Dots to the left of the current sheet scroll backward; the rest scroll forward.
		if (target < this.mNowSheetPage)
			vector = MOVE_VECTOR.PREV;

		SetSheetPage(target, vector);
	}

	private void OnArrowNext_Clicked(GameObject go)
	{
		// Sheet n + 1 past the last sheet wraps to 1 inside SetSheetPage, and sheet 0 wraps to the
		// last.
		SetSheetPage(mNowSheetPage + 1, MOVE_VECTOR.NEXT);
	}

	private void OnArrowPrev_Clicked(GameObject go)
	{
		SetSheetPage(mNowSheetPage - 1, MOVE_VECTOR.PREV);
	}

	//-----------------------
	//コールバック関数系
	//-----------------------
	private void ExecCallbackMethod(UnityAction<UnityAction> method, params UnityAction[] calls)
	{
		if (method == null || calls == null)
			return;

		foreach (var callback in calls)
		{
			if (callback != null)
				method(callback);
		}
	}
	/// <summary>
	/// With force_create, it makes the dictionary and an empty event for the type as needed;
	/// without it, the result is null when nothing was registered.
	/// </summary>
	private UnityEvent GetCallback(EVENT_TYPE type, bool force_create)
	{
		if (this.mCallback == null && force_create)
		{
			this.mCallback = new Dictionary<EVENT_TYPE, UnityEvent>();
		}

		if (this.mCallback != null && !this.mCallback.ContainsKey(type) && force_create)
		{
			this.mCallback.Add(type, new UnityEvent());
		}

		return this.mCallback != null && this.mCallback.ContainsKey(type) ? this.mCallback[type] : null;
	}
	private void InvokeCallback(EVENT_TYPE type)
	{
		UnityEvent call = GetCallback(type, false);

		if (call != null)
			call.Invoke();
	}
	public void AddCallback(EVENT_TYPE type, params UnityAction[] calls)
	{
		if (calls == null)
			return;

		UnityEvent call = GetCallback(type, true);

		if (call != null)
			ExecCallbackMethod(call.AddListener, calls);
	}
	public void RemoveCallback(EVENT_TYPE type, params UnityAction[] calls)
	{
		if (calls == null)
			return;

		// RemoveCallback creates an empty event for the type if none exists before removing
		// listeners.
		UnityEvent call = GetCallback(type, true);

		if (call != null)
			ExecCallbackMethod(call.RemoveListener, calls);
	}
	public void ClearCallback(EVENT_TYPE type)
	{
		UnityEvent call = this.GetCallback(type, false);

		if (call != null)
			call.RemoveAllListeners();
	}
	public void ClearCallback()
	{
		foreach (EVENT_TYPE type in System.Enum.GetValues(typeof(EVENT_TYPE)))
		{
			this.ClearCallback(type);
		}
	}
	/// <summary>
	/// Replaces every listener for the type with the given actions.
	/// </summary>
	public void SetCallback(EVENT_TYPE type, params UnityAction[] calls)
	{
		this.ClearCallback(type);
		this.AddCallback(type, calls);
	}

	/// <summary>
	/// Owns one atlas image load and releases it on Dispose or finalization. Atlases loaded with
	/// not_unload are dropped from tracking but stay in the resource manager.
	/// </summary>
	public sealed class AtlasInfo : System.IDisposable
	{
		private bool mForceNotUnload = false;

		public ResImage Resource
		{
			private set;
			get;
		}

		public JALTAROImage Image
		{
			get
			{
				return this.Resource != null ? this.Resource.Image : null;
			}
		}

		public string Key
		{
			private set;
			get;
		}

		public bool IsInit
		{
			private set;
			get;
		}

		public AtlasInfo(string key)
		{
			this.Key = key;
		}

		~AtlasInfo()
		{
			Dispose(false);
		}

		/// <summary>
		/// A not_unload load is synchronous, and any other load is asynchronous; either way IsDone
		/// reports completion through the resource's load state.
		/// </summary>
		public void Load(bool not_unload = false)
		{
			if (!not_unload)
			{
				this.Resource = ResourceManager.LoadImageAsync(this.Key, false);
			}
			else
			{
				this.Resource = ResourceManager.LoadImage(this.Key);
			}

			this.IsInit = true;
			this.mForceNotUnload = not_unload;
		}

		private void UnLoad()
		{
			// Unloads only if Load ran and the atlas was not marked to stay loaded; IsInit is
			// cleared either way.
			if (this.IsInit && !this.mForceNotUnload)
			{
				this.Resource = null;
				ResourceManager.UnloadImage(this.Key, false);
			}

			this.IsInit = false;
		}

		public bool IsDone()
		{
			return this.Resource != null && this.Resource.LoadState == ResourceInstance.LOADSTATE.DONE;
		}

		private bool mDisposed = false;
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing)
		{
			// mDisposed makes every call after the first do nothing, so an explicit Dispose and a
			// later finalizer unload only once.
			if (this.mDisposed)
				return;

			if (disposing)
			{
				//マネージドリソース解放
			}

			//アンマネージドリソース解放
			this.UnLoad();

			//終了しているフラグ
			this.mDisposed = true;
		}
	}
}

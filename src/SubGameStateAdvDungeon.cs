/*
 * Runs the dungeon-select screen as a per-frame state machine in Update, plus the button enabling,
 * scene building, teardown and relayout that the states rely on. Loading, scene construction and
 * MAIN come first; MAIN then branches into the clear stamp, unlock animation, unlock and point
 * dialogs, or error and exit states. Dialog states create a dialog and park in an EXEC or EXIT
 * state until a close callback assigns `state` again. Tutorial states chain network requests, each
 * followed by a state that polls GameMain's done and succeed flags. Each terminal path sets
 * `mResult` and `mStateFinish` before moving to EXIT.
 */
using System.Text;
using UnityEngine;   
using System;
public partial class SubGameStateAdvDungeon : AdvSubGameState
{
	#region UPDATE

	/// <summary>
	/// Each case either does one step and assigns the next state or polls a flag and stays put.
	/// Cases like EXIT and POINT_GET_EXEC fall to `default`, so the machine idles there until a
	/// callback or coroutine changes `state`.
	/// </summary>
	public override void Update()
	{
		base.Update();

		DebugState = state;

		switch( state )
		{
		// The load runs as a coroutine across frames, and `IsLoadComplete` is cleared before it
		// starts so WAIT cannot see a stale true.
		case STATE.INIT:
			IsLoadComplete = false;
			StartCoroutine(LoadInitResources());
			state = STATE.WAIT;
			break;
		case STATE.WAIT:
			if (IsLoadComplete)
			{
				// The scene is built only after resources are loaded. `mLoadFinished` is set after
				// it, so anything that checks that flag sees a fully built scene.
				InitialScene();
				mLoadFinished = true;
				state = STATE.MAIN;
			}
			break;
		case STATE.MAIN:
			// This is refreshed every frame so the screen's colliders follow whether the parent
			// menu is currently in DUNGEON_MAIN.
			SetEnableButtonAction();
			// Checks run in priority order: errors, then an end request, then a one-time tutorial
			// check, then the end of a list move. Each branch that changes state breaks out before
			// the back-key handling.
			if(mMaintenanceError || mAuthError)
			{
				state = STATE.ERROR_RETURN_TITLE;
                break;
			}
			else if( mEndRequest ) 
			{
				state = STATE.ADV_MENU;
                break;
			}
			else if(mIsNeedTutorialCheck)
			{
				// The flag is cleared before the check, so the tutorial lookup runs once per
				// request even when it returns NONE.
				mIsNeedTutorialCheck = false;
				Def.TUTORIAL_INDEX ret = TutorialStartCheck( );
				if( ret != Def.TUTORIAL_INDEX.NONE ) 
				{
					NextState = STATE.MAIN;
					TutorialStart( ret );
					state = STATE.TUTORIAL_WAIT;
					break;
				}
			}
			else if(mIsDungeonListItemMoving == false && mIsDungeonListItemMoveFinished == true)
			{
				// This runs once when the list scroll animation ends. A first clear plays the
				// stamp first, which then leads on to the unlock steps; otherwise pending unlocks
				// start directly.
				mIsDungeonListItemMoving = false;
				mIsDungeonListItemMoveFinished = false;
				if(mIsLastPlayDungeonFirstClear)
				{
					state = STATE.ACQUISITION_ANIME_INIT;
					break;
				}
				if(mUnlockDungeonDataList.Count > 0)
				{
					state = STATE.NEW_DUNGEON_UNLOCK_ANIME_INIT;
					break;
				}
			}
			// Back is ignored while a clear stamp or an unlock is still pending, so those
			// sequences are not cut off by leaving the screen.
			if (mGame.mBackKeyTrg && !mIsLastPlayDungeonFirstClear && mUnlockDungeonDataList.Count == 0)
			{
				OnBackPushed();
			}
            break;
		case STATE.ACQUISITION_ANIME_INIT:
			// Both flags are cleared first, so the stamp plays once and EXEC waits for this
			// animation's own completion callback.
			mIsLastPlayDungeonFirstClear = false;
			mIsClearAnimationFinished = false;

			mGame.PlaySe("SE_DIALY_COMPLETE_STAMP",-1);
			UISsSprite anim = Util.CreateUISsSprite("clear",mItemListPGO,"TEXT_ADVDUNGEONCLEAR",new Vector3(0, 0, 0),Vector3.one,mItemList.ListBaseDepth+20);
			// The sprite's finish callback is the only place that sets
			// `mIsClearAnimationFinished`, and ACQUISITION_ANIME_EXEC polls that flag.
			anim.AnimationFinished = delegate(UISsSprite sp) {
				mIsClearAnimationFinished = true;
			};

			anim.PlayCount = 1;
			anim.Play();
			mClearAnime = anim;

			state = STATE.ACQUISITION_ANIME_EXEC;
            break;
		case STATE.ACQUISITION_ANIME_EXEC:

			if(mIsClearAnimationFinished == true)
			{
				if(mClearAnime != null)
				{

					// The stamp object is destroyed here rather than in the callback, so it stays
					// on screen until the frame that handles the flag.
					UnityEngine.Object.Destroy(mClearAnime.gameObject);
					mClearAnime = null;
				}
				mIsClearAnimationFinished = false;
				// An event-category dungeon goes on to the point dialog, which ends in MAIN. Any
				// other dungeon, or a missing dungeon entry, goes on to unlock handling.
				if (mLastStageData != null 
				    && mGame.mAdvDungeonData.ContainsKey(mLastStageData.dungeon_index) 
				    && mGame.mAdvDungeonData[mLastStageData.dungeon_index].eventType == (int)Def.AdvDungeonCategory.CATEGORY_EVENT)
				{
					state = STATE.POINT_GET_INIT;
				}
				else
				{
					state = STATE.NEW_DUNGEON_UNLOCK_ANIME_INIT;
				}
				break;
			}
            break;
		case STATE.NEW_DUNGEON_UNLOCK_ANIME_INIT:
			// The animated unlock needs both effect sprites. Without either one, pending unlocks
			// go straight to the dialog, and with none pending the screen returns to MAIN.
			if(mNewEffectSprite != null && mLockIconSprite != null)
			{
				if(mUnlockDungeonDataList.Count > 0
				   && mUnlockDungeonDataList[0].eventType == (int)Def.AdvDungeonCategory.CATEGORY_EVENT)
				{
					// For an event course, the first pending entry's event id, course id, start
					// count, bonus count, the total event point and the player's last stage and
					// max stamina are sent together to ServerCram before the animation starts.
					Int16 event_id = mUnlockDungeonDataList[0].eventId;
					int next_course_id = mUnlockDungeonDataList[0].unlockdungeon;
					int course_start_count = mGame.GetPGEventDungeonSaveData_FirstAreaStartCount(next_course_id);
					int	point = mGame.GetTotalPoint(event_id);
					int course_bonus_count = mGame.GetPGEventDungeonSaveData_OpenBonusCount(next_course_id);
					int stage = mGame.mPlayer.AdvLastStage;
					int stamina = mGame.mPlayer.AdvMaxStamina;

					ServerCram.ArcadeEventCourseUnlockPoint(event_id, next_course_id, course_start_count, point, course_bonus_count, stage, stamina);
				}

				StartCoroutine(OpenNewDungeon());
				state = STATE.NEW_DUNGEON_UNLOCK_ANIME_EXEC;
				break;
			}
			else
			{
				if(mUnlockDungeonDataList.Count > 0)
				{
					state = STATE.NEW_DUNGEON_UNLOCK_DIALOG_INIT;
					break;
				}
				state = STATE.MAIN;
				break;
				
			}
		case STATE.NEW_DUNGEON_UNLOCK_ANIME_EXEC:
			// `mIsNewDungeonUnlockAnimationFinished` is polled here and cleared on use, so the
			// next unlock animation starts from false.
			if(mIsNewDungeonUnlockAnimationFinished == true)
			{
				mIsNewDungeonUnlockAnimationFinished = false;
				if(mUnlockDungeonDataList.Count > 0)
				{
					state = STATE.NEW_DUNGEON_UNLOCK_DIALOG_INIT;
					break;
				}
				state = STATE.MAIN;
				break;
			}
			
            break;
		case STATE.NEW_DUNGEON_UNLOCK_DIALOG_INIT:
			// The title and header use the course wording when the first pending entry is an event
			// entry, and the dungeon wording otherwise. Every listed entry then adds one line
			// built from the same format key.
			string freeDialogTitle = Localization.Get("AdvDungeonOpen_Title00");
			string freeDialogMessage = Localization.Get("AdvDungeonOpen_Desc00") + "\n\n";
			if(mUnlockDungeonDataList.Count > 0
			   && mUnlockDungeonDataList[0].eventType == (int)Def.AdvDungeonCategory.CATEGORY_EVENT)
			{
				freeDialogTitle = Localization.Get("AdvCourseOpen_Title00");
				freeDialogMessage = Localization.Get("AdvCourseOpen_Desc00") + "\n\n";
			}
			
			for(int ix=0; ix < mUnlockDungeonDataList.Count; ix++)
			{
				// Normal dungeons are labelled with a localized difficulty name looked up by key
				// suffix, for example "AdvDungeonChoice_" + difficulty. Event entries are labelled
				// with their event name instead.
				if(mUnlockDungeonDataList[ix].eventType == (int)Def.AdvDungeonCategory.CATEGORY_NORMAL)
				{
					freeDialogMessage += string.Format(Localization.Get("AdvDungeonOpen_Desc01"),
					                                   Localization.Get("AdvDungeonChoice_" + mUnlockDungeonDataList[ix].difficulty),
					                                   mUnlockDungeonDataList[ix].name)+"\n";
				}
				else
				{
					freeDialogMessage += string.Format(Localization.Get("AdvDungeonOpen_Desc01"),
					                                   mUnlockDungeonDataList[ix].eventName,
					                                   mUnlockDungeonDataList[ix].name)+"\n";				
				}
				// Each listed dungeon is marked opened in its save data here, before the list is
				// emptied below.
				mUnlockDungeonDataList[ix].SaveData.mOpend = true;
			}
			
			// This extra block adds EXTRA and ULTRA lines named after entry 0, so it has to run
			// while the list still holds that entry.
			if (firstUnlockFlg)
			{
				freeDialogMessage += string.Format(Localization.Get("AdvDungeonOpen_Desc01"),
				                                   Localization.Get("AdvDungeonChoice_" + (int)DGLV.EXTRA),
				                                   mUnlockDungeonDataList[0].name) + "\n";
				freeDialogMessage += string.Format(Localization.Get("AdvDungeonOpen_Desc01"),
				                                   Localization.Get("AdvDungeonChoice_" + (int)DGLV.ULTRA),
				                                   mUnlockDungeonDataList[0].name) + "\n";
				
				firstUnlockFlg = false;
			}
			
			// 一番最後の改行削除
			freeDialogMessage = freeDialogMessage.TrimEnd();

			// The whole pending list is consumed by this one dialog and then persisted, so the
			// same unlocks are not announced again.
			while(mUnlockDungeonDataList.Count > 0)
			{
				mUnlockDungeonDataList.RemoveAt(0);
			}
			mGame.SaveAdvData(false, false, false);
			
			// Buttons are disabled and the screen grayed before the dialog opens. The state
			// becomes EXIT, and the machine waits there for the closed callback.
			SetEnableButton_Sub(false);
			mParentState.SetStartGrayOut();
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog",mParentState.mRoot).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(	freeDialogTitle,
			                    	freeDialogMessage,
			                    	ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
			                    	DialogBase.DIALOG_SIZE.MEDIUM, string.Empty, string.Empty, true);
			mConfirmDialog.SetClosedCallback(OnUnlockNoticeDialogClosed);


			state = STATE.EXIT;
			break;

		case STATE.POINT_GET_INIT:
			// The clear point comes from the selected event's per-dungeon table. A missing event
			// or dungeon entry gives 0, and 0 skips the dialog and returns to MAIN.
			if (mLastStageData != null) 
			{
				int point = 0;
				if (mGame.mAdvPointGetEventDataDict.ContainsKey(mSelectedEventID) 
				    && mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvDungeonDataDict.ContainsKey(mLastStageData.dungeon_index)) 
				{
					point = mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvDungeonDataDict[mLastStageData.dungeon_index].mDungeonClearPoint;
				}

				if (point != 0) 
				{
					SetEnableButton_Sub(false);
					mParentState.SetStartGrayOut();

					mConfirmDialog = Util.CreateGameObject("PointGetDialog", mParentState.mRoot).AddComponent<ConfirmDialog>();
					mConfirmDialog.Init( Localization.Get("AdvEvPointTitle04"),
					                	 Localization.Get("AdvEvPointItemGet01"),
					                	 ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
					                	 DialogBase.DIALOG_SIZE.MEDIUM, string.Empty, string.Empty, true);
					mConfirmDialog.SetClosedCallback(OnPointGetDialogClosed);
					state = STATE.POINT_GET_EXEC;
					break;
				}
			}
			state = STATE.MAIN;
			break;
		// While the point dialog is open, nothing runs per frame; the state changes only when
		// something outside this switch assigns it.
		case STATE.POINT_GET_EXEC:
			// ポイント獲得ダイアログ表示

            break;
		case STATE.RESET_AREA_RENDER_INIT:
			// RESET_AREA_RENDER and POINT_GAUGE_MOVE both put the parent into its wait state and
			// run their work as a coroutine. Each EXEC case only keeps button colliders in sync
			// while the coroutine finishes.
			mParentState.SetStateWait();
			StartCoroutine(ResetAreaRender());
			state = STATE.RESET_AREA_RENDER_EXEC;
			break;

		case STATE.RESET_AREA_RENDER_EXEC:
			SetEnableButtonAction();
			break;
		case STATE.POINT_GAUGE_MOVE_INIT:
			mParentState.SetStateWait();
			StartCoroutine(GaugeMoveStart());
			state = STATE.POINT_GAUGE_MOVE_EXEC;
			break;

		case STATE.POINT_GAUGE_MOVE_EXEC:
			SetEnableButtonAction();
            break;
		case STATE.TO_COURSE_TRY_DIALOG:
            // `renderTime` is the stored day at hour 24 - Def.RENOTIFICATION, exact to the
            // millisecond. The dialog is skipped only when the stored time equals that exact
            // instant.
            DateTime lastRendered = mGame.mPlayer.AdvSaveData.LastPGETryInfoDisplayTime;
            DateTime renderTime = new DateTime(lastRendered.Year, lastRendered.Month, lastRendered.Day, 24 - Def.RENOTIFICATION, 0, 0, 0);
			// ガチャへの誘導ダイアログ表示
			if (mGame.mPlayer.AdvSaveData.LastPGETryInfoDisplayTime != renderTime)
			{
				mParentState.SetStartGrayOut();
				mAdvPointTryDialog = Util.CreateGameObject("PointTryDialog", mParentState.mRoot).AddComponent<AdvPointTryDialog>();
				mAdvPointTryDialog.Init(mSelectedEventID, mLastStageData.dungeon_index, mGame.GetLoseBanner(mSelectedEventID));
                // The banner-click callback's return value decides whether the dialog goes on, as
                // set by STOP_FROM_FALSE. Its callback returns true and moves to the gacha.
                mAdvPointTryDialog.SetCallbackExecType(AdvPointTryDialog.CALLBACK_TYPE.ClickBanner, AdvPointTryDialog.CALLBACK_INVOKE.STOP_FROM_FALSE);
				// On close, a checked box stores that day's threshold instant, which suppresses
				// the dialog on later visits. An unchecked close at or past that hour stores the
				// threshold plus one second, which never matches. Any other close stores the
				// current time. For example, an unchecked close at 23:10 with a threshold at 21:00
				// stores 21:00:01.
				mAdvPointTryDialog.SetCallback(AdvPointTryDialog.CALLBACK_TYPE.Closed, 
				                               new Func<bool>(() =>
				{
					DateTime now = DateTime.Now;
					if (mAdvPointTryDialog.IsCheckState)
					{
						now = new DateTime(now.Year, now.Month, now.Day, 24 - Def.RENOTIFICATION, 0, 0, 0);
					}
					else if (now.Hour >= 24 - Def.RENOTIFICATION)
					{
						now = new DateTime(now.Year, now.Month, now.Day, 24 - Def.RENOTIFICATION, 0, 0, 1);
					}
					mGame.mPlayer.AdvSaveData.LastPGETryInfoDisplayTime = now;
                    mGame.Save();
					mParentState.SetStartGrayIn();
					state = STATE.MAIN;
					mAdvPointTryDialog = null;
					return true;
				}));
				mAdvPointTryDialog.SetCallback(AdvPointTryDialog.CALLBACK_TYPE.ClickBanner, 
				                               new Func<bool>(() =>
				{
					mParentState.SetStartGrayIn();
					mParentState.TransitionGacha();
					return true;
				}));
				state = STATE.TO_COURSE_TRY_DIALOG_EXEC;
				break;

			}
			state = STATE.MAIN;
            break;
		case STATE.TO_COURSE_TRY_DIALOG_EXEC:
			SetEnableButtonAction();
			break;
		case STATE.MULTI_LOSE_DIALOG_INIT:
			mParentState.SetStartGrayOut();
			StringBuilder attentionMessage = new StringBuilder();
			// Three blank lines come before the first attention text, and one blank line separates
			// the two texts, all inside a LARGE dialog.
			attentionMessage.AppendLine().AppendLine().AppendLine().AppendLine(Localization.Get("AdvEvPointAttention04")).AppendLine().AppendLine(Localization.Get("AdvEvPointAttention05"));
			mConfirmDialog = Util.CreateGameObject("MultiLoseDialog", mParentState.mRoot).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init( Localization.Get("AdvEvPointTitle01"),
			                	 attentionMessage.ToString(),
			                	 ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
			                	 DialogBase.DIALOG_SIZE.LARGE, string.Empty, string.Empty, true);
			mConfirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM item)
			{
				mParentState.SetStartGrayIn();
				state = STATE.MAIN;
				mConfirmDialog = null;
			});
			state = STATE.MULTI_LOSE_DIALOG_EXEC;
			break;
		case STATE.MULTI_LOSE_DIALOG_EXEC:
			SetEnableButtonAction();
			break;
		case STATE.REWARD_GET_INIT:
			// A null or empty reward array skips the dialog and returns straight to MAIN.
			if (mRewardGetRewardList != null && mRewardGetRewardList.Length > 0) 
			{
				mParentState.SetStartGrayOut();
				mAdvRewardGetDialog = Util.CreateGameObject("RewardGetDialog", mParentState.mRoot).AddComponent<AdvRewardGetDialog>();
				mAdvRewardGetDialog.Init(mRewardGetRewardList);
				mAdvRewardGetDialog.SetCallback(DialogBase.CALLBACK_STATE.OnCloseFinished, 
				                                new UnityEngine.Events.UnityAction(() => 
				{
					mParentState.SetStartGrayIn();
					state = STATE.MAIN;
					mAdvRewardGetDialog = null;
				}));
				state = STATE.REWARD_GET_EXEC;
				break;
			}
			state = STATE.MAIN;
			break;
		case STATE.REWARD_GET_EXEC:
			SetEnableButtonAction();
			break;
		case STATE.TUTORIAL_WAIT:
			// During the stamina tutorial in landscape, the item list is forced to scroll position
			// 1 on every frame, so the user cannot scroll it away while the tutorial waits.
			if (staminaTutorialNow) 
			{
				#region STAMINA_TUTORIAL_POSITION
				if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft
				    || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
				{
					if (mItemList != null)
					{
                        float item_pos = 1f;
                        // スクロールセット
						mItemList.ScrollSet(item_pos);
					}
				}
				#endregion
			}
			break;
		case STATE.BACK_WAIT:
			// `mTime` is set to 1 in TUTORIAL_START and only counts down here. The move to the
			// puzzle comes about one second after the quest start succeeds, for example about 60
			// frames at 60 fps.
			mTime -= Time.deltaTime;
			if(mTime < 0)
			{
				mResult = RESULT.GOTO_PUZZLE;
				mStateFinish = true;
				state = STATE.EXIT;
			}
			break;
		case STATE.ADV_MENU:
			mResult = RESULT.GOTO_ANOTHERMODE;
			mStateFinish = true;
			state = STATE.EXIT;
			break;
		case STATE.ERROR_RETURN_TITLE:
			// Maintenance takes priority, then adventure-only maintenance, and any other error is
			// treated as an auth error.
			if(mMaintenanceError)
			{
				mResult = RESULT.MAINTENANCE_RETURN_TITLE;
			}
			else if(mAdvMaintenanceError)
			{
				mResult = RESULT.ADV_MAINTENANCE_RETURN_MAP;
			}
			else
			{
				mResult = RESULT.AUTHERROR_RETURN_TITLE;
			}
			mStateFinish = true;
			state = STATE.EXIT;
			break;
		case STATE.TUTORIAL_TO_PUZZLE:
			// Empty strings are passed as both arguments. The next state polls GameMain's static
			// done and succeed flags for the answer.
			mGame.Network_GetMaintenanceProfile(string.Empty, string.Empty);
			state = STATE.TUTORIAL_MAINTENANCE_CHECK;
			break;

		case STATE.TUTORIAL_MAINTENANCE_CHECK:
			// On success, full maintenance and adventure maintenance both end in error states.
			// Otherwise the flow continues with the step stored in `mNextCommunicate`. A failed
			// request opens a retry dialog that restarts at TUTORIAL_TO_PUZZLE.
			if(GameMain.mMaintenanceProfileCheckDone)
			{
				if(GameMain.mMaintenanceProfileSucceed)
				{
					if (GameMain.MaintenanceMode)
					{
						mMaintenanceError = true;
						state = STATE.ERROR_RETURN_TITLE;
						break;
		            }
					else if(GameMain.Adv_MaintenanceMode)
					{
						mAdvMaintenanceError = true;
						state = STATE.ERROR_RETURN_TITLE;
					}
					else
					{
						state = mNextCommunicate;
					}
				}
				else
				{
					mParentState.SetStartGrayOut();
					mGame.CreateConnectErrorMaintenaceDialog( ConnectCommonErrorDialog.STYLE.RETRY , OnMaintenancheCheckErrorDialogClosed , STATE.TUTORIAL_TO_PUZZLE );
					state = STATE.EXIT;
				}
			}
			break;
		case STATE.TUTORIAL_MASTER_VERSION_CHECK_START:
			mNetworkConnectDone[(int)Server.EventSignal.FINISHED_AUTH] = false;
			mNetworkConnectDone[(int)Server.EventSignal.FINISHED_AUTH] = true;
            // The master table version check is requested and then polled in the next state. A
            // failed check for maintenance returns to the title; any other failure opens a retry
            // dialog that reruns this start state.
            mGame.Network_AdvCheckMasterTableVer();
			state = STATE.TUTORIAL_MASTER_VERSION_CHECK;
			break;
		case STATE.TUTORIAL_MASTER_VERSION_CHECK:
            if (GameMain.mAdvCheckMasterTableVerCheckDone)
			{
                if (GameMain.mAdvCheckMasterTableVerSucceed)
                {
                    // When the saved master data fails the version check, the quest start goes
                    // ahead. When it passes, the screen returns home instead.
                    if (!mGame.mPlayer.AdvSaveMasterTableData.CheckMasterTableVersion())
					{
						state = STATE.TUTORIAL_START_COMMUNICATE3;
						break;
					}
					state = STATE.RETURN_HOME;
					break;
				}
                Server.ErrorCode adv_check_master_table_err_code = GameMain.mAdvCheckMasterTableVerErrorCode;
				switch( adv_check_master_table_err_code )
				{
				case Server.ErrorCode.MAINTENANCE_MODE:
                	mMaintenanceError = true;
                	state = STATE.ERROR_RETURN_TITLE;
                	break;
				default:
					// エラーならダイアログ表示
                	mParentState.SetStartGrayOut();
                	mGame.CreateConnectErrorDialog( ConnectCommonErrorDialog.STYLE.RETRY , STATE.TUTORIAL_MASTER_VERSION_CHECK_START, OnConnectErrorRetry, null);
                	state = STATE.EXIT;
                	break;
				}
			}
			break;

		case STATE.TUTORIAL_START:
			// Nothing happens until a stage is selected. From then on the steps run as:
			// maintenance check, then master version check, then quest start, then BACK_WAIT.
			if(mSelectStageData != null)
			{
				mTime = 1f;

				mNextCommunicate = STATE.TUTORIAL_MASTER_VERSION_CHECK_START;
				state = STATE.TUTORIAL_TO_PUZZLE;
			}
			break;

		case STATE.RETURN_HOME:
			mResult = RESULT.RETURN_HOME;
			mStateFinish = true;
			state = STATE.EXIT;
			break;

		case STATE.TUTORIAL_START_COMMUNICATE3:
			int[] first_clear_reward_item_ids;

			// The first-clear reward is sent as a one-item array when the trophy id is positive,
			// and as an empty array otherwise.
			if (mSelectStageData.FirstClearTropy > 0) 
			{
				first_clear_reward_item_ids = new int[]{ mSelectStageData.FirstClearTropy };
			}
			else 
			{
				first_clear_reward_item_ids = new int[]{};
			}

			bool isExistBonusChara;
            // Only event dungeons with bonus enemy info get a bonus character placed into a random
            // wave. If that placement fails, the game-wide `mIsBonusChar` flag is cleared.
            if (mGame.mAdvDungeonData.ContainsKey(mSelectStageData.dungeon_index) && mGame.mAdvDungeonData[mSelectStageData.dungeon_index].eventType == (int)Def.AdvDungeonCategory.CATEGORY_EVENT) {
			    GameMain.BonusEnemyInfo tempInfo = mGame.GetBonusEnemyInfo( mGame.mAdvDungeonData[ mSelectStageData.dungeon_index ].eventId , mSelectStageData.index , mSelectStageData.dungeon_index );
                if (tempInfo != null)
                {
                    isExistBonusChara = mSelectStageData.SetBonusCharacterToRandomWave(tempInfo.mEnemyId, tempInfo.mLevel, AdvWaveData.WAVEKIND.BONUS);
                    if (!isExistBonusChara)
                    {
                        mGame.mIsBonusChar = false;
                    }
                }
            }
			// Drop rewards are computed now, after any bonus wave change, and sent with the quest
			// start request.
			int[] rewardGetRewardItems = mSelectStageData.CreateDropItemRewardList();

			mGame.Network_AdvQuestStart(mSelectStageData.index, first_clear_reward_item_ids, rewardGetRewardItems);
			state = STATE.TUTORIAL_START_COMMUNICATE4;
			break;

		case STATE.TUTORIAL_START_COMMUNICATE4:
			if (GameMain.mAdvQuestStartCheckDone)
			{
				if (GameMain.mAdvQuestStartSucceed)
				{
					// After the server accepts the start, the drop list is built. A character
					// first-clear reward is looked up and stored on GameMain when its kind exists
					// in the character table.
					mSelectStageData.CreateDropList();

					if (mSelectStageData.FirstClearTropy > 0)
					{
						// 初回クリア報酬ゲット
						AdvRewardListData rewardListData = mGame.GetRewardListData(mSelectStageData.FirstClearTropy);
						if (rewardListData != null
						    && rewardListData.Category == (int)Def.AdvReward.CHARACTER)
						{
							if (GameMain.Instance.mAdvCharactersDataDict.ContainsKey(rewardListData.Kind))
							{
								mGame.mFirstClearRewardCharaData = GameMain.Instance.mAdvCharactersDataDict[rewardListData.Kind];
							}
						}
					}
					// Any mode other than NORMAL marks the game as being in event mode, using the
					// selected dungeon's event id.
					if (mSelectDGMode != DGMODE.NORMAL)
					{
						mGame.mAdvEventMode = true;
						mGame.mAdvEventId = mSelectDungeonData.eventId;
					}
					mGame.PlaySe("VOICE_003",-1);
					state = STATE.BACK_WAIT;
					break;
				}
				else
				{
					Server.ErrorCode adv_quest_start_err_code = GameMain.mAdvQuestStartErrorCode;
					switch (adv_quest_start_err_code) 
					{
					case Server.ErrorCode.MAINTENANCE_MODE:
						mMaintenanceError = true;
						state = STATE.ERROR_RETURN_TITLE;
						// On maintenance, an event dungeon's waves are reloaded from master data,
						// which replaces any bonus-wave change made before the request. Other
						// errors offer a retry that starts again at TUTORIAL_START_COMMUNICATE3.
						if(mGame.mAdvDungeonData.ContainsKey(mSelectStageData.dungeon_index) && mGame.mAdvDungeonData[mSelectStageData.dungeon_index].eventType == (int)Def.AdvDungeonCategory.CATEGORY_EVENT)
						{
							mSelectStageData.SetWaveListFromMaster();
						}
						break;
					default:
						mParentState.SetStartGrayOut();
						mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, STATE.TUTORIAL_START_COMMUNICATE3, OnConnectErrorRetry, null);
						state = STATE.EXIT;
						break;
					}
				}
			}
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// Buttons are usable only while the parent menu is in DUNGEON_MAIN, so any other parent state
	/// disables them.
	/// </summary>
	private void SetEnableButtonAction()
	{
		if(mParentState.mState.GetStatus() == GameStateAdvMenuParent.STATE.DUNGEON_MAIN)
		{
			SetEnableButton_Sub(true);
		}
		else
		{
			SetEnableButton_Sub(false);
		}
	}
	
	private void SetEnableButton_Sub(bool flag)
	{
		// Colliders are touched only when the requested flag differs from `nowButtonAction`, so
		// calling this every frame costs one comparison until the value changes.
		if(nowButtonAction == (!flag))
		{
			if(mReturnButton != null)
			{
				BoxCollider collider = null;
				collider = mReturnButton.GetComponent<BoxCollider>();
				if(collider != null)
				{
					collider.enabled = flag;
				}
			}
			
			if(mHowToPlayButton != null)
			{
				BoxCollider collider = null;
				collider = mHowToPlayButton.GetComponent<BoxCollider>();
				if(collider != null)
				{
					collider.enabled = flag;
				}
			}
			if(mRewardListButton != null)
			{
				BoxCollider collider = null;
				collider = mRewardListButton.GetComponent<BoxCollider>();
				if(collider != null)
				{
					collider.enabled = flag;
				}
			}

			if(mSpListButton != null)
			{
				Collider cl = mSpListButton.GetComponent<Collider>();
				if(cl != null)
				{
					cl.enabled = flag;
				}
			}

			// Null entries in the button and item lists are skipped, and only entries that have a
			// BoxCollider are toggled.
			for(int i =0; i < buttonList.Count; i++)
			{
				BoxCollider bc = null;
				if(buttonList[i] != null)
				{
					bc = buttonList[i].GetComponent<BoxCollider>();
					if(bc != null)
					{
						bc.enabled = flag;
					}
				}
			}

			for(int i =0; i < itemGoList.Count; i++)
			{
				if(itemGoList[i] != null)
				{
					BoxCollider bc = itemGoList[i].GetComponent<BoxCollider>();
					if(bc != null)
					{
						bc.enabled = flag;
					}
				}
			}
			nowButtonAction = flag;
		}
	}
	#endregion

	public void InitialScene()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage itemImage = ResourceManager.LoadImage("ADVHUD").Image;
		JALTAROImage menuImage = ResourceManager.LoadImage("ADVMENUPLAY").Image;
		
		// The top and bottom anchor offsets are worked out for the current orientation. On wide
		// screens, the usable height is the sum of their absolute values.
		Vector2 topPos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Top, Util.ScreenOrientation);
		Vector2 bottomPos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, Util.ScreenOrientation);
		
		// 背景 ====================================================================
		CreateBG(mAnchorCenter.gameObject, "adv_menu_back02", "ADVMENUPLAY");
		
		Vector2 _scrSize = Util.LogScreenSize();
		float plusPos = 0;
		// ワイドスクリーンだった場合
		if(Util.IsWideScreen())
		{
			// 16:9か16:10
			_scrSize.y = Mathf.Abs (topPos.y) + Mathf.Abs (bottomPos.y);

			// 新規レンダリング幅
			float resolution = (float)Screen.width > (float)Screen.height ? (float)Screen.height / (float)Screen.width : (float)Screen.width / (float)Screen.height;
			// 基準とするレンダリング高さの比率[ 9 / 16 ]
			float resolutionCriteria = 0.5625f;
			// 基準描画高さ比率
			float criteriaHeightResolution = 0.4617052f;

			// 新規レンダリング高さ比率 ÷ 16:9高さ比率 ÷ 16:9高度比率
			// 新規割合 ÷（何の割合を基準したかを決める基準値）÷（差異を拡大させる理想値）
			// 16:9のspanを大きくすれば、割合差はより大きく取れる。 10:9などがこの変数により、かけ離れて把握できる。 マジックナンバー
			plusPos = ((resolutionCriteria - resolution) / (resolutionCriteria - criteriaHeightResolution)) * -20;
		}

		// 中央 ====================================================================
		UISprite housingScreen = Util.CreateSprite("HousingScreen", mAnchorCenter.gameObject, menuImage);
		
		Util.SetSpriteInfo(housingScreen, "adv_table01", mBaseDepth + 20, new Vector3(0f, 60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		housingScreen.type = UIBasicSprite.Type.Sliced;
		int scrX = 640;
		// The table sprite is 640 wide and 190 shorter than the usable height; for example, a
		// height of 1136 gives 946. The clip region below is 60 smaller in each dimension, which
		// makes it 580 by 886.
		int scrY = (int)_scrSize.y - 190;
		housingScreen.SetDimensions(scrX, scrY);
		
		mHousingScreen = housingScreen;
		
		mClippingPanelGO = Util.CreateGameObject("ClippingPanel", mRoot);
		// Only the clipping panel gets the wide-screen offset, while the table sprite stays at y
		// 60.
		mClippingPanelGO.transform.localPosition = new Vector3(0, 60+plusPos, 0);
		UIPanel tablet = mClippingPanelGO.AddComponent<UIPanel>();
		tablet.alpha = 1.0f;
		tablet.sortingOrder = mBaseDepth + 15;
		tablet.depth = mBaseDepth + 15;
		tablet.clipping = UIDrawCall.Clipping.SoftClip;
		tablet.baseClipRegion = new Vector4(0, 0, scrX - 60, scrY - 60);
		tablet.clipSoftness = new Vector2(1f, 1f);
		mClippingPanel = tablet;

		// 本体 ====================================================================
		housingScreen = Util.CreateSprite("HousingBase", mAnchorBottom.gameObject, menuImage);
		// The base is anchored at the bottom with a bottom pivot and drawn one depth above the
		// screen sprite.
		Util.SetSpriteInfo(housingScreen, "adv_table00", mBaseDepth + 21, new Vector3(0f, 60f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);

		mHousingBase = housingScreen;
		// Layout and title text are applied last, once every sprite and panel they may position
		// exists.
		SetLayout( Util.ScreenOrientation, false, true);
		UpdateTitleText();
	}
	
	/// <summary>
	/// Widgets are destroyed and their fields nulled before the loaded resources are released.
	/// Resources.UnloadUnusedAssets runs last, after these references are gone.
	/// </summary>
	public override void OnDestroy()
	{
		mParentState.mOP_PSEffect.ClearObject();
		if(mReturnButton != null)
		{
			GameMain.SafeDestroy(mReturnButton.gameObject);
			mReturnButton = null;
		}
		if(mDifficultySprite != null)
		{
			GameMain.SafeDestroy(mDifficultySprite.gameObject);
			mDifficultySprite = null;
		}
		if(mHowToPlayButton != null)
		{
			GameMain.SafeDestroy(mHowToPlayButton.gameObject);
			mHowToPlayButton = null;
		}


		if(mRewardListButton != null)
		{
			GameMain.SafeDestroy(mRewardListButton.gameObject);
			mRewardListButton = null;
		}		

		if(mPointGauge != null)
		{
			GameMain.SafeDestroy(mPointGauge.gameObject);
			mPointGauge = null;
		}
		if(mSpListPanel != null)
		{
			GameMain.SafeDestroy(mSpListPanel.gameObject);
			mSpListPanel = null;
		}
		if(mSpListButton != null)
		{
			GameMain.SafeDestroy(mSpListButton.gameObject);
			mSpListButton = null;
		}
		if(mSpListLabel != null)
		{
			GameMain.SafeDestroy(mSpListLabel.gameObject);
			mSpListLabel = null;
		}

		if (mTWEventBgGo != null)
		{
			GameMain.SafeDestroy(mTWEventBgGo);
			mTWEventBgGo = null;
			// When the event background is removed, the normal background parent is shown again.
			// It is then destroyed further down regardless.
			mBGParentGo.SetActive(true);
		}

        // リンクバナー
        if (mResult != RESULT.GOTO_PUZZLE && GameMain.Instance != null && GameMain.Instance.mPGEventLBRequest != null) {
			LinkBannerManager.Instance.ClearLinkBanner(GameMain.Instance.mPGEventLBRequest);
		}
		
        if(mBGParentGo != null)
        {
            GameObject.Destroy(mBGParentGo);
            mBGParentGo = null;
        }

        mHousingBase = null;
		mHousingScreen = null;
		mClippingPanel = null;

		// Each loaded resource is released by its key, using the same map that the loading step is
		// expected to fill.
		foreach(string key in mLoadResources.Keys)
		{
			ResourceManager.UnloadResource(mLoadResources[key], key);
		}
		
		if(mRoot != null)
		{
			GameObject.Destroy(mRoot.gameObject);
			mRoot = null;
		}

		Resources.UnloadUnusedAssets();
	}
	
	override public void OnScreenChanged(ScreenOrientation o)
	{
		// The relayout is skipped until loading reports finished. After that, it reruns the same
		// SetLayout call that ends InitialScene, using the new orientation.
		if(isLoadFinished())
		{
            SetLayout( o, true, true );
		}
	}
}

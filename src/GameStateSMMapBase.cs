/*
 * Builds the event map screen. LoadGameState loads the shared resources, creates MapPageRoot and
 * loads the current event's page data. Only when that data exists does it turn on event mode,
 * prepare the player's event record and wait for the subclass's CreatePage; in every case it then
 * reports the load finished. Taps on stages, accessories and road blocks arrive through the
 * virtual On...Pushed methods, and each opens a dialog through OpenDialog, which disables the
 * cockpit buttons until OnDialogClosed turns them back on. The static mMapSeries holds the series
 * from before the event until OnEventExit restores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateSMMapBase.cs
	@brief	マップ画面(イベントマップ)の状態の基底。今のイベントのページデータと
			プレイヤーの記録を用意し、マップを置く親(MapPageRoot)を作って、
			派生がページを作る(CreatePage)。ステージ・ロードブロック・アクセサリのタップと
			イベントのコックピットのボタンに答える
*/
//------------------------------------------------------------------------------
public class GameStateSMMapBase : GameState
{
	// マップの上下の端でスクロールを戻す幅
	public float MAP_BOUNDS_RANGE = 200.0f;

	/**	マップのページ・部品を置く親	*/
	public GameObject MapPageRoot;

	/**	マップのページ(MapPageRoot の下の SMMapPage、まだ無ければ null)	*/
	public SMMapPage MapPage
	{
		// This searches the children on every read, so it returns null until CreatePage has put an
		// SMMapPage under the root. UnlockNextStages uses the result without a null check, so it
		// must only run after the page exists.
		get { return (MapPageRoot != null) ? MapPageRoot.GetComponentInChildren<SMMapPage>() : null; }
	}

	/// <summary>
	/// Stays null when the event has no page data, and then none of the event setup in
	/// LoadGameState runs.
	/// </summary>
	protected SMEventPageData mEventPageData;
	/// <summary>
	/// The player's record for the current event, with one PlayerMapData per course in CourseData.
	/// It is null until PreparePlayerEventData runs, and until then CurrentCourseID reports course
	/// 0.
	/// </summary>
	protected PlayerEventData mEventData;
	/**	イベントのコックピット(ラリー・ラリー2・スターの画面。無ければ null)	*/
	protected EventMapCockpit mEventCockpit;
	// イベントに入る前のマップのシリーズ(パズルから戻っても残し、イベントを出る時に戻す)
	private static Def.SERIES mMapSeries = Def.SERIES.SM_FIRST;

	/**	今のイベント	*/
	public int CurrentEventID
	{
		get { return mGame.mPlayer.Data.CurrentEventID; }
	}

	/**	今のコース	*/
	public short CurrentCourseID
	{
		get { return (mEventData != null) ? mEventData.CourseID : (short)0; }
	}

	public SMEventPageData EventPageData
	{
		get { return mEventPageData; }
	}

	public override IEnumerator LoadGameState()
	{
		yield return StartCoroutine(LoadCommonResources());
		MapPageRoot = Util.CreateGameObject("MapPageRoot", mRoot);
		// A null result skips all event setup, so mEventData stays null and no page is created,
		// but the load still finishes below.
		mEventPageData = mGame.LoadEventPageData(CurrentEventID);
		mGame.mCurrentMapPageData = mEventPageData;
		if (mEventPageData != null)
		{
			// イベントの画面: ラインやダイアログはイベントの記録と名前を読む
			mGame.mEventMode = true;
			mGame.mEventName = mEventPageData.EventSetting.Title;
			// Emptied on every entry so that it only holds road-block stages unlocked during this
			// visit; OnRoadBlockDialogClosed adds to it.
			mGame.mPlayer.UnlockedRBList.Clear();
			// Runs before CreatePage so that the record and the course ID already exist while the
			// subclass builds its page.
			PreparePlayerEventData();
			yield return StartCoroutine(CreatePage());
		}
		LoadGameStateFinished();
	}

	// プレイヤーのイベントの記録(初めてなら全コース分作る)
	protected void PreparePlayerEventData()
	{
		Player player = mGame.mPlayer;
		// A missing entry and a stored null both lead to a fresh record sized by MapDataList.Count
		// courses. The record is registered under the event ID so that later GetMapData calls find
		// it.
		if (!player.Data.GetMapData(Def.SERIES.SM_EV, CurrentEventID, out mEventData) || mEventData == null)
		{
			mEventData = new PlayerEventData();
			mEventData.NewCreate(CurrentEventID, (short)mEventPageData.MapDataList.Count, mEventPageData.EventSetting.EventType);
			player.Data.SetMapData(CurrentEventID, mEventData);
		}
		// Only a non-event series is remembered, so re-entering while the series is already SM_EV
		// keeps the value saved on first entry.
		if (!Def.IsEventSeries(player.Data.CurrentSeries))
		{
			mMapSeries = player.Data.CurrentSeries;
		}
		player.Data.CurrentSeries = Def.SERIES.SM_EV;
	}

	/**	今のコースの遊べる最大レベル	*/
	protected int GetPlayableMaxLevel()
	{
		PlayerMapData mapData;
		if (mEventData != null && mEventData.CourseData.TryGetValue(CurrentCourseID, out mapData))
		{
			return mapData.PlayableMaxLevel;
		}
		// With no record for the course, the first stage number Def.GetStageNo(1, 0) is returned.
		return Def.GetStageNo(1, 0);
	}

	/**	マップのページを作る(派生が書く)	*/
	protected virtual IEnumerator CreatePage()
	{
		// The base class builds no page, so MapPage stays null unless a subclass overrides this.
		yield break;
	}

	/**	タッチした所のマップの物に伝える(物は指を離した時に押されたかを決める)	*/
	public override void Update()
	{
		base.Update();
		// Acts only while the touch-down trigger is set and the root exists.
		if (mGame.mTouchDownTrg && MapPageRoot != null)
		{
			// Converts the touch from screen coordinates to a world point at z 0, the space that
			// ContainsPoint tests against.
			Vector3 pos = mGame.mCamera.ScreenToWorldPoint(new Vector3(mGame.mTouchPos.x, mGame.mTouchPos.y, 0.0f));
			foreach (MapEntity entity in MapPageRoot.GetComponentsInChildren<MapEntity>())
			{
				if (entity.ContainsPoint(pos))
				{
					// Stops at the first entity in child order whose ContainsPoint returns true,
					// so later overlapping entities are not asked.
					break;
				}
			}
		}
	}

	/**	イベントのコックピットを作る	*/
	protected void CreateEventCockpit()
	{
		mEventCockpit = Util.CreateGameObject("EventMapCockpit", gameObject).AddComponent<EventMapCockpit>();
		mEventCockpit.Init(this);
	}

	// ダイアログを出す(出ている間はコックピットのボタンを止める)
	protected T OpenDialog<T>() where T : DialogBase
	{
		if (mEventCockpit != null)
		{
			// Each caller re-enables the buttons by calling OnDialogClosed from its close
			// callback.
			mEventCockpit.SetEnableButtonAction(false);
		}
		// The dialog's object is named after its type and placed under mGame.mAnchor.
		return Util.CreateGameObject(typeof(T).Name, mGame.mAnchor.gameObject).AddComponent<T>();
	}

	// ダイアログが閉じた: コックピットのボタンを戻す
	protected void OnDialogClosed()
	{
		if (mEventCockpit != null)
		{
			mEventCockpit.SetEnableButtonAction(true);
		}
	}

	/**	ステージボタンが押された: そのステージを読んで始めのダイアログを出す	*/
	public virtual void OnLevelPushed(int a_stageNo)
	{
		// Loads asynchronously. OnStageLoaded receives the result, and a null result means nothing
		// is shown.
		StartCoroutine(SMStageData.CreateAsync(Def.SERIES.SM_EV, CurrentEventID, a_stageNo, null, OnStageLoaded, null));
	}

	// ステージを読めた(読めなければ何も出さない)
	private void OnStageLoaded(int a_stageNo, SMStageData.EventArgs a_e)
	{
		if (a_e == null)
		{
			return;
		}
		// Kept in mGame.mCurrentStage so that OnStageStartDialogClosed can read its display
		// number.
		mGame.mCurrentStage = a_e.StageData;
		StageStartDialog dialog = OpenDialog<StageStartDialog>();
		dialog.Init(0, StageStartDialog.MODE.LEVEL_START);
		dialog.SetClosedCallback(OnStageStartDialogClosed);
	}

	// 始めのダイアログが閉じた: パズルへ
	private void OnStageStartDialogClosed(StageStartDialog.SELECT_ITEM a_item)
	{
		// The selected item is not examined: any close moves to the puzzle state.
		GameStatePuzzle.STAGE_DISPLAY_NUMBER = mGame.mCurrentStage.DisplayStageNumber;
		GetComponentInParent<GameStateManager>().SetNextGameState(GameStateManager.GAME_STATE.PUZZLE);
	}

	/**	マップのアクセサリが押された: 受け取りのダイアログで受け取り、受け取り済みの表示にする	*/
	public virtual void OnAccessoryPushed(MapAccessory a_accessory)
	{
		// An accessory without data opens no dialog and stays locked.
		if (a_accessory.mData == null)
		{
			return;
		}
		GetAccessoryDialog dialog = OpenDialog<GetAccessoryDialog>();
		dialog.Init(a_accessory.mData, 0);
		dialog.SetClosedCallback((GetAccessoryDialog.SELECT_ITEM i) =>
		{
			Destroy(dialog.gameObject);
			OnDialogClosed();
		});
		// Unlock runs as soon as the dialog opens, not when it closes.
		a_accessory.Unlock();
	}

	/**	ロードブロックが押された: 開ける方法を選ぶダイアログを出す	*/
	public virtual void OnRoadBlockPushed(MapRoadBlock a_roadBlock)
	{
		RoadBlockDialog dialog = OpenDialog<RoadBlockDialog>();
		dialog.Init(a_roadBlock.mData);
		dialog.SetClosedCallback((RoadBlockDialog.SELECT_ITEM i) => OnRoadBlockDialogClosed(a_roadBlock, i));
	}

	// 開けた(やめた時以外): 鍵のアクセサリと開けた記録を付け、次のロードブロックをこのステージより先にし、開いた絵にして先のステージを開く
	private void OnRoadBlockDialogClosed(MapRoadBlock a_roadBlock, RoadBlockDialog.SELECT_ITEM a_item)
	{
		OnDialogClosed();
		// OnDialogClosed has already run, so the buttons come back on a cancel as well.
		if (a_item == RoadBlockDialog.SELECT_ITEM.CANCEL)
		{
			return;
		}
		SMEventRoadBlockSetting setting = (SMEventRoadBlockSetting)a_roadBlock.mData;
		// For a block at stage 3, sub 0, the playable bound is GetStageNo(3, 0), the cleared bound
		// below is GetStageNo(2, 0), and the next road block level becomes the playable bound plus
		// 1.
		int stage = Def.GetStageNo(setting.mStageNo, setting.mSubNo);
		// The current course must already be in CourseData, because the indexer throws otherwise.
		PlayerMapData mapData = mEventData.CourseData[CurrentCourseID];
		mGame.mPlayer.UnlockAccessory(setting.UnlockAccessoryID());
		mapData.UpdateUnlockedRoadBlock(setting.RoadBlockID);
		mapData.NextRoadBlockLevel = stage + 1;
		mGame.mPlayer.UnlockedRBList.Add(stage);
		a_roadBlock.UnlockAnime();
		UnlockNextStages(Def.GetStageNo(setting.mStageNo - 1, 0), stage);
	}

	/**	a_cleared の先 a_playable までのステージとラインを開き、ボタンとラインの絵と記録を変えて保存する	*/
	protected void UnlockNextStages(int a_cleared, int a_playable)
	{
		Player player = mGame.mPlayer;
		SMMapPage page = MapPage;
		// Both lists are cleared first so that the loops below see only what UnlockNewStage and
		// UnlockNextLine add during this call.
		player.StageUnlockList.Clear();
		player.LineUnlockList.Clear();
		page.UnlockNewStage(a_playable, a_cleared, a_cleared);
		if (page is SMEventStarPage)
		{
			// スターのページは開くラインを並べないので、ページのラインの開け方で並べる
			page.UnlockNextLine(a_cleared);
		}
		foreach (int stage in player.StageUnlockList)
		{
			MapStageButton button = page.GetStageButton(stage);
			if (button != null)
			{
				button.ChangeMode();
			}
		}
		foreach (int line in player.LineUnlockList)
		{
			// Each line's status is written to the record as UNLOCK before its animation plays,
			// whether or not the page has that line.
			player.SetLineStatus(CurrentEventID, CurrentCourseID, line, Player.STAGE_STATUS.UNLOCK);
			MapLine mapLine = page.GetLine(line);
			if (mapLine != null)
			{
				mapLine.UnlockAnime();
			}
		}
		// The record is stored and saved once, after all the stage and line changes.
		player.Data.SetMapData(CurrentEventID, mEventData);
		mGame.Save();
	}

	/**	迷子ユーザーが押された	*/
	public virtual void OnStrayUserPushed(MapSNSIcon a_icon)
	{
	}

	/**	マップ切り替えボタンが押された	*/
	public virtual void OnChangeMapPushed(ChangeMapButton a_button)
	{
	}

	/**	コックピットの戻るボタン: イベントを出て(イベントの画面の印を消し、シリーズをマップのものに戻す)マップの画面へ	*/
	public void OnEventExit()
	{
		mGame.mEventMode = false;
		// Restores the series that PreparePlayerEventData saved before it switched to SM_EV.
		mGame.mPlayer.Data.CurrentSeries = mMapSeries;
		GetComponentInParent<GameStateManager>().SetNextGameState(GameStateManager.GAME_STATE.MAP);
	}

	/**	コックピットの贈り物ボタン: イベントの報酬の一覧(今のコースで得た星の数まで受け取り済み)	*/
	public void OnGiftPushed()
	{
		int stars = 0;
		foreach (PlayerClearData clear in mEventData.CourseData[CurrentCourseID].StageClearData)
		{
			stars += clear.GotStars;
		}
		EventRewardDialog dialog = OpenDialog<EventRewardDialog>();
		dialog.Init(mEventPageData, stars);
		dialog.SetClosedCallback(OnDialogClosed);
	}

	/**	コックピットの遊び方ボタン: イベントの遊び方	*/
	public void OnEventHelp()
	{
		EventImageDialog dialog = OpenDialog<EventImageDialog>();
		dialog.Init(null, mEventPageData.EventSetting.Title, Localization.Get("EventHowTo_Desc"), mEventPageData.EventSetting.HudAtlasKey);
		dialog.SetClosedCallback(OnDialogClosed);
	}

	/**	ハート無制限の時間切れを片付ける: 時間切れの印を消し、残り時間の無い使用を終える	*/
	public virtual void UpdateMugenHeartStatus()
	{
		PlayerData data = mGame.mPlayer.Data;
		// Returns early only when the status is LAST_CHECK and time remains. Any other status, or
		// LAST_CHECK with zero or negative seconds left, resets the status to NONE, clears the set
		// time and saves.
		if (data.mMugenHeart == Def.MUGEN_HEART_STATUS.LAST_CHECK && mGame.GetMugenHeartEndSec() > 0)
		{
			return;
		}
		data.mMugenHeart = Def.MUGEN_HEART_STATUS.NONE;
		data.mUseMugenHeartSetTime = 0;
		mGame.Save();
	}
}

/*
 * Base map page that owns one map's part objects, stage buttons, lines and avatar, and runs a
 * small state machine from Update. Subclasses build the parts and buttons after LoadRouteData,
 * which uses route data held by GameMain or else loads one route animation per module page and
 * builds it. Requests such as StartNewAreaOpenEffect switch the state, and the matching process
 * method acts when the state has just changed and then returns to MAIN. ActiveObjectInCamera
 * activates parts near the camera position and deactivates distant ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMMapPage.cs
	@brief	マップ画面のページ。マップ部品・ステージボタン・ライン・アバターをまとめ、
			ロードブロック解除・新エリア開放・アバター移動の状態を進める
*/
//------------------------------------------------------------------------------
public class SMMapPage : MonoBehaviour
{
	/// <summary>ステージボタンが押された時(ステージ番号)</summary>
	public delegate void OnLevelPushed(int a_stageNo);

	public enum STATE
	{
		MAIN = 0,
		ROADBLOCK_UNLOCK,
		NEWAREA_OPEN,
		UNLOCK_WALK,
	}

	// マップ1枚分の高さ
	public const float MAP_DISPLAY_HEIGHT = Def.MAP_DISPLAY_HEIGHT;

	protected GameMain mGame;
	protected GameStateSMMapBase mGameState;
	/// <summary>
	/// Starts in MAIN, the one state in which Update calls no process method.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	protected float mStateTime = 0.0f;

	protected SMMapPageData mPageData;
	protected Def.SERIES mSeries;
	protected OnLevelPushed mLevelPushedCallback;

	// ルート情報
	public SMMapSsData NewMapSsDataEntity;

	protected int mMaxPage;
	protected int mMaxAvailablePage;
	protected int mMaxModulePage;
	protected int mMaxModulePageFromMaxLevel;
	/// <summary>
	/// Both arrays start empty, so UnlockRoadBlock and ActiveObjectInCamera do nothing until a
	/// subclass builds the parts.
	/// </summary>
	protected GameObject[] mMapGameObject = new GameObject[0];
	protected SMMapPart[] mMapParts = new SMMapPart[0];

	protected List<MapStageButton> mStageButtonList = new List<MapStageButton>();
	protected Dictionary<string, GameObject> mMapButtons = new Dictionary<string, GameObject>();
	protected List<MapLine> mLineList = new List<MapLine>();
	protected Dictionary<int, MapLine> mLineDict = new Dictionary<int, MapLine>();
	protected List<ResSsAnimation> mLoadAsyncList = new List<ResSsAnimation>();
	public MapAvater mAvater;

	/// <summary>
	/// Read and reset to 0 by RoadBlockUnlockProcess.
	/// </summary>
	protected int mUnlockRBNo;
	protected int mOpenRBNo;
	protected int mNewAreaNo;
	protected int mUnlockStageNo;
	protected bool mIsUnlockAvatarMove;
	protected MapStageButton mPrevButton;
	protected MapStageButton mUnlockButton;
	protected string mOpenAccessoryLayer = string.Empty;

	/// <summary>ActiveObjectInCamera の実行中は true</summary>
	public bool IsActiveObject { get; protected set; }
	/// <summary>アバターが解放先へ歩いている間は true</summary>
	public bool IsAvatorMoving { get; protected set; }

	public Def.SERIES Series
	{
		get { return mSeries; }
	}

	public SMMapPageData PageData
	{
		get { return mPageData; }
	}

	public MapAvater Avater
	{
		get { return mAvater; }
	}

	public SMMapPart[] MapParts
	{
		get { return mMapParts; }
	}

	protected virtual void Awake()
	{
		mGame = GameMain.Instance;
	}

	/// <summary>
	/// 状態を設定する。Init より前に呼ぶ
	/// </summary>
	public void SetGameState(GameStateSMMapBase a_gameState)
	{
		mGameState = a_gameState;
	}

	protected virtual void Update()
	{
		// The work for each state runs before mState.Update in each frame.
		switch (mState.GetStatus())
		{
		case STATE.ROADBLOCK_UNLOCK:
			RoadBlockUnlockProcess();
			break;
		case STATE.NEWAREA_OPEN:
			NewAreaOpenProcess();
			break;
		case STATE.UNLOCK_WALK:
			UnlockWalkProcess();
			break;
		}
		mState.Update();
	}

	/// <summary>
	/// ルート情報を読む。ゲームが持つルート情報が無ければマップ1枚ずつのアニメから作る
	/// </summary>
	protected virtual IEnumerator LoadRouteData(Def.SERIES a_series, float a_mapSize, int a_eventID = -1, short a_courseID = -1)
	{
		// Route data already held by GameMain is used as is, and the per-page loading below runs
		// only when GameMain returns null.
		NewMapSsDataEntity = mGame.GetMapRouteData(a_series, a_eventID, a_courseID, a_mapSize);
		if (NewMapSsDataEntity != null)
		{
			yield break;
		}
		string prefix = Def.SeriesPrefix[a_series] + (a_eventID >= 0 ? a_eventID.ToString() : string.Empty);
		// For event 12 and course 2, the keys are MAP_PAGE_ plus the series prefix and 12, then
		// _ANIMATION_2_1, _2 and so on up to mMaxModulePage. The default event -1 adds nothing to
		// the prefix, and the default course appears as -1.
		string routeKey = string.Format("MAP_PAGE_{0}_ANIMATION_{1}", prefix, a_courseID);
		mLoadAsyncList.Clear();
		// mMaxModulePage must already be set; with 0, nothing is loaded and Load is told there are
		// no pages.
		for (int i = 0; i < mMaxModulePage; i++)
		{
			mLoadAsyncList.Add(ResourceManager.LoadSsAnimationAsync(routeKey + "_" + (i + 1), true));
		}
		for (int i = 0; i < mLoadAsyncList.Count; i++)
		{
			// Polls once per frame until each load reports DONE, in list order.
			while (mLoadAsyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}
		NewMapSsDataEntity = new SMMapSsData();
		NewMapSsDataEntity.MapSize(a_mapSize);
		NewMapSsDataEntity.Load(mMaxModulePage, a_series, routeKey);
	}

	/// <summary>
	/// 読み込んだ資源を解放する
	/// </summary>
	public virtual IEnumerator UnloadResource()
	{
		yield break;
	}

	/// <summary>
	/// ステージに受け取れるアクセサリがあるか
	/// </summary>
	public bool HasStageItem(int a_main, int a_sub, short a_courseID)
	{
		// Uses the player's current event ID, not anything stored on this page, to find the
		// accessory.
		AccessoryData data = mGame.GetAccessoryDataOnMap(mGame.mPlayer.Data.CurrentEventID, a_courseID, a_main, a_sub);
		if (data == null)
		{
			return false;
		}
		// True only when the stage has an accessory that the player has not yet unlocked.
		return !mGame.mPlayer.IsAccessoryUnlock(data.Index);
	}

	/// <summary>
	/// ステージ番号のボタンを返す(無ければ null)
	/// </summary>
	public MapStageButton GetStageButton(int a_stageNo)
	{
		// A linear scan in which the first button with a matching number wins.
		for (int i = 0; i < mStageButtonList.Count; i++)
		{
			if (mStageButtonList[i].StageNo == a_stageNo)
			{
				return mStageButtonList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// ステージ番号のラインを返す(無ければ null)
	/// </summary>
	public MapLine GetLine(int a_stageNo)
	{
		MapLine line;
		if (mLineDict.TryGetValue(a_stageNo, out line))
		{
			return line;
		}
		return null;
	}

	/// <summary>
	/// ステージボタンが押された。アバターが歩いていなければ呼び出し元へ伝える
	/// </summary>
	public void OnStageButtonPushed(int a_stageNo)
	{
		// Presses made while the avatar walks are dropped, not queued.
		if (IsAvatorMoving)
		{
			return;
		}
		if (mLevelPushedCallback != null)
		{
			mLevelPushedCallback(a_stageNo);
		}
	}

	/// <summary>
	/// アバターが歩き終えた
	/// </summary>
	public void OnAvaterMoveFinished(int a_stageNo)
	{
		// The stage number is not used; only the moving flag is cleared.
		IsAvatorMoving = false;
	}

	/// <summary>
	/// 解放したステージへアバターを歩かせる
	/// </summary>
	public void StartUnlockWalk(int a_stageNo, bool a_move)
	{
		mUnlockStageNo = a_stageNo;
		mIsUnlockAvatarMove = a_move;
		// In this class UnlockWalkProcess only returns to MAIN, so the stored stage and move flag
		// matter only to subclasses.
		mState.Change(STATE.UNLOCK_WALK);
	}

	public virtual float UnlockNewStage(int a_playable, int a_notice, int a_cleared)
	{
		return 0.0f;
	}

	public virtual float UnlockNewStageSub(int a_playable, int a_notice)
	{
		return 0.0f;
	}

	public virtual void OpenNewStageUntilNextChapter(int a_current, int a_nextChapter)
	{
	}

	public virtual void OpenNextLine(int a_cleared)
	{
	}

	public virtual void UnlockNextLine(int a_cleared)
	{
	}

	public virtual void DisplayAllAccessory()
	{
	}

	public virtual void StartNewAreaOpenEffect(int a_newarea)
	{
		mNewAreaNo = a_newarea;
		mState.Change(STATE.NEWAREA_OPEN);
	}

	public virtual void OpenNewArea(int a_page)
	{
		// Indexes outside the built parts are ignored.
		if (a_page >= 0 && a_page < mMapParts.Length)
		{
			mMapParts[a_page].OpenNewArea();
		}
	}

	/// <summary>
	/// ロードブロックの解除アニメを再生する
	/// </summary>
	public bool UnlockRoadBlock(int a_roadStage)
	{
		for (int i = 0; i < mMapParts.Length; i++)
		{
			// Parts are asked in order, and the first that handles the block stops the search;
			// null parts are skipped.
			if (mMapParts[i] != null && mMapParts[i].UnlockRoadBlock(a_roadStage))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// カメラ(y)の近くのマップ部品だけを作る
	/// </summary>
	public virtual IEnumerator ActiveObjectInCamera(float y)
	{
		IsActiveObject = true;
		for (int i = 0; i < mMapGameObject.Length; i++)
		{
			// The distance is |part y + y|, so a part at y 2272 counts as near when y lies within
			// 1.5 map heights of -2272.
			float distance = Mathf.Abs(mMapGameObject[i].transform.localPosition.y + y);
			if (distance < Def.MAP_DISPLAY_HEIGHT * 1.5f)
			{
				// Parts that are already active or still loading are skipped, so a repeated call
				// does not start a second load.
				if (!NGUITools.GetActive(mMapGameObject[i]) && !mMapParts[i].IsActiveLoading)
				{
					// Each activation is awaited before the next part is checked, so parts load
					// one at a time.
					yield return StartCoroutine(mMapParts[i].Active(NewMapSsDataEntity, i, false));
				}
			}
			else if (NGUITools.GetActive(mMapGameObject[i]))
			{
				mMapParts[i].Deactive();
			}
		}
		IsActiveObject = false;
	}

	public virtual void OnAvatarSave(string a_nodeName, int a_stageno, float a_pos)
	{
	}

	public virtual PlayerMapData OnGetMapData()
	{
		return null;
	}

	protected virtual void RoadBlockUnlockProcess()
	{
		if (mState.IsChanged())
		{
			UnlockRoadBlock(mUnlockRBNo);
			// Reset so that a later unlock without a new number passes 0.
			mUnlockRBNo = 0;
		}
		mState.Change(STATE.MAIN);
	}

	protected virtual void NewAreaOpenProcess()
	{
		if (mState.IsChanged())
		{
			OpenNewArea(mNewAreaNo);
		}
		// Returns to MAIN at once, because this class runs the open as a single call on entry.
		mState.Change(STATE.MAIN);
	}

	protected virtual void UnlockWalkProcess()
	{
		mState.Change(STATE.MAIN);
	}
}

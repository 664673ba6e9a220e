using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateSMMapBase.cs
	@brief	マップ画面(イベントマップ)の状態の基底。今のイベントのページデータと
			プレイヤーの記録を用意し、マップを置く親(MapPageRoot)を作って、
			派生がページを作る(CreatePage)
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
		get { return (MapPageRoot != null) ? MapPageRoot.GetComponentInChildren<SMMapPage>() : null; }
	}

	protected SMEventPageData mEventPageData;
	protected PlayerEventData mEventData;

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
		mEventPageData = mGame.LoadEventPageData(CurrentEventID);
		mGame.mCurrentMapPageData = mEventPageData;
		if (mEventPageData != null)
		{
			PreparePlayerEventData();
			yield return StartCoroutine(CreatePage());
		}
		LoadGameStateFinished();
	}

	// プレイヤーのイベントの記録(初めてなら全コース分作る)
	protected void PreparePlayerEventData()
	{
		Player player = mGame.mPlayer;
		if (!player.Data.GetMapData(Def.SERIES.SM_EV, CurrentEventID, out mEventData) || mEventData == null)
		{
			mEventData = new PlayerEventData();
			mEventData.NewCreate(CurrentEventID, (short)mEventPageData.MapDataList.Count, mEventPageData.EventSetting.EventType);
			player.Data.SetMapData(CurrentEventID, mEventData);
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
		return Def.GetStageNo(1, 0);
	}

	/**	マップのページを作る(派生が書く)	*/
	protected virtual IEnumerator CreatePage()
	{
		yield break;
	}

	/**	ステージボタンが押された	*/
	public virtual void OnLevelPushed(int a_stageNo)
	{
	}

	/**	マップのアクセサリが押された。受け取って受け取り済みの表示にする	*/
	public virtual void OnAccessoryPushed(MapAccessory a_accessory)
	{
		if (a_accessory.mData == null)
		{
			return;
		}
		mGame.mPlayer.UnlockAccessory(a_accessory.mData.Index);
		a_accessory.Unlock();
	}

	/**	ロードブロックが押された	*/
	public virtual void OnRoadBlockPushed(MapRoadBlock a_roadBlock)
	{
	}

	/**	迷子ユーザーが押された	*/
	public virtual void OnStrayUserPushed(MapSNSIcon a_icon)
	{
	}

	/**	マップ切り替えボタンが押された	*/
	public virtual void OnChangeMapPushed(ChangeMapButton a_button)
	{
	}

	/**	コックピットの戻る: イベントを出てマップの画面へ	*/
	public void OnEventExit()
	{
		GameObject.Find("GameStateManager").GetComponent<GameStateManager>().SetNextGameState(GameStateManager.GAME_STATE.MAP);
	}

	/**	ハート無制限の時間切れを片付ける: 時間切れの印を消し、残り時間の無い使用を終える	*/
	public virtual void UpdateMugenHeartStatus()
	{
		PlayerData data = mGame.mPlayer.Data;
		if (data.mMugenHeart == Def.MUGEN_HEART_STATUS.LAST_CHECK && mGame.GetMugenHeartEndSec() > 0)
		{
			return;
		}
		data.mMugenHeart = Def.MUGEN_HEART_STATUS.NONE;
		data.mUseMugenHeartSetTime = 0;
		mGame.Save();
	}
}

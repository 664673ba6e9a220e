using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventRally2.cs
	@brief	イベント(ラリー2)の画面。今のコースのマップ1枚ごとに SMEventRally2Part を作って置く
*/
//------------------------------------------------------------------------------
public class GameStateEventRally2 : GameStateSMMapBase
{
	protected List<SMEventRally2Part> mParts = new List<SMEventRally2Part>();

	public List<SMEventRally2Part> Parts
	{
		get { return mParts; }
	}

	/**	イベントのマップの曲	*/
	public string EventBGM
	{
		get { return mEventPageData.EventSetting.MapEventBGM; }
	}

	protected override IEnumerator CreatePage()
	{
		short course = CurrentCourseID;
		int pageNum = mEventPageData.GetMap(course).ModuleMaxPageNum;
		SMMapSsData route = mGame.GetMapRouteData(Def.SERIES.SM_EV, CurrentEventID, course, mGame.GetMapSize(mEventPageData.EventSetting.EventType));
		if (route == null)
		{
			yield break;
		}
		for (int i = 0; i < pageNum; i++)
		{
			GameObject go = Util.CreateGameObject("MapGO" + (i + 1), MapPageRoot);
			go.transform.localPosition = new Vector3(0, Def.MAP_DISPLAY_HEIGHT * i, Def.MAP_BASE_Z - 0.1f * i);
			SMEventRally2Part part = go.AddComponent<SMEventRally2Part>();
			part.SetGameState(this, null, mEventPageData);
			part.SetCourseID(course);
			Vector3 scale;
			if (!route.MapScaleList.TryGetValue(i, out scale))
			{
				scale = Vector3.one;
			}
			part.Init(Def.SERIES.SM_EV, i, scale, OnAccessoryPushed, OnRoadBlockPushed, OnStrayUserPushed, OnChangeMapPushed, true, true);
			mParts.Add(part);
			yield return StartCoroutine(part.Active(route, i, false));
		}
	}
}

/*
 * Builds the second rally event screen. CreatePage creates an SMEventPage for the current event
 * and course up to GetPlayableMaxLevel, shows all accessories, activates what is in camera and
 * then adds the event cockpit. Unlike the other event pages here, its Init gets no map-change
 * callback. EventBGM exposes the event setting's map music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventRally2.cs
	@brief	イベント(ラリー2)の画面。今のコースの SMEventPage(マップ1枚ごとの部品は SMEventPart)を作り、
			カメラの近くの部品とコックピットを置く
*/
//------------------------------------------------------------------------------
public class GameStateEventRally2 : GameStateSMMapBase
{
	protected SMEventPage mPage;

	public SMEventPage Page
	{
		get { return mPage; }
	}

	/**	イベントのマップの曲	*/
	public string EventBGM
	{
		get { return mEventPageData.EventSetting.MapEventBGM; }
	}

	protected override IEnumerator CreatePage()
	{
		mPage = Util.CreateGameObject("EventPage", MapPageRoot).AddComponent<SMEventPage>();
		mPage.SetGameState(this);
		yield return StartCoroutine(mPage.Init(Def.SERIES.SM_EV, CurrentEventID, CurrentCourseID, GetPlayableMaxLevel(),
			OnLevelPushed, OnAccessoryPushed, OnRoadBlockPushed, OnStrayUserPushed, mEventPageData));
		mPage.DisplayAllAccessory();
		yield return StartCoroutine(mPage.ActiveObjectInCamera(0.0f));
		CreateEventCockpit();
	}
}

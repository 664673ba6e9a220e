/*
 * Builds the star event screen in CreatePage: an SMEventStarPage for the current event and course,
 * set up to GetPlayableMaxLevel with the base class's push handlers. All accessories are then
 * shown and objects near the camera activated, and the event cockpit is added last, after the page
 * is ready.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventStar.cs
	@brief	イベント(スター)の画面。今のコースの SMEventStarPage を作り、カメラの近くの部品と
			コックピットを置く
*/
//------------------------------------------------------------------------------
public class GameStateEventStar : GameStateSMMapBase
{
	protected SMEventStarPage mPage;

	public SMEventStarPage Page
	{
		get { return mPage; }
	}

	protected override IEnumerator CreatePage()
	{
		mPage = Util.CreateGameObject("EventStarPage", MapPageRoot).AddComponent<SMEventStarPage>();
		mPage.SetGameState(this);
		yield return StartCoroutine(mPage.Init(Def.SERIES.SM_EV, CurrentEventID, CurrentCourseID, GetPlayableMaxLevel(),
			OnLevelPushed, OnAccessoryPushed, OnRoadBlockPushed, OnStrayUserPushed, OnChangeMapPushed, mEventPageData));
		mPage.DisplayAllAccessory();
		yield return StartCoroutine(mPage.ActiveObjectInCamera(0.0f));
		CreateEventCockpit();
	}
}

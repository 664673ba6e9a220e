using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventRally.cs
	@brief	イベント(ラリー)の画面。今のコースの SMEventRallyPage を作り、カメラの近くの部品を置く
*/
//------------------------------------------------------------------------------
public class GameStateEventRally : GameStateSMMapBase
{
	protected SMEventRallyPage mPage;

	public SMEventRallyPage Page
	{
		get { return mPage; }
	}

	protected override IEnumerator CreatePage()
	{
		mPage = Util.CreateGameObject("EventRallyPage", MapPageRoot).AddComponent<SMEventRallyPage>();
		mPage.SetGameState(this);
		yield return StartCoroutine(mPage.Init(Def.SERIES.SM_EV, CurrentEventID, CurrentCourseID, GetPlayableMaxLevel(),
			OnLevelPushed, OnAccessoryPushed, OnRoadBlockPushed, OnStrayUserPushed, OnChangeMapPushed, mEventPageData));
		yield return StartCoroutine(mPage.ActiveObjectInCamera(0.0f));
	}
}

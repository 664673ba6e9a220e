/*
 * Builds the rally event screen. CreatePage creates the page for the current event and course up
 * to GetPlayableMaxLevel, shows all accessories, activates what is in camera and then adds the
 * event cockpit. After loading, Update takes road blocks from the player's UnlockedRBList one per
 * frame and plays each one's unlock effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventRally.cs
	@brief	イベント(ラリー)の画面。今のコースの SMEventRallyPage を作り、カメラの近くの部品と
			コックピットを置く。開いたイベントのロードブロック(UnlockedRBList)は開く演出をする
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
		mPage.DisplayAllAccessory();
		yield return StartCoroutine(mPage.ActiveObjectInCamera(0.0f));
		CreateEventCockpit();
	}

	/**	この画面で開いたイベントのロードブロックを一つずつ開く演出にする	*/
	public override void Update()
	{
		base.Update();
		List<int> opened = mGame.mPlayer.UnlockedRBList;
		// The list is the player's own, so RemoveAt consumes it; two entries play over two frames.
		if (isLoadFinished() && mPage != null && opened.Count > 0)
		{
			mPage.StartEventRoadBlockUnlockEffect(opened[0]);
			opened.RemoveAt(0);
		}
	}
}

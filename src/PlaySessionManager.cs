/*
 * Singleton that adds the real time spent at each PlayPlace into a per-place total whenever the
 * place changes; time before the first call is charged to NONE.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PlaySessionManager.cs
	@brief	プレイセッションの管理。画面が変わるたびに今いる場所(PlayPlace)を受け取り、
			場所ごとのプレイ時間(秒)を足していく
*/
//------------------------------------------------------------------------------
public class PlaySessionManager : SingletonMonoBehaviour<PlaySessionManager>
{
	// プレイ時間を数える場所
	public enum PlayPlace
	{
		NONE = 0,
		TITLE,
		MAP,
		PUZZLE,
		OTHER,
		ADV_MENU,
		ADV_PUZZLE,
		ADV_GACHA,
	}

	PlayPlace mPlace = PlayPlace.NONE;
	float mPlaceStartTime = 0.0f;
	Dictionary<PlayPlace, float> mPlayTime = new Dictionary<PlayPlace, float>();

	//--------------------------------------------------------------
	/**
		@brief	今いる場所を変える。前の場所にいた時間をその場所のプレイ時間に足す
	*/
	//--------------------------------------------------------------
	public void UpdatePlayTimePlace(PlayPlace a_place)
	{
		// realtimeSinceStartup keeps running regardless of Time.timeScale. Example: MAP entered at
		// 100 s and a call at 160 s raises the MAP total by 60, and the new place starts counting
		// from 160.
		float now = Time.realtimeSinceStartup;
		float total;
		mPlayTime.TryGetValue(mPlace, out total);
		mPlayTime[mPlace] = total + (now - mPlaceStartTime);
		mPlace = a_place;
		mPlaceStartTime = now;
	}
}

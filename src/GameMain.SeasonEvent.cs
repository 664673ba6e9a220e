/*
 * Holds the current season event settings and gives a static shortcut to the singleton's page-data
 * loader, which loads on first use, then returns cached data, or null if the file is missing.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.SeasonEvent.cs
	@brief	GameMain のうちラビリンスとビンゴのイベントの分
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	/**	開催中のイベントの設定	*/
	public SMSeasonEventData mEventData = new SMSeasonEventData();

	/**	イベントのページデータ(まだなら読む。無ければ null)	*/
	public static SMEventPageData GetEventPageData(int a_eventID)
	{
		return Instance.LoadEventPageData(a_eventID);
	}
}

/*
 * Builds the map for one labyrinth course. After the route data loads, it creates one
 * SMEventLabyrinthPartB per module page, stacked vertically. It then walks the main route, placing
 * a button with a clear, unlock or lock status for each stage node. Next it places each route line
 * with the status of the stage its key names. Every part is left inactive, so ActiveObjectInCamera
 * can activate the visible ones later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMEventLabyrinthPageB.cs
	@brief	ラビリンスのコースの中のマップ(SMEventLabyrinthPageA で選んだコース)。コースのルート
			(MapRoute_EV<イベント>_<コース+1>)からマップ部品(SMEventLabyrinthPartB)、ステージのボタン
			(EventLabyrinthButton)、ステージへのライン(EventLabyrinthLine、順番 n はステージ n へ)を作る。
			今回の挑戦でクリアしたステージはクリア、最初のステージとクリアの次は解放、他はロック
*/
//------------------------------------------------------------------------------
public class SMEventLabyrinthPageB : SMMapPage
{
	protected short mCourseID;

	public IEnumerator Init(int a_eventID, short a_courseID, OnLevelPushed a_lvlPushedCB, MapAccessory.OnPushed a_accessoryCB,
		MapRoadBlock.OnPushed a_roadBlockCB, MapSNSIcon.OnPushed a_snsCB, ChangeMapButton.OnPushed a_mapChangeCB, SMEventPageData a_data)
	{
		mPageData = a_data;
		mSeries = Def.SERIES.SM_EV;
		mCourseID = a_courseID;
		// 押されたステージはコース付きの番号で伝える(ステージの盤とクリアの記録はコースごと)
		mLevelPushedCallback = (int a_stageNo) => a_lvlPushedCB(Def.GetStageNo(a_courseID, a_stageNo / Def.STAGE_NO_SUB_DIGIT, a_stageNo % Def.STAGE_NO_SUB_DIGIT));
		// Set before LoadRouteData, whose fallback loads one route animation per module page.
		mMaxModulePage = a_data.GetMap(a_courseID).ModuleMaxPageNum;
		// The route is looked up with course+1, so course 0 uses route 1.
		yield return StartCoroutine(LoadRouteData(mSeries, mGame.GetMapSize(a_data.EventSetting.EventType), a_eventID, (short)(a_courseID + 1)));
		mMapGameObject = new GameObject[mMaxModulePage];
		mMapParts = new SMMapPart[mMaxModulePage];
		for (int i = 0; i < mMaxModulePage; i++)
		{
			mMapGameObject[i] = Util.CreateGameObject("MapGO" + (i + 1), gameObject);
			SMEventLabyrinthPartB part = mMapGameObject[i].AddComponent<SMEventLabyrinthPartB>();
			part.SetGameState(mGameState, this, a_data);
			part.SetCourseID(a_courseID);
			part.Init(mSeries, i, Vector3.one, a_accessoryCB, a_roadBlockCB, a_snsCB, a_mapChangeCB, true, true);
			// Pages stack 1136 units apart and 0.1 nearer in z each, so index 2 sits at y 2272 and
			// z MAP_BASE_Z - 0.2.
			mMapGameObject[i].transform.localPosition = new Vector3(0f, 1136f * i, Def.MAP_BASE_Z - 0.1f * i);
			mMapParts[i] = part;
		}

		PlayerEventData eventData;
		mGame.mPlayer.Data.GetMapData(mSeries, a_eventID, out eventData);
		List<short> cleared;
		// No entry for this course means nothing is cleared, so only the first stage node comes
		// out unlocked.
		if (!eventData.LabyrinthData.CurrentClearedStages.TryGetValue(a_courseID, out cleared))
		{
			cleared = new List<short>();
		}
		JALTAROImage atlas = ResourceManager.LoadImage(a_data.EventSetting.MapAtlasKey).Image;
		Dictionary<int, Player.STAGE_STATUS> status = new Dictionary<int, Player.STAGE_STATUS>();
		// Holds whether the previous stage node was cleared; starting at true unlocks the first
		// node.
		bool open = true;
		for (SMMapRoute<float>.RouteNode n = NewMapSsDataEntity.MapRoute.Root; n != null; n = n.NextMain)
		{
			if (!n.mIsStage)
			{
				continue;
			}
			int stageNo = Def.GetStageNo((int)n.Value, 0);
			bool clear = cleared.Contains((short)stageNo);
			// For four stage nodes where the first two are cleared, this gives CLEAR, CLEAR,
			// UNLOCK, LOCK, and a cleared node after a locked one still shows CLEAR.
			status[(int)n.Value] = clear ? Player.STAGE_STATUS.CLEAR : (open ? Player.STAGE_STATUS.UNLOCK : Player.STAGE_STATUS.LOCK);
			open = clear;
			int mapIndex;
			// A node absent from the index map leaves mapIndex at 0, which puts its button on the
			// first page.
			NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex);
			Vector3 pos = n.Position;
			pos.z = Def.MAP_BUTTON_Z;
			EventLabyrinthButton button = Util.CreateGameObject("Stage_" + (int)n.Value, mMapGameObject[mapIndex]).AddComponent<EventLabyrinthButton>();
			button.SetCourseID(a_courseID);
			button.Init(pos, 1f, stageNo, 0, status[(int)n.Value], atlas, mMapParts[mapIndex].GetButtonAnimeKey(mSeries, mapIndex));
			button.SetGameState(mGameState);
			button.SetPushedCallback(OnStageButtonPushed);
			mStageButtonList.Add(button);
			mMapButtons.Add(stageNo.ToString(), button.gameObject);
		}
		foreach (SsMapEntity e in NewMapSsDataEntity.MapLineList.Values)
		{
			// Line keys must be integer strings equal to a stage node's route value, or int.Parse
			// or the status lookup throws.
			int order = int.Parse(e.AnimeKey);
			EventLabyrinthLine line = Util.CreateGameObject("MapLine" + e.MapOffsetCounter, mMapGameObject[e.MapAtlasIndex]).AddComponent<EventLabyrinthLine>();
			line.SetCourseID(a_courseID);
			line.Init(e.AnimeKey, atlas, e.MapAtlasIndex, e.Position.x, e.Position.y, e.Scale, e.Angle,
				mMapParts[e.MapAtlasIndex].GetLineAnimeKey(mSeries, e.MapAtlasIndex), status[order], "null", false);
			mLineList.Add(line);
			mLineDict.Add(Def.GetStageNo(order, 0), line);
		}
		// 部品は ActiveObjectInCamera で作る
		for (int i = 0; i < mMaxModulePage; i++)
		{
			NGUITools.SetActive(mMapGameObject[i], false);
		}
	}
}

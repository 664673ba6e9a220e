/*
 * Builds and drives the map screen for one course of an event. The Init coroutine loads the route
 * animations for every module page and waits for them. It then lays the pages out vertically and
 * walks the stage route and line route to create stage buttons and path lines, each under the page
 * it belongs to. Later calls read and write the player's per-course map data. UnlockNewStage,
 * OpenNextLine and UnlockNextLine fill the player's stage and line unlock lists, which later steps
 * of the game consume. The avatar callbacks persist and fetch the same course data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMEventPage : SMMapPage
{
	/// <summary>
	/// Event whose map is shown; set once in Init and used to key every player-data lookup in this
	/// class.
	/// </summary>
	protected int mEventID;

	/// <summary>
	/// Course within the event; indexes EventCourseList, the course maps and the player's
	/// CourseData.
	/// </summary>
	protected short mCourseID;

	public int EventID
	{
		get
		{
			return mEventID;
		}
	}

	public short CourseID
	{
		get
		{
			return mCourseID;
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Must be run as a coroutine, because it yields while waiting for resources. The other methods
	/// rely on NewMapSsDataEntity, mMapGameObject and mMapParts, so Init must finish before they
	/// are called.
	/// </summary>
	public IEnumerator Init(Def.SERIES a_series, int a_eventID, short a_courseID, int a_maxLevel, OnLevelPushed a_lvlPushedCB, MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadBlockCB, MapSNSIcon.OnPushed a_snsCB, SMMapPageData a_data)
	{
		mPageData = a_data;
		mSeries = a_series;
		mEventID = a_eventID;
		mCourseID = a_courseID;
		// A series mismatch is only logged; loading continues with the given data.
		if (mSeries != mPageData.Series)
		{
			JALTAROLog.W("loadmapdata is invalid map=" + mSeries + "   pagedatamap=" + mPageData.Series);
		}
		// The cast assumes a_data is event page data; eventPageData is dereferenced below without
		// a null check.
		SMEventPageData eventPageData = a_data as SMEventPageData;
		mMaxModulePage = mPageData.GetMap(a_courseID).ModuleMaxPageNum;
		mLevelPushedCallback = a_lvlPushedCB;
		List<ResSsAnimation> asyncList = new List<ResSsAnimation>();
		NewMapSsDataEntity = new SMMapSsData();
		string routeKey = eventPageData.EventCourseList[a_courseID].RouteAnimeKey;
		// Module page animations are named routeKey_1 … routeKey_N, so module page index i uses
		// suffix i+1.
		for (int i = 0; i < mMaxModulePage; i++)
		{
			string anime_key = routeKey + "_" + (i + 1);
			ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(anime_key);
			asyncList.Add(entityAnime);
		}
		// All loads are started first and then awaited one by one, yielding a frame each time. A
		// resource that is already DONE costs no frame.
		for (int k = 0; k < asyncList.Count; k++)
		{
			while (asyncList[k].LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}
		// 出荷したルート(Data/MapRoute_*.bin)があればそれを使う
		SMMapSsData shippedRoute = mGame.GetMapRouteData(a_series, a_eventID, a_courseID, mGame.GetMapSize(eventPageData.EventSetting.EventType));
		// Only when no route has been shipped is the route built from the animations just loaded.
		if (shippedRoute != null)
		{
			NewMapSsDataEntity = shippedRoute;
		}
		else
		{
			NewMapSsDataEntity.Load(mMaxModulePage, mSeries, routeKey);
		}
		// GetMapIndex returns a zero-based page index, so adding 1 turns it into a page count. If
		// level a_maxLevel sits on page index 2, mMaxPage is 3.
		mMaxPage = NewMapSsDataEntity.GetMapIndex(a_maxLevel) + 1;
		int available = Def.GetStageNo(mPageData.GetMap(a_courseID).AvailableMaxLevel);
		mMaxAvailablePage = NewMapSsDataEntity.GetMapIndex(available) + 1;
		int moduleLevel = Def.GetStageNo(mPageData.GetMap(a_courseID).ModuleMaxLevel);
		mMaxModulePageFromMaxLevel = NewMapSsDataEntity.GetMapIndex(moduleLevel) + 1;
		mMapGameObject = new GameObject[mMaxModulePage];
		mMapParts = new SMMapPart[mMaxModulePage];
		// One child GameObject with an SMEventPart is made per module page. Pages below mMaxPage
		// get true as their last Init argument.
		for (int j = 0; j < mMaxModulePage; j++)
		{
			mMapGameObject[j] = Util.CreateGameObject("MapGO" + (j + 1), base.gameObject);
			mMapParts[j] = mMapGameObject[j].AddComponent<SMEventPart>();
			mMapParts[j].SetGameState(mGameState, this, eventPageData);
			SMEventPart eventPart = mMapParts[j] as SMEventPart;
			eventPart.SetCourseID(a_courseID);
			Vector3 scale;
			// Pages with no scale entry in MapScaleList fall back to unit scale.
			if (!NewMapSsDataEntity.MapScaleList.TryGetValue(j, out scale))
			{
				scale = Vector3.one;
			}
			mMapParts[j].Init(mSeries, j, scale, a_accessoryCB, a_roadBlockCB, a_snsCB, j < mMaxPage);
			// Pages are stacked 1136 units apart on y and pushed 0.1 further back on z for each
			// page. For j = 2 this gives y = 2272 and z = MAP_BASE_Z - 0.2.
			Vector3 pos = new Vector3(0f, 0f + 1136f * (float)j, Def.MAP_BASE_Z - 0.1f * (float)j);
			mMapGameObject[j].gameObject.transform.localPosition = pos;
		}
		JALTAROLog.D("Button Load Course=" + a_courseID);
		// Walks the stage route: n follows the main chain through NextMain, and from each main
		// node p follows its side chain through NextSub.
		SMMapRoute<float>.RouteNode n = NewMapSsDataEntity.MapRoute.Root;
		SMMapRoute<float>.RouteNode p = null;
		while (n != null)
		{
			// Only nodes whose name contains "Stage" get a button; other nodes are passed over but
			// still traversed.
			if (n.Name.ToString().Contains("Stage"))
			{
				// Main-chain values are cast to int and then passed through GetStageNo, while
				// side-chain values go through GetStageNoByRouteOrder.
				int stageNo = (int)n.Value;
				stageNo = Def.GetStageNo(stageNo);
				int mapIndex;
				GameObject go;
				if (NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex))
				{
					go = mMapGameObject[mapIndex];
				}
				else
				{
					// A node without a page mapping is parented to this page object itself.
					go = base.gameObject;
				}
				Vector3 pos = n.Position;
				pos.z = Def.MAP_BUTTON_Z;
				EventStageButton button2 = CreateStageButton(stageNo, pos, go);
				mStageButtonList.Add(button2);
				mMapButtons.Add(stageNo.ToString(), button2.gameObject);
			}
			if (n.NextSub != null)
			{
				p = n.NextSub;
				while (p != null)
				{
					if (p.Name.ToString().Contains("Stage"))
					{
						int stageNo = Def.GetStageNoByRouteOrder(p.Value);
						int mapIndex;
						GameObject go;
						if (NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex))
						{
							go = mMapGameObject[mapIndex];
						}
						else
						{
							go = base.gameObject;
						}
						Vector3 pos = p.Position;
						pos.z = Def.MAP_BUTTON_Z;
						// Side-chain buttons are created with a_isSub true, which changes the name
						// they get in CreateStageButton.
						EventStageButton button = CreateStageButton(stageNo, pos, go, true);
						mStageButtonList.Add(button);
						mMapButtons.Add(stageNo.ToString(), button.gameObject);
					}
					p = p.NextSub;
				}
			}
			n = n.NextMain;
		}
		// The line route is only walked when the route data has any lines; asyncList is reused for
		// the line animation loads.
		if (NewMapSsDataEntity.MapLineList.Count > 0)
		{
			asyncList.Clear();
			n = NewMapSsDataEntity.MapLineRoute.Root;
			p = null;
			while (n != null)
			{
				if (n.Name.ToString().Contains("Line"))
				{
					int stageNo = (int)n.Value;
					stageNo = Def.GetStageNo(stageNo);
					int mapIndex;
					GameObject go;
					if (NewMapSsDataEntity.MapLineRouteMapIndex.TryGetValue(n, out mapIndex))
					{
						go = mMapGameObject[mapIndex];
					}
					else
					{
						go = base.gameObject;
					}
					// The part is taken from mMapParts at mapIndex rather than from the chosen
					// parent object.
					SMEventPart part = mMapParts[mapIndex] as SMEventPart;
					if (part != null)
					{
						string animeKey = part.GetLineAnimeKey(mSeries, mapIndex);
						// Five animation variants are loaded per line node, all with the part's
						// line key as prefix.
						asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_LOCK"));
						asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_LOCK_IDLE"));
						asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK"));
						asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK_IDLE"));
						asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_NOOPEN"));
						// Waits over the whole reused list; entries that finished earlier pass
						// without yielding.
						for (int k = 0; k < asyncList.Count; k++)
						{
							while (asyncList[k].LoadState != ResourceInstance.LOADSTATE.DONE)
							{
								yield return 0;
							}
						}
						List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex(mapIndex);
						// Picks the line entity on that page whose AnimeKey equals the node value
						// as a string.
						SsMapEntity e = list.Find((SsMapEntity x) => x.AnimeKey.CompareTo(n.Value.ToString()) == 0);
						// A line is created for every main-chain line node except one whose
						// converted stage number is 100. Its animations are still loaded above.
						if (stageNo != 100)
						{
							EventLine button2 = CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale, e.Angle, mapIndex, go, animeKey);
							mLineList.Add(button2);
							mLineDict.Add(button2.StageNo, button2);
						}
					}
					else
					{
						JALTAROLog.D("EventPart null");
					}
				}
				if (n.NextSub != null)
				{
					p = n.NextSub;
					while (p != null)
					{
						if (p.Name.ToString().Contains("Line"))
						{
							int stageNo = Def.GetStageNoByRouteOrder(p.Value);
							int mapIndex;
							GameObject go;
							if (NewMapSsDataEntity.MapLineRouteMapIndex.TryGetValue(p, out mapIndex))
							{
								go = mMapGameObject[mapIndex];
							}
							else
							{
								go = base.gameObject;
							}
							// Unlike the main-chain branch, side-chain lines look up the
							// SMEventPart on the parent object. The part is therefore null when
							// the node fell back to this page object.
							SMEventPart part = go.GetComponent<SMEventPart>();
							if (part != null)
							{
								List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex(mapIndex);
								SsMapEntity e = list.Find((SsMapEntity x) => x.AnimeKey.CompareTo(p.Value.ToString()) == 0);
								EventLine button = CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale, e.Angle, mapIndex, go, part.GetLineAnimeKey(mSeries, mapIndex));
								mLineList.Add(button);
								mLineDict.Add(button.StageNo, button);
							}
							else
							{
								JALTAROLog.D("EventPart null");
							}
						}
						p = p.NextSub;
					}
				}
				n = n.NextMain;
			}
		}
		// Every module page is left inactive once building is done.
		for (int i = 0; i < mMaxModulePage; i++)
		{
			NGUITools.SetActive(mMapGameObject[i].gameObject, false);
		}
		// The avatar is created last and given callbacks into this page for move end, saving and
		// fetching course data.
		mAvater = Util.CreateGameObject("Avatar", base.gameObject).AddComponent<MapAvater>();
		mAvater.SetCallback(OnAvaterMoveFinished, OnAvatarSave, OnGetMapData);
		mAvater.Init(this);
		yield return 0;
	}

	/// <summary>
	/// Builds one stage button. Its name, scale, stars and overlay number come from the stage
	/// number and the player's saved state for this event and course.
	/// </summary>
	public EventStageButton CreateStageButton(int a_stageno, Vector3 a_pos, GameObject a_parent, bool a_isSub = false)
	{
		SMEventPageData EventPageData = mPageData as SMEventPageData;
		JALTAROImage atlas = ResourceManager.LoadImage(EventPageData.EventSetting.MapAtlasKey).Image;
		int main;
		int sub;
		Def.SplitStageNo(a_stageno, out main, out sub);
		string name;
		if (!a_isSub)
		{
			name = "stage_" + main;
		}
		else
		{
			name = "stage_" + main + "-" + sub;
		}
		Player.STAGE_STATUS status = mGame.mPlayer.GetStageStatus(mSeries, EventID, mCourseID, a_stageno);
		// Stages that are UNLOCK or CLEAR are drawn at 0.9 scale; every other status is drawn at
		// 0.75.
		float buttonScale = 0.9f;
		if (status != Player.STAGE_STATUS.UNLOCK && status != Player.STAGE_STATUS.CLEAR)
		{
			buttonScale = 0.75f;
		}
		PlayerClearData clearData;
		// Stars stay 0 when the player has no clear data for the stage.
		byte stars = 0;
		if (mGame.mPlayer.GetStageClearData(mSeries, EventID, mCourseID, a_stageno, out clearData))
		{
			stars = (byte)clearData.GotStars;
		}
		bool hasItem = HasStageItem(main, sub, mCourseID);
		EventStageButton button = Util.CreateGameObject(name, a_parent).AddComponent<EventStageButton>();
		button.SetCourseID(mCourseID);
		string font = string.Format("MAP_{0}_STAGEBUTTON", Def.GetSeriesString(mSeries, EventID));
		// overlayButtonIndex stays -1 when the stage has no setting. Otherwise it is
		// DisplayStageNo parsed with int.Parse, which throws on a non-integer string.
		int overlayButtonIndex = -1;
		SMMapStageSetting stage = EventPageData.GetMapStage(main, sub, mCourseID);
		if (stage != null)
		{
			overlayButtonIndex = int.Parse(stage.DisplayStageNo);
		}
		button.Init(a_pos, buttonScale, a_stageno, stars, status, atlas, font, hasItem, overlayButtonIndex);
		button.SetPushedCallback(OnStageButtonPushed);
		return button;
	}

	/// <summary>
	/// Creates one path line object named MapLine&lt;counter&gt; under a_parent. The atlas comes
	/// from the current event page data fetched through GameMain, not from mPageData.
	/// </summary>
	public EventLine CreateLine(int counter, string animeName, Vector3 pos, Vector3 scale, float a_angle, int a_mapIndex, GameObject a_parent, string animeKey)
	{
		SMEventPageData EventPageData = GameMain.GetCurrentEventPageData();
		JALTAROImage atlas = ResourceManager.LoadImage(EventPageData.EventSetting.MapAtlasKey).Image;
		EventLine line = null;
		float angle = a_angle;
		GameObject obj2 = Util.CreateGameObject("MapLine" + counter, a_parent);
		line = obj2.AddComponent<EventLine>();
		line.SetCourseID(mCourseID);
		line.Init(counter, animeName, atlas, a_mapIndex, pos.x, pos.y, scale, angle, animeKey);
		return line;
	}

	/// <summary>
	/// For each stage number of this course, shows the map layer of every accessory whose series,
	/// event, course, unlock scene "MAP" and stage number all match. The series is matched against
	/// the player's current series.
	/// </summary>
	public override void DisplayAllAccessory()
	{
		SMEventPageData page = mPageData as SMEventPageData;
		int maxStageNo = page.GetMap(mCourseID).AvailableMaxLevel;
		int maxStageNoInt = Def.GetStageNo(maxStageNo);
		List<int> mapStageIndex = page.GetMapStageNo(mCourseID);
		Player player = mGame.mPlayer;
		for (int i = 0; i < mapStageIndex.Count; i++)
		{
			int stageNo = mapStageIndex[i];
			foreach (AccessoryData accessoryData in mGame.mAccessoryData)
			{
				if (accessoryData.Series == mGame.mPlayer.Data.CurrentSeries && accessoryData.EventID == EventID && accessoryData.CourseID == CourseID && accessoryData.AccessoryUnlockScene.CompareTo("MAP") == 0)
				{
					int stageTotalNo = Def.GetStageNo(accessoryData.MainStage, accessoryData.SubStage);
					if (stageNo == stageTotalNo)
					{
						NewMapSsDataEntity.UpdateDisplayMapAccessoryDataByLayer(accessoryData.AnimeLayerName, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Works out which stages and lines become unlocked after play. It records them in the player's
	/// StageUnlockList, AvatarMoveList, LineOpenList and LineUnlockList, sets UNLOCK status on the
	/// unlocked stages and stores the course data. It returns the route y position of a_playable,
	/// or 0 if that stage has no route node.
	/// </summary>
	public override float UnlockNewStage(int a_playable, int a_notice, int a_cleared)
	{
		Player player = mGame.mPlayer;
		float moveY = 0f;
		int mainStageNo2;
		int subStageNo;
		int mainStageNo;
		int unlockStageNo2 = -1;
		int openStageNo = -1;
		PlayerEventData playerEventData;
		player.Data.GetMapData(mSeries, EventID, out playerEventData);
		PlayerMapData mapData = playerEventData.CourseData[CourseID];
		bool bUnlockAccessory = false;
		// When a stage was just cleared, its main and sub numbers come from a_cleared. The stored
		// accessory layer is only set when the linked accessory is already unlocked.
		if (a_cleared > 0)
		{
			Def.SplitStageNo(a_cleared, out unlockStageNo2, out openStageNo);
			JALTAROLog.I("Notice Stage main:" + unlockStageNo2 + "  sub:" + openStageNo);
			AccessoryData ad = mGame.GetAccessoryDataOnMap(EventID, CourseID, unlockStageNo2, openStageNo);
			if (ad != null && ad.RelationID != 0 && player.IsAccessoryUnlock(ad.RelationID))
			{
				mOpenAccessoryLayer = ad.AnimeLayerName;
			}
			// For a cleared side stage with more side route after it, the next Stage node on that
			// side chain is unlocked if it is LOCK. Setting bUnlockAccessory then skips the
			// main-route pass below.
			if (openStageNo > 0)
			{
				SMMapRoute<float>.RouteNode n2 = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder(unlockStageNo2, openStageNo, openStageNo != 0));
				if (n2 != null && n2.IsSub && n2.NextSub != null)
				{
					JALTAROLog.I("CurrentNode is Sub Route");
					SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", n2.NextSub, false, true);
					if (next != null)
					{
						mainStageNo2 = Def.GetStageNoByRouteOrder(next.Value);
						Player.STAGE_STATUS subStatus = player.GetStageStatus(mSeries, EventID, CourseID, mainStageNo2);
						if (subStatus == Player.STAGE_STATUS.LOCK)
						{
							player.StageUnlockList.Add(mainStageNo2);
							bUnlockAccessory = true;
						}
					}
				}
			}
		}
		List<int> tmpList = new List<int>();
		// The main-route pass runs only when the playable stage is at or past the notice stage.
		if (a_playable >= a_notice && !bUnlockAccessory)
		{
			JALTAROLog.I("CurrentNode is Main Route");
			Def.SplitStageNo(a_notice, out mainStageNo, out subStageNo);
			int tmpLevel = a_notice;
			// When playable equals notice, the scan starts earlier. A LOCK notice stage starts
			// from the previous main stage, unless it is main stage 1; an UNLOCK one starts from
			// 100.
			if (a_playable == a_notice)
			{
				Player.STAGE_STATUS status = player.GetStageStatus(mSeries, EventID, CourseID, tmpLevel);
				if (status == Player.STAGE_STATUS.LOCK)
				{
					if (mainStageNo > 1)
					{
						tmpLevel = Def.GetStageNo(mainStageNo - 1);
					}
				}
				else if (status == Player.STAGE_STATUS.UNLOCK)
				{
					tmpLevel = 100;
				}
			}
			List<SMMapRoute<float>.RouteNode> unlockList = NewMapSsDataEntity.GetStages(tmpLevel, a_playable, false);
			using (List<SMMapRoute<float>.RouteNode>.Enumerator enumerator = unlockList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SMMapRoute<float>.RouteNode currentNodeLine = enumerator.Current;
					if (currentNodeLine == null)
					{
						continue;
					}
					JALTAROLog.D("CurrentNode=" + currentNodeLine.Name);
					int value = Def.GetStageNoByRouteOrder(currentNodeLine.Value);
					Def.SplitStageNo(value, out mainStageNo, out subStageNo);
					PlayerClearData data2;
					// Only stages the player has clear data for take part. Each is kept in tmpList
					// so its lines can be processed later.
					if (!player.GetStageClearData(mSeries, EventID, CourseID, value, out data2))
					{
						continue;
					}
					tmpList.Add(value);
					if (currentNodeLine.NextMain != null)
					{
						JALTAROLog.D("CurrentNode has next Main Route");
						// The next Stage node along the main chain is queued for unlocking if
						// LOCK, or for an avatar move if already UNLOCK or CLEAR. Either way it
						// becomes the open-notice level.
						SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", currentNodeLine.NextMain, true, false);
						if (next != null)
						{
							mainStageNo2 = Def.GetStageNoByRouteOrder(next.Value);
							Player.STAGE_STATUS tmpStatus = player.GetStageStatus(mSeries, EventID, CourseID, mainStageNo2);
							if (tmpStatus == Player.STAGE_STATUS.LOCK)
							{
								if (!player.StageUnlockList.Contains(mainStageNo2))
								{
									player.StageUnlockList.Add(mainStageNo2);
								}
								player.SetOpenNoticeLevel(mSeries, EventID, CourseID, mainStageNo2);
							}
							else if (tmpStatus == Player.STAGE_STATUS.UNLOCK || tmpStatus == Player.STAGE_STATUS.CLEAR)
							{
								if (!player.AvatarMoveList.Contains(mainStageNo2))
								{
									player.AvatarMoveList.Add(mainStageNo2);
								}
								player.SetOpenNoticeLevel(mSeries, EventID, CourseID, mainStageNo2);
							}
						}
					}
					if (currentNodeLine.NextSub != null)
					{
						JALTAROLog.D("CurrentNode has Sub Route");
						// A branching side route also has its first Stage node queued for
						// unlocking when LOCK, without touching the notice level.
						SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", currentNodeLine.NextSub, false, true);
						if (next != null)
						{
							mainStageNo2 = Def.GetStageNoByRouteOrder(next.Value);
							JALTAROLog.D("CurrentNode has Sub Stage:" + next.Name);
							Player.STAGE_STATUS subStatus = player.GetStageStatus(mSeries, EventID, CourseID, mainStageNo2);
							if (subStatus == Player.STAGE_STATUS.LOCK && !player.StageUnlockList.Contains(mainStageNo2))
							{
								player.StageUnlockList.Add(mainStageNo2);
							}
						}
					}
				}
			}
		}
		// Avatar move targets lower than any stage being unlocked are dropped. StageUnlockList
		// {300} with AvatarMoveList {200, 300} leaves {300}.
		foreach (int stage in player.StageUnlockList)
		{
			player.AvatarMoveList.RemoveAll((int x) => x < stage);
		}
		// The line lists are rebuilt from scratch. This uses only the cleared stage when there is
		// one, otherwise every cleared stage found on the main route.
		player.LineOpenList.Clear();
		player.LineUnlockList.Clear();
		if (a_cleared > 0)
		{
			OpenNextLine(a_cleared);
			UnlockNextLine(a_cleared);
		}
		else
		{
			for (int j = 0; j < tmpList.Count; j++)
			{
				OpenNextLine(tmpList[j]);
				UnlockNextLine(tmpList[j]);
			}
		}
		List<int> removeStageList = new List<int>();
		List<int> removeLineList = new List<int>();
		player.LineUnlockList.Sort();
		// Stages behind a road block whose unlock accessory the player lacks are taken back out of
		// StageUnlockList, together with the road block's own line. Removal happens after the loop
		// so the list is not changed while indexed.
		for (int i = 0; i < player.StageUnlockList.Count; i++)
		{
			int stageNo = player.StageUnlockList[i];
			Def.SplitStageNo(stageNo, out mainStageNo, out subStageNo);
			SMRoadBlockSetting rbs = mPageData.GetRoadBlock(mainStageNo, subStageNo, CourseID);
			if (rbs != null)
			{
				SMEventRoadBlockSetting errbs = rbs as SMEventRoadBlockSetting;
				if (!player.IsAccessoryUnlock(errbs.UnlockAccessoryID()))
				{
					removeStageList.Add(stageNo);
					int lineStageNo = Def.GetStageNo(errbs.mStageNo, errbs.mSubNo);
					removeLineList.Add(lineStageNo);
				}
			}
		}
		foreach (int removeStage in removeStageList)
		{
			player.StageUnlockList.Remove(removeStage);
		}
		foreach (int removeLine in removeLineList)
		{
			player.LineOpenList.Remove(removeLine);
			player.LineUnlockList.Remove(removeLine);
		}
		// With nothing unlocked, the notice level falls back to a_notice.
		if (player.StageUnlockList.Count == 0)
		{
			player.SetOpenNoticeLevel(mSeries, EventID, CourseID, a_notice);
		}
		foreach (int stageNo2 in player.StageUnlockList)
		{
			player.SetStageStatus(player.Data.CurrentSeries, player.Data.CurrentEventID, CourseID, stageNo2, Player.STAGE_STATUS.UNLOCK);
		}
		player.LineOpenList.Clear();
		if (mapData != null)
		{
			playerEventData.CourseData[CourseID] = mapData;
			player.Data.SetMapData(EventID, playerEventData);
		}
		Def.SplitStageNo(a_playable, out mainStageNo, out subStageNo);
		SMMapRoute<float>.RouteNode node = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder(mainStageNo, subStageNo, subStageNo != 0));
		if (node != null)
		{
			moveY = node.RoutePosition.y;
		}
		return moveY;
	}

	/// <summary>
	/// Adds to StageOpenList every stage in the route range that is LOCK or has no saved status
	/// yet.
	/// </summary>
	public override void OpenNewStageUntilNextChapter(int a_current, int a_nextChapter)
	{
		List<SMMapRoute<float>.RouteNode> unlockList = NewMapSsDataEntity.GetStages(a_current, a_nextChapter, true);
		Player player = mGame.mPlayer;
		PlayerEventData playerEventData;
		mGame.mPlayer.Data.GetMapData(Series, EventID, out playerEventData);
		PlayerMapData mapData = playerEventData.CourseData[CourseID];
		for (int i = 0; i < unlockList.Count; i++)
		{
			SMMapRoute<float>.RouteNode node = unlockList[i];
			int stageNo = Def.GetStageNoByRouteOrder(node.Value);
			Player.STAGE_STATUS value;
			if (mapData.StageStatus.TryGetValue(stageNo, out value))
			{
				if (value == Player.STAGE_STATUS.LOCK)
				{
					player.StageOpenList.Add(stageNo);
				}
			}
			else
			{
				player.StageOpenList.Add(stageNo);
			}
		}
	}

	/// <summary>
	/// Same selection as OpenNewStageUntilNextChapter, but the stage numbers are returned and
	/// player state is left unchanged.
	/// </summary>
	public List<int> GetStagesUntilNextChapter(int a_current, int a_nextChapter)
	{
		List<int> stagelist = new List<int>();
		List<SMMapRoute<float>.RouteNode> unlockList = NewMapSsDataEntity.GetStages(a_current, a_nextChapter, true);
		Player player = mGame.mPlayer;
		PlayerEventData playerEventData;
		mGame.mPlayer.Data.GetMapData(Series, EventID, out playerEventData);
		PlayerMapData mapData = playerEventData.CourseData[CourseID];
		for (int i = 0; i < unlockList.Count; i++)
		{
			SMMapRoute<float>.RouteNode node = unlockList[i];
			int stageNo = Def.GetStageNoByRouteOrder(node.Value);
			Player.STAGE_STATUS value;
			if (mapData.StageStatus.TryGetValue(stageNo, out value))
			{
				if (value == Player.STAGE_STATUS.LOCK)
				{
					stagelist.Add(stageNo);
				}
			}
			else
			{
				stagelist.Add(stageNo);
			}
		}
		return stagelist;
	}

	/// <summary>
	/// Queues in LineOpenList the lines two steps ahead of the cleared stage's line, but only those
	/// still LOCK. A side line looks two steps along its side chain. A main line looks two steps
	/// along the main chain, at the side branch of the next main node, and two steps along its own
	/// side branch.
	/// </summary>
	public override void OpenNextLine(int a_cleared)
	{
		if (a_cleared < 0)
		{
			return;
		}
		Player player = mGame.mPlayer;
		int mainStageNo;
		int subStageNo;
		// Numbers above MaxStageNo are split as event stage numbers, and the event ID part is
		// ignored. Only the sub number is used, to tell GetLine whether to look on a side route.
		if (a_cleared > Def.MaxStageNo)
		{
			short eventID;
			Def.SplitEventStageNo(a_cleared, out eventID, out mainStageNo, out subStageNo);
		}
		else
		{
			Def.SplitStageNo(a_cleared, out mainStageNo, out subStageNo);
		}
		SMMapRoute<float>.RouteNode node = NewMapSsDataEntity.GetLine(a_cleared, subStageNo != 0);
		SMMapRoute<float>.RouteNode next = null;
		if (node != null)
		{
			if (node.IsSub)
			{
				if (node.NextSub != null)
				{
					next = node.NextSub;
					if (next.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next3 = next.NextSub;
						int value2 = Def.GetStageNoByRouteOrder(next3.Value);
						Player.STAGE_STATUS oldStatus2 = player.GetLineStatus(mEventID, mCourseID, value2);
						if (oldStatus2 == Player.STAGE_STATUS.LOCK)
						{
							mGame.mPlayer.LineOpenList.Add(value2);
						}
					}
				}
			}
			else
			{
				if (node.NextMain != null)
				{
					next = node.NextMain;
					if (next.NextMain != null)
					{
						SMMapRoute<float>.RouteNode next2 = next.NextMain;
						int value = Def.GetStageNoByRouteOrder(next2.Value);
						Player.STAGE_STATUS oldStatus = player.GetLineStatus(mEventID, mCourseID, value);
						if (oldStatus == Player.STAGE_STATUS.LOCK)
						{
							mGame.mPlayer.LineOpenList.Add(Def.GetStageNoByRouteOrder(next2.Value));
						}
					}
					if (next.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next4 = next.NextSub;
						int value3 = Def.GetStageNoByRouteOrder(next4.Value);
						Player.STAGE_STATUS oldStatus3 = player.GetLineStatus(mEventID, mCourseID, value3);
						if (oldStatus3 == Player.STAGE_STATUS.LOCK)
						{
							mGame.mPlayer.LineOpenList.Add(Def.GetStageNoByRouteOrder(next4.Value));
						}
					}
				}
				if (node.NextSub != null)
				{
					next = node.NextSub;
					if (next.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next5 = next.NextSub;
						int value4 = Def.GetStageNoByRouteOrder(next5.Value);
						Player.STAGE_STATUS oldStatus4 = player.GetLineStatus(mEventID, mCourseID, value4);
						if (oldStatus4 == Player.STAGE_STATUS.LOCK)
						{
							mGame.mPlayer.LineOpenList.Add(Def.GetStageNoByRouteOrder(next5.Value));
						}
					}
				}
			}
		}
		else
		{
			JALTAROLog.W("OPEN Not Found line=" + a_cleared);
		}
	}

	/// <summary>
	/// Queues in LineUnlockList the lines directly after the cleared stage's line that are still
	/// LOCK. This is the next side node for a side line, or the next main and next side node for a
	/// main line.
	/// </summary>
	public override void UnlockNextLine(int a_cleared)
	{
		if (a_cleared < 0)
		{
			return;
		}
		Player player = mGame.mPlayer;
		int mainStageNo;
		int subStageNo;
		if (a_cleared > Def.MaxStageNo)
		{
			short eventID;
			Def.SplitEventStageNo(a_cleared, out eventID, out mainStageNo, out subStageNo);
		}
		else
		{
			Def.SplitStageNo(a_cleared, out mainStageNo, out subStageNo);
		}
		SMMapRoute<float>.RouteNode node = NewMapSsDataEntity.GetLine(a_cleared, subStageNo != 0);
		SMMapRoute<float>.RouteNode next = null;
		if (node != null)
		{
			if (node.IsSub)
			{
				if (node.NextSub != null)
				{
					next = node.NextSub;
					int value3 = Def.GetStageNoByRouteOrder(next.Value);
					Player.STAGE_STATUS oldStatus3 = player.GetLineStatus(mEventID, mCourseID, value3);
					if (oldStatus3 == Player.STAGE_STATUS.LOCK)
					{
						mGame.mPlayer.LineUnlockList.Add(Def.GetStageNoByRouteOrder(next.Value));
					}
				}
			}
			else
			{
				if (node.NextMain != null)
				{
					next = node.NextMain;
					int value = Def.GetStageNoByRouteOrder(next.Value);
					Player.STAGE_STATUS oldStatus = player.GetLineStatus(mEventID, mCourseID, value);
					if (oldStatus == Player.STAGE_STATUS.LOCK)
					{
						mGame.mPlayer.LineUnlockList.Add(Def.GetStageNoByRouteOrder(next.Value));
					}
				}
				if (node.NextSub != null)
				{
					next = node.NextSub;
					int value2 = Def.GetStageNoByRouteOrder(next.Value);
					Player.STAGE_STATUS oldStatus2 = player.GetLineStatus(mEventID, mCourseID, value2);
					if (oldStatus2 == Player.STAGE_STATUS.LOCK)
					{
						mGame.mPlayer.LineUnlockList.Add(Def.GetStageNoByRouteOrder(next.Value));
					}
				}
			}
		}
		else
		{
			JALTAROLog.W("UNLOCK Not Found line=" + a_cleared);
		}
	}

	/// <summary>
	/// Returns the first road block for a_stage found by searching the parts in page order, or null
	/// if no part has one.
	/// </summary>
	public EventRoadBlock GetEventRoadBlock(int a_stage)
	{
		EventRoadBlock object_road = null;
		for (int i = 0; i < mMapParts.Length; i++)
		{
			SMEventPart p = mMapParts[i] as SMEventPart;
			object_road = p.GetEventRoadBlock(a_stage);
			if (object_road != null)
			{
				break;
			}
		}
		return object_road;
	}

	/// <summary>
	/// Only records the road block and switches state; the unlock itself happens in
	/// RoadBlockUnlockProcess.
	/// </summary>
	public void StartEventRoadBlockUnlockEffect(int a_roadStage)
	{
		mUnlockRBNo = a_roadStage;
		mState.Change(STATE.ROADBLOCK_UNLOCK);
	}

	protected override void RoadBlockUnlockProcess()
	{
		// When the state has just changed, the road block is unlocked once, the timer is reset and
		// the sound is played.
		if (mState.IsChanged())
		{
			UnlockRoadBlock(mUnlockRBNo);
			mStateTime = 0f;
			mUnlockRBNo = 0;
			mGame.PlaySe("SE_RANKUP2");
		}
		// The timer advances 120 per second and the state returns to MAIN once it passes 180,
		// about 1.5 seconds later.
		mStateTime += Time.deltaTime * 120f;
		if (mStateTime > 180f)
		{
			mStateTime = 180f;
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Stores the avatar's node name, stage and position in this course's map data and saves the
	/// game at once. Player event data must already exist for this event.
	/// </summary>
	public override void OnAvatarSave(string a_nodeName, int a_stageno, float a_pos)
	{
		PlayerMapData playerMapData;
		PlayerEventData playerEventData;
		Player player = mGame.mPlayer;
		player.Data.GetMapData(mSeries, EventID, out playerEventData);
		playerMapData = playerEventData.CourseData[mCourseID];
		playerMapData.AvatarNodeName = a_nodeName;
		playerMapData.AvatarStagePosition = a_stageno;
		playerMapData.AvatarPosition = a_pos;
		playerEventData.CourseData[CourseID] = playerMapData;
		mGame.mPlayer.Data.SetMapData(EventID, playerEventData);
		mGame.Save();
	}

	/// <summary>
	/// Returns null when the player has no data for this event; otherwise returns this course's
	/// entry.
	/// </summary>
	public override PlayerMapData OnGetMapData()
	{
		PlayerMapData playerMapData;
		PlayerEventData playerEventData;
		Player player = mGame.mPlayer;
		player.Data.GetMapData(mSeries, EventID, out playerEventData);
		if (playerEventData == null)
		{
			return null;
		}
		playerMapData = playerEventData.CourseData[mCourseID];
		return playerMapData;
	}
}

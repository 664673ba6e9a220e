/*
 * Builds and drives the map page for one event course. The Init coroutine loads the route data,
 * creates a child object with an SMEventStarPart for each module page, walks the stage and line
 * routes to place EventStageButton and EventLine objects, hides the pages and then creates the
 * avatar. The unlock methods read the player's per-course map data through mEventID and mCourseID,
 * which Init sets and which every later lookup uses. From that data they queue stage numbers in
 * the player's StageUnlockList, AvatarMoveList, StageOpenList, LineOpenList or LineUnlockList,
 * then write the course data back with SetMapData. Road block and new-area effects are started by
 * switching mState and then run frame by frame in the state handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMEventStarPage : SMMapPage
{
	/// <summary>
	/// Event key passed to every player data lookup on this page; set only by Init.
	/// </summary>
	protected int mEventID;
	/// <summary>
	/// Index into PlayerEventData.CourseData and the course argument for stage, line, road block
	/// and accessory queries; set only by Init.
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
	/// Coroutine that must run to completion before the page is used, because the button, line,
	/// road block and avatar lookups all read objects it creates. The steps run in a fixed order:
	/// route data first, then page objects, stage buttons, lines, page hiding and finally the
	/// avatar.
	/// </summary>
	public IEnumerator Init(Def.SERIES a_series, int a_eventID, short a_courseID, int a_maxLevel, OnLevelPushed a_lvlPushedCB, MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadBlockCB, MapSNSIcon.OnPushed a_snsCB, ChangeMapButton.OnPushed a_mapChangeCB, SMMapPageData a_data)
	{
		mPageData = a_data;
		mSeries = a_series;
		mEventID = a_eventID;
		mCourseID = a_courseID;
		// The page data is expected to be SMEventPageData, because its EventSetting is read for
		// the map size, the background name and, later, the atlas key.
		SMEventPageData eventPageData = a_data as SMEventPageData;
		mMaxModulePage = mPageData.GetMap(a_courseID).ModuleMaxPageNum;
		mLevelPushedCallback = a_lvlPushedCB;
		List<ResSsAnimation> resAnimes = new List<ResSsAnimation>();

		// 経由地ルート登録
		yield return StartCoroutine(LoadRouteData(a_series, mGame.GetMapSize(eventPageData.EventSetting.EventType), a_eventID, a_courseID));

		// Converts a level into a page count. If GetMapIndex returns 2 for a_maxLevel, mMaxPage
		// becomes 3. The two counts below are derived the same way.
		mMaxPage = NewMapSsDataEntity.GetMapIndex(a_maxLevel) + 1;

		int available = Def.GetStageNo(mPageData.GetMap(a_courseID).AvailableMaxLevel);
		mMaxAvailablePage = NewMapSsDataEntity.GetMapIndex(available) + 1;

		int moduleLevel = Def.GetStageNo(mPageData.GetMap(a_courseID).ModuleMaxLevel);
		mMaxModulePageFromMaxLevel = NewMapSsDataEntity.GetMapIndex(moduleLevel) + 1;
		// useBg stays true only when MapBackName is exactly the string "null". Any other name
		// turns it off for every part.
		bool useBg = true;
		if (eventPageData.EventSetting.MapBackName.CompareTo("null") != 0)
		{
			useBg = false;
		}
		// One GameObject and one SMEventStarPart per module page, indexed by map index. The route
		// passes below use these arrays to pick each object's parent.
		mMapGameObject = new GameObject[mMaxModulePage];
		mMapParts = new SMMapPart[mMaxModulePage];
		for (int i = 0; i < mMaxModulePage; i++)
		{
			mMapGameObject[i] = Util.CreateGameObject("MapGO" + (i + 1), base.gameObject);
			mMapParts[i] = mMapGameObject[i].AddComponent<SMEventStarPart>();
			mMapParts[i].SetGameState(mGameState, this, eventPageData);
			SMEventStarPart eventPart = mMapParts[i] as SMEventStarPart;
			eventPart.SetCourseID(a_courseID);
			Vector3 scale;
			// A page with no entry in MapScaleList is drawn at unit scale.
			if (!NewMapSsDataEntity.MapScaleList.TryGetValue(i, out scale))
			{
				scale = Vector3.one;
			}
			mMapParts[i].Init(
				a_series,
				i,
				scale,
				a_accessoryCB,
				a_roadBlockCB,
				a_snsCB,
				a_mapChangeCB,
				true,
				useBg);
			// Pages are stacked 1136 units apart in y, and each page is 0.1 lower in z than the
			// one before. Page 2 sits at (0, 2272, MAP_BASE_Z - 0.2).
			Vector3 pos = new Vector3(0, 0 + 1136f * i, Def.MAP_BASE_Z - 0.1f * i);
			mMapGameObject[i].gameObject.transform.localPosition = pos;
		}

		resAnimes.Clear();
		
		{
			// Walks the main route through NextMain. At each main node it also walks that node's
			// NextSub chain, so sub-stage buttons are created right after the main stage they
			// branch from.
			SMMapRoute<float>.RouteNode n = NewMapSsDataEntity.MapRoute.Root;
			SMMapRoute<float>.RouteNode p = null;
			bool isFirst = true;
			while (n != null)
			{
				if (n.mIsStage)
				{
					int stageNo = (int)n.Value;
					// Main-route node values are turned into stage numbers with GetStageNo(value,
					// 0). Sub nodes below use GetStageNoByRouteOrder instead.
					stageNo = Def.GetStageNo(stageNo, 0);
					int mapIndex;
					GameObject go;
					// A stage node that MapRouteMapIndex knows is parented to its page object.
					// Otherwise it is parented to this page's root.
					if (NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex))
					{
						go = mMapGameObject[mapIndex];
					}
					else
					{
						go = base.gameObject;
					}

					SMMapPart part = mMapParts[mapIndex];
					// Button animations are loaded once, from the first stage node's part. The
					// base, _CURRENT and _CLEAR variants are all polled one frame at a time until
					// each is DONE, so no button is created before its animations exist.
					if (isFirst)
					{
						// Prepare stage button images.
						isFirst = false;
						string animeKey = part.GetButtonAnimeKey(mSeries, mapIndex);
						resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));
						resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_CURRENT", true));
						resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_CLEAR", true));
						for (int i = 0; i < resAnimes.Count; i++)
						{
							while (resAnimes[i].LoadState != ResourceInstance.LOADSTATE.DONE)
							{
								yield return 0;
							}
						}
					}
					Vector3 pos = n.Position;
					// Route nodes provide x and y only. z is forced to MAP_BUTTON_Z so buttons
					// draw at one depth on every page.
					pos.z = Def.MAP_BUTTON_Z;
					EventStageButton button = CreateStageButton(stageNo, pos, go);
					mStageButtonList.Add(button);
					mMapButtons.Add(stageNo.ToString(), button.gameObject);
				}
				if (n.NextSub != null)
				{
					p = n.NextSub;
					while (p != null)
					{
						if (p.mIsStage)
						{
							// The page lookup uses the main node n, not p, so each sub-stage
							// button is placed on the same page object as the main stage it
							// branches from.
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
							// a_isSub true makes the button's object name include the sub number.
							EventStageButton button = CreateStageButton(stageNo, pos, go, true);

							mStageButtonList.Add(button);
							mMapButtons.Add(stageNo.ToString(), button.gameObject);
						}
						p = p.NextSub;
					}
				}
				n = n.NextMain;
			}
		}

		// Lines are built only when the map defines any. The walk repeats the stage pass over
		// MapLineRoute, but keeps only nodes whose name contains "Line".
		if (NewMapSsDataEntity.MapLineList.Count > 0)
		{
			resAnimes.Clear();
			{
				SMMapRoute<float>.RouteNode n = NewMapSsDataEntity.MapLineRoute.Root;
				SMMapRoute<float>.RouteNode p = null;
				bool isFirst = true;
				
				while (n != null)
				{
					if (n.Name.ToString().Contains("Line"))
					{
						int stageNo = (int)n.Value;
						stageNo = Def.GetStageNo(stageNo, 0);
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

						SMMapPart part = mMapParts[mapIndex];
						if (part != null)
						{
							string animeKey = part.GetLineAnimeKey(mSeries, mapIndex);
							// Five line animation variants are loaded once, from the first line
							// node that has a part, and waited on before any line is created.
							if (isFirst)
							{
								isFirst = false;
								resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_LOCK", true));
								resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_LOCK_IDLE", true));
								resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK", true));
								resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK_IDLE", true));
								resAnimes.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_NOOPEN", true));
								for (int i = 0; i < resAnimes.Count; i++)
								{
									while (resAnimes[i].LoadState != ResourceInstance.LOADSTATE.DONE)
									{
										yield return 0;
									}
								}
								resAnimes.Clear();
							}
							List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex(mapIndex);
							// The map entity whose AnimeKey equals the node's value string
							// supplies the line's counter, position, scale and angle.
							SsMapEntity e = list.Find(x =>
							{
								return x.AnimeKey.CompareTo(n.Value.ToString()) == 0;
							});
							// A main line whose converted stage number is 100 gets no line object.
							if (stageNo != 100)
							{
								EventLine button = CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale, e.Angle, mapIndex, go, animeKey);
								mLineList.Add(button);
								// mLineDict is keyed by the line's own StageNo, not by the route
								// node.
								mLineDict.Add(button.StageNo, button);	
							}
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
								// Unlike the stage pass, sub lines look up the page index of their
								// own node p.
								if (NewMapSsDataEntity.MapLineRouteMapIndex.TryGetValue(p, out mapIndex))
								{
									go = mMapGameObject[mapIndex];
								}
								else
								{
									go = base.gameObject;
								}
								// The part comes from the chosen parent object. When that object
								// has no SMEventStarPart, no line is created for the node.
								SMEventStarPart part = go.GetComponent<SMEventStarPart>();
								if (part != null)
								{
									List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex(mapIndex);
									SsMapEntity e = list.Find(x =>
									{
										return x.AnimeKey.CompareTo(p.Value.ToString()) == 0;
									});

									// Sub lines take their anime key from their own part and rely
									// on the preload done for the first main line.
									EventLine button = CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale, e.Angle, mapIndex, go, part.GetLineAnimeKey(mSeries, mapIndex));
									mLineList.Add(button);
									mLineDict.Add(button.StageNo, button);
								}
							}
							p = p.NextSub;
						}
					}

					n = n.NextMain;
				}
			}	
		}

		for (int i = 0; i < mMaxModulePage; i++)
		{
			// Every page object is left inactive after construction.
			NGUITools.SetActive(mMapGameObject[i].gameObject, false);
		}

		// アバター
		mAvater = Util.CreateGameObject("Avatar", base.gameObject).AddComponent<MapAvater>();
		// The callbacks are set before mAvater.Init, so the avatar can read and save map data
		// through OnGetMapData and OnAvatarSave while it initializes.
		mAvater.SetCallback(new MapAvater.OnMoveFinished(OnAvaterMoveFinished), new MapAvater.OnAvatarSave(OnAvatarSave), new MapAvater.OnGetMapData(OnGetMapData));
		mAvater.Init(this);
		yield return 0;
	}

	/// <summary>
	/// Creates and initializes one stage button from the player's status, clear stars and
	/// stage-item state for this event and course, and routes presses to OnStageButtonPushed.
	/// </summary>
	public EventStageButton CreateStageButton(int a_stageno, Vector3 a_pos, GameObject a_parent, bool a_isSub = false)
	{
		SMEventPageData eventPageData = mPageData as SMEventPageData;

		JALTAROImage atlas = ResourceManager.LoadImage(eventPageData.EventSetting.MapAtlasKey).Image;
		int main;
		int sub;
		Def.SplitStageNo(a_stageno, out main, out sub);

		string animeKey;
		if (!a_isSub)
		{
			// Object names follow the stage number. Main stage 3 becomes "stage_3", and sub stage
			// 3-2 becomes "stage_3-2".
			animeKey = "stage_" + main;
		}
		else
		{
			animeKey = "stage_" + main + "-" + sub;
		}

		Player.STAGE_STATUS status = mGame.mPlayer.GetStageStatus(mSeries, EventID, mCourseID, a_stageno);
		PlayerClearData clearData;
		// Stays 0 when the player has no clear data for the stage.
		byte star = 0;
		if (mGame.mPlayer.GetStageClearData(mSeries, EventID, mCourseID, a_stageno, out clearData))
		{
			star = (byte)clearData.GotStars;
		}

		bool isGotStageItem = HasStageItem(main, sub, mCourseID);

		EventStageButton button = Util.CreateGameObject(animeKey, a_parent).AddComponent<EventStageButton>();
		button.SetCourseID(mCourseID);
		string imageKey = string.Format("MAP_{0}_STAGEBUTTON", Def.GetSeriesString(mSeries, EventID));

		// Remains -1 when the course has no setting for the stage. int.Parse throws if
		// DisplayStageNo is not an integer.
		int makeDisplayNo = -1;
		SMMapStageSetting stageSetting = eventPageData.GetMapStage(main, sub, (int)mCourseID);
		if (stageSetting != null)
		{
			makeDisplayNo = int.Parse(stageSetting.DisplayStageNo);
		}

		float scale = button.DEFAULT_SCALE;
		// Only UNLOCK and CLEAR buttons keep DEFAULT_SCALE. Every other status is drawn at 0.75.
		if (status != Player.STAGE_STATUS.UNLOCK && status != Player.STAGE_STATUS.CLEAR)
		{
			scale = 0.75f;
		}

		button.SetUseCurrentAnime(true);
		button.Init(a_pos, scale, a_stageno, star, status, atlas, imageKey, isGotStageItem, makeDisplayNo);
		button.SetGameState(mGameState);
		button.SetPushedCallback(OnStageButtonPushed);

		if (GameMain.USE_DEBUG_DIALOG)
		{
			SMMapStageSetting stageSetting2 = mPageData.GetMapStage(main, sub, mCourseID);
			button.SetDebugInfo(stageSetting2);
		}

		return button;
	}
	
	/// <summary>
	/// Reads the atlas from GameMain.GetCurrentEventPageData rather than mPageData and names the
	/// object "MapLine" plus the counter, so two lines with the same counter under one parent share
	/// a name.
	/// </summary>
	public EventLine CreateLine(int counter,string animeName,Vector3 pos,Vector3 scale,float a_angle,int a_mapIndex, GameObject a_parent, string animeKey)
    {
		SMEventPageData main = GameMain.GetCurrentEventPageData();
		JALTAROImage image = ResourceManager.LoadImage(main.EventSetting.MapAtlasKey).Image;
		EventLine line;
		float angle = a_angle;
		line = Util.CreateGameObject("MapLine" + counter, a_parent).AddComponent<EventLine>();
		line.SetCourseID(mCourseID);
		line.Init(counter, animeName, image, a_mapIndex, pos.x, pos.y, scale, angle, animeKey);
		return line;
	}

	/// <summary>
	/// マップ上のアクセサリをすべて表示する.
	/// </summary>
	public override void DisplayAllAccessory()
	{
		// For each stage number of the course, this checks every accessory that matches the
		// player's current series, this event and course, and the unlock scene "MAP". An accessory
		// whose main/sub unlock stage equals that stage has its layer marked as displayed.
		SMEventPageData pageData = mPageData as SMEventPageData;
		int maxlevel = pageData.GetMap(mCourseID).AvailableMaxLevel;
		int maxStage = Def.GetStageNo(maxlevel);
		List<int> stages = pageData.GetMapStageNo(mCourseID);
		Player player = mGame.mPlayer;
		for (int j = 0; j < stages.Count; ++j)
		{
			int stage = stages[j];
			foreach (AccessoryData accessory in mGame.mMapAccessoryData)
			{
				if (accessory.Series == mGame.mPlayer.Data.CurrentSeries &&
					accessory.EventID == EventID &&
					accessory.CourseID == CourseID &&
					accessory.AccessoryUnlockScene.CompareTo("MAP") == 0)
				{
					int unlockStageNo = Def.GetStageNo(accessory.MainStage, accessory.SubStage);
					if (stage == unlockStageNo)
					{
						NewMapSsDataEntity.UpdateDisplayMapAccessoryDataByLayer(accessory.AnimeLayerName, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans route stages from the notice level up to a_playable. It stops at a reached road block
	/// or at an unopened stopping accessory, and for each cleared stage queues what comes next. It
	/// then applies StageUnlockList and returns the y route position of the a_playable node, or 0
	/// if that node is not found.
	/// </summary>
	public override float UnlockNewStageSub(int a_playable, int a_notice)
	{
		float ret = 0;
		int main;
		int sub;
		int tempMain;
		int tempSub;
		PlayerEventData eventData;
		mGame.mPlayer.Data.GetMapData(mSeries, mEventID, out eventData);
		PlayerMapData mapData = eventData.CourseData[mCourseID];
		int avatarLevel = mapData.AvatarStagePosition;
		if (a_playable >= a_notice)
		{
			Def.SplitStageNo(a_notice, out main, out sub);
			int baseNotice = a_notice;
			// If playable equals notice and that stage is still LOCK, the scan starts one main
			// stage earlier. With notice at main 5, baseNotice becomes GetStageNo(4). Main 1 is
			// never stepped back.
			if (a_playable == a_notice)
			{
				Player.STAGE_STATUS current = mGame.mPlayer.GetStageStatus(mSeries, mEventID, mCourseID, baseNotice);
				if (current == Player.STAGE_STATUS.LOCK && main > 1)
				{
					baseNotice = Def.GetStageNo(main - 1);
				}
			}

			List<SMMapRoute<float>.RouteNode> targetStages = NewMapSsDataEntity.GetStages(baseNotice, a_playable, false);
			foreach (SMMapRoute<float>.RouteNode s in targetStages)
			{
				if (s == null)
				{
					continue;
				}
				int stg = Def.GetStageNoByRouteOrder(s.Value);
				Def.SplitStageNo(stg, out main, out sub);
				SMRoadBlockSetting roadBlock = mPageData.GetRoadBlock(main, sub, mCourseID);
				if (roadBlock != null)
				{
					// ロードブロックに到達するステージまで順番にチェックする
					int nextRoadBlockLevel = mapData.NextRoadBlockLevel;
					int reachStage;
					int reachSub;
					Def.SplitStageNo(mapData.RoadBlockReachLevel, out reachStage, out reachSub);
					// The scan halts at a road block once a_playable has passed NextRoadBlockLevel
					// and the reached road block's main stage matches this one. If nothing is
					// queued to unlock, the notice is pinned to this stage, the data is saved and
					// the avatar is repositioned.
					if (a_playable >= nextRoadBlockLevel && reachStage == roadBlock.mStageNo)
					{
						if (mGame.mPlayer.StageUnlockList.Count == 0)
						{
							mGame.mPlayer.SetOpenNoticeLevel(mSeries, mEventID, CourseID, stg);
							eventData.CourseData[CourseID] = mapData;
							mGame.mPlayer.Data.SetMapData(mEventID, eventData);
							mAvater.FindPosition(0);
						}

						break;
					}
				}
				AccessoryData accessory = mGame.GetAccessoryDataOnMap(mEventID, mCourseID, main, sub);
				// An accessory with IsStop 1 that the player has not unlocked ends the scan the
				// same way as a road block.
				if (accessory != null && accessory.IsStop == 1 && !mGame.mPlayer.IsAccessoryUnlock(accessory.Index))
				{
					// アクセサリが開かれていない場合は即break.
					if (mGame.mPlayer.StageUnlockList.Count == 0)
					{
						mGame.mPlayer.SetOpenNoticeLevel(mSeries, mEventID, CourseID, stg);
						eventData.CourseData[CourseID] = mapData;
						mGame.mPlayer.Data.SetMapData(mEventID, eventData);
						mAvater.FindPosition(0);
					}

					break;
				}
				PlayerClearData clear;
				// Only cleared stages open what follows them.
				if (mGame.mPlayer.GetStageClearData(mSeries, mEventID, CourseID, stg, out clear))
				{
					if (s.NextMain != null)
					{
						SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", s.NextMain, true, false);
						if (next != null)
						{
							tempMain = Def.GetStageNoByRouteOrder(next.Value);
							Player.STAGE_STATUS stat = mGame.mPlayer.GetStageStatus(mSeries, mEventID, CourseID, tempMain);
							// The next main stage is handled by status. LOCK is queued for
							// unlocking. UNLOCK or CLEAR is queued for an avatar move. NONE is
							// queued for unlocking only if it is already in StageOpenList. Each of
							// these cases also moves the open notice level to that stage.
							if (stat == Player.STAGE_STATUS.LOCK)
							{
								if (!mGame.mPlayer.StageUnlockList.Contains(tempMain))
								{
									mGame.mPlayer.StageUnlockList.Add(tempMain);
								}

								mGame.mPlayer.SetOpenNoticeLevel(mSeries, mEventID, CourseID, tempMain);
							}
							else if (stat == Player.STAGE_STATUS.UNLOCK || stat == Player.STAGE_STATUS.CLEAR)
							{
								if (!mGame.mPlayer.AvatarMoveList.Contains(tempMain))
								{
									mGame.mPlayer.AvatarMoveList.Add(tempMain);
								}

								mGame.mPlayer.SetOpenNoticeLevel(mSeries, mEventID, CourseID, tempMain);
							}
							else if (stat == Player.STAGE_STATUS.NONE && mGame.mPlayer.StageOpenList.Contains(tempMain))
							{
								if (!mGame.mPlayer.StageUnlockList.Contains(tempMain))
								{
									mGame.mPlayer.StageUnlockList.Add(tempMain);
								}

								mGame.mPlayer.SetOpenNoticeLevel(mSeries, mEventID, CourseID, tempMain);
							}
						}
					}

					if (s.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", s.NextSub, main: false, sub: true);
						if (next != null)
						{
							tempMain = Def.GetStageNoByRouteOrder(next.Value);
							Player.STAGE_STATUS stat = mGame.mPlayer.GetStageStatus(mSeries, mEventID, CourseID, tempMain);
							// The next sub stage is queued only when it is LOCK, and the open
							// notice level is left unchanged.
							if (stat == Player.STAGE_STATUS.LOCK && !mGame.mPlayer.StageUnlockList.Contains(tempMain))
							{
								mGame.mPlayer.StageUnlockList.Add(tempMain);
							}
						}
					}
				}
			}
		}
		// Every queued stage is set to UNLOCK, and pending avatar moves to lower stage numbers are
		// dropped. Unlocking 5 with AvatarMoveList [3, 6] leaves [6].
		foreach (int s in mGame.mPlayer.StageUnlockList)
		{
			int stage = s;
			mGame.mPlayer.SetStageStatus(mGame.mPlayer.Data.CurrentSeries, mGame.mPlayer.Data.CurrentEventID, stage, Player.STAGE_STATUS.UNLOCK);
			mGame.mPlayer.AvatarMoveList.RemoveAll((int p) => { return p < stage; });
		}
		Def.SplitStageNo(a_playable, out tempMain, out tempSub);
		// Route nodes are named "Stage" plus the route order. Sub stages pass true so the order
		// includes the sub number.
		SMMapRoute<float>.RouteNode node = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder(tempMain, tempSub, tempSub != 0));
		if (node != null)
		{
			ret = node.RoutePosition.y;
		}
		return ret;
	}

	/// <summary>
	/// Handles the result of a clear. A cleared sub stage only queues the next LOCK sub stage and
	/// returns early, without saving or calling UnlockNewStageSub. A cleared main stage may record
	/// its road block as reached. With no clear, the avatar's cleared stage is checked the same way
	/// as a sub stage. Every other path saves the data and delegates to UnlockNewStageSub.
	/// </summary>
	public override float UnlockNewStage(int a_playable, int a_notice, int a_cleared)
	{
		int stage;
		int main = -1;
		int sub = -1;
		PlayerEventData eventData;
		mGame.mPlayer.Data.GetMapData(mSeries, mEventID, out eventData);
		PlayerMapData mapData = eventData.CourseData[mCourseID];
		if (a_cleared > 0)
		{
			Def.SplitStageNo(a_cleared, out main, out sub);

			AccessoryData accessory = mGame.GetAccessoryDataOnMap(mEventID, mCourseID, main, sub);
			if (accessory != null)
			{
				// Remembers the cleared stage's accessory layer for the opening effect.
				mOpenAccessoryLayer = accessory.AnimeLayerName;
			}
			if (sub > 0)
			{
				SMMapRoute<float>.RouteNode curr = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder(main, sub, sub != 0));
				if (curr != null && curr.IsSub && curr.NextSub != null)
				{
					SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", curr.NextSub, main: false, sub: true);
					if (next != null)
					{
						stage = Def.GetStageNoByRouteOrder(next.Value);
						Player.STAGE_STATUS status = mGame.mPlayer.GetStageStatus(mSeries, mEventID, CourseID, stage);
						if (status == Player.STAGE_STATUS.LOCK)
						{
							mGame.mPlayer.StageUnlockList.Add(stage);
						}
					}
					return curr.RoutePosition.y;
				}

				// A sub stage with no next sub node changes nothing and returns the avatar's
				// current y.
				return mAvater.Position.y;
			}

			int nextRoadBlock = mapData.NextRoadBlockLevel;
			int reachedRoadBlock = mapData.RoadBlockReachLevel;
			// Records the reach only once. With next road block 20, reached 10 and cleared 20, the
			// reach level becomes 20, the time becomes now and mOpenRBNo becomes 20.
			if (a_cleared == nextRoadBlock && reachedRoadBlock < nextRoadBlock)
			{
				mapData.RoadBlockReachLevel = nextRoadBlock;
				System.DateTime time = System.DateTime.Now;
				mapData.RoadBlockReachTime = time;
				mOpenRBNo = nextRoadBlock;
				eventData.CourseData[CourseID] = mapData;
			}
		}
		else
		{
			// Without a clear, the avatar's stored stage position stands in for the cleared stage.
			int clear = mapData.AvatarStagePosition;
			Def.SplitStageNo(clear, out main, out sub);
			PlayerClearData data;
			if (mGame.mPlayer.GetStageClearData(mSeries, mEventID, CourseID, clear, out data))
			{
				SMMapRoute<float>.RouteNode curr = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder(main, sub, sub != 0));
				if (curr != null && curr.IsSub && curr.NextSub != null)
				{
					SMMapRoute<float>.RouteNode next = NewMapSsDataEntity.MapRoute.FindContain("Stage", curr.NextSub, main: false, sub: true);
					if (next != null)
					{
						stage = Def.GetStageNoByRouteOrder(next.Value);
						Player.STAGE_STATUS status = mGame.mPlayer.GetStageStatus(mSeries, mEventID, CourseID, stage);
						if (status == Player.STAGE_STATUS.LOCK)
						{
							mGame.mPlayer.StageUnlockList.Add(stage);
						}
					}
					return curr.RoutePosition.y;
				}
			}
		}

		mGame.mPlayer.Data.SetMapData(mEventID, eventData);
		return UnlockNewStageSub(a_playable, a_notice);
	}

	/// <summary>
	/// Appends to player.StageOpenList every route stage between a_current and a_nextChapter whose
	/// status is NONE or not recorded. Stages already in the list are not filtered, so repeat calls
	/// can add duplicates.
	/// </summary>
	public override void OpenNewStageUntilNextChapter(int a_current, int a_nextChapter)
	{
		List<SMMapRoute<float>.RouteNode> stages = NewMapSsDataEntity.GetStages(a_current, a_nextChapter, true);
		Player player = mGame.mPlayer;
		PlayerEventData eventData;
		mGame.mPlayer.Data.GetMapData(Series, mEventID, out eventData);
		PlayerMapData mapData = eventData.CourseData[mCourseID];
		for (int i = 0; i < stages.Count; i++)
		{
			SMMapRoute<float>.RouteNode node = stages[i];
			int stage = Def.GetStageNoByRouteOrder(node.Value);
			Player.STAGE_STATUS status;
			if (mapData.StageStatus.TryGetValue(stage, out status))
			{
				if (status == Player.STAGE_STATUS.NONE)
				{
					player.StageOpenList.Add(stage);
				}
			}
			else
			{
				player.StageOpenList.Add(stage);
			}
		}
	}

	/// <summary>
	/// Same selection as OpenNewStageUntilNextChapter, but returns it in route order without
	/// changing the player.
	/// </summary>
	public List<int> GetStagesUntilNextChapter(int a_current, int a_nextChapter)
	{
		List<int> ret = new List<int>();
		List<SMMapRoute<float>.RouteNode> stages = NewMapSsDataEntity.GetStages(a_current, a_nextChapter, true);
		Player player = mGame.mPlayer;
		PlayerEventData eventData;
		mGame.mPlayer.Data.GetMapData(Series, mEventID, out eventData);
		PlayerMapData mapData = eventData.CourseData[mCourseID];
		for (int i = 0; i < stages.Count; i++)
		{
			SMMapRoute<float>.RouteNode node = stages[i];
			int stage = Def.GetStageNoByRouteOrder(node.Value);
			Player.STAGE_STATUS status;
			if (mapData.StageStatus.TryGetValue(stage, out status))
			{
				if (status == Player.STAGE_STATUS.NONE)
				{
					ret.Add(stage);
				}
			}
			else
			{
				ret.Add(stage);
			}
		}

		return ret;
	}

	/// <summary>
	/// ラインの演出切れ対応用(ステージが解放していても新しくアンロックする処理)
	/// </summary>
	/// <param name="a_cleared">ステージ番号</param>
	public override void OpenNextLine(int a_cleared)
	{
		//判定
		if (a_cleared < 0)
		{
			return;
		}

		Player player = mGame.mPlayer;
		int main;
		int sub;
		// Numbers above Def.MaxStageNo are event stage numbers that also encode a course. Only sub
		// is used afterwards, to choose between the sub and main line lookup.
		if (a_cleared > Def.MaxStageNo)
		{
			// イベントのステージ
			short courseID;
			Def.SplitEventStageNo(a_cleared, out courseID, out main, out sub);
		}
		else
		{
			Def.SplitStageNo(a_cleared, out main, out sub);
		}
		SMMapRoute<float>.RouteNode curr = NewMapSsDataEntity.GetLine(a_cleared, sub != 0);
		SMMapRoute<float>.RouteNode next = null;
		if (curr != null)
		{
			// Queues lines two steps ahead whose status is NONE. A sub line looks two steps along
			// its sub chain. A main line queues the line after next on the main route, the first
			// sub line branching off the next main line, and the line two steps along its own sub
			// chain.
			if (curr.IsSub)
			{
				if (curr.NextSub != null)
				{
					next = curr.NextSub;
					if (next.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next2 = next.NextSub;

						int num = Def.GetStageNoByRouteOrder(next2.Value);
						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
						if (status == Player.STAGE_STATUS.NONE)
						{
							mGame.mPlayer.LineOpenList.Add(num);
						}
					}
				}
			}
			else
			{
				if (curr.NextMain != null)
				{
					next = curr.NextMain;
					if (next.NextMain != null)
					{
						SMMapRoute<float>.RouteNode next2 = next.NextMain;

						int num = Def.GetStageNoByRouteOrder(next2.Value);
						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
						if (status == Player.STAGE_STATUS.NONE)
						{
							mGame.mPlayer.LineOpenList.Add(Def.GetStageNoByRouteOrder(next2.Value));
						}
					}
					if (next.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next2 = next.NextSub;

						int num = Def.GetStageNoByRouteOrder(next2.Value);
						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
						if (status == Player.STAGE_STATUS.NONE)
						{
							mGame.mPlayer.LineOpenList.Add(Def.GetStageNoByRouteOrder(next2.Value));
						}
					}
				}

				if (curr.NextSub != null)
				{
					next = curr.NextSub;
					if (next.NextSub != null)
					{
						SMMapRoute<float>.RouteNode next2 = next.NextSub;

						int num = Def.GetStageNoByRouteOrder(next2.Value);
						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
						if (status == Player.STAGE_STATUS.NONE)
						{
							mGame.mPlayer.LineOpenList.Add(Def.GetStageNoByRouteOrder(next2.Value));
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// ライン演出対応用(ライン演出をまだ見てないのにボスステージをクリアしちゃった対応)
	/// </summary>
	/// <param name="a_cleared">ステージ番号</param>
	public override void UnlockNextLine(int a_cleared)
	{
		//判定
		if (a_cleared < 0)
		{
			return;
		}

		Player player = mGame.mPlayer;
		int main;
		int sub;
		if (a_cleared > Def.MaxStageNo)
		{
			// イベントのステージ
			short courseID;
			Def.SplitEventStageNo(a_cleared, out courseID, out main, out sub);
		}
		else
		{
			Def.SplitStageNo(a_cleared, out main, out sub);
		}
		// Like OpenNextLine, but looks only one step ahead and queues lines that are LOCK into
		// LineUnlockList. A main line checks both its next main line and its next sub line.
		SMMapRoute<float>.RouteNode curr = NewMapSsDataEntity.GetLine(a_cleared, sub != 0);
		SMMapRoute<float>.RouteNode next = null;
		if (curr != null)
		{
			if (curr.IsSub)
			{
				if (curr.NextSub != null)
				{
					next = curr.NextSub;

					int num = Def.GetStageNoByRouteOrder(next.Value);
					Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
					if (status == Player.STAGE_STATUS.LOCK)
					{
						mGame.mPlayer.LineUnlockList.Add(Def.GetStageNoByRouteOrder(next.Value));
					}
				}
			}
			else
			{
				if (curr.NextMain != null)
				{
					next = curr.NextMain;
					int num = Def.GetStageNoByRouteOrder(next.Value);
					Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
					if (status == Player.STAGE_STATUS.LOCK)
					{
						mGame.mPlayer.LineUnlockList.Add(Def.GetStageNoByRouteOrder(next.Value));
					}
				}
				if (curr.NextSub != null)
				{
					next = curr.NextSub;

					int num = Def.GetStageNoByRouteOrder(next.Value);
					Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, num);
					if (status == Player.STAGE_STATUS.LOCK)
					{
						mGame.mPlayer.LineUnlockList.Add(Def.GetStageNoByRouteOrder(next.Value));
					}
				}
			}
		}
	}

	public EventRoadBlock GetEventRoadBlock(int a_stage)
	{
		EventRoadBlock ret = null;

		// Asks each page's part in page order. The first non-null road block wins, and null is
		// returned when no part has one for a_stage.
		for (int i = 0; i < mMapParts.Length; i++)
		{
			SMEventStarPart part = mMapParts[i] as SMEventStarPart;
			ret = part.GetEventRoadBlock(a_stage);
			if (ret != null)
			{
				break;
			}
		}

		return ret;
	}

	public void StartEventRoadBlockUnlockEffect(int a_roadStage)
	{
		// Only records the road block and switches state. The unlock itself happens on the first
		// ROADBLOCK_UNLOCK frame in RoadBlockUnlockProcess.
		mUnlockRBNo = a_roadStage;
		mState.Change(STATE.ROADBLOCK_UNLOCK);
	}

	protected override void RoadBlockUnlockProcess()
	{
		// Runs once on the first frame after the state change. It unlocks the stored road block,
		// clears the number and timer, and plays the sound.
		if (mState.IsChanged())
		{
			UnlockRoadBlock(mUnlockRBNo);

			mStateTime = 0f;
			mUnlockRBNo = 0;
			mGame.PlaySe("SE_RANKUP2", -1, 1f, 0f);
		}

		// The timer advances 120 units per second and returns to MAIN after 180, which is 1.5
		// seconds of effect.
		mStateTime += Time.deltaTime * 120f;
		if (mStateTime > 180f)
		{
			mStateTime = 180f;
			mState.Change(STATE.MAIN);
		}
	}

	public override void OnAvatarSave(string a_nodeName, int a_stageno, float a_pos)
	{
		PlayerMapData data;
		PlayerEventData eventData;
		Player player = mGame.mPlayer;
		player.Data.GetMapData(mSeries, EventID, out eventData);
		data = eventData.CourseData[mCourseID];
		// Writes the avatar's node, stage and position into this course's entry and saves the game
		// at once, so every avatar stop is persisted.
		data.AvatarNodeName = a_nodeName;
		data.AvatarStagePosition = a_stageno;
		data.AvatarPosition = a_pos;
		eventData.CourseData[CourseID] = data;
		mGame.mPlayer.Data.SetMapData(EventID, eventData);
		mGame.Save();
	}

	public override PlayerMapData OnGetMapData()
	{
		PlayerMapData data;
		PlayerEventData eventData;
		Player player = mGame.mPlayer;
		player.Data.GetMapData(mSeries, EventID, out eventData);
		// No event data for this series and event gives null instead of a course entry.
		if(eventData == null){
			return null;
		}
		data = eventData.CourseData[mCourseID];
		return data;
	}

	public override void StartNewAreaOpenEffect(int a_newarea)
	{
		// Stores the area and switches state. The opening is run by the NEWAREA_OPEN state
		// handling.
		mNewAreaNo = a_newarea;
		mState.Change(STATE.NEWAREA_OPEN);
	}

	public override void OpenNewArea(int a_page)
	{
		// Pages before a_page get OpenNewAreaHide and page a_page gets OpenNewArea. A page index
		// at or beyond the part count does nothing.
		if (mMapParts.Length > a_page)
		{
			for (int i = 0; i < a_page; i++)
			{
				mMapParts[i].OpenNewAreaHide();
			}
			mMapParts[a_page].OpenNewArea();
		}
	}
}

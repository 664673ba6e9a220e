/*
 * Builds one labyrinth event map page for a single course. Init sets up the optional background
 * and the push callbacks. The Active coroutine then requests each group of sprite animations
 * asynchronously, yields until that group reports DONE, and creates emitters, accessories,
 * entities, road blocks, masks, movable-object spawn points, stray users and silhouettes into the
 * page's lists. Update later spawns a random movable object from the spawn list every five
 * seconds. The course ID set through SetCourseID selects the accessory data, road block settings,
 * mask unlock list and sign animation, so it must be set before Active runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMEventLabyrinthPartB : SMMapPart
{
	protected const string EVENT_IMAGE_NAME = "event_map_course";

	/// <summary>
	/// Defaults to zero until SetCourseID is called; it is handed to the signs, star road blocks
	/// and accessories created here.
	/// </summary>
	private short mCourseID;

	public SMEventLabyrinthPartB()
	{
	}

	public void SetCourseID(short a_couseID)
	{
		mCourseID = a_couseID;
	}

	/// <summary>
	/// Stores the page index, scale, callbacks and availability. With useBg true the background
	/// component is created at once against the EVENTLABYRINTH atlas, and Active later activates it
	/// again with the loaded map atlas and EVENT_IMAGE_NAME; with useBg false Active skips the
	/// background.
	/// </summary>
	public override void Init(Def.SERIES a_series, int a_index, Vector3 a_mapScale, MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadblockCB, MapSNSIcon.OnPushed a_snsCB, ChangeMapButton.OnPushed a_mapChangeCB, bool a_isAvailable, bool useBg = true)
	{
		mSeries = a_series;
		mMapScale = a_mapScale;
		mMapIndex = a_index;

		if (useBg)
		{
			JALTAROImage atlas = ResourceManager.LoadImage("EVENTLABYRINTH").Image;
			// Page index 0 gives a child named "BG1".
			mBGImage = Util.CreateGameObject("BG" + (a_index + 1), base.gameObject).AddComponent<SMEventBG>();
			mBGImage.Active(atlas, "null", Vector3.zero, mMapScale);
		}
		else
		{
			mBGImage = null;
		}

		mMapAccessoryCallback = a_accessoryCB;
		mMapRoadBlockCallback = a_roadblockCB;
		mMapStrayUserCallback = a_snsCB;
		mMapChangeCallback = a_mapChangeCB;
		mIsAvailable = a_isAvailable;
	}

	protected override void Update()
	{
		// Nothing spawns until Active has filled the spawn list. The timer adds frame time and
		// fires once it passes 5 seconds, then restarts from zero, so one object appears per
		// interval.
		if (mMovableObjectSpawnList.Count > 0)
		{
			mMovableObjectSpawnTime += Time.deltaTime;
			if (mMovableObjectSpawnTime > 5f)
			{
				mMovableObjectSpawnTime = 0f;

				// Create Random
				int n = UnityEngine.Random.Range(0, mMovableObjectSpawnList.Count);
				MovableObjectSpawn spawn = mMovableObjectSpawnList[n];

				MapMovableObject mapEntity = Util.CreateGameObject("MovableObject", mGameState.MapPageRoot).AddComponent<MapMovableObject>();

				float angle = 0.0f;
				bool isLeft = true;
				// An AngleRange of 40 gives an angle between -20 and 20 with isLeft false; a range
				// of zero or less keeps angle 0 and isLeft true.
				if (spawn.AngleRange > 0)
				{
					angle = UnityEngine.Random.Range(-spawn.AngleRange / 2, spawn.AngleRange / 2);
					isLeft = false;
				}

				string movableAnimeKey = GetMovableAnimeKey(mSeries, mMapIndex, spawn.AnimeKey);
				mapEntity.Init(0, spawn.AnimeKey, spawn.Atlas, spawn.Position.x, spawn.Position.y, Vector3.one, angle, n, mMapIndex, mSeries, isLeft, movableAnimeKey, 0);

				// Removal of the object is handed to OnMovableObjectDisappearedCallback, while the
				// object itself is kept in mMapMovableObjectList.
				mapEntity.SetDisappearedCallback(OnMovableObjectDisappearedCallback);

				mMapMovableObjectList.Add(mapEntity);
			}
		}
	}

	/// <summary>
	/// Each resource group is requested, then the coroutine yields one frame at a time until
	/// LoadState is DONE before building the objects that use it. The caller must keep iterating
	/// until IsActiveLoading returns to false. A single map atlas serves the background,
	/// accessories, entities, road blocks, masks, spawn points and silhouettes.
	/// </summary>
	public override IEnumerator Active(SMMapSsData a_mapSsData, int a_mapIndex, bool a_inPlayer)
	{
		List<SsMapEntity> accessoryList = a_mapSsData.GetAccessoryListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapEntityList = a_mapSsData.GetMapEntityListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapRBList = a_mapSsData.GetMapRBListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapERBList = a_mapSsData.GetMapERBListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapEmitterList = a_mapSsData.GetMapEmitterListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapMovableList = a_mapSsData.GetMapMoveObjectListInMapIndex(a_mapIndex);
		List<SsMapEntity> strayUserList = a_mapSsData.GetMapStrayUserListInMapIndex(a_mapIndex);
		List<SsMapEntity> silhouetteList = a_mapSsData.GetMapSilhouetteListInMapIndex(a_mapIndex);

		List<SsMapEntity> mapSignList = a_mapSsData.GetMapSignListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapMaskList = a_mapSsData.GetMapMaskListInMapIndex(a_mapIndex);

		// Start Async Loading
		IsActiveLoading = true;

		// Stored before the first yield, so it is set even while loading is still running.
		mStrayUserEntityList = strayUserList;

		string map_key = GetMapImageKey();
		NGUITools.SetActive(base.gameObject, true);
		// The background atlas key is the event's map atlas key followed by "_BG".
		ResImage mapRes = ResourceManager.LoadImageAsync(map_key + "_BG");

		// AEvent End
		ResSsAnimation endAnime = ResourceManager.LoadSsAnimationAsync("MAP_END");

		// マップエミッタアクセサリ作成
		for (int i = 0; i < mapEmitterList.Count; i++)
		{
			// Emitters take no atlas, so they are created before waiting on the map image.
			SsMapEntity entity = mapEmitterList[i];
			EnvParticle accesory = CreateMapEmitter(entity.MapOffsetCounter, entity.AnimeKey, entity.Position, entity.Scale);
			mMapEmitterList.Add(accesory);
		}

		// Wait for loading.

		while (mapRes.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}

		// Make Instance
		JALTAROImage atlasMap = mapRes.Image;

		// Make   BG. ロード出来たから作成？
		if (mBGImage != null)
		{
			// Placed at Def.MAP_BASE_Z so the background sits at the map's base depth.
			mBGImage.Active(atlasMap, EVENT_IMAGE_NAME, new Vector3(0f, 0f, Def.MAP_BASE_Z), mMapScale);
		}

		// Acceccory
		// アクセサリマップ1枚分作成？
		if (accessoryList.Count > 0)
		{
			// All four accessory animations (base, _TAP, _TAPLOCK and _LOCK) must finish loading
			// before any accessory is built.
			string accessoryAnimeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);
			ResSsAnimation accessoryAnime = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey);
			ResSsAnimation accessoryAnimeTap = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAP");
			ResSsAnimation accessoryAnimeTapLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAPLOCK");
			ResSsAnimation accessoryAnimeLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_LOCK");

			// アクセサリのバナー画像データ等をロード
			while (accessoryAnime.LoadState != ResourceInstance.LOADSTATE.DONE
			|| accessoryAnimeTap.LoadState != ResourceInstance.LOADSTATE.DONE
			|| accessoryAnimeTapLock.LoadState != ResourceInstance.LOADSTATE.DONE
				 || accessoryAnimeLock.LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}

			// アクセサリ配置
			for (int i = 0; i < accessoryList.Count; i++)
			{
				SsMapEntity entity = accessoryList[i];
				// Hidden entries get no accessory object at all.
				if (!entity.EnableDisplay)
				{
					continue;
				}
				// Looked up by the player's current series and event, this page's course, and the
				// entity's AnimeKey.
				AccessoryData data = mGame.GetAccessoryData(mGame.mPlayer.Data.CurrentSeries, mGame.mPlayer.Data.CurrentEventID, mCourseID, entity.AnimeKey);
				EventAccessory accessory = CreateMapAccessory(entity.MapOffsetCounter, string.Empty, data, atlasMap, entity.Position, entity.Scale);
				mMapAccessoryList.Add(accessory);
			}
		}

		// Entity
		List<ResSsAnimation> asyncList = new List<ResSsAnimation>();
		// Every entity animation is requested first and only then awaited in order, so the loads
		// overlap.
		for (int i = 0; i < mapEntityList.Count; i++)
		{
			SsMapEntity entity = mapEntityList[i];

			string animeKey = entity.AnimeKey;
			ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animeKey);

			asyncList.Add(entityAnime);
		}

		// Wait
		for (int i = 0; i < asyncList.Count; i++)
		{
			while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}

		// Generate
		for (int i = 0; i < mapEntityList.Count; i++)
		{
			SsMapEntity entity = mapEntityList[i];
			MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale);
			mMapEntityList.Add(accesory);
		}

		// ロードブロック画像取得（多分さっきと同じやつ）
		JALTAROImage atlasCommon = mapRes.Image;

		// Mask Flag
		bool isMaskLock = true;

		// ロードブロック作成
		if (mapRBList.Count > 0)
		{
			// The list is reused for each later group; clearing it keeps finished requests out of
			// the next wait.
			asyncList.Clear();

			// Road blocks need the base, _UNLOCK and _UNLOCKED animations.
			string animeKey = GetEventRBAnimeKey(mSeries, mMapIndex);
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey));
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK"));
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCKED"));

			for (int i = 0; i < asyncList.Count; i++)
			{
				while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}

			// イベント用データの取得
			SMMapPageData mapData = mSMMapPageData;
			// Requires the page data to be SMEventPageData; with any other type the cast yields
			// null and the following calls fail.
			SMEventPageData eventPageData = mapData as SMEventPageData;
			SMEventMapSetting eventMapSetting = eventPageData.GetMap(mCourseID) as SMEventMapSetting;

			int nextRoadBlockLevel = mGame.mPlayer.NextRoadBlockLevel;
			for (int i = 0; i < mapRBList.Count; i++)
			{
				SsMapEntity entity = mapRBList[i];

				// The road block entity's AnimeKey holds a route order. It is parsed with the
				// invariant culture, so "1.5" reads the same under any device locale. That order
				// is turned into a stage number and then split into main and sub stage.
				float order = float.Parse(entity.AnimeKey, System.Globalization.CultureInfo.InvariantCulture);
				bool isUnlocked = true;
				int roadLevel = Def.GetStageNoByRouteOrder(order);

				int mainStage;
				int subStage;

				Def.SplitStageNo(roadLevel, out mainStage, out subStage);

				// The block stays locked when its stage is at or beyond the player's next road
				// block level. With a next level of 300, road level 300 is locked and 200 is
				// unlocked.
				if (nextRoadBlockLevel <= roadLevel)
				{
					isUnlocked = false;
				}

				SMEventRoadBlockSetting setting = null;

				// ステージを含むロードブロック設定があるのか？
				List<SMRoadBlockSetting> roadblocks = eventPageData.GetRoadBlocks(mCourseID);
				// Only the main stage is compared, and the first match wins. If nothing matches,
				// or the match is not an SMEventRoadBlockSetting, this entity gets no road block.
				foreach (SMRoadBlockSetting s in roadblocks)
				{
					if (s.mStageNo == mainStage)
					{
						setting = s as SMEventRoadBlockSetting;
						break;
					}
				}

				if (setting == null)
				{
					continue;
				}

				MapRoadBlock accessory = CreateRoadBlock(entity.MapOffsetCounter, entity.AnimeKey, setting, atlasCommon, entity.Position, entity.Scale,	isUnlocked, entity.Angle);
				mMapRBList.Add(accessory);
			}
		}

		PlayerEventData eventData;
		mGame.mPlayer.Data.GetMapData(mGame.mPlayer.Data.CurrentSeries, mGame.mPlayer.Data.CurrentEventID, out eventData);
		bool isUpdate = false;

		if (isUpdate)
		{
			mGame.mPlayer.Data.SetMapData(eventData.EventID, eventData);
		}

		// マスク　モーション作成
		if (mapMaskList.Count > 0)
		{
			asyncList.Clear();

			string animeKey = GetMaskAnimeKey(mSeries, mMapIndex);
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey));

			for (int i = 0; i < asyncList.Count; i++)
			{
				while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}

			// イベント用データの取得
			SMMapPageData mapData = mSMMapPageData;
			SMEventPageData eventPageData = mapData as SMEventPageData;
			SMEventMapSetting eventMapSetting = eventPageData.GetMap(mCourseID) as SMEventMapSetting;

			int nextRoadBlockLevel = mGame.mPlayer.NextRoadBlockLevel;

			// The map setting lists road block numbers. The masks unlock when any of those road
			// blocks lies on this page and the player's next road block level is above its level.
			// isMaskLock starts true and is only ever set to false.
			List<short> rbNos = eventMapSetting.CharaGetRoadblock;
			for (short i = 0; i < rbNos.Count; i++)
			{
				short no = rbNos[i];
				SMRoadBlockSetting data = eventPageData.GetRoadBlockByRBNo(no, mCourseID);
				if (data != null)
				{
					// Converts the road block level to a page index, so road blocks on other pages
					// are ignored.
					int checkMapIndex = a_mapSsData.GetMapIndex(data.RoadBlockLevel);
					if (checkMapIndex == mMapIndex)
					{
						if (nextRoadBlockLevel > data.RoadBlockLevel)
						{
							isMaskLock = false;
						}
					}
				}
			}

			for (int i = 0; i < mapMaskList.Count; i++)
			{
				SsMapEntity entity = mapMaskList[i];
				// Every mask on the page shares the same lock state.
				MapMask accessory = CreateMask(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale, isMaskLock);
				mMapMaskList.Add(accessory);
			}
		}

		// Moving Object
		asyncList.Clear();
		for (int i = 0; i < mapMovableList.Count; i++)
		{
			SsMapEntity entity = mapMovableList[i];

			string animeKey = GetMovableAnimeKey(mSeries, mMapIndex, entity.AnimeKey);
			ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animeKey);

			asyncList.Add(entityAnime);
		}

		// Wait for loading
		for (int i = 0; i < asyncList.Count; i++)
		{
			while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}

		for (int i = 0; i < mapMovableList.Count; i++)
		{
			SsMapEntity entity = mapMovableList[i];
			// Adding spawn points here is what lets Update start spawning; one frame is yielded
			// after each to spread the work.
			MovableObjectSpawn spawn = CreateMovableObjectSpawn(entity.MapOffsetCounter, entity.AnimeKey, atlasMap,
														entity.Position, entity.Angle);
			mMovableObjectSpawnList.Add(spawn);
			yield return 0;
		}

		// Stray User
		MakeStrayUser(a_inPlayer);

		yield return 0;

		// Mask Silhouette
		// マスクシルエット作成
		asyncList.Clear();
		for (int i = 0; i < silhouetteList.Count; i++)
		{
			SsMapEntity entity = silhouetteList[i];
			// Hidden silhouettes are skipped in both loops, so the requests and the created
			// objects match.
			if (!entity.EnableDisplay)
			{
				continue;
			}

			// Silhouette animations are named "SILHOUETTE_" plus the entity key.
			string animName = "SILHOUETTE_" + entity.AnimeKey;
			ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName);

			asyncList.Add(entityAnime);
		}

		for (int i = 0; i < asyncList.Count; i++)
		{
			while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}

		for (int i = 0; i < silhouetteList.Count; i++)
		{
			SsMapEntity entity = silhouetteList[i];
			if(!entity.EnableDisplay)
			{
				continue;
			}

			string animName = "SILHOUETTE_" + entity.AnimeKey;
			Vector3 pos = entity.Position;
			// Drawn at Def.MAP_SILHOUETTE_Z instead of the entity's own depth.
			pos.z = Def.MAP_SILHOUETTE_Z;
			MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, animName, atlasMap, pos, entity.Scale);
			mMapEntityList.Add(accesory);
			yield return 0;
		}

		// Cleared only after the last silhouette, marking the page as fully built.
		IsActiveLoading = false;
		yield return 0;
	}

	/// <summary>
	/// Destroys each mask and empties the list so a later Active starts without old masks, then
	/// passes on to the base class.
	/// </summary>
	public override void Deactive()
	{
		// マスク削除
		for (int i = 0; i < mMapMaskList.Count; i++)
		{
			MapMask accessory = mMapMaskList[i];
			GameMain.SafeDestroy(ref accessory);
		}
		mMapMaskList.Clear();

		base.Deactive();
	}

	/// <summary>
	/// Returns the first road block whose opening accessory is a PARTNER accessory, or null when
	/// there is none. Every entry's mData must be an SMEventRoadBlockSetting for the lookup to
	/// succeed.
	/// </summary>
	public override GameObject IntroRoadblock()
	{
		GameObject ret = null;
		if (mMapRBList.Count == 0)
		{
			return ret;
		}

		for (int i = 0; i < mMapRBList.Count; i++)
		{
			SMEventRoadBlockSetting data = mMapRBList[i].mData as SMEventRoadBlockSetting;
			AccessoryData item = mGame.GetAccessoryData(data.AccessoryIDOnOpened);
			if (item.AccessoryType == AccessoryData.ACCESSORY_TYPE.PARTNER)
			{
				return mMapRBList[i].gameObject;
			}
		}

		return ret;
	}

	public EventSign CreateSign(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		// Named "Sign" plus the page index, so several signs on one page share a name.
		EventSign e = Util.CreateGameObject("Sign" + mMapIndex, base.gameObject).AddComponent<EventSign>();
		e.SetCourseID(mCourseID);
		e.Init(counter, animeName, atlas, pos.x, pos.y, scale, mMapIndex, GetSignAnimeKey(mSeries, mMapIndex));

		return e;
	}

	/// <summary>
	/// Creates an EventStarRoadBlock named "RB" plus the entity counter. It uses the course ID and
	/// the road block animation key, and is given the pushed callback from Init. Debug info is
	/// added only when the debug dialog is enabled.
	/// </summary>
	public override MapRoadBlock CreateRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, 
												JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, 
												float a_angle)
	{
		float angle = a_angle;
		EventStarRoadBlock roadBlock = Util.CreateGameObject("RB" + counter, base.gameObject).AddComponent<EventStarRoadBlock>();
		roadBlock.SetCourseID(mCourseID);
		roadBlock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle,GetEventRBAnimeKey(mSeries, mMapIndex));
		roadBlock.SetPushedCallback(mMapRoadBlockCallback);
		if (GameMain.USE_DEBUG_DIALOG)
		{
			roadBlock.SetDebugInfo(a_data);
		}
		return roadBlock;
	}

	/// <summary>
	/// Builds a combined stage number from each entry's main and sub stage and returns the first
	/// one equal to a_stage, or null.
	/// </summary>
	public EventRoadBlock GetEventRoadBlock(int a_stage)
	{
		for (int i = 0; i < mEventRBList.Count; i++)
		{
			int mapMoveIndex = Def.GetStageNo(mEventRBList[i].mData.mStageNo, mEventRBList[i].mData.mSubNo);
			if (mapMoveIndex == a_stage)
			{
				return mEventRBList[i];
			}
		}
		return null;
	}

	public override bool UnlockRoadBlock(int a_roadStage)
	{
		return base.UnlockRoadBlock(a_roadStage);
	}

	/// <summary>
	/// Unlike CreateRoadBlock, this names the object by road block ID, takes the animation key from
	/// the caller, sets no course ID, and clears the pushed callback.
	/// </summary>
	public EventRoadBlock CreateEventRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data,
		JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked,
		float a_angle, string a_animeKey)
	{
		float angle = a_angle;
		EventRoadBlock roadBlock = Util.CreateGameObject("RB" + a_data.RoadBlockID, base.gameObject).AddComponent<EventRoadBlock>();
		roadBlock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, a_animeKey);
		roadBlock.SetPushedCallback(null);

		return roadBlock;
	}

	/// <summary>
	/// The accessory shows as received when the player has already unlocked its index. The object
	/// is named by that index.
	/// </summary>
	public EventAccessory CreateMapAccessory(int counter, string animeName, AccessoryData data, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		bool isRecv = false;

		if (mGame.mPlayer.IsAccessoryUnlock(data.Index))
		{
			isRecv = true;
		}

		EventAccessory accessory = Util.CreateGameObject("Accessory" + data.Index, base.gameObject).AddComponent<EventAccessory>();
		accessory.SetCourseID(mCourseID);
		string animeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);
		accessory.Init(counter, animeName, data, atlas, pos.x, pos.y, scale, isRecv, mMapIndex, mSeries, animeKey);
		accessory.SetPushedCallback(mMapAccessoryCallback);
		if (GameMain.USE_DEBUG_DIALOG)
		{
			accessory.SetDebugInfo(data);
		}

		return accessory;
	}

	protected int GetEventID()
	{
		// Requires the page data to be SMEventPageData.
		SMEventPageData mapPageData = mSMMapPageData as SMEventPageData;
		return mapPageData.EventID;
	}

	/// <summary>
	/// Returns the event setting's map atlas key; Active appends "_BG" to it.
	/// </summary>
	public override string GetMapImageKey()
	{
		string series = Def.SeriesPrefix[mSeries];
		SMEventPageData mapPageData = mSMMapPageData as SMEventPageData;
		return mapPageData.EventSetting.MapAtlasKey;
	}

	public override string GetMapAccessoryAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// Page index 0 gives a key ending "_ACCESSORY_1". The series part comes from
		// Def.GetSeriesString with this event's ID.
		string mapName = string.Format("MAP_{0}_ACCESSORY_{1}", series, a_mapIndex + 1);
		return mapName;
	}

	public override string GetButtonAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// With "_IN" appended, the key reads "MAP_<series>_IN_STAGEBUTTON".
		series += "_IN";
		string mapName = string.Format("MAP_{0}_STAGEBUTTON", series, a_mapIndex + 1);
		return mapName;
	}

	public override string GetLineAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string mapName = string.Format("MAP_{0}_LINE", series + "_IN", a_mapIndex + 1);
		return mapName;
	}

	public string GetEventRBAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// Active also loads this key with "_UNLOCK" and "_UNLOCKED" appended.
		string mapName = string.Format("MAP_{0}_ROADBLOCK", series, a_mapIndex + 1);
		return mapName;
	}

	public string GetEventRBAnimeKey2(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string mapName = string.Format("MAP_{0}_ROADBLOCK2", series, a_mapIndex + 1);
		return mapName;
	}

	/// <summary>
	/// The result depends only on the course: mCourseID indexes EventCourseList, and the series and
	/// page index do not change it.
	/// </summary>
	public override string GetSignAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		SMEventPageData mapPageData = mSMMapPageData as SMEventPageData;
		string series = Def.GetSeriesString(a_series, GetEventID());
		int courseID = mCourseID;
		SMEventCourseSetting setting = mapPageData.EventCourseList[courseID];
		string mapName = setting.SignAnimeKey;
		return mapName;
	}

	public override string GetMaskAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// Page index 2 gives a key ending "_MASK_3".
		string mapName = string.Format("MAP_{0}_MASK_{1}", series, a_mapIndex + 1);
		return mapName;
	}

	public override string GetMovableAnimeKey(Def.SERIES a_series, int a_mapIndex, string a_name)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// The name follows a trailing underscore, so page index 1 and name BIRD give
		// "MAP_MOVE_<series>_2_BIRD".
		string mapName = string.Format("MAP_MOVE_{0}_{1}_", series, a_mapIndex + 1) + a_name;
		return mapName;
	}
}

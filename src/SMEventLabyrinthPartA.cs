/*
 * Builds one page of an event map and animates its moving scenery. Init stores the series, page
 * index, scale and tap callbacks, and can create a background child. The Active coroutine then
 * loads the page atlas and each group of sprite animations, waiting frame by frame, and places
 * emitters, accessories, entities, roadblocks, masks, movable-object spawn points, stray users and
 * silhouettes. Once Active has filled the spawn list, Update launches a random moving object every
 * five seconds. SetCourseID must run before Active, because accessory data, roadblock settings,
 * the mask state and the sign key are all looked up by course.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMEventLabyrinthPartA : SMMapPart
{
	/// <summary>
	/// Two-digit zero padding, so page image number 1 formats as "event_map_01".
	/// </summary>
	protected const string EVENT_IMAGE_NAME = "event_map_{0:00}";

	/// <summary>
	/// Selects the course's accessory data, roadblock list, map setting and sign key; stays 0 until
	/// SetCourseID is called.
	/// </summary>
	private short mCourseID;

	public SMEventLabyrinthPartA()
		: base()
	{
	}

	public void SetCourseID(short a_couseID)
	{
		mCourseID = a_couseID;
	}

	/// <summary>
	/// With useBg, a child named "BG" plus the 1-based page number is created (index 0 gives
	/// "BG1"). It is activated here with the EVENTLABYRINTH atlas, and Active later re-activates it
	/// with the page's own atlas. Without a background, mBGImage is null and Active skips that
	/// step.
	/// </summary>
	public override void Init(Def.SERIES a_series, int a_index, Vector3 a_mapScale, MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadblockCB, MapSNSIcon.OnPushed a_snsCB, ChangeMapButton.OnPushed a_mapChangeCB, bool a_isAvailable, bool useBg = true)
	{
        mSeries = a_series;
        mMapScale = a_mapScale;
        mMapIndex = a_index;

		if (useBg)
        {
			JALTAROImage atlas = ResourceManager.LoadImage("EVENTLABYRINTH").Image;
			GameObject obj = Util.CreateGameObject ("BG" + (a_index + 1), base.gameObject);
			mBGImage = obj.AddComponent<SMEventLabyrinthBG> ();
			mBGImage.Active (atlas, "null", Vector3.zero, mMapScale);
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
        // No spawn points means no timer and no spawning, so nothing moves until Active has added
        // spawns.
        if (mMovableObjectSpawnList.Count > 0)
        {
            mMovableObjectSpawnTime += Time.deltaTime;

            if (mMovableObjectSpawnTime > 5.0f)
            {
                // The timer resets to zero instead of subtracting five seconds, so any overshoot
                // is dropped and intervals are always slightly over five seconds.
                mMovableObjectSpawnTime = 0.0f;

                // The integer Range excludes its upper bound, giving an index from 0 to Count-1;
                // the same index is passed on as the object's order.
                int addOrder = UnityEngine.Random.Range(0, mMovableObjectSpawnList.Count);
                MovableObjectSpawn spawnInfo = mMovableObjectSpawnList[addOrder];

                GameObject obj = Util.CreateGameObject("MovableObject", mGameState.MapPageRoot);
                MapMovableObject item = obj.AddComponent<MapMovableObject>();

                float angle = 0f;

                // A positive AngleRange gives a uniform tilt centred on zero (range 30 gives -15
                // to 15) and no flip. Zero or less keeps angle 0 with the sprite flipped on X.
                bool isFlipX = true;
                if (spawnInfo.AngleRange > 0.0f)
                {
                    angle = UnityEngine.Random.Range(-spawnInfo.AngleRange / 2.0f, spawnInfo.AngleRange / 2.0f);
                    isFlipX = false;
                }

                // The full key is built from series, page and name, matching the key Active
                // preloads for the same spawn.
                string animeKey = GetMovableAnimeKey(mSeries, mMapIndex, spawnInfo.AnimeKey);

                item.Init(0, spawnInfo.AnimeKey, spawnInfo.Atlas, spawnInfo.Position.x, spawnInfo.Position.y, Vector3.one, angle, addOrder, mMapIndex, mSeries, isFlipX, animeKey);
                item.SetDisappearedCallback(OnMovableObjectDisappearedCallback);

                mMapMovableObjectList.Add(item);
            }
        }
	}

	/// <summary>
	/// Runs the page's loading in a fixed order, yielding one frame at a time while assets load.
	/// Each group waits for its own animations before creating the objects that use them.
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

		// Stays true until the last steps finish, so callers can tell the page is still being
		// built.
		IsActiveLoading = true;

        mStrayUserEntityList = strayUserList;

		string map_key = GetMapImageKey();

        NGUITools.SetActive(base.gameObject, true);

		// The atlas request is started before the emitters are created, so its load overlaps that
		// work; the emitters don't wait for it.
		ResImage mapRes = ResourceManager.LoadImageAsync(map_key + "_BG");

		for (int i=0; i<mapEmitterList.Count; ++i)
		{
			SsMapEntity entity = mapEmitterList[i];
			SMMapPart.EnvParticle accesory = CreateMapEmitter(entity.MapOffsetCounter, entity.AnimeKey, entity.Position, entity.Scale);
			
			mMapEmitterList.Add(accesory);
		}
		while(mapRes.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		JALTAROImage atlasMap = mapRes.Image;

		// Page 0 uses image 01 and every later page uses 02. Even pages above zero also negate the
		// Y scale, so (1,1,1) becomes (1,-1,1) on page 2 and alternate pages mirror vertically.
		if(mBGImage != null)
		{
			short png_no = 1;
			if (mMapIndex > 0)
			{
				png_no = 2;

				if (mMapIndex % 2 == 0)
				{
					mMapScale = new Vector3(mMapScale.x, mMapScale.y * -1f, mMapScale.z);
				}
			}

			mBGImage.Active (atlasMap, string.Format(EVENT_IMAGE_NAME, png_no), new Vector3(0, 0, Def.MAP_BASE_Z), mMapScale);
		}

		//accessory
		if (accessoryList.Count > 0) 
        {
			string accessoryAnimeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);

            ResSsAnimation accessoryAnime = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey);
            ResSsAnimation accessoryAnimeTap = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAP");
            ResSsAnimation accessoryAnimeTapLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAPLOCK");
            ResSsAnimation accessoryAnimeLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_LOCK");
			// All four variants (base, tap, tap-locked, locked) must finish before any accessory
			// is created.
			while(accessoryAnime.LoadState != ResourceInstance.LOADSTATE.DONE || accessoryAnimeTap.LoadState != ResourceInstance.LOADSTATE.DONE || accessoryAnimeTapLock.LoadState != ResourceInstance.LOADSTATE.DONE || accessoryAnimeLock.LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
			
            for (int i = 0; i < accessoryList.Count; ++i)
            {
                SsMapEntity entity = accessoryList[i];
                // Hidden entities are skipped, so they get no accessory and no lookup.
                if (!entity.EnableDisplay)
                {
                    continue;
                }

				// Accessory data is keyed by the player's current series and event, this course
				// and the entity's key; an empty animation name is passed, and the accessory uses
				// the page atlas.
				AccessoryData accessoryData = mGame.GetAccessoryData(mGame.mPlayer.Data.CurrentSeries, mGame.mPlayer.Data.CurrentEventID, mCourseID, entity.AnimeKey);

				EventAccessory accessory = CreateMapAccessory(entity.MapOffsetCounter, string.Empty, accessoryData, atlasMap, entity.Position, entity.Scale);
				mMapAccessoryList.Add(accessory);
			}
		}

		// This list is reused for every later loading group and cleared before each one.
		List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

        for (int i = 0; i < mapEntityList.Count; ++i)
        {
            SsMapEntity entity = mapEntityList[i];
            string animeKey = entity.AnimeKey;

            ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animeKey);
            asyncList.Add(entityAnime);
        }

        // Waiting in list order still ends only once every entry is done, since finished entries
        // pass at once.
        for (int i = 0; i < asyncList.Count; ++i)
        {
            while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
            {
                yield return 0;
            }
		}

		// mapEntity
		for (int i=0; i<mapEntityList.Count; ++i)
		{
			SsMapEntity entity = mapEntityList[i];
			MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale);
			
			mMapEntityList.Add(accesory);
		}

		// Roadblocks are drawn from the same atlas as the page.
		JALTAROImage atlasCommon = mapRes.Image;

		// Masks default to locked; only the mask step below can unlock them.
		bool isMaskLock = true;
		// roadblock
		if (mapRBList.Count > 0)
		{
            asyncList.Clear();

			string animeKey = GetEventRBAnimeKey(mSeries, mMapIndex);

			// The key plus its _UNLOCK and _UNLOCKED variants must all be loaded before any
			// roadblock is built.
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey));
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK"));
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCKED"));

			for (int i = 0; i < asyncList.Count; ++i)
			{
				while(asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}

			SMMapPageData mapData = mSMMapPageData;
			SMEventPageData eventPageData = mapData as SMEventPageData;
			SMEventMapSetting eventMapSetting = eventPageData.GetMap(mCourseID) as SMEventMapSetting;

			int nextRoadBlockLevel = mGame.mPlayer.NextRoadBlockLevel;
			for (int i=0; i<mapRBList.Count; ++i)
			{
				SsMapEntity entity = mapRBList[i];

				// The entity's AnimeKey holds a route order number, parsed with the invariant
				// culture so "1.5" reads the same on any device locale. A non-numeric key throws
				// here. The order becomes a stage number, then a main and sub stage.
				float order = float.Parse(entity.AnimeKey, System.Globalization.CultureInfo.InvariantCulture);

				bool isUnlocked = true;
				int roadLevel = Def.GetStageNoByRouteOrder(order);

				int mainStage;
				int subStage;

				Def.SplitStageNo(roadLevel, out mainStage, out subStage);

				// Locked when the player's next roadblock level is at or below this one. With next
				// level 20, a roadblock at 20 is locked and one at 10 is unlocked.
				if (nextRoadBlockLevel <= roadLevel)
				{
					isUnlocked = false;
				}

				SMEventRoadBlockSetting setting = null;
				List<SMRoadBlockSetting> roadblocks = eventPageData.GetRoadBlocks(mCourseID);
				// The first course roadblock setting whose stage matches the main stage is used.
				// Entities with no match are skipped and get no roadblock.
				foreach (var s in roadblocks)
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

				MapRoadBlock accessory = CreateRoadBlock(entity.MapOffsetCounter, entity.AnimeKey, setting, atlasCommon, entity.Position, entity.Scale, isUnlocked, entity.Angle);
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

		// mask
		if (mapMaskList.Count > 0)
		{
			asyncList.Clear();

			string animeKey = GetMaskAnimeKey(mSeries, mMapIndex);

			asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey));

			for (int i = 0; i < asyncList.Count; ++i)
			{
				while(asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}

			SMMapPageData mapData = mSMMapPageData;
			SMEventPageData eventPageData = mapData as SMEventPageData;
			SMEventMapSetting eventMapSetting = eventPageData.GetMap(mCourseID) as SMEventMapSetting;

			int nextRoadBlockLevel = mGame.mPlayer.NextRoadBlockLevel;
			// Masks unlock if any roadblock in the map setting's CharaGetRoadblock list sits on
			// this page and its level is below the player's next roadblock level. One match is
			// enough, and every mask on the page shares the result.
			List<short> rbNos = eventMapSetting.CharaGetRoadblock;
			for (short i = 0; i < rbNos.Count; i++)
			{
				short no = rbNos[i];

				SMRoadBlockSetting s = eventPageData.GetRoadBlockByRBNo(no, mCourseID);
				if (s != null)
				{
					// Turns a roadblock level into the page it lies on, so roadblocks on other
					// pages are ignored.
					int mapIndex = a_mapSsData.GetMapIndex(s.RoadBlockLevel);
					if (mapIndex == mMapIndex)
					{
						// 次ロードブロックのステージが未クリアならロック
						if (nextRoadBlockLevel > s.RoadBlockLevel)
						{
							isMaskLock = false;
						}
					}
				}
			}

			for (int i=0; i<mapMaskList.Count; ++i)
			{
				SsMapEntity entity = mapMaskList[i];
				MapMask accessory = CreateMask(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale, isMaskLock);
				mMapMaskList.Add(accessory);
			}
		}

        asyncList.Clear();

        // Animations are preloaded under the full movable key so Update can create objects without
        // waiting.
        for (int i = 0; i < mapMovableList.Count; ++i)
        {
            SsMapEntity entity = mapMovableList[i];
            string animeKey = GetMovableAnimeKey(mSeries, mMapIndex, entity.AnimeKey);

            ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animeKey);
            asyncList.Add(entityAnime);
        }

        for (int i = 0; i < asyncList.Count; ++i)
        {
            while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
            {
                yield return 0;
            }
        }

        // One spawn point is added per frame. Update can start spawning from the first one, before
        // Active has finished.
        for (int i = 0; i < mapMovableList.Count; ++i)
        {
            SsMapEntity entity = mapMovableList[i];
            MovableObjectSpawn spawn = CreateMovableObjectSpawn(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Angle);
            mMovableObjectSpawnList.Add(spawn);

            yield return 0;
        }

        // Uses the stray-user entities stored at the start of this coroutine.
        MakeStrayUser(a_inPlayer);

        yield return 0;

        asyncList.Clear();

        for (int i = 0; i < silhouetteList.Count; ++i)
        {
            SsMapEntity entity = silhouetteList[i];
            if (!entity.EnableDisplay)
            {
                continue;
            }

            // Silhouette animations are keyed by the entity key with a "SILHOUETTE_" prefix;
            // hidden entries are neither loaded nor placed.
            string animName = "SILHOUETTE_" + entity.AnimeKey;
            ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName);
            asyncList.Add(entityAnime);
        }

        for (int i = 0; i < asyncList.Count; ++i)
        {
            while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
            {
                yield return 0;
            }
        }

        for (int i = 0; i < silhouetteList.Count; ++i)
        {
            SsMapEntity entity = silhouetteList[i];
            if (!entity.EnableDisplay)
            {
                continue;
            }

            string animName = "SILHOUETTE_" + entity.AnimeKey;
            Vector3 pos = entity.Position;
            // Z is forced to the silhouette layer depth whatever the authored position says.
            pos.z = Def.MAP_SILHOUETTE_Z;
            MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, animName, atlasMap, pos, entity.Scale);
            mMapEntityList.Add(accesory);

            yield return 0;
        }

		IsActiveLoading = false;

		yield return 0;
	}

	/// <summary>
	/// Masks are destroyed here because this class creates them; the base class then runs its own
	/// teardown.
	/// </summary>
	public override void Deactive()
	{
		for (int i=0; i<mMapMaskList.Count; ++i)
		{
			MapMask mapMask = mMapMaskList[i];
			GameMain.SafeDestroy(ref mapMask);
		}
		mMapMaskList.Clear();

		base.Deactive();
	}

    /// <summary>
    /// Returns the first roadblock whose opened-state accessory is a PARTNER, or null when the page
    /// has none. Each entry's data is cast to the event roadblock setting that CreateRoadBlock
    /// received.
    /// </summary>
    public override GameObject IntroRoadblock()
    {
        GameObject obj = null;

        if (mMapRBList.Count == 0)
        {
            return obj;
        }

        for (int i = 0; i < mMapRBList.Count; ++i)
        {
            SMEventRoadBlockSetting setting = mMapRBList[i].mData as SMEventRoadBlockSetting;
            AccessoryData data = mGame.GetAccessoryData(setting.AccessoryIDOnOpened);
            // アクセサリー付きならそれを返す
            if (data.AccessoryType == AccessoryData.ACCESSORY_TYPE.PARTNER)
            {
                return mMapRBList[i].gameObject;
            }
        }
        return obj;
    }

	public EventSign CreateSign(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		// Every sign on one page gets the same object name, built from the page index.
		EventSign obj = Util.CreateGameObject("Sign"+mMapIndex, gameObject).AddComponent<EventSign> ();

        obj.SetCourseID(mCourseID);
		obj.Init (counter, animeName, atlas, pos.x, pos.y, scale, mMapIndex, GetSignAnimeKey (mSeries, mMapIndex));
		
		return obj;
	}

	/// <summary>
	/// Builds the star roadblock named "RB" plus its counter. The course ID is set before Init, and
	/// the animation key is the same one Active preloads. Debug info is attached only when the
	/// debug dialog flag is on.
	/// </summary>
	public override MapRoadBlock CreateRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle)
	{
        EventStarRoadBlock obj;
		float angle__ = a_angle;

        obj = Util.CreateGameObject("RB"+counter, this.gameObject).AddComponent<EventStarRoadBlock>();
        obj.SetCourseID(mCourseID);
        obj.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle__, GetEventRBAnimeKey(mSeries, mMapIndex));
        obj.SetPushedCallback(mMapRoadBlockCallback);

		if (GameMain.USE_DEBUG_DIALOG)
		{
			obj.SetDebugInfo(a_data);
		}

		return obj;
	}

    /// <summary>
    /// Linear search that combines each roadblock's stage and sub number with Def.GetStageNo and
    /// compares the result to a_stage; returns the first match or null.
    /// </summary>
    public EventRoadBlock GetEventRoadBlock(int a_stage)
    {
        for (int i = 0; i < mEventRBList.Count; ++i)
        {
            int stage = Def.GetStageNo(mEventRBList[i].mData.mStageNo, mEventRBList[i].mData.mSubNo);
            if (stage == a_stage)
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
    /// Named by RoadBlockID rather than counter. The caller supplies the animation key, and no push
    /// callback is registered.
    /// </summary>
    public EventRoadBlock CreateEventRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle, string a_animeKey)
    {
		EventRoadBlock obj;
        float angle__ = a_angle;

        obj = Util.CreateGameObject("RB" + a_data.RoadBlockID, this.gameObject).AddComponent<EventRoadBlock>();
        obj.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle__, a_animeKey);
        obj.SetPushedCallback(null);

        return obj;
    }

	public EventAccessory CreateMapAccessory(int counter, string animeName, AccessoryData data, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		bool isUnlocked = false;
		// The lock state comes from the player's unlock record for this accessory index.
		if (mGame.mPlayer.IsAccessoryUnlock(data.Index))
		{
			isUnlocked = true;
		}

		EventAccessory obj = Util.CreateGameObject("Accessory"+data.Index, this.gameObject).AddComponent<EventAccessory>();

        obj.SetCourseID(mCourseID);

		string accessoryAnimeKey = GetMapAccessoryAnimeKey (mSeries, mMapIndex);
		obj.Init(counter, animeName, data, atlas, pos.x, pos.y, scale, isUnlocked, mMapIndex, mSeries, accessoryAnimeKey);
		
		obj.SetPushedCallback(mMapAccessoryCallback);
		
		if (GameMain.USE_DEBUG_DIALOG)
		{
			obj.SetDebugInfo(data);
		}
		
		return obj;
	}

	/// <summary>
	/// Requires the page data to be event page data; the cast yields null otherwise.
	/// </summary>
	protected int GetEventID()
	{
		SMEventPageData currentPageData = mSMMapPageData as SMEventPageData;
		return currentPageData.EventID;
	}

	/// <summary>
	/// Active adds "_BG" to this key to load the page atlas.
	/// </summary>
	public override string GetMapImageKey()
	{
		SMEventPageData currentPageData = mSMMapPageData as SMEventPageData;
		return currentPageData.EventSetting.MapAtlasKey;
	}
	
	/// <summary>
	/// The series string includes the event ID, and the page number is 1-based: page 0 gives
	/// "MAP_&lt;series&gt;_ACCESSORY_1".
	/// </summary>
	public override string GetMapAccessoryAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string accessoryAnimeKey = string.Format("MAP_{0}_ACCESSORY_{1}",
		                                         series,
		                                         a_mapIndex + 1);

		return accessoryAnimeKey;
	}

	/// <summary>
	/// The format uses only {0}, so every page of the event gets the same key.
	/// </summary>
	public override string GetButtonAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string accessoryAnimeKey = string.Format("MAP_{0}_STAGEBUTTON",
		                                         series,
		                                         a_mapIndex + 1);
		
		return accessoryAnimeKey;
	}

	public override string GetLineAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string accessoryAnimeKey = string.Format("MAP_{0}_LINE",
		                                         series,
		                                         a_mapIndex + 1);
		
		return accessoryAnimeKey;
	}

    /// <summary>
    /// Active loads this key with its _UNLOCK and _UNLOCKED variants; like the button key, it is
    /// the same on every page.
    /// </summary>
    public string GetEventRBAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
		string roadblockAnimeKey = string.Format("MAP_{0}_ROADBLOCK",
			                                         series,
			                                         a_mapIndex + 1);

        return roadblockAnimeKey;
    }

    public string GetEventRBAnimeKey2(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
		string roadblockAnimeKey = string.Format("MAP_{0}_ROADBLOCK2",
			                                         series,
			                                         a_mapIndex + 1);

        return roadblockAnimeKey;
    }

	/// <summary>
	/// The sign key comes only from the course entry at index mCourseID; the series and page index
	/// do not affect the result.
	/// </summary>
	public override string GetSignAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		SMEventPageData currentPageData = mSMMapPageData as SMEventPageData;

		string series = Def.GetSeriesString(a_series, GetEventID());

        int current_stage = mCourseID;
        SMEventCourseSetting info = currentPageData.EventCourseList[current_stage];

        string signAnimeKey = info.SignAnimeKey;

		return signAnimeKey;
	}

	/// <summary>
	/// Per-page key with a 1-based number: page 2 gives "MAP_&lt;series&gt;_MASK_3".
	/// </summary>
	public override string GetMaskAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string maskAnimeKey = string.Format("MAP_{0}_MASK_{1}",
		                                         series,
		                                         a_mapIndex + 1);
		
		return maskAnimeKey;
	}

    /// <summary>
    /// The entity name is appended after the page number: page 1 with name "A" gives
    /// "MAP_MOVE_&lt;series&gt;_2_A".
    /// </summary>
    public override string GetMovableAnimeKey(Def.SERIES a_series, int a_mapIndex, string a_name)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        string animeKey = string.Format("MAP_MOVE_{0}_{1}_", series, a_mapIndex + 1) + a_name;

        return animeKey;
    }
}

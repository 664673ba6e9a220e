/*
 * Builds one event map page and keeps it animated. Init stores the series, map index, scale and
 * tap callbacks, and can create a background. Active is a coroutine. It starts asynchronous loads
 * of the map atlas and of each object category's animations, yields one frame at a time until each
 * batch is done, and then creates the emitters, accessories, entities, road blocks, signs, masks,
 * moving-object spawn points, stray users, the map end marker and the silhouettes. Update then
 * spawns a random moving object from the spawn points that Active collected. Active and the Create
 * methods read the course ID, so SetCourseID is expected before Active; otherwise course 0 is
 * used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMEventRallyPart : SMMapPart
{
    /// <summary>
    /// The {0:00} format pads the number to two digits. Active passes mMapIndex + 1, so map index 0
    /// gives "event_map_01" and map index 9 gives "event_map_10".
    /// </summary>
    protected const string EVENT_IMAGE_NAME = "event_map_{0:00}";

    /// <summary>
    /// Selects which course of the event this part shows. It picks the course's road blocks, course
    /// save data and sign animation key, and it is handed to every sign, star road block and
    /// accessory created here.
    /// </summary>
    private short mCourseID;

    public SMEventRallyPart() {}

    public void SetCourseID(short a_couseID)
    {
        mCourseID = a_couseID;
    }

    /// <summary>
    /// Does not load map content; Active does that later. With useBg true it creates a child named
    /// "BG" + (index + 1) and shows it from the MAPCOMMON atlas with the name "null". Active later
    /// re-activates the same background with the real map atlas and sprite. With useBg false,
    /// mBGImage stays null and Active skips the background step.
    /// </summary>
    public override void Init(Def.SERIES a_series, int a_index, Vector3 a_mapScale,
                              MapAccessory.OnPushed  a_accessoryCB,
                              MapRoadBlock.OnPushed  a_roadblockCB,
                              MapSNSIcon.OnPushed    a_snsCB,
                              ChangeMapButton.OnPushed a_mapChangeCB,
                              bool a_isAvailable,
                              bool useBg = true)
    {
        mSeries = a_series;
        mMapScale = a_mapScale;
        mMapIndex = a_index;

        if(useBg == true)
        {
            JALTAROImage atlas = ResourceManager.LoadImage("MAPCOMMON").Image;
            mBGImage = Util.CreateGameObject("BG" + (a_index + 1), gameObject).AddComponent<SMEventBG>();
                mBGImage.Active(atlas, "null", Vector3.zero, mMapScale);
        }
        else
        {
            mBGImage = null;
        }
        mMapAccessoryCallback  = a_accessoryCB;
        mMapRoadBlockCallback  = a_roadblockCB;
        mMapStrayUserCallback  = a_snsCB;
        mMapChangeCallback     = a_mapChangeCB;
        mIsAvailable = a_isAvailable;
    }

    /// <summary>
    /// Runs only once Active has added spawn points. Frame time accumulates, and after more than 5
    /// seconds the timer resets to 0, discarding any overshoot, and one object spawns. At 60 fps
    /// that is roughly one spawn every 300 frames.
    /// </summary>
    protected override void Update()
    {
        if (mMovableObjectSpawnList.Count > 0)
        {
            mMovableObjectSpawnTime += Time.deltaTime;
            if (mMovableObjectSpawnTime > 5.0f)
            {
                mMovableObjectSpawnTime = 0;

                // The integer Random.Range excludes its upper bound, so roll is always a valid
                // index from 0 to Count - 1. The same roll is also passed to the object's Init.
                int roll = Random.Range(0, mMovableObjectSpawnList.Count);
                MovableObjectSpawn spawn = mMovableObjectSpawnList[roll];

                MapMovableObject movable = Util.CreateGameObject("MovableObject", mGameState.MapPageRoot)
                                               .AddComponent<MapMovableObject>();

                float direction = 0;
                bool rotate = true;
                // A positive AngleRange gives a fixed random heading centred on 0 with rotation
                // off; for example, 90 gives a value between -45 and 45. Otherwise the heading is
                // 0 and rotate stays true.
                if (spawn.AngleRange > 0.0f)
                {
                    direction = Random.Range(-spawn.AngleRange / 2, spawn.AngleRange / 2);
                    rotate = false;
                }

                string animeKey = GetMovableAnimeKey(mSeries, mMapIndex, spawn.AnimeKey);
                movable.Init(0, spawn.AnimeKey, spawn.Atlas, spawn.Position.x, spawn.Position.y,
                                 Vector3.one, direction, roll, mMapIndex, mSeries, rotate, animeKey, 0f);
                movable.SetDisappearedCallback(OnMovableObjectDisappearedCallback);
                mMapMovableObjectList.Add(movable);
            }
        }
    }

    /// <summary>
    /// IsActiveLoading is true from the start until the very end, so callers can poll it. Each
    /// category follows the same pattern: start its loads, poll LoadState with one-frame yields
    /// until every load is DONE, then create the objects. Categories with empty lists load nothing.
    /// </summary>
    public override IEnumerator Active(SMMapSsData a_mapSsData, int a_mapIndex, bool a_inPlayer)
    {
        List<SsMapEntity> accessoryList       = a_mapSsData.GetAccessoryListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapEntityList       = a_mapSsData.GetMapEntityListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapRBList           = a_mapSsData.GetMapRBListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapERBList          = a_mapSsData.GetMapERBListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapEmitterList      = a_mapSsData.GetMapEmitterListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapMovableList      = a_mapSsData.GetMapMoveObjectListInMapIndex(a_mapIndex);
        List<SsMapEntity> strayUserList       = a_mapSsData.GetMapStrayUserListInMapIndex(a_mapIndex);
        List<SsMapEntity> silhouetteList      = a_mapSsData.GetMapSilhouetteListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapSignList         = a_mapSsData.GetMapSignListInMapIndex(a_mapIndex);
        List<SsMapEntity> mapMaskList         = a_mapSsData.GetMapMaskListInMapIndex(a_mapIndex);

        IsActiveLoading = true;

        // Kept for MakeStrayUser, which runs near the end of this coroutine.
        mStrayUserEntityList = strayUserList;

        string map_key = GetMapImageKey();
        NGUITools.SetActive(gameObject, true);

        // The map atlas and the MAP_END animation start loading here. MAP_END is waited on only if
        // the end marker is needed, and the emitters below are built while the atlas is still
        // loading.
        ResImage mapRes = ResourceManager.LoadImageAsync(map_key, false);
        ResSsAnimation endAnime = ResourceManager.LoadSsAnimationAsync("MAP_END", true);

		for(int i=0; i<mapEmitterList.Count; ++i)
		{
			SsMapEntity entity = mapEmitterList[i];

			EnvParticle accesory = CreateMapEmitter(entity.MapOffsetCounter,
                                                    entity.AnimeKey,
                                                    entity.Position,
                                                    entity.Scale,
                                                    false);
			mMapEmitterList.Add(accesory);
		}

		// Nothing below this point may use mapRes.Image until the load reports DONE.
		while(mapRes.LoadState!=ResourceInstance.LOADSTATE.DONE)
        {
			yield return 0;
		}

        JALTAROImage atlasMap = mapRes.Image;
        if (mBGImage != null)
        {
            // Replaces the placeholder set in Init with the map's own sprite from the event atlas,
            // placed at the base map depth.
            mBGImage.Active(atlasMap, string.Format(EVENT_IMAGE_NAME, mMapIndex + 1), new Vector3(0, 0, Def.MAP_BASE_Z), mMapScale);
        }

        // All four accessory animation variants are loaded together. With series string S and map
        // index 0 they are "MAP_S_ACCESSORY_1" plus the _TAP, _TAPLOCK and _LOCK forms.
        if (accessoryList.Count > 0)
        {
            string animeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);
            ResSsAnimation accessoryAnime = ResourceManager.LoadSsAnimationAsync(animeKey, true);
            ResSsAnimation accessoryAnimeUnlocked = ResourceManager.LoadSsAnimationAsync(animeKey + "_TAP", true);
            ResSsAnimation accessoryAnimeUnlocking = ResourceManager.LoadSsAnimationAsync(animeKey + "_TAPLOCK", true);
            ResSsAnimation accessoryAnimeLocked = ResourceManager.LoadSsAnimationAsync(animeKey + "_LOCK", true);

            while (accessoryAnime.LoadState != ResourceInstance.LOADSTATE.DONE
            || accessoryAnimeUnlocked.LoadState != ResourceInstance.LOADSTATE.DONE
            || accessoryAnimeUnlocking.LoadState != ResourceInstance.LOADSTATE.DONE
            || accessoryAnimeLocked.LoadState != ResourceInstance.LOADSTATE.DONE)
            {
                yield return 0;
            }

            for (int i = 0; i < accessoryList.Count; i++)
            {
                SsMapEntity entity = accessoryList[i];

                // getting accessory info
                if (entity.EnableDisplay == false)
                {
                    continue;
                }

                // The lookup uses the player's current series and event with this part's course
                // ID, and the entity's AnimeKey serves as the accessory key.
                AccessoryData accessory_data = mGame.GetAccessoryData(mGame.mPlayer.Data.CurrentSeries,
                                                                      mGame.mPlayer.Data.CurrentEventID,
                                                                      mCourseID,
                                                                      entity.AnimeKey);
                EventAccessory offset_accessory = CreateMapAccessory(entity.MapOffsetCounter,
                                                               string.Empty,
                                                               accessory_data,
                                                               atlasMap,
                                                               entity.Position,
                                                               entity.Scale);
                mMapAccessoryList.Add(offset_accessory);
            }
        }
        // One list is reused for every later batch and cleared before each one, so a wait only
        // covers that batch's loads.
        List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

        for(int i=0; i<mapEntityList.Count; ++i)
	    {
		    SsMapEntity entity = mapEntityList[i];
			string animeKey = entity.AnimeKey;
		    ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animeKey,true);
			asyncList.Add(entityAnime);
	    }

		// The loads run side by side, so waiting in list order still ends when the slowest one
		// finishes.
		for(int i=0; i<asyncList.Count; ++i)
		{
			while(asyncList[i].LoadState!=ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}

		for(int i=0; i<mapEntityList.Count; ++i)
		{
			SsMapEntity entity = mapEntityList[i];
			MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, entity.AnimeKey,atlasMap, entity.Position,entity.Scale);
			mMapEntityList.Add(accesory);
		}


        // This is the same atlas as atlasMap; road blocks receive it under this name.
        JALTAROImage atlasCommon = mapRes.Image;

        if (mapRBList.Count > 0)
        {
            asyncList.Clear();

            string animeKey = GetEventRBAnimeKey(mSeries, mMapIndex);

            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCK", true));
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey + "_UNLOCKED", true));

            for (int i = 0; i < asyncList.Count; i++)
            {
                while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
                {
                    yield return 0;
                }
            }

            int next_roadblock_level = mGame.mPlayer.NextRoadBlockLevel;
            for (int i = 0; i < mapRBList.Count; i++)
            {
                SsMapEntity entity = mapRBList[i];
                // For road block entities, AnimeKey holds a route order number. It is parsed with
                // the invariant culture so that a value such as "1.5" reads the same on any device
                // locale. A non-numeric key throws FormatException and stops the coroutine.
                float order = float.Parse(entity.AnimeKey, System.Globalization.CultureInfo.InvariantCulture);
                bool isUnlocked = true;

                int road_level = Def.GetStageNoByRouteOrder(order);
                // A road block counts as unlocked only when its stage level is below the player's
                // next road block level. For example, with a next level of 300, a block at 300
                // stays locked and a block at 200 is unlocked.
                if (next_roadblock_level <= road_level)
                {
                    isUnlocked = false;
                }

                SMMapPageData mapData = mSMMapPageData;
                SMEventRoadBlockSetting setting = null;
                int main;
                int sub;
                // Only the main stage number is matched here. The first dictionary entry with that
                // main number wins, and if it is not an SMEventRoadBlockSetting, the cast yields
                // null and the entity is skipped.
                Def.SplitStageNo(road_level,out main,out sub);
                foreach (KeyValuePair<string,SMRoadBlockSetting>kv in mapData.RoadBlockDataList)
                {
                    SMRoadBlockSetting s = kv.Value;
                    if (s.mStageNo == main)
                    {
                        setting = s as SMEventRoadBlockSetting;
                        break;
                    }
                }

                if (setting == null)
                {
                    continue;
                }

                MapRoadBlock accesory = CreateRoadBlock(entity.MapOffsetCounter,
                                                        entity.AnimeKey,
                                                        setting,
                                                        atlasCommon,
                                                        entity.Position,
                                                        entity.Scale,
                                                        isUnlocked,
                                                        entity.Angle);
                mMapRBList.Add(accesory);
            }
        }
        // Holds the player's save data for the current event. The event road block pass below
        // reads and updates it.
        PlayerEventData eventData;
        mGame.mPlayer.Data.GetMapData(mGame.mPlayer.Data.CurrentSeries, mGame.mPlayer.Data.CurrentEventID, out eventData);

        bool isUpdate = false;
        if (mapERBList.Count > 0)
        {
            asyncList.Clear();

            // Event road blocks use the ROADBLOCK2 key family, and only its _LOCK and _UNLOCK
            // animations are preloaded.
            string animeKey = GetEventRBAnimeKey2(mSeries, mMapIndex) + "_LOCK";
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            animeKey = GetEventRBAnimeKey2(mSeries, mMapIndex) + "_UNLOCK";
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            for (int i = 0; i < asyncList.Count; i++)
            {
                while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
                {
                    yield return 0;
                }
            }

            for (int i = 0; i < mapERBList.Count; i++)
            {
                SsMapEntity entity = mapERBList[i];
                float order = float.Parse(entity.AnimeKey, System.Globalization.CultureInfo.InvariantCulture);

                SMEventPageData eventPageData = mSMMapPageData as SMEventPageData;
                List<SMRoadBlockSetting> courseRoadBlockList = eventPageData.GetRoadBlocks(mCourseID);

                int stageNo = Def.GetStageNoByRouteOrder(order);
                SMEventRoadBlockSetting setting = null;
                // Unlike the pass above, this matches the full stage number, main and sub
                // together, against this course's road block list only.
                for (int x = 0; x < courseRoadBlockList.Count; x++)
                {
                    SMEventRoadBlockSetting roadblock = courseRoadBlockList[x] as SMEventRoadBlockSetting;
                    int roadStageNo = Def.GetStageNo(roadblock.mStageNo, roadblock.mSubNo);
                    if (roadStageNo == stageNo)
                    {
                        setting = roadblock;
                        break;
                    }
                }

                // Cases: a zero UnlockStars creates no object and instead unlocks the accessory
                // and marks the block in course data. With a nonzero UnlockStars, a locked
                // accessory gives a visible block; an unlocked accessory gives a block only while
                // the course data has not yet recorded it as unlocked.
                if (setting != null)
                {
                    if (setting.UnlockStars != 0)
                    {
                        if (mGame.mPlayer.IsAccessoryUnlock(setting.UnlockAccessoryID()))
                        {
                            PlayerMapData mapData = eventData.CourseData[mCourseID];
                            if (!mapData.IsUnlockedRoadBlock(setting.RoadBlockID))
                            {
                                int roadStageNo = Def.GetStageNo(setting.mStageNo, setting.mSubNo);
                                // The unlock is recorded only for the player's active course, and
                                // only once per stage thanks to the Contains check. After
                                // recording, the changed course data is written back, and isUpdate
                                // triggers one save after the loop.
                                if (mCourseID == eventData.CourseID &&
                                    mGame.mPlayer.UnlockedRBList.Contains(roadStageNo) == false)
                                {
                                    mGame.mPlayer.UnlockedRBList.Add(roadStageNo);
                                    mapData.UpdateUnlockedRoadBlock(setting.RoadBlockID);
                                    eventData.CourseData[mCourseID] = mapData;

                                    isUpdate = true;
                                }

                                animeKey = GetEventRBAnimeKey2(mSeries, mMapIndex);
                                EventRoadBlock accesory = CreateEventRoadBlock(entity.MapOffsetCounter,
                                                                               entity.AnimeKey,
                                                                               setting,
                                                                               atlasCommon,
                                                                               entity.Position,
                                                                               entity.Scale,
                                                                               false,
                                                                               entity.Angle,
                                                                               animeKey);
                                mEventRBList.Add(accesory);
                            }
                        }
                        else
                        {
                            animeKey = GetEventRBAnimeKey2(mSeries, mMapIndex);
                            EventRoadBlock accesory = CreateEventRoadBlock(entity.MapOffsetCounter,
                                                                           entity.AnimeKey,
                                                                           setting,
                                                                           atlasCommon,
                                                                           entity.Position,
                                                                           entity.Scale,
                                                                           false,
                                                                           entity.Angle,
                                                                           animeKey);
                            mEventRBList.Add(accesory);
                        }
                    }
                    else
                    {

                        mGame.mPlayer.UnlockAccessory(setting.UnlockAccessoryID());
                        PlayerMapData mapData = eventData.CourseData[mCourseID];
                        mapData.UpdateUnlockedRoadBlock(setting.RoadBlockID);

                    }
                }
            }

            

            
        }
        // Saved at most once, after all event road blocks are processed, and only if some unlock
        // was recorded above.
        if (isUpdate)
        {
            mGame.mPlayer.Data.SetMapData(eventData.EventID, eventData);
        }

        if (mapSignList.Count > 0)
        {
            asyncList.Clear();

            // With the course's sign key K, the preloaded animations are K_LOCK, K_UNLOCK and
            // K_UNLOCK_IDLE.
            string animeKey = GetSignAnimeKey(mSeries, mMapIndex) + "_LOCK";
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            animeKey = GetSignAnimeKey(mSeries, mMapIndex) + "_UNLOCK";
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            animeKey = GetSignAnimeKey(mSeries, mMapIndex) + "_UNLOCK_IDLE";
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            for (int i = 0; i < asyncList.Count; i++)
            {
                while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
                {
                    yield return 0;
                }
            }

            for (int i = 0; i < mapSignList.Count; i++)
            {
                SsMapEntity entity = mapSignList[i];
                EventSign accesory = CreateSign(entity.MapOffsetCounter,
                                                entity.AnimeKey,
                                                atlasMap,
                                                entity.Position,
                                                entity.Scale);
                mMapSignList.Add(accesory);
            }
        }

        if (mapMaskList.Count > 0)
        {
            asyncList.Clear();

            string animeKey = GetMaskAnimeKey(mSeries, mMapIndex);
            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            for (int i = 0; i < asyncList.Count; i++)
            {
                while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
                {
                    yield return 0;
                }
            }

            for (int i = 0; i < mapMaskList.Count; i++)
            {
                SsMapEntity entity = mapMaskList[i];
                // Every mask is created in its locked state.
                bool isLock = true;
                MapMask accesory = CreateMask(entity.MapOffsetCounter,
                                              entity.AnimeKey,
                                              atlasMap,
                                              entity.Position,
                                              entity.Scale,
                                              isLock);
                mMapMaskList.Add(accesory);
            }
        }

        // Each spawn point's animation key is built from the series, the map number and the
        // entity's name. These spawn points feed the timer in Update.
        asyncList.Clear();
        for (int i = 0; i < mapMovableList.Count; i++)
        {
            SsMapEntity entity = mapMovableList[i];
            string animeKey = GetMovableAnimeKey(mSeries, mMapIndex, entity.AnimeKey);
            ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animeKey, true);
            asyncList.Add(entityAnime);
        }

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
            MovableObjectSpawn spawn = CreateMovableObjectSpawn(entity.MapOffsetCounter,
                                                                entity.AnimeKey,
                                                                atlasMap,
                                                                entity.Position,
                                                                entity.Angle);
            mMovableObjectSpawnList.Add(spawn);
            // Yields one frame per spawn point so that setup is spread over several frames.
            yield return 0;
        }

        MakeStrayUser(a_inPlayer);

        // The end marker is created only for a map that is not available, and only once.
        // OpenNewArea later reads its position.
        if (mIsAvailable == false && mMapEndAnime == null)
        {
                while (endAnime.LoadState != ResourceInstance.LOADSTATE.DONE)
                {
                    yield return 0;
                }
                mMapEndAnime = Util.CreateLoopAnime("MapEnd" + (mMapIndex + 1), "MAP_END", gameObject,
                                               new Vector3(0, 0, Def.MAP_END_Z), Vector3.one, 0, 0.0f, false, null);
        }

        // retry point yield
        yield return 0;

        asyncList.Clear();
        // The EnableDisplay filter is repeated in the creation loop below, so only displayed
        // silhouettes are loaded and created.
        for(int i=0; i<silhouetteList.Count; ++i)
        {
            SsMapEntity entity = silhouetteList[i];

            if (!entity.EnableDisplay)
            {
                continue;
            }

            string animName = "SILHOUETTE_" + entity.AnimeKey;
            ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName,true);
            asyncList.Add(entityAnime);
        }

        for(int i=0; i<asyncList.Count; ++i)
        {
            while(asyncList[i].LoadState!=ResourceInstance.LOADSTATE.DONE)
            {
                yield return 0;
            }
        }

        for(int i=0; i<silhouetteList.Count; ++i)
        {
            SsMapEntity entity = silhouetteList[i];

            if (!entity.EnableDisplay)
            {
                continue;
            }

            string animName = "SILHOUETTE_" + entity.AnimeKey;

            Vector3 pos = entity.Position;
            // Silhouettes keep their x and y, get a fixed depth, and go into the same list as
            // ordinary map entities.
            pos.z = Def.MAP_SILHOUETTE_Z;
            MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter,
                                                 animName,
                                                 atlasMap,
                                                 pos,
                                                 entity.Scale);
            mMapEntityList.Add(accesory);

            // retry point yield
            yield return 0;
        }

        // The last step of loading. An exception earlier in the coroutine leaves this flag true.
        IsActiveLoading = false;

        yield return 0;
    }

    public EventSign CreateSign(int counter,string animeName,JALTAROImage atlas,Vector3 pos,Vector3 scale)
    {
        // Every sign on this map gets the same object name, "Sign" plus the map index. The course
        // ID is set before Init.
        EventSign sign = Util.CreateGameObject("Sign" + mMapIndex, gameObject).AddComponent<EventSign>();
        sign.SetCourseID(mCourseID);
        sign.Init(counter, animeName, atlas, pos.x, pos.y, scale, mMapIndex, GetSignAnimeKey(mSeries,mMapIndex));

        return sign;
    }

    public override MapRoadBlock CreateRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data,
                                                 JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle)
    {
        float angle = a_angle;
        // Standard road blocks become star road blocks. The course is set before Init, and taps go
        // to the road block callback given to Init.
        EventStarRoadBlock starroadBlock = Util.CreateGameObject("RB" + counter, gameObject).AddComponent<EventStarRoadBlock>();
        starroadBlock.SetCourseID(mCourseID);
        starroadBlock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, GetEventRBAnimeKey(mSeries, mMapIndex));
        starroadBlock.SetPushedCallback(mMapRoadBlockCallback);
        return starroadBlock;
    }

    /// <summary>
    /// Linear search that returns the first event road block whose combined main and sub stage
    /// number equals a_stage, or null if none matches.
    /// </summary>
    public EventRoadBlock GetEventRoadBlock(int a_stage)
    {
        for (int i = 0; i < mEventRBList.Count; i++)
        {
            int stageNo = Def.GetStageNo(mEventRBList[i].mData.mStageNo,
                                         mEventRBList[i].mData.mSubNo);
            if (stageNo == a_stage)
            {
                return mEventRBList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Searches only the event road blocks created from event road block entities, matching main
    /// and sub numbers separately. The first match plays its unlock animation and the method
    /// returns true; no match returns false.
    /// </summary>
    public override bool UnlockRoadBlock(int a_roadStage)
    {
        int mainStageNo;
        int subStageNo;
        Def.SplitStageNo(a_roadStage, out mainStageNo, out subStageNo);

        foreach (EventRoadBlock road in mEventRBList)
        {
            if (road.mData.mStageNo == mainStageNo &&
                road.mData.mSubNo == subStageNo)
            {
                road.UnlockAnime();
                return true;
            }
        }

        return false;
    }

    public EventRoadBlock CreateEventRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data,
                                                 JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle, string a_animeKey)
    {
        float angle = a_angle;
        // Named by road block ID and given a null pushed callback. Debug info is attached only
        // when the debug dialog is enabled.
        EventRoadBlock eventroadBlock = Util.CreateGameObject("RB" + a_data.RoadBlockID, gameObject).AddComponent<EventRoadBlock>();
        eventroadBlock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, a_animeKey);
        eventroadBlock.SetPushedCallback(null);

        if(GameMain.USE_DEBUG_DIALOG)
        {
            eventroadBlock.SetDebugInfo(a_data);
        }

        return eventroadBlock;
    }

    public EventAccessory CreateMapAccessory(int counter, string animeName, AccessoryData data,
                                              JALTAROImage atlas, Vector3 pos, Vector3 scale)
    {
        bool unlocked = false;
        // The unlocked state comes from the player's accessory record for data.Index, read at the
        // moment the accessory is created.
        if (mGame.mPlayer.IsAccessoryUnlock(data.Index))
        {
            unlocked = true;
        }

        EventAccessory accessory = Util.CreateGameObject("Accessory" + data.Index, gameObject).AddComponent<EventAccessory>();
        accessory.SetCourseID(mCourseID);
        string animeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);
        accessory.Init(counter, animeName, data, atlas, pos.x, pos.y, scale, unlocked, mMapIndex, mSeries, animeKey);
        accessory.SetPushedCallback(mMapAccessoryCallback);

        if(GameMain.USE_DEBUG_DIALOG)
        {
            accessory.SetDebugInfo(data);
        }

        return accessory;
    }

    /// <summary>
    /// Assumes the page data is SMEventPageData; any other type makes the cast null and this line
    /// throws.
    /// </summary>
    protected int GetEventID()
    {
        SMEventPageData eventPageData = mSMMapPageData as SMEventPageData;
        return eventPageData.EventID;
    }

    /// <summary>
    /// The atlas key comes straight from the event's setting, whatever the series.
    /// </summary>
    public override string GetMapImageKey()
    {
        string series = Def.SeriesPrefix[mSeries];
        SMEventPageData eventPageData = mSMMapPageData as SMEventPageData;
		return eventPageData.EventSetting.MapAtlasKey;
    }

    public override string GetMapAccessoryAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // With series string S, map index 0 gives "MAP_S_ACCESSORY_1".
        string aniKey = string.Format("MAP_{0}_ACCESSORY_{1}", series, a_mapIndex + 1);
        return aniKey;
    }

    public override string GetButtonAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // The format has no {1}, so every map index gets the same key, "MAP_S_STAGEBUTTON".
        string aniKey = string.Format("MAP_{0}_STAGEBUTTON", series, a_mapIndex + 1);
        return aniKey;
    }

    public override string GetLineAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // Again no {1}, so the key "MAP_S_LINE" is shared by all map indexes.
        string aniKey = string.Format("MAP_{0}_LINE", series, a_mapIndex + 1);
        return aniKey;
    }

    public string GetEventRBAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // Key for standard star road blocks; it is the same for every map index.
        string aniKey = string.Format("MAP_{0}_ROADBLOCK", series, a_mapIndex + 1);
        return aniKey;
    }

    public string GetEventRBAnimeKey2(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // Key family for event road blocks; Active appends _LOCK or _UNLOCK to it when preloading.
        string aniKey = string.Format("MAP_{0}_ROADBLOCK2", series, a_mapIndex + 1);
        return aniKey;
    }

    public override string GetSignAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        SMEventPageData eventPageData = mSMMapPageData as SMEventPageData;
        string seriees = Def.GetSeriesString(a_series, GetEventID());
        int nowCourseId = mCourseID;
        // The result depends only on the course's setting. The series string and a_mapIndex do not
        // change it, and a course ID missing from EventCourseList fails here.
        SMEventCourseSetting courseSetting = eventPageData.EventCourseList[nowCourseId];
        string aniKey = courseSetting.SignAnimeKey;
        return aniKey;
    }

    public override string GetMaskAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // With series string S, map index 2 gives "MAP_S_MASK_3".
        string aniKey = string.Format("MAP_{0}_MASK_{1}", series, a_mapIndex + 1);
        return aniKey;
    }

    public override string GetMovableAnimeKey(Def.SERIES a_series, int a_mapIndex, string a_name)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // With series string S, map index 0 and the name X, this gives "MAP_MOVE_S_1_X".
        string aniKey = string.Format("MAP_MOVE_{0}_{1}_", series, a_mapIndex + 1) + a_name;
        return aniKey;
    }

    public override void OpenNewArea()
    {
        // Needs the end marker that Active creates only for an unavailable map; the unlock
        // animation replays at that same height.
        float posY = mMapEndAnime.transform.localPosition.y;

        OpenNewAreaHide();

        Util.CreateOneShotAnime("MapEndUnlock" + (mMapIndex + 1), "MAP_END_UNLOCK", gameObject,
                                new Vector3(0, posY, Def.MAP_END_Z), Vector3.one, 0, 0.0f, true, null);
    }
}

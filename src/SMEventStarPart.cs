/*
 * Shows one page of an event course map, with stages drawn as stars and every object placed from
 * the map sheet data. Init stores the series, index, scale and tap callbacks, and can add a
 * placeholder background. Active is a coroutine that requests the map atlas and animations
 * asynchronously and yields frames until they load. It then builds emitters, accessories, map
 * entities, roadblocks, masks, movable spawn points, stray users and silhouettes, keeping
 * IsActiveLoading true throughout. Update then spawns movable objects from the stored spawn
 * points, and SetCourseID should come before Active because the course ID selects accessory data,
 * roadblock settings, mask rules and the sign key.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// EVENTマップを表示 ステージを星で表示
/// 配置はマップのシートを利用して配置
/// </summary>
public class SMEventStarPart : SMMapPart
{
    /// <summary>
    /// Sprite name of the event map inside the map atlas, with the number written in two digits:
    /// map index 0 becomes "event_map_01" and index 11 becomes "event_map_12".
    /// </summary>
    protected const string EVENT_IMAGE_NAME = "event_map_{0:00}";
    /// <summary>
    /// Course chosen through SetCourseID, and 0 until it is set. It is handed to the signs,
    /// roadblocks and accessories this part creates, and it selects the course's map setting,
    /// roadblock list and sign key.
    /// </summary>
    private short mCourseID;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SMEventStarPart()
    {
    }

    /// <summary>
    ///  コース番号をセット
    /// </summary>
    public void SetCourseID(short a_couseID)
    {
        mCourseID = a_couseID;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(
        Def.SERIES a_series,
        int a_index,
        Vector3 a_mapScale,
        MapAccessory.OnPushed a_accessoryCB,
        MapRoadBlock.OnPushed a_roadblockCB,
        MapSNSIcon.OnPushed a_snsCB,
        ChangeMapButton.OnPushed a_mapChangeCB,
        bool a_isAvailable,
        bool useBg = true
    )
    {
        mSeries = a_series;
        mMapScale = a_mapScale;
        mMapIndex = a_index;

        // マップのベース画像の作成
        if (useBg)
        {
            // The background starts from the shared MAPCOMMON atlas with the sprite name "null".
            // Active replaces it with the event map sprite once the event atlas has loaded.
            JALTAROImage atlas = ResourceManager.LoadImage("MAPCOMMON").Image;
            mBGImage = Util.CreateGameObject("BG" + (a_index + 1), this.gameObject).AddComponent<SMEventBG>();
            mBGImage.Active(atlas, "null", Vector3.zero, mMapScale);
        }
        else
        {
            // With no background, Active skips the base image step because mBGImage is null.
            mBGImage = null;
        }

        // 各種イベントハンドラの登録
        mMapAccessoryCallback = a_accessoryCB;
        mMapRoadBlockCallback = a_roadblockCB;
        mMapStrayUserCallback = a_snsCB;
        mMapChangeCallback = a_mapChangeCB;
        // OpenNewAreaHide later forces this flag to true when a new area opens.
        mIsAvailable = a_isAvailable;
    }

    /// <summary>
    /// Does nothing until Active has filled mMovableObjectSpawnList. After that the timer adds up
    /// deltaTime and resets to 0 once it passes 5 seconds, so about one object appears every 5
    /// seconds.
    /// </summary>
    protected override void Update()
    {
        // 5秒ごとに動くオブジェクトを出現させる
        if (mMovableObjectSpawnList.Count > 0)
        {
            mMovableObjectSpawnTime += Time.deltaTime;
            if (mMovableObjectSpawnTime > 5f)
            {
                mMovableObjectSpawnTime = 0.0f;
                // The integer Random.Range excludes its upper bound, so the index always falls
                // within 0 to Count-1.
                int movableIndex = UnityEngine.Random.Range(0, mMovableObjectSpawnList.Count);
                SMMapPart.MovableObjectSpawn spawn = mMovableObjectSpawnList[movableIndex];

                MapMovableObject obj = Util.CreateGameObject("MovableObject", mGameState.MapPageRoot).AddComponent<MapMovableObject>();
                float angle = 0.0f;
                bool flipUV = true;
                // With a positive AngleRange the angle is picked evenly within plus or minus half
                // the range, so 30 gives -15 to 15 and the sprite is not flipped. A range of 0 or
                // less gives angle 0 with flipUV true.
                if (spawn.AngleRange > 0.0f)
                {
                    angle = UnityEngine.Random.Range(-spawn.AngleRange / 2, spawn.AngleRange / 2);
                    flipUV = false;
                }
                // This builds the same key that Active preloaded for this spawn, for example
                // "MAP_MOVE_<series>_1_" plus the name when the map index is 0.
                string animeKey = GetMovableAnimeKey(mSeries, mMapIndex, spawn.AnimeKey);
                obj.Init(0, spawn.AnimeKey, spawn.Atlas, spawn.Position.x, spawn.Position.y, Vector3.one,
                         angle, movableIndex, mMapIndex, mSeries, flipUV, animeKey, 0.0f);

                obj.SetDisappearedCallback(OnMovableObjectDisappearedCallback);
                mMapMovableObjectList.Add(obj);
            }
        }
    }

    /// <summary>
    ///  起動呼び出すとどかんと表示
    /// </summary>
    public override IEnumerator Active(SMMapSsData a_mapSsData, int a_mapIndex, bool a_inPlayer)
    {
        // 表示するオブジェクトのリストを取得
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

        // UserEmblem 表示のため yield が必要なので勘弁してくだされ <(_ _)>
        IsActiveLoading = true;

        // The stray user entities are kept on the instance before any yield, for later stray user
        // handling.
        mStrayUserEntityList = strayUserList;

        // 最後に必要なSS
        string map_key = GetMapImageKey();

        NGUITools.SetActive(this.gameObject, true);
        // The map atlas and the MAP_END animation are requested before the emitters are built, so
        // the atlas loads while emitter creation goes on. Nothing reads atlasMap until the wait
        // below finishes.
        ResImage mapRes = ResourceManager.LoadImageAsync(map_key, false);
        ResSsAnimation endAnime = ResourceManager.LoadSsAnimationAsync("MAP_END", true);

        // イベント発生オブジェクト(ニャンチョイスとか、現状のイベント表示処理のままならアイテム発生などもこれ。つか基本的に全部こっち)
        for (int i = 0; i < mapEmitterList.Count; i++)
        {
            SsMapEntity entity = mapEmitterList[i];
            // Emitters do not take the map atlas, so they can be created before the atlas load
            // finishes.
            SMMapPart.EnvParticle accesory = CreateMapEmitter(entity.MapOffsetCounter, entity.AnimeKey, entity.Position, entity.Scale, false);
            mMapEmitterList.Add(accesory);
        }

        // マップ画像のロードを待つ
        while (mapRes.LoadState != ResourceInstance.LOADSTATE.DONE)
        {
            // Each check that is not DONE yields for one frame, so the coroutine polls once per
            // frame.
            yield return 0;
        }

        JALTAROImage atlasMap = mapRes.Image;

        // ベース画像の作成
        if (mBGImage != null)
        {
            // Swaps the placeholder for this page's sprite from the event atlas, placed at
            // MAP_BASE_Z. For example, mMapIndex 2 gives "event_map_03".
            mBGImage.Active(atlasMap, string.Format(EVENT_IMAGE_NAME, mMapIndex + 1), new Vector3(0.0f, 0.0f, Def.MAP_BASE_Z), mMapScale);
        }

        // アクセサリ
        if (accessoryList.Count > 0)
        {
            // Four animation variants are requested together: base, _TAP, _TAPLOCK and _LOCK. No
            // accessory is created until all four are DONE.
            string accessoryAnimeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);

            ResSsAnimation accessoryAnime = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey, true);
            ResSsAnimation accessoryAnimeTap = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAP", true);
            ResSsAnimation accessoryAnimeTapLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAPLOCK", true);
            ResSsAnimation accessoryAnimeLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_LOCK", true);

            while (accessoryAnime.LoadState != ResourceInstance.LOADSTATE.DONE ||
                   accessoryAnimeTap.LoadState != ResourceInstance.LOADSTATE.DONE ||
                   accessoryAnimeTapLock.LoadState != ResourceInstance.LOADSTATE.DONE ||
                   accessoryAnimeLock.LoadState != ResourceInstance.LOADSTATE.DONE)
            {
                yield return 0;
            }

            for (int i = 0; i < accessoryList.Count; i++)
            {
                // アクセサリはアニメで制御＆タップ可能判定を出す
                SsMapEntity entity = accessoryList[i];

                // Entities flagged as not displayed get no accessory object.
                if (!entity.EnableDisplay)
                {
                    continue;
                }

                // Here the entity's AnimeKey is used as the accessory identifier, together with
                // the player's current series, current event and this course. That is why
                // CreateMapAccessory receives an empty animation name.
                AccessoryData data = mGame.GetAccessoryData(mGame.mPlayer.Data.CurrentSeries,
                                                            mGame.mPlayer.Data.CurrentEventID,
                                                            mCourseID,
                                                            entity.AnimeKey);

                EventAccessory accessory = CreateMapAccessory(entity.MapOffsetCounter, string.Empty, data, atlasMap, entity.Position, entity.Scale);
                mMapAccessoryList.Add(accessory);
            }
        }

        // マップ画像上の部品
        // アニメの事前ロードを行うためのリンと待ち処理を方針を踏んでいます
        {
            // Every entity animation is requested first and then awaited in list order. The loads
            // overlap, and entities are built only after all of them are DONE.
            List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

            for (int i = 0; i < mapEntityList.Count; i++)
            {
                // リソース管理がリファレンスカウンタから管理方式ではなく、リストで登録されたものを削除するような処理なので
                // プレハブからアニメを突っ込んだりしない。
                SsMapEntity entity = mapEntityList[i];
                string animeKey = entity.AnimeKey;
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

            for (int i = 0; i < mapEntityList.Count; i++)
            {
                SsMapEntity entity = mapEntityList[i];

                MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale);
                mMapEntityList.Add(accesory);
            }
        }

        // Roadblocks draw from the same loaded map image as the other objects.
        JALTAROImage atlasCommon = mapRes.Image;

        // ロードマップ
        bool isMaskLock = true;

        if (mapRBList.Count > 0)
        {
            List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

            string animeKey = GetEventRBAnimeKey(mSeries, mMapIndex);

            // Three roadblock animations must be loaded before any roadblock exists: the base key,
            // _UNLOCK and _UNLOCKED.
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

            SMMapPageData mapData = mSMMapPageData;
            SMEventPageData eventPageData = mapData as SMEventPageData;

            SMEventMapSetting eventMapSetting = eventPageData.GetMap(mCourseID) as SMEventMapSetting;

            int nextRoadBlockLevel = mGame.mPlayer.NextRoadBlockLevel;

            for (int i = 0; i < mapRBList.Count; i++)
            {
                SsMapEntity entity = mapRBList[i];

                // For roadblock entities, AnimeKey holds a route order number rather than an
                // animation name. It is parsed with the invariant culture so a value like "1.5"
                // reads the same in any locale, and text that is not numeric throws
                // FormatException.
                float order = float.Parse(entity.AnimeKey, System.Globalization.CultureInfo.InvariantCulture);
                bool isUnlocked = true;

                int roadLevel = Def.GetStageNoByRouteOrder(order);

                int mainStage;
                int subStage;
                Def.SplitStageNo(roadLevel, out mainStage, out subStage);
                // A roadblock is unlocked only when the player's next roadblock level is above its
                // level. With a next level of 200, a roadblock at 200 stays locked and one at 100
                // is unlocked.
                if (nextRoadBlockLevel <= roadLevel)
                {
                    isUnlocked = false;
                }


                // 対応する道塞ぎを探す
                SMEventRoadBlockSetting setting = null;
                List<SMRoadBlockSetting> roadblocks = eventPageData.GetRoadBlocks(mCourseID);
                // Takes the first course roadblock setting whose mStageNo equals the main stage.
                // If none matches, or the match is not an SMEventRoadBlockSetting, setting stays
                // null and this entity gets no roadblock.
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


        // マスク(背景＋チャレンジ、キャラ報酬が対応)
        if (mapMaskList.Count > 0)
        {
            List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

            // All masks on a page share one animation, "MAP_<series>_MASK_<index+1>".
            string animeKey = GetMaskAnimeKey(mSeries, mMapIndex);

            asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));

            for (int i = 0; i < asyncList.Count; i++)
            {
                while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
                {
                    yield return 0;
                }
            }

            // チャレンジマスクのロック状態を計算
            SMMapPageData mapData = mSMMapPageData;
            SMEventPageData eventPageData = mapData as SMEventPageData;

            SMEventMapSetting eventMapSetting = eventPageData.GetMap(mCourseID) as SMEventMapSetting;
            int nextRoadBlockLevel = mGame.mPlayer.NextRoadBlockLevel;

            // Goes through the course's CharaGetRoadblock numbers and skips any that have no
            // setting. A single roadblock on this map index that the player has passed unlocks the
            // masks, and nothing relocks them later. For example, with next level 300 and a
            // roadblock level of 200 on this page, the masks are unlocked.
            List<short> rbNos = eventMapSetting.CharaGetRoadblock;
            for (short i = 0; i < rbNos.Count; ++i)
            {
                short no = rbNos[i];
                SMRoadBlockSetting s = eventPageData.GetRoadBlockByRBNo(no, mCourseID);

                if (s == null)
                {
                    continue;
                }


                // 見つかった道塞ぎのマップインデックスと、マスクのマップインデックスが一致したらチェック
                int mapIndex = a_mapSsData.GetMapIndex(s.RoadBlockLevel);

                // GetMapIndex maps the roadblock's level to a page, so only roadblocks placed on
                // this page affect this page's masks.
                if (mapIndex == mMapIndex)
                {
                    // ネクスト道塞ぎよりレベルが低かったらロックを解除
                    if (nextRoadBlockLevel > s.RoadBlockLevel)
                    {
                        isMaskLock = false;
                    }
                }
            }

            for (int i = 0; i < mapMaskList.Count; i++)
            {
                SsMapEntity entity = mapMaskList[i];
                // Every mask is created with the same lock state worked out above.
                MapMask accessory = CreateMask(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale, isMaskLock);
                mMapMaskList.Add(accessory);
            }
        }

        // 動くオブジェクト
        {
            List<ResSsAnimation> asyncList = new List<ResSsAnimation>();
            for (int i = 0; i < mapMovableList.Count; i++)
            {
                SsMapEntity entity = mapMovableList[i];
                // Each movable entity preloads the key Update will pass later, so spawned objects
                // find their animation already loaded.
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

                SMMapPart.MovableObjectSpawn spawn = CreateMovableObjectSpawn(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Angle);
                mMovableObjectSpawnList.Add(spawn);
                // Adds one frame per spawn point so creation is spread over frames. Update starts
                // spawning as soon as the list has entries.
                yield return 0;
            }
        }

        MakeStrayUser(a_inPlayer);
        yield return 0;

        {
            List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

            // シルエット(かげおにチャレンジのイベント＋ステージで規定のシルエット表示物のもの)
            for (int i = 0; i < silhouetteList.Count; i++)
            {
                SsMapEntity entity = silhouetteList[i];

                if (!entity.EnableDisplay)
                {
                    continue;
                }

                // Silhouette animations are named "SILHOUETTE_" plus the key. Both loops apply the
                // same EnableDisplay filter, so the loaded set matches the created set.
                string animName = "SILHOUETTE_" + entity.AnimeKey;
                ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName, true);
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

                if (!entity.EnableDisplay)
                {
                    continue;
                }

                string animName = "SILHOUETTE_" + entity.AnimeKey;
                Vector3 pos = entity.Position;
                // The sheet's z is replaced so silhouettes always sit at MAP_SILHOUETTE_Z.
                pos.z = Def.MAP_SILHOUETTE_Z;

                MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, animName, atlasMap, pos, entity.Scale);
                mMapEntityList.Add(accesory);

                yield return 0;
            }
        }

        // UserEmblem 表示のため yield が必要なので勘弁してくだされ <(_ _)>
        IsActiveLoading = false;
        yield return 0;
    }

    public override void Deactive()
    {
        // Masks are destroyed and the list cleared before base.Deactive. After this OpenNewArea
        // sees an empty list and touches no destroyed mask.
        for (int i = 0; i < mMapMaskList.Count; i++)
        {
            MapMask accessory = mMapMaskList[i];
            GameMain.SafeDestroy(ref accessory);
        }
        mMapMaskList.Clear();

        base.Deactive();
    }

    /// <summary>
    /// Returns the GameObject of the first roadblock whose opened accessory is of type PARTNER. It
    /// returns null when there are no roadblocks or none qualifies.
    /// </summary>
    public override GameObject IntroRoadblock()
    {
        GameObject result = null;
        if (mMapRBList.Count == 0)
        {
            return result;
        }

        for (int i = 0; i < mMapRBList.Count; ++i)
        {
            SMEventRoadBlockSetting setting = mMapRBList[i].mData as SMEventRoadBlockSetting;
            AccessoryData data = mGame.GetAccessoryData(setting.AccessoryIDOnOpened);
            if (data.AccessoryType == AccessoryData.ACCESSORY_TYPE.PARTNER)
            {
                return mMapRBList[i].gameObject;
            }
        }

        return result;
    }

    /// <summary>
    /// 看板の作成
    /// </summary>
    public EventSign CreateSign(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale)
    {
        // 看板の親を作る
        EventSign obj = Util.CreateGameObject("Sign" + mMapIndex, this.gameObject).AddComponent<EventSign>();

        // 初期化
        obj.SetCourseID(mCourseID);
        // The course ID is set before Init. The sign's animation key comes from the course
        // setting, not from the series or index.
        obj.Init(counter, animeName, atlas, pos.x, pos.y, scale, mMapIndex, GetSignAnimeKey(mSeries, mMapIndex));

        return obj;
    }

    /// <summary>
    /// マップ上に道塞ぎを作る
    /// </summary>
    public override MapRoadBlock CreateRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle)
    {
        EventStarRoadBlock obj;
        float angle = a_angle;
        // The object is named "RB" plus the counter and gets the course ID before Init. Taps go to
        // the roadblock callback given to Init.
        obj = Util.CreateGameObject("RB" + (counter), this.gameObject).AddComponent<EventStarRoadBlock>();
        obj.SetCourseID(mCourseID);
        obj.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, GetEventRBAnimeKey(mSeries, mMapIndex));
        obj.SetPushedCallback(mMapRoadBlockCallback);
        // Debug info is attached only when USE_DEBUG_DIALOG is on.
        if (GameMain.USE_DEBUG_DIALOG)
        {
            obj.SetDebugInfo(a_data);
        }
        return obj;
    }

    public EventRoadBlock GetEventRoadBlock(int a_stage)
    {
        for (int i = 0; i < mEventRBList.Count; i++)
        {
            // The stage number is rebuilt from the main and sub numbers of each entry. The method
            // returns the first entry that matches, or null if none does.
            int stage = Def.GetStageNo(mEventRBList[i].mData.mStageNo, mEventRBList[i].mData.mSubNo);
            if (stage == a_stage)
            {
                return mEventRBList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 道路の解放と、台座のアニメを再生する
    /// </summary>
    /// <param name="a_roadStage">三桁の台座番号。</param>
    /// <returns>a_roadStageで指定された台座のアニメが再生できればtrue, できなければfalse。</returns>
    public override bool UnlockRoadBlock(int a_roadStage)
    {
        // Delegates unchanged to the base class.
        return base.UnlockRoadBlock(a_roadStage);
    }

    /// <summary>
    /// マップ上に道塞ぎを作る
    /// </summary>
    public EventRoadBlock CreateEventRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle, string a_animeKey)
    {
        EventRoadBlock obj;
        float angle = a_angle;
        // Unlike CreateRoadBlock, the name comes from RoadBlockID, the animation key is given by
        // the caller, and no push callback is registered.
        obj = Util.CreateGameObject("RB" + (a_data.RoadBlockID), this.gameObject).AddComponent<EventRoadBlock>();
        obj.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, a_animeKey);
        obj.SetPushedCallback(null);
        return obj;
    }

    /// <summary>
    /// マップ上にアクセサリを作る
    /// </summary>
    public EventAccessory CreateMapAccessory(int counter, string animeName, AccessoryData data, JALTAROImage atlas, Vector3 pos, Vector3 scale)
    {
        bool isFound = false;
        // The accessory counts as found once the player has unlocked it by index, and that state
        // is passed into Init.
        if (mGame.mPlayer.IsAccessoryUnlock(data.Index))
        {
            isFound = true;
        }

        EventAccessory obj = Util.CreateGameObject("Accessory" + data.Index, this.gameObject).AddComponent<EventAccessory>();
        obj.SetCourseID(mCourseID);

        string key = GetMapAccessoryAnimeKey(mSeries, mMapIndex);

        obj.Init(counter, animeName, data, atlas, pos.x, pos.y, scale, isFound, mMapIndex, mSeries, key);
        obj.SetPushedCallback(mMapAccessoryCallback);
        if (GameMain.USE_DEBUG_DIALOG)
        {
            obj.SetDebugInfo(data);
        }
        return obj;
    }

    protected int GetEventID()
    {
        // Reads the event ID from the page data. Every key builder below uses it to form the
        // series string.
        SMEventPageData eventPageData = mSMMapPageData as SMEventPageData;
        return eventPageData.EventID;
    }

    /// <summary>
    /// マップ画像のキー名
    /// </summary>
    public override string GetMapImageKey()
    {
        string series = Def.SeriesPrefix[mSeries];

        SMEventPageData data = mSMMapPageData as SMEventPageData;
        // The atlas key comes entirely from the event setting, so every page of the event loads
        // the same atlas.
        return data.EventSetting.MapAtlasKey;
    }

    /// <summary>
    /// アクセサリ
    /// </summary>
    public override string GetMapAccessoryAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // Map pages are numbered from 1, so index 0 gives "MAP_<series>_ACCESSORY_1".
        string key = string.Format("MAP_{0}_ACCESSORY_{1}", series, a_mapIndex + 1);
        return key;
    }

    /// <summary>
    /// ステージボタン
    /// </summary>
    public override string GetButtonAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // The format has no {1} placeholder, so every map index of the event gets the same stage
        // button key. The line key below works the same way.
        string key = string.Format("MAP_{0}_STAGEBUTTON", series, a_mapIndex + 1);
        return key;
    }

    public override string GetLineAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        string key = string.Format("MAP_{0}_LINE", series, a_mapIndex + 1);
        return key;
    }

    /// <summary>
    /// イベントアンロードマップ
    /// </summary>
    public string GetEventRBAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // The key is the same for every map index. Active appends _UNLOCK and _UNLOCKED to it.
        string key = string.Format("MAP_{0}_ROADBLOCK", series, a_mapIndex + 1);
        return key;
    }

    public string GetEventRBAnimeKey2(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        string key = string.Format("MAP_{0}_ROADBLOCK2", series, a_mapIndex + 1);
        return key;
    }

    /// <summary>
    /// イベント看板
    /// </summary>
    public override string GetSignAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        SMEventPageData data = mSMMapPageData as SMEventPageData;

        string series = Def.GetSeriesString(a_series, GetEventID());

        int courseID = mCourseID;
        // The result depends only on mCourseID, which indexes EventCourseList directly. The series
        // and map index arguments do not change it.
        SMEventCourseSetting eventCourseSetting = data.EventCourseList[courseID];
        string key = eventCourseSetting.SignAnimeKey;
        return key;
    }

    /// <summary>
    /// マスクアニメのキー名
    /// </summary>
    public override string GetMaskAnimeKey(Def.SERIES a_series, int a_mapIndex)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // This key is per page. OpenNewArea appends _OPEN to play the opening animation.
        string key = string.Format("MAP_{0}_MASK_{1}", series, a_mapIndex + 1);
        return key;
    }

    public override string GetMovableAnimeKey(Def.SERIES a_series, int a_mapIndex, string a_name)
    {
        string series = Def.GetSeriesString(a_series, GetEventID());
        // Map index 1 with name N gives "MAP_MOVE_<series>_2_N".
        string key = string.Format("MAP_MOVE_{0}_{1}_", series, a_mapIndex + 1) + a_name;
        return key;
    }

    public override void OpenNewArea()
    {
        // マスク開放
        OpenNewAreaHide();

        if (mMapMaskList.Count > 0)
        {
            Util.CreateOneShotAnime("NewArea", GetMaskAnimeKey(mSeries, mMapIndex) + "_OPEN", this.gameObject, new Vector3(0, 0, Def.MAP_LENSFLARE_Z), Vector3.one, 0.0f, 0.0f, true, null);
            mMapMaskList[0].UnlockAnime();
        }
    }

    public override void OpenNewAreaHide()
    {
        mIsAvailable = true;
    }
}

public class SMEventStarRewardSetting : SMMapPageSettingBase
{
    public int StarNum;
    public int Reward;

    public SMEventStarRewardSetting()
    {
    }


    /// <summary>
    /// StarNum and Reward are written as two ints in this order. Deserialize reads them back in the
    /// same order, so the two methods must change together.
    /// </summary>
    public override void Serialize(JALTAROBinaryWriter a_writer)
    {
        a_writer.WriteInt(StarNum);
        a_writer.WriteInt(Reward);
    }

    public override void Deserialize(JALTAROBinaryReader a_reader)
    {
        StarNum = a_reader.ReadInt();
        Reward = a_reader.ReadInt();
    }
}

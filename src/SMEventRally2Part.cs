/*
 * Builds and runs one map page of a two-lap rally event. Init stores the series, index, scale and
 * tap callbacks, and can create a background. The Active coroutine then reads the entity lists for
 * its map index and waits for the map atlas and each animation set to load. It then creates
 * emitters, accessories, entities, road blocks, masks, movable-object spawn points, stray users
 * and episode silhouettes into the inherited lists. The course ID from SetCourseID selects the
 * accessory data, road-block settings, mask settings and sign animation, so it must be set before
 * Active runs. Update later spawns movable objects from the recorded spawn points, and Deactive
 * destroys the masks before the base teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#nullable enable

/// <summary>
/// ラリー2周系列专用マップパート
/// </summary>
public class SMEventRally2Part : SMMapPart
{
	// イベントマップ画像名
	protected const string EVENT_IMAGE_NAME = "event_map_{0:00}";
	
	// コースID
	private short mCourseID;
	
	public SMEventRally2Part() : base()
	{
	}
	
	/// <summary>
	/// コースID設定
	/// </summary>
	public void SetCourseID(short a_couseID)
	{
		mCourseID = a_couseID;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init(Def.SERIES a_series, int a_index, Vector3 a_mapScale, MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadblockCB, MapSNSIcon.OnPushed a_snsCB, ChangeMapButton.OnPushed a_mapChangeCB, bool a_isAvailable, bool useBg = true)
	{
		// Stores identity and scale first, since the background setup below and the later
		// anime-key lookups read mMapScale, mMapIndex and mSeries.
		mSeries = a_series;
		mMapScale = a_mapScale;
		mMapIndex = a_index;
		
		// BG作成
		if (useBg)
		{
			// The background starts with the common atlas and a placeholder sprite name at the
			// origin; Active later swaps in the event map atlas and the numbered event image at
			// the map base depth.
			JALTAROImage atlas = ResourceManager.LoadImage("MAPCOMMON").Image;
			// Object names are one-based, so index 0 yields BG1.
			mBGImage = Util.CreateGameObject("BG" + (a_index + 1), gameObject).AddComponent<SMEventBG>();
			mBGImage.Active(atlas, "null", Vector3.zero, mMapScale);
		}
		else
		{
			// With no background, Active skips the background step because it checks mBGImage for
			// null.
			mBGImage = null;
		}
		
		// These callbacks are handed to the accessory and road-block objects that Active creates
		// later.
		mMapAccessoryCallback = a_accessoryCB;
		mMapRoadBlockCallback = a_roadblockCB;
		mMapStrayUserCallback = a_snsCB;
		mMapChangeCallback = a_mapChangeCB;
		mIsAvailable = a_isAvailable;
	}
	
	/// <summary>
	/// 移動オブジェクト出現判定
	/// </summary>
	protected override void Update()
	{
		// Spawning only happens once Active has added spawn points; until then the timer does not
		// advance.
		if (mMovableObjectSpawnList.Count > 0)
		{
			// Frame time accumulates until it passes 5 seconds, then one object is spawned and the
			// timer restarts from zero, so at most one spawn happens per frame and roughly one
			// every 5 seconds.
			mMovableObjectSpawnTime += Time.deltaTime;
			if (mMovableObjectSpawnTime > 5.0f)
			{
				mMovableObjectSpawnTime = 0.0f;
				
				// The integer overload of Random.Range excludes the maximum, so rand is a valid
				// index from 0 to Count - 1; the same value is also passed to Init.
				int rand = UnityEngine.Random.Range(0, mMovableObjectSpawnList.Count);
				SMMapPart.MovableObjectSpawn spawn = mMovableObjectSpawnList[rand];
				MapMovableObject obj = Util.CreateGameObject("MovableObject", mGameState.MapPageRoot).AddComponent<MapMovableObject>();
				float angle = 0.0f;
				bool isVertical = true;
				// A spawn with AngleRange 0 moves vertically at angle 0; a positive range picks an
				// angle centred on zero, for example range 30 gives -15 to 15, and marks the
				// movement as non-vertical.
				if (spawn.AngleRange > 0.0f)
				{
					angle = UnityEngine.Random.Range(-spawn.AngleRange/2, spawn.AngleRange/2);
					isVertical = false;
				}
				string animeName = GetMovableAnimeKey(mSeries, mMapIndex, spawn.AnimeKey);
				obj.Init(0, spawn.AnimeKey, spawn.Atlas, spawn.Position.x, spawn.Position.y, Vector3.one, angle, rand, mMapIndex, mSeries, isVertical, animeName, 0.0f);
				// 妨害オブジェクトの画面外消滅設定
				obj.SetDisappearedCallback(OnMovableObjectDisappearedCallback);
				// The new object is kept in the inherited movable-object list alongside the others
				// spawned on this map.
				mMapMovableObjectList.Add(obj);
			}
		}
	}
	
	/// <summary>
	/// アクティブ化
	/// </summary>
	public override IEnumerator Active(SMMapSsData a_mapSsData, int a_mapIndex, bool a_inPlayer)
	{
		// Every entity list for this map index is read before any loading starts.
		List<SsMapEntity> accessoryList = a_mapSsData.GetAccessoryListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapEntityList = a_mapSsData.GetMapEntityListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapRBList = a_mapSsData.GetMapRBListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapERBList = a_mapSsData.GetMapERBListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapEmitterList = a_mapSsData.GetMapEmitterListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapMovableList = a_mapSsData.GetMapMoveObjectListInMapIndex(a_mapIndex);
		List<SsMapEntity> strayUserList = a_mapSsData.GetMapStrayUserListInMapIndex(a_mapIndex);
		List<SsMapEntity> silhouetteList = a_mapSsData.GetMapSilhouetteListInMapIndex(a_mapIndex);
		List<SsMapEntity> mapSignList = a_mapSsData.GetMapSignListInMapIndex(a_mapIndex); // サイン
		List<SsMapEntity> mapMaskList = a_mapSsData.GetMapMaskListInMapIndex(a_mapIndex); // マスク
		List<SsMapEntity> esilhouetteList = a_mapSsData.GetMapEpisodeListInMapIndex(a_mapIndex);

		// IsActiveLoading stays true until the last creation step near the end of the coroutine.
		IsActiveLoading = true;
		mStrayUserEntityList = strayUserList;
		
		// The map atlas key comes from the event setting of the page data, so mSMMapPageData must
		// already be an SMEventPageData here.
		string map_key = GetMapImageKey();
		NGUITools.SetActive(gameObject, true);
		
		// マップ素材
		ResImage mapRes = ResourceManager.LoadImageAsync(map_key, false);
		
		// マップ終了
		ResSsAnimation endAnime = ResourceManager.LoadSsAnimationAsync("MAP_END", true);

		// マップ上エミッター
		for (int j = 0; j < mapEmitterList.Count; j++)
		{
			SsMapEntity entity = mapEmitterList[j];
			// Emitters are created before waiting on the map atlas because they take no atlas
			// argument.
			EnvParticle accesory = CreateMapEmitter(entity.MapOffsetCounter, entity.AnimeKey, entity.Position, entity.Scale, false);
			mMapEmitterList.Add(accesory);
		}

		// Each wait loop yields one frame at a time until the resource reports DONE, so the
		// coroutine stays at this point until the load completes.
		while (mapRes.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		
		JALTAROImage atlasMap = mapRes.Image;
		
		// BGセットアクティブ化
		if (mBGImage != null)
		{
			// Replaces the placeholder from Init with the event atlas and the numbered event image
			// at the map base depth.
			mBGImage.Active(atlasMap, string.Format(EVENT_IMAGE_NAME, mMapIndex + 1), new Vector3(0.0f, 0.0f, Def.MAP_BASE_Z), mMapScale);
		}
		
		// マップアクセサリ
		if (accessoryList.Count > 0)
		{
			// One shared key is used for every accessory on this map, with _TAP, _TAPLOCK and
			// _LOCK variants loaded alongside it; all four must finish before any accessory is
			// built.
			string accessoryAnimeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);
			ResSsAnimation accessoryAnime = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey, true);
			ResSsAnimation accessoryAnimeTap = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAP", true);
			ResSsAnimation accessoryAnimeTapLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_TAPLOCK", true);
			ResSsAnimation accessoryAnimeLock = ResourceManager.LoadSsAnimationAsync(accessoryAnimeKey + "_LOCK", true);

			while (accessoryAnime.LoadState != ResourceInstance.LOADSTATE.DONE
				||  accessoryAnimeTap.LoadState != ResourceInstance.LOADSTATE.DONE
				||  accessoryAnimeTapLock.LoadState != ResourceInstance.LOADSTATE.DONE
				||  accessoryAnimeLock.LoadState != ResourceInstance.LOADSTATE.DONE	)
			{
				yield return 0;
			}
			
			for (int i = 0; i < accessoryList.Count; i++)
			{
				SsMapEntity entity = accessoryList[i];
				// Entities flagged as not displayable are skipped.
				if (!entity.EnableDisplay) continue;
				
				// Accessory data comes from the player's current series and event plus this part's
				// course, keyed by the entity's anime key; when CreateMapAccessory gets no data it
				// returns null and nothing is added.
				AccessoryData data = mGame.GetAccessoryData(
						mGame.mPlayer.Data.CurrentSeries,
						mGame.mPlayer.Data.CurrentEventID,
						mCourseID ,
						entity.AnimeKey);

				EventAccessory? accessory = CreateMapAccessory(entity.MapOffsetCounter, "", data, atlasMap, entity.Position, entity.Scale);
				if (accessory != null)
				{
					mMapAccessoryList.Add(accessory);
				}
				
			}
		}

		// マップエンティティ		
		List<ResSsAnimation> asyncList = new List<ResSsAnimation>();
		// All entity animations are requested first and awaited afterwards, so the loads run
		// together instead of one after another.
		for (int j = 0; j < mapEntityList.Count;j++)
		{
			SsMapEntity entity = mapEntityList[j];
			string animName = entity.AnimeKey;
			ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName, true);
			asyncList.Add(entityAnime);
		}
		// Waiting in list order is enough, because the loop only ends once every handle has
		// reported DONE.
		for (int j = 0; j < asyncList.Count;j++)
		{
			while (asyncList[j].LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return 0;
			}
		}
		for (int j = 0; j < mapEntityList.Count;j++)
		{
			SsMapEntity entity = mapEntityList[j];
			
			MapEntity accesory = CreateMapEntity(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale);
			mMapEntityList.Add(accesory);
		}
	
		// Road blocks use the same map atlas as the other entities.
		JALTAROImage atlasCommon = mapRes.Image;
		
		// Masks start locked; the mask section below clears this only when a matching road block
		// has already been passed.
		bool isMaskLock = true;
		
		// マップROADBLOCK
		
		if (mapRBList.Count > 0)
		{
			// The list is reused for the three road-block animation variants, which must all load
			// before any road block is built.
			asyncList.Clear();
			string rbAnimeKey = GetEventRBAnimeKey(mSeries, mMapIndex);
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(rbAnimeKey, true));
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(rbAnimeKey + "_UNLOCK", true));
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(rbAnimeKey + "_UNLOCKED", true));
			for (int j = 0; j < asyncList.Count;j++)
			{
				while (asyncList[j].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}
			
			// 情報取得
			SMMapPageData data = mSMMapPageData;
			SMEventPageData eData = data as SMEventPageData;
			SMEventMapSetting setting = eData.GetMap(mCourseID) as SMEventMapSetting;

			// A road block counts as unlocked only when the player's next road-block level is
			// above the block's level; for example, next level 500 against a block at level 500
			// stays locked.
			int roadblock = mGame.mPlayer.NextRoadBlockLevel;
			for (int j = 0; j < mapRBList.Count; j++)
			{
				SsMapEntity entity = mapRBList[j];
				
				// The entity's anime key holds a route order written as a number, parsed with the
				// invariant culture so a dot decimal separator reads the same on every device
				// locale; a non-numeric key throws here.
				float order = float.Parse(entity.AnimeKey, System.Globalization.CultureInfo.InvariantCulture);
				bool isUnlocked = true;
				
				// The route order becomes a stage number, which is split so the main stage can be
				// matched against this course's road-block settings.
				int level = Def.GetStageNoByRouteOrder(order);
				int stage;
				int substage;
				Def.SplitStageNo(level, out stage, out substage);
				
				if (roadblock <= level)
				{
					isUnlocked = false;
				}

				SMEventRoadBlockSetting? rbSetting = null;
				List<SMRoadBlockSetting> roadblocks = eData.GetRoadBlocks(mCourseID);
				// The first setting whose stage number matches is used; if none matches, or the
				// match is not an event road-block setting, this entity gets no road block.
				foreach (SMRoadBlockSetting s in roadblocks)
				{
					if (s.mStageNo == stage)
					{
						rbSetting = s as SMEventRoadBlockSetting;
						break;
					}
				}
				if (rbSetting == null)
				{
					continue;
				}
				
				// CreateRoadBlock is overridden below to build the star-ranking event road block
				// with this course ID.
				MapRoadBlock accessory = CreateRoadBlock(entity.MapOffsetCounter, entity.AnimeKey, rbSetting, atlasCommon, entity.Position, entity.Scale, isUnlocked, entity.Angle);
				
				mMapRBList.Add(accessory);
			}
		}
	
		// マスクをくぐった時を考慮して #24615
		PlayerEventData pData = null;
		// Reads the player's saved map data for the current series and event.
		mGame.mPlayer.Data.GetMapData(mGame.mPlayer.Data.CurrentSeries, mGame.mPlayer.Data.CurrentEventID, out pData);
		bool isUpdate = false;
		if (isUpdate)
		{
			mGame.mPlayer.Data.SetMapData(pData.EventID, pData);
		}

		// マスク描画
		if (mapMaskList.Count > 0)
		{
			asyncList.Clear();
			// The mask key depends on the map index, for example MAP_<series>_MASK_1 for index 0.
			string rbAnimeKey = GetMaskAnimeKey(mSeries, mMapIndex);
			asyncList.Add(ResourceManager.LoadSsAnimationAsync(rbAnimeKey, true));
			for (int j = 0; j < asyncList.Count;j++)
			{
				while (asyncList[j].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}
			
			// 情報取得
			SMMapPageData data = mSMMapPageData;
			SMEventPageData eData = data as SMEventPageData;
			SMEventMapSetting setting = eData.GetMap(mCourseID) as SMEventMapSetting;
			
			// マスク所属の StageNo を取得していくぜ
			int roadblock = mGame.mPlayer.NextRoadBlockLevel;
			// The masks of this map open when any road block in the map's chara-get list lies on
			// this map index and the player's next road-block level has passed it; otherwise every
			// mask here is created locked.
			List<short> rbNos = setting.CharaGetRoadblock;
			foreach (short no in rbNos)
			{
				SMRoadBlockSetting s = eData.GetRoadBlockByRBNo(no, mCourseID);
				if (s != null)
				{
					// GetMapIndex turns the road block's level into a map index, so only blocks on
					// this page affect its masks.
					int idx = a_mapSsData.GetMapIndex(s.RoadBlockLevel);
					if (idx == mMapIndex)
					{
						if (roadblock > s.RoadBlockLevel)
						{
							isMaskLock = false;
						}
					}
				}
			}
			
			for (int j = 0; j < mapMaskList.Count; j++)
			{
				SsMapEntity entity = mapMaskList[j];
				
				MapMask accessory = CreateMask(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Scale, isMaskLock);
				
				mMapMaskList.Add(accessory);
			}
		}

		// 移動オブジェクトを指定
		{
			asyncList.Clear();
			// Movable animations are keyed by series, map index and entity name, the same key
			// Update builds when it spawns from these points.
			for (int j = 0; j < mapMovableList.Count;j++)
			{
				SsMapEntity entity = mapMovableList[j];
				string animName = GetMovableAnimeKey(mSeries, mMapIndex, entity.AnimeKey);
				ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName, true);
				asyncList.Add(entityAnime);
			}
			for (int j = 0; j < asyncList.Count;j++)
			{
				while (asyncList[j].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}
			for (int j = 0; j < mapMovableList.Count;j++)
			{
				SsMapEntity entity = mapMovableList[j];
				MovableObjectSpawn spawn = CreateMovableObjectSpawn(entity.MapOffsetCounter, entity.AnimeKey, atlasMap, entity.Position, entity.Angle);
				mMovableObjectSpawnList.Add(spawn);
				// One frame is yielded after each spawn point is added.
				yield return 0;
			}
		}
		
		// Stray users are made after the spawn points, using the list stored before the first
		// yield.
		MakeStrayUser(a_inPlayer);
		yield return 0;
		
		// 外伝シルエット
		if (esilhouetteList.Count > 0)
		{
			// 使うアニメリストを作る
			asyncList.Clear();
			// Hidden silhouettes are skipped in both passes, so the load list and the creation
			// loop cover the same entities.
			for (int j = 0; j < esilhouetteList.Count;j++)
			{
				SsMapEntity entity = esilhouetteList[j];
				if (!entity.EnableDisplay) continue;
				// The silhouette key depends only on the series, so several entities may request
				// the same animation.
				string animName = GetEpisodeSilhouetteAnimeKey(mSeries, entity.MapAtlasIndex);
				ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(animName, true);
				asyncList.Add(entityAnime);
			}
			// ロード待ち
			for (int j = 0; j < asyncList.Count;j++)
			{
				while (asyncList[j].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}

			// アニメ生成
			for (int j = 0; j < esilhouetteList.Count;j++)
			{
				SsMapEntity entity = esilhouetteList[j];
				if (!entity.EnableDisplay) continue;
				string animName = GetEpisodeSilhouetteAnimeKey(mSeries, entity.MapAtlasIndex);
				Vector3 pos = entity.Position;
				// Silhouettes are placed at their own fixed depth whatever z the entity stored.
				pos.z = Def.MAP_SILHOUETTE_Z;
				MapEntity accesory = CreateEpisodeSilhouette(entity.MapOffsetCounter, animName, atlasMap, pos, entity.Scale, entity.AnimeKey);
				mMapEntityList.Add(accesory);
			}
		}

		IsActiveLoading = false;
		
		yield return 0;
	}
	
	/// <summary>
	/// 非アクティブ化
	/// </summary>
	public override void Deactive()
	{
		// Masks are destroyed and the list cleared before the base teardown, so a later Active
		// starts with no masks.
		for (int i = 0; i < mMapMaskList.Count; i++)
		{
			MapMask mask = mMapMaskList[i];
			GameMain.SafeDestroy(ref mask);
		}
		mMapMaskList.Clear();
		
		base.Deactive();
	}
	
	/// <summary>
	/// サイン作成
	/// </summary>
	public EventSign CreateSign(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		// The object name uses the map index, so every sign on one map shares the same name.
		EventSign accessory = Util.CreateGameObject("Sign" + mMapIndex, gameObject).AddComponent<EventSign>();
		// The course ID is set before Init, the same order used for the road blocks and
		// accessories.
		accessory.SetCourseID(mCourseID);
		accessory.Init(counter, animeName, atlas, pos.x, pos.y, scale, mMapIndex, GetSignAnimeKey(mSeries, mMapIndex));

		return accessory;
	}
	
	/// <summary>
	/// ロードブロック作成
	/// </summary>
	public override MapRoadBlock CreateRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle)
	{
		EventStarRoadBlock roadblock;
		
		float angle = a_angle;
		
		// スターランキング形式
		roadblock = Util.CreateGameObject("RB" + counter, gameObject).AddComponent<EventStarRoadBlock>();
		roadblock.SetCourseID(mCourseID);
		roadblock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, GetEventRBAnimeKey(mSeries, mMapIndex));
		roadblock.SetPushedCallback(mMapRoadBlockCallback);
		// Debug info is attached only when the debug dialog flag is on.
		if (GameMain.USE_DEBUG_DIALOG)
		{
			roadblock.SetDebugInfo(a_data);
		}

		return roadblock;
	}

	/// <summary>
	/// 解放済み検索
	/// </summary>
	public EventRoadBlock? GetEventRoadBlock(int a_stage )
	{
		// Linear search through the inherited event road-block list, comparing each entry's
		// combined stage and sub-stage number with a_stage; it returns the first match, or null
		// when none matches.
		for ( int i = 0 ; i < mEventRBList.Count ; ++i )
		{
			int stage = Def.GetStageNo(mEventRBList[i].mData.mStageNo,mEventRBList[i].mData.mSubNo);
			if (stage == a_stage)
			{
				return mEventRBList[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// マップロック解除
	/// </summary>
	public override bool UnlockRoadBlock(int a_roadStage)
	{
		return base.UnlockRoadBlock(a_roadStage);
	}

	/// <summary>
	/// EventRoadBlock
	/// </summary>
	public EventRoadBlock CreateEventRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle,string a_animeKey)
	{
		EventRoadBlock eventroadblock;
		
		float angle = a_angle;
		// Named by road-block ID rather than by counter, and the pushed callback is set to null.
		eventroadblock = Util.CreateGameObject("RB" + a_data.RoadBlockID, gameObject).AddComponent<EventRoadBlock>();
		eventroadblock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, angle, a_animeKey);
		eventroadblock.SetPushedCallback(null);
		return eventroadblock;
	}
	
	/// <summary>
	/// アクセサリ作成
	/// </summary>
	public EventAccessory? CreateMapAccessory(int counter, string animeName, AccessoryData data, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		// Missing accessory data yields null, which Active checks before adding to the list.
		if (data == null)
		{
			return null;
		}
		
		// アクセサリ開放状況確認
		bool isMaskUnlock = false;
		// The accessory is created unlocked when the player has already unlocked its index.
		if (mGame.mPlayer.IsAccessoryUnlock(data.Index))
		{
			isMaskUnlock = true;
		}
		
		// マップアクセサリを作成
		EventAccessory accessory = Util.CreateGameObject("Accessory" + data.Index, gameObject).AddComponent<EventAccessory>();
		accessory.SetCourseID(mCourseID);
		string accessoryAnimeKey = GetMapAccessoryAnimeKey(mSeries, mMapIndex);
		accessory.Init(counter, animeName, data, atlas, pos.x, pos.y, scale, isMaskUnlock, mMapIndex, mSeries, accessoryAnimeKey);
		accessory.SetPushedCallback(mMapAccessoryCallback);

		if (GameMain.USE_DEBUG_DIALOG)
		{
			accessory.SetDebugInfo(data);
		}

		return accessory;
	}
	
	/// <summary>
	/// イベントID取得
	/// </summary>
	protected int GetEventID()
	{
		SMEventPageData page = mSMMapPageData as SMEventPageData;
		return page.EventID;
	}
	
	/// <summary>
	/// マップ取得
	/// </summary>
	public override string GetMapImageKey()
	{
		string seriesName = Def.SeriesPrefix[mSeries];
		SMEventPageData page = mSMMapPageData as SMEventPageData;
		// The atlas key is taken from the event setting and does not vary with the map index.
		return page.EventSetting.MapAtlasKey;
	}


	public override string GetMapAccessoryAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// アクセサリ代表の名前を借りておく
		string animeKey = string.Format("MAP_{0}_ACCESSORY_{1}", series, 1);
		return animeKey;
	}
	
	public override string GetButtonAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// Only the series placeholder appears in the pattern, so the result is the same for every
		// map index.
		string animeKey = string.Format("MAP_{0}_STAGEBUTTON", series, a_mapIndex + 1);
		return animeKey;
	}
	
	public override string GetLineAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string animeKey = string.Format("MAP_{0}_LINE", series, a_mapIndex + 1);
		return animeKey;
	}

	public string GetEventRBAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// Like the button and line keys, this depends only on the series string, not on the map
		// index.
		string animeKey = string.Format("MAP_{0}_ROADBLOCK", series, a_mapIndex + 1);
		return animeKey;
	}

	/// <summary>
	///2logo 名称変更ロードブロック
	/// </summary>
	public string GetEventRBAnimeKey2(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// Same as GetEventRBAnimeKey but with the ROADBLOCK2 suffix.
		string animeKey = string.Format("MAP_{0}_ROADBLOCK2", series, a_mapIndex + 1);
		return animeKey;
	}
	
	public override string GetSignAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		SMEventPageData page = mSMMapPageData as SMEventPageData;
		// The course ID is used directly as an index into the course list, so it must fall within
		// that list's range.
		int courseIdx = mCourseID;
		SMEventCourseSetting course = page.EventCourseList[courseIdx];
		string animeKey = course.SignAnimeKey;
		return animeKey;
	}
	
	public override string GetMaskAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		string animeKey = string.Format("MAP_{0}_MASK_{1}", series, a_mapIndex + 1);
		return animeKey;
	}
	
	public override string GetMovableAnimeKey(Def.SERIES a_series, int a_mapIndex, string a_name)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// The key joins the series, the one-based map index and the entity name; for example index
		// 0 and name X give MAP_MOVE_<series>_1_X.
		string animeKey = string.Format("MAP_MOVE_{0}_{1}_", series, a_mapIndex + 1) + a_name;
		return animeKey;
	}

	public override string GetEpisodeSilhouetteAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		string series = Def.GetSeriesString(a_series, GetEventID());
		// The key depends only on the series; the map index argument, which Active fills with the
		// entity's atlas index, does not change it.
		string animeKey = string.Format("SILHOUETTE_{0}",series);
		return animeKey;
	}
	
	/// <summary>
	/// 新エリア開放
	/// </summary>
	public override void OpenNewArea()
	{
		// 準備
		OpenNewAreaHide();
		
		// アニメ作成
		if (mMapMaskList.Count > 0)
		{
			// Plays the mask's _OPEN animation once at lens-flare depth and starts the unlock
			// animation on the first mask only; with no masks, only the availability flag changes.
			Util.CreateOneShotAnime("NewArea", GetMaskAnimeKey(mSeries, mMapIndex) + "_OPEN", gameObject, new Vector3(0.0f, 0.0f, Def.MAP_LENSFLARE_Z), Vector3.one, 0.0f, 0.0f, true, null);
			
			mMapMaskList[0].UnlockAnime();
		}
	}
	
	/// <summary>
	/// 新エリア開放準備
	/// </summary>
	public override void OpenNewAreaHide()
	{
		// Marks the part available without playing any animation; OpenNewArea calls this first.
		mIsAvailable = true;
	}
	
}

/*
 * Builds and runs the map for one event course. Init creates one SMEventRallyPart per module page
 * and stacks them vertically. It then walks the loaded route to place a stage button on each stage
 * node and, when the map has lines, loads their animations and creates line objects, before hiding
 * every part and creating the avatar. UnlockNewStage reads the player's clear data along the route
 * to fill the player's StageUnlockList, AvatarMoveList and LineUnlockList, drops entries held back
 * by road blocks whose accessory is still locked, writes UNLOCK statuses and returns the Y
 * position to scroll to. The overridden state handlers run the road-block shake and the avatar
 * walk frame by frame, and most methods read fields that only Init sets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// イベント用にマップを表示する時のクラス。
public class SMEventRallyPage : SMMapPage
{
	/// <summary>
	/// Set by Init; every player status, clear-data and map-data lookup in this class is keyed by
	/// this event ID together with mSeries.
	/// </summary>
	protected int mEventID;
	/// <summary>
	/// Set by Init; selects the course entry in the event page data and in
	/// PlayerEventData.CourseData, and is passed to every button and line created here.
	/// </summary>
	protected short mCourseID;

	//----------------------------------------------------------------------
	public SMEventRallyPage()
		: base()
	{
	}

	/// <summary>
	/// イベントIDを取得します。
	/// </summary>
	public int EventID
	{
		get { return mEventID; }
	}

	/// <summary>
	/// コースIDを取得します。
	/// </summary>
	public short CourseID
	{
		get { return mCourseID; }
	}

	protected override void Update()
    {
        // No extra per-frame work; state processing comes from the base class through the
        // overridden state handlers below.
        base.Update();
    }

	/// <summary>
	/// Coroutine that must be run to completion before the page is used. It fills mMapParts,
	/// mMapGameObject, mStageButtonList, mMapButtons, mLineList, mLineDict and mAvater, which later
	/// methods index without checks. a_data is cast to SMEventPageData and its EventSetting is read
	/// right away, so it is expected to be event page data.
	/// </summary>
	public IEnumerator Init(
		Def.SERIES a_series,
		int a_eventID,
		short a_courseID,
		int a_maxLevel,
		OnLevelPushed a_lvlPushedCB,
		MapAccessory.OnPushed a_accessoryCB,
		MapRoadBlock.OnPushed a_roadBlockCB,
		MapSNSIcon.OnPushed a_snsCB,
		ChangeMapButton.OnPushed a_mapChangeCB,
		SMMapPageData a_data)
	{
		mPageData = a_data;
		mSeries = a_series;
		mEventID = a_eventID;
		mCourseID = a_courseID;

		SMEventPageData eventPageData = a_data as SMEventPageData;

		// The course's module page count sets how many map parts and GameObjects are created
		// below.
		mMaxModulePage = mPageData.GetMap(a_courseID).ModuleMaxPageNum;

		// キーとなるレベルを押したときのイベントを取得
		mLevelPushedCallback = a_lvlPushedCB;

		List<ResSsAnimation> asyncList = new List<ResSsAnimation>();

		// The route data must finish loading here, because every later step reads
		// NewMapSsDataEntity (route, map indices, scales and lines).
		yield return StartCoroutine(LoadRouteData(a_series, mGame.GetMapSize(eventPageData.EventSetting.EventType), a_eventID, a_courseID));

		// ページングのマスIDを取得
		mMaxPage = NewMapSsDataEntity.GetMapIndex(a_maxLevel)+1;
		// Same index-to-count conversion, using the highest level currently available on this
		// course; UnlockWalkProcess uses the result to limit camera scrolling.
		int available = Def.GetStageNo( (int)mPageData.GetMap(a_courseID).AvailableMaxLevel, 0);
		mMaxAvailablePage = NewMapSsDataEntity.GetMapIndex(available) + 1;

		int moduleLevel = Def.GetStageNo((int)mPageData.GetMap(a_courseID).ModuleMaxLevel, 0);
		mMaxModulePageFromMaxLevel = NewMapSsDataEntity.GetMapIndex(moduleLevel) + 1;

		bool useBg = true;
		// useBg stays true only when the event's MapBackName is exactly the text "null"; any other
		// name passes false to each part's Init.
		if( eventPageData.EventSetting.MapBackName.CompareTo("null") != 0 )
		{
			useBg = false;
		}

		mMapGameObject = new GameObject[mMaxModulePage];
		mMapParts = new SMMapPart[mMaxModulePage];
		for (int i = 0; i < mMaxModulePage; i++)
		{
			// Parts are named MapGO1, MapGO2, … (one-based) and parented under this page.
			mMapGameObject[i] = Util.CreateGameObject("MapGO" + (i + 1), this.gameObject);
			// Every part is an SMEventRallyPart, which is why later code can cast mMapParts
			// entries to that type.
			mMapParts[i] = mMapGameObject[i].AddComponent<SMEventRallyPart>();
			mMapParts[i].SetGameState(mGameState, this, eventPageData);
			
			SMEventRallyPart eventPart = mMapParts[i] as SMEventRallyPart;
			eventPart.SetCourseID( a_courseID );

			Vector3 scale;
			// Pages missing from MapScaleList fall back to unit scale.
			if (NewMapSsDataEntity.MapScaleList.TryGetValue(i, out scale) == false)
			{
				scale = Vector3.one;
			}

			mMapParts[i].Init(
						mSeries,
						i,
						scale,
						a_accessoryCB,
						a_roadBlockCB,
						a_snsCB,
						a_mapChangeCB,
						true,
						useBg);

			// 配置情報を見て、最大何枚Mapが必要かを算出し、
			// 1枚の大きさを見て、子オブジェクトの座標をずらしながら置く

			Vector3 pos = new Vector3
				(
				0,
				0 + MAP_DISPLAY_HEIGHT * i,
				Def.MAP_BASE_Z - 0.1f * i);
			// Each page sits one display height above the previous one, and its z is lowered by
			// 0.1 per page, so page 2 sits at MAP_BASE_Z - 0.2 and no two pages share a depth.
			mMapGameObject[i].gameObject.transform.localPosition = pos;
		}

		// ノードの数だけマップメモリを読み込んで設置していく

		// ここではルートを辿りながら作成する
		// ※ノード数＝キー数ではない

		SMMapRoute<float>.RouteNode n = NewMapSsDataEntity.MapRoute.Root;
		// p walks the sub branch hanging off the current main node n.
		SMMapRoute<float>.RouteNode p = null;

		while (n != null)
		{
			// Only nodes flagged as stages get buttons; other route nodes are passed over but
			// still followed.
			if (n.mIsStage == true)
			{
				// ステージのキーなら処理

				int stageNo = (int)n.Value;
				// Main-route values are treated as a plain stage number and converted with sub
				// number 0.
				stageNo = Def.GetStageNo(stageNo, 0);
				
				int mapIndex;
				GameObject go;
				// A button goes under the page that holds its node; nodes without a map index fall
				// back to this page object.
				if( NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex) )
				{
					go = mMapGameObject[mapIndex];
				}
				else
				{
					go = this.gameObject;
				}

				Vector3 pos = n.Position;
				pos.z = Def.MAP_BUTTON_Z;

				EventStageButton button = CreateStageButton(stageNo, pos, go);
				mStageButtonList.Add(button);
				// Buttons are keyed by the decimal text of their combined stage number.
				mMapButtons.Add(stageNo.ToString(), button.gameObject);
			}

			// Walks the whole NextSub chain from this main node before advancing along NextMain.
			if(n.NextSub != null )
			{
				p = n.NextSub;

				while( p != null )
				{
					if (p.mIsStage == true)
					{
						// ステージのキーなら処理

						int stageNo = Def.GetStageNoByRouteOrder(p.Value);
						
						int mapIndex;
						GameObject go;
						// The parent page is looked up with the main node n, not the sub node p.
						if( NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex) )
						{
							go = mMapGameObject[mapIndex];
						}
						else
						{
							go = this.gameObject;
						}

						Vector3 pos = p.Position;
						pos.z = Def.MAP_BUTTON_Z;

						// Sub-branch values go through GetStageNoByRouteOrder, and a_isSub true
						// gives names of the form stage_N-S.
						EventStageButton button = CreateStageButton(stageNo, pos, go,true);
						mStageButtonList.Add(button);
						mMapButtons.Add(stageNo.ToString(), button.gameObject);
					}
					p = p.NextSub;
				}
			}

			n = n.NextMain;	
		}

		if( NewMapSsDataEntity.MapLineList.Count > 0 ) // 当該マップにラインがある場合
		{
			// asyncList is cleared only once, before the walk, so each later line also re-waits on
			// the earlier requests; those are already DONE, so the wait passes them at once.
			asyncList.Clear();

			n = NewMapSsDataEntity.MapLineRoute.Root;
			p = null;

			while( n != null )
			{
				// Only nodes whose name contains "Line" produce line objects, so other nodes on
				// the line route are just traversed.
				if( n.Name.ToString().Contains("Line") )
				{
					// ステージのキーなら処理
					int stageNo = (int)n.Value;
					stageNo = Def.GetStageNo(stageNo, 0);
					
					int mapIndex;
					GameObject go;
					if( NewMapSsDataEntity.MapLineRouteMapIndex.TryGetValue(n, out mapIndex) )
					{
						go = mMapGameObject[mapIndex];
					}
					else
					{
						go = this.gameObject;
					}

					SMMapPart part = mMapParts[mapIndex];

					if( part != null)
					{
						string animeKey2 = part.GetLineAnimeKey( mSeries, mapIndex);
						// All five state animations for this page's line key are requested before
						// the wait loop below, which then yields one frame at a time until each
						// reports DONE.
						asyncList.Add( ResourceManager.LoadSsAnimationAsync(animeKey2+"_LOCK", true) );  	// ロック
						asyncList.Add( ResourceManager.LoadSsAnimationAsync(animeKey2+"_LOCK_IDLE", true)); 	// ロック待機
						asyncList.Add( ResourceManager.LoadSsAnimationAsync(animeKey2+"_UNLOCK", true));	 	// 解錠
						asyncList.Add( ResourceManager.LoadSsAnimationAsync(animeKey2+"_UNLOCK_IDLE", true)); 	// 解錠済み
						asyncList.Add( ResourceManager.LoadSsAnimationAsync(animeKey2+"_NOOPEN", true));		// 非開放						
						
						for (int i = 0; i < asyncList.Count; ++i)
	                    {
							while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
	                    	{
	                        	yield return 0;
	                    	}
						}

						// 情報からライン生成処理

						List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex(mapIndex);
						// The entity is matched by comparing its AnimeKey with the node value
						// converted to text.
						SsMapEntity e = list.Find(x => x.AnimeKey.CompareTo(n.Value.ToString()) == 0 );

						// ライン番号 "100" は次チャプターへの遷移なのでここで生デキはしない
						if( stageNo != 100 )
						{
							EventLine button = CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale,e.Angle,mapIndex,go,animeKey2);
							mLineList.Add( button );
							mLineDict.Add( button.StageNo, button );
						}
					}
				}

				if(n.NextSub != null )
				{
					p = n.NextSub;

					while( p != null )
					{
						if( p.Name.ToString().Contains("Line") )
						{
							// ステージのキーなら処理

							int stageNo = Def.GetStageNoByRouteOrder(p.Value);
							
							int mapIndex;
							GameObject go;
							// Unlike the main-node case, the sub-branch lookup uses the sub node p
							// itself.
							if( NewMapSsDataEntity.MapLineRouteMapIndex.TryGetValue(p, out mapIndex) )
							{
								go = mMapGameObject[mapIndex];
							}
							else
							{
								go = this.gameObject;
							}

							// Sub-branch lines are created only when the parent object carries an
							// SMEventRallyPart component; no animations are preloaded for them.
							SMEventRallyPart part = go.GetComponent<SMEventRallyPart>();

							if( part != null)
							{
								// 情報からライン生成処理
								
								List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex (mapIndex);
								SsMapEntity e = list.Find(x => x.AnimeKey.CompareTo(p.Value.ToString()) == 0 );
								EventLine button = CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale,e.Angle,mapIndex,go,part.GetLineAnimeKey(mSeries, mapIndex));
								mLineList.Add( button );
								mLineDict.Add( button.StageNo, button );
							}
						}
						p = p.NextSub;
					}
				}

				n = n.NextMain;	
			}
		}
		
	
		
		// Every page starts inactive; ActiveObjectInCamera later activates only the pages close to
		// the current scroll position.
		for (int i = 0; i < mMaxModulePage; i++)
		{
			NGUITools.SetActive(mMapGameObject[i].gameObject, false);
		}

		mAvater = Util.CreateGameObject("Avatar", this.gameObject).AddComponent<MapAvater>();
		// The avatar reports move completion, saves its position through OnAvatarSave and reads
		// course progress through OnGetMapData.
		mAvater.SetCallback(this.OnAvaterMoveFinished, this.OnAvatarSave, this.OnGetMapData);
		mAvater.Init(this);

		yield return 0;
	}

	//----------------------------------------------------------------------
	public EventStageButton CreateStageButton(int a_stageno, Vector3 a_pos, GameObject a_parent, bool a_isSub = false)
	{
		// Button state comes from the player record for this series, event and course: stageStatus
		// decides the scale, and the clear data supplies the star count (0 when the stage has
		// never been cleared).
		SMEventPageData eventPageData = mPageData as SMEventPageData;
		JALTAROImage image = ResourceManager.LoadImage(eventPageData.EventSetting.MapAtlasKey).Image;

		int stageNo;
		int subNo;
		// The combined number is split so that the name, item lookup and stage setting lookup can
		// use the stage and sub numbers separately.
		Def.SplitStageNo(a_stageno, out stageNo, out subNo);
		string stagename;
		if (!a_isSub)
		{
			stagename = "stage_" + stageNo;
		}
		else
		{
			stagename = "stage_" + stageNo + "-" + subNo;
		}

		Player.STAGE_STATUS stageStatus = mGame.mPlayer.GetStageStatus(mSeries, EventID, mCourseID, a_stageno);
		PlayerClearData clearData;
		byte starCount = 0;
		if (mGame.mPlayer.GetStageClearData(mSeries, EventID, mCourseID, a_stageno, out clearData))
		{
			starCount = (byte)clearData.GotStars;
		}
		bool hasItem = HasStageItem(stageNo, subNo, mCourseID);

		EventStageButton button = Util.CreateGameObject(stagename, a_parent).AddComponent<EventStageButton>();
		button.SetCourseID( mCourseID );
		string path = string.Format("MAP_{0}_STAGEBUTTON", Def.GetSeriesString(mSeries, EventID));
		// Stays -1 when no stage setting exists; otherwise the setting's DisplayStageNo text is
		// parsed, and int.Parse throws FormatException if that text is not an integer.
		int stagenumber = -1;
		SMMapStageSetting ss = eventPageData.GetMapStage(stageNo, subNo, mCourseID);
		if(ss != null)
		{
			stagenumber = int.Parse(ss.DisplayStageNo);
		}
		float DefaultScale = button.DEFAULT_SCALE;
		// Buttons for stages that are neither UNLOCK nor CLEAR are drawn at 0.75 scale instead of
		// the button's DEFAULT_SCALE.
		if(stageStatus != Player.STAGE_STATUS.UNLOCK && stageStatus != Player.STAGE_STATUS.CLEAR)
		{
			DefaultScale = 0.75f;
		}

		button.SetUseCurrentAnime(false);
		button.Init(a_pos, DefaultScale, a_stageno, starCount, stageStatus, image, path, hasItem, stagenumber);
		button.SetGameState(mGameState);
		// Presses go to OnStageButtonPushed; a_stageno is the full combined number, not the split
		// stage number.
		button.SetPushedCallback(OnStageButtonPushed);


		if (GameMain.USE_DEBUG_DIALOG)
		{
			SMMapStageSetting stageSetting = mPageData.GetMapStage(stageNo, subNo, mCourseID);
			button.SetDebugInfo(stageSetting);
		}

		return button;
	}

	//
	public EventLine CreateLine(int counter, string animeName, Vector3 pos, Vector3 scale, float a_angle, int a_mapIndex, GameObject a_parent,string animeKey)
	{
		// Takes the atlas from the current event page data returned by GameMain rather than from
		// mPageData.
		SMEventPageData eventPageData = GameMain.GetCurrentEventPageData();
		JALTAROImage image = ResourceManager.LoadImage(eventPageData.EventSetting.MapAtlasKey).Image;

		EventLine li;

		float angle = a_angle;

		// Named MapLine plus the entity's map offset counter; counter is also passed to
		// EventLine.Init.
		li = Util.CreateGameObject("MapLine"+counter, a_parent).AddComponent<EventLine>();
		li.SetCourseID( mCourseID );
		li.Init( counter, animeName, image, a_mapIndex, pos.x, pos.y, scale, angle, animeKey);

		return li;
	}

    //----------------------------------------------------------------------
    public override void DisplayAllAccessory()
    {
        // For each stage number listed for this course, every accessory record is scanned, so the
        // cost is stages times accessories.
        SMEventPageData evData = mPageData as SMEventPageData;
		int levelMax = evData.GetMap(mCourseID).AvailableMaxLevel;
		int stageMax = Def.GetStageNo(levelMax, 0);

        List<int> stageAccessories = evData.GetMapStageNo(mCourseID);

        Player player = mGame.mPlayer;
        // ステージ番堂からアクセサリデータを取得
        for (int index = 0; index < stageAccessories.Count; index++)
        {
			int stageNo = stageAccessories[index];
            foreach (AccessoryData item in mGame.mMapAccessoryData)
            {
                // An accessory counts only if it belongs to the player's current series, this
                // event and course, and unlocks on the MAP scene.
                if (item.Series == mGame.mPlayer.Data.CurrentSeries
                    && item.EventID == EventID
                    && item.CourseID == CourseID
                    && item.AccessoryUnlockScene.CompareTo("MAP") == 0)
                {
                    // Matches when the accessory's combined main and sub stage equals the listed
                    // stage number, and turns that accessory's anime layer on.
                    int mainNo = Def.GetStageNo(item.MainStage, item.SubStage);
                    if (stageNo == mainNo)
                    {
                        NewMapSsDataEntity.UpdateDisplayMapAccessoryDataByLayer(item.AnimeLayerName, true);
                    }
                }
            }

        }
    }

    /// <summary>
    /// 新しく解放した場所をマップに表示します。
    /// </summary>
    /// <returns>マップ移動先Y軸の位置</returns>
    public override float UnlockNewStage(int a_playable, int a_notice,int a_cleared)
    {
        // Works in stages: handle the just-cleared stage, collect unlocks and avatar moves along
        // the route, fill the line lists, remove entries held back by road blocks, then write
        // UNLOCK statuses and save the course data. Returns the RoutePosition.y of a_playable's
        // route node, or 0 when that node is not found.
        Player player = mGame.mPlayer;
        float y = 0;
        int stageNo, subNo;
        int relID;
		int nowLevel = -1;
        int orderLevel = -1;
        PlayerEventData eventData;
        player.Data.GetMapData(mSeries, EventID, out eventData);
        // eventData is used without a null check, so event map data for mSeries and EventID must
        // already exist.
        PlayerMapData mapData = eventData.CourseData[mCourseID];

        // オープン
        bool skipMove = false;

        // ドロップ品を開放した場合もクリアステージが入るようになりました。
        if (a_cleared > 0)
        {
			// nowLevel and orderLevel hold the cleared stage's stage and sub numbers.
			Def.SplitStageNo(a_cleared, out nowLevel, out orderLevel);

        	AccessoryData accData = mGame.GetAccessoryDataOnMap(EventID, mCourseID, nowLevel, orderLevel);
			if (accData != null)
			{
				// The layer is remembered only when the accessory has a nonzero RelationID and the
				// player already owns that related accessory.
				if (accData.RelationID != 0 && player.IsAccessoryUnlock(accData.RelationID))
				{
	            		mOpenAccessoryLayer = accData.AnimeLayerName;
				}
			}

			// 次の自由分岐ノードが解放できた時も解放リストに追加し、アバター移動もスキップ
			if( orderLevel > 0)
			{
            	// Only a cleared sub stage reaches here; its route node is found by the name
            	// "Stage" plus its route order.
            	SMMapRoute<float>.RouteNode c = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder((float)nowLevel, (float)orderLevel, (orderLevel != 0)));
				if( c != null )
				{
					// 次の関数ノードを見つける
					if( c.IsSub == true)
					{
						if (c.NextSub != null)
						{
							// The next "Stage" node along the sub chain is unlocked directly when
							// still LOCK, and skipMove then bypasses the main-route pass below.
							SMMapRoute<float>.RouteNode d = NewMapSsDataEntity.MapRoute.FindContain("Stage", c.NextSub, false, true);
						
							if (d != null)
							{
								int routetemp = Def.GetStageNoByRouteOrder(d.Value);
								
								Player.STAGE_STATUS condition = player.GetStageStatus(mSeries, EventID,CourseID, routetemp);
								if (condition == Player.STAGE_STATUS.LOCK)
								{
									player.StageUnlockList.Add(routetemp);
									skipMove = true;
								}
							}
						}
					}
				}
			}
        }

        // 解放確認 取得したステージまで。
        List<int> clearedStage = new List<int>();
        // Skipped when the playable stage is behind the notice stage or a sub-branch unlock
        // already happened.
        if (a_playable >= a_notice && skipMove == false)
        {
            Def.SplitStageNo(a_notice, out stageNo, out subNo);
            int notice = a_notice;
            if (a_playable == a_notice)
            {
                // 最後アンロック待ち状態ならandサブチャプター以外なら自身もアンロック確認
                Player.STAGE_STATUS status = player.GetStageStatus(mSeries, EventID, CourseID, notice);
                if (status == Player.STAGE_STATUS.LOCK)
                {
                    // When the notice stage is still locked, the walk starts from the previous
                    // main stage: a notice stage number of 4 starts from GetStageNo(3, 0). Stage 1
                    // keeps its own number.
                    if (stageNo > 1)
                    {
                        notice = Def.GetStageNo(stageNo - 1, 0);
                    }
                }
                else if (status == Player.STAGE_STATUS.UNLOCK)
                {
                    // 最初のチャプター（ステージ番号：100）から参照する
                    notice = 100; // ステージ番号： 100
                }
            }
            
            // アンロックしたチャプターまでを解放
            List<SMMapRoute<float>.RouteNode> stages = NewMapSsDataEntity.GetStages(notice, a_playable);
            // Only stages with clear data are expanded; they are also kept in clearedStage for the
            // line step.
            foreach (SMMapRoute<float>.RouteNode item in stages)
            {
                if (item == null)
                {
                    continue;
                }
                int temp = Def.GetStageNoByRouteOrder(item.Value);
                Def.SplitStageNo(temp, out stageNo, out subNo);
                PlayerClearData clearData;
                if( player.GetStageClearData(mSeries, EventID, CourseID,temp, out clearData) )
                {
					clearedStage.Add(temp);

					if( item.NextMain != null )
					{
		                // Looks for the next "Stage" node along the main route: a LOCK stage is
		                // queued for unlocking, while an UNLOCK or CLEAR stage becomes an avatar
		                // move target. Both cases update the notice level, and the Contains checks
		                // keep the lists free of duplicates.
		                SMMapRoute<float>.RouteNode d = NewMapSsDataEntity.MapRoute.FindContain("Stage", item.NextMain, true,false);
		                if( d != null )
		                {
		                	temp = Def.GetStageNoByRouteOrder(d.Value);

		                    Player.STAGE_STATUS status = player.GetStageStatus(mSeries, EventID, CourseID, temp);
		                    if (status == Player.STAGE_STATUS.LOCK)
		                    {
		                        if (player.StageUnlockList.Contains(temp) == false)
		                        {
		                            player.StageUnlockList.Add(temp);
		                        }
		                        // 次解放ステージのレベル番号と挑戦中のステージレベルを比較してマーカ表示処理
		                        player.SetOpenNoticeLevel(mSeries, EventID, CourseID, temp);                            
		                    }
		                    else if (status == Player.STAGE_STATUS.UNLOCK
		                        || status == Player.STAGE_STATUS.CLEAR)
		                    {
		                        if (player.AvatarMoveList.Contains(temp) == false)
		                        {
		                            player.AvatarMoveList.Add(temp);
		                        }

		                        // 次解放ステージのレベル番号と挑戦中のステージレベルを比較してマーカ表示処理
		                        player.SetOpenNoticeLevel(mSeries, EventID, CourseID, temp);
		                    }
		                }
		            }

					if ( item.NextSub != null )
					{
		                // Along the sub chain only LOCK stages are queued; sub stages never become
		                // avatar move targets here.
		                SMMapRoute<float>.RouteNode d = NewMapSsDataEntity.MapRoute.FindContain("Stage", item.NextSub, false,true);
		                if (d != null)
		                {
		                	temp  = Def.GetStageNoByRouteOrder(d.Value);

		                    Player.STAGE_STATUS status = player.GetStageStatus(mSeries, EventID, CourseID, temp);
		                    if (status == Player.STAGE_STATUS.LOCK)
		                    {
		                        if (player.StageUnlockList.Contains(temp) == false)
		                        {
		                            player.StageUnlockList.Add(temp);
		                        }
		                    }
		                }
		            }
				}
            }
        }

		// Removes avatar moves numbered below each queued unlock. With unlocks {5, 8} and moves
		// {3, 6, 9}, the first pass leaves {6, 9} and the second leaves {9}.
		foreach(int i in player.StageUnlockList )
		{
			int index = i;
            player.AvatarMoveList.RemoveAll(x => x < index);
        }

		// ロードマップ開放リストを初期化
		player.LineOpenList.Clear();
		// Both line lists are rebuilt from scratch on each call.
		player.LineUnlockList.Clear();
		if( mLineList.Count > 0 ) // 当該マップにラインがある場合
		{
			if( a_cleared > 0 ) // 攻略したステージ
			{
				// With a cleared stage given, lines advance from that stage alone.
				OpenNextLine( a_cleared );
				UnlockNextLine( a_cleared );
			}
			else
			{
				// Otherwise every cleared stage advances the lines: first those found in the walk
				// above, or, if none were found, every course stage setting that has clear data.
				if( clearedStage.Count == 0 ) // clearedStageが空の場合、 NewMapSsDataEntity.GetStages(notice, a_playable) の中にノードが存在していない場合なので、ストアステージからリストを作る
				{
					SMEventPageData evPageData = mPageData as SMEventPageData;
					if( evPageData != null)
					{
						List<SMMapStageSetting> stages = evPageData.GetMapStages(CourseID);
						for( int i = 0; i < stages.Count; i++)
						{
							int nStage = Def.GetStageNo(stages[i].mStageNo, stages[i].mSubNo);
							PlayerClearData _clearData;
							if( player.GetStageClearData(mSeries, EventID, CourseID,nStage, out _clearData) )
							{
								clearedStage.Add(nStage);
							}
						}
					}
				}
				
				if( clearedStage.Count > 0)
				{
					// ロードマップを進める
					for(int i = 0; i < clearedStage.Count; i++)
					{
						OpenNextLine( clearedStage[i] );
						UnlockNextLine( clearedStage[i] );
					}
				}
			}
		}

        // 解放ロードブロックの場所を表示(解放リストの除外)
		List<int> deleteStageList = new List<int>();

        // A. 解放リストを生成 ⇨ 解放ステージリスト＋解放通路リスト
        player.LineUnlockList.Sort();
        // Step A: a queued stage whose road block needs an accessory the player does not own is
        // marked for removal. Blocks with accessory ID 0 and stages without a block stay queued.
        for (int index = 0; index < player.StageUnlockList.Count; index++)
        {
            int stageNumber = player.StageUnlockList[index];
            Def.SplitStageNo(stageNumber, out stageNo, out subNo);
            // アンロック予定の道から伸びているロードブロックを取得
            SMRoadBlockSetting blockSetting = mPageData.GetRoadBlock(stageNo, subNo, mCourseID);
            if (blockSetting != null)
            {
                SMEventRoadBlockSetting evBlockSetting = blockSetting as SMEventRoadBlockSetting;
                // 必要アイテム無しなら即開放
                if (evBlockSetting.UnlockAccessoryID() == 0)
                {
                    continue;
                }
				
                relID = evBlockSetting.UnlockAccessoryID();
                if (player.IsAccessoryUnlock(relID) == false)
                {
					deleteStageList.Add(stageNumber);
                    continue;
                }
            }
        }

		// B. チャプター最後なら全部表示(解放リストの除外)
		List<int> lineOpenListDeleteStageList = new List<int>();
		// Step B checks every road block in the course, not just the queued ones, so a line tied
		// to any still-locked block is removed from both line lists.
		List<SMRoadBlockSetting> blockSettingList = mPageData.GetRoadBlockInCourse(mCourseID);
		for( int i = 0; i < blockSettingList.Count; i++)
		{
			SMEventRoadBlockSetting evBlockSetting = blockSettingList[i] as SMEventRoadBlockSetting;
			// 必要アイテム無しなら即開放
			if (evBlockSetting.UnlockAccessoryID() == 0)
			{
				continue;
			}
			
			relID = evBlockSetting.UnlockAccessoryID();
			if (player.IsAccessoryUnlock(relID) == false)
			{
				int nStage = Def.GetStageNo(evBlockSetting.mStageNo,evBlockSetting.mSubNo);
				lineOpenListDeleteStageList.Add(nStage);
				continue;
			}
		}

		// A,Bの除外リストに入っているID削除
		foreach(int item in deleteStageList)
		{
			player.StageUnlockList.Remove(item);
		}
		foreach(int item in lineOpenListDeleteStageList)
		{
			player.LineOpenList.Remove(item);
			player.LineUnlockList.Remove(item);
		}

        if (player.StageUnlockList.Count == 0)
        {
            // With nothing to unlock, the notice marker falls back to a_notice.
            player.SetOpenNoticeLevel(mSeries, EventID, CourseID, a_notice);
        }

        var enmCount = player.StageUnlockList.GetEnumerator();
        while (enmCount.MoveNext())
        {
            var item = enmCount.Current;
            // Statuses are written with the player's current series and event ID rather than
            // mSeries and mEventID.
            player.SetStageStatus(player.Data.CurrentSeries, player.Data.CurrentEventID, 
                mCourseID, item, Player.STAGE_STATUS.UNLOCK);
        }

		// LineOpenList is emptied here after the pruning above; LineUnlockList keeps its entries
		// for the caller.
		player.LineOpenList.Clear();

        if (mapData != null)
        {
            // Stores the course entry back into eventData and hands eventData to the player data.
            eventData.CourseData[mCourseID] = mapData;
            player.Data.SetMapData(EventID, eventData);
        }

        // 移動先の位置
        Def.SplitStageNo(a_playable, out stageNo, out subNo);
        // The scroll target is found by the same "Stage" plus route order naming used for the
        // cleared-stage lookup.
        SMMapRoute<float>.RouteNode a = NewMapSsDataEntity.MapRoute.Find("Stage" + Def.GetRouteOrder((float)stageNo, (float)subNo, (subNo != 0)));
        if (a != null)
        {
            y = a.RoutePosition.y;
        }
        return y;
    }

    //----------------------------------------------------------------------
    public override void OpenNewStageUntilNextChapter(int a_current, int a_nextChapter)
    {
        // The stage nodes from a_current to a_nextChapter are collected; a stage is queued in
        // StageOpenList when it has no recorded status or is recorded as LOCK.
        List<SMMapRoute<float>.RouteNode> stageNodes = NewMapSsDataEntity.GetStages(a_current, a_nextChapter, true);

        Player player = mGame.mPlayer;

        // (※特殊アニメパターンを除いて)次に解放されるロードブロックがある場所の一歩先まで解放状態にします。
        // オープン
        PlayerEventData eventData;
        mGame.mPlayer.Data.GetMapData(Series, EventID, out eventData);
        // eventData must exist for this series and event, because it is read without a null check.
        PlayerMapData mapData = eventData.CourseData[CourseID];

        for (int index = 0; index < stageNodes.Count; index++)
        {
            SMMapRoute<float>.RouteNode node = stageNodes[index];
            int routetemp = Def.GetStageNoByRouteOrder(node.Value);
            Player.STAGE_STATUS lastStatus;
            if (mapData.StageStatus.TryGetValue(routetemp, out lastStatus))
            {
                // ロック中以外残念
                if (lastStatus == Player.STAGE_STATUS.LOCK)
                {
                    player.StageOpenList.Add(routetemp);
                }
            }
            else
            {
                player.StageOpenList.Add(routetemp);
            }
        }
    }

    /// <summary>
    /// Uses the same selection as OpenNewStageUntilNextChapter, but returns the stage numbers
    /// instead of adding them to the player's StageOpenList.
    /// </summary>
    public List<int> GetStagesUntilNextChapter(int a_current, int a_nextChapter)
    {
        List<int> ret = new List<int>();
        List<SMMapRoute<float>.RouteNode> stageNodes = NewMapSsDataEntity.GetStages(a_current, a_nextChapter, true);

        Player player = mGame.mPlayer;

        // (※特殊アニメパターンを除いて)次に解放されるロードブロックがある場所の一歩先まで解放状態にします。
        // オープン
        PlayerEventData eventData;
        mGame.mPlayer.Data.GetMapData(Series, EventID, out eventData);
        PlayerMapData mapData = eventData.CourseData[CourseID];

        for (int index = 0; index < stageNodes.Count; index++)
        {
            SMMapRoute<float>.RouteNode node = stageNodes[index];
            int routetemp = Def.GetStageNoByRouteOrder(node.Value);
            Player.STAGE_STATUS lastStatus;
            if (mapData.StageStatus.TryGetValue(routetemp, out lastStatus))
            {
                // ロック中以外残念
                if (lastStatus == Player.STAGE_STATUS.LOCK)
                {
                    ret.Add( routetemp );
                }
            }
            else
            {
                ret.Add( routetemp );
            }
        }
        return ret;
    }

	/// <summary>
	/// Queues lines two steps ahead of the cleared stage in LineOpenList, while UnlockNextLine
	/// looks one step ahead. Negative input is ignored, and a missing line node leaves the list
	/// unchanged.
	/// </summary>
	public override void OpenNextLine(int a_cleared)
	{
		if( a_cleared < 0 )
		{
			return;
		}

		Player player = mGame.mPlayer;

		int stageNo;
		int subNo;
		// Numbers above Def.MaxStageNo are split with the event-aware splitter, and the event ID
		// is discarded; only subNo is used afterwards.
		if( a_cleared > Def.MaxStageNo )
		{
			short eventID;
			Def.SplitEventStageNo( a_cleared, out eventID, out stageNo, out subNo );
		}
		else
		{
			Def.SplitStageNo(a_cleared, out stageNo, out subNo);
		}

		// node探しに関しては、Def.GetLineRouteOrderは使用しない。
		SMMapRoute<float>.RouteNode startNode = NewMapSsDataEntity.GetLine( a_cleared, subNo != 0);
		
		SMMapRoute<float>.RouteNode nextNode = null;
		int nextStageNo = 0;

		if( startNode != null)
		{	
			// From a main node, three targets are checked: the main node after the next one, the
			// sub node after the next main, and the sub node after the next sub. Each is queued
			// only while its line status is LOCK.
			if( startNode.IsSub == false )
			{
				// 自由分岐以外
				
				// 以下３つのケース
				// 1)次のメインノードあり -> 次のメインノード、次のサブノードをオープンリストへ
				// 2)次のメインノードなし -> 次のサブノードのみをオープンリストへ
				// 3)NextNodeがない -> 特殊なオープン処理のため（３つ目のラインに対応）
				
				if( startNode.NextMain != null )
				{
					// 次のメイン ⇨ 2)へ。
					nextNode = startNode.NextMain;	
					
					if( nextNode.NextMain != null )
					{
						SMMapRoute<float>.RouteNode nextNode2 = nextNode.NextMain;
						nextStageNo =  Def.GetStageNoByRouteOrder( nextNode2.Value );
						
						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
						if( status == Player.STAGE_STATUS.LOCK )
						{
							mGame.mPlayer.LineOpenList.Add( Def.GetStageNoByRouteOrder(nextNode2.Value) );
                        }
					}
					
					// 自由分岐が存在していたら自由分岐を開放するように
					if( nextNode.NextSub != null )
					{
						SMMapRoute<float>.RouteNode nextNode2 = nextNode.NextSub;
						nextStageNo =  Def.GetStageNoByRouteOrder( nextNode2.Value );
						
						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
						if( status == Player.STAGE_STATUS.LOCK )
						{
							mGame.mPlayer.LineOpenList.Add( Def.GetStageNoByRouteOrder(nextNode2.Value) );

						}
					}			
				}
				
				if( startNode.NextSub != null )
				{
					// 次のサブも -> 1),2)へ
					// 自由分岐にさきには、さらに１進める。
					nextNode = startNode.NextSub;
					
					if( nextNode.NextSub != null )
					{
						SMMapRoute<float>.RouteNode nextNode2 = nextNode.NextSub;
						nextStageNo =  Def.GetStageNoByRouteOrder( nextNode2.Value );

						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
						if( status == Player.STAGE_STATUS.LOCK )
						{
							mGame.mPlayer.LineOpenList.Add( Def.GetStageNoByRouteOrder(nextNode2.Value) );
						}
					}
				}
			}
			else 
			{
				// 自由分岐
				// 自由分岐の一歩先の、さらに次のサブノードをオープンリストへ

				if( startNode.NextSub != null )
				{
					// From a sub node, only the second node down the sub chain is checked.
					nextNode = startNode.NextSub;

					if( nextNode.NextSub != null )
					{
						SMMapRoute<float>.RouteNode nextNode2 = nextNode.NextSub;
						nextStageNo =  Def.GetStageNoByRouteOrder( nextNode2.Value );

						Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
						if( status == Player.STAGE_STATUS.LOCK )
						{
							mGame.mPlayer.LineOpenList.Add( nextStageNo );
						}
					}
				}			
			}
		}
	}
	/// <summary>
	/// Queues lines exactly one step ahead in LineUnlockList: the next main and next sub nodes for
	/// a main node, or only the next sub for a sub node. Each is queued only while its line status
	/// is LOCK.
	/// </summary>
	public override void UnlockNextLine(int a_cleared)
	{
		if( a_cleared < 0 )
		{
			return;
		}

		Player player = mGame.mPlayer;

		int stageNo;
		int subNo;

		// Stage numbers are split the same way as in OpenNextLine, so both methods start from the
		// same line node.
		if( a_cleared > Def.MaxStageNo )
		{
			short eventID;
			Def.SplitEventStageNo( a_cleared, out eventID, out stageNo, out subNo );
		}
		else
		{
			Def.SplitStageNo(a_cleared, out stageNo, out subNo);
		}

		// node探しに関しては、Def.GetLineRouteOrderは使用しない。
		SMMapRoute<float>.RouteNode startNode = NewMapSsDataEntity.GetLine( a_cleared, subNo != 0);

		SMMapRoute<float>.RouteNode nextNode = null;
		int nextStageNo = 0;

		if( startNode != null)
		{	
			if( startNode.IsSub == false )
			{
				// 自由分岐以外
				
				// 以下３つのケース
				// 1)次のメインノードあり -> 次のメインノード、次のサブノードをオープンリストへ
				// 2)次のメインノードなし -> 次のサブノードのみをオープンリストへ
				// 3)NextNodeがない -> 特殊なオープン処理のため（３つ目のラインに対応）
				
				if( startNode.NextMain != null )
				{
					// 次のメイン ⇨ 2)へ。
					nextNode = startNode.NextMain;

					nextStageNo =  Def.GetStageNoByRouteOrder( nextNode.Value );
					Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
					if( status == Player.STAGE_STATUS.LOCK )
					{
						mGame.mPlayer.LineUnlockList.Add( Def.GetStageNoByRouteOrder(nextNode.Value)  );
					}
				}
				
				if( startNode.NextSub != null )
				{
					// 次のサブも -> 1),2)へ
					// 自由分岐にさきには、さらに１進める。
					nextNode = startNode.NextSub;
					
					nextStageNo =  Def.GetStageNoByRouteOrder( nextNode.Value );
					Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
					if( status == Player.STAGE_STATUS.LOCK )
					{
						mGame.mPlayer.LineUnlockList.Add( Def.GetStageNoByRouteOrder(nextNode.Value)  );

					}
				}
			}
			else 
			{
				// 自由分岐 次のカギ付き場所が選択中のステージ
				
				if(startNode.NextSub != null)
				{
					nextNode = startNode.NextSub; 
					nextStageNo =  Def.GetStageNoByRouteOrder( nextNode.Value );

					Player.STAGE_STATUS status = player.GetLineStatus(mEventID, mCourseID, nextStageNo);
					if( status == Player.STAGE_STATUS.LOCK )
					{
						mGame.mPlayer.LineUnlockList.Add( Def.GetStageNoByRouteOrder(nextNode.Value)  );
					}
				}
			}
		}
	}

	/// <summary>
	///  マップにある道から伸びっているロードブロックから指定のステージを探して返却
	/// </summary>
	/// <returns>ロードブロックオブジェクト</returns>
	/// <param name="a_stage">ステージ番号</param>
	public EventRoadBlock GetEventRoadBlock(int a_stage)
	{
		// Searches parts in page order and returns the first match, or null when no part has a
		// road block for a_stage. The cast holds because Init creates every part as an
		// SMEventRallyPart.
		EventRoadBlock ret = null;

		for (int i = 0; i < mMapParts.Length; ++i)
		{
			SMEventRallyPart part = mMapParts[i] as SMEventRallyPart;
			ret = part.GetEventRoadBlock(a_stage);
			if (ret != null)
			{
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// マップにある道から伸びているロードブロックに振動エフェクトをつけます。
	/// </summary>
	/// <param name="a_roadStage">ステージ番号</param>
	public void StartEventRoadBlockUnlockEffect(int a_roadStage)
	{
		// Stored for RoadBlockUnlockProcess, which performs the unlock on the first frame of the
		// new state.
		mUnlockRBNo = a_roadStage;
		mState.Change(STATE.ROADBLOCK_UNLOCK);
	}


	protected override void RoadBlockUnlockProcess()
	{
		// Runs once on entering the state: the stored road block is unlocked, the stored number is
		// reset to 0, the timer starts at 0 and a sound plays.
		if (mState.IsChanged())
		{
			// ここでロードブロック開放
			UnlockRoadBlock(mUnlockRBNo);
			mStateTime = 0.0f;
			mUnlockRBNo = 0;

			mGame.PlaySe("SE_RANKUP2", -1);
		}
		
		// The timer advances 120 units per second and ends the state at 180, so the effect lasts
		// about 1.5 seconds; at 60 fps that is about 2 units per frame over 90 frames.
		mStateTime += Time.deltaTime * 120.0f;

		if (mStateTime > 180.0f)
		{
			mStateTime = 180.0f;
			mState.Change(STATE.MAIN);
		}
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アバター移動終了時のコールバック。
	/// </summary>
	/// <param name="a_nodeName">ノード名</param>
	/// <param name="a_stageno">ステージ</param>
	/// <param name="a_pos">位置</param>
	public override void OnAvatarSave(string a_nodeName, int a_stageno, float a_pos)
	{
		PlayerMapData mapData;
		PlayerEventData eventData;
		Player player = mGame.mPlayer;
		// Called by the avatar when a move ends. It writes the node name, stage and position into
		// this course's entry and saves the game right away, so each completed move is persisted.
		player.Data.GetMapData(mSeries, EventID, out eventData);
		mapData = eventData.CourseData[mCourseID];
		mapData.AvatarNodeName = a_nodeName;
		mapData.AvatarStagePosition = a_stageno;
		mapData.AvatarPosition = a_pos;

		eventData.CourseData[CourseID] = mapData;
		mGame.mPlayer.Data.SetMapData(EventID, eventData);
		mGame.Save();
	}

	public override PlayerMapData OnGetMapData()
	{
		PlayerMapData mapData;
		PlayerEventData eventData;
		Player player = mGame.mPlayer;
		player.Data.GetMapData(mSeries, EventID, out eventData);
		// Returns null when the player has no map data for this series and event.
		if (eventData == null)
		{
			return null;
		}

		mapData = eventData.CourseData[mCourseID];
		return mapData;
	}

	/// <summary>
	/// 新規エリア開放のエフェクトを開始します。
	/// </summary>
	/// <param name="a_newarea"></param>
	public override void StartNewAreaOpenEffect(int a_newarea)
	{
		// Stored for the NEWAREA_OPEN state; the base class's state processing is expected to
		// consume it.
		mNewAreaNo = a_newarea;
		mState.Change(STATE.NEWAREA_OPEN);
	}

	/// <summary>
	/// 引数で渡された値以降の新エリアを非表示にします。
	/// </summary>
	public override void OpenNewArea(int a_page)
	{
		// Pages before a_page get OpenNewAreaHide and page a_page gets OpenNewArea. With 4 pages
		// and a_page 2, pages 0 and 1 hide and page 2 opens. An out-of-range a_page does nothing.
		if (mMapParts.Length > a_page)
		{
			for (int i = 0; i < a_page; i++)
			{
				mMapParts[i].OpenNewAreaHide();
			}
			mMapParts[a_page].OpenNewArea();
		}
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// カメラに入っているマップだけを有効化。
	/// </summary>
	public override IEnumerator ActiveObjectInCamera(float y)
	{
		// 今回新たに読み込んだ奴。
		List<SMMapPart> atvList = new List<SMMapPart>();

		// IsActiveObject is true for as long as this coroutine runs and is cleared once every page
		// has been checked.
		IsActiveObject = true;

		// The avatar's page index is used to choose the one page that receives the random-user
		// flag.
		int mapIndex = NewMapSsDataEntity.GetMapIndex(Def.GetStageNoByRouteOrder(mAvater.GetCurrentNode().Value));

		for (int i = 0; i < mMapGameObject.Length; i++)
		{
			bool isNowActive = NGUITools.GetActive(mMapGameObject[i]);
			Vector3 pos = mMapGameObject[i].gameObject.transform.localPosition;
			// y is the map scroll offset, so a page lying at height P*i is centred when y = -P*i.
			// A page is kept within 1.5 display heights: with pages one height apart and y = -2H,
			// pages 1, 2 and 3 stay active and page 0 (2H away) is deactivated.
			float distance = Mathf.Abs(pos.y + y);

			if (distance < Def.MAP_DISPLAY_HEIGHT * 1.5f)
			{
				// 画面内
				if (!isNowActive && !mMapParts[i].IsActiveLoading)
				{
					// Pages are activated one after another, each waiting for the previous one to
					// finish, and pages already loading are skipped. The flag is true only for the
					// avatar's page and only when random users exist.
					yield return StartCoroutine(mMapParts[i].Active(NewMapSsDataEntity, i, mGame.RandomUserList.Count > 0 && mapIndex == i));
					atvList.Add(mMapParts[i]);
				}
			}
			else
			{
				// 画面外
				if (isNowActive)
				{
					mMapParts[i].Deactive();
				}
			}
		}

		IsActiveObject = false;
	}


	protected override void UnlockWalkProcess()
	{
		if (mState.IsChanged())
		{
			// On entering the state, the avatar walks to mUnlockStageNo, and the second argument
			// is true when that target has sub number 0. Without a pending avatar move, the state
			// returns to MAIN at once.
			if (mIsUnlockAvatarMove)
			{
				if (mAvater != null)
				{
					int stageNo, subNo;					
					Def.SplitStageNo(mUnlockStageNo, out stageNo, out subNo);

					mAvater.MoveToStageButton(mUnlockStageNo, subNo == 0);
					IsAvatorMoving = true;
				}
			}
			else
			{
				mState.Change(STATE.MAIN);
				return;
			}
		}
		
		// Once the avatar stops, its position is resolved, the previous and unlocked buttons
		// refresh their mode, and the state returns to MAIN.
		if (mAvater == null || !mAvater.IsMoving())
		{
            mAvater.FindPosition();

			if (mPrevButton != null)
			{
				mPrevButton.ChangeMode();
			}
			if (mUnlockButton != null)
			{
				mUnlockButton.ChangeMode();
			}

			mState.Change(STATE.MAIN);
		}
		else if(IsAvatorMoving)
		{
			if (mAvater != null)
			{
				Vector3 avatarPos = mAvater.Position;

				// 下記処理に移行
				float cameraY = this.gameObject.transform.localPosition.x;
				float mapY = this.gameObject.transform.localPosition.y;
				float mapZ = this.gameObject.transform.localPosition.z;

				// 原点からの距離 
				// カメラがアバタより上にきたら 
				// 原点からの距離だけ
				//　カメラを下げる 真ん中に来るように
				//
				float diff_y = (avatarPos.y - mapY * -1);
				
				// Limits the camera to 10 units per frame. With the avatar at 30 and mapY -10,
				// diff_y 20 is clamped to 10, so tempY is -20 and the map catches up over later
				// frames.
				if( diff_y > 10.0f)
				{
					diff_y = 10.0f;
				}
				else if( diff_y < -10.0f)
				{
					diff_y = -10.0f;
				}

				float tempY = mapY + (diff_y * -1);

                // With more than one available page, scrolling stays between the top and (pages -
                // 1) display heights down, pulled back inside by 10% of MAP_BOUNDS_RANGE. For 3
                // pages, the lower limit is -2H plus that margin.
                if (mMaxAvailablePage > 1)
                {
                    if (tempY > 0.0f)
                    {
                        tempY = mGameState.MAP_BOUNDS_RANGE * -0.1f;
                    }
                    else if (tempY < (mMaxAvailablePage - 1) * Def.MAP_DISPLAY_HEIGHT * -1.0f)
                    {
                        tempY = (mMaxAvailablePage - 1) * Def.MAP_DISPLAY_HEIGHT * -1.0f + mGameState.MAP_BOUNDS_RANGE * 0.1f;
                    }
                }

                // Only y changes; x and z are written back from the page's own position.
                this.gameObject.transform.localPosition = new Vector3(cameraY, tempY, mapZ);
			}
		}
	}


}

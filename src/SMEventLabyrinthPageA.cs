/*
 * Builds and runs one course page of a labyrinth event map. Init loads route data, creates one map
 * part per module page, places a course button for each stage node on the main route and a
 * connecting line for each line node, then leaves every part inactive. ActiveObjectInCamera later
 * starts activation on all parts together and waits until they finish. UnlockCourse plays a
 * course's unlock animation, then the line leading into it, then opens the bubble on the next
 * course if it is still locked. mIsFirstLockStage is shared across CreateStageButton calls, so at
 * most one locked course per page shows its bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMEventLabyrinthPageA : SMMapPage
{
	protected int mEventID;

	protected short mCourseID;

	private bool mDoneActiveCamera;

	/// <summary>
	/// Starts true and is cleared by the first CreateStageButton call that meets a locked course;
	/// it is never set back to true.
	/// </summary>
	private bool mIsFirstLockStage = true;

	public int EventID
	{
		get
		{
			return this.mEventID;
		}
	}

	public short CourseID
	{
		get
		{
			return this.mCourseID;
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Unloads the asset bundle that holds the event's map atlas, then waits while Unity releases
	/// assets that are no longer referenced.
	/// </summary>
	public override IEnumerator UnloadResource()
	{
		SMEventPageData eventPageData = this.mPageData as SMEventPageData;
		ResourceManager.UnloadResourceByAssetBundleName(ResourceManager.GetAssetBundleNameByResourceKey(eventPageData.EventSetting.MapAtlasKey));
		yield return Resources.UnloadUnusedAssets();
		yield break;
	}

	public IEnumerator Init(Def.SERIES a_series, int a_eventID, short a_courseID, int a_maxLevel, SMMapPage.OnLevelPushed a_lvlPushedCB, MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadBlockCB, MapSNSIcon.OnPushed a_snsCB, ChangeMapButton.OnPushed a_mapChangeCB, SMMapPageData a_data)
	{
		this.mPageData = a_data;
		this.mSeries = a_series;
		this.mEventID = a_eventID;
		this.mCourseID = a_courseID;
		SMEventPageData eventData = a_data as SMEventPageData;
		// This count sizes the part arrays below and is read by LoadRouteData's fallback path, so
		// it has to be set before that coroutine runs.
		this.mMaxModulePage = this.mPageData.GetMap(a_courseID).ModuleMaxPageNum;
		this.mLevelPushedCallback = a_lvlPushedCB;
		List<ResSsAnimation> asyncList = new List<ResSsAnimation>();
		// The page counts below read NewMapSsDataEntity, so the route load must finish first.
		yield return base.StartCoroutine(this.LoadRouteData(a_series, this.mGame.GetMapSize(eventData.EventSetting.EventType), a_eventID, a_courseID));
		// Page counts are one-based: the map index of a level plus one. For example, if
		// GetMapIndex returns 2 for the max level, mMaxPage is 3.
		this.mMaxPage = NewMapSsDataEntity.GetMapIndex(a_maxLevel) + 1;
		// AvailableMaxLevel and ModuleMaxLevel are turned into stage numbers with sub number 0
		// before their page is looked up.
		int available = Def.GetStageNo((int)this.mPageData.GetMap(a_courseID).AvailableMaxLevel, 0);
		this.mMaxAvailablePage = NewMapSsDataEntity.GetMapIndex(available) + 1;
		int moduleLevel = Def.GetStageNo((int)this.mPageData.GetMap(a_courseID).ModuleMaxLevel, 0);
		this.mMaxModulePageFromMaxLevel = NewMapSsDataEntity.GetMapIndex(moduleLevel) + 1;
		bool useBg = true;
		this.mMapGameObject = new GameObject[this.mMaxModulePage];
		this.mMapParts = new SMMapPart[this.mMaxModulePage];
		for (int i = 0; i < this.mMaxModulePage; i++)
		{
			this.mMapGameObject[i] = Util.CreateGameObject("MapGO" + (i + 1), base.gameObject);
			this.mMapParts[i] = this.mMapGameObject[i].AddComponent<SMEventLabyrinthPartA>();
			this.mMapParts[i].SetGameState(this.mGameState, this, eventData);
			SMEventLabyrinthPartA eventPart = this.mMapParts[i] as SMEventLabyrinthPartA;
			eventPart.SetCourseID(a_courseID);
			Vector3 scale;
			// A page with no entry in MapScaleList gets unit scale.
			if (!NewMapSsDataEntity.MapScaleList.TryGetValue(i, out scale))
			{
				scale = Vector3.one;
			}
			this.mMapParts[i].Init(a_series, i, scale, a_accessoryCB, a_roadBlockCB, a_snsCB, a_mapChangeCB, true, useBg);
			// Each part sits 1136 units above the one before it, and its z steps back 0.1 per
			// index. For example, index 2 gets y = 2272 and z = MAP_BASE_Z - 0.2.
			Vector3 pos = new Vector3(0f, 0f + 1136f * (float)i, Def.MAP_BASE_Z - 0.1f * (float)i);
			this.mMapGameObject[i].gameObject.transform.localPosition = pos;
		}
		asyncList.Clear();
		// Walks the main route through NextMain. Only stage nodes make buttons, and the largest
		// raw stage value seen is kept so the line pass can skip it.
		SMMapRoute<float>.RouteNode n = NewMapSsDataEntity.MapRoute.Root;
		bool isFirst = true;
		int maxstagenum = 0;
		while (n != null)
		{
			if (n.mIsStage)
			{
				int stageNo = (int)n.Value;
				int mainNo = stageNo;
				if (maxstagenum < stageNo)
				{
					maxstagenum = stageNo;
				}
				stageNo = Def.GetStageNo(stageNo, 0);
				int mapIndex;
				GameObject go;
				// When the node has no page index, the button is parented to the page itself.
				// TryGetValue leaves mapIndex at 0 in that case, so page 0's part supplies the
				// animation key.
				if (NewMapSsDataEntity.MapRouteMapIndex.TryGetValue(n, out mapIndex))
				{
					go = this.mMapGameObject[mapIndex];
				}
				else
				{
					go = base.gameObject;
				}
				SMMapPart part = this.mMapParts[mapIndex];
				// Before the first button is created, the button animations for every course are
				// requested (key plus 1 up to the course count) and awaited.
				if (isFirst)
				{
					isFirst = false;
					string loadanimeKey = part.GetButtonAnimeKey(this.mSeries, mapIndex);
					for (int i = 0; i < eventData.EventCourseList.Count; i++)
					{
						asyncList.Add(ResourceManager.LoadSsAnimationAsync(loadanimeKey + (i + 1), true));
					}
					for (int i = 0; i < asyncList.Count; i++)
					{
						while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
						{
							yield return 0;
						}
					}
				}
				Vector3 pos = n.Position;
				pos.z = Def.MAP_BUTTON_Z;
				// The button's animation key is the part's key with the raw, unconverted stage
				// value appended.
				string animeKey = part.GetButtonAnimeKey(this.mSeries, mapIndex) + mainNo;
				EventLabyrinthCourseButton button = this.CreateStageButton(stageNo, pos, go, false, animeKey);
				this.mStageButtonList.Add(button);
				// Buttons are registered under their converted stage number written as a string.
				this.mMapButtons.Add(stageNo.ToString(), button.gameObject);
			}
			n = n.NextMain;
		}
		// The line pass runs only when the route data holds line entities.
		if (NewMapSsDataEntity.MapLineList.Count > 0)
		{
			asyncList.Clear();
			isFirst = true;
			n = NewMapSsDataEntity.MapLineRoute.Root;
			while (n != null)
			{
				// Only nodes whose name contains "Line" produce lines.
				if (n.Name.ToString().Contains("Line"))
				{
					int stageNo = (int)n.Value;
					if (stageNo == maxstagenum)
					{
						// The node must be advanced before continue, or the loop would revisit the
						// same node forever.
						n = n.NextMain;
						continue;
					}
					else
					{
						stageNo = Def.GetStageNo(stageNo, 0);
						int mapIndex;
						GameObject go;
						if (NewMapSsDataEntity.MapLineRouteMapIndex.TryGetValue(n, out mapIndex))
						{
							go = this.mMapGameObject[mapIndex];
						}
						else
						{
							go = base.gameObject;
						}
						SMMapPart part = this.mMapParts[mapIndex];
						if (part != null)
						{
							string animeKey = part.GetLineAnimeKey(this.mSeries, mapIndex);
							// The line animation is requested and awaited only once, using the key
							// taken from the first line's part.
							if (isFirst)
							{
								isFirst = false;
								asyncList.Add(ResourceManager.LoadSsAnimationAsync(animeKey, true));
								for (int i = 0; i < asyncList.Count; i++)
								{
									while (asyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
									{
										yield return 0;
									}
								}
								asyncList.Clear();
							}
							List<SsMapEntity> list = NewMapSsDataEntity.GetMapLineListInMapIndex(mapIndex);
							// The line entity is chosen from that page's entities by matching its
							// anime key to the node value written as text.
							SsMapEntity e = list.Find((SsMapEntity x) => x.AnimeKey.CompareTo(n.Value.ToString()) == 0);
							EventLabyrinthCourseLine button = this.CreateLine(e.MapOffsetCounter, e.AnimeKey, e.Position, e.Scale, e.Angle, mapIndex, go, animeKey);
							this.mLineList.Add(button);
							// mLineDict is keyed by the line's stage number. Dictionary.Add throws
							// if two lines share a stage number.
							this.mLineDict.Add(button.StageNo, button);
						}
					}
				}
				n = n.NextMain;
			}
		}
		// Parts start inactive; ActiveObjectInCamera later runs each part's Active coroutine.
		for (int i = 0; i < this.mMaxModulePage; i++)
		{
			NGUITools.SetActive(this.mMapGameObject[i].gameObject, false);
		}
		yield return 0;
		yield break;
	}

	/// <summary>
	/// Uses route data from the game unless the series is not below SM_EV_EX and equals SM_EV. If
	/// nothing was loaded, it requests one route animation per module page, waits for all of them,
	/// and builds SMMapSsData from them.
	/// </summary>
	protected override IEnumerator LoadRouteData(Def.SERIES a_series, float a_mapSize, int a_eventID = -1, short a_courseID = -1)
	{
		bool useBin = true;
		if (a_series < Def.SERIES.SM_EV_EX)
		{
			useBin = true;
		}
		else if (a_series == Def.SERIES.SM_EV)
		{
			useBin = false;
		}
		if (useBin)
		{
			NewMapSsDataEntity = this.mGame.GetMapRouteData(a_series, a_eventID, a_courseID, a_mapSize);
			if (NewMapSsDataEntity == null)
			{
				// The error is only logged; the null result falls through to the animation-based
				// load below.
				JALTAROLog.E("ROUTE LOAD ERROR!!!" + a_series + ": " + a_eventID + " " + a_courseID);
			}
		}
		if (NewMapSsDataEntity == null)
		{
			string prefix = Def.SeriesPrefix[this.mSeries] + a_eventID.ToString();
			// The key is the series prefix followed by the event ID, plus the course ID. Each page
			// appends "_1", "_2" and so on, matching the names Load reads.
			string routeKey = string.Format("MAP_PAGE_{0}_ANIMATION_{1}", prefix, a_courseID);
			for (int i = 0; i < this.mMaxModulePage; i++)
			{
				string anime_key = routeKey + "_" + (i + 1).ToString();
				ResSsAnimation entityAnime = ResourceManager.LoadSsAnimationAsync(anime_key, true);
				this.mLoadAsyncList.Add(entityAnime);
			}
			for (int i = 0; i < this.mLoadAsyncList.Count; i++)
			{
				while (this.mLoadAsyncList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					yield return 0;
				}
			}
			NewMapSsDataEntity = new SMMapSsData();
			NewMapSsDataEntity.MapSize(a_mapSize);
			if (!string.IsNullOrEmpty(routeKey))
			{
				NewMapSsDataEntity.Load(this.mMaxModulePage, this.mSeries, routeKey);
			}
			else
			{
				NewMapSsDataEntity.Load(this.mMaxModulePage, this.mSeries);
			}
		}
		yield break;
	}

	/// <summary>
	/// Names the button from the main part of the stage number and reads its status from the
	/// player's labyrinth data. Presses go to OnStageButtonPushed. An empty animation key falls
	/// back to the event's fixed sprite animation name.
	/// </summary>
	public EventLabyrinthCourseButton CreateStageButton(int a_stageno, Vector3 a_pos, GameObject a_parent, bool a_isSub = false, string a_animeKey = "")
	{
		SMEventPageData eventData = this.mPageData as SMEventPageData;
		JALTAROImage atlas = ResourceManager.LoadImage(eventData.EventSetting.MapAtlasKey).Image;
		int linemain;
		int linesub;
		Def.SplitStageNo(a_stageno, out linemain, out linesub);
		string buttonName;
		if (!a_isSub)
		{
			buttonName = "Course_" + linemain;
		}
		else
		{
			buttonName = "Course_" + linemain + "-" + linesub;
		}
		Player.STAGE_STATUS status = Player.STAGE_STATUS.LOCK;
		string animeKey = string.Empty;
		if (string.IsNullOrEmpty(a_animeKey))
		{
			animeKey = string.Format(GameStateEventLabyrinth.FixedSpriteAnimationNameFormat, this.EventID);
		}
		else
		{
			animeKey = a_animeKey;
		}
		float scale = 1f;
		PlayerEventData playerEventData;
		// Status comes from the SM_EV map data for this page's event ID, indexed by the stage
		// number cast to short.
		this.mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, eventData.EventID, out playerEventData);
		PlayerEventLabyrinthData labyrithData = playerEventData.LabyrinthData;
		status = labyrithData.CourseStageStatus[(short)a_stageno];
		bool isUnlockcheck = false;
		if (status == Player.STAGE_STATUS.LOCK && this.mIsFirstLockStage)
		{
			this.mIsFirstLockStage = false;
			isUnlockcheck = true;
		}
		EventLabyrinthCourseButton b = Util.CreateGameObject(buttonName, a_parent).AddComponent<EventLabyrinthCourseButton>();
		// Course IDs are zero-based: the main number minus one.
		b.SetCourseID((short)(linemain - 1));
		b.SetUseCurrentAnime(true);
		b.SetFukidashiDisplayFlg(isUnlockcheck);
		b.Init(a_pos, scale, a_stageno, 0, status, atlas, animeKey, false, -1);
		b.SetGameState(this.mGameState);
		b.SetPushedCallback(new MapStageButton.OnPushed(this.OnStageButtonPushed));
		return b;
	}

	/// <summary>
	/// Reads the atlas from GameMain's current event page data rather than mPageData, and gives the
	/// line this page's course ID.
	/// </summary>
	public EventLabyrinthCourseLine CreateLine(int counter, string animeName, Vector3 pos, Vector3 scale, float a_angle, int a_mapIndex, GameObject a_parent, string animeKey)
	{
		SMEventPageData eventData = GameMain.GetCurrentEventPageData();
		JALTAROImage atlasL = ResourceManager.LoadImage(eventData.EventSetting.MapAtlasKey).Image;
		float num = a_angle;
		EventLabyrinthCourseLine eventLabyrinthCourseLine = Util.CreateGameObject("MapLine" + counter, a_parent).AddComponent<EventLabyrinthCourseLine>();
		eventLabyrinthCourseLine.SetCourseID(this.mCourseID);
		eventLabyrinthCourseLine.Init(counter, animeName, atlasL, a_mapIndex, pos.x, pos.y, scale, num, animeKey);
		return eventLabyrinthCourseLine;
	}

	/// <summary>
	/// IsActiveObject blocks overlapping runs. Activation starts on every part in parallel, then
	/// the loop checks once per frame until no part reports IsActivating, and finally clears the
	/// flag.
	/// </summary>
	public override IEnumerator ActiveObjectInCamera(float y)
	{
		if (this.IsActiveObject)
		{
			yield break;
		}
		List<SMMapPart> atvList = new List<SMMapPart>();
		this.IsActiveObject = true;
		for (int i = 0; i < this.mMapGameObject.Length; i++)
		{
			base.StartCoroutine(this.mMapParts[i].Active(NewMapSsDataEntity, i, false));
			atvList.Add(this.mMapParts[i]);
		}
		while (true)
		{
			bool endflag = true;
			int i = 0;
			int imax = atvList.Count;
			while (i < imax)
			{
				if (atvList[i].IsActivating)
				{
					endflag = false;
					break;
				}
				i++;
			}
			if (endflag)
			{
				break;
			}
			yield return null;
		}
		this.IsActiveObject = false;
		yield break;
	}

	/// <summary>
	/// The line that leads into a course is keyed by the previous main number. For example,
	/// unlocking main 3 uses the line for main 2. If either the button or the line is missing, the
	/// error is logged and nothing plays.
	/// </summary>
	public IEnumerator UnlockCourse(short a_unlock)
	{
		EventLabyrinthCourseButton course = this.GetStageButton(a_unlock) as EventLabyrinthCourseButton;
		if (course == null)
		{
			JALTAROLog.E("course is null");
			yield break;
		}
		int linemain;
		int linesub;
		Def.SplitStageNo((int)a_unlock, out linemain, out linesub);
		int lineNo = Def.GetStageNo(linemain - 1, 0);
		EventLabyrinthCourseLine line = this.GetLine(lineNo) as EventLabyrinthCourseLine;
		if (line == null)
		{
			JALTAROLog.E("line is null");
			yield break;
		}
		// The course animation is started without waiting for it. The 1.33 second delay staggers
		// it against the line animation, which runs to completion.
		base.StartCoroutine(course.UnlockCourse());
		yield return new WaitForSeconds(1.33f);
		yield return base.StartCoroutine(line.UnlockCourse());
		// The next course is main + 1. Its bubble opens only if that course is still locked.
		int nextCourseNo = Def.GetStageNo(linemain + 1, 0);
		EventLabyrinthCourseButton nextCourse = this.GetStageButton(nextCourseNo) as EventLabyrinthCourseButton;
		if (nextCourse != null && nextCourse.mMode == Player.STAGE_STATUS.LOCK)
		{
			yield return base.StartCoroutine(nextCourse.OpenFukidashi());
		}
		yield break;
	}
}

using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventLabyrinth.cs
	@brief	イベント(ラビリンス)の画面。コースを選ぶマップ(SMEventLabyrinthPageA)と
			コックピット(EventLabyrinthCockpit)を出す。ボタンや宝箱のアニメのキーを持つ
*/
//------------------------------------------------------------------------------
public class GameStateEventLabyrinth : GameStateSMMapBase
{
	/**	コースのボタンのアニメ({0} はイベント番号)	*/
	public const string FixedSpriteAnimationNameFormat = "MAP_EV{0}_LABYRINTH_COURSE_BUTTON";
	/**	ゴールのトロフィー、宝箱(開く前 / 開いた後)、宝石を得た時のアニメ	*/
	public const string GoalAnimationNameFormat = "LABYRINTH_GOAL";
	public const string RewardBoxAnimationFormat = "LABYRINTH_REWARD_BOX";
	public const string RewardFixedSpriteAnimationFormat = "LABYRINTH_REWARD_BOX_FIXEDSPRITE";
	public const string RewardItemGetAnimationFormat = "LABYRINTHREWARD_ITEMGET";

	/**	コースを選んでいる所か(false ならコースのステージを選んでいる所)	*/
	public bool IsInCourseSelect { get; protected set; } = true;
	/**	新しいコースが開いたところか(コースを選ぶ所へ戻るよう案内する)	*/
	public bool IsNewCourseUnlocked { get; protected set; }

	protected SMEventLabyrinthPageA mPage;
	protected EventLabyrinthCockpit mCockpit;
	private bool mCockpitReady;

	/**	コースを選ぶマップ	*/
	public SMEventLabyrinthPageA Page
	{
		get { return mPage; }
	}

	public EventLabyrinthCockpit Cockpit
	{
		get { return mCockpit; }
	}

	/**	コースを選ぶマップとコックピットを作る	*/
	protected override IEnumerator CreatePage()
	{
		PrepareCourseStatus();
		mGame.mEventData.Entry(mEventPageData.EventSetting);

		mPage = Util.CreateGameObject("EventLabyrinthPageA", MapPageRoot).AddComponent<SMEventLabyrinthPageA>();
		mPage.SetGameState(this);
		int maxLevel = Def.GetStageNo(mEventPageData.EventCourseList.Count, 0);
		yield return StartCoroutine(mPage.Init(Def.SERIES.SM_EV, CurrentEventID, CurrentCourseID, maxLevel,
			OnLevelPushed, OnAccessoryPushed, OnRoadBlockPushed, OnStrayUserPushed, OnChangeMapPushed, mEventPageData));
		yield return StartCoroutine(mPage.ActiveObjectInCamera(0.0f));

		mCockpit = Util.CreateGameObject("EventLabyrinthCockpit", gameObject).AddComponent<EventLabyrinthCockpit>();
		mCockpit.Init(this);
	}

	/**	コックピットができたら、作る時に止めたボタンを押せるようにする	*/
	public override void Update()
	{
		base.Update();
		if (!mCockpitReady && mCockpit != null && mCockpit.IsMain())
		{
			mCockpitReady = true;
			mCockpit.SetEnableButtonAction(true);
		}
	}

	// 初めて来た時のコースとコースの間のラインの状態(最初のコースだけ開いている)
	private void PrepareCourseStatus()
	{
		PlayerEventLabyrinthData data = mEventData.LabyrinthData;
		for (int i = 0; i < mEventPageData.EventCourseList.Count; i++)
		{
			short course = (short)Def.GetStageNo(i + 1, 0);
			if (!data.CourseStageStatus.ContainsKey(course))
			{
				data.CourseStageStatus.Add(course, (i == 0) ? Player.STAGE_STATUS.UNLOCK : Player.STAGE_STATUS.LOCK);
			}
			// コース i+1 から i+2 へのライン(最後のコースからは無い)
			if (i + 1 < mEventPageData.EventCourseList.Count && !data.CourseLineStatus.ContainsKey(course))
			{
				data.CourseLineStatus.Add(course, Player.STAGE_STATUS.LOCK);
			}
		}
	}
}

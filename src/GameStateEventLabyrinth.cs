/*
 * Runs the labyrinth event screen in two modes tracked by IsInCourseSelect: a course map where
 * courses are pushed like levels, and a per-course map where stages are played. Pushing a level in
 * course mode records the chosen course, saves, hides the course map and builds the course page.
 * The cockpit's exit destroys that page and shows the course map again. Course and line statuses
 * are keyed by Def.GetStageNo(course + 1, 0). PrepareCourseStatus fills in missing keys,
 * SelectCourse decides whether the next course should open, and UnlockCourse writes the new
 * statuses on return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventLabyrinth.cs
	@brief	イベント(ラビリンス)の画面。コースを選ぶマップ(SMEventLabyrinthPageA、コース 0 のマップ)と
			コックピット(EventLabyrinthCockpit)を出す。コースを押すとそのコースの中のマップ
			(SMEventLabyrinthPageB)でステージを選び、コックピットの Back2 でコースを選ぶ所へ戻る。
			ボタンや宝箱のアニメのキーを持つ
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

	/// <summary>
	/// Hidden, not destroyed, while a course is open.
	/// </summary>
	protected SMEventLabyrinthPageA mPage;
	/// <summary>
	/// Null in course select; made anew on every CreateCoursePage.
	/// </summary>
	protected SMEventLabyrinthPageB mCoursePage;
	protected EventLabyrinthCockpit mCockpit;
	/// <summary>
	/// One-shot flag so Update enables the cockpit buttons only once.
	/// </summary>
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
		// Runs before the event is entered and the map is built, so every course already has a
		// status.
		PrepareCourseStatus();
		mGame.mEventData.Entry(mEventPageData.EventSetting);

		mPage = Util.CreateGameObject("EventLabyrinthPageA", MapPageRoot).AddComponent<SMEventLabyrinthPageA>();
		mPage.SetGameState(this);
		// The course count turned into a stage number, matching the GetStageNo(course + 1, 0) keys
		// used for course statuses.
		int maxLevel = Def.GetStageNo(mEventPageData.EventCourseList.Count, 0);
		yield return StartCoroutine(mPage.Init(Def.SERIES.SM_EV, CurrentEventID, 0, maxLevel,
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

	/**	コースを選ぶ所ではコースを選び、コースの中ではステージを始める	*/
	public override void OnLevelPushed(int a_stageNo)
	{
		if (!IsInCourseSelect)
		{
			// Inside a course, the push is passed to the base class as a normal stage push.
			base.OnLevelPushed(a_stageNo);
			return;
		}
		int main;
		int sub;
		Def.SplitStageNo(a_stageNo, out main, out sub);
		// The main part of the stage number, minus one, is the course: a level with main part 3
		// opens course 2.
		StartCoroutine(SelectCourse((short)(main - 1)));
	}

	// コースを選んで記録し、そのコースの中のマップを出す。今回の挑戦でコースのステージを全部クリアしていて
	// 次のコースがまだロックなら、コースを選ぶ所へ戻るよう案内する
	private IEnumerator SelectCourse(short a_courseID)
	{
		IsInCourseSelect = false;
		mEventData.CourseID = a_courseID;
		GlobalVariables.Instance.GetLabyrinthData(CurrentEventID).LabyrinthSelectedCourseID = a_courseID;
		// The choice is saved before the course page is built.
		mGame.Save();
		List<short> cleared;
		Player.STAGE_STATUS next;
		// True only when this run's cleared list for the course has at least StageNum entries and
		// the next course's status exists and is LOCK. For example, course 0 has 5 stages with 5
		// cleared and course 1 is locked. PrepareCourseStatus adds no status past the last course,
		// so for the last course the lookup finds nothing unless saved data holds one.
		IsNewCourseUnlocked = mEventData.LabyrinthData.CurrentClearedStages.TryGetValue(a_courseID, out cleared)
			&& cleared.Count >= mEventPageData.EventCourseList[a_courseID].StageNum
			&& mEventData.LabyrinthData.CourseStageStatus.TryGetValue((short)Def.GetStageNo(a_courseID + 2, 0), out next)
			&& next == Player.STAGE_STATUS.LOCK;
		// Hidden rather than destroyed so OnExitStageSelect can show it again.
		mPage.gameObject.SetActive(false);
		yield return StartCoroutine(CreateCoursePage());
	}

	// 今のコースの中のマップを作り(あれば作り直し)、コックピットをステージを選ぶ表示にする
	private IEnumerator CreateCoursePage()
	{
		// On a restart, the old page is destroyed before the new one is made.
		if (mCoursePage != null)
		{
			Destroy(mCoursePage.gameObject);
		}
		mCoursePage = Util.CreateGameObject("EventLabyrinthPageB", MapPageRoot).AddComponent<SMEventLabyrinthPageB>();
		mCoursePage.SetGameState(this);
		yield return StartCoroutine(mCoursePage.Init(CurrentEventID, CurrentCourseID,
			OnLevelPushed, OnAccessoryPushed, OnRoadBlockPushed, OnStrayUserPushed, OnChangeMapPushed, mEventPageData));
		yield return StartCoroutine(mCoursePage.ActiveObjectInCamera(0.0f));
		List<short> cleared;
		// Passes whether this course has any clears in the current run.
		mCockpit.SetStageSelectMode(mEventData.LabyrinthData.CurrentClearedStages.TryGetValue(CurrentCourseID, out cleared) && cleared.Count > 0);
	}

	/**	コックピットのリスタート: 今のコースの今回のクリアを消してやり直す	*/
	public void OnRestartCourse()
	{
		// Clears this run's progress for the course and saves, then rebuilds the page so it shows
		// the reset.
		mEventData.LabyrinthData.RestartCourse(CurrentCourseID);
		mGame.Save();
		StartCoroutine(CreateCoursePage());
	}

	/**	コックピットの報酬: 報酬の一覧を出す	*/
	public void OnRewardList()
	{
		Util.CreateGameObject("RewardListDialog", mRoot).AddComponent<RewardListDialog>();
	}

	/**	コックピットの Back2: コースを選ぶ所へ戻る。新しいコースが開いたならそれを記録して開く演出をする	*/
	public void OnExitStageSelect()
	{
		// Expects an open course page, as after SelectCourse.
		Destroy(mCoursePage.gameObject);
		mCoursePage = null;
		mPage.gameObject.SetActive(true);
		IsInCourseSelect = true;
		mCockpit.SetCourseSelectMode();
		if (IsNewCourseUnlocked)
		{
			// Cleared before the effect starts, so the unlock runs once.
			IsNewCourseUnlocked = false;
			StartCoroutine(UnlockCourse());
		}
	}

	// 今のコースをクリアにし、次のコースとそこへのラインを開いて保存し、開く演出をする
	private IEnumerator UnlockCourse()
	{
		// Course c is keyed GetStageNo(c+1, 0) and the next course GetStageNo(c+2, 0). The line
		// between them is stored under the current course's key, as in PrepareCourseStatus.
		short course = (short)Def.GetStageNo(CurrentCourseID + 1, 0);
		short next = (short)Def.GetStageNo(CurrentCourseID + 2, 0);
		PlayerEventLabyrinthData data = mEventData.LabyrinthData;
		data.CourseStageStatus[course] = Player.STAGE_STATUS.CLEAR;
		data.CourseStageStatus[next] = Player.STAGE_STATUS.UNLOCK;
		data.CourseLineStatus[course] = Player.STAGE_STATUS.UNLOCK;
		// Statuses are saved before the unlock effect plays.
		mGame.Save();
		yield return StartCoroutine(mPage.UnlockCourse(next));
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
				// Only missing keys are filled, so saved progress is kept. With 3 courses, the
				// first gets UNLOCK and the other two get LOCK.
				data.CourseStageStatus.Add(course, (i == 0) ? Player.STAGE_STATUS.UNLOCK : Player.STAGE_STATUS.LOCK);
			}
			// コース i+1 から i+2 へのライン(最後のコースからは無い)
			if (i + 1 < mEventPageData.EventCourseList.Count && !data.CourseLineStatus.ContainsKey(course))
			{
				// With 3 courses, only the first two course keys get a line status.
				data.CourseLineStatus.Add(course, Player.STAGE_STATUS.LOCK);
			}
		}
	}
}

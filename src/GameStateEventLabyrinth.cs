using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventLabyrinth.cs
	@brief	イベント(ラビリンス)の画面。ボタンや宝箱のアニメのキーを持つ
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
}

using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.8.cs
	@brief	GameMain の報酬(ギフト、ログインボーナス、デイリーチャレンジ、トロフィー)まわり
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	/**	ミッションのゲージが最後まで進んだ(トロフィーの案内を出す)	*/
	public bool TrophyGuideWinCompFlg = false;
}

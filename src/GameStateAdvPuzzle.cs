using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateAdvPuzzle.cs
	@brief	アドベンチャーのバトル(パズル)画面。画面の根(mRoot)の下に
			味方(mCharacterManager)、敵(mEnemyManager)、HUD(mPuzzleHud)、パズルの進行(mPuzzleManager)を持つ
*/
//------------------------------------------------------------------------------
public class GameStateAdvPuzzle : GameState
{
	public GameObject mRoot;
	// カットインなどを映すカメラ
	public Camera mSubCamera;

	public AdvPuzzleManager mPuzzleManager;
	public AdvCharacterManager mCharacterManager;
	public AdvEnemyManager mEnemyManager;
	public AdvPuzzleHud mPuzzleHud;

	// キャラクターID ごとの、このステージの最大ダメージとスキル使用回数(ユーザー行動の記録用)
	public Dictionary<int, int> mUBAMaxDamage = new Dictionary<int, int>();
	public Dictionary<int, int> mUBASkill = new Dictionary<int, int>();

	// フィーバー中か
	public bool IsFeverMode { get; set; }
}

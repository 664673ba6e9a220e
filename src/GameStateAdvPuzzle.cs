using System.Collections;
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
	// 味方と敵の描く順
	private const int CHARACTER_DEPTH = 10;
	private const int ENEMY_DEPTH = 10;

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

	/**
	 *	画面を読む: パズルの進行を置き、このステージのパーティ(AdvSaveData の使うパーティ)を全快で並べ、
	 *	最初のウェーブ(StartAdvStage が用意した mCurrentWaveDataList)の敵を置く
	 */
	public override IEnumerator LoadGameState()
	{
		mPuzzleManager = Util.CreateGameObject("AdvPuzzleManager", mRoot).AddComponent<AdvPuzzleManager>();
		mPuzzleManager.mGameStatePuzzle = this;
		mCharacterManager = AdvCharacterManager.Make(mRoot, "AdvCharacterManager", this, CHARACTER_DEPTH);
		mCharacterManager.StageStartCharacters();
		mCharacterManager.SetCharacters();
		mEnemyManager = AdvEnemyManager.Make(mRoot, "AdvEnemyManager", this, ENEMY_DEPTH);
		mEnemyManager.SetEnemys();
		LoadGameStateFinished();
		yield break;
	}

	// このステージで倒した敵から手に入れたドロップ(報酬 ID)。ギブアップすると失う
	private List<int> mDropItems = new List<int>();
	public List<int> GetDropItems
	{
		get { return mDropItems; }
	}
}

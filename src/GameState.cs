using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameState.cs
	@brief	画面(ゲームステート)の基底。GameStateManager が作り、
			Start で LoadGameState を、Unload で UnloadGameState をコルーチンで走らせる。
			派生クラスはそれぞれの終わりで LoadGameStateFinished / UnloadGameStateFinished を呼ぶ。
*/
//------------------------------------------------------------------------------
public class GameState : MonoBehaviour
{
	protected GameMain mGame;

	// この画面と次の画面の名前(GameStateManager.GAME_STATE の名前)
	public string mGameStateKey = string.Empty;
	public string mNextGameStateKey = string.Empty;

	private bool mLoadFinished = false;
	private bool mUnloadFinished = false;

	public virtual void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		StartCoroutine(LoadGameState());
	}

	public virtual void Update()
	{
	}

	// 画面を抜ける時に GameStateManager が呼ぶ
	public virtual void Unload()
	{
		StartCoroutine(UnloadGameState());
	}

	public virtual IEnumerator LoadGameState()
	{
		LoadGameStateFinished();
		yield break;
	}

	public virtual IEnumerator UnloadGameState()
	{
		UnloadGameStateFinished();
		yield break;
	}

	protected void LoadGameStateFinished()
	{
		mLoadFinished = true;
	}

	protected void UnloadGameStateFinished()
	{
		mUnloadFinished = true;
	}

	public bool isLoadFinished()
	{
		return mLoadFinished;
	}

	public bool isUnloadFinished()
	{
		return mUnloadFinished;
	}

	// 画面の向きが変わった時に呼ばれる
	public virtual void OnScreenChanged(ScreenOrientation o)
	{
	}
}

//------------------------------------------------------------------------------
/**
	@file	GameStateDebug.cs
	@brief	デバッグの画面。画面の中身はまだなく、GameState のとおり読み込みを終えるだけ
*/
//------------------------------------------------------------------------------
public class GameStateDebug : GameState
{
	// 読み込みの終わりにデバッグダイアログを開く
	public override System.Collections.IEnumerator LoadGameState()
	{
		// Attaches DebugDialog to a new object under mRoot, then marks loading done; the coroutine
		// ends without waiting a frame.
		Util.CreateGameObject("DebugDialog", mRoot).AddComponent<DebugDialog>();
		LoadGameStateFinished();
		yield break;
	}
}

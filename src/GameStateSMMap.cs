/*
 * Overrides loading so it only waits for LoadCommonResources, makes MapPageRoot under mRoot and
 * then marks loading done; no page or cockpit is built here.
 */
using System.Collections;

//------------------------------------------------------------------------------
/**
	@file	GameStateSMMap.cs
	@brief	マップ画面。画面の中身はまだなく、マップの親を作って読み込みを終えるだけ(イベントのページは読まない)
*/
//------------------------------------------------------------------------------
public class GameStateSMMap : GameStateSMMapBase
{
	public override IEnumerator LoadGameState()
	{
		yield return StartCoroutine(LoadCommonResources());
		MapPageRoot = Util.CreateGameObject("MapPageRoot", mRoot);
		LoadGameStateFinished();
	}
}

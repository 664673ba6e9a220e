//------------------------------------------------------------------------------
/**
	@file	GameStatePuzzle.cs
	@brief	パズル画面。画面の中身はまだなく、GameState のとおり読み込みを終えるだけ
*/
//------------------------------------------------------------------------------
public class GameStatePuzzle : GameState
{
	// 表示するステージ番号と、ステージの手数(時間)制限。ほかの画面がパズルに入る前に設定する
	public static string STAGE_DISPLAY_NUMBER = string.Empty;
	/// <summary>
	/// Being static, both values outlive this screen and stay as last set until another screen
	/// overwrites them.
	/// </summary>
	public static int STAGE_LIMIT_TIMES_OR_MOVES = 0;
}

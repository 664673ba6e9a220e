using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	PuzzleManager.cs
 *	@brief	パズルの盤の管理("PuzzleManager" という名前の GameObject に付く)。
 *			今のスコアと、盤の大きさからマスの座標を出す
 */
//---------------------------------------------------------------------------
public class PuzzleManager : MonoBehaviour, IPuzzleManager
{
	/**	今のスコア	*/
	public int mScore;
	/**	残りの手数	*/
	public int mMoves;
	/**	盤の列数、行数	*/
	public int mFieldWidth;
	public int mFieldHeight;

	/// <summary>
	/// 今のスコアで取れる星の数(ブロンズ、シルバー、ゴールドのスコアに届いた数)
	/// </summary>
	public int CheckGotStars()
	{
		ISMStageData stage = GameMain.Instance.mCurrentStage;
		int stars = 0;
		if (mScore >= stage.BronzeScore)
		{
			stars++;
		}
		if (mScore >= stage.SilverScore)
		{
			stars++;
		}
		if (mScore >= stage.GoldScore)
		{
			stars++;
		}
		return stars;
	}

	/// <summary>
	/// マス(列, 行)の中心の座標。盤の中心が原点で、行は上へ増える
	/// </summary>
	public Vector2 GetDefaultCoords(IntVector2 a_pos)
	{
		float x = (a_pos.x - (mFieldWidth - 1) / 2f) * Def.TILE_PITCH_H;
		float y = (a_pos.y - (mFieldHeight - 1) / 2f) * Def.TILE_PITCH_V;
		return new Vector2(x, y);
	}

	public bool IsInField(IntVector2 a_pos)
	{
		return a_pos.x >= 0 && a_pos.x < mFieldWidth && a_pos.y >= 0 && a_pos.y < mFieldHeight;
	}
}

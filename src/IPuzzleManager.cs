//---------------------------------------------------------------------------
/**
 *	@file	IPuzzleManager.cs
 *	@brief	パズルの盤の座標(PuzzleBackGrounds が使う)
 */
//---------------------------------------------------------------------------
using UnityEngine;

public interface IPuzzleManager
{
	// マス(列, 行)の中心の座標
	Vector2 GetDefaultCoords(IntVector2 a_pos);
	// マスが盤の中か
	bool IsInField(IntVector2 a_pos);
}

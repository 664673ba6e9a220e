/*
 * Holds one puzzle's board state: score, moves, board size, and two maps keyed by cell position.
 * One map holds tiles and the other holds attribute tiles; the lookup methods read them and
 * BeginMoveDiana rewrites the tile map. Cells convert to world coordinates centred on the board.
 * Stars are counted against the current stage's thresholds, and familiar hit tests are passed to
 * each FamiliarGimmick in mFamiliars.
 */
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
	/// <summary>
	/// With mFieldWidth, this bounds IsInField as 0 &lt;= y &lt; mFieldHeight and sets the vertical
	/// centring in GetDefaultCoords.
	/// </summary>
	public int mFieldHeight;

	/// <summary>
	/// 今のスコアで取れる星の数(ブロンズ、シルバー、ゴールドのスコアに届いた数)
	/// </summary>
	public int CheckGotStars()
	{
		ISMStageData stage = GameMain.Instance.mCurrentStage;
		int stars = 0;
		// Each threshold is checked on its own, not as a chain: with bronze 1000, silver 2000,
		// gold 3000 and a score of 2500, two checks pass and 2 is returned.
		// GameMain.Instance.mCurrentStage must be set before calling.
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
		// Dividing by 2f keeps the half step on even sizes: width 8 gives an offset of 3.5, so
		// column 0 lands at -3.5 pitches and column 4 at 0.5. With width 7, column 3 sits at 0.
		float x = (a_pos.x - (mFieldWidth - 1) / 2f) * Def.TILE_PITCH_H;
		float y = (a_pos.y - (mFieldHeight - 1) / 2f) * Def.TILE_PITCH_V;
		return new Vector2(x, y);
	}

	public bool IsInField(IntVector2 a_pos)
	{
		return a_pos.x >= 0 && a_pos.x < mFieldWidth && a_pos.y >= 0 && a_pos.y < mFieldHeight;
	}

	//--- 盤のタイル、属性のマス、使い魔、ダイアナ(DianaGimmick / FamiliarGimmick が読む) ---
	private System.Collections.Generic.Dictionary<IntVector2, PuzzleTile> mTiles = new System.Collections.Generic.Dictionary<IntVector2, PuzzleTile>();
	private System.Collections.Generic.Dictionary<IntVector2, PuzzleTile> mAttributes = new System.Collections.Generic.Dictionary<IntVector2, PuzzleTile>();
	/**	盤の上の使い魔	*/
	public System.Collections.Generic.List<FamiliarGimmick> mFamiliars = new System.Collections.Generic.List<FamiliarGimmick>();
	/**	ダイアナが家に着くまでの残りのマス	*/
	public int mDianaStepRemain;

	/**	タイルを置く(a_tile.TilePos のマス)	*/
	public void SetTile(PuzzleTile a_tile)
	{
		mTiles[a_tile.TilePos] = a_tile;
	}

	/**	属性のタイルを置く	*/
	public void SetAttribute(PuzzleTile a_tile)
	{
		mAttributes[a_tile.TilePos] = a_tile;
	}

	/**	マスのタイル(無ければ null。a_movableOnly なら動かせるタイルだけ)	*/
	public PuzzleTile GetTile(IntVector2 a_pos, bool a_movableOnly)
	{
		PuzzleTile tile;
		// Short-circuit order means isMovable is only called on a tile that was found.
		if (!mTiles.TryGetValue(a_pos, out tile) || (a_movableOnly && !tile.isMovable()))
		{
			return null;
		}
		return tile;
	}

	/**	マスの属性のタイル(無ければ null)	*/
	public PuzzleTile GetAttribute(IntVector2 a_pos)
	{
		PuzzleTile tile;
		return mAttributes.TryGetValue(a_pos, out tile) ? tile : null;
	}

	/**	マスに盤の床があるか(盤の中でタイルか属性がある)	*/
	public bool GetBackground(IntVector2 a_pos)
	{
		return IsInField(a_pos) && (mTiles.ContainsKey(a_pos) || mAttributes.ContainsKey(a_pos));
	}

	/**	色のタイル(COLOR0..4)全部。a_screenOrder なら上の行から、左の列からの順	*/
	public PuzzleTile[] GetRandomColorTiles(bool a_screenOrder)
	{
		var list = new System.Collections.Generic.List<PuzzleTile>();
		foreach (PuzzleTile tile in mTiles.Values)
		{
			if (tile.Kind >= Def.TILE_KIND.COLOR0 && tile.Kind <= Def.TILE_KIND.COLOR4)
			{
				// Random.Range with int bounds excludes the upper one, so Count + 1 also lets a
				// tile go to the end; inserting each tile at a random slot shuffles the list.
				list.Insert(Random.Range(0, list.Count + 1), tile);
			}
		}
		if (a_screenOrder)
		{
			// Sorts rows descending (top row first), then columns ascending, so (0,5), (2,5),
			// (1,3) come out in that order and the shuffle no longer shows.
			list.Sort((a, b) => a.TilePos.y != b.TilePos.y ? b.TilePos.y - a.TilePos.y : a.TilePos.x - b.TilePos.x);
		}
		return list.ToArray();
	}

	/**	どれかの使い魔(煙のマスを含む)に当たるか	*/
	public bool AllFamiliarHitCheck(IntVector2 a_pos)
	{
		return mFamiliars.Exists((FamiliarGimmick f) => f != null && f.HitCheck(a_pos));
	}

	/**	ダイアナのタイルを隣のマスへ動かす(行き先のタイルと入れ替える)	*/
	public void BeginMoveDiana(PuzzleTile a_tile, Def.DIR a_dir)
	{
		// DIR.NONE gives a zero offset, so the tile is found at its own cell, swaps with itself
		// and stays put.
		IntVector2 to = a_tile.TilePos + (a_dir == Def.DIR.NONE ? new IntVector2(0, 0) : Def.DIR_OFS[(int)a_dir]);
		PuzzleTile other;
		if (mTiles.TryGetValue(to, out other))
		{
			// The other tile takes the old cell before a_tile.TilePos is overwritten; reversing
			// these two steps would lose the old position.
			other.TilePos = a_tile.TilePos;
			mTiles[other.TilePos] = other;
		}
		else
		{
			// With no tile at the target, the old key is dropped so it does not go on pointing at
			// the moved tile.
			mTiles.Remove(a_tile.TilePos);
		}
		a_tile.TilePos = to;
		mTiles[to] = a_tile;
	}

	/**	ダイアナの残りのマスが変わった	*/
	public void OnDianaStepRemainChanged(int a_remain)
	{
		mDianaStepRemain = a_remain;
	}
}

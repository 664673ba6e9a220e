//---------------------------------------------------------------------------
/**
 *	@file	SMStageDataImpl.cs
 *	@brief	ステージデータ. JsonExtensionでJSONに保存・読み込みする.
 */
//---------------------------------------------------------------------------

public class SMStageDataImpl : ISMStageData
{
	public SMStageDataImpl()
	{
		// Starts with a 0×0 grid so that GridData is not null before loading.
		GridData = new SMGridData(0, 0);
	}

	/**	保存形式のバージョン(保存時に書く)	*/
	public int FormatVersion { get; set; }
	/**	盤面(GridDataConverterで変換する)	*/
	public SMGridData GridData { get; set; }

	/**	読み込み後: 盤面が読めなかった時は空の盤面にする	*/
	public virtual void OnLoaded()
	{
		// Puts back an empty grid if loading left GridData null.
		if (GridData == null) {
			GridData = new SMGridData(0, 0);
		}
	}

	/**	シリーズ、ステージ番号、イベント番号	*/
	public Def.SERIES Series { get; set; }
	public int StageNumber { get; set; }
	public short EventID { get; set; }
	/**	クリア条件と星1つ、2つ、3つのスコア	*/
	public Def.STAGE_WIN_CONDITION WinType { get; set; }
	public int BronzeScore { get; set; }
	public int SilverScore { get; set; }
	public int GoldScore { get; set; }
	/**	消す床の数、制限時間(秒)、ボスの番号	*/
	public int Paper0 { get; set; }
	public int Paper1 { get; set; }
	public int Paper2 { get; set; }
	public int LimitTimeSec { get; set; }
	public int BossID { get; set; }
	/**	負け条件(制限時間があれば時間、無ければ手数)	*/
	public Def.STAGE_LOSE_CONDITION LoseType
	{
		// A LimitTimeSec of zero or less means the stage is limited by moves.
		get { return LimitTimeSec > 0 ? Def.STAGE_LOSE_CONDITION.TIME : Def.STAGE_LOSE_CONDITION.NUM_MOVES; }
	}
	/**	集めるタイルの種類	*/
	public Def.TILE_KIND[] NormaKinds { get; set; } = new Def.TILE_KIND[0];

	public Def.TILE_KIND[] GetNormaKindArray()
	{
		return NormaKinds;
	}

	/**	表示用のステージ番号(サブが 0 ならメインだけ、ほかは "メイン-サブ")	*/
	public string DisplayStageNumber
	{
		get
		{
			int main;
			int sub;
			// The remainder removes the event part of the number before it is split. Main 12 with
			// sub 0 shows "12", and main 12 with sub 3 shows "12-3".
			Def.SplitStageNo(StageNumber % Def.EVENT_STAGE_NO_DIGIT, out main, out sub);
			return sub == 0 ? string.Empty + main : main + "-" + sub;
		}
	}

	/**	ダイアナの通り道: DianaWayKindNum が 1 以上のマスを番号の順に並べる	*/
	public System.Collections.Generic.List<IntVector2> DianaWayPosList
	{
		get
		{
			var list = new System.Collections.Generic.List<IntVector2>();
			var order = new System.Collections.Generic.List<int>();
			// Scans row by row and does an insertion sort into two parallel lists. Because equal
			// numbers step past each other, ties keep scan order. Cells numbered 3, 1, 2 come out
			// in the order 1, 2, 3.
			for (int y = 0; y < GridData.Height; y++) {
				for (int x = 0; x < GridData.Width; x++) {
					SMTileInfo info = GridData.GetTileInfo(x, y);
					// Null cells and cells numbered zero are not on the path.
					if (info == null || info.DianaWayKindNum == 0) { continue; }
					int i = 0;
					while (i < order.Count && order[i] <= info.DianaWayKindNum) { i++; }
					order.Insert(i, info.DianaWayKindNum);
					list.Insert(i, new IntVector2(x, y));
				}
			}
			return list;
		}
	}

	public ISMTileInfo GetTileInfo(int x, int y)
	{
		// Delegates to the grid. The grid is never null after construction or OnLoaded.
		return GridData.GetTileInfo(x, y);
	}

	/**	保存後の処理(派生クラス用)	*/
	public virtual void OnSaved()
	{
	}
}

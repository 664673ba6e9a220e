//---------------------------------------------------------------------------
/**
 *	@file	ISMStageData.cs
 *	@brief	パズルのステージデータ(AdvWaveData.mStageData, GameMain.mCurrentStage)
 */
//---------------------------------------------------------------------------
public interface ISMStageData
{
	// 表示用のステージ番号
	string DisplayStageNumber { get; }
	// シリーズ、ステージ番号(メイン * 100 + サブ、イベントはイベント番号も入る)、イベント番号
	Def.SERIES Series { get; }
	/// <summary>
	/// For example main stage 12, sub stage 3 gives 1203.
	/// </summary>
	int StageNumber { get; }
	short EventID { get; }
	// クリア条件
	Def.STAGE_WIN_CONDITION WinType { get; }
	// 星1つ、2つ、3つのスコア
	int BronzeScore { get; }
	int SilverScore { get; }
	int GoldScore { get; }
	// 消す床の数(3種類)、制限時間(秒、0 なら手数制限)、ボスの番号
	int Paper0 { get; }
	int Paper1 { get; }
	int Paper2 { get; }
	/// <summary>
	/// This value alone decides LoseType, so the two must stay consistent.
	/// </summary>
	int LimitTimeSec { get; }
	// 負け条件(制限時間があれば時間、無ければ手数)
	Def.STAGE_LOSE_CONDITION LoseType { get; }
	int BossID { get; }
	// 集めるタイルの種類
	Def.TILE_KIND[] GetNormaKindArray();
	// ダイアナの通り道のマス(順に。最後が家)と、マスの追加情報(無ければ null)
	System.Collections.Generic.List<IntVector2> DianaWayPosList { get; }
	ISMTileInfo GetTileInfo(int x, int y);
}

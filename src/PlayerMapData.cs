//---------------------------------------------------------------------------
/**
 *	@file	PlayerMapData.cs
 *	@brief	シリーズ(マップ)ごとのプレイ記録
 */
//---------------------------------------------------------------------------

using System.Collections.Generic;

public partial class PlayerMapData : SMJsonData
{
	public PlayerMapData()
	{
		// StageClearData is created here rather than at its declaration. The binary reader clears
		// and refills this same list instead of replacing it.
		StageClearData = new List<PlayerClearData>();
	}

	public int PlayableMaxLevel { get; set; }
	public List<PlayerClearData> StageClearData { get; set; }

	/**	SMJsonDataConverterのキー	*/
	public override string GetName()
	{
		// A fixed key that differs from the class name.
		return "PlayerSeriesData";
	}
}

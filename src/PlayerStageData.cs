//---------------------------------------------------------------------------
/**
 *	@file	PlayerStageData.cs
 *	@brief	ステージごとの挑戦記録
 */
//---------------------------------------------------------------------------

public class PlayerStageData : SMJsonData
{
	/// <summary>
	/// Series is stored in binary as an int, so renumbering Def.SERIES changes what saved records
	/// decode to.
	/// </summary>
	public Def.SERIES Series { get; set; }
	public int StageNo { get; set; }
	public int WinCount { get; set; }
	public int LoseCount { get; set; }

	/// <summary>
	/// Writes four ints in the order Series, StageNo, WinCount, LoseCount. DeserializeFromBinary
	/// reads the same order and does not consult reqVersion.
	/// </summary>
	public override void SerializeToBinary(JALTAROBinaryWriter data)
	{
		data.WriteInt((int)Series);
		data.WriteInt(StageNo);
		data.WriteInt(WinCount);
		data.WriteInt(LoseCount);
	}

	public override void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion)
	{
		Series = (Def.SERIES)data.ReadInt();
		StageNo = data.ReadInt();
		WinCount = data.ReadInt();
		LoseCount = data.ReadInt();
	}
}

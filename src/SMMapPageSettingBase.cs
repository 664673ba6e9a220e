//---------------------------------------------------------------------------
/**
 *	@file	SMMapPageSettingBase.cs
 *	@brief	マップページの設定データの基底。バイナリで読み書きする
 */
//---------------------------------------------------------------------------
public class SMMapPageSettingBase
{
	/**	設定のシリーズ	*/
	public Def.SERIES Series = Def.SERIES.SM_FIRST;

	/// <summary>
	/// Overwrites the public Series field directly. The base Serialize and Deserialize write and
	/// read nothing, and the settings classes here leave Series out of their binary data, so the
	/// series is never stored with them.
	/// </summary>
	public void SetSeries(Def.SERIES a_series)
	{
		Series = a_series;
	}

	// シリアライズ
	public virtual void Serialize(JALTAROBinaryWriter a_writer)
	{
	}

	// デシリアライズ
	public virtual void Deserialize(JALTAROBinaryReader a_reader)
	{
	}
}

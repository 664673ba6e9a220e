//---------------------------------------------------------------------------
/**
 *	@file	IStageInfo.cs
 *	@brief	クリアしたステージの情報(スコア、時間、付けるデータ)
 */
//---------------------------------------------------------------------------
public interface IStageInfo
{
	int ClearScore { get; }
	int ClearTime { get; }
	/// <summary>
	/// Bytes sent along with the clear; their layout is up to the implementer.
	/// </summary>
	byte[] GetMetaData();
}

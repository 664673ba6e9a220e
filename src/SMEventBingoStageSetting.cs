//---------------------------------------------------------------------------
/**
 *	@file	SMEventBingoStageSetting.cs
 *	@brief	ビンゴのステージ。バイナリは メイン(short)、サブ(short)、コース(short) の順
 */
//---------------------------------------------------------------------------
public class SMEventBingoStageSetting : SMMapPageSettingBase
{
	public short mStageNo = 0;
	public short mSubNo = 0;
	public short mCourseNo = 0;

	/// <summary>
	/// Writes main, sub and course as three untagged shorts, and Deserialize reads them in the same
	/// order, so neither side can be reordered alone.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteShort(mStageNo);
		a_writer.WriteShort(mSubNo);
		a_writer.WriteShort(mCourseNo);
	}

	/// <summary>
	/// Every field is overwritten, so nothing from an earlier read survives.
	/// </summary>
	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		mStageNo = a_reader.ReadShort();
		mSubNo = a_reader.ReadShort();
		mCourseNo = a_reader.ReadShort();
	}
}

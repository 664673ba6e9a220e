//---------------------------------------------------------------------------
/**
 *	@file	SMChapterSetting.cs
 *	@brief	チャプター。mStageNo..mSubNo がチャプターの最初と最後のメインステージ。
 *			バイナリは 最初(short)、最後(short)、コース(short) の順
 */
//---------------------------------------------------------------------------
public class SMChapterSetting : SMMapPageSettingBase
{
	public short mStageNo = 0;
	public short mSubNo = 0;
	public short mCourseNo = 0;

	/// <summary>
	/// Writes three shorts in the order that Deserialize reads them, so the two methods must change
	/// together.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteShort(mStageNo);
		a_writer.WriteShort(mSubNo);
		a_writer.WriteShort(mCourseNo);
	}

	/// <summary>
	/// For example, a chapter spanning main stages 1 to 10 on course 0 reads back as mStageNo 1,
	/// mSubNo 10, mCourseNo 0.
	/// </summary>
	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		mStageNo = a_reader.ReadShort();
		mSubNo = a_reader.ReadShort();
		mCourseNo = a_reader.ReadShort();
	}
}

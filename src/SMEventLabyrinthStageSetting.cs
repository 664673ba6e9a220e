//---------------------------------------------------------------------------
/**
 *	@file	SMEventLabyrinthStageSetting.cs
 *	@brief	ラビリンスのステージ。バイナリは 番号(int)、メイン(short)、サブ(short)、コース(short)、
 *			箱の種類(int)、アイテム数(int)、難しさ(int) の順
 */
//---------------------------------------------------------------------------
public class SMEventLabyrinthStageSetting : SMMapPageSettingBase
{
	/// <summary>
	/// Kept apart from main, sub and course, and nothing here derives one from the others.
	/// </summary>
	public int StageNo = 0;
	public short mStageNo = 0;
	public short mSubNo = 0;
	public short mCourseNo = 0;
	/**	宝箱の種類(バイナリでは int)	*/
	public short BoxKind = 0;
	public int ItemAmount = 0;
	public int Difficulty = 0;

	/// <summary>
	/// Writes one int, three shorts, then three ints. BoxKind is widened to int here and narrowed
	/// back to short when read, so the two sides must stay in step.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteInt(StageNo);
		a_writer.WriteShort(mStageNo);
		a_writer.WriteShort(mSubNo);
		a_writer.WriteShort(mCourseNo);
		a_writer.WriteInt(BoxKind);
		a_writer.WriteInt(ItemAmount);
		a_writer.WriteInt(Difficulty);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		StageNo = a_reader.ReadInt();
		mStageNo = a_reader.ReadShort();
		mSubNo = a_reader.ReadShort();
		mCourseNo = a_reader.ReadShort();
		BoxKind = (short)a_reader.ReadInt();
		ItemAmount = a_reader.ReadInt();
		Difficulty = a_reader.ReadInt();
	}
}

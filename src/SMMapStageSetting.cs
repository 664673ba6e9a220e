//---------------------------------------------------------------------------
/**
 *	@file	SMMapStageSetting.cs
 *	@brief	マップのステージ設定。バイナリは メイン(short)、サブ(short)、コース(short)、
 *			表示番号、ステージ選択デモ、クリアデモ(UTF) の順
 */
//---------------------------------------------------------------------------
public class SMMapStageSetting : SMMapPageSettingBase
{
	/// <summary>
	/// Written first as a short, which limits it to the short range.
	/// </summary>
	public short mStageNo = 0;
	public short mSubNo = 0;
	public short mCourseNo = 0;
	/**	ボタンに出す番号(数字の文字列)	*/
	public string DisplayStageNo = "0";
	/**	ステージ選択デモ番号("NULL" ならなし)	*/
	public string StageSelectDemo = "NULL";
	/**	クリアデモ番号("NULL" ならなし)	*/
	public string ClearDemo = "NULL";
	/**	ステージに出てくるパートナーの番号	*/
	public System.Collections.Generic.List<int> EnterPartners = new System.Collections.Generic.List<int>();

	/// <summary>
	/// EnterPartners and Series are not written, and Deserialize leaves the list as it was.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteShort(mStageNo);
		a_writer.WriteShort(mSubNo);
		a_writer.WriteShort(mCourseNo);
		// The strings follow the three shorts. The false flag here must match the one passed to
		// ReadUTF.
		a_writer.WriteUTF(DisplayStageNo, false);
		a_writer.WriteUTF(StageSelectDemo, false);
		a_writer.WriteUTF(ClearDemo, false);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		// Must mirror Serialize field for field. Any mismatch shifts every later read.
		mStageNo = a_reader.ReadShort();
		mSubNo = a_reader.ReadShort();
		mCourseNo = a_reader.ReadShort();
		DisplayStageNo = a_reader.ReadUTF(false);
		StageSelectDemo = a_reader.ReadUTF(false);
		ClearDemo = a_reader.ReadUTF(false);
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	SMMapSetting.cs
 *	@brief	マップ(コース)ごとの設定。バイナリは コース(short)、遊べる最大レベル(short)、
 *			モジュールの最大レベル(short)、モジュールのページ数(int) の順
 */
//---------------------------------------------------------------------------
public class SMMapSetting : SMMapPageSettingBase
{
	public short mCourseNo = 0;
	/**	遊べる最大のメインステージ	*/
	public short AvailableMaxLevel = 0;
	/**	モジュール(ルートアニメ)にある最大のメインステージ	*/
	public short ModuleMaxLevel = 0;
	/**	モジュールのページ数	*/
	public int ModuleMaxPageNum = 1;

	/// <summary>
	/// Three shorts and then an int. The order must match Deserialize, and Series is not written.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteShort(mCourseNo);
		a_writer.WriteShort(AvailableMaxLevel);
		a_writer.WriteShort(ModuleMaxLevel);
		a_writer.WriteInt(ModuleMaxPageNum);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		// Reads the fields in the same order Serialize wrote them, so the field order in both
		// methods must change together.
		mCourseNo = a_reader.ReadShort();
		AvailableMaxLevel = a_reader.ReadShort();
		ModuleMaxLevel = a_reader.ReadShort();
		ModuleMaxPageNum = a_reader.ReadInt();
	}
}

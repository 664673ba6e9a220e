//---------------------------------------------------------------------------
/**
 *	@file	SMDailyEventSetting.cs
 *	@brief	マップページのデイリーイベント。バイナリは イベント番号(int)、メイン(short)、サブ(short) の順
 */
//---------------------------------------------------------------------------
public class SMDailyEventSetting : SMMapPageSettingBase
{
	public int DailyEventID = 0;
	public short mStageNo = 0;
	public short mSubNo = 0;

	/// <summary>
	/// The stream carries no tags, so the fields are written strictly as int, short, short and must
	/// stay in step with Deserialize.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteInt(DailyEventID);
		a_writer.WriteShort(mStageNo);
		a_writer.WriteShort(mSubNo);
	}

	/// <summary>
	/// Reads back the same three values in the order Serialize wrote them.
	/// </summary>
	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		DailyEventID = a_reader.ReadInt();
		mStageNo = a_reader.ReadShort();
		mSubNo = a_reader.ReadShort();
	}
}

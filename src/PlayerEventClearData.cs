//---------------------------------------------------------------------------
/**
 *	@file	PlayerEventClearData.cs
 *	@brief	イベントのステージのクリア記録。バイナリは ステージ番号、★、ハイスコア(int)、
 *			イベント(int)、コース(short) の順
 */
//---------------------------------------------------------------------------
public class PlayerEventClearData : PlayerClearData
{
	public PlayerEventClearData()
	{
		// -1 marks an event and course that are not yet set. DeserializeFromBinary overwrites
		// both.
		EventID = -1;
		CourseID = -1;
	}

	public int EventID { get; set; }
	public short CourseID { get; set; }

	/// <summary>
	/// Writes four ints and then a short. The order must match DeserializeFromBinary exactly,
	/// because adding a field to only one side shifts every value read after it.
	/// </summary>
	public override void SerializeToBinary(JALTAROBinaryWriter data)
	{
		data.WriteInt(StageNo);
		data.WriteInt(GotStars);
		data.WriteInt(HightScore);
		data.WriteInt(EventID);
		data.WriteShort(CourseID);
	}

	/// <summary>
	/// reqVersion is not consulted, so data of any version is read with this one layout.
	/// </summary>
	public override void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion)
	{
		StageNo = data.ReadInt();
		GotStars = data.ReadInt();
		HightScore = data.ReadInt();
		EventID = data.ReadInt();
		CourseID = data.ReadShort();
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	SMRoadBlockSetting.cs
 *	@brief	ロードブロックの設定。バイナリは ID(int)、レベル(int)、メイン(short)、サブ(short)、
 *			コース(short)、解除ジェム(int)、解除チケット(int)、解除キー(int)、解除フレンド(int) の順
 */
//---------------------------------------------------------------------------
public class SMRoadBlockSetting : SMMapPageSettingBase
{
	/// <summary>
	/// Written first as an int, ahead of the level.
	/// </summary>
	public int RoadBlockID = 0;
	/**	ロードブロックの位置のメインステージ	*/
	public int RoadBlockLevel = 0;
	public short mStageNo = 0;
	public short mSubNo = 0;
	public short mCourseNo = 0;
	/**	ジェムでの解除数	*/
	public int UnlockSD = 0;
	/**	チケットでの解除数	*/
	public int UnlockTicket = 0;
	/**	キー(★)での解除数	*/
	public int UnlockStars = 0;
	/**	フレンドでの解除人数	*/
	public int UnlockFriends = 0;

	/// <summary>
	/// Writes two ints, then three shorts, then four ints. Deserialize must read in exactly this
	/// order.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteInt(RoadBlockID);
		a_writer.WriteInt(RoadBlockLevel);
		a_writer.WriteShort(mStageNo);
		a_writer.WriteShort(mSubNo);
		a_writer.WriteShort(mCourseNo);
		a_writer.WriteInt(UnlockSD);
		a_writer.WriteInt(UnlockTicket);
		a_writer.WriteInt(UnlockStars);
		a_writer.WriteInt(UnlockFriends);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		// Mirrors Serialize. A change to the field order or types must be made in both methods.
		RoadBlockID = a_reader.ReadInt();
		RoadBlockLevel = a_reader.ReadInt();
		mStageNo = a_reader.ReadShort();
		mSubNo = a_reader.ReadShort();
		mCourseNo = a_reader.ReadShort();
		UnlockSD = a_reader.ReadInt();
		UnlockTicket = a_reader.ReadInt();
		UnlockStars = a_reader.ReadInt();
		UnlockFriends = a_reader.ReadInt();
	}
}

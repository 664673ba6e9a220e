//---------------------------------------------------------------------------
/**
 *	@file	SMEventRoadBlockSetting.cs
 *	@brief	イベントのロードブロック。基底の後に 解除に要るアクセサリ(int)、
 *			開いたときに得るアクセサリ(int) を読み書きする
 */
//---------------------------------------------------------------------------
public class SMEventRoadBlockSetting : SMRoadBlockSetting
{
	/**	ロードブロックを開けるアクセサリ(0 ならなし)	*/
	public int UnlockAccessory = 0;
	/**	開いたときに得るアクセサリ	*/
	public int AccessoryIDOnOpened = 0;

	// 解除に要るアクセサリ
	public int UnlockAccessoryID()
	{
		return UnlockAccessory;
	}

	/// <summary>
	/// Base fields come first, then the two accessory IDs, so Deserialize must also call the base
	/// before reading its own two ints.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		base.Serialize(a_writer);
		a_writer.WriteInt(UnlockAccessory);
		a_writer.WriteInt(AccessoryIDOnOpened);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		base.Deserialize(a_reader);
		UnlockAccessory = a_reader.ReadInt();
		AccessoryIDOnOpened = a_reader.ReadInt();
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	SMEventCharacterMapSetting.cs
 *	@brief	イベントで得るキャラクタ(コックピットに出すキャラと、その取得に要る数)。
 *			バイナリは 取得数1..4(int)、キャラ1..4(int)、コンプ時のキャラ(int) の順
 */
//---------------------------------------------------------------------------
public class SMEventCharacterMapSetting : SMMapPageSettingBase
{
	public int CharacterGetNum_1 = 0;
	public int CharacterGetNum_2 = 0;
	public int CharacterGetNum_3 = 0;
	public int CharacterGetNum_4 = 0;
	public int EventCockpitCharaID_1 = 0;
	public int EventCockpitCharaID_2 = 0;
	public int EventCockpitCharaID_3 = 0;
	public int EventCockpitCharaID_4 = 0;
	/// <summary>
	/// Written and read last, after all four counts and all four IDs.
	/// </summary>
	public int EventCockpitCharaID_Comp = 0;

	/// <summary>
	/// Writes nine ints in two blocks, the four counts and then the four IDs, followed by the Comp
	/// ID. The values are not interleaved per character, so a new field must go in at the same
	/// position in Deserialize.
	/// </summary>
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteInt(CharacterGetNum_1);
		a_writer.WriteInt(CharacterGetNum_2);
		a_writer.WriteInt(CharacterGetNum_3);
		a_writer.WriteInt(CharacterGetNum_4);
		a_writer.WriteInt(EventCockpitCharaID_1);
		a_writer.WriteInt(EventCockpitCharaID_2);
		a_writer.WriteInt(EventCockpitCharaID_3);
		a_writer.WriteInt(EventCockpitCharaID_4);
		a_writer.WriteInt(EventCockpitCharaID_Comp);
	}

	/// <summary>
	/// Reads the nine ints in the writer's order, so CharacterGetNum_1 is the first int of the
	/// record and EventCockpitCharaID_Comp the ninth.
	/// </summary>
	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		CharacterGetNum_1 = a_reader.ReadInt();
		CharacterGetNum_2 = a_reader.ReadInt();
		CharacterGetNum_3 = a_reader.ReadInt();
		CharacterGetNum_4 = a_reader.ReadInt();
		EventCockpitCharaID_1 = a_reader.ReadInt();
		EventCockpitCharaID_2 = a_reader.ReadInt();
		EventCockpitCharaID_3 = a_reader.ReadInt();
		EventCockpitCharaID_4 = a_reader.ReadInt();
		EventCockpitCharaID_Comp = a_reader.ReadInt();
	}
}

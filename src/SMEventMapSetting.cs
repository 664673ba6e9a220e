/*
 * Event map setting that adds a list of road block numbers, written after the base fields as an
 * int count and then one short per entry.
 */
using System.Collections.Generic;

public class SMEventMapSetting : SMMapSetting
{
	public List<short> CharaGetRoadblock = new List<short>();

	public SMEventMapSetting()
	{
	}

	// serialize setting （binary based)
	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		base.Serialize(a_writer);

		int count = CharaGetRoadblock.Count;

		a_writer.WriteInt(count);

		for (int i = 0; i < CharaGetRoadblock.Count; i++)
		{
			a_writer.WriteShort(CharaGetRoadblock[i]);
		}
	}

	// deserialize setting （binary based)
	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		base.Deserialize(a_reader);

		int count = a_reader.ReadInt();
		for (int i = 0; i < count; ++i)
		{
			// Entries are appended, so reading into a list that is already filled keeps the old
			// entries.
			CharaGetRoadblock.Add(a_reader.ReadShort());
		}
	}
}	// class SMEventMapSetting

//---------------------------------------------------------------------------
/**
 *	@file	DataFixedEquip.cs
 *	@brief	装備(武器)の固定データ。DataFixedEquip.bin に格納される
 *			Params は Def.EQUIP_PARAM の順(HP, ATK, DEF, RECOVER)
 */
//---------------------------------------------------------------------------
public class DataFixedEquip
{
	public int ID;
	public string Name;
	public short[] Params = new short[4];

	public DataFixedEquip()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		ID = stream.ReadInt();
		Name = stream.ReadUTF(false);
		for (int i = 0, max = Params.Length; i < max; ++i)
			Params[i] = stream.ReadShort();
	}
}

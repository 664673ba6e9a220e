/// <summary>
/// Holds one character's fixed master data and fills it from a binary stream or from an
/// AdvTableData row; serialize writes fields in the order deserialize reads them, so the two must
/// change together. Both loading paths end in PostProcessLoading, which stores LvMaxParams minus
/// Params for each stat in ParamsDiff and logs any negative gap and sets it to zero, so HP 100 with
/// a max of 80 gives 0. Params, LvMaxParams and ParamsDiff are parallel three-slot arrays, which
/// the table path fills as HP, attack and defense. Clone is a memberwise copy, so the clone shares
/// these arrays with the original.
/// </summary>
public class DataFixedChara
{
    public int ID;
    public string Name;
	public string SubName;
	public string NameKana;
	public string SubNameKana;
	public byte Series;
	public int CharacterCode;
	public short[] ImageDatas = new short[2];
    public byte Rarity;
    public Element.ELEMENT Element;
    public short[] Params = new short[3];
	public short[] LvMaxParams = new short[3];
	protected float[] ParamsDiff = new float[3];
	
   	public short EquipID;
    public short SkillID;
    public string SkillName;
	public int MainGameCharacterId;
    public int RewardId;
	public int MaxLevel;
	public int MaxSkill;

	public DataFixedChara()
    {
    }

	public void deserialize(JALTAROBinaryReader stream)
	{
		ID = stream.ReadInt();
        Name = stream.ReadUTF(false);
		SubName = stream.ReadUTF(false);
		NameKana = stream.ReadUTF(false);
		SubNameKana = stream.ReadUTF(false);
		Series = stream.ReadByte();
		CharacterCode = stream.ReadInt();

		for (int i = 0, max = ImageDatas.Length; i < max; ++i)
			ImageDatas[i] = stream.ReadShort();

        Rarity = stream.ReadByte();
        Element = (Element.ELEMENT)stream.ReadByte();
        EquipID = stream.ReadShort();
        SkillID = stream.ReadShort();
        SkillName = stream.ReadUTF(false);

        for (int i = 0, max = Params.Length; i < max; ++i)
            Params[i] = stream.ReadShort();
		for (int i = 0, max = LvMaxParams.Length; i < max; ++i)
			LvMaxParams[i] = stream.ReadShort();
		MainGameCharacterId = stream.ReadInt();
		RewardId = stream.ReadInt();
		MaxLevel = stream.ReadInt();
		MaxSkill = stream.ReadInt();

		PostProcessLoading();
	}

	public void serialize(JALTAROBinaryWriter aWriter)
	{
		aWriter.WriteInt(ID);
		aWriter.WriteUTF(Name, false);
		aWriter.WriteUTF(SubName, false);
		aWriter.WriteUTF(NameKana, false);
		aWriter.WriteUTF(SubNameKana, false);
		aWriter.WriteByte(Series);
		aWriter.WriteInt(CharacterCode);

		for (int i = 0, max = ImageDatas.Length; i < max; ++i)
			aWriter.WriteShort(ImageDatas[i]);

		aWriter.WriteByte(Rarity);
		aWriter.WriteByte((byte)Element);
		aWriter.WriteShort(EquipID);
		aWriter.WriteShort(SkillID);
		aWriter.WriteUTF(SkillName, false);

		for (int i = 0, max = Params.Length; i < max; ++i)
			aWriter.WriteShort(Params[i]);
		for (int i = 0, max = LvMaxParams.Length; i < max; ++i)
			aWriter.WriteShort(LvMaxParams[i]);
		aWriter.WriteInt(MainGameCharacterId);
		aWriter.WriteInt(RewardId);
		aWriter.WriteInt(MaxLevel);
		aWriter.WriteInt(MaxSkill);
	}

	public void setTableData(AdvTableData data)
	{
		ID = data.id;
		Name = data.chara_name;
		SubName = data.posing_name;
		NameKana = data.read_chara_name;
		SubNameKana = data.read_posing_name;
		Series = data.series;
		CharacterCode = data.chara;
		ImageDatas[0] = data.image;
		ImageDatas[1] = data.atlas;
		Rarity = data.rarity;
		Element = (Element.ELEMENT)data.attr;

		EquipID = 0; // 固定で0がはいるらしい
		SkillID = data.skill;
		SkillName = string.Empty;
		Params[0] = data.default_hp;
		Params[1] = data.default_atk;
		Params[2] = data.default_def;
		LvMaxParams[0] = data.max_hp;
		LvMaxParams[1] = data.max_atk;
		LvMaxParams[2] = data.max_def;
		MainGameCharacterId = data.live2d;
		RewardId = data.reward_id;
		MaxLevel = data.max_lvl;
		MaxSkill = data.max_skill_lvl;
		
		PostProcessLoading();
	}

	public void PostProcessLoading()
	{
		for (int i = 0, max = Params.Length; i < max; i++)
		{
			float diff = LvMaxParams[i] - Params[i];
			if (diff < 0)
			{
				JALTAROLog.E("Chara:MaxParam lower than Param : " + ID + " : " + Name);
				diff = 0;
			}
			ParamsDiff[i] = diff;
		}
	}

	public DataFixedChara Clone()
	{
		return (DataFixedChara)base.MemberwiseClone();
	}
}

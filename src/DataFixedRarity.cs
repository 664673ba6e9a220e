//---------------------------------------------------------------------------
/**
 *	@file	DataFixedRarity.cs
 *	@brief	レアリティの固定データ。DataFixedRarity.bin に格納される
 *			レアリティごとのキャラクターとスキルの最大レベル
 */
//---------------------------------------------------------------------------
public class DataFixedRarity
{
	public byte Rarity;
	public int CharaMaxLevel;
	public int SkillMaxLevel;

	public DataFixedRarity()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		// One byte for rarity, then the two maximum levels. The byte allows values up to 255,
		// while DataFixedExperience has columns only for 0 to 8.
		Rarity = stream.ReadByte();
		CharaMaxLevel = stream.ReadInt();
		SkillMaxLevel = stream.ReadInt();
	}
}

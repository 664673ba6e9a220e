//---------------------------------------------------------------------------
/**
 *	@file	DataFixedSkill_SkillEffect.cs
 *	@brief	スキルエフェクトの固定データ。DataFixedSkill_SkillEffect.bin に格納される
 *			演出ごと(AdvSkillAnimeData.SkillAnimeCase)のアニメ名・音・色・補足の文字列を持つ
 */
//---------------------------------------------------------------------------
public class DataFixedSkill_SkillEffect : AdvSkillAnimeData
{
	// エフェクトの種類
	public enum KIND : byte
	{
		SSAX = 0,		// SpriteStudio のアニメ
		PARTICLE,		// パーティクル
	}

	public int ID;
	public KIND Kind;

	public DataFixedSkill_SkillEffect()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		// Reads the ID, then one byte cast straight to KIND. A byte other than 0 or 1 still casts
		// without error and gives an unnamed KIND value.
		ID = stream.ReadInt();
		Kind = (KIND)stream.ReadByte();
		DataFixedUtil.ReadAnimeStrings(stream, this);

		// ParseParam comes after the strings so it sees filled arrays.
		ParseParam();
	}
}

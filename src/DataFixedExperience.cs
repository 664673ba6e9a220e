//---------------------------------------------------------------------------
/**
 *	@file	DataFixedExperience.cs
 *	@brief	経験値の固定データ。1行が1レベル
 *			CharaExp / SkillExp はレアリティ(0..8)ごとの、そのレベルを超えるのに要る累計経験値
 */
//---------------------------------------------------------------------------
public class DataFixedExperience
{
	// レアリティの数(0 は無し)
	public const int RARITY_NUM = 9;

	public int Level;
	/// <summary>
	/// Indexed by rarity 0 to 8. RARITY_NUM fixes both the array size and how many ints each row
	/// reads.
	/// </summary>
	public int[] CharaExp = new int[RARITY_NUM];
	public int[] SkillExp = new int[RARITY_NUM];

	public DataFixedExperience()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		Level = stream.ReadInt();
		// All nine character values come before the nine skill values, so one row is 1 + 9 + 9 =
		// 19 ints.
		for (int i = 0, max = CharaExp.Length; i < max; ++i)
			CharaExp[i] = stream.ReadInt();
		for (int i = 0, max = SkillExp.Length; i < max; ++i)
			SkillExp[i] = stream.ReadInt();
	}
}

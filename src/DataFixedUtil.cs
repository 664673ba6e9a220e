//---------------------------------------------------------------------------
/**
 *	@file	DataFixedUtil.cs
 *	@brief	固定データ(DataFixed*)で共通に使う定義と読み込み
 */
//---------------------------------------------------------------------------
public class DataFixedUtil
{
	// パラメータ配列(Params)の添字
	public enum IDX_PARAM
	{
		PARAM00 = 0,
		PARAM01,
		PARAM02,
		PARAM03,
		PARAM04,

		/// <summary>
		/// MAX is not an index. It is the parameter count, five, and it sizes the Params arrays.
		/// </summary>
		MAX,
	}

	/**
	 *  演出の文字列を読む。宣言の順(アニメ名, 音, 色, 補足)に、それぞれ SkillAnimeCase の数だけ
	 */
	public static void ReadAnimeStrings(JALTAROBinaryReader stream, AdvSkillAnimeData a_data)
	{
		// Each loop runs to its own array's length, so the base class's array sizes decide how
		// many strings are read. The four groups must stay in this order to match the file.
		for (int i = 0, max = a_data.SkillAnimeNameStrings.Length; i < max; ++i)
			a_data.SkillAnimeNameStrings[i] = stream.ReadUTF(false);
		for (int i = 0, max = a_data.SkillSoundNameStrings.Length; i < max; ++i)
			a_data.SkillSoundNameStrings[i] = stream.ReadUTF(false);
		for (int i = 0, max = a_data.SkillColorStrings.Length; i < max; ++i)
			a_data.SkillColorStrings[i] = stream.ReadUTF(false);
		for (int i = 0, max = a_data.SkillNotes.Length; i < max; ++i)
			a_data.SkillNotes[i] = stream.ReadUTF(false);
	}

	/**
	 *  攻撃と重みの組の並びを読む(個数 byte, 各 AttackIndex int, Ratio int)
	 */
	public static DataFixedEnemyAttack_Ratio.RatioData[] ReadRatioDatas(JALTAROBinaryReader stream)
	{
		// The count is a single byte, so a list holds at most 255 entries. A zero count gives an
		// empty array, not null.
		DataFixedEnemyAttack_Ratio.RatioData[] datas = new DataFixedEnemyAttack_Ratio.RatioData[stream.ReadByte()];
		for (int i = 0; i < datas.Length; ++i)
		{
			// Every entry is a new object, so the caller owns the returned array and its contents.
			datas[i] = new DataFixedEnemyAttack_Ratio.RatioData();
			datas[i].AttackIndex = stream.ReadInt();
			datas[i].Ratio = stream.ReadInt();
		}
		return datas;
	}
}

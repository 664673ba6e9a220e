//---------------------------------------------------------------------------
/**
 *	@file	DataFixedSkill.cs
 *	@brief	スキルの固定データ
 *			Params はスキルレベル1の値、LvMaxParams は最大スキルレベルの値
 *			ImageDatas は [0]=アニメ番号, [1]=スキルエフェクトのID (AdvSkillData.IMAGEDATAINDEX)
 */
//---------------------------------------------------------------------------
public class DataFixedSkill
{
	public int ID;
	public string Name;
	public string DisplayDesciption;
	public short EffectiveType;
	public int GaugeCount;				// スキルレベル1で発動に要るゲージ数
	public int GaugeCountMax;			// 最大スキルレベルで発動に要るゲージ数
	/// <summary>
	/// The fixed length of two means deserialize reads exactly two shorts here.
	/// </summary>
	public short[] ImageDatas = new short[2];
	public short[] Params = new short[8];
	public short[] LvMaxParams = new short[8];
	/// <summary>
	/// This is not read from the stream; PostProcessLoading fills it from Params and LvMaxParams.
	/// </summary>
	protected float[] ParamsDiff = new float[8];

	public DataFixedSkill()
	{
	}

	/// <summary>
	/// Fixed read order: ID, two strings, one short, two ints, then 2 + 8 + 8 shorts.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream)
	{
		ID = stream.ReadInt();
		Name = stream.ReadUTF(false);
		DisplayDesciption = stream.ReadUTF(false);
		EffectiveType = stream.ReadShort();
		GaugeCount = stream.ReadInt();
		GaugeCountMax = stream.ReadInt();
		for (int i = 0, max = ImageDatas.Length; i < max; ++i)
			ImageDatas[i] = stream.ReadShort();
		for (int i = 0, max = Params.Length; i < max; ++i)
			Params[i] = stream.ReadShort();
		for (int i = 0, max = LvMaxParams.Length; i < max; ++i)
			LvMaxParams[i] = stream.ReadShort();

		// This must come after LvMaxParams is read, because the difference needs both arrays.
		PostProcessLoading();
	}

	/**
	 *  データ読み込み後の後処理
	 */
	public void PostProcessLoading()
	{
		// レベル1から最大レベルまでの増分(減る値もある)
		for (int i = 0, max = Params.Length; i < max; i++)
		{
			// Example: Params 10 and LvMaxParams 4 give -6, a value that drops as the level rises.
			// The loop runs over Params.Length, so LvMaxParams must be at least that long.
			ParamsDiff[i] = LvMaxParams[i] - Params[i];
		}
	}
}

/*
 * Reads one enemy attack record from a binary stream in a fixed field order, then lets the base
 * class parse the strings it has just filled.
 */
using System;

//---------------------------------------------------------------------------
/**
 *	@file	DataFixedEnemyAttack_Attack.cs
 *	@brief	敵の攻撃の固定データ。DataFixedEnemyAttack_Attack.bin に格納される
 *			EffectiveTypeNum は AdvEnemyAttackData.EFFECTIVETYPE、Params は DataFixedUtil.IDX_PARAM の順
 */
//---------------------------------------------------------------------------
public class DataFixedEnemyAttack_Attack : AdvSkillAnimeData
{
	// 攻撃の種類
	public enum ATTACK_KIND : byte
	{
		NORMAL = 0,		// 通常攻撃
		SKILL,			// スキル攻撃
	}

	public int ID;
	public string Name;
	public ATTACK_KIND AttackKind;
	public int EffectiveTypeNum;
	/// <summary>
	/// The size comes from IDX_PARAM.MAX, so deserialize reads exactly five floats, and changing
	/// that enum changes the record layout.
	/// </summary>
	public float[] Params = new float[(int)DataFixedUtil.IDX_PARAM.MAX];

	public DataFixedEnemyAttack_Attack()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		ID = stream.ReadInt();
		Name = stream.ReadUTF(false);
		AttackKind = (ATTACK_KIND)stream.ReadByte();
		EffectiveTypeNum = stream.ReadInt();
		for (int i = 0, max = Params.Length; i < max; ++i)
			Params[i] = stream.ReadFloat();
		// The animation strings follow the parameters, and they must be read in this order or
		// every later field shifts.
		DataFixedUtil.ReadAnimeStrings(stream, this);

		// ParseParam runs last, after every string array is filled.
		ParseParam();
	}
}

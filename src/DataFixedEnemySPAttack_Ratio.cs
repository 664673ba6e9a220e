//---------------------------------------------------------------------------
/**
 *	@file	DataFixedEnemySPAttack_Ratio.cs
 *	@brief	敵のスキル攻撃パターン。DataFixedEnemySPAttack.bin に格納される
 *			Condition は AdvEnemySPAttackRatioData.SPAttackCondition、Param01..Param03 はその条件の値
 *			ID は DataFixedEnemy.SPAtkPtn / AdvWaveData.EnemyPutData.spattack_pattern が指す
 */
//---------------------------------------------------------------------------
public class DataFixedEnemySPAttack_Ratio
{
	public int ID;
	/// <summary>
	/// This is read as one byte, so condition values range from 0 to 255.
	/// </summary>
	public byte Condition;
	public int Param01;
	public int Param02;
	public int Param03;
	public DataFixedEnemyAttack_Ratio.RatioData[] RatioDatas = new DataFixedEnemyAttack_Ratio.RatioData[0];

	public DataFixedEnemySPAttack_Ratio()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		// The reads define the record layout: ID, condition byte, three ints, then the ratio list.
		// Reordering them misaligns every later record.
		ID = stream.ReadInt();
		Condition = stream.ReadByte();
		Param01 = stream.ReadInt();
		Param02 = stream.ReadInt();
		Param03 = stream.ReadInt();
		// The shared helper reads this list, so it has the same count-prefixed format as the
		// normal attack pattern.
		RatioDatas = DataFixedUtil.ReadRatioDatas(stream);
	}
}

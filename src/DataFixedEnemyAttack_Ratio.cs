//---------------------------------------------------------------------------
/**
 *	@file	DataFixedEnemyAttack_Ratio.cs
 *	@brief	敵の通常攻撃パターン(攻撃と重みの組の並び)。DataFixedEnemyAttack.bin に格納される
 *			ID は DataFixedEnemy.AtkPtn / AdvWaveData.EnemyPutData.attack_pattern が指す
 */
//---------------------------------------------------------------------------
public class DataFixedEnemyAttack_Ratio
{
	// 攻撃1つ分
	public class RatioData
	{
		public int AttackIndex;		// DataFixedEnemyAttack_Attack の ID
		public int Ratio;			// 重み
	}

	public int ID;
	public RatioData[] RatioDatas = new RatioData[0];

	public DataFixedEnemyAttack_Ratio()
	{
	}

	public void deserialize(JALTAROBinaryReader stream)
	{
		ID = stream.ReadInt();
		RatioDatas = DataFixedUtil.ReadRatioDatas(stream);
	}
}

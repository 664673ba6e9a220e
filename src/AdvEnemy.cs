//------------------------------------------------------------------------------
/**
	@file	AdvEnemy.cs
	@brief	バトルの敵1体の値。AdvEnemyData とレベルから HP・攻撃・防御を出し、
			今の HP、攻撃までの残りターン、予定(攻撃を計画した後)の HP を持つ
*/
//------------------------------------------------------------------------------
public class AdvEnemy
{
	// 攻撃したあと次の攻撃までのターン数
	public const int ATTACK_TURN = 1;

	public AdvEnemyData Data;
	public AdvBelong.BELONG belong;
	public AdvRewardListData mDropData;
	public int level;
	public int attackPattern;
	public int spAttackPattern;
	public float scale = 1.0f;

	public float currentHp;
	// 計画済みの攻撃が当たった後の HP
	public float planHp;
	public int atkTurnNum;
	// このターンの行動を終えたか
	public bool turnEnd;

	public AdvEnemy(AdvEnemyData _data, AdvBelong.BELONG _belong, AdvRewardListData _drop, int _level, int _atkptn, int _spatkptn)
	{
		Data = _data;
		belong = _belong;
		mDropData = _drop;
		level = _level;
		attackPattern = _atkptn;
		spAttackPattern = _spatkptn;
		// A new enemy starts at full HP, its planned HP equals its current HP, and it attacks
		// after ATTACK_TURN turns.
		currentHp = WMaxHp;
		planHp = currentHp;
		atkTurnNum = ATTACK_TURN;
	}

	public float WMaxHp
	{
		// The level's max HP is cut to a whole number before being used as a float, so a value of
		// 123.7 becomes 123.
		get { return (float)((int)Data.GetMaxHp(level)); }
	}

	public int WAtk
	{
		get { return (int)Data.GetAtk(level); }
	}

	public int WDef
	{
		get { return (int)Data.GetDef(level); }
	}

	public void SetScale(float _scale)
	{
		scale = _scale;
	}

	// HP を 0 から WMaxHp の間で増減する
	public float AddHp(float _adder)
	{
		// Healing past the maximum stops at WMaxHp and damage stops at 0, so CheckDead can compare
		// with 0.
		currentHp = UnityEngine.Mathf.Clamp(currentHp + _adder, 0f, WMaxHp);
		return currentHp;
	}

	// 予定の HP を増減する(0 未満にはしない)
	public float AddHpPlan(float _adder)
	{
		// Planned damage is taken from planHp only; currentHp stays unchanged until the real hit
		// arrives, and InitHpPlan discards the plan.
		planHp = UnityEngine.Mathf.Clamp(planHp + _adder, 0f, WMaxHp);
		return planHp;
	}

	// 予定の HP を今の HP に戻す
	public void InitHpPlan()
	{
		planHp = currentHp;
	}

	// 攻撃までのターンを増減する(0 で止まる)
	public int AddAtkTurn(int _adder)
	{
		// The counter never goes negative: with 1 turn left, AddAtkTurn(-3) leaves 0.
		atkTurnNum += _adder;
		if (atkTurnNum < 0)
		{
			atkTurnNum = 0;
		}
		return atkTurnNum;
	}

	public void ClearTurnEnd()
	{
		turnEnd = false;
	}
}

/*
 * Special-attack ratio record: it exposes the stored Condition as an SPAttackCondition and picks
 * an attack by the same weighted random draw as the ordinary ratio data, casting AttackIndex to
 * int before indexing GameMain's attack table.
 */
using System;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;


public class AdvEnemySPAttackRatioData : DataFixedEnemySPAttack_Ratio 
{
	/// <summary>
	/// Values are cast from the stored Condition number, so each member's explicit value must stay
	/// fixed.
	/// </summary>
	public enum SPAttackCondition
	{
		HP_OVER = 0, 	/* HPがParam01以上の時attackIDを使用する(Param02=多段回数)*/ 
		HP_LESS = 1, 	/* HPがParam01以下の時attackIDを使用する(Param02=多段回数)*/ 
		HP_RANGE = 2, 	/* HPがParam01～Param02の時attackIDを使用する(Param03=多段回数) */
		HP_USE = 3,		/* HPが一定以下になったら一度だけ置き換える                  */
		FIRST_ATK = 4,	/* 第一ターン攻撃(Param01=多段回数                          */
		SKILL_START = 5,	/* 戦闘開始時スキル発動(Param01=多段回数)                    */
	};	

	public AdvEnemySPAttackRatioData()
	{
	}


	public SPAttackCondition AttackCondition { get { return (SPAttackCondition)Condition; } }

	public AdvEnemyAttackData GetRandomEnemyAttackData()
	{
		int totalWeight = 0;
		for(int wspa=0,wlen=RatioDatas.Length ; wspa < wlen; wspa++)
		{
			totalWeight += RatioDatas[wspa].Ratio;
		}
		// The upper bound is exclusive, so entry i is chosen with probability
		// Ratio[i]/totalWeight.
		int rdm = UnityEngine.Random.Range( 0, totalWeight );
		for(int rpso=0,rlen=RatioDatas.Length ; rpso < rlen; rpso++)
		{
			rdm -= RatioDatas[rpso].Ratio;
			if ( 0 > rdm )
			{
				return GameMain.Instance.mAdvEnemyAttacksData[(int)RatioDatas[rpso].AttackIndex];
			}
		}
		// Reached only when the weights never drive rdm below zero, such as an empty table or all
		// zero weights; the caller gets null.
		JALTAROLog.E("GetRandomEnemyAttackData DataError !! total = "+ totalWeight + " : rdm = "+rdm);
		return null;
	}
}

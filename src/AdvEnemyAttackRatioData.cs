/*
 * Picks one enemy attack by a weighted random draw over the inherited RatioDatas and returns the
 * matching entry from GameMain's shared attack table.
 */
using System;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;



public class AdvEnemyAttackRatioData : DataFixedEnemyAttack_Ratio
{
	public AdvEnemyAttackRatioData()
	{
	}
	
	public AdvEnemyAttackData GetRandomEnemyAttackData()
	{
		int totalWeight = 0;
		for(int wspa=0,wlen=RatioDatas.Length ; wspa < wlen; wspa++)
		{
			totalWeight += RatioDatas[wspa].Ratio;
		}
		// The upper bound is exclusive, so weights 3 and 1 send draws 0–2 to the first entry and
		// draw 3 to the second.
		int rdm = UnityEngine.Random.Range( 0, totalWeight );
		for(int rpso=0,rlen=RatioDatas.Length ; rpso < rlen; rpso++)
		{
			rdm -= RatioDatas[rpso].Ratio;
			if ( 0 > rdm )
			{
				return GameMain.Instance.mAdvEnemyAttacksData[RatioDatas[rpso].AttackIndex];
			}
		}
		// Reached only when no weight pushes rdm below zero, such as empty RatioDatas or all
		// weights zero; the caller then gets null.
		JALTAROLog.E("GetRandomEnemyAttackData DataError !! total = "+ totalWeight + " : rdm = "+rdm);
		return null;
	}
}

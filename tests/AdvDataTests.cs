using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AdvDataTests
{
	private readonly GameMain mGame;

	public AdvDataTests()
	{
		TestScene.Reset("advdata");
		mGame = new GameObject("GameMain").AddComponent<GameMain>();
	}

	// The shipped tables load, as the logo state loads them, through each table's deserialize into
	// the dictionaries and lists GameMain holds, and the objects answer from what was read.
	[Fact]
	public void AdventureTablesLoadIntoGameMain()
	{
		mGame.LoadAdvDungeonData("Data/AdvDungeonData.bin");
		mGame.LoadAdvStageData("Data/AdvStageData.bin");
		mGame.LoadAdvWaveData("Data/AdvWaveData.bin");
		mGame.LoadAdvSkillEffectData("Data/DataFixedSkill_SkillEffect.bin");
		mGame.LoadAdvEnemysAnimeData("Data/DataFixedEnemyAnime.bin");
		mGame.LoadAdvEnemysData("Data/DataFixedEnemy.bin");
		mGame.LoadAdvEnemyAttackRatiosData("Data/DataFixedEnemyAttack.bin");
		mGame.LoadAdvEnemySPAttackRatiosData("Data/DataFixedEnemySPAttack.bin");
		mGame.LoadAdvEnemyAttacksData("Data/DataFixedEnemyAttack_Attack.bin");
		mGame.LoadAdvWeaponData("Data/DataFixedEquip.bin");
		mGame.LoadAdvRarityData("Data/DataFixedRarity.bin");
		mGame.LoadAdvPointGetEventData("Data/AdvPointGetEventData.bin");
		mGame.LoadLocalMTData();

		Assert.Equal("Dungeon 1", mGame.mAdvDungeonData[1].name);
		List<AdvStageData> stages = mGame.GetAdvStageDataListFromDungeon(1);
		Assert.Equal(new byte[] { 2, 1 }, stages.ConvertAll(s => s.stage).ToArray());
		AdvWaveData boss = stages[0].GetWaveData(2);
		Assert.Equal(AdvWaveData.WAVEKIND.BOSS, boss.WaveKind);
		Assert.Equal(3, boss.Level);		// a wave level of 0 takes the stage's
		Assert.Equal(1.5f, boss.EnemyTable[0].scale);
		Assert.Equal(3, mGame.mAdvWaveDataDict[3].EnemyTable[0].index);

		AdvEnemyData enemy = mGame.mAdvEnemysDataDict[3];
		Assert.Equal(1200f, enemy.GetMaxHp(1));
		Assert.Equal("ENEMY01_IDLE", enemy.AnimeKey_Idle);
		Assert.Equal("null", enemy.AnimeData.ImageParts[0]);
		Assert.Same(mGame.mAdvEnemyAttacksData[1], mGame.mAdvEnemyAttackRatiosData[1].GetRandomEnemyAttackData());
		Assert.Equal(AdvEnemySPAttackRatioData.SPAttackCondition.HP_LESS, mGame.mAdvEnemySPAttackRatiosData[1].AttackCondition);
		Assert.Equal(DataFixedEnemyAttack_Attack.ATTACK_KIND.SKILL, mGame.mAdvEnemyAttacksData[2].AttackKind);
		Assert.Equal(AdvEnemyAttackData.EFFECTIVETYPE.ATTACK_UP, mGame.mAdvEnemyAttacksData[2].EffectiveType);

		Assert.Equal(20f, mGame.mAdvWeaponsData[2].GetAtk());
		Assert.Equal(30, mGame.mAdvRaritysData[AdvRarityData.Rarity_MemorialRare].CharaMaxLevel);
		Assert.Equal(10, mGame.mAdvExperienceData[1].CharaExp[0]);
		Assert.Equal(2, mGame.mAdvCharactersDataDict[2].SkillID);
		Assert.Equal(AdvSkillData.EFFECTIVETYPE.HEAL, mGame.mAdvSkillsDataDict[2].EffectiveType);
		Assert.Equal(new List<string> { "attack_eff" },
			mGame.mAdvSkillsDataDict[1].GetSkillEffectData().GetSkillAnimeName(AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK));
		Assert.Equal(2, mGame.GetRewardListData(1).Kind);
		Assert.Equal(100, mGame.mAdvPointGetEventDataDict[1].mPGEvDungeonDataDict[1].mDungeonClearPoint);
	}

	// A level-max stat below the base one is clamped: the stat stays at the base for every level
	// instead of shrinking.
	[Theory]
	[InlineData(1000, 1000f)]
	[InlineData(100, 300f)]
	public void PostProcessLoadingClampsAMaxBelowTheBase(int lvMaxHp, float expectedAtMaxLevel)
	{
		AdvEnemyData enemy = new AdvEnemyData();
		enemy.Params[0] = 300;
		enemy.LvMaxParams[0] = lvMaxHp;
		enemy.PostProcessLoading();
		Assert.Equal(expectedAtMaxLevel, enemy.GetMaxHp(enemy.MaxLevel));
	}

	// A skill's values run from Params at skill level 1 to LvMaxParams at the SkillMaxLevel that
	// the rarity table gives the character's rarity.
	[Fact]
	public void SkillParamsScaleToTheRaritysSkillMaxLevel()
	{
		mGame.LoadAdvRarityData("Data/DataFixedRarity.bin");
		mGame.LoadLocalMTData();
		Assert.Equal(380f, mGame.mAdvSkillsDataDict[1].GetParam00(AdvRarityData.Rarity_MemorialRare, 3));
	}
}

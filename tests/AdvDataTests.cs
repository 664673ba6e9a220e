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

	// The shipped tables load, through the logo state's loading step and each table's deserialize, into
	// the dictionaries and lists GameMain holds, and the objects answer from what was read.
	[Fact]
	public void AdventureTablesLoadIntoGameMain()
	{
		GameMain game = TestScene.Boot("advdata");

		Assert.Equal("Dungeon 1", game.mAdvDungeonData[1].name);
		List<AdvStageData> stages = game.GetAdvStageDataListFromDungeon(1);
		Assert.Equal(new byte[] { 2, 1 }, stages.ConvertAll(s => s.stage).ToArray());
		AdvWaveData boss = stages[0].GetWaveData(2);
		Assert.Equal(AdvWaveData.WAVEKIND.BOSS, boss.WaveKind);
		Assert.Equal(3, boss.Level);		// a wave level of 0 takes the stage's
		Assert.Equal(1.5f, boss.EnemyTable[0].scale);
		Assert.Equal(3, game.mAdvWaveDataDict[3].EnemyTable[0].index);

		AdvEnemyData enemy = game.mAdvEnemysDataDict[3];
		Assert.Equal(1200f, enemy.GetMaxHp(1));
		Assert.Equal("ENEMY01_IDLE", enemy.AnimeKey_Idle);
		Assert.Equal("null", enemy.AnimeData.ImageParts[0]);
		Assert.Same(game.mAdvEnemyAttacksData[1], game.mAdvEnemyAttackRatiosData[1].GetRandomEnemyAttackData());
		Assert.Equal(AdvEnemySPAttackRatioData.SPAttackCondition.HP_LESS, game.mAdvEnemySPAttackRatiosData[1].AttackCondition);
		Assert.Equal(DataFixedEnemyAttack_Attack.ATTACK_KIND.SKILL, game.mAdvEnemyAttacksData[2].AttackKind);
		Assert.Equal(AdvEnemyAttackData.EFFECTIVETYPE.ATTACK_UP, game.mAdvEnemyAttacksData[2].EffectiveType);

		Assert.Equal(20f, game.mAdvWeaponsData[2].GetAtk());
		Assert.Equal(30, game.mAdvRaritysData[AdvRarityData.Rarity_MemorialRare].CharaMaxLevel);
		Assert.Equal(10, game.mAdvExperienceData[1].CharaExp[0]);
		Assert.Equal(2, game.mAdvCharactersDataDict[2].SkillID);
		Assert.Equal(AdvSkillData.EFFECTIVETYPE.HEAL, game.mAdvSkillsDataDict[2].EffectiveType);
		Assert.Equal(new List<string> { "attack_eff" },
			game.mAdvSkillsDataDict[1].GetSkillEffectData().GetSkillAnimeName(AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK));
		Assert.Equal(2, game.GetRewardListData(1).Kind);
		Assert.Equal(100, game.mAdvPointGetEventDataDict[1].mPGEvDungeonDataDict[1].mDungeonClearPoint);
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
		Assert.Equal(lvMaxHp, ((DataFixedEnemy)enemy).Clone().LvMaxParams[0]);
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

/*
 * Builds a small adventure data set by hand on a new GameMain: a rarity table, an experience
 * table, one weapon, one skill and one character. It then checks how AdvCharacter derives stats
 * and levels, the AdvDamageUtil and AdvDamage formulas, and save data written to a file in the
 * test folder and read back in the same order. xUnit makes a new instance for each test, so every
 * test starts from this data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AdvCharacterTests
{
	private const byte RARE = 1;
	private readonly string mDir;
	private readonly GameMain mGame;
	private readonly AdvCharacterData mChara;
	private readonly AdvSkillData mSkill;

	// Rarity 1: max level 3. Character: HP/ATK/DEF 1000/200/100 at level 1, 2000/400/300 at max.
	// Weapon 1: +50 HP, +20 ATK, +10 DEF. Exp to leave level 1, 2: 10, 30.
	public AdvCharacterTests()
	{
		mDir = TestScene.Reset("advchara");
		mGame = new GameObject("GameMain").AddComponent<GameMain>();

		mGame.mAdvRaritysData = new List<AdvRarityData>();
		// Adds one entry for each rarity from 0 up to RARE, so that mAdvRaritysData[RARE] exists;
		// later tests edit that entry in place.
		for (int i = 0; i <= RARE; i++)
		{
			mGame.mAdvRaritysData.Add(new AdvRarityData { Rarity = (byte)i, CharaMaxLevel = 3, SkillMaxLevel = 5 });
		}
		mGame.mAdvExperienceData = new List<AdvExperienceData>();
		// The per-level thresholds are stored under the RARE slot of CharaExp. With 15 experience
		// a character ends at level 2, since 15 reaches 10 but not 30.
		int[] exp = { 0, 10, 30, 60 };
		for (int lv = 0; lv < exp.Length; lv++)
		{
			AdvExperienceData e = new AdvExperienceData { Level = lv };
			e.CharaExp[RARE] = exp[lv];
			mGame.mAdvExperienceData.Add(e);
		}
		AdvWeaponData weapon = new AdvWeaponData { ID = 1 };
		weapon.Params = new short[] { 50, 20, 10, 0 };
		// The empty weapon fills position 0, so weapon 1 sits at position 1.
		mGame.mAdvWeaponsData = new List<AdvWeaponData> { new AdvWeaponData(), weapon };

		mSkill = new AdvSkillData();
		mGame.mAdvSkillsDataDict = new Dictionary<int, AdvSkillData> { { 3, mSkill } };

		mChara = new AdvCharacterData { ID = 7, Rarity = RARE, Element = Element.ELEMENT.RED, SkillID = 3 };
		mChara.Params = new short[] { 1000, 200, 100 };
		mChara.LvMaxParams = new short[] { 2000, 400, 300 };
		// Must run before stats are read; PostProcessLoadingClampsMaxBelowBase shows what it
		// changes.
		mChara.PostProcessLoading();
		mGame.mAdvCharactersDataDict = new Dictionary<int, AdvCharacterData> { { 7, mChara } };
	}

	private AdvCharacter NewChara()
	{
		return new AdvCharacter(mChara, AdvBelong.BELONG.ME);
	}

	private JALTAROFileBinaryReader WriteAndOpen(Action<JALTAROBinaryWriter> write)
	{
		// A fresh file name for each call keeps files from one test apart.
		string path = Path.Combine(mDir, Guid.NewGuid().ToString("N") + ".bin");
		JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(path);
		write(w);
		// The writer is closed before the reader opens the same path.
		w.Close();
		return new JALTAROFileBinaryReader(path);
	}

	//--- jobs ---

	[Fact]
	public void CharacterTakesLevelStatsWeaponAndSkill()
	{
		AdvCharacter c = NewChara();
		c.level = 2;
		c.EquipeWeapon(1);
		// Level 2 lies halfway between levels 1 and 3: HP 1000 to 2000 gives 1500, ATK 200 to 400
		// gives 300, DEF 100 to 300 gives 200, and the weapon's 50, 20 and 10 are added on top.
		Assert.Equal(1500f + 50f, c.WMaxHp);
		Assert.Equal(300 + 20, c.WAtk);
		Assert.Equal(200 + 10, c.WDef);
		Assert.Same(mSkill, c.skillData);
	}

	[Fact]
	public void AddXpLevelsUpToRarityMaxLevel()
	{
		AdvCharacter c = NewChara();
		// The return value is true when the level rose. 100 experience passes every threshold, but
		// the level stops at 3, the rarity's CharaMaxLevel, so the next 100 returns false.
		Assert.True(c.AddXp(100));
		Assert.Equal(3, c.level);
		Assert.Equal(2000f, c.WMaxHp);
		Assert.False(c.AddXp(100));
	}

	[Fact]
	public void StrikeDamageUsesAllyOrEnemyFormulaAndElement()
	{
		// ally: 1 - (400 * 2.5 - 1000) / 1400 * 0.5 = 1, then RED beats GREEN (1.5)
		AdvDamage ally = AdvDamageUtil.GetStrikeDamage(1000f, Element.ELEMENT.RED, 100f, Element.ELEMENT.GREEN, 400f);
		// The defence term comes out as 1, so only the element factor remains.
		Assert.Equal(1000f * Element.GetElementEffect(Element.ELEMENT.RED, Element.ELEMENT.GREEN), ally.value, 2);
		Assert.Equal(AdvDamageUtil.SCALEKIND.BIG, ally.scalekind);
		// enemy: attack 1000 * 1.23 = 1230, 1 - (880 - 1230) / 1630 * 0.25
		AdvDamage enemy = AdvDamageUtil.GetStrikeDamage(1000f, Element.ELEMENT.RED, 100f, Element.ELEMENT.RED, 400f, true);
		// A defence term of 880 against an attack of 1230 makes the bracket negative, which raises
		// the damage above 1230.
		Assert.Equal(1230f * (1f + 350f / 1630f * 0.25f), enemy.value, 1);
	}

	[Fact]
	public void FixedDamageSkipsDefenceAndCalcsFloorAtOne()
	{
		Assert.Equal(500f, AdvDamageUtil.GetFixedDamage(500f, Element.ELEMENT.RED, Element.ELEMENT.RED).value);
		AdvDamage d = new AdvDamage();
		AdvDamageUtil.CalcRecover(0.5f, 100f, ref d);
		Assert.Equal(1f, d.value);
		AdvDamageUtil.CalcDelay(0.2f, 100f, ref d);
		Assert.Equal(1f, d.value);
		AdvDamageUtil.CalcStatus(0f, 100f, ref d);
		Assert.Equal(1f, d.value);
	}

	[Fact]
	public void SaveDataWriteAndReadBack()
	{
		AdvPartySaveData party = new AdvPartySaveData();
		party.SetPartyInfo(0, new int[] { -1, -1, 7, -1, 3 });
		AdvDungeonSaveData dungeon = new AdvDungeonSaveData { mClear = true, mDungeon = 4, mOpend = true };
		AdvStageSaveData stage = new AdvStageSaveData { mClear = true, mWinCount = 3, mStage = 12 };
		AdvCharacter chara = NewChara();
		chara.AddXp(15);
		chara.EquipeWeapon(1);

		// The reads below must follow the order of these writes, because all four share one
		// stream.
		JALTAROFileBinaryReader r = WriteAndOpen(w =>
		{
			party.SerializeToBinary(w);
			dungeon.SerializeToBinary(w);
			stage.SerializeToBinary(w);
			chara.Serialize(w);
		});
		AdvPartySaveData party2 = new AdvPartySaveData();
		party2.DeserializeFromBinary(r);
		AdvDungeonSaveData dungeon2 = new AdvDungeonSaveData();
		// Version 1010 makes the dungeon read include the opened flag that was written.
		dungeon2.DeserializeFromBinary(r, 1010);
		AdvStageSaveData stage2 = new AdvStageSaveData();
		stage2.DeserializeFromBinary(r);
		AdvCharacter chara2 = AdvCharacter.Deserialize(r);
		r.Close();

		Assert.Equal(new int[] { -1, -1, 7, -1, 3 }, party2.GetPartyInfo(0));
		Assert.True(dungeon2.mClear && dungeon2.mOpend);
		Assert.Equal(4, dungeon2.mDungeon);
		Assert.Equal(3, stage2.mWinCount);
		Assert.Equal(12, stage2.mStage);
		Assert.Equal(2, chara2.level);
		Assert.Equal(15, chara2.experience);
		Assert.Equal(1, chara2.weaponID);
		// A character read back starts with full HP.
		Assert.Equal(chara2.WMaxHp, chara2.currentHp);
	}

	//--- rules ---

	[Fact]
	public void IsMaxLevelAtMaxLevelOrSafeCap()
	{
		AdvCharacter c = NewChara();
		Assert.False(c.IsMaxLevel());
		c.level = 3;
		Assert.True(c.IsMaxLevel());
		// A rarity maximum set above the safe cap still lets the cap itself count as max level.
		mGame.mAdvRaritysData[RARE].CharaMaxLevel = Constants.SAFE_MAX_CHARACTER_LEVEL + 10;
		c.level = Constants.SAFE_MAX_CHARACTER_LEVEL;
		Assert.True(c.IsMaxLevel());
	}

	[Fact]
	public void MaxLevelsComeFromRarityTable()
	{
		AdvCharacter c = NewChara();
		Assert.Equal(3, c.MaxLevel);
		Assert.Equal(5, c.MaxSkillLevel);
		mGame.mAdvRaritysData[RARE].SkillMaxLevel = 8;
		Assert.Equal(8, c.MaxSkillLevel);
	}

	[Fact]
	public void PostProcessLoadingClampsMaxBelowBase()
	{
		AdvCharacterData d = new AdvCharacterData { ID = 8, Rarity = RARE };
		d.Params = new short[] { 1000, 200, 100 };
		d.LvMaxParams = new short[] { 500, 400, 300 };
		d.PostProcessLoading();
		// Level-max HP 500 lies below the base of 1000, so HP stays at 1000. ATK 400 lies above
		// 200 and is reached at level 3.
		Assert.Equal(1000f, d.GetMaxHp(3));
		Assert.Equal(400f, d.GetAtk(3));
	}

	[Fact]
	public void MetalDataDividesAndPinsSmallDamageToOne()
	{
		AdvEnemyData metal = new AdvEnemyData { MetalRate = 100 };
		AdvDamage d = new AdvDamage { value = 500f };
		d.SetMetalData(metal);
		// 500 divided by a MetalRate of 100 gives 5.
		Assert.Equal(5f, d.value);
		Assert.True(d.UseMetalEffect);
		AdvDamage low = new AdvDamage { value = 150f };
		low.SetMetalData(metal);
		// 150 divided by 100 would give 1.5. The result is set to 1 and marked SMALL.
		Assert.Equal(1f, low.value);
		Assert.Equal(AdvDamageUtil.SCALEKIND.SMALL, low.scalekind);
	}

	[Fact]
	public void DamageAtOrUnderOneIsPinnedToOneAndSmall()
	{
		// a neutral element keeps NORMAL, but the pinned value shows SMALL
		AdvDamage d = AdvDamageUtil.GetStrikeDamage(1f, Element.ELEMENT.RED, 50f, Element.ELEMENT.RED, 10000f);
		Assert.Equal(1f, d.value);
		Assert.Equal(AdvDamageUtil.SCALEKIND.SMALL, d.scalekind);
	}

	[Fact]
	public void DamageIsCappedAtDamageMax()
	{
		// With zero defence and a huge attack the value stops at DAMAGE_MAX.
		AdvDamage d = AdvDamageUtil.GetStrikeDamage(1000000f, Element.ELEMENT.RED, 100f, Element.ELEMENT.RED, 0f);
		Assert.Equal(AdvDamageUtil.DAMAGE_MAX, d.value);
	}

	[Fact]
	public void DungeonSaveBeforeVersion1010HasNoOpenedFlag()
	{
		AdvDungeonSaveData src = new AdvDungeonSaveData { mDungeon = 2, mOpend = true };
		JALTAROFileBinaryReader r = WriteAndOpen(w =>
		{
			src.SerializeToBinary(w);
			// The extra int after the record shows how far the older-version read got.
			w.WriteInt(99);
		});
		AdvDungeonSaveData old = new AdvDungeonSaveData();
		old.DeserializeFromBinary(r, 1009);
		// the opened flag is not read, so the next byte stays for the following field
		Assert.False(old.mOpend);
		// The 1 read here is the opened flag written as true, which the version-1009 read left in
		// the stream.
		Assert.Equal(1, r.ReadByte());
		r.Close();
	}
}

/*
 * Models one game character's progress and battle state. Base stats come from AdvCharacterData at
 * the current level, and weapon bonuses come from the weapon table on GameMain. EquipeWeapon folds
 * both into cached W stats, so it is rerun whenever level, weapon or loaded data changes.
 * Experience and skill experience are cumulative totals checked against thresholds in
 * mAdvExperienceData, indexed by level with a column per rarity. Serialize and Deserialize use one
 * fixed field order. CompareTo reads the static sortKind and sortHigher, so one setting governs
 * every comparison in a sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvCharacter : ICloneable, IComparable<AdvCharacter>
{
	public AdvCharacter(AdvCharacterData data, AdvBelong.BELONG _belong)
	{
		this.Data = data;
		this.belong = _belong;
		// Field initializers have already set level to 1 here, so HP starts at the level-1 maximum
		// without any weapon HP. EquipeWeapon can only lower currentHp, never raise it.
		this.currentHp = this.lvMaxHp;
		this.weaponID = 0;
		// With ID 0 this copies the plain level stats into the W stats, so they are never left at
		// zero.
		this.EquipeWeapon(this.weaponID);
		this.joinDate = DateTime.Now;
		this.createTime = 0L;
		this._skilling = false;
	}

	/// <summary>
	/// Returns null for ID 0. Otherwise it indexes the weapon table directly, so it relies on
	/// weaponID having passed through EquipeWeapon's range check.
	/// </summary>
	public AdvWeaponData WeaponData
	{
		get
		{
			if (this.weaponID == 0)
			{
				return null;
			}
			return SingletonMonoBehaviour<GameMain>.Instance.mAdvWeaponsData[this.weaponID];
		}
	}

	public AdvSkillData skillData
	{
		get
		{
			return this.Data.mSkillData;
		}
	}

	public int MaxLevel
	{
		get
		{
			return this.Data.MaxLevel;
		}
	}

	public int MaxSkillLevel
	{
		get
		{
			return this.Data.MaxSkillLevel;
		}
	}

	public int lvRecover
	{
		get
		{
			return (int)this.Data.GetRecover(this.level);
		}
	}

	public int lvAtk
	{
		get
		{
			return (int)this.Data.GetAtk(this.level);
		}
	}

	public int lvDef
	{
		get
		{
			return (int)this.Data.GetDef(this.level);
		}
	}

	public float lvMaxHp
	{
		get
		{
			// Truncates through int before returning a float, so a table value of 123.7 becomes
			// 123.
			return (float)((int)this.Data.GetMaxHp(this.level));
		}
	}

	/// <summary>
	/// The getters add the skill bonus S* only while _skilling is set. The setters store only the
	/// base, so the bonus is never written into _W*.
	/// </summary>
	public int L_WRecover
	{
		get
		{
			return this._WRecover + ((!this._skilling) ? 0 : this.SRecover);
		}
		set
		{
			this._WRecover = value;
		}
	}

	public int L_WAtk
	{
		get
		{
			return this._WAtk + ((!this._skilling) ? 0 : this.SAtk);
		}
		set
		{
			this._WAtk = value;
		}
	}

	public int L_WDef
	{
		get
		{
			return this._WDef + ((!this._skilling) ? 0 : this.SDef);
		}
		set
		{
			this._WDef = value;
		}
	}

	public float L_WMaxHp
	{
		get
		{
			return this._WMaxHp + ((!this._skilling) ? 0f : this.SMaxHp);
		}
		set
		{
			this._WMaxHp = value;
		}
	}

	/// <summary>
	/// Sums the clamped W stats and the skill level, then truncates. Example: HP 500, attack 120,
	/// defence 80, recover 30, skill level 3 gives 733.
	/// </summary>
	public int WReccomendScore
	{
		get
		{
			return (int)(this.WMaxHp + (float)this.WAtk + (float)this.WDef + (float)this.WRecover + (float)this.skillLevel);
		}
	}

	/// <summary>
	/// Clamps the read at 0, because a negative skill bonus can push the base plus bonus below
	/// zero. The setter passes through to the unclamped base.
	/// </summary>
	public int WRecover
	{
		get
		{
			return Mathf.Max(0, this.L_WRecover);
		}
		set
		{
			this.L_WRecover = value;
		}
	}

	public int WAtk
	{
		get
		{
			return Mathf.Max(0, this.L_WAtk);
		}
		set
		{
			this.L_WAtk = value;
		}
	}

	public int WDef
	{
		get
		{
			return Mathf.Max(0, this.L_WDef);
		}
		set
		{
			this.L_WDef = value;
		}
	}

	public float WMaxHp
	{
		get
		{
			return Mathf.Max(0f, (float)this.L_WMaxHp);
		}
		set
		{
			this.L_WMaxHp = value;
		}
	}

	/// <summary>
	/// Filled once, from Data.Element, on the first read. The same list object is returned every
	/// time, so callers share it.
	/// </summary>
	public List<Element.ELEMENT> ElementList
	{
		get
		{
			if (this.mCacheElementList.Count == 0)
			{
				this.mCacheElementList.Add(this.Data.Element);
			}
			return this.mCacheElementList;
		}
	}

	/// <summary>
	/// Only swaps Data. The W stats keep their old values until EquipeWeapon runs again.
	/// </summary>
	public void DebugSetCharacterData(AdvCharacterData data)
	{
		if (GameMain.USE_DEBUG_DIALOG)
		{
			this.Data = data;
		}
	}

	/// <summary>
	/// MemberwiseClone is shallow: the clone shares Data and mCacheElementList with the original,
	/// while value fields are independent.
	/// </summary>
	public object Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Reuses AddHp's clamping. Example: SetHp(900) with WMaxHp 750 stores and returns 750.
	/// </summary>
	public float SetHp(float _energy)
	{
		this.currentHp = _energy;
		return this.AddHp(0f);
	}

	/// <summary>
	/// Missing HP. Example: WMaxHp 750 and currentHp 600 gives 150.
	/// </summary>
	public float GetExhaustedHp()
	{
		return this.WMaxHp - this.currentHp;
	}

	/// <summary>
	/// Clamps to the range 0 to WMaxHp. WMaxHp includes the skill HP bonus while _skilling is set,
	/// so the ceiling can move.
	/// </summary>
	public float AddHp(float adder)
	{
		float newHp = this.currentHp + adder;
		if (newHp > this.WMaxHp)
		{
			newHp = this.WMaxHp;
		}
		else if (newHp < 0f)
		{
			newHp = 0f;
		}
		this.currentHp = newHp;
		return this.currentHp;
	}

	public void FullHp()
	{
		this.currentHp = this.GetFullHp();
	}

	public float GetFullHp()
	{
		return this.WMaxHp;
	}

	/// <summary>
	/// Exact float equality. It holds after FullHp or after clamping to WMaxHp in AddHp.
	/// </summary>
	public bool IsFullHp()
	{
		return this.currentHp == this.WMaxHp;
	}

	/// <summary>
	/// True when HP is above 80 percent of WMaxHp. Example: 700 of 750 is about 0.93, so true; 600
	/// of 750 is 0.8, so false.
	/// </summary>
	public bool CheckRecoverWarningHp()
	{
		return 0.8f < this.currentHp / this.WMaxHp;
	}

	/// <summary>
	/// Revives at half of WMaxHp. Example: 750 gives 375.
	/// </summary>
	public void DeadRecoveryHp()
	{
		this.currentHp = this.WMaxHp * 5f / 10f;
	}

	public void ClearWhenWaveWin()
	{
		this.comboAdjust = 0;
		this.turnChargeCount = 0;
		this.turnRecoverChargeCount = 0;
	}

	public void ClearWhenMyTurnEnd()
	{
		this.comboAdjust = 0;
		this.turnChargeCount = 0;
		this.turnRecoverChargeCount = 0;
	}

	/// <summary>
	/// Floors the count at 0 and has no upper bound. Example: 2 + (-5) stores 0.
	/// </summary>
	public int AddTurnChargeCount(int _adder)
	{
		int newChargeCount = this.turnChargeCount + _adder;
		if (newChargeCount < 0)
		{
			newChargeCount = 0;
		}
		this.turnChargeCount = newChargeCount;
		return this.turnChargeCount;
	}

	public int AddComboAdjust(int _adder)
	{
		int newComboAdjust = this.comboAdjust + _adder;
		if (newComboAdjust < 0)
		{
			newComboAdjust = 0;
		}
		this.comboAdjust = newComboAdjust;
		return this.comboAdjust;
	}

	public int AddTurnRecoverCount(int _adder)
	{
		int newRecoverChargeCount = this.turnRecoverChargeCount + _adder;
		if (newRecoverChargeCount < 0)
		{
			newRecoverChargeCount = 0;
		}
		this.turnRecoverChargeCount = newRecoverChargeCount;
		return this.turnRecoverChargeCount;
	}

	public void ResetSkillTurnNum()
	{
		if (this.skillData == null)
		{
			return;
		}
		this.skillTurnNum = this.Data.mSkillData.GaugeCount;
		this.skillWillGo = false;
	}

	/// <summary>
	/// The gauge counts down, and the skill is ready once skillTurnNum reaches 0. A character
	/// without skill data is never ready.
	/// </summary>
	public bool CheckSkillCharge()
	{
		return !(this.skillData == null) && this.skillTurnNum <= 0;
	}

	/// <summary>
	/// Clamps the gauge to the range 0 to GaugeCount. Example: GaugeCount 5, current 1, adder -3
	/// gives -2, which is stored as 0. Returns 99 when there is no skill.
	/// </summary>
	public int AddSkillTurnNum(int _adder)
	{
		if (this.skillData == null)
		{
			return 99;
		}
		this.skillTurnNum += _adder;
		if (this.skillTurnNum > this.Data.mSkillData.GaugeCount)
		{
			this.skillTurnNum = this.Data.mSkillData.GaugeCount;
		}
		if (this.skillTurnNum < 0)
		{
			this.skillTurnNum = 0;
		}
		return this.skillTurnNum;
	}

	/// <summary>
	/// ID 0, or any ID at or past the table's Count, falls back to no weapon and stores 0. Weapon
	/// bonuses are truncated to int before being added to the current level's stats. HP is then
	/// only clamped down, so equipping a weapon with an HP bonus does not heal.
	/// </summary>
	public void EquipeWeapon(int _wid)
	{
		this.weaponID = _wid;
		if (this.weaponID == 0 || this.weaponID >= SingletonMonoBehaviour<GameMain>.Instance.mAdvWeaponsData.Count)
		{
			this.weaponID = 0;
			this.WRecover = this.lvRecover;
			this.WAtk = this.lvAtk;
			this.WDef = this.lvDef;
			this.WMaxHp = this.lvMaxHp;
		}
		else
		{
			AdvWeaponData advWeaponData = SingletonMonoBehaviour<GameMain>.Instance.mAdvWeaponsData[this.weaponID];
			this.WRecover = this.lvRecover + (int)advWeaponData.GetRecover();
			this.WAtk = this.lvAtk + (int)advWeaponData.GetAtk();
			this.WDef = this.lvDef + (int)advWeaponData.GetDef();
			this.WMaxHp = this.lvMaxHp + (float)((int)advWeaponData.GetMaxHp());
		}
		if (this.currentHp > this.WMaxHp)
		{
			this.currentHp = this.WMaxHp;
		}
	}

	public bool IsMaxLevel()
	{
		// Also stops at Constants.SAFE_MAX_CHARACTER_LEVEL. LevelUp and AddXp check only the data
		// maximum.
		return this.level >= this.MaxLevel || this.level >= Constants.SAFE_MAX_CHARACTER_LEVEL;
	}

	/// <summary>
	/// MaxLevel returns Data.MaxLevel, so both conditions test the same bound. Experience is not
	/// consumed here. EquipeWeapon refreshes the W stats for the new level.
	/// </summary>
	public void LevelUp()
	{
		if (this.level < this.MaxLevel && this.level < this.Data.MaxLevel)
		{
			this.level++;
			this.EquipeWeapon(this.weaponID);
		}
	}

	/// <summary>
	/// Returns the fraction of the current level's span still remaining, not the fraction earned,
	/// capped at 1. Example: thresholds 200 (entry 1) and 300 (entry 2), level 2, experience 250
	/// gives 50 / 100 = 0.5.
	/// </summary>
	public float GetLevelUpPer()
	{
		if (this.level >= this.MaxLevel || this.level >= this.Data.MaxLevel)
		{
			return 0f;
		}
		float expReminder = (float)this.GetExpReminder();
		float expWidth = this.GetExpWidth();
		float result = expReminder / expWidth;
		if (result > 1f)
		{
			result = 1f;
		}
		return result;
	}

	/// <summary>
	/// The threshold for leaving level L is entry L of the table, in the character's rarity column.
	/// The result is floored at 0 and is 0 at max level.
	/// </summary>
	public int GetExpReminder()
	{
		if (this.level < this.MaxLevel && this.level < this.Data.MaxLevel)
		{
			int expReminder = SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.level].CharaExp[(int)this.Data.Rarity] - this.experience;
			if (expReminder < 0)
			{
				expReminder = 0;
			}
			return expReminder;
		}
		return 0;
	}

	/// <summary>
	/// Total experience still needed to reach MaxLevel, read from entry MaxLevel - 1. Example:
	/// MaxLevel 50 reads entry 49.
	/// </summary>
	public int GetMaxExpReminder()
	{
		if (this.level < this.MaxLevel && this.level < this.Data.MaxLevel)
		{
			int maxExpReminder = SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.MaxLevel - 1].CharaExp[(int)this.Data.Rarity] - this.experience;
			if (maxExpReminder < 0)
			{
				maxExpReminder = 0;
			}
			return maxExpReminder;
		}
		return 0;
	}

	/// <summary>
	/// Experience earned past the previous threshold, clamped to the range 0 to GetExpWidth. At
	/// level 1 or below, the raw total is used.
	/// </summary>
	public float GetExpInNowLevel()
	{
		if (this.level >= this.MaxLevel || this.level >= this.Data.MaxLevel)
		{
			return 0f;
		}
		float expInNowLevel = 0f;
		if (this.level > 1)
		{
			expInNowLevel = (float)(this.experience - SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.level - 1].CharaExp[(int)this.Data.Rarity]);
		}
		else
		{
			expInNowLevel = (float)this.experience;
		}
		if (expInNowLevel > this.GetExpWidth())
		{
			expInNowLevel = this.GetExpWidth();
		}
		if (expInNowLevel < 0f)
		{
			expInNowLevel = 0f;
		}
		return expInNowLevel;
	}

	/// <summary>
	/// Span between thresholds L-1 and L. At level 0 it is the whole of entry 0.
	/// </summary>
	public float GetExpWidth()
	{
		if (this.level >= this.MaxLevel || this.level >= this.Data.MaxLevel)
		{
			return 0f;
		}
		float result;
		if (this.level > 0)
		{
			result = (float)(SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.level].CharaExp[(int)this.Data.Rarity] - SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.level - 1].CharaExp[(int)this.Data.Rarity]);
		}
		else
		{
			result = (float)SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.level].CharaExp[(int)this.Data.Rarity];
		}
		return result;
	}

	/// <summary>
	/// Experience stays cumulative, and the loop can gain several levels from one call. Example:
	/// thresholds 300 (entry 2) and 450 (entry 3), level 2, experience 250 + 250 = 500 passes both,
	/// ending at level 4 unless entry 4 is 500 or less. Returns true if any level was gained. Input
	/// at max level is ignored.
	/// </summary>
	public bool AddXp(int adder)
	{
		bool result = false;
		if (this.level < this.MaxLevel && this.level < this.Data.MaxLevel)
		{
			this.experience += adder;
			while (this.level < this.MaxLevel && this.level < this.Data.MaxLevel)
			{
				if (this.experience < SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.level].CharaExp[(int)this.Data.Rarity])
				{
					break;
				}
				this.LevelUp();
				result = true;
			}
		}
		return result;
	}

	public bool IsMaxSkillLevel()
	{
		// Also stops at Constants.SAFE_MAX_CHARACTER_SKILLLEVEL, which SkillLevelUp does not
		// check.
		return this.skillLevel >= this.MaxSkillLevel || this.skillLevel >= Constants.SAFE_MAX_CHARACTER_SKILLLEVEL;
	}

	public void SkillLevelUp()
	{
		if (this.skillLevel < this.MaxSkillLevel && this.skillLevel < this.Data.MaxSkillLevel)
		{
			this.skillLevel++;
			this.EquipeWeapon(this.weaponID);
		}
	}

	/// <summary>
	/// Same remaining-fraction calculation as GetLevelUpPer, applied to the SkillExp column.
	/// </summary>
	public float GetSkillLevelUpPer()
	{
		if (this.skillLevel >= this.MaxSkillLevel || this.skillLevel >= this.Data.MaxSkillLevel)
		{
			return 0f;
		}
		float skillExpReminder = this.GetSkillExpReminder();
		float skillExpWidth = this.GetSkillExpWidth();
		float result = skillExpReminder / skillExpWidth;
		if (result > 1f)
		{
			result = 1f;
		}
		return result;
	}

	/// <summary>
	/// Cumulative skill threshold for reaching the given level, read from entry level - 1, so the
	/// level must be at least 1.
	/// </summary>
	public int GetSelectSkillLevelExp(int level)
	{
		return SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[level - 1].SkillExp[(int)this.Data.Rarity];
	}

	public float GetSkillExpReminder()
	{
		if (this.skillLevel < this.MaxSkillLevel && this.skillLevel < this.Data.MaxSkillLevel)
		{
			float skillExpReminder = (float)(SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.skillLevel].SkillExp[(int)this.Data.Rarity] - this.skillExp);
			if (skillExpReminder < 0f)
			{
				skillExpReminder = 0f;
			}
			return skillExpReminder;
		}
		return 0f;
	}

	public float GetSkillExpInNowLevel()
	{
		return this.CalSkillExpInNowLevel(this.skillLevel, this.skillExp);
	}

	/// <summary>
	/// Takes an explicit level and experience so a pair that is not stored, such as the output of
	/// AddVirtualSkillExp, can be measured. The result is clamped to the range 0 to that level's
	/// width.
	/// </summary>
	public float CalSkillExpInNowLevel(int _sklv, int _skexp)
	{
		if (_sklv >= this.MaxSkillLevel || _sklv >= this.Data.MaxSkillLevel)
		{
			return 0f;
		}
		float skillExpInNowLevel = 0f;
		if (_sklv > 1)
		{
			skillExpInNowLevel = (float)(_skexp - SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[_sklv - 1].SkillExp[(int)this.Data.Rarity]);
		}
		else
		{
			skillExpInNowLevel = (float)_skexp;
		}
		if (skillExpInNowLevel > this.GetSkillExpWidth(_sklv))
		{
			skillExpInNowLevel = this.GetSkillExpWidth(_sklv);
		}
		if (skillExpInNowLevel < 0f)
		{
			skillExpInNowLevel = 0f;
		}
		return skillExpInNowLevel;
	}

	public float GetSkillExpWidth()
	{
		return this.GetSkillExpWidth(this.skillLevel);
	}

	/// <summary>
	/// Same span rule as GetExpWidth, using the SkillExp column. Returns 0 at the skill cap.
	/// </summary>
	public float GetSkillExpWidth(int _sklv)
	{
		if (_sklv >= this.MaxSkillLevel || _sklv >= this.Data.MaxSkillLevel)
		{
			return 0f;
		}
		float result;
		if (_sklv > 0)
		{
			result = (float)(SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[_sklv].SkillExp[(int)this.Data.Rarity] - SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[_sklv - 1].SkillExp[(int)this.Data.Rarity]);
		}
		else
		{
			result = (float)SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[_sklv].SkillExp[(int)this.Data.Rarity];
		}
		return result;
	}

	/// <summary>
	/// Same multi-level loop as AddXp. Skill experience stays cumulative and is ignored at the cap.
	/// </summary>
	public bool AddSkillExp(int adder)
	{
		bool result = false;
		if (this.skillLevel < this.MaxSkillLevel && this.skillLevel < this.Data.MaxSkillLevel)
		{
			this.skillExp += adder;
			while (this.skillLevel < this.MaxSkillLevel && this.skillLevel < this.Data.MaxSkillLevel)
			{
				if (this.skillExp < SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[this.skillLevel].SkillExp[(int)this.Data.Rarity])
				{
					break;
				}
				this.SkillLevelUp();
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Runs AddSkillExp's loop on copies and returns the resulting level and experience through the
	/// out parameters without changing the character. Example: skill level 1, experience 40, adder
	/// 100, threshold 100 at entry 1 and 200 at entry 2 gives level 2 with experience 140.
	/// </summary>
	public bool AddVirtualSkillExp(int _sklv, int _skexp, int adder, out int _rslt_sklv, out int _rslt_skexp)
	{
		bool result = false;
		_rslt_sklv = _sklv;
		_rslt_skexp = _skexp;
		if (_rslt_sklv < this.MaxSkillLevel && _rslt_sklv < this.Data.MaxSkillLevel)
		{
			_rslt_skexp += adder;
			while (_rslt_sklv < this.MaxSkillLevel && _rslt_sklv < this.Data.MaxSkillLevel)
			{
				if (_rslt_skexp < SingletonMonoBehaviour<GameMain>.Instance.mAdvExperienceData[_rslt_sklv].SkillExp[(int)this.Data.Rarity])
				{
					break;
				}
				if (_rslt_sklv < this.MaxSkillLevel && _rslt_sklv < this.Data.MaxSkillLevel)
				{
					_rslt_sklv++;
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Field order and widths must match Deserialize exactly: a 16-bit ID, then ints, one byte for
	/// belong, a DateTime, a long and two ints. Battle counters, HP and skill state are not saved.
	/// </summary>
	public virtual void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteShort((short)this.Data.ID);
		data.WriteInt(this.level);
		data.WriteInt(this.experience);
		data.WriteInt(this.weaponID);
		data.WriteByte((byte)this.belong);
		data.WriteInt(this.varFlag);
		data.WriteDateTime(this.joinDate);
		data.WriteLong(this.createTime);
		data.WriteInt(this.skillLevel);
		data.WriteInt(this.skillExp);
	}

	/// <summary>
	/// The object initializer runs after the constructor, whose EquipeWeapon used level 1. The
	/// EquipeWeapon call afterwards recomputes the stats for the saved level and weapon, and FullHp
	/// then refills HP to the new maximum.
	/// </summary>
	public static AdvCharacter Deserialize(JALTAROBinaryReader data)
	{
		int index = (int)data.ReadShort();
		int savedLevel = data.ReadInt();
		int savedExperience = data.ReadInt();
		int savedWeaponID = data.ReadInt();
		AdvBelong.BELONG _belong = (AdvBelong.BELONG)data.ReadByte();
		int varFlag = data.ReadInt();
		DateTime joinDate = data.ReadDateTime();
		long createTime = data.ReadLong();
		int savedSkillLevel = 1;
		savedSkillLevel = data.ReadInt();
		int savedSkillExp = data.ReadInt();
		AdvCharacterData advCharacterData = SingletonMonoBehaviour<GameMain>.Instance.mAdvCharactersDataDict[index];
		AdvCharacter advCharacter = new AdvCharacter(advCharacterData, _belong)
		{
			level = savedLevel,
			experience = savedExperience,
			varFlag = varFlag,
			joinDate = joinDate,
			createTime = createTime,
			skillLevel = savedSkillLevel,
			skillExp = savedSkillExp
		};
		advCharacter.EquipeWeapon(savedWeaponID);
		advCharacter.FullHp();
		return advCharacter;
	}

	/// <summary>
	/// A shorter record with no experience, flags, dates or creation time. MetaDeserialize must
	/// read it in the same order.
	/// </summary>
	public virtual void MetaSerialize(JALTAROBinaryWriter data)
	{
		data.WriteShort((short)this.Data.ID);
		data.WriteInt(this.level);
		data.WriteInt(this.weaponID);
		data.WriteByte((byte)this.belong);
		data.WriteInt(this.skillLevel);
	}

	/// <summary>
	/// Experience is zeroed and HP is not refilled: it keeps the constructor's level-1 value,
	/// clamped down by EquipeWeapon if needed.
	/// </summary>
	public static AdvCharacter MetaDeserialize(short _ver, JALTAROBinaryReader data)
	{
		int index = (int)data.ReadShort();
		int savedLevel = data.ReadInt();
		int savedWeaponID = data.ReadInt();
		AdvBelong.BELONG _belong = (AdvBelong.BELONG)data.ReadByte();
		int savedSkillLevel = data.ReadInt();
		AdvCharacterData advCharacterData = SingletonMonoBehaviour<GameMain>.Instance.mAdvCharactersDataDict[index];
		AdvCharacter advCharacter = new AdvCharacter(advCharacterData, _belong)
		{
			level = savedLevel,
			experience = 0,
			skillLevel = savedSkillLevel,
			skillExp = 0
		};
		advCharacter.EquipeWeapon(savedWeaponID);
		return advCharacter;
	}

	public void TapActionPlaySE()
	{
    }

	public void VoiceSkill()
	{
	}

	public void VoiceAttack()
	{
	}

	public void VoiceReborn()
	{
	}

	public void VoiceBirth()
	{
	}

	public void VoiceRecover()
	{
	}

	public void VoiceDead()
	{
	}

	public void VoiceDamage()
	{
	}

	/// <summary>
	/// Dead when HP is exactly 0 or the dead flag is set, so setting the flag alone counts as dead
	/// at any HP.
	/// </summary>
	public bool CheckDead()
	{
		return this.currentHp == 0f || this.dead;
	}

	public bool BeginSkill(float time, float _max_energy_add = 0, float _max_hungry_add = 0, float _max_sp_add = 0, int _speed_add = 0, int _strength_add = 0, int _diffence_add = 0, int _focus_add = 0)
	{
		return true;
	}

	public void EndSkill()
	{
	}

	public bool IsSkilling()
	{
		return this._skilling;
	}

	/// <summary>
	/// True when skilling and at least one requested bit is set. Example: asking for HP or ATK
	/// while _boostFlags is ATK returns true.
	/// </summary>
	public bool IsSkillBoost(AdvCharacter.BoostFlags flags)
	{
		return this.IsSkilling() && (this._boostFlags & flags) != AdvCharacter.BoostFlags.NONE;
	}

	/// <summary>
	/// Counts _skillingTime down by delta_time and returns true once it reaches zero. _skilling is
	/// not cleared here, so later calls keep returning true until a caller clears it.
	/// </summary>
	public bool CheckSkilling(float delta_time)
	{
		if (!this._skilling)
		{
			return false;
		}
		this._skillingTime -= delta_time;
		if (this._skillingTime > 0f)
		{
			return false;
		}
		this._skillingTime = 0f;
		return true;
	}

	/// <summary>
	/// Bit 0 of varFlag holds the favourite mark. Clearing with -2, which is all bits except bit 0,
	/// leaves the other bits unchanged.
	/// </summary>
	public virtual void SetFavoritea(bool _flag)
	{
		if (_flag)
		{
			this.varFlag |= 1;
		}
		else
		{
			this.varFlag &= -2;
		}
	}

	public virtual bool IsFavoritea()
	{
		return (this.varFlag & 1) != 0;
	}

	/// <summary>
	/// Final tie-break for every sort. With a_higher false it puts lower IDs first; with a_higher
	/// true it puts higher IDs first.
	/// </summary>
	private int SortID(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)(_a.Data.ID - _b.Data.ID);
		}
		else
		{
			diff = (float)(_b.Data.ID - _a.Data.ID);
		}
		if (diff == 0f)
		{
			return 0;
		}
		return Math.Sign(diff);
	}

	/// <summary>
	/// Every Sort helper follows one pattern: subtract one key in the order set by a_higher (true
	/// puts larger values first), return its sign, and on a tie fall back to SortID in the same
	/// direction.
	/// </summary>
	private int SortElement(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff;
		if (!a_higher)
		{
			diff = (float)_a.Data.Element - (float)_b.Data.Element;
		}
		else
		{
			diff = (float)_b.Data.Element - (float)_a.Data.Element;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortLevel(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.level - (float)_b.level;
		}
		else
		{
			diff = (float)_b.level - (float)_a.level;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortSkillLevel(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.skillLevel - (float)_b.skillLevel;
		}
		else
		{
			diff = (float)_b.skillLevel - (float)_a.skillLevel;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	/// <summary>
	/// Compares WMaxHp, which includes the skill HP bonus while _skilling is set, so the order can
	/// change during a skill.
	/// </summary>
	private int SortHP(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = _a.WMaxHp - _b.WMaxHp;
		}
		else
		{
			diff = _b.WMaxHp - _a.WMaxHp;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

    private int SortAttack(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.WAtk - (float)_b.WAtk;
		}
		else
		{
			diff = (float)_b.WAtk - (float)_a.WAtk;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortDefence(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.WDef - (float)_b.WDef;
		}
		else
		{
			diff = (float)_b.WDef - (float)_a.WDef;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortRecover(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.WRecover - (float)_b.WRecover;
		}
		else
		{
			diff = (float)_b.WRecover - (float)_a.WRecover;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortRare(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.Data.Rarity - (float)_b.Data.Rarity;
		}
		else
		{
			diff = (float)_b.Data.Rarity - (float)_a.Data.Rarity;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	/// <summary>
	/// createTime is compared as a float, so two values closer than float precision at their size
	/// count as equal and fall back to ID.
	/// </summary>
	private int SortNewer(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.createTime - (float)_b.createTime;
		}
		else
		{
			diff = (float)_b.createTime - (float)_a.createTime;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	/// <summary>
	/// Returns 0 for every pair, so under PARTYCOST all characters compare equal and List.Sort,
	/// which is not stable, may leave them in any order.
	/// </summary>
	private int SortPlayCost(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		return Math.Sign(0f);
	}

	/// <summary>
	/// The operands are reversed compared with the other helpers: a_higher true gives ascending
	/// ordinal order of NameKana, yet the ID tie-break with true is descending.
	/// </summary>
	private int SortName(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)string.CompareOrdinal(_b.Data.NameKana, _a.Data.NameKana);
		}
		else
		{
			diff = (float)string.CompareOrdinal(_a.Data.NameKana, _b.Data.NameKana);
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortReccomendScore(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.WReccomendScore - (float)_b.WReccomendScore;
		}
		else
		{
			diff = (float)_b.WReccomendScore - (float)_a.WReccomendScore;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortSeries(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.Data.Series - (float)_b.Data.Series;
		}
		else
		{
			diff = (float)_b.Data.Series - (float)_a.Data.Series;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	private int SortCharacter(AdvCharacter _a, AdvCharacter _b, bool a_higher)
	{
		float diff = 0f;
		if (!a_higher)
		{
			diff = (float)_a.Data.CharacterCode - (float)_b.Data.CharacterCode;
		}
		else
		{
			diff = (float)_b.Data.CharacterCode - (float)_a.Data.CharacterCode;
		}
		if (diff == 0f)
		{
			return this.SortID(_a, _b, a_higher);
		}
		return Math.Sign(diff);
	}

	/// <summary>
	/// Any kind without its own case, including NEW-style kinds, goes to the default branch,
	/// SortNewer. The position of the default label among the cases has no effect in C#.
	/// </summary>
	public int CompareTo(AdvCharacter _ch)
	{
		switch (AdvCharacter.sortKind)
		{
		case SortUtil.SORTKIND.ELEMENT:
			return this.SortElement(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.LEVEL:
			return this.SortLevel(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.SKILLLEVEL:
			return this.SortSkillLevel(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.HP:
			return this.SortHP(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.ATK:
			return this.SortAttack(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.DEF:
			return this.SortDefence(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.RECOVER:
			return this.SortRecover(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.RARE:
			return this.SortRare(this, _ch, AdvCharacter.sortHigher);
		default:
			return this.SortNewer(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.PARTYCOST:
			return this.SortPlayCost(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.AIUEO:
			return this.SortName(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.RECCOMEND:
			return this.SortReccomendScore(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.SERIES:
			return this.SortSeries(this, _ch, AdvCharacter.sortHigher);
		case SortUtil.SORTKIND.CHARACTER:
			return this.SortCharacter(this, _ch, AdvCharacter.sortHigher);
		}
	}

	/// <summary>
	/// Restores the same values the static field initializers use: rarity, highest first.
	/// sortPartyIndex is left unchanged.
	/// </summary>
	public static void SetSortDefault()
	{
        AdvCharacter.sortKind = SortUtil.SORTKIND.RARE;
        AdvCharacter.sortHigher = true;
	}

	public string GetItemIconKey()
	{
		return "0";
	}

	public void DebugResetLevel()
	{
		this.experience = 0;
		this.level = 1;
	}

	public void DebugResetSkillLevel()
	{
		this.skillExp = 0;
		this.skillLevel = 1;
	}

	/// <summary>
	/// Picks a localized effect line by skill type. Attack-style types share one key, heal types
	/// another, and fever a third. Every other type, including the buff, delay and default cases,
	/// uses Desc7.
	/// </summary>
	public string GetSkillUpDesc()
	{
		string effectDesc;
		switch (this.skillData.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc2");
			break;
		case AdvSkillData.EFFECTIVETYPE.HEAL:
		case AdvSkillData.EFFECTIVETYPE.HEAL_FIXED:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc3");
			break;
		case AdvSkillData.EFFECTIVETYPE.FEVER:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc4");
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc7");
			break;
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc7");
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY_ALL:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc2");
			break;
		case AdvSkillData.EFFECTIVETYPE.DELAY:
		case AdvSkillData.EFFECTIVETYPE.DELAY_ALL:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc7");
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_MUL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_ALL:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc2");
			break;
		default:
			effectDesc = Localization.Get("AdvSkillLevelUp_Confirm_Desc7");
			break;
		}
		string turnChangeDesc = null;
		// A turn-change line is added only when the gauge can shrink with skill level and the next
		// level actually changes the turn count. Example: with the numbers in GetSkillTurn's
		// summary, level 1 to 2 shows 8 then 6.
		if (this.skillData.GaugeCount - this.skillData.GaugeCountMax > 0)
		{
			int skillTurn = this.GetSkillTurn(this.skillLevel);
			int nextSkillTurn = this.GetSkillTurn(this.skillLevel + 1);
			if (skillTurn != nextSkillTurn)
			{
				turnChangeDesc = string.Format(Localization.Get("AdvSkillLevelUp_Confirm_Desc5"), skillTurn, nextSkillTurn);
			}
		}
		if (turnChangeDesc == null)
		{
			return string.Format("{0}", effectDesc);
		}
		return string.Format("{0}\n{1}", effectDesc, turnChangeDesc);
	}

	/// <summary>
	/// The gauge drop per level uses integer division before it is stored in the float. Example:
	/// GaugeCount 10, GaugeCountMax 4, MaxSkillLevel 4 gives 6 / 3 = 2 per level, so level 2 gives
	/// 10 - 4 = 6. MaxSkillLevel 1 gives no drop.
	/// </summary>
	public int GetSkillTurn(int _level)
	{
		int gaugeDropTotal = this.skillData.GaugeCount - this.skillData.GaugeCountMax;
		float gaugeDropPerLevel = (this.MaxSkillLevel == 1) ? 0f : (float)(gaugeDropTotal / (this.MaxSkillLevel - 1));
		// The result is not clamped to GaugeCountMax: in the summary's example, level 4 gives 10 -
		// 2 * 4 = 2.
		return this.skillData.GaugeCount - (int)gaugeDropPerLevel * _level;
	}

	public int level = 1;

	/// <summary>
	/// Cumulative total compared against table thresholds. It is not reduced on level-up.
	/// </summary>
	public int experience;

	/// <summary>
	/// Kept within 0 to WMaxHp by AddHp, SetHp and EquipeWeapon, but the field is public and can be
	/// written directly.
	/// </summary>
	public float currentHp;

	/// <summary>
	/// 0 means no weapon. EquipeWeapon resets out-of-range IDs to 0.
	/// </summary>
	public int weaponID;

	/// <summary>
	/// The _W* fields hold the level stats plus weapon bonuses, written only through the W/L_W
	/// setters. The skill bonus is added on read.
	/// </summary>
	private float _WMaxHp;

	private int _WAtk;

	private int _WDef;

	private int _WRecover;

	public int varFlag;

	public DateTime joinDate;

	/// <summary>
	/// Set to 0 by the constructor and restored by Deserialize. SortNewer orders by it.
	/// </summary>
	public long createTime;

	public int skillLevel = 1;

	public int skillExp;

	public bool dead;

	public int work;

	/// <summary>
	/// These three counters are zeroed together by ClearWhenWaveWin and ClearWhenMyTurnEnd, and
	/// each Add method floors them at 0.
	/// </summary>
	public int turnChargeCount;

	public int comboAdjust;

	public int turnRecoverChargeCount;

	/// <summary>
	/// Turns left on the skill gauge. It is refilled to GaugeCount by ResetSkillTurnNum and is
	/// ready at 0.
	/// </summary>
	public int skillTurnNum;

	public bool skillWillGo;

	private List<Element.ELEMENT> mCacheElementList = new List<Element.ELEMENT>();

	public AdvCharacterData Data;

	public AdvBelong.BELONG belong;

	/// <summary>
	/// The S* fields are skill bonuses, added to the W stats only while _skilling is true.
	/// </summary>
	public float SMaxHp;

	public int SAtk;

	public int SDef;

	public int SRecover;

	public bool _skilling;

	public float _skillingTime;

	public AdvCharacter.BoostFlags _boostFlags;

	/// <summary>
	/// Static sort settings shared by every instance. CompareTo reads them on each comparison, so
	/// they must not change during a sort.
	/// </summary>
	public static SortUtil.SORTKIND sortKind = SortUtil.SORTKIND.RARE;

	public static int sortPartyIndex = -1;

	public static bool sortHigher = true;

	[Flags]
	public enum VarFlags
	{

		NONE = 0,
		/// <summary>
		/// Matches bit 0, which SetFavoritea and IsFavoritea use on varFlag.
		/// </summary>
		FAVORITEA = 1
	}

	[Flags]
	public enum BoostFlags
	{

		NONE = 0,
		HP = 1,
		ATK = 2,
		RECOVER = 4,
		/// <summary>
		/// MASK is 7, the union of HP (1), ATK (2) and RECOVER (4).
		/// </summary>
		MASK = 7
	}
}

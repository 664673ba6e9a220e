/*
 * Turns one fixed skill record into values the battle code can use: an effect-type code,
 * level-scaled parameters, status buffs and debuffs with turn counts, animation and sound asset
 * names, and formatted description text. Every level-dependent number goes through GetLvPer, which
 * places a skill level within the rarity's level range read from GameMain. The GetParamNN methods
 * then blend each base value with its per-slot difference by that ratio. GetStatusEntity and the
 * Is...Type classifiers each switch on EffectiveType, so a new enum member only joins a behaviour
 * once it is added to the matching case lists. Asset names start from the AdvSkillEffectData found
 * under the second image-data slot and are suffixed with element and variant numbers taken from
 * the first slot. The methods only read the inherited record fields and the GameMain singleton
 * tables, so those tables must be loaded before any lookup runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Declares no fields of its own; Params, ParamsDiff, LvMaxParams, ImageDatas and DisplayDesciption
/// are reached through this but are not declared here, so they come from DataFixedSkill. Every
/// result below is derived from those fields and the GameMain tables.
/// </summary>
public class AdvSkillData : DataFixedSkill
{
	/// <summary>
	/// Members take consecutive values from NORMAL = 0, and EffectiveType casts the base number
	/// straight into this enum. The position of each member is therefore its meaning: ATTACK_MUL is
	/// 4 and HEAL is 11. Inserting or reordering a member shifts every later value and silently
	/// remaps existing records.
	/// </summary>
	public enum EFFECTIVETYPE
	{
		NORMAL = 0,
		ATTACK,
		/// <summary>
		/// X0002, X0003, X0005, X0010, X0013 and X0014 hold their numeric slots, so the members
		/// after them keep their values. Deleting one would renumber everything that follows.
		/// </summary>
		X0002,
		X0003,
		ATTACK_MUL,
		X0005,
		ATTACK_ALL,
		ATTACK_FIXED,
		ATTACK_FIXED_MUL,
		ATTACK_FIXED_ALL,
		X0010,
		HEAL,
		HEAL_FIXED,
		X0013,
		X0014,
		FEVER,
		ATTACK_UP,
		ATTACK_UP_ELEMENT,
		ATTACK_UP_ALL,
		ATTACK_DELAY,
		ATTACK_DELAY_ALL,
		DELAY,
		DELAY_ALL,
		DEFENSE_UP,
		DEFENSE_UP_ELEMENT,
		DEFENSE_UP_ALL,
		ATTACK_DOWN,
		ATTACK_DOWN_ALL,
		DEFENSE_DOWN,
		DEFENSE_DOWN_ALL,
		DAMAGE_CUT,
		DAMAGE_0,
		ATTACK_SLEEP,
		ATTACK_PARALYSIS,
		ATTACK_POISON,
		ATTACK_CONFUSION,
		ATTACK_SILENCE,
		ATTACK_DOOM,
		SLEEP,
		PARALYSIS,
		POISON,
		CONFUSION,
		SILENCE,
		DOOM,
		AUTO_RECOVER,
		AUTO_FEVER_UP,
		DROP_CHANGE_WAVE,
		DROP_CHANGE_BOMB,
		DROP_CHANGE_RAINBOW,
		DROP_CHANGE_PAINT,
		DROP_CHANGE_LUNAP,
		DROP_CHANGE_WAVE_BOMB,
		DROP_CHANGE_WAVE_BOMB_RAINBOW,
		DROP_CHANGE_RAINBOW_PAINT,
		DROP_CHANGE_ELEMENT_ALL,
		ATTACK_ATTACK_UP,
		ATTACK_ATTACK_UP_ELEMENT,
		ATTACK_ATTACK_UP_ALL,
		ATTACK_DEFENSE_UP,
		ATTACK_DEFENSE_UP_ELEMENT,
		ATTACK_DEFENSE_UP_ALL,
		ATTACK_ATTACK_DOWN,
		ATTACK_ATTACK_DOWN_ALL,
		ATTACK_DEFENSE_DOWN,
		ATTACK_DEFENSE_DOWN_ALL,
		STATUS_ALL_UP,
		STATUS_ALL_UP_ELEMENT,
		STATUS_ALL_UP_ALL,
		ATTACK_UP_DEFENCE_DOWN,
		ATTACK_UP_DEFENCE_DOWN_ELEMENT,
		ATTACK_UP_DEFENCE_DOWN_ALL,
		ATTACK_HP,
		ATTACK_HP_ALL,
		EXTRA_OPERATE,
		ATTACK_DOWN_DEFENSE_DOWN,
		ATTACK_DOWN_DEFENSE_DOWN_ALL,
		ATTACK_DROP_CHANGE_WAVE,
		ATTACK_DROP_CHANGE_BOMB,
		ATTACK_DROP_CHANGE_RAINBOW,
		ATTACK_DROP_CHANGE_PAINT,
		ATTACK_DROP_CHANGE_LUNAP,
		ATTACK_DROP_CHANGE_WAVE_BOMB,
		ATTACK_DROP_CHANGE_WAVE_BOMB_RAINBOW,
		ATTACK_DROP_CHANGE_RAINBOW_PAINT,
		ATTACK_DROP_CHANGE_WAVE_ALL,
		ATTACK_DROP_CHANGE_BOMB_ALL,
		ATTACK_DROP_CHANGE_RAINBOW_ALL,
		ATTACK_DROP_CHANGE_PAINT_ALL,
		ATTACK_DROP_CHANGE_LUNAP_ALL,
		ATTACK_DROP_CHANGE_WAVE_BOMB_ALL,
		ATTACK_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL,
		ATTACK_DROP_CHANGE_RAINBOW_PAINT_ALL,
		ATTACK_UP_DROP_CHANGE_WAVE,
		ATTACK_UP_DROP_CHANGE_BOMB,
		ATTACK_UP_DROP_CHANGE_RAINBOW,
		ATTACK_UP_DROP_CHANGE_PAINT,
		ATTACK_UP_DROP_CHANGE_LUNAP,
		ATTACK_UP_DROP_CHANGE_WAVE_BOMB,
		ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW,
		ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT,
		ATTACK_UP_DROP_CHANGE_WAVE_ELEMENT,
		ATTACK_UP_DROP_CHANGE_BOMB_ELEMENT,
		ATTACK_UP_DROP_CHANGE_RAINBOW_ELEMENT,
		ATTACK_UP_DROP_CHANGE_PAINT_ELEMENT,
		ATTACK_UP_DROP_CHANGE_LUNAP_ELEMENT,
		ATTACK_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT,
		ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT,
		ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT,
		ATTACK_UP_DROP_CHANGE_WAVE_ALL,
		ATTACK_UP_DROP_CHANGE_BOMB_ALL,
		ATTACK_UP_DROP_CHANGE_RAINBOW_ALL,
		ATTACK_UP_DROP_CHANGE_PAINT_ALL,
		ATTACK_UP_DROP_CHANGE_LUNAP_ALL,
		ATTACK_UP_DROP_CHANGE_WAVE_BOMB_ALL,
		ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL,
		ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT_ALL,
		DEFENSE_UP_DROP_CHANGE_WAVE,
		DEFENSE_UP_DROP_CHANGE_BOMB,
		DEFENSE_UP_DROP_CHANGE_RAINBOW,
		DEFENSE_UP_DROP_CHANGE_PAINT,
		DEFENSE_UP_DROP_CHANGE_LUNAP,
		DEFENSE_UP_DROP_CHANGE_WAVE_BOMB,
		DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW,
		DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT,
		DEFENSE_UP_DROP_CHANGE_WAVE_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_BOMB_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_RAINBOW_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_PAINT_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_LUNAP_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_WAVE_ALL,
		DEFENSE_UP_DROP_CHANGE_BOMB_ALL,
		DEFENSE_UP_DROP_CHANGE_RAINBOW_ALL,
		DEFENSE_UP_DROP_CHANGE_PAINT_ALL,
		DEFENSE_UP_DROP_CHANGE_LUNAP_ALL,
		DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_ALL,
		DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL,
		DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT_ALL,
		STATUS_ALL_UP_DROP_CHANGE_WAVE,
		STATUS_ALL_UP_DROP_CHANGE_BOMB,
		STATUS_ALL_UP_DROP_CHANGE_RAINBOW,
		STATUS_ALL_UP_DROP_CHANGE_PAINT,
		STATUS_ALL_UP_DROP_CHANGE_LUNAP,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW,
		STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_BOMB_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_RAINBOW_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_PAINT_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_LUNAP_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_ALL,
		STATUS_ALL_UP_DROP_CHANGE_BOMB_ALL,
		STATUS_ALL_UP_DROP_CHANGE_RAINBOW_ALL,
		STATUS_ALL_UP_DROP_CHANGE_PAINT_ALL,
		STATUS_ALL_UP_DROP_CHANGE_LUNAP_ALL,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_ALL,
		STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL,
		STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT_ALL,
		ATTACK_ALL_ATTACK_UP,
		ATTACK_ALL_ATTACK_UP_ELEMENT,
		ATTACK_ALL_ATTACK_UP_ALL,
		ATTACK_ALL_DEFENSE_UP,
		ATTACK_ALL_DEFENSE_UP_ELEMENT,
		ATTACK_ALL_DEFENSE_UP_ALL,
		ATTACK_HEAL,
		ATTACK_MUL_HEAL,
		ATTACK_ALL_HEAL,
		ATTACK_HEAL_FIXED,
		ATTACK_MUL_HEAL_FIXED,
		ATTACK_ALL_HEAL_FIXED,
		ATTACK_UP_HEAL,
		ATTACK_UP_ELEMENT_HEAL,
		ATTACK_UP_ALL_HEAL,
		DEFENSE_UP_HEAL,
		DEFENSE_UP_ELEMENT_HEAL,
		DEFENSE_UP_ALL_HEAL,
		STATUS_ALL_UP_HEAL,
		STATUS_ALL_UP_ELEMENT_HEAL,
		STATUS_ALL_UP_ALL_HEAL,
		ATTACK_UP_HEAL_FIXED,
		ATTACK_UP_ELEMENT_HEAL_FIXED,
		ATTACK_UP_ALL_HEAL_FIXED,
		DEFENSE_UP_HEAL_FIXED,
		DEFENSE_UP_ELEMENT_HEAL_FIXED,
		DEFENSE_UP_ALL_HEAL_FIXED,
		STATUS_ALL_UP_HEAL_FIXED,
		STATUS_ALL_UP_ELEMENT_HEAL_FIXED,
		STATUS_ALL_UP_ALL_HEAL_FIXED,
		ATTACK_SKILL,
		ATTACK_SKILL_MUL,
		ATTACK_SKILL_ALL,
		HEAL_SKILL,
		HEAL_FIXED_SKILL,
		ATTACK_UP_SKILL,
		ATTACK_UP_SKILL_ELEMENT,
		ATTACK_UP_SKILL_ALL,
		DEFENSE_UP_SKILL,
		DEFENSE_UP_SKILL_ELEMENT,
		DEFENSE_UP_SKILL_ALL,
		STATUS_ALL_UP_SKILL,
		STATUS_ALL_UP_SKILL_ELEMENT,
		STATUS_ALL_UP_SKILL_ALL,
		ATTACK_DROP_CHANGE_SKILLPIECE,
		ATTACK_DROP_CHANGE_SKILLPIECE_MUL,
		ATTACK_DROP_CHANGE_SKILLPIECE_ALL,
		HEAL_DROP_CHANGE_SKILLPIECE,
		HEAL_FIXED_DROP_CHANGE_SKILLPIECE,
		ATTACK_UP_DROP_CHANGE_SKILLPIECE,
		ATTACK_UP_DROP_CHANGE_SKILLPIECE_ELEMENT,
		ATTACK_UP_DROP_CHANGE_SKILLPIECE_ALL,
		DEFENSE_UP_DROP_CHANGE_SKILLPIECE,
		DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ELEMENT,
		DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ALL,
		STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE,
		STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ELEMENT,
		STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ALL
	};

	public AdvSkillData()
	{
	}

	/// <summary>
	/// Hides the base property with new and reinterprets its number as EFFECTIVETYPE. A number with
	/// no matching member still casts without error, matches none of the case lists below, and so
	/// falls to the empty or default branches.
	/// </summary>
	public new EFFECTIVETYPE EffectiveType
	{
		get
		{
			return (EFFECTIVETYPE)base.EffectiveType;
		}
	}

	/// <summary>
	/// Builds the status effects one use of the skill applies, each as a (status, turns, value)
	/// triple. Both numbers come from the level-scaled GetParamNN slots, and which slot feeds which
	/// number depends on the type family. Single-status types read value from slot 0 and turns from
	/// slot 1. Two-status types read values from slots 0 and 1 and turns from slot 2.
	/// Attack-plus-status types read value from slot 1 and turns from slot 2.
	/// </summary>
	public List<AdvCharacterStatusManager.AdvStatusEntity> GetStatusEntity(int a_rarity, int a_skillLvl)
	{
		List<AdvCharacterStatusManager.AdvStatusEntity> statusEntities = new List<AdvCharacterStatusManager.AdvStatusEntity>();
		AdvCharacterStatusManager.AdvStatus a_status = AdvCharacterStatusManager.AdvStatus.NONE;
		int a_turn = 0;
		float a_value = 0f;
		// Any type not listed in a case below, such as ATTACK, HEAL, SLEEP or DROP_CHANGE_WAVE,
		// adds nothing, and the caller gets an empty list rather than null.
		switch (this.EffectiveType)
		{
		// Covers every attack-up variant, whether it is combined with a drop change, a heal or a
		// skill effect, and whatever its scope. The scope suffix does not change the entity built
		// here; only the IsStatusUp... classifiers tell those variants apart.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_LUNAP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_SKILL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_SKILL_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			// The cast truncates toward zero, so turn counts only step up at certain levels. With
			// Params[1] = 2, ParamsDiff[1] = 2 and a ratio of 0.333, the result is 2.667, which
			// becomes 2 turns; only the ratio 1.0 at max level gives 4.
			a_turn = (int)this.GetParam01(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Same slot layout as the attack-up group (value from slot 0, turns from slot 1),
		// producing a DEFENSE_UP entity instead.
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_LUNAP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_SKILL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_SKILL_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_UP;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam01(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// These types add two entities in a fixed order, ATTACK_UP first and then DEFENSE_UP. Both
		// take their turn count from slot 2 because slot 1 holds the defense value.
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_LUNAP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_SKILL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_SKILL_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			// Slot 2 is read for turns in both entities, so attack and defense boosts always last
			// the same number of turns.
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_UP;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Adds ATTACK_UP with the slot-0 value, then DEFENSE_DOWN with the slot-1 value, both
		// lasting the slot-2 turn count. DEFENCE is spelled this way in the enum member name.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Single-debuff layout: value from slot 0, turns from slot 1.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam01(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Same layout as ATTACK_DOWN, producing DEFENSE_DOWN.
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam01(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Two debuffs in order, ATTACK_DOWN (slot 0) then DEFENSE_DOWN (slot 1), sharing the
		// slot-2 turn count.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
			a_value = this.GetParam00(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Attack-plus-status types leave slot 0 unread here and take the status value from slot 1
		// and turns from slot 2. Copying the slot-0/slot-1 layout from the plain ATTACK_UP group
		// would read the wrong numbers.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Same shift as the attack-attack-up group, producing DEFENSE_UP from slots 1 and 2.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_UP;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Same shift, producing ATTACK_DOWN from slots 1 and 2.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Same shift, producing DEFENSE_DOWN from slots 1 and 2.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Uses the same slots as ATTACK_ATTACK_UP. Only IsAttackAllType and IsAttackSingleType
		// tell these two groups apart.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		// Same slots as ATTACK_DEFENSE_UP, producing DEFENSE_UP.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ALL:
			a_status = AdvCharacterStatusManager.AdvStatus.DEFENSE_UP;
			a_value = this.GetParam01(a_rarity, a_skillLvl);
			a_turn = (int)this.GetParam02(a_rarity, a_skillLvl);
			statusEntities.Add(new AdvCharacterStatusManager.AdvStatusEntity(a_status, a_turn, a_value));
			break;
		}
		// A new list is built on each call, and entries appear in the order they were added, so
		// two-status types always list the attack-side entity first.
		return statusEntities;
	}

	/// <summary>
	/// The effect key is the short at ImageDatas[1], widened to int. The dictionary indexer throws
	/// KeyNotFoundException when no entry exists for that key, and GameMain's singleton instance
	/// must already exist.
	/// </summary>
	public AdvSkillEffectData GetSkillEffectData()
	{
		int key = (int)this.ImageDatas[1];
		AdvSkillEffectData result = SingletonMonoBehaviour<GameMain>.Instance.mAdvSkillEffectsDataDict[key];
		return result;
	}

	/// <summary>
	/// Returns one animation name per entry in the effect data's list for this case. Each name can
	/// gain an element suffix and, for SKILL_ATTACK, a two-digit variant number taken from
	/// ImageDatas[0].
	/// </summary>
	public List<string> GetSkillAnimeName(Element.ELEMENT a_element, AdvSkillAnimeData.SkillAnimeCase a_case)
	{
		List<string> animeNames = new List<string>();
		AdvSkillEffectData skillEffectData = this.GetSkillEffectData();
		List<string> skillAnimeName = skillEffectData.GetSkillAnimeName(a_case);
		Dictionary<AdvSkillAnimeData.SkillNoteType, string> skillNote = skillEffectData.GetSkillNote(a_case);
		// The output keeps the same length and order as the source list, so callers can pair
		// positions between the two.
		for (int i = 0; i < skillAnimeName.Count; i++)
		{
			string animeName = skillAnimeName[i];
			// Adding string.Empty instead of skipping the entry keeps later names at their
			// original indexes.
			if (string.IsNullOrEmpty(animeName))
			{
				animeNames.Add(string.Empty);
			}
			else
			{
				// The element suffix is only added when the EL note is present, equals "1", and
				// the caller's element is not NONE. The suffix comes from Element.ANIME_NAME_ADD
				// indexed by the element's byte value. A missing EL key leaves the name unchanged
				// instead of throwing.
				if (skillNote.ContainsKey(AdvSkillAnimeData.SkillNoteType.EL) && skillNote[AdvSkillAnimeData.SkillNoteType.EL].CompareTo("1") == 0 && a_element != Element.ELEMENT.NONE)
				{
					animeName += Element.ANIME_NAME_ADD[(byte)a_element];
				}
				// The variant number is only appended for SKILL_ATTACK, and it comes after any
				// element suffix. A variant of 0 adds nothing. Otherwise D2 pads to two digits, so
				// 3 gives "_03" and 12 gives "_12".
				if (a_case == AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK)
				{
					if (this.ImageDatas[0] != 0)
					{
						animeName += string.Format("_{0:D2}", this.ImageDatas[0]);
					}
				}
				animeNames.Add(animeName);
			}
		}
		return animeNames;
	}

	/// <summary>
	/// Builds the effect sound name from the base name for this case, then "_EFFECT", then "_" plus
	/// ImageDatas[0]. Unlike the animation suffix, this number is not padded and is added even when
	/// it is 0, so 3 gives "_3" and 0 gives "_0".
	/// </summary>
	public string GetSkillSoundName(Element.ELEMENT a_element, AdvSkillAnimeData.SkillAnimeCase a_case)
	{
		string soundName = string.Empty;
		AdvSkillEffectData skillEffectData = this.GetSkillEffectData();
		soundName = skillEffectData.GetSkillSoundName(a_case);
		// An empty base name returns string.Empty instead of a bare suffix such as "_EFFECT_3".
		if (string.IsNullOrEmpty(soundName))
		{
			return string.Empty;
		}
		soundName += "_EFFECT";
		return soundName + string.Format("_{0}", this.ImageDatas[0]);
	}

	/// <summary>
	/// True only for ATTACK_MUL. That matches the single type for which GetSkillLastSoundName
	/// builds a distinct "_LASTEFFECT" name. Other multi-hit types listed in IsAttackMulType still
	/// return false.
	/// </summary>
	public bool HasLastSound()
	{
		bool result = false;
		AdvSkillData.EFFECTIVETYPE effectiveType = this.EffectiveType;
		if (effectiveType != AdvSkillData.EFFECTIVETYPE.ATTACK_MUL)
		{
			return result;
		}
		result = true;
		return result;
	}

	/// <summary>
	/// For every type except ATTACK_MUL, this defers to GetSkillSoundName, so the last sound is the
	/// ordinary "_EFFECT" name. For ATTACK_MUL, it builds the same pattern with "_LASTEFFECT" in
	/// its place.
	/// </summary>
	public string GetSkillLastSoundName(Element.ELEMENT a_element, AdvSkillAnimeData.SkillAnimeCase a_case)
	{
		if (this.EffectiveType != AdvSkillData.EFFECTIVETYPE.ATTACK_MUL)
		{
			return this.GetSkillSoundName(a_element, a_case);
		}
		string soundName = string.Empty;
		AdvSkillEffectData skillEffectData = this.GetSkillEffectData();
		soundName = skillEffectData.GetSkillSoundName(a_case);
		if (string.IsNullOrEmpty(soundName))
		{
			return string.Empty;
		}
		soundName += "_LASTEFFECT";
		return soundName + string.Format("_{0}", this.ImageDatas[0]);
	}

	/// <summary>
	/// Always looks up the SKILL_ATTACK sound, whatever case the caller is in, then appends
	/// "_CUTIN" and the unpadded variant number. An empty base name returns string.Empty.
	/// </summary>
	public string GetSkillCutinSoundName(Element.ELEMENT a_element)
	{
		string soundName = string.Empty;
		AdvSkillEffectData skillEffectData = this.GetSkillEffectData();
		soundName = skillEffectData.GetSkillSoundName(AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK);
		if (string.IsNullOrEmpty(soundName))
		{
			return string.Empty;
		}
		soundName += "_CUTIN";
		return soundName + string.Format("_{0}", this.ImageDatas[0]);
	}

	/// <summary>
	/// Same construction as GetSkillSoundName with "_DAMAGE" as the tag. For example, variant 2
	/// turns a base name into base + "_DAMAGE_2".
	/// </summary>
	public string GetSkillFinishSoundName(Element.ELEMENT a_element, AdvSkillAnimeData.SkillAnimeCase a_case)
	{
		string soundName = string.Empty;
		AdvSkillEffectData skillEffectData = this.GetSkillEffectData();
		soundName = skillEffectData.GetSkillSoundName(a_case);
		if (string.IsNullOrEmpty(soundName))
		{
			return string.Empty;
		}
		soundName += "_DAMAGE";
		return soundName + string.Format("_{0}", this.ImageDatas[0]);
	}

	/// <summary>
	/// Reads SkillMaxLevel from the rarity table entry at index _rarity. GetLvPer uses it as the
	/// top of the level range, so the same skill level scales differently for different rarities.
	/// </summary>
	public int GetMaxLevel(int _rarity)
	{
		return SingletonMonoBehaviour<GameMain>.Instance.mAdvRaritysData[_rarity].SkillMaxLevel;
	}

	/// <summary>
	/// Maps a level onto 0..1 across the rarity's level range: level 1 gives 0 and the max level
	/// gives 1. For example, a max level of 10 and level 4 give 3 / 9 = 0.333. Levels above the max
	/// give more than 1 and level 0 gives a negative value. With a max level of 1 the ratio is 0,
	/// so the level-1 values are used.
	/// </summary>
	public float GetLvPer(int _rarity, int _level)
	{
		int maxLevel = this.GetMaxLevel(_rarity);
		// Without this guard, a max level of 1 would divide by zero in float arithmetic. That
		// gives NaN for level 1 and infinity for higher levels, not an exception, and the NaN
		// would spread into every GetParamNN result.
		if (maxLevel == 1)
		{
			return 0f;
		}
		// Both operands are cast to float before dividing. Integer division would give 0 for every
		// level below the max, for example 3 / 9.
		float result = (float)(_level - 1) / (float)(maxLevel - 1);
		return result;
	}

	/// <summary>
	/// Blends the slot's base value with its per-level difference: Params[0] + ParamsDiff[0] ×
	/// ratio. With a base of 100, a difference of 50 and a max level of 10, level 1 gives 100,
	/// level 4 gives 100 + 50 × 0.333 = 116.67, and level 10 gives 150. The result stays a float;
	/// callers that need whole numbers truncate it.
	/// </summary>
	public float GetParam00(int _rarity, int _level)
	{
		return (float)this.Params[0] + (float)this.ParamsDiff[0] * this.GetLvPer(_rarity, _level);
	}

	/// <summary>
	/// Slot 1 is the turn count for single-status types and the second value for two-status and
	/// attack-plus-status types in GetStatusEntity. GetFormatDescription shows it, truncated, for
	/// ATTACK_MUL and ATTACK_FIXED_MUL.
	/// </summary>
	public float GetParam01(int _rarity, int _level)
	{
		return (float)this.Params[1] + (float)this.ParamsDiff[1] * this.GetLvPer(_rarity, _level);
	}

	/// <summary>
	/// Slot 2 supplies the turn count whenever a type uses slots 0 and 1 as values, or when its
	/// status value sits in slot 1.
	/// </summary>
	public float GetParam02(int _rarity, int _level)
	{
		return (float)this.Params[2] + (float)this.ParamsDiff[2] * this.GetLvPer(_rarity, _level);
	}

	/// <summary>
	/// Slots 3 through 7 use the same blend. Params is a short[] (see GetParamsArr), so a record
	/// with fewer slots makes these indexers throw IndexOutOfRangeException.
	/// </summary>
	public float GetParam03(int _rarity, int _level)
	{
		return (float)this.Params[3] + (float)this.ParamsDiff[3] * this.GetLvPer(_rarity, _level);
	}

	public float GetParam04(int _rarity, int _level)
	{
		return (float)this.Params[4] + (float)this.ParamsDiff[4] * this.GetLvPer(_rarity, _level);
	}

	public float GetParam05(int _rarity, int _level)
	{
		return (float)this.Params[5] + (float)this.ParamsDiff[5] * this.GetLvPer(_rarity, _level);
	}

	public float GetParam06(int _rarity, int _level)
	{
		return (float)this.Params[6] + (float)this.ParamsDiff[6] * this.GetLvPer(_rarity, _level);
	}

	public float GetParam07(int _rarity, int _level)
	{
		return (float)this.Params[7] + (float)this.ParamsDiff[7] * this.GetLvPer(_rarity, _level);
	}

	/// <summary>
	/// True for status-up types whose buff qualifier is _ALL, including variants where that
	/// qualifier comes before a trailing _HEAL or _HEAL_FIXED. No member of this list appears in
	/// the element or single lists, so at most one of the three classifiers is true for a type.
	/// Debuff-only types such as ATTACK_DOWN_ALL are absent from all three.
	/// </summary>
	public bool IsStatusUpAllType()
	{
		bool result = false;
		switch (this.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT_ALL:
		// ATTACK_ALL_ATTACK_UP_ALL counts here because of its trailing qualifier.
		// ATTACK_ALL_ATTACK_UP, whose only ALL sits in the attack part, is in the single list
		// instead.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL:
		// ATTACK_UP_DEFENCE_DOWN_ALL counts as a status-up type here even though GetStatusEntity
		// also adds a DEFENSE_DOWN entity for it.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ALL:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// True for status-up types carrying the _ELEMENT qualifier, including _ELEMENT_HEAL and
	/// _ELEMENT_HEAL_FIXED forms. ATTACK_ALL_ATTACK_UP_ELEMENT is here for its buff part while
	/// IsAttackAllType also returns true for it.
	/// </summary>
	public bool IsStatusUpElementType()
	{
		bool result = false;
		switch (this.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_LUNAP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_LUNAP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_LUNAP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_SKILL_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_SKILL_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_SKILL_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// True for status-up types with neither an _ALL nor an _ELEMENT buff qualifier. Buff scope and
	/// attack scope are separate axes: ATTACK_ALL_ATTACK_UP is single here, yet IsAttackAllType is
	/// also true for it.
	/// </summary>
	public bool IsStatusUpSingleType()
	{
		bool result = false;
		switch (this.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_SKILL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_SKILL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_SKILL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Classifies the attack-scope part of a type. Alongside plain ATTACK_ALL, this includes delay
	/// and debuff types such as DELAY_ALL and DEFENSE_DOWN_ALL, and combined types whose attack
	/// part is ALL.
	/// </summary>
	public bool IsAttackAllType()
	{
		bool result = false;
		switch (this.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY_ALL:
		case AdvSkillData.EFFECTIVETYPE.DELAY_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_SKILL_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_SKILLPIECE_ALL:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Six types qualify. ATTACK_MUL is one of them but is the only type HasLastSound and
	/// GetSkillLastSoundName single out.
	/// </summary>
	public bool IsAttackMulType()
	{
		bool result = false;
		switch (this.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_MUL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_SKILL_MUL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_SKILLPIECE_MUL:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Single-target attack scope, which also covers DELAY, ATTACK_DOWN and DEFENSE_DOWN. The buff
	/// scope can differ: ATTACK_ATTACK_UP_ALL is single here while IsStatusUpAllType is also true
	/// for it.
	/// </summary>
	public bool IsAttackSingleType()
	{
		bool result = false;
		switch (this.EffectiveType)
		{
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY:
		case AdvSkillData.EFFECTIVETYPE.DELAY:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_SKILL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_SKILLPIECE:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Fills DisplayDesciption as a composite format string with arguments chosen by type, using
	/// the character's rarity and skill level for any parameter value. Underscores in the result
	/// are then turned into line breaks or removed.
	/// </summary>
	public string GetFormatDescription(AdvCharacter _advchara, bool a_useLF = false)
	{
		string description = string.Empty;
		switch (this.EffectiveType)
		{
		// Only the localized element name is supplied, as {0}. A description for one of these
		// types that references {1} makes string.Format throw FormatException.
		default:
			description = string.Format(this.DisplayDesciption, Localization.Get(Element.NAME_KEYS[(byte)_advchara.Data.Element]));
			break;
		// {1} is slot 1 truncated toward zero at the character's level, so 3.8 shows as 3.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL:
		{
			int param01 = (int)this.GetParam01(_advchara.Data.Rarity, _advchara.skillLevel);
			description = string.Format(this.DisplayDesciption, Localization.Get(Element.NAME_KEYS[(byte)_advchara.Data.Element]), param01);
			break;
		}
		// {1} is slot 0 truncated, shown after the element name in {0}.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_ALL:
		{
			int param00 = (int)this.GetParam00(_advchara.Data.Rarity, _advchara.skillLevel);
			description = string.Format(this.DisplayDesciption, Localization.Get(Element.NAME_KEYS[(byte)_advchara.Data.Element]), param00);
			break;
		}
		// Supplies {1} from slot 0 and {2} from slot 1, both truncated.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_MUL:
		{
			int param00 = (int)this.GetParam00(_advchara.Data.Rarity, _advchara.skillLevel);
			int param01 = (int)this.GetParam01(_advchara.Data.Rarity, _advchara.skillLevel);
			description = string.Format(this.DisplayDesciption, Localization.Get(Element.NAME_KEYS[(byte)_advchara.Data.Element]), param00, param01);
			break;
		}
		// No element name is passed here, so {0} is the truncated slot-0 value itself.
		case AdvSkillData.EFFECTIVETYPE.HEAL_FIXED:
		{
			int param00 = (int)this.GetParam00(_advchara.Data.Rarity, _advchara.skillLevel);
			description = string.Format(this.DisplayDesciption, param00);
			break;
		}
		}
		// The replacement runs after formatting, so underscores inside the localized element name
		// are converted too. For example, "A_B" becomes "A", a line break, then "B" when a_useLF
		// is true, and "AB" otherwise.
		if (a_useLF)
		{
			description = description.Replace("_", "\n");
		}
		else
		{
			description = description.Replace("_", string.Empty);
		}
		return description;
	}

	/// <summary>
	/// Returns the raw base value at _index with no level scaling. Params[0] = 100 gives 100 at
	/// every level, unlike GetParam00.
	/// </summary>
	public int GetResData(int _index)
	{
		return this.Params[_index];
	}

	/// <summary>
	/// Exposes ImageDatas; index 0 supplies the animation and sound variant number and index 1 the
	/// effect-data key.
	/// </summary>
	public short[] GetImageDatasArr
	{
		get
		{
			return this.ImageDatas;
		}
	}

	/// <summary>
	/// The enum's numeric code, so ATTACK_MUL gives 4.
	/// </summary>
	public int GetEffectType
	{
		get
		{
			return (int)this.EffectiveType;
		}
	}

	/// <summary>
	/// Exposes the base Params values before level scaling.
	/// </summary>
	public short[] GetParamsArr
	{
		get
		{
			return this.Params;
		}
	}

	/// <summary>
	/// Level scaling in this class reads ParamsDiff, not this array.
	/// </summary>
	public short[] GetLvMaxParamsArr
	{
		get
		{
			return this.LvMaxParams;
		}
	}

	public enum RESDATA_MUL
	{
		ATTACKNUM,
		R0
	}

	/// <summary>
	/// ANIME = 0 and EFFECT = 1 match the indices the methods above use on ImageDatas. Those
	/// methods use the literal numbers, not these members, so changing the enum does not change
	/// which slot they read.
	/// </summary>
	public enum IMAGEDATAINDEX
	{
		ANIME,
		EFFECT
	}
}

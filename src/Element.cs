/*
 * Maps each element to its battle multiplier, its weak and strong counterparts, and the asset
 * names, effect kinds and colors that display it. The string and effect-kind tables are laid out
 * in ELEMENT order, one entry per value from RED (0) to NO_ELEMENT (6). In most of them RECOVER
 * reuses the red entry. GetElementEffect, GetWeakElement and GetStrongElement share one matchup:
 * RED, GREEN and BLUE form a cycle, while YELLOW and PURPLE each beat the other.
 */
using UnityEngine;

public class Element
{
	/// <summary>
	/// Byte-backed enum. The values used as table positions run from RED (0) to NO_ELEMENT (6),
	/// COUNT equals 7, and NONE sits apart at 255.
	/// </summary>
	public enum ELEMENT : byte
	{
		RED,
		GREEN,
		BLUE,
		YELLOW,
		PURPLE,
		RECOVER,
		NO_ELEMENT,
		COUNT,
		NONE = 255
	}

	/// <summary>
	/// Skill-side enum whose first six names share the numbers 0 to 5 with ELEMENT. After them,
	/// NON_ATTRIBUTE (6) and SELF (7) take the places of NO_ELEMENT and COUNT, and there is no
	/// NONE.
	/// </summary>
	public enum SKILL_ELEMENT
	{
		RED,
		GREEN,
		BLUE,
		YELLOW,
		PURPLE,
		RECOVER,
		NON_ATTRIBUTE,
		SELF
	}

	/// <summary>
	/// Matches the five colored elements, RED through PURPLE, and the length of TILETABLE.
	/// </summary>
	public const int USE_ELEMENT_NUM = 5;

	/// <summary>
	/// Tile kind for each colored element in ELEMENT order. GREEN maps to COLOR2 and BLUE to
	/// COLOR1, so tile numbering differs from element numbering.
	/// </summary>
	public static readonly Def.TILE_KIND[] TILETABLE = new Def.TILE_KIND[]
	{
		Def.TILE_KIND.COLOR0,
		Def.TILE_KIND.COLOR2,
		Def.TILE_KIND.COLOR1,
		Def.TILE_KIND.COLOR3,
		Def.TILE_KIND.COLOR4
	};

	private const float ELEMENT_WIN_VALUE = 1.5f;

	private const float ELEMENT_LOSE_VALUE = 0.5f;

	/// <summary>
	/// This and the following string and effect-kind tables hold seven entries at matching
	/// positions. Adding an element means adding an entry at the same position in every one of
	/// them.
	/// </summary>
	public static readonly string[] ANIME_NAME_ADD = new string[]
	{
		"_RED",
		"_GREEN",
		"_BLUE",
		"_YELLOW",
		"_PURPLE",
		"_RED",
		"_NOATR"
	};

	public static readonly string[] NAME_KEYS = new string[]
	{
		"Adv_Element_Red",
		"Adv_Element_Green",
		"Adv_Element_Blue",
		"Adv_Element_Yellow",
		"Adv_Element_Purple",
		"Adv_Element_Red",
		"Adv_Element_NoAtr"
	};

	public static readonly string[] ICON_KEYS = new string[]
	{
		"adv_stagecolor_red",
		"adv_stagecolor_green",
		"adv_stagecolor_blue",
		"adv_stagecolor_yellow",
		"adv_stagecolor_purple",
		"adv_stagecolor_red",
		"adv_stagecolor_noatr"
	};

	public static readonly string[] ENEMYICON_KEYS = new string[]
	{
		"adv_stagecolor_red",
		"adv_stagecolor_green",
		"adv_stagecolor_blue",
		"adv_stagecolor_yellow",
		"adv_stagecolor_purple",
		"adv_stagecolor_red",
		"adv_stagecolor_noatr"
	};

	public static readonly string[] ENEMYICON2_KEYS = new string[]
	{
		"adv_stagecolor_gray_red",
		"adv_stagecolor_gray_green",
		"adv_stagecolor_gray_blue",
		"adv_stagecolor_gray_yellow",
		"adv_stagecolor_gray_purple",
		"adv_stagecolor_gray_red",
		"adv_stagecolor_gray_noatr"
	};

	public static readonly string[] ELMENT_SHEET_KEYS = new string[]
	{
		"adv_label_band_red",
		"adv_label_band_green",
		"adv_label_band_blue",
		"adv_label_band_yellow",
		"adv_label_band_purple",
		"adv_label_band_red",
		"adv_label_band_noatr"
	};

	/// <summary>
	/// Each variant set (00, 01, 02 here and 00 to 04 for the figure bases) keeps the same
	/// seven-entry order.
	/// </summary>
	public static readonly string[] CHARAICON_BACK_KEYS00 = new string[]
	{
		"icon_back_red00",
		"icon_back_green00",
		"icon_back_blue00",
		"icon_back_yellow00",
		"icon_back_purple00",
		"icon_back_red00",
		"icon_back_noatr00"
	};

	public static readonly string[] CHARAICON_BACK_KEYS01 = new string[]
	{
		"icon_back_red01",
		"icon_back_green01",
		"icon_back_blue01",
		"icon_back_yellow01",
		"icon_back_purple01",
		"icon_back_red01",
		"icon_back_noatr01"
	};

	public static readonly string[] CHARAICON_BACK_KEYS02 = new string[]
	{
		"icon_back_red02",
		"icon_back_green02",
		"icon_back_blue02",
		"icon_back_yellow02",
		"icon_back_purple02",
		"icon_back_red02",
		"icon_back_noatr02"
	};

	public static readonly string[] CHARAFIGURE_BASE_KEYS00 = new string[]
	{
		"figure_base_red00",
		"figure_base_green00",
		"figure_base_blue00",
		"figure_base_yellow00",
		"figure_base_purple00",
		"figure_base_red00",
		"figure_base_noatr00"
	};

	public static readonly string[] CHARAFIGURE_BASE_KEYS01 = new string[]
	{
		"figure_base_red01",
		"figure_base_green01",
		"figure_base_blue01",
		"figure_base_yellow01",
		"figure_base_purple01",
		"figure_base_red01",
		"figure_base_noatr01"
	};

	public static readonly string[] CHARAFIGURE_BASE_KEYS02 = new string[]
	{
		"figure_base_red02",
		"figure_base_green02",
		"figure_base_blue02",
		"figure_base_yellow02",
		"figure_base_purple02",
		"figure_base_red02",
		"figure_base_noatr02"
	};

	public static readonly string[] CHARAFIGURE_BASE_KEYS03 = new string[]
	{
		"figure_base_red03",
		"figure_base_green03",
		"figure_base_blue03",
		"figure_base_yellow03",
		"figure_base_purple03",
		"figure_base_red03",
		"figure_base_noatr03"
	};

	public static readonly string[] CHARAFIGURE_BASE_KEYS04 = new string[]
	{
		"figure_base_red04",
		"figure_base_green04",
		"figure_base_blue04",
		"figure_base_yellow04",
		"figure_base_purple04",
		"figure_base_red04",
		"figure_base_noatr04"
	};

	/// <summary>
	/// Composite format strings: passing a number through string.Format pads it to two digits, so 7
	/// gives adv_dmgnum_red_07.
	/// </summary>
	public static readonly string[] DMGNUM_KEYS = new string[]
	{
		"adv_dmgnum_red_{0:D2}",
		"adv_dmgnum_green_{0:D2}",
		"adv_dmgnum_blue_{0:D2}",
		"adv_dmgnum_yellow_{0:D2}",
		"adv_dmgnum_purple_{0:D2}",
		"adv_dmgnum_red_{0:D2}",
		"adv_dmgnum_noatr_{0:D2}"
	};

	public static readonly string[] POWNUM_KEYS = new string[]
	{
		"adv_pownum_red_{0:D2}",
		"adv_pownum_green_{0:D2}",
		"adv_pownum_blue_{0:D2}",
		"adv_pownum_yellow_{0:D2}",
		"adv_pownum_purple_{0:D2}",
		"adv_pownum_red_{0:D2}",
		"adv_pownum_noatr_{0:D2}"
	};

	/// <summary>
	/// Integer values rather than names. RECOVER and NO_ELEMENT both reuse the red value 1, and
	/// red, green and blue hold 1, 3 and 2, which do not follow the element order.
	/// </summary>
	public static readonly int[] ELEMENT_ANIMUI_GAUGEICON_KEYS = new int[]
	{
		1,
		3,
		2,
		4,
		5,
		1,
		1
	};

	public static readonly string[] advIconFrameMenuSprNameTable = new string[]
	{
		"icon_frame_menu_red",
		"icon_frame_menu_green",
		"icon_frame_menu_blue",
		"icon_frame_menu_yellow",
		"icon_frame_menu_purple",
		"icon_frame_menu_red",
		"icon_frame_menu_noatr"
	};

	public static readonly string[] advIconFrameSprNameTable = new string[]
	{
		"icon_frame_red",
		"icon_frame_green",
		"icon_frame_blue",
		"icon_frame_yellow",
		"icon_frame_purple",
		"icon_frame_red",
		"icon_frame_noatr"
	};

	public static readonly string[] IconBallKeyTable = new string[]
	{
		"adv_stagecolor_red",
		"adv_stagecolor_green",
		"adv_stagecolor_blue",
		"adv_stagecolor_yellow",
		"adv_stagecolor_purple",
		"adv_stagecolor_red",
		"adv_stagecolor_noatr"
	};

	public static readonly string[] FowardAulaAnimeKeyTable = new string[]
	{
		"ADV_AULA_FORWARD_RED",
		"ADV_AULA_FORWARD_GREEN",
		"ADV_AULA_FORWARD_BLUE",
		"ADV_AULA_FORWARD_YELLOW",
		"ADV_AULA_FORWARD_PURPLE",
		"ADV_AULA_FORWARD_RED",
		"ADV_AULA_FORWARD_NOATR"
	};

	public static readonly string[] CutinAnimeKeyTable = new string[]
	{
		"ADV_SKILL_CUTIN_RED",
		"ADV_SKILL_CUTIN_GREEN",
		"ADV_SKILL_CUTIN_BLUE",
		"ADV_SKILL_CUTIN_YELLOW",
		"ADV_SKILL_CUTIN_PURPLE",
		"ADV_SKILL_CUTIN_RED",
		"ADV_SKILL_CUTIN_NOATR"
	};

	public static readonly string[] BackAulaAnimeKeyTable = new string[]
	{
		"ADV_AULA_BACK_RED",
		"ADV_AULA_BACK_GREEN",
		"ADV_AULA_BACK_BLUE",
		"ADV_AULA_BACK_YELLOW",
		"ADV_AULA_BACK_PURPLE",
		"ADV_AULA_BACK_RED",
		"ADV_AULA_BACK_NOATR"
	};

	public static readonly string[] advIconSkillBarNameTable = new string[]
	{
		"gauge_skill_red",
		"gauge_skill_green",
		"gauge_skill_blue",
		"gauge_skill_yellow",
		"gauge_skill_purple",
		"gauge_skill_red",
		"gauge_skill_noatr"
	};

	public static readonly string[] advEnemyHpFrameSprNameTable = new string[]
	{
		"adv_enemyhp_frame_red",
		"adv_enemyhp_frame_green",
		"adv_enemyhp_frame_blue",
		"adv_enemyhp_frame_yellow",
		"adv_enemyhp_frame_purple",
		"adv_enemyhp_frame_red",
		"adv_enemyhp_frame_noatr"
	};

	public static readonly string[] advEnemyHpGaugeSprNameTable = new string[]
	{
		"adv_enemyhp_gauge_red",
		"adv_enemyhp_gauge_green",
		"adv_enemyhp_gauge_blue",
		"adv_enemyhp_gauge_yellow",
		"adv_enemyhp_gauge_purple",
		"adv_enemyhp_gauge_red",
		"adv_enemyhp_gauge_noatr"
	};

	/// <summary>
	/// Resource paths. Unlike the sprite tables, RECOVER and NO_ELEMENT both use the W variant
	/// here, as the attack, soul, combo soul and charge kinds below do.
	/// </summary>
	public static readonly string[] psSoulShineTable = new string[]
	{
		"Particles/adv/SoulShineRPaticle",
		"Particles/adv/SoulShineGPaticle",
		"Particles/adv/SoulShineBPaticle",
		"Particles/adv/SoulShineYPaticle",
		"Particles/adv/SoulShinePPaticle",
		"Particles/adv/SoulShineWPaticle",
		"Particles/adv/SoulShineWPaticle"
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_Attack = new PSEffect.KIND[]
	{
		PSEffect.KIND.ATTACK_R,
		PSEffect.KIND.ATTACK_G,
		PSEffect.KIND.ATTACK_B,
		PSEffect.KIND.ATTACK_Y,
		PSEffect.KIND.ATTACK_P,
		PSEffect.KIND.ATTACK_W,
		PSEffect.KIND.ATTACK_W
	};

	/// <summary>
	/// The hit table and the gacha-get tables instead fall back to the red kind for both RECOVER
	/// and NO_ELEMENT.
	/// </summary>
	public static readonly PSEffect.KIND[] PSEffectKINDTable_Hit = new PSEffect.KIND[]
	{
		PSEffect.KIND.HIT_R,
		PSEffect.KIND.HIT_G,
		PSEffect.KIND.HIT_B,
		PSEffect.KIND.HIT_Y,
		PSEffect.KIND.HIT_P,
		PSEffect.KIND.HIT_R,
		PSEffect.KIND.HIT_R
	};

	public static readonly PSSoul.KIND[] PSSoulKINDTable = new PSSoul.KIND[]
	{
		PSSoul.KIND.SOUL_R,
		PSSoul.KIND.SOUL_G,
		PSSoul.KIND.SOUL_B,
		PSSoul.KIND.SOUL_Y,
		PSSoul.KIND.SOUL_P,
		PSSoul.KIND.SOUL_W,
		PSSoul.KIND.SOUL_W
	};

	public static readonly PSSoul.KIND[] PSComboSoulKINDTable = new PSSoul.KIND[]
	{
		PSSoul.KIND.COMBO_SOUL_R,
		PSSoul.KIND.COMBO_SOUL_G,
		PSSoul.KIND.COMBO_SOUL_B,
		PSSoul.KIND.COMBO_SOUL_Y,
		PSSoul.KIND.COMBO_SOUL_P,
		PSSoul.KIND.COMBO_SOUL_W,
		PSSoul.KIND.COMBO_SOUL_W
	};

	public static readonly PSOneShot.KIND[] PSOneShotKINDTable_Charge = new PSOneShot.KIND[]
	{
		PSOneShot.KIND.SOULCHARGE_R,
		PSOneShot.KIND.SOULCHARGE_G,
		PSOneShot.KIND.SOULCHARGE_B,
		PSOneShot.KIND.SOULCHARGE_Y,
		PSOneShot.KIND.SOULCHARGE_P,
		PSOneShot.KIND.SOULCHARGE_W,
		PSOneShot.KIND.SOULCHARGE_W
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_GachaGet00 = new PSEffect.KIND[]
	{
		PSEffect.KIND.GACHA_GET_RED00,
		PSEffect.KIND.GACHA_GET_GREEN00,
		PSEffect.KIND.GACHA_GET_BLUE00,
		PSEffect.KIND.GACHA_GET_YELLOW00,
		PSEffect.KIND.GACHA_GET_PURPLE00,
		PSEffect.KIND.GACHA_GET_RED00,
		PSEffect.KIND.GACHA_GET_RED00
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_GachaGet01 = new PSEffect.KIND[]
	{
		PSEffect.KIND.GACHA_GET_RED01,
		PSEffect.KIND.GACHA_GET_GREEN01,
		PSEffect.KIND.GACHA_GET_BLUE01,
		PSEffect.KIND.GACHA_GET_YELLOW01,
		PSEffect.KIND.GACHA_GET_PURPLE01,
		PSEffect.KIND.GACHA_GET_RED01,
		PSEffect.KIND.GACHA_GET_RED01
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_GachaGet02 = new PSEffect.KIND[]
	{
		PSEffect.KIND.GACHA_GET_RED02,
		PSEffect.KIND.GACHA_GET_GREEN02,
		PSEffect.KIND.GACHA_GET_BLUE02,
		PSEffect.KIND.GACHA_GET_YELLOW02,
		PSEffect.KIND.GACHA_GET_PURPLE02,
		PSEffect.KIND.GACHA_GET_RED02,
		PSEffect.KIND.GACHA_GET_RED02
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_GachaGetShine00 = new PSEffect.KIND[]
	{
		PSEffect.KIND.GACHA_GET_SHINE_RED00,
		PSEffect.KIND.GACHA_GET_SHINE_GREEN00,
		PSEffect.KIND.GACHA_GET_SHINE_BLUE00,
		PSEffect.KIND.GACHA_GET_SHINE_YELLOW00,
		PSEffect.KIND.GACHA_GET_SHINE_PURPLE00,
		PSEffect.KIND.GACHA_GET_SHINE_RED00,
		PSEffect.KIND.GACHA_GET_SHINE_RED00
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_GachaGetShine01 = new PSEffect.KIND[]
	{
		PSEffect.KIND.GACHA_GET_SHINE_RED01,
		PSEffect.KIND.GACHA_GET_SHINE_GREEN01,
		PSEffect.KIND.GACHA_GET_SHINE_BLUE01,
		PSEffect.KIND.GACHA_GET_SHINE_YELLOW01,
		PSEffect.KIND.GACHA_GET_SHINE_PURPLE01,
		PSEffect.KIND.GACHA_GET_SHINE_RED01,
		PSEffect.KIND.GACHA_GET_SHINE_RED01
	};

	public static readonly PSEffect.KIND[] PSEffectKINDTable_GachaGetShine02 = new PSEffect.KIND[]
	{
		PSEffect.KIND.GACHA_GET_SHINE_RED02,
		PSEffect.KIND.GACHA_GET_SHINE_GREEN02,
		PSEffect.KIND.GACHA_GET_SHINE_BLUE02,
		PSEffect.KIND.GACHA_GET_SHINE_YELLOW02,
		PSEffect.KIND.GACHA_GET_SHINE_PURPLE02,
		PSEffect.KIND.GACHA_GET_SHINE_RED02,
		PSEffect.KIND.GACHA_GET_SHINE_RED02
	};

	/// <summary>
	/// RGB colors in ELEMENT order from RED to RECOVER: six entries, the last one white. The
	/// three-argument Color constructor leaves alpha at 1.
	/// </summary>
	public static readonly Color[] PlayerAttackEffectTable = new Color[]
	{
		new Color(1f, 0f, 0f),
		new Color(0f, 1f, 0.23529412f),
		new Color(0f, 0.24705882f, 1f),
		new Color(1f, 0.8117647f, 0.08627451f),
		new Color(0.85490197f, 0.015686275f, 1f),
		new Color(1f, 1f, 1f)
	};

	/// <summary>
	/// Returns the damage multiplier of an attacking element against a defending one: 1.5 when the
	/// attacker wins, 0.5 when it loses, otherwise 1. For example, RED on GREEN gives 1.5, RED on
	/// BLUE gives 0.5 and RED on YELLOW gives 1. NONE on either side gives 1, as does RECOVER,
	/// NO_ELEMENT or COUNT as the attacker.
	/// </summary>
	public static float GetElementEffect(Element.ELEMENT _atkele, Element.ELEMENT _defele)
	{
		if (_atkele != Element.ELEMENT.NONE)
		{
			if (_defele == Element.ELEMENT.NONE)
			{
				return 1f;
			}
			switch (_atkele)
			{
			// The three-way cycle: RED beats GREEN, GREEN beats BLUE and BLUE beats RED, and each
			// loses to the element that beats it.
			case Element.ELEMENT.RED:
				if (_defele == Element.ELEMENT.GREEN)
				{
					return 1.5f;
				}
				if (_defele == Element.ELEMENT.BLUE)
				{
					return 0.5f;
				}
				return 1f;
			case Element.ELEMENT.BLUE:
				if (_defele == Element.ELEMENT.RED)
				{
					return 1.5f;
				}
				if (_defele == Element.ELEMENT.GREEN)
				{
					return 0.5f;
				}
				return 1f;
			case Element.ELEMENT.GREEN:
				if (_defele == Element.ELEMENT.BLUE)
				{
					return 1.5f;
				}
				if (_defele == Element.ELEMENT.RED)
				{
					return 0.5f;
				}
				return 1f;
			// YELLOW and PURPLE each get 1.5 against the other, so neither of them has a 0.5 case.
			case Element.ELEMENT.YELLOW:
				if (_defele == Element.ELEMENT.PURPLE)
				{
					return 1.5f;
				}
				return 1f;
			case Element.ELEMENT.PURPLE:
				if (_defele == Element.ELEMENT.YELLOW)
				{
					return 1.5f;
				}
				return 1f;
			default:
				return 1f;
			}
		}
		else
		{
			// A NONE attacker yields 1 whatever the defender is; both branches return the same
			// value.
			if (_defele != Element.ELEMENT.NONE)
			{
				return 1f;
			}
			return 1f;
		}
	}

	/// <summary>
	/// Returns the element that _ele gets 1.5 against in GetElementEffect, so RED gives GREEN. Any
	/// value outside the five colors gives NONE.
	/// </summary>
	public static Element.ELEMENT GetWeakElement(Element.ELEMENT _ele)
	{
		switch (_ele)
		{
		case Element.ELEMENT.RED:
			return Element.ELEMENT.GREEN;
		case Element.ELEMENT.BLUE:
			return Element.ELEMENT.RED;
		case Element.ELEMENT.GREEN:
			return Element.ELEMENT.BLUE;
		case Element.ELEMENT.YELLOW:
			return Element.ELEMENT.PURPLE;
		case Element.ELEMENT.PURPLE:
			return Element.ELEMENT.YELLOW;
		default:
			return Element.ELEMENT.NONE;
		}
	}

	/// <summary>
	/// Returns the element that gets 1.5 against _ele, so RED gives BLUE because
	/// GetElementEffect(BLUE, RED) is 1.5. Because their matchup is mutual, YELLOW and PURPLE
	/// return each other both here and in GetWeakElement; other values give NONE.
	/// </summary>
	public static Element.ELEMENT GetStrongElement(Element.ELEMENT _ele)
	{
		switch (_ele)
		{
		case Element.ELEMENT.RED:
			return Element.ELEMENT.BLUE;
		case Element.ELEMENT.BLUE:
			return Element.ELEMENT.GREEN;
		case Element.ELEMENT.GREEN:
			return Element.ELEMENT.RED;
		case Element.ELEMENT.YELLOW:
			return Element.ELEMENT.PURPLE;
		case Element.ELEMENT.PURPLE:
			return Element.ELEMENT.YELLOW;
		default:
			return Element.ELEMENT.NONE;
		}
	}
}

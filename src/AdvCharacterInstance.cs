/*
 * Holds the per-character battle state for a party member: links to the character and puzzle
 * managers, number displays, animation and movement flags, shake and damage-tint settings, and a
 * keyframe list of attack scales. The constructor allocates a two-entry extra-time array.
 * InitSkillUpdate runs the base class's setup first. It then reduces the character's fine-grained
 * skill EffectiveType to a coarser SKILL_STATE stored in skillstate, so that many effect variants
 * share one handling branch. The method needs character and character.skillData to be set before
 * it is called.
 */
using System.Collections.Generic;

using UnityEngine;

public partial class AdvCharacterInstance : AdvCharacterBaseInstance
{
	private const float AttackRippleScale = 2.625f;
	
	/// <summary>
	/// Being public and const, this value is copied into any calling code when that code is
	/// compiled, so changing it only reaches callers that are rebuilt.
	/// </summary>
	public const float BaseShakeMag = 2.5F;
	
	/// <summary>
	/// Written in this file only by InitSkillUpdate, where every EffectiveType gets some value
	/// because the switch has a default branch.
	/// </summary>
	private AdvCharacterInstance.SKILL_STATE skillstate;
	
	/// <summary>
	/// Sized to two entries by the constructor, so valid indexes are 0 and 1 and each slot starts
	/// at its type's default until something assigns it.
	/// </summary>
	private AdvFloatNum[] mExtraTimeNum;
	
	private float mExtraOperateValue;
	
	public int mGaugeDepth;
	
	public int mPosIndex;
	
	public AdvCharacterManager mAdvCharacterManager;
	
	public AdvPuzzleManager mAdvPuzzleManager;
	
	public JALTAROImage mCharaAtlas;
	
	public GameObject mBaseGO;
	
	public AdvChargePerNum chargePerNum;
	
	public AdvRecoverNum recoverNum;
	
	public AdvSkillTurnNum skillTurnNum;
	
	public LoopAnime skillAuraPS;
	
	public UISsSprite mHealAnime;
	
	public Color[] saveColors;
	
	protected float mTime;
	
	public bool hide;
	
	private bool moving;
	
	public AdvCharacter character;
	
	public int TurnChargeNum;
	
	private MeshFilter mMeshFilter;
	
	private MeshRenderer mMeshRenderer;
	
	private UIEventListener mUIEventListener;
	
	private Vector3 mBaseBoxColliderCenter;
	
	/// <summary>
	/// Starts at 1, a neutral speed multiplier, until other code stores a different speed here.
	/// </summary>
	private float saveSpeed = 1f;
	
	/// <summary>
	/// Starts at the origin, and baseScale below starts at unit scale, so an instance that is never
	/// positioned sits at zero with no scaling.
	/// </summary>
	public Vector3 basePos = Vector3.zero;
	
	public Vector3 baseScale = Vector3.one;
	
	/// <summary>
	/// Created empty rather than null, so code can add cut-in resources or loop over them without a
	/// null check.
	/// </summary>
	private List<ResourceInstance> mCutinResources = new List<ResourceInstance>();
	
	private int state;
	
	private float oldChargePer;
	
	private float oldRecover;
	
	private float oldenergy;
	
	private int oldanimweaponid;
	
	public BoxCollider mBoxCollider;
	
	protected SimpleSprite mFrameSprite;
	
	protected bool attaking;
	
	protected bool skilling;
	
	protected bool jumping;
	
	protected bool recovering;
	
	protected bool recoverafterwait;
	
	protected AdvEnemyInstance mSkillTarget;
	
	protected List<AdvDamage> mSkillDamageListSub;
	
	protected float mDisplayChargeEffectTime;
	
	/// <summary>
	/// Also created empty rather than null, so code can add charge entries to it straight away.
	/// </summary>
	protected List<int> mSkillChargeTemp = new List<int>();
	
	protected bool mIsSkillChargeEffect;
	
	private AdvCharacterInstance.AttackPlan mAttackPlan;
	
	private AdvSkillCutinEffect mSkillCutinEffect;
	
	private AdvSkillCharaImage mSkillCharaImage;
	
	private OneShotAnime mSkillBGAnime;
	
	private SimpleTextureAtlas mAttackEffect;
	
	private float mAdjustY;
	
	private AdvCharacterInstance.UDSTATE mUDState;
	
	private bool mIsScaleMove;
	
	/// <summary>
	/// Three keyframes, each a Time and a Scale: 0.13 to 1.5, then 0.07 to 0.6, then 0.03 to 1. The
	/// Time values add up to 0.23, and the last entry brings the scale back to 1. Changing the
	/// final Scale would leave the sprite at a different size once the sequence ends.
	/// </summary>
	private List<AdvCharacterInstance.ScaleData> mAttackScaleList = new List<AdvCharacterInstance.ScaleData>
	{
		new AdvCharacterInstance.ScaleData
		{
			Time = 0.13f,
			Scale = 1.5f
		},
		new AdvCharacterInstance.ScaleData
		{
			Time = 0.07f,
			Scale = 0.6f
		},
		new AdvCharacterInstance.ScaleData
		{
			Time = 0.03f,
			Scale = 1f
		}
	};
	
	private Shader mAddShader;
	
	protected int shakeCnt;
	
	protected bool shakeFlag;
	
	protected Vector3 shakeBasePos;
	
	/// <summary>
	/// White, so the tint leaves the sprite's color unchanged until damage code changes it.
	/// damageRetColor below is also white, and damageVColor starts black.
	/// </summary>
	private Color damageColor = new Color(1f, 1f, 1f);
	
	private Color damageVColor = new Color(0f, 0f, 0f);
	
	private Color damageRetColor = new Color(1f, 1f, 1f);
	
	private float damageColorTime;
	
	/// <summary>
	/// Static, so one counter is shared by every AdvCharacterInstance rather than kept per
	/// character. It starts at zero when the class is first used.
	/// </summary>
	private static int _fireSeqNo = 0;
	
	/// <summary>
	/// The {0:00} format pads an integer to at least two digits. For example, 5 gives
	/// adv_dmgnum_yellow_05, 12 gives adv_dmgnum_yellow_12, and 123 still prints all three digits
	/// as adv_dmgnum_yellow_123.
	/// </summary>
	private static readonly string mTurnNumEffectStringFormat = "adv_dmgnum_yellow_{0:00}";
	
	/// <summary>
	/// Four rows, each an x and a y sign of plus or minus 1, giving the four diagonal directions in
	/// order: up-left, down-right, down-left, up-right. Read an entry as [row, 0] for x and [row,
	/// 1] for y, with rows 0 to 3. Readonly only stops the array from being replaced, so any code
	/// can still overwrite its elements.
	/// </summary>
	public static readonly float[,] shakeXYTbl = new float[,]
	{
		{
			-1f,
			1f
		},
		{
			1f,
			-1f
		},
		{
			-1f,
			-1f
		},
		{
			1f,
			1f
		}
	};
	
	/// <summary>
	/// Only the extra-time array is allocated here. Every other reference field stays null until it
	/// is assigned elsewhere.
	/// </summary>
	public AdvCharacterInstance()
	{
		this.mExtraTimeNum = new AdvFloatNum[2];
	}
	
	/// <summary>
	/// Chooses the handling category for the current skill. Several unrelated EffectiveType values
	/// can end up in the same SKILL_STATE. For example, ATTACK_UP_DROP_CHANGE_PAINT_ELEMENT and
	/// DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ALL both produce STATUS_UP_DROP_CHANGE.
	/// </summary>
	protected override void InitSkillUpdate()
	{
		// The base setup runs before skillstate is assigned, so any base logic that reads
		// skillstate still sees the value from the previous skill.
		base.InitSkillUpdate();
		// Reads through character.skillData, so a null character or null skill data throws here
		// and skillstate is not updated.
		switch (this.character.skillData.EffectiveType)
		{
		// ATTACK, X0002 and X0003 share the default branch, so any EffectiveType not listed below
		// is also treated as a single-target attack.
		case AdvSkillData.EFFECTIVETYPE.ATTACK:
		case AdvSkillData.EFFECTIVETYPE.X0002:
		case AdvSkillData.EFFECTIVETYPE.X0003:
		default:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_SINGLE;
			break;
		// Plain multi-target and all-target attacks each get their own state, separate from the
		// single-target default.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_MULTI;
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_ALL;
			break;
		// Percentage and fixed heals share one state, so any difference in the amount healed has
		// to be handled outside this mapping.
		case AdvSkillData.EFFECTIVETYPE.HEAL:
		case AdvSkillData.EFFECTIVETYPE.HEAL_FIXED:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.HEAL;
			break;
		case AdvSkillData.EFFECTIVETYPE.FEVER:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.FEVER;
			break;
		// Attack, defense and all-stat buffs, each with single, element and whole-party forms, all
		// fall into one STATUS_UP state.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP;
			break;
		// Attacking delays and plain delays, both single and all-target, all share the
		// ATTACK_DELAY state.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY_ALL:
		case AdvSkillData.EFFECTIVETYPE.DELAY:
		case AdvSkillData.EFFECTIVETYPE.DELAY_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DELAY;
			break;
		// The fixed-damage variants follow the plain ones: ATTACK_FIXED gives single,
		// ATTACK_FIXED_MUL gives multi, and ATTACK_FIXED_ALL gives all.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_SINGLE;
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_MUL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_MULTI;
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_ALL;
			break;
		// HP-based attacks have only two forms here: ATTACK_HP gives single and ATTACK_HP_ALL
		// gives all. There is no multi-target case.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HP:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_SINGLE;
			break;
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HP_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_ALL;
			break;
		// A combined buff and debuff gets its own state instead of being folded into STATUS_UP or
		// STATUS_DOWN.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN;
			break;
		// Pure debuffs with no damage, whether single or all-target and whether attack, defense or
		// both, all map to STATUS_DOWN.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN;
			break;
		// ATTACK_ATTACK_DOWN maps to ATTACK_STATUS_DOWN, whereas ATTACK_DEFENSE_DOWN below maps to
		// STATUS_DOWN_ATTACK. These two similar-looking names lead to different states.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_DOWN;
			break;
		// Defense-lowering attacks use STATUS_DOWN_ATTACK, the state with the reversed word order
		// from the attack-lowering case above.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_ATTACK;
			break;
		// EXTRA_OPERATE is the only value that leads to this state.
		case AdvSkillData.EFFECTIVETYPE.EXTRA_OPERATE:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.EXTRA_OPERATE;
			break;
		// Drop conversions with no damage and no buff, covering every listed drop type and
		// combination, share DROP_CHANGE.
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.DROP_CHANGE_RAINBOW_PAINT:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.DROP_CHANGE;
			break;
		// Every attack-plus-drop-conversion variant goes here, whatever its target scope. This
		// includes the three skill-piece forms: single, MUL and ALL.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_LUNAP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB_RAINBOW:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW_PAINT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_LUNAP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_WAVE_BOMB_RAINBOW_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_RAINBOW_PAINT_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_SKILLPIECE_MUL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DROP_CHANGE_SKILLPIECE_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DROP_CHANGE;
			break;
		// Buff-plus-drop-conversion variants for attack, defense and all stats, in single, element
		// and all forms, including the skill-piece forms at the end, all share
		// STATUS_UP_DROP_CHANGE.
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
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DROP_CHANGE_SKILLPIECE_ALL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_DROP_CHANGE_SKILLPIECE_ALL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_DROP_CHANGE_SKILLPIECE_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE;
			break;
		// Attacks that also raise attack, whether single-target or ATTACK_ALL, map to
		// STATUS_UP_ATTACK. The defense-raising attacks below map to ATTACK_STATUS_UP instead.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_ATTACK_UP_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_ATTACK;
			break;
		// Attacks that raise defense use ATTACK_STATUS_UP, a different state from the
		// attack-raising group just above.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_UP_ALL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ELEMENT:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_DEFENSE_UP_ALL:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP;
			break;
		// Attack-plus-heal variants share one state across single, MUL and ALL targets and across
		// percentage and fixed healing.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_HEAL_FIXED:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_HEAL;
			break;
		// Buff-plus-heal variants, covering every stat, scope and heal kind listed here, share
		// STATUS_UP_HEAL.
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL_FIXED:
		case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL_FIXED:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_HEAL;
			break;
		// Only the two skill-piece drop-change heals, the plain one and the fixed one, reach
		// HEAL_DROP_CHANGE.
		case AdvSkillData.EFFECTIVETYPE.HEAL_DROP_CHANGE_SKILLPIECE:
		case AdvSkillData.EFFECTIVETYPE.HEAL_FIXED_DROP_CHANGE_SKILLPIECE:
			this.skillstate = AdvCharacterInstance.SKILL_STATE.HEAL_DROP_CHANGE;
			break;
		}
	}
}

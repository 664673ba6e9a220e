/*
 * Static helpers that build AdvDamage results for attacks, recovery, delay and status effects.
 * Each Get method creates an AdvDamage of the matching DAMAGEKIND, attaches skill or enemy-attack
 * data through its Set methods, picks a base amount and percentage, then fills basevalue, value
 * and scalekind. Attack paths apply Element.GetElementEffect, mark a multiplier above 1 as BIG and
 * below 1 as SMALL, and clamp value to the range 1 to DAMAGE_MAX. Recover, delay and status paths
 * share the Calc methods, which set NORMAL scale and floor at 1. CurrentPlayerHP is static state
 * read only by a debug branch of the enemy attack formula.
 */
using UnityEngine;

/// <summary>
/// ダメージ速報
/// </summary>
public class AdvDamageUtil
{
    /// <summary>ダメージ最大</summary>
    public const float DAMAGE_MAX = 99999.0f;

    /// <summary>更に与えるダメージに補正</summary>
    public const float DAMAGE_COMBO_ADJUST_MUL = 1.0f;

	/// <summary>防御力の差分のデフォルト</summary>
	public const float DEFAULT_DIFFENCE = 0.0f;

	/// <summary>補正カラー</summary>
	public enum COLORKIND
	{
		/// <summary>当たったとき</summary>
		ME,
		/// <summary>敵が当たったとき</summary>
		ENEMY,
		/// <summary>その他のケース</summary>
		OTHER,

		/// <summary>回復</summary>
		RECOVER,
	}

    /// <summary>ダメージの種類</summary>
    public enum DAMAGEKIND
    {
        /// <summary>通常攻撃</summary>
        ATTACK,
        /// <summary>回復</summary>
        RECOVER,
        /// <summary>時間待ち</summary>
        DELAY,
        /// <summary>ステータス異常</summary>
        STATUS,
        /// <summary>スキルバインド</summary>
        SKILL_BIND,
    }

    /// <summary>大きさの種類</summary>
    public enum SCALEKIND
    {
        /// <summary>通常</summary>
        NORMAL,
        /// <summary>小さい</summary>
        SMALL,
        /// <summary>大きい</summary>
        BIG,
    }

	public DAMAGEKIND damagekind;
	public SCALEKIND scalekind;
	/// <summary>
	/// colorkind starts as OTHER.
	/// </summary>
	public COLORKIND colorkind = COLORKIND.OTHER;

	/// <summary>現在のプレイヤーHP</summary>
	public static float CurrentPlayerHP = 0;

    /// <summary>
    /// ざっくりベースのダメージ計算
    /// </summary>
    /// <returns>ベースダメージ値</returns>
    public static int GetBaseDamageValue(float _srcatk,float _srcper)
    {
        // A zero percentage returns 0 at once; otherwise attack times percent over 100 is
        // truncated toward zero, e.g. 1500 at 120 gives 1800, and the 1.0 adjust leaves it
        // unchanged.
        if (_srcper == 0.0f) return 0;
        float _attack = _srcatk * _srcper / 100.0f;
        float _adjust = 1.0f;
        int _damage = (int)(_attack * _adjust);
        return _damage;
    }

	/// <summary>固定ダメージ値のやつ</summary>
	public static AdvDamage GetFixedDamage(
		float _srcatk, Element.ELEMENT _srcelement
		, Element.ELEMENT _tgelement
		)
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.ATTACK)
			;
		// Fixed damage ignores defence; the base is the attack floored at 1, e.g. attack 500 with
		// an element multiplier of 1.5 gives value 750 and BIG scale.
		_ret.basevalue = Mathf.Max(1.0f, _srcatk);
		_ret.value = _ret.basevalue
			;

		float _elementadjust = Element.GetElementEffect(_srcelement, _tgelement)
			;
		if (_elementadjust > 1.0f)
		{
			_ret.scalekind = SCALEKIND.BIG
				;
		}
		else
		if(_elementadjust < 1.0f)
		{
			_ret.scalekind = SCALEKIND.SMALL
				;
		}

		_ret.value *= _elementadjust
			;
		
		// A value at or below 1 is forced to 1 and SMALL, overriding a BIG mark from the element
		// step; value stays a float here, not truncated.
		if (_ret.value <= 1.0f)
		{
			_ret.value = 1.0f
				;
			_ret.scalekind = SCALEKIND.SMALL
				;
		}
		else
		if(_ret.value > DAMAGE_MAX)
		{
			_ret.value = DAMAGE_MAX
				;
		}

		_ret.element = _srcelement
			;
		return _ret
			;
	}

	/// <summary>防御力の差分なしのダメージ値のやつ</summary>
	public static AdvDamage GetStrikeDamage(
		float _srcatk, Element.ELEMENT _srcelement
		, float _srcper
		, Element.ELEMENT _tgelement, float _tgdef
		, bool a_isEnemyAttack = false
		)
	{
		// Forwards to the full overload with a defence difference of 0.0.
		return GetStrikeDamage(_srcatk, _srcelement
			, _srcper
			, 0.0f
			, _tgelement, _tgdef
			, a_isEnemyAttack
			);
	}
	/// <summary>ダメージ値計算</summary>
	public static AdvDamage GetStrikeDamage(
		float _srcatk, Element.ELEMENT _srcelement
		, float _srcper
		, float _tgdiffence
		, Element.ELEMENT _tgelement, float _tgdef
		, bool a_isEnemyAttack
		)
	{

		AdvDamage _ret = new AdvDamage(DAMAGEKIND.ATTACK)
			;

		// The percentage scales the attack, so 100 means the raw attack.
		float _attack = _srcatk * _srcper / 100.0f
			;
		float _defence = _tgdef
			;
		float _defenceadjust = 1.0f
			;

		// 敵の攻撃の時
		if (a_isEnemyAttack)
        {
            // The enemy multiplier starts at 1.2 and grows by about 0.3 per 10000 attack: attack
            // 10000 gives 1.5 and becomes 15000.
            float _atkAdjust = 1.2f + 0.29999995f * _attack / 10000.0f
                ;
            // In the enemy formula that follows, attack 15000 against defence 5000 gives (11000 -
            // 15000) / 20000 * 0.25 = -0.05, so the adjust is 1.05.
            _attack *= _atkAdjust
                ;

            // 敵の攻撃の計算
            _defenceadjust = 1.0f - (_defence * 2.2f - _attack) / (_defence + _attack) * 0.25f
                ;
			// デバッグメニューON
			if(GameMain.USE_DEBUG_DIALOG && SingletonMonoBehaviour<GameMain>.Instance.mDebugAdvEnemyAttackBecomePlayerHP == true) {
				// With the debug option on, damage becomes CurrentPlayerHP minus 0.5 with no
				// defence factor, before the element multiplier and clamp.
				_attack = CurrentPlayerHP - 0.5f;
				_defenceadjust = 1.0f;
			}
        }
        else
        // 味方の攻撃の時
        {
			// Ally formula: attack 1000 against defence 500 gives (1250 - 1000) / 1500 * 0.5 ≈
			// 0.083, an adjust of about 0.917 and damage of about 917. High defence can push the
			// adjust below zero, e.g. attack 100 against defence 1000 gives about -0.09.
			_defenceadjust = 1.0f - (_defence * 2.5f - _attack) / (_defence + _attack) * 0.5f
				;
		}

		// The floor of 1 applies before the element multiplier, so a negative adjust still yields
		// a base of 1.
		_ret.basevalue = Mathf.Max(1.0f, _attack * _defenceadjust)
			;
		_ret.value = _ret.basevalue
			;

		float _elementadjust = Element.GetElementEffect(_srcelement, _tgelement)
			;
		if (_elementadjust > 1.0f)
		{
			_ret.scalekind = SCALEKIND.BIG
				;
		}
		else
		if(_elementadjust < 1.0f)
		{
			_ret.scalekind = SCALEKIND.SMALL
				;
		}

		_ret.value *= _elementadjust
			;
		
		// Same clamp as the fixed path: values at or below 1 become 1 and SMALL, and values above
		// DAMAGE_MAX are capped.
		if (_ret.value <= 1.0f)
		{
			_ret.value = 1.0f
				;
			_ret.scalekind = SCALEKIND.SMALL
				;
		}
		else
		if(_ret.value > DAMAGE_MAX)
		{
			_ret.value = DAMAGE_MAX
				;
		}

		_ret.element = _srcelement
			;
		return _ret
			;
	}

    /// <summary>エネミーデータからデータ計算</summary>
	public static AdvDamage GetRecover(AdvEnemyAttackData a_attack)
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.RECOVER)
			;
        // Enemy recovery is always attached with the SKILL_ATTACK animation case.
        _ret.SetEnemyAttack(a_attack, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK)
            ;

        float _atk = 1.0f;
        float _per = 100.0f;

        // Only the heal types read their amount from PARAM00 at 100 percent; any other type keeps
        // 1 at 100 percent, so CalcRecover yields 1.
        switch (a_attack.EffectiveType) { 
            case AdvEnemyAttackData.EFFECTIVETYPE.MY_HEAL:
            case AdvEnemyAttackData.EFFECTIVETYPE.ONE_HEAL:
            case AdvEnemyAttackData.EFFECTIVETYPE.ALL_HEAL:
                _atk = a_attack.GetParam(DataFixedUtil.IDX_PARAM.PARAM00)
                    ;
                _per = 100.0f
                    ;
                break;
        }

		CalcRecover(_atk, _per, ref _ret);
		return _ret
			;
	}

	/// <summary>エネミーデータからデータ計算・こっちは元になる数値指定できるやつ</summary>
	public static AdvDamage GetRecover(AdvEnemyAttackData a_attack, float a_basevalue)
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.RECOVER)
			;
		_ret.SetEnemyAttack(a_attack, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK)
			;

		float _atk = 1.0f;
		float _per = 100.0f;

		switch (a_attack.EffectiveType)
		{
		// Drain heals a share of the given base value, with PARAM01 as the percentage: base 2000
		// with 25 gives 500. Other types yield 1.
		case AdvEnemyAttackData.EFFECTIVETYPE.DRAIN:
			_atk = a_basevalue
				;
			_per = a_attack.GetParam(DataFixedUtil.IDX_PARAM.PARAM01)
				;
			break;
		}

		CalcRecover(_atk, _per, ref _ret);
		return _ret
			;
	}

    /// <summary>回復のずりずりのやつ</summary>
    public static AdvDamage GetRecover(
		float _srcatk, float _srcper, AdvSkillData a_skill
		, bool a_isLast = false
		)
    {
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.RECOVER)
			;
        // a_isLast is passed on to SetSkill; the amount itself does not depend on it.
        _ret.SetSkill(a_skill, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK, a_isLast)
            ;

		CalcRecover(_srcatk, _srcper, ref _ret)
			;

        return _ret;
    }
	
    /// <summary>ディレイダメージのずりずりのやつ</summary>
	public static AdvDamage GetDelay(
		AdvEnemyAttackData a_attack         // 敵の攻撃データ
		, AdvSkillAnimeData.SkillAnimeCase a_case)      // エフェクトを出すケース味方が攻撃しているのか、敵が攻撃しているのか
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.DELAY)
			;
        _ret.SetEnemyAttack(a_attack, a_case)
            ;

        float _atk = 1.0f;
        float _per = 100.0f;

        // Attack-with-delay types take the delay amount from PARAM01, pure delay types from
        // PARAM00; other types fall back to 1.
        switch (a_attack.EffectiveType) { 
            case AdvEnemyAttackData.EFFECTIVETYPE.ATTACK_DELAY:
            case AdvEnemyAttackData.EFFECTIVETYPE.ATTACK_DELAY_ALL:
                _atk = a_attack.GetParam(DataFixedUtil.IDX_PARAM.PARAM01)
                    ;
                _per = 100.0f
                    ;
                break;
            
            case AdvEnemyAttackData.EFFECTIVETYPE.DELAY:
            case AdvEnemyAttackData.EFFECTIVETYPE.DELAY_ALL:
                _atk = a_attack.GetParam(DataFixedUtil.IDX_PARAM.PARAM00)
                    ;
                _per = 100.0f
                    ;
                break;


        }

		CalcDelay(
			_atk
			, _per
            , ref _ret
			)
			;
        return _ret;
	}

    /// <summary>ディレイダメージのずりずりのやつ</summary>
	public static AdvDamage GetDelay(
		float _srcatk, float _srcper
		, AdvSkillData a_skill
		, AdvSkillAnimeData.SkillAnimeCase a_case
		)
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.DELAY)
			;
		_ret.SetSkill(a_skill, a_case, false)
			;

		CalcDelay(_srcatk, _srcper, ref _ret)
			;

		return _ret
			;
	}

	/// <summary>ステータス異常のずりずりのやつ</summary>
	public static AdvDamage GetStatus(
		float _srcskilllvl, float _srcper
		, AdvSkillData a_skill
		, AdvSkillAnimeData.SkillAnimeCase a_case
		, AdvCharacterStatusManager.AdvStatusEntity a_status		// 状態異常エントリ
		)
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.STATUS)
			;
		_ret.SetSkillStatus(a_skill, a_case, a_status)
			;

		CalcStatus(_srcskilllvl, _srcper, ref _ret)
			;

		return _ret
			;
	}

	/// <summary>ステータス異常のずりずりのやつ</summary>
	public static AdvDamage GetStatus(
		AdvEnemyAttackData a_attack			// 敵の攻撃データ
		, AdvSkillAnimeData.SkillAnimeCase a_case
		, AdvCharacterStatusManager.AdvStatusEntity a_status
		)
	{
		AdvDamage _ret = new AdvDamage(DAMAGEKIND.STATUS)
			;
		// Enemy status effects always pass 1 at 100 percent, so CalcStatus gives a value of 1.
		float _atk = 1.0f
			;
		float _per = 100.0f
			;

		_ret.SetEnemySkillStatus(a_attack, a_case, a_status)
			;

		CalcStatus(_atk, _per, ref _ret)
			;

		return _ret
			;
	}

	/// <summary>計算するのだ</summary>
	public static void CalcRecover(
		float _srcatk, float _srcper
		, ref AdvDamage a_damage
		)
	{
		// Recovery keeps the fraction: attack 250 at 50 percent gives 125.0, and anything under 1
		// becomes 1.
		float _attack = _srcatk * _srcper / 100.0f
			;

		a_damage.basevalue = Mathf.Max(1.0f, _attack)
			;
		a_damage.value = a_damage.basevalue
			;
		a_damage.scalekind = SCALEKIND.NORMAL
			;
	}

	/// <summary>計算するのだ</summary>
	public static void CalcDelay(
		float _srcatk, float _srcper
		, ref AdvDamage a_damage
		)
	{
		float _attack = _srcatk * _srcper / 100.0f
			;

		// Delay is floored at 1 and then truncated to a whole number, e.g. 2.7 becomes 2.
		a_damage.basevalue = (int)Mathf.Max(1.0f, _attack)
			;
		a_damage.value = (int)a_damage.basevalue
			;
		a_damage.scalekind = SCALEKIND.NORMAL
			;
	}

	/// <summary>計算するのだ</summary>
	public static void CalcStatus(
		float _srcskilllvl, float _srcper
		, ref AdvDamage a_damage
		)
	{
		// The result depends only on the skill level, floored at 1 and truncated: level 3.5 gives
		// 3.
		float _attack = _srcskilllvl
			;

		a_damage.basevalue = (int)Mathf.Max(1.0f, _attack)
			;
		a_damage.value = (int)a_damage.basevalue
			;
		a_damage.scalekind = SCALEKIND.NORMAL
			;
	}
}

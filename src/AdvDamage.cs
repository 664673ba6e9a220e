/// <summary>
/// Carries one damage or recovery event: the amounts, element, scale and damage kind read by the
/// number displays, the target, and the skill or enemy attack data that produced it. The setters
/// fill in the skill or enemy side, and SetMetalData rescales value against the enemy's MetalRate.
/// </summary>
public class AdvDamage {
	//-------------------------------------------
	// public
	//-------------------------------------------
	public float value;
	public float basevalue;
	public Element.ELEMENT element = Element.ELEMENT.NONE;
	public bool critical;
	public AdvDamageUtil.SCALEKIND scalekind;
	public AdvDamageUtil.DAMAGEKIND damagekind;
	public AdvCharacterBaseInstance TargetInstance;
	public bool UseMetalEffect;
	public AdvSkillAnimeData.SkillAnimeCase mSkillAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;
	public AdvSkillAnimeData.SkillAnimeCase mEnemySkillAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;
	public bool isSkill = false;
	public AdvSkillData mSkillData;
	public bool isLastAttack = false;
	public AdvEnemyAttackData mEnemyAttackData;
	public AdvCharacterStatusManager.AdvStatusEntity mStatusEntity;

	public AdvDamage(AdvDamageUtil.DAMAGEKIND a_kind = AdvDamageUtil.DAMAGEKIND.ATTACK){
		this.damagekind = a_kind;
	}

	/// <summary>
	/// ダメージを受ける相手をセット
	/// </summary>
	/// <param name="a_target"></param>
	public void SetTarget(AdvCharacterBaseInstance a_target){ 
		this.TargetInstance = a_target;
	}

	/// <summary>
	/// スキルをセットする
	/// </summary>
	/// <param name="a_skill"></param>
	public void SetSkill(AdvSkillData a_skill, AdvSkillAnimeData.SkillAnimeCase a_case, bool a_isLast = false){
		this.isSkill = true;
		this.mSkillData = a_skill;
		this.isLastAttack = a_isLast;
		this.mSkillAnimeCase = a_case;
	}
	
	public void SetSkillStatus(AdvSkillData a_skill, AdvSkillAnimeData.SkillAnimeCase a_case, AdvCharacterStatusManager.AdvStatusEntity a_status){
		this.isSkill = true;
		this.mSkillData = a_skill;
		this.mSkillAnimeCase = a_case;
		this.mStatusEntity = a_status;
	}

	/// <summary>
	/// 敵の通常攻撃をセット
	/// </summary>
	/// <param name="a_attack"></param>
	public void SetEnemyAttack(AdvEnemyAttackData a_attack, AdvSkillAnimeData.SkillAnimeCase a_case){
		this.mEnemyAttackData = a_attack;
		this.mEnemySkillAnimeCase = a_case;
		// Only a SKILL attack kind marks the enemy attack as a skill; other kinds leave isSkill as
		// it was.
		if( a_attack.AttackKind == DataFixedEnemyAttack_Attack.ATTACK_KIND.SKILL ){
			isSkill = true;
		}
	}

	public void SetEnemySkillStatus(AdvEnemyAttackData a_attack, AdvSkillAnimeData.SkillAnimeCase a_case, AdvCharacterStatusManager.AdvStatusEntity a_status){
		this.mEnemyAttackData = a_attack;
		this.mEnemySkillAnimeCase = a_case;
		this.mStatusEntity = a_status;
		if( a_attack.AttackKind == DataFixedEnemyAttack_Attack.ATTACK_KIND.SKILL ){
			isSkill = true;
		}
	}
	
	/// <summary>
	/// メタルデータをセット
	/// </summary>
	/// <param name="a_enemyData"></param>
	public void SetMetalData(AdvEnemyData a_enemyData){

		// Divides only when MetalRate is positive, and forces the result to 1 whenever skill data
		// is set. Example: 150 with a rate of 100 gives 1.5, which the next check turns into 1
		// with SMALL scale.
		if(a_enemyData.MetalRate > 0){//割る値が０より大きい時に実行
			value = value / a_enemyData.MetalRate;
			if(mSkillData != null){//全体攻撃はダメージが大きいので｛固定で１にさせる
				value = 1.0f;
			}

			// Any result under 2 becomes 1 and is shown at SMALL scale; results above 99999 are
			// capped there.
			if(value < 2.0f){
				value = 1.0f;
				scalekind = AdvDamageUtil.SCALEKIND.SMALL;
			}
			else if(value > 99999.0f){
				value = 99999.0f;
			}

			// Anything under 10 after the clamps, including a forced 1, switches to the metal
			// effect.
			if(value < 10){//メタル用テクスチャに変更
				UseMetalEffect = true;
			}
		}
	}
}

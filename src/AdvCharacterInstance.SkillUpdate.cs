/*
 * Runs one character's active skill as a per-frame state machine. Each call advances skillstate. A
 * setup state gathers targets, builds AdvDamage entries and starts visual effects, then uses goto
 * to enter a countdown state that applies the queued entries once mSkillTime runs out. Targets are
 * shared through mSkillEnemyTargets or mSkillPlayerTargets and queued entries through
 * mSkillDamageList, and both are emptied once applied. Compound skills chain several setup and
 * countdown pairs, and paths end in FINISH, which returns true once and then parks in FINISH_1.
 * The caller must set skillstate to a start state and keep calling SkillUpdate each frame until it
 * returns true.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @file  AdvCharacterInstance.SkillUpdate.cs
 * @brief アドベンチャーモード用キャラクター動作クラス
 **/

/**
 * @class AdvCharacterInstance
 * @brief アドベンチャーモード用キャラクター動作クラス
 */
public partial class AdvCharacterInstance : AdvCharacterBaseInstance
{
	#region "スキル動作"
	/**
	* スキル処理
	* @retval true 終了
	* @retval false スキル処理中
	*/
	private bool SkillUpdate()
	{
		// This stays false on every frame except the one that reaches FINISH, so the caller sees
		// true exactly once per skill run; FINISH_1 afterwards returns false again.
		bool buRet = false;
		// Each setup case ends with goto case into its countdown state, so the first countdown
		// tick runs in the same frame as the setup and already subtracts one Time.deltaTime from
		// the fresh timer. A countdown that has not expired falls to break and resumes on the next
		// call.
		switch( skillstate ){
		//単体
		case SKILL_STATE.ATTACK_SINGLE:
			// This is set before the damage is built because SetSkill below receives this value;
			// the effect call passes SKILL_ATTACK explicitly.
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			{
				// The base of 100 times Param00/100 makes the strike power equal to Param00 in the
				// plain branch: with Param00 of 120 the power is 100*120/100 = 120.
				int fBasePower = 100;
				AdvDamage aDamage = null;
	
				//固定値ダメージ
				if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED ){
					// Fixed damage takes Param00 for the character's rarity and current skill
					// level as the amount and passes only the two elements to GetFixedDamage, so
					// the caster's attack and the target's defence do not enter this path.
					float fFixedDamage = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
					aDamage = AdvDamageUtil.GetFixedDamage(fFixedDamage, GetElement(), mSkillTarget.GetElement());
				//HP依存ダメージ
				}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_HP ){
					//現在のHPを参照
					float fCostHp = mAdvCharacterManager.GetTotalMaxHP() * character.skillData.GetParam01(character.Data.Rarity, character.skillLevel) * 0.01f;
					// fCostHp is Param01 percent of the party's total max HP: with 20000 max HP
					// and Param01 of 10 it is 2000. That unclamped amount is taken from the party
					// before the clamp below, so the clamp only shapes the multiplier.
					mAdvCharacterManager.AddHp(-fCostHp);
					// The cost used for power is clamped to 1000..5000, so costs of 500 and 8000
					// count as 1000 and 5000; the HP already deducted keeps its unclamped value.
					if( fCostHp < 1000.0f ){
						fCostHp = 1000.0f;
					}else if( fCostHp > 5000.0f ){
						fCostHp = 5000.0f;
					}
					
					// The multiplier is Param00 percent read at MaxSkillLevel rather than at the
					// current skill level, plus 0.0001 for each point of cost above 1000. With
					// Param00 of 150 and fCostHp of 2000 this is 1.5 + 1000*0.0001 = 1.6, giving
					// power 100*1.6 = 160. At the 5000 cap the bonus is 0.4.
					float fMulHp = (character.skillData.GetParam00(character.Data.Rarity, character.Data.MaxSkillLevel) * 0.01f) + ((fCostHp - 1000.0f) * 0.0001f);
		
					// Strike damage combines the caster's attack and element with the target's
					// element and defence; only the power argument differs between the HP branch
					// and the plain branch.
					aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * fMulHp, mSkillTarget.GetElement(), mSkillTarget.GetDef());
				}else{
					// Any effective type other than the two above takes this plain strike, so
					// unexpected types still produce a normal hit.
					aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, mSkillTarget.GetElement(), mSkillTarget.GetDef());
				}
				// Target, skill data and the target's enemy data are stored on the damage object;
				// the countdown state later reads TargetInstance from it to apply the hit.
				aDamage.SetTarget( mSkillTarget );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, false );
				//倍率用情報保存
				aDamage.SetMetalData( mSkillTarget.enemy.Data );

				// The effect starts on the target with zero delay, while the damage itself waits
				// for the 1.2 s countdown.
				SetSkillEffect(mSkillTarget.gameObject, aDamage, 0, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK, false );

				// mSkillDamageList is appended to here rather than recreated, so it must already
				// exist when the single attack starts.
				mSkillDamageList.Add( aDamage );
				
				//スキル発動したのでグレーダンから４ドロップ消去
				EraseChargePerNum();
			}
			// This is the wait between casting and the hit being applied in ATTACK_SINGLE_1.
			mSkillTime = 1.2f;
			skillstate = SKILL_STATE.ATTACK_SINGLE_1;
			goto case SKILL_STATE.ATTACK_SINGLE_1;



		// The timer counts down on each call. When it reaches zero every queued damage hits at
		// once with a zero offset vector, and the state moves on in the same frame.
		case SKILL_STATE.ATTACK_SINGLE_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0; i<mSkillDamageList.Count; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				// The list is cleared once every queued damage has been applied.
				mSkillDamageList.Clear();
				// Jumping straight into FINISH makes this frame return true instead of waiting for
				// another call.
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//複数回攻撃
		case SKILL_STATE.ATTACK_MULTI:
			{
				// Enemies that can currently be targeted form the pool. Targets are drawn from it
				// with replacement, so one enemy can be hit several times.
				List<AdvEnemyInstance> aAdvEnemyList = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				List<int> aAdvEnemyIndexList = new List<int>();
				// Param01, truncated to int, sets the number of hits: 3.0 gives three draws and
				// any value below 1 gives none.
				int iEnemyAttackNum = (int)character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
				for( int i=0, j=iEnemyAttackNum; i<j; i++ ){
					// Random.Range with int arguments excludes the upper bound, so each index
					// falls in 0..Count-1; with four enemies the draws could be [2, 0, 2].
					aAdvEnemyIndexList.Add( Random.Range( 0, aAdvEnemyList.Count ) );
				}
				float fWait = 0.2f;
				mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
				// One damage is built per draw in draw order, so the queue order matches the order
				// of the staggered effects.
				for( int i=0, j=aAdvEnemyIndexList.Count; i<j; i++ ){
					int iEnemyIndex = aAdvEnemyIndexList[i];
					AdvEnemyInstance aTarget = aAdvEnemyList[iEnemyIndex];
					mSkillEnemyTargets.Add( aTarget );
				
					int fBasePower = 100;
					AdvDamage aDamage = null;
		
					//固定値ダメージ
					if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_MUL ){
						float fFixedDamage = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
						aDamage = AdvDamageUtil.GetFixedDamage(fFixedDamage, GetElement(), aTarget.GetElement());
					}else{
						aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, aTarget.GetElement(), aTarget.GetDef());
					}
					aDamage.SetTarget( aTarget );
					//スキル情報保存
					aDamage.SetSkill( character.skillData, mCurrentAnimeCase, (i == (j-1)) );
					//倍率用情報保存
					aDamage.SetMetalData( aTarget.enemy.Data );

					mSkillDamageList.Add( aDamage );

					// Effects are staggered by fWait per hit: the third hit (i = 2) starts at 0.4
					// s.
					SetSkillEffect(aTarget.gameObject, aDamage, i * fWait, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK, (i == (j-1)) );
					
				}
				
				//スキル発動したのでグレーダンから４ドロップ消去
				EraseChargePerNum();
				
				// The initial wait equals the total stagger: three hits give 0.6 s before the
				// first damage lands.
				mSkillTime = fWait * aAdvEnemyIndexList.Count;
				skillstate = SKILL_STATE.ATTACK_MULTI_1;
			}
			goto case SKILL_STATE.ATTACK_MULTI_1;

		// Unlike the other countdowns, this state applies one queued hit per expiry. It takes the
		// hit from the front of the list and then re-arms 0.2 s, so with three hits damage lands
		// at about 0.6, 0.8 and 1.0 s after setup. The target list is cleared only once the damage
		// list is empty.
		case SKILL_STATE.ATTACK_MULTI_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				{
					AdvDamage aDamage = mSkillDamageList[0];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
					mSkillDamageList.RemoveAt(0);
					if( mSkillDamageList.Count <= 0 ){
						mSkillEnemyTargets.Clear();
						mSkillDamageList.Clear();
						skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
						goto case SKILL_STATE.FINISH;
					}else{
						mSkillTime = 0.2f;
					}
				}
			}
			break;

		//全体攻撃
		case SKILL_STATE.ATTACK_ALL:
			// The all-target list comes fresh from the enemy manager, and the damage list is
			// replaced with a new one, which drops any earlier entries.
			mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
			mSkillDamageList = new List<AdvDamage>();
			float fHpPower = 0.0f;
			if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_HP_ALL ){
				//現在のHPを参照
				fHpPower = mAdvCharacterManager.GetTotalHP() * character.skillData.GetParam01(character.Data.Rarity, character.skillLevel) * 0.01f;
				// fHpPower is Param01 percent of the party's current total HP, not max HP as in
				// the single HP variant: 8000 HP and Param01 of 25 give 2000. That amount is
				// removed from the party and later added to the caster's attack against every
				// target.
				mAdvCharacterManager.AddHp(-fHpPower);
			}

			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				AdvDamage aDamage = null;
				//固定値ダメージ
				if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_FIXED_ALL ){
					float fFixedDamage = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
					aDamage = AdvDamageUtil.GetFixedDamage(fFixedDamage, GetElement(), target.GetElement());
				//HP依存ダメージ
				}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_HP_ALL ){
					// The HP-based all-target strike adds fHpPower to attack rather than to power:
					// with attack 1500 and fHpPower 2000, each strike uses 3500 attack at power
					// Param00.
					aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk() + fHpPower, GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				}else{
					aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				}
				aDamage.SetTarget( target );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
				//倍率用情報保存
				aDamage.SetMetalData( target.enemy.Data );

				mSkillDamageList.Add( aDamage );
			
				// Every effect is anchored to the shared enemy centre object with no delay and the
				// end flag false, one call per target.
				SetSkillEffect(mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO, aDamage, 0, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK, false );
			}
			
			// A single 1.2 s wait covers all targets, which are then hit together in ATTACK_ALL_1.
			mSkillTime = 1.2f;
			
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_ALL_1;
			goto case SKILL_STATE.ATTACK_ALL_1;

		case SKILL_STATE.ATTACK_ALL_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// All queued hits land in the same frame once the timer expires, after which both
				// shared lists are emptied.
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillEnemyTargets.Clear();
				mSkillDamageList.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;


		//回復
		case SKILL_STATE.HEAL:
			// The return value of HealProcess is ignored here, so the plain heal always waits the
			// full 1.2 s.
			HealProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 );
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			
			mSkillTime = 1.2f;
			skillstate = SKILL_STATE.HEAL_1;
			goto case SKILL_STATE.HEAL_1;


		case SKILL_STATE.HEAL_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// If a heal animation object exists, it is destroyed and the reference is cleared
				// so that a later skill does not find a stale one.
				if( mHealAnime != null ){
					GameMain.SafeDestroy( mHealAnime.gameObject );
					mHealAnime = null;
				}
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		
		//FEVER
		case SKILL_STATE.FEVER:
			{
				int iRet = 0;
				// Param00 is truncated to int before it is added as skill power, so 12.7 adds 12.
				iRet = (int)character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);

				mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.AddSkillPower (iRet);

				//音
				GameMain.Instance.PlaySe ("SE_DEMO_IMAGE01", -1);
				
				// The number of bursts depends on the screen orientation: portrait places five at
				// x -200..200 in steps of 100, landscape places three at -100..100, and any other
				// orientation value places none.
				ScreenOrientation orientation = Util.ScreenOrientation;
				if( orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown ){
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(-200.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(-100.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(100.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(200.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
				}else if( orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight ){
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(-100.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
					PSOneShot.Make( mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.SkillBackGO, PSOneShot.KIND.FEVER, new Vector3(100.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Vector3.one );
				}
				
				//スキル発動したのでグレーダンから４ドロップ消去
				EraseChargePerNum();
				
				// FEVER queues no damage; after 1.2 s FEVER_1 only removes a leftover heal
				// animation and finishes.
				mSkillTime = 1.2f;
				skillstate = SKILL_STATE.FEVER_1;
			}
			goto case SKILL_STATE.FEVER_1;
		
		case SKILL_STATE.FEVER_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				if( mHealAnime != null ){
					GameMain.SafeDestroy( mHealAnime.gameObject );
					mHealAnime = null;
				}
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//ステータスアップ
		case SKILL_STATE.STATUS_UP:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// Targets follow the effective type. The _ALL types take the whole targetable party,
			// the _ELEMENT types keep members whose element equals the caster's (the caster
			// included when targetable), and the plain types target the caster alone. Any other
			// type ends the skill.
			if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL || character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL || character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL ){
				mSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
			}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT || character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT || character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				List<AdvCharacterInstance> aSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
				for( int i=0; i<aSkillPlayerTargets.Count; i++ ){
					if( GetElement() == aSkillPlayerTargets[i].GetElement() ){
						mSkillPlayerTargets.Add( aSkillPlayerTargets[i] );
					}
				}
			}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_UP || character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.DEFENSE_UP || character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				mSkillPlayerTargets.Add( this );
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			// An empty target list, such as an element filter with no match, ends the skill before
			// any effect or EraseChargePerNum call.
			if( mSkillPlayerTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
				int fBasePower = 100;
				// Status entities are read again for each target, and one AdvDamage is queued per
				// entity per target. Three targets with two entities queue six entries, while only
				// the first entity's object of each target is passed to SetSkillEffect.
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				// Effects on successive targets are offset by 0.1 s, so the fourth target starts
				// at 0.3 s.
				SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
			}

			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_1;
			goto case SKILL_STATE.STATUS_UP_1;
		case SKILL_STATE.STATUS_UP_1:
			// When the timer expires, every queued status entry is applied through HitSkillStatus
			// with a zero offset, and then both lists are emptied.
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, Vector2.zero, false );
				}
				mSkillDamageList.Clear();
				mSkillPlayerTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		case SKILL_STATE.ATTACK_DELAY:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// ATTACK_DELAY_ALL hits all targetable enemies, and ATTACK_DELAY hits only
			// mSkillTarget when it is set. Other types skip the strike and go straight to the
			// delay stage.
			if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY_ALL ){
				mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
			}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				if( mSkillTarget != null ){
					mSkillEnemyTargets.Add( mSkillTarget );
				}
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DELAY_2;
				goto case SKILL_STATE.ATTACK_DELAY_2;
			}

			// With no enemies, the strike is skipped but the delay stage still runs.
			if( mSkillEnemyTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DELAY_2;
				goto case SKILL_STATE.ATTACK_DELAY_2;
			}

			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				// Strike power equals Param00 here, because the delay duration of these types is
				// read from Param01 later.
				AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				aDamage.SetTarget( target );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
				//倍率用情報保存
				aDamage.SetMetalData( target.enemy.Data );
				
				GameObject skillEffecTarget = null;
				// For the all variant only the first damage drives an effect, at the enemy centre;
				// the single variant uses the first target's object. Every damage is still queued.
				if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY_ALL ){
					if( i == 0 ){
						skillEffecTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
					}
				}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY ){
					skillEffecTarget = mSkillEnemyTargets[0].gameObject;
				}
				if( skillEffecTarget != null ){
					SetSkillEffect(skillEffecTarget, aDamage, 0, mCurrentAnimeCase, false );
				}
				
				mSkillDamageList.Add( aDamage );
			}

			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			// Both the strike and the delay are timed from here: 1.2 s until the hit, then the
			// delay stage starts in the same frame.
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DELAY_1;
			goto case SKILL_STATE.ATTACK_DELAY_1;
		
		case SKILL_STATE.ATTACK_DELAY_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				// After the strike lands, the skill continues into the delay stage in the same
				// frame instead of finishing.
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DELAY_2;
				goto case SKILL_STATE.ATTACK_DELAY_2;
			}
			break;
			
		//一定時間停止
		case SKILL_STATE.ATTACK_DELAY_2:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1;
			ClearDamageList();
			// 1.0 is the fallback delay; every matched type overwrites it, and any unmatched type
			// ends the skill instead.
			float fDelayTime = 1.0f;
			bool boSkillEnd = false;
			switch( character.skillData.EffectiveType )
			{
				// Pure delay types read the duration from Param00, while attack-delay types read
				// it from Param01 because their Param00 already set the strike power.
				case AdvSkillData.EFFECTIVETYPE.DELAY:
					mSkillEnemyTargets = new List<AdvEnemyInstance>();
					mSkillEnemyTargets.Add( mSkillTarget );
					fDelayTime = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
					break;
				case AdvSkillData.EFFECTIVETYPE.DELAY_ALL:
					mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
					fDelayTime = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
					break;
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY:
					mSkillEnemyTargets = new List<AdvEnemyInstance>();
					mSkillEnemyTargets.Add( mSkillTarget );
					fDelayTime = character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
					break;
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DELAY_ALL:
					mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
					fDelayTime = character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
					break;
				default:
					boSkillEnd = true;
					break;
			}
			if( boSkillEnd ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			// One delay entry carrying fDelayTime is queued per enemy, and each enemy gets its own
			// effect with no stagger.
			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				AdvDamage aDamage = AdvDamageUtil.GetDelay ( fDelayTime, fBasePower, character.skillData, mCurrentAnimeCase );
				aDamage.SetTarget( target );
				
				SetSkillEffect(mSkillEnemyTargets[i].gameObject, aDamage, 0, mCurrentAnimeCase, false );
				
				mSkillDamageList.Add( aDamage );
			}
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DELAY_3;
			goto case SKILL_STATE.ATTACK_DELAY_3;
		
		case SKILL_STATE.ATTACK_DELAY_3:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// Delays are applied through HitSkillStatus rather than HitDamage, with the flag
				// set to true.
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, new Vector3(0.0f, 0.0f, 0.0f), true );
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//攻撃力アップ＆防御力ダウン
		case SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1;
			// Targets are chosen by the same rule as STATUS_UP: the whole party, same-element
			// members, or the caster alone. Any other type ends the skill.
			if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ALL ){
				mSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
			}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN_ELEMENT ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				List<AdvCharacterInstance> aSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
				for( int i=0; i<aSkillPlayerTargets.Count; i++ ){
					if( GetElement() == aSkillPlayerTargets[i].GetElement() ){
						mSkillPlayerTargets.Add( aSkillPlayerTargets[i] );
					}
				}
			}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_UP_DEFENCE_DOWN ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				mSkillPlayerTargets.Add( this );
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			if( mSkillPlayerTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			// This flag is overwritten for each target, so the last target's entity list decides
			// whether a second effect phase is played.
			bool isEntityMulti = false;

			for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
				int fBasePower = 100;
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				// A list of two entries, such as an attack rise and a defence drop, sets the flag;
				// a single entry leaves it false.
				isEntityMulti =  aEntityList.Count > 1;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
			}

			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();

			// With more than one entity, a 0.5 s pause leads into a second effect phase; with one
			// entity the flow waits 1.2 s and then applies.
			if( isEntityMulti ){
				mSkillTime = 0.5f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_1;
				goto case SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_1;
			}else{
				mSkillTime = 1.2f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_2;
				goto case SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_2;
			}
		
		case SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_1:
			// This guard ends the skill if the target list has been emptied before the second
			// phase.
			if( mSkillPlayerTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// The second phase switches to SKILL_AFTER2 and, for each target, starts an effect
				// built from the entity at index 1, again 0.1 s apart. These objects only drive
				// the effect; the entries queued in the first phase, covering every entity, are
				// what STATUS_ATTACK_UP_DEFENSE_DOWN_2 applies.
				mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER2;
				for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
					int fBasePower = 100;
					List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
					AdvDamage aDamage = null;
					for( int k=1; k<aEntityList.Count; k++ ){
						AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
						aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
						if( k == 1 ){
							aDamage = aTmpDamage;
						}
					}
					SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
				}
				mSkillTime = 1.2f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_2;
				goto case SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_2;
			}
			break;

		case SKILL_STATE.STATUS_ATTACK_UP_DEFENSE_DOWN_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// All entries queued in the first phase land together here, including the ones
				// whose effect played in the second phase.
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, Vector2.zero, false );
				}
				mSkillDamageList.Clear();
				mSkillPlayerTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//防御力ダウン
		case SKILL_STATE.STATUS_DOWN:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			ClearDamageList();
			// This reuses boSkillEnd from the ATTACK_DELAY_2 section: a local declared in one
			// switch section is in scope across the whole switch block, so it must be assigned
			// again before use.
			boSkillEnd = false;
			switch( character.skillData.EffectiveType )
			{
				// The single types target mSkillTarget and the _ALL types target every targetable
				// enemy; any other type ends the skill.
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN:
				case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN:
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN:
					mSkillEnemyTargets = new List<AdvEnemyInstance>();
					mSkillEnemyTargets.Add( mSkillTarget );
					break;
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_ALL:
				case AdvSkillData.EFFECTIVETYPE.DEFENSE_DOWN_ALL:
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ALL:
					mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
					break;
				default:
					boSkillEnd = true;
					break;
			}
			if( boSkillEnd ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			// One status entry is queued per entity per enemy, with one effect per enemy built
			// from its first entry.
			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( target );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				SetSkillEffect(mSkillEnemyTargets[i].gameObject, aDamage, 0, mCurrentAnimeCase, false );
			
			}

			// After 1.2 s, STATUS_DOWN_1 applies all debuffs at once and finishes.
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_1;
			goto case SKILL_STATE.STATUS_DOWN_1;
		
		case SKILL_STATE.STATUS_DOWN_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, new Vector3(0.0f, 0.0f, 0.0f), true );
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		//攻撃＆攻撃力ダウン
		case SKILL_STATE.ATTACK_STATUS_DOWN:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// The attack stage hits all targetable enemies for the _ALL type or only mSkillTarget
			// for the single type. Other types, or an empty target list, end the skill.
			if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN_ALL ){
				mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
			}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				if( mSkillTarget != null ){
					mSkillEnemyTargets.Add( mSkillTarget );
				}
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			if( mSkillEnemyTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				// Strike power equals Param00, just as in the other combo attacks.
				AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				aDamage.SetTarget( target );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
				//倍率用情報保存
				aDamage.SetMetalData( target.enemy.Data );
			
				GameObject skillEffecTarget = null;
				if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN_ALL ){
					if( i == 0 ){
						skillEffecTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
					}
				}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN ){
					skillEffecTarget = mSkillEnemyTargets[0].gameObject;
				}
				if( skillEffecTarget != null ){
					SetSkillEffect(skillEffecTarget, aDamage, 0, mCurrentAnimeCase, false );
				}

				mSkillDamageList.Add( aDamage );
			}
			
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_DOWN_1;
			goto case SKILL_STATE.ATTACK_STATUS_DOWN_1;
		
		case SKILL_STATE.ATTACK_STATUS_DOWN_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				// A 0.6 s gap separates the strike from the attack-down stage.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_DOWN_2;
				goto case SKILL_STATE.ATTACK_STATUS_DOWN_2;
			}
			break;
		
		case SKILL_STATE.ATTACK_STATUS_DOWN_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1;
				// The debuff stage uses SKILL_AFTER1 and builds its target list again, so enemies
				// from the strike stage are re-read from the enemy manager.
				ClearDamageList();
				float fAtkBasePower = 1.0f;
				// A new name is needed here because boSkillEnd is already in scope across the
				// switch block and cannot be declared again in this nested block.
				bool boSkillEnd2 = false;
				switch( character.skillData.EffectiveType )
				{
					case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN:
						mSkillEnemyTargets = new List<AdvEnemyInstance>();
						mSkillEnemyTargets.Add( mSkillTarget );
						fAtkBasePower = character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
						break;
					case AdvSkillData.EFFECTIVETYPE.ATTACK_ATTACK_DOWN_ALL:
						mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
						fAtkBasePower = character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
						break;
					default:
						boSkillEnd2 = true;
						break;
				}
				if( boSkillEnd2 ){
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}

				// Status entries are queued per entity per enemy, and each enemy's effect starts
				// at once, driven by its first entry.
				for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
					AdvEnemyInstance target = mSkillEnemyTargets[i];
					int fBasePower = 100;
					List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
					AdvDamage aDamage = null;
					for( int k=0; k<aEntityList.Count; k++ ){
						AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
						aTmpDamage.SetTarget( target );
						mSkillDamageList.Add( aTmpDamage );
						if( k == 0 ){
							aDamage = aTmpDamage;
						}
					}
					SetSkillEffect(target.gameObject, aDamage, 0, mCurrentAnimeCase, false );
				}
				// The 1.2 s timer is the wait before ATTACK_STATUS_DOWN_3 applies the queued
				// debuffs.
				mSkillTime = 1.2f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_DOWN_3;
				goto case SKILL_STATE.ATTACK_STATUS_DOWN_3;
			}
			break;
		
		case SKILL_STATE.ATTACK_STATUS_DOWN_3:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, new Vector3(0.0f, 0.0f, 0.0f), true );
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//防御力ダウン＆攻撃
		case SKILL_STATE.STATUS_DOWN_ATTACK:
			// This combo starts with the debuff stage, using the SKILL animation case, and attacks
			// only afterwards.
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL;	//アニメーションを変える
			ClearDamageList();
			boSkillEnd = false;
			switch( character.skillData.EffectiveType )
			{
				// The single type targets mSkillTarget and the _ALL type targets all targetable
				// enemies; anything else ends the skill.
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN:
					mSkillEnemyTargets = new List<AdvEnemyInstance>();
					mSkillEnemyTargets.Add( mSkillTarget );
					break;
				case AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN_ALL:
					mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
					break;
				default:
					boSkillEnd = true;
					break;
			}
			if( boSkillEnd ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( target );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				SetSkillEffect(mSkillEnemyTargets[i].gameObject, aDamage, 0, mCurrentAnimeCase, false );
			
			}

			// The debuff lands after 1.0 s, then a 0.2 s gap follows before the strike is built.
			mSkillTime = 1.0f;
			skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_ATTACK_1;
			goto case SKILL_STATE.STATUS_DOWN_ATTACK_1;

		case SKILL_STATE.STATUS_DOWN_ATTACK_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, new Vector3(0.0f, 0.0f, 0.0f), true );
				}
				// The short 0.2 s gap is set before the lists are emptied, and the strike stage
				// then starts from fresh lists.
				mSkillTime = 0.2f;
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_ATTACK_2;
				goto case SKILL_STATE.STATUS_DOWN_ATTACK_2;
			}
			break;
		case SKILL_STATE.STATUS_DOWN_ATTACK_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
				ClearDamageList();
				// Strike targets are gathered again after the debuff: all enemies for the _ALL
				// type, or mSkillTarget when set. Other types, or no targets, end the skill.
				if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN_ALL ){
					mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
				}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN ){
					mSkillEnemyTargets = new List<AdvEnemyInstance>();
					if( mSkillTarget != null ){
						mSkillEnemyTargets.Add( mSkillTarget );
					}
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}

				if( mSkillEnemyTargets.Count == 0 ){
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}

				for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
					AdvEnemyInstance target = mSkillEnemyTargets[i];
					int fBasePower = 100;
					// This strike runs after the defence-down entries have been applied, so it
					// reads target.GetDef() after HitSkillStatus has run.
					AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
					aDamage.SetTarget( target );
					//スキル情報保存
					aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
					//倍率用情報保存
					aDamage.SetMetalData( target.enemy.Data );
					
					GameObject skillEffecTarget = null;
					if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN_ALL ){
						if( i == 0 ){
							skillEffecTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
						}
					}else if( character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_DEFENSE_DOWN ){
						skillEffecTarget = mSkillEnemyTargets[0].gameObject;
					}
					if( skillEffecTarget != null ){
						SetSkillEffect(skillEffecTarget, aDamage, 0, mCurrentAnimeCase, false );
					}
					
					mSkillDamageList.Add( aDamage );
				}
				
				//スキル発動したのでグレーダンから４ドロップ消去
				EraseChargePerNum();
				// After 1.2 s, STATUS_DOWN_ATTACK_3 applies the hits and finishes.
				mSkillTime = 1.2f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_ATTACK_3;
				goto case SKILL_STATE.STATUS_DOWN_ATTACK_3;
			}
			break;
		
		case SKILL_STATE.STATUS_DOWN_ATTACK_3:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		case SKILL_STATE.EXTRA_OPERATE:

			//FEVER中はタイム延長出来ない
			if (mAdvPuzzleManager.mGameStatePuzzle.IsFeverMode) {
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}

			// Two floating numbers are made through the HUD, and both start hidden at alpha 0.
			// Index 0 is created with the flag true and is animated in EXTRA_OPERATE_1, while
			// index 1 later shows the new action time. An existing array is reused.
			if (mExtraTimeNum == null) {
				mExtraTimeNum = new AdvFloatNum[2];
			}
			for (int i=0; i<mExtraTimeNum.Length; i++) {
				mExtraTimeNum[i] = mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.MakeExtraTimeNum ( 5, i == 0 );
				mExtraTimeNum[i].SetAlpha ( 0.0f );

			}

			// 0.6 s is the fade-in window for number 0 in the next state.
			mSkillTime = 0.6f;
			skillstate = AdvCharacterInstance.SKILL_STATE.EXTRA_OPERATE_1;
			goto case SKILL_STATE.EXTRA_OPERATE_1;
		case SKILL_STATE.EXTRA_OPERATE_1:
			{
				// The phases depend on mSkillTime going negative. From 0.6 down to 0, number 0
				// fades in and drifts up 25 units/s; from 0 to -0.2 it holds full alpha; from -0.2
				// to -0.3 it moves down 400 units/s. At -0.3 it is hidden and the counting stage
				// begins. Fade-in example: at mSkillTime 0.3 the alpha is 1 - 0.3/0.6 = 0.5.
				float dTime = Time.deltaTime;

				mSkillTime -= dTime;
				if (mSkillTime <= -0.3f) {
					mExtraTimeNum[0].SetAlpha ( 0.0f );
					
					mSkillTime = 1.0f;
					// The current action time is captured as the base that the next state animates
					// from and then restores.
					mExtraOperateValue = mAdvPuzzleManager.mActionTime;
					skillstate = AdvCharacterInstance.SKILL_STATE.EXTRA_OPERATE_2;
					goto case SKILL_STATE.EXTRA_OPERATE_2;
				} else if ( mSkillTime < -0.2f ) {
					mExtraTimeNum[0].SetAlpha ( 1.0f - ((mSkillTime+0.4f) / 0.2f) );
					mExtraTimeNum[0].transform.AddLocalPositionY ( -400.0f * dTime );
				} else if ( mSkillTime > 0.0f ) {
					mExtraTimeNum[0].SetAlpha ( 1.0f - (mSkillTime / 0.6f) );
					mExtraTimeNum[0].transform.AddLocalPositionY ( 25.0f * dTime );
				} else {
					mExtraTimeNum[0].SetAlpha ( 1.0f );
					
				}

			}
			break;
		case SKILL_STATE.EXTRA_OPERATE_2:
			mSkillTime -= Time.deltaTime;
			if (mSkillTime > 0.0f) {
				// For one second the displayed action time climbs linearly from the base toward
				// base + Param00*0.1. With Param00 of 50 the gain is 5.0, and at mSkillTime 0.5
				// the value shown is base + 2.5.
				mAdvPuzzleManager.mActionTime =  mExtraOperateValue + character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) * 0.1f * (1.0f - (mSkillTime/1.0f));
			} else {
				// The base is restored before SetExtraActionTime receives the full gain, so the
				// gain is applied once through that call and not through the animated value.
				mAdvPuzzleManager.mActionTime = mExtraOperateValue;
				mAdvPuzzleManager.SetExtraActionTime ( character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) * 0.1f );
				mExtraTimeNum[1].transform.SetLocalScale(  1.2f );
				mExtraTimeNum[1].transform.SetLocalPositionY ( 3.0f );
				// Number 1 shows mActionTime as it stands after SetExtraActionTime.
				mExtraTimeNum[1].SetValue( mAdvPuzzleManager.mActionTime );

				mSkillTime = 0.8f;
				skillstate = AdvCharacterInstance.SKILL_STATE.EXTRA_OPERATE_3;
				goto case SKILL_STATE.EXTRA_OPERATE_3;
			}

			break;
		case SKILL_STATE.EXTRA_OPERATE_3:
			mSkillTime -= Time.deltaTime;
			// On expiry the HUD scale is reset, both numbers are destroyed from the last index
			// down and the array is released, so the next extension builds fresh ones.
			if (mSkillTime <= 0.0f) {
				mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.ActionTimeNumTransform.SetLocalScale( 1.0f );
				mExtraTimeNum[1].transform.SetLocalScale(  2.0f );
				mExtraTimeNum[1].SetAlpha ( 0.0f );
				for (int i=mExtraTimeNum.Length-1; i>=0; i--) {
					Object.Destroy( mExtraTimeNum[i] );
					mExtraTimeNum[i] = null;
				}
				mExtraTimeNum = null;

				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			} else if ( mSkillTime <= 0.8f ) {
				// Over 0.8 s the HUD action time shrinks from scale 1.2 back to 1.0, while number
				// 1 grows from 1.2 to 2.0 and fades from alpha 0.5 to 0. At mSkillTime 0.4 the
				// scales are 1.1 and 1.6 and the alpha is 0.25.
				mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.ActionTimeNumTransform.SetLocalScale( 1.0f + ((mSkillTime/0.8f) * 0.2f) );
				mExtraTimeNum[1].transform.SetLocalScale(  1.2f + ((1.0f - (mSkillTime/0.8f)) * 0.8f));
				mExtraTimeNum[1].SetAlpha( ( mSkillTime/0.8f ) * 0.5f );
			} else {
				mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.ActionTimeNumTransform.SetLocalScale( 1.0f + ((1.0f - ((mSkillTime-0.8f) / 0.2f)) * 0.2f) );
			}
			break;
		case SKILL_STATE.DROP_CHANGE:
			{
				// The result of DropChangeProcess decides whether the swap stage waits; false ends
				// the skill in this frame.
				bool boRet = DropChangeProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK );
				if( boRet ){
					skillstate = AdvCharacterInstance.SKILL_STATE.DROP_CHANGE_1;
					goto case SKILL_STATE.DROP_CHANGE_1;
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}
			}
		
		case SKILL_STATE.DROP_CHANGE_1:
			mSkillTime -= Time.deltaTime;
			// The skill ends on timer expiry or when mDropChangeNum reaches zero, whichever comes
			// first; the DROP_CHANGE case itself does not reset mSkillTime.
			if( mSkillTime <= 0.0f || mDropChangeNum <= 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
			
		//ドロップ入れ替え＋攻撃
		case SKILL_STATE.ATTACK_DROP_CHANGE:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// The attack kind follows the skill data helpers: all, multi (Param01 random draws
			// with replacement) or single. None of them skips to the swap stage.
			if( character.skillData.IsAttackAllType() ){
				mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
			}else if( character.skillData.IsAttackMulType() ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				List<AdvEnemyInstance> aAdvEnemyList = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
				int iEnemyAttackNum = (int)character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
				for( int i=0, j=iEnemyAttackNum; i<j; i++ ){
					int iEnemyIndex = Random.Range( 0, aAdvEnemyList.Count );
					mSkillEnemyTargets.Add( aAdvEnemyList[iEnemyIndex] );
				}
			}else if( character.skillData.IsAttackSingleType() ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				if( mSkillTarget != null ){
					mSkillEnemyTargets.Add( mSkillTarget );
				}
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DROP_CHANGE_2;
				goto case SKILL_STATE.ATTACK_DROP_CHANGE_2;
			}

			// With no enemies the strike is skipped, but the swap stage still runs.
			if( mSkillEnemyTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DROP_CHANGE_2;
				goto case SKILL_STATE.ATTACK_DROP_CHANGE_2;
			}

			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				aDamage.SetTarget( target );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
				//倍率用情報保存
				aDamage.SetMetalData( target.enemy.Data );
				GameObject skillEffectTarget = null;
				bool isSkillEnd = false;
				float args = 0.0f;
				// An all-type attack places one effect at the enemy centre. Multi hits each get
				// their own effect 0.2 s apart, with only the last flagged as the end. A single
				// attack uses the first target's object.
				if( character.skillData.IsAttackAllType() ){
					if( i == 0 ){
						skillEffectTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
					}
				}else if( character.skillData.IsAttackMulType() ){
					skillEffectTarget = mSkillEnemyTargets[i].gameObject;
					args = i * 0.2f;
					if( i == (j-1) ){
						isSkillEnd = true;
					}
				}else if( character.skillData.IsAttackSingleType() ){
					skillEffectTarget = mSkillEnemyTargets[0].gameObject;
				}
				if( skillEffectTarget != null ){
					SetSkillEffect(skillEffectTarget, aDamage, args, mCurrentAnimeCase, isSkillEnd );
				}
				mSkillDamageList.Add( aDamage );
			}
			
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DROP_CHANGE_1;
			goto case SKILL_STATE.ATTACK_DROP_CHANGE_1;
		case SKILL_STATE.ATTACK_DROP_CHANGE_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				// A 0.6 s gap separates the hits from the drop swap.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DROP_CHANGE_2;
				goto case SKILL_STATE.ATTACK_DROP_CHANGE_2;
			}
			break;

		case SKILL_STATE.ATTACK_DROP_CHANGE_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// The swap starts only after the gap; a false result from DropChangeProcess
				// finishes the skill in this frame.
				bool boRet = DropChangeProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 );
				if( boRet ){
					skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_DROP_CHANGE_3;
					goto case SKILL_STATE.ATTACK_DROP_CHANGE_3;
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}
			}
			break;
		
		case SKILL_STATE.ATTACK_DROP_CHANGE_3:
			mSkillTime -= Time.deltaTime;
			// The skill ends on timer expiry or when mDropChangeNum reaches zero.
			if( mSkillTime <= 0.0f || mDropChangeNum <= 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//ステータスアップ＋ドロップ入れ替え
		case SKILL_STATE.STATUS_UP_DROP_CHANGE:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// Boost targets come from the skill data helpers: the whole party, same-element
			// members, or the caster alone. Otherwise the flow goes to the swap stage.
			if( character.skillData.IsStatusUpAllType() ){
				mSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
			}else if( character.skillData.IsStatusUpElementType() ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				List<AdvCharacterInstance> aSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
				for( int i=0; i<aSkillPlayerTargets.Count; i++ ){
					if( GetElement() == aSkillPlayerTargets[i].GetElement() ){
						mSkillPlayerTargets.Add( aSkillPlayerTargets[i] );
					}
				}
			}else if( character.skillData.IsStatusUpSingleType() ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				mSkillPlayerTargets.Add( this );
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
				goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
			}

			// No matching party members means no boost, but the drop swap still runs.
			if( mSkillPlayerTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
				goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
			}

			// Entries are queued per entity per target, with one effect per target built from its
			// first entry and offset by 0.1 s per target.
			for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
				int fBasePower = 100;
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
			}
			
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_1;
			goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_1;
		
		case SKILL_STATE.STATUS_UP_DROP_CHANGE_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, Vector2.zero, false );
				}
				mSkillDamageList.Clear();
				mSkillPlayerTargets.Clear();
				// A 0.6 s gap separates the applied boost from the drop swap.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
				goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
			}
			break;
		
		case SKILL_STATE.STATUS_UP_DROP_CHANGE_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// The swap result again chooses between waiting in STATUS_UP_DROP_CHANGE_3 and
				// finishing at once.
				bool boRet = DropChangeProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 );
				if( boRet ){
					skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_3;
					goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_3;
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}
			}
			break;
		
		case SKILL_STATE.STATUS_UP_DROP_CHANGE_3:
			mSkillTime -= Time.deltaTime;
			// The skill ends on timer expiry or when mDropChangeNum reaches zero.
			if( mSkillTime <= 0.0f || mDropChangeNum <= 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		
		//攻撃力アップ＋攻撃
		case SKILL_STATE.STATUS_UP_ATTACK:
			// The boost comes first, with the SKILL animation case, and the attack follows.
			// Skipping the boost sets mSkillTime to 0, so STATUS_UP_ATTACK_2 expires and builds
			// the attack in this same frame.
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL;	//アニメーションを変える
			if( character.skillData.IsStatusUpAllType() ){
				mSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
			}else if( character.skillData.IsStatusUpElementType() ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				List<AdvCharacterInstance> aSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
				for( int i=0; i<aSkillPlayerTargets.Count; i++ ){
					if( GetElement() == aSkillPlayerTargets[i].GetElement() ){
						mSkillPlayerTargets.Add( aSkillPlayerTargets[i] );
					}
				}
			}else if( character.skillData.IsStatusUpSingleType() ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				mSkillPlayerTargets.Add( this );
			}else{
				mSkillTime = 0.0f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_ATTACK_2;
				goto case SKILL_STATE.STATUS_UP_ATTACK_2;
			}

			if( mSkillPlayerTargets.Count == 0 ){
				mSkillTime = 0.0f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_ATTACK_2;
				goto case SKILL_STATE.STATUS_UP_ATTACK_2;
			}

			// Entries are queued per entity per target, with one effect per target built from its
			// first entry and offset by 0.1 s per target.
			for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
				int fBasePower = 100;
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
			}
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_ATTACK_1;
			goto case SKILL_STATE.STATUS_UP_ATTACK_1;

		case SKILL_STATE.STATUS_UP_ATTACK_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, Vector2.zero, false );
				}
				mSkillDamageList.Clear();
				mSkillPlayerTargets.Clear();
				// A 0.6 s gap separates the applied boost from the attack.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_ATTACK_2;
				goto case SKILL_STATE.STATUS_UP_ATTACK_2;
			}
			break;

		case SKILL_STATE.STATUS_UP_ATTACK_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
				ClearDamageList();
				// Only the all and single attack kinds are handled here. Anything else, or no
				// targets, hands off to STATUS_DOWN_ATTACK_3 with a zero timer, so that state
				// applies whatever is queued and finishes in this frame.
				if( character.skillData.IsAttackAllType() ){
					mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
				}else if( character.skillData.IsAttackSingleType() ){
					mSkillEnemyTargets = new List<AdvEnemyInstance>();
					if( mSkillTarget != null ){
						mSkillEnemyTargets.Add( mSkillTarget );
					}
				}else{
					mSkillTime = 0.0f;
					mSkillEnemyTargets.Clear();
					skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_ATTACK_3;
					goto case SKILL_STATE.STATUS_DOWN_ATTACK_3;
				}

				if( mSkillEnemyTargets.Count == 0 ){
					mSkillTime = 0.0f;
					mSkillEnemyTargets.Clear();
					skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_DOWN_ATTACK_3;
					goto case SKILL_STATE.STATUS_DOWN_ATTACK_3;
				}

				for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
					AdvEnemyInstance target = mSkillEnemyTargets[i];
					int fBasePower = 100;
					AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
					aDamage.SetTarget( target );
					//スキル情報保存
					aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
					//倍率用情報保存
					aDamage.SetMetalData( target.enemy.Data );
					GameObject skillEffectTarget = null;
					// Unlike the combo cases above, a non-all attack anchors the effect on each
					// target's own object.
					if( character.skillData.IsAttackAllType() ){
						if( i == 0 ){
							skillEffectTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
						}
					}else{
						skillEffectTarget = target.gameObject;
					}
					if( skillEffectTarget != null ){
						SetSkillEffect(skillEffectTarget, aDamage, 0, mCurrentAnimeCase, false );
					}
					mSkillDamageList.Add( aDamage );
				}
				//スキル発動したのでグレーダンから４ドロップ消去
				EraseChargePerNum();
				// After 1.2 s, STATUS_UP_ATTACK_3 applies the hits and finishes.
				mSkillTime = 1.2f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_ATTACK_3;
				goto case SKILL_STATE.STATUS_UP_ATTACK_3;
			}
			break;
		
		case SKILL_STATE.STATUS_UP_ATTACK_3:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
			
		//攻撃＋攻撃力アップ
		case SKILL_STATE.ATTACK_STATUS_UP:
			// The attack comes first and the boost follows. Skipping the attack sets the timer to
			// 0, so the boost stage runs in this frame.
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			if( character.skillData.IsAttackAllType() ){
				mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
			}else if( character.skillData.IsAttackSingleType() ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				if( mSkillTarget != null ){
					mSkillEnemyTargets.Add( mSkillTarget );
				}
			}else{
				mSkillTime = 0.0f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_2;
				goto case SKILL_STATE.ATTACK_STATUS_UP_2;
			}

			if( mSkillEnemyTargets.Count == 0 ){
				mSkillTime = 0.0f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_2;
				goto case SKILL_STATE.ATTACK_STATUS_UP_2;
			}

			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				aDamage.SetTarget( target );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
				//倍率用情報保存
				aDamage.SetMetalData( target.enemy.Data );
				GameObject skillEffectTarget = null;
				if( character.skillData.IsAttackAllType() ){
					if( i == 0 ){
						skillEffectTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
					}
				}else{
					// Each single-target hit starts its effect on that target's own object with no
					// delay.
					skillEffectTarget = target.gameObject;
				}
				if( skillEffectTarget != null ){
					SetSkillEffect(skillEffectTarget, aDamage, 0, mCurrentAnimeCase, false );
				}
				mSkillDamageList.Add( aDamage );
			}
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_1;
			goto case SKILL_STATE.ATTACK_STATUS_UP_1;
		
		case SKILL_STATE.ATTACK_STATUS_UP_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				// A 0.6 s gap separates the hits from the boost stage.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_2;
				goto case SKILL_STATE.ATTACK_STATUS_UP_2;
			}
			break;

		case SKILL_STATE.ATTACK_STATUS_UP_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1;
				ClearDamageList();
				// Boost targets are chosen by the same three helpers as in STATUS_UP_ATTACK. Any
				// other kind goes straight to ATTACK_STATUS_UP_3 with the already expired timer.
				if( character.skillData.IsStatusUpAllType() ){
					mSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
				}else if( character.skillData.IsStatusUpElementType() ){
					mSkillPlayerTargets = new List<AdvCharacterInstance>();
					List<AdvCharacterInstance> aSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
					for( int i=0; i<aSkillPlayerTargets.Count; i++ ){
						if( GetElement() == aSkillPlayerTargets[i].GetElement() ){
							mSkillPlayerTargets.Add( aSkillPlayerTargets[i] );
						}
					}
				}else if( character.skillData.IsStatusUpSingleType() ){
					mSkillPlayerTargets = new List<AdvCharacterInstance>();
					mSkillPlayerTargets.Add( this );
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_3;
					goto case SKILL_STATE.ATTACK_STATUS_UP_3;
				}

				// An empty target list still goes to ATTACK_STATUS_UP_3. The timer is not reset on
				// that path, and because it has already expired here, that state applies and
				// finishes at once.
				if( mSkillPlayerTargets.Count == 0 ){
					skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_3;
				}else{
					for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
						int fBasePower = 100;
						List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
						AdvDamage aDamage = null;
						for( int k=0; k<aEntityList.Count; k++ ){
							AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
							aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
							mSkillDamageList.Add( aTmpDamage );
							if( k == 0 ){
								aDamage = aTmpDamage;
							}
						}
						SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
					}
					// With targets, the boost entries wait 1.2 s before ATTACK_STATUS_UP_3 applies
					// them.
					mSkillTime = 1.2f;
					skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_STATUS_UP_3;
				}
				goto case SKILL_STATE.ATTACK_STATUS_UP_3;
			}
			break;
		
		case SKILL_STATE.ATTACK_STATUS_UP_3:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// HitSkillStatus is called here with the flag true, on the party members queued in
				// ATTACK_STATUS_UP_2.
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, new Vector3(0.0f, 0.0f, 0.0f), true );
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		
		//攻撃＋回復
		case SKILL_STATE.ATTACK_HEAL:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// The attack kind is chosen as in ATTACK_DROP_CHANGE: all, multi with random draws, or
			// single. Other kinds, or no targets, go straight to the heal stage.
			if( character.skillData.IsAttackAllType() ){
				mSkillEnemyTargets = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
			}else if( character.skillData.IsAttackMulType() ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				List<AdvEnemyInstance> aAdvEnemyList = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.GetCanTargetedEnemyInstances();
				int iEnemyAttackNum = (int)character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
				for( int i=0, j=iEnemyAttackNum; i<j; i++ ){
					int iEnemyIndex = Random.Range( 0, aAdvEnemyList.Count );
					mSkillEnemyTargets.Add( aAdvEnemyList[iEnemyIndex] );
				}
			}else if( character.skillData.IsAttackSingleType() ){
				mSkillEnemyTargets = new List<AdvEnemyInstance>();
				if( mSkillTarget != null ){
					mSkillEnemyTargets.Add( mSkillTarget );
				}
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_HEAL_2;
				goto case SKILL_STATE.ATTACK_HEAL_2;
			}

			if( mSkillEnemyTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_HEAL_2;
				goto case SKILL_STATE.ATTACK_HEAL_2;
			}

			for( int i=0, j=mSkillEnemyTargets.Count; i<j; i++ ){
				AdvEnemyInstance target = mSkillEnemyTargets[i];
				int fBasePower = 100;
				AdvDamage aDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), fBasePower * character.skillData.GetParam00(character.Data.Rarity, character.skillLevel) / 100.0f, target.GetElement(), target.GetDef());
				aDamage.SetTarget( target );
				//スキル情報保存
				aDamage.SetSkill( character.skillData, mCurrentAnimeCase, i == (j-1) );
				//倍率用情報保存
				aDamage.SetMetalData( target.enemy.Data );
				GameObject skillEffectTarget = null;
				bool isSkillEnd = false;
				float args = 0.0f;
				// Effect placement matches ATTACK_DROP_CHANGE: the centre object once for all, one
				// staggered effect per hit for multi, and the first target for single.
				if( character.skillData.IsAttackAllType() ){
					if( i == 0 ){
						skillEffectTarget = mAdvPuzzleManager.mGameStatePuzzle.mEnemyManager.mEnemyCenterBaseGO;
					}
				}else if( character.skillData.IsAttackMulType() ){
					skillEffectTarget = mSkillEnemyTargets[i].gameObject;
					args = i * 0.2f;
					if( i == (j-1) ){
						isSkillEnd = true;
					}
				}else if( character.skillData.IsAttackSingleType() ){
					skillEffectTarget = mSkillEnemyTargets[0].gameObject;
				}
				if( skillEffectTarget != null ){
					SetSkillEffect(skillEffectTarget, aDamage, args, mCurrentAnimeCase, isSkillEnd );
				}
				mSkillDamageList.Add( aDamage );
			}
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_HEAL_1;
			goto case SKILL_STATE.ATTACK_HEAL_1;
		
		case SKILL_STATE.ATTACK_HEAL_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitDamage( aDamage, new Vector3(0.0f, 0.0f, 0.0f) );	//ダメージ受ける
				}
				mSkillDamageList.Clear();
				mSkillEnemyTargets.Clear();
				// A 0.6 s gap separates the hits from the heal.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_HEAL_2;
				goto case SKILL_STATE.ATTACK_HEAL_2;
			}
			break;

		case SKILL_STATE.ATTACK_HEAL_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// The return value of HealProcess chooses between waiting in ATTACK_HEAL_3 and
				// finishing at once.
				if( HealProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 ) ){
					skillstate = AdvCharacterInstance.SKILL_STATE.ATTACK_HEAL_3;
					goto case SKILL_STATE.ATTACK_HEAL_3;
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}
			}
			break;
		
		case SKILL_STATE.ATTACK_HEAL_3:
			mSkillTime -= Time.deltaTime;
			// The skill ends on timer expiry or when mDropChangeNum reaches zero, whichever comes
			// first.
			if( mSkillTime <= 0.0f || mDropChangeNum <= 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		
		//ステータスアップ＋回復
		case SKILL_STATE.STATUS_UP_HEAL:
			mCurrentAnimeCase = AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;	//アニメーションを同キャラの物に書き換え
			// Boost targets follow the same helpers as the other status-up combos; the fallback
			// state for other kinds and for no targets is STATUS_UP_DROP_CHANGE_2.
			if( character.skillData.IsStatusUpAllType() ){
				mSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
			}else if( character.skillData.IsStatusUpElementType() ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				List<AdvCharacterInstance> aSkillPlayerTargets = mAdvPuzzleManager.mGameStatePuzzle.mCharacterManager.GetCanTargetedList();
				for( int i=0; i<aSkillPlayerTargets.Count; i++ ){
					if( GetElement() == aSkillPlayerTargets[i].GetElement() ){
						mSkillPlayerTargets.Add( aSkillPlayerTargets[i] );
					}
				}
			}else if( character.skillData.IsStatusUpSingleType() ){
				mSkillPlayerTargets = new List<AdvCharacterInstance>();
				mSkillPlayerTargets.Add( this );
			}else{
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
				goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
			}

			if( mSkillPlayerTargets.Count == 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
				goto case SKILL_STATE.STATUS_UP_DROP_CHANGE_2;
			}

			// Entries are queued per entity per target, and each target's effect starts 0.1 s
			// after the previous one.
			for( int i=0, j=mSkillPlayerTargets.Count; i<j; i++ ){
				int fBasePower = 100;
				List<AdvCharacterStatusManager.AdvStatusEntity> aEntityList = character.skillData.GetStatusEntity(character.Data.Rarity, character.skillLevel);
				AdvDamage aDamage = null;
				for( int k=0; k<aEntityList.Count; k++ ){
					AdvDamage aTmpDamage = AdvDamageUtil.GetStatus ( character.skillLevel, fBasePower, character.skillData, mCurrentAnimeCase, aEntityList[k] );
					aTmpDamage.SetTarget( mSkillPlayerTargets[i] );
					mSkillDamageList.Add( aTmpDamage );
					if( k == 0 ){
						aDamage = aTmpDamage;
					}
				}

				SetSkillEffect(mSkillPlayerTargets[i].gameObject, aDamage, i*0.1f, mCurrentAnimeCase, false );
			}

			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_HEAL_1;
			goto case SKILL_STATE.STATUS_UP_HEAL_1;
		
		case SKILL_STATE.STATUS_UP_HEAL_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				for( int i=0, j=mSkillDamageList.Count; i<j; i++ ){
					AdvDamage aDamage = mSkillDamageList[i];
					aDamage.TargetInstance.HitSkillStatus( aDamage, Vector2.zero, false );
				}
				mSkillDamageList.Clear();
				mSkillPlayerTargets.Clear();
				// A 0.6 s gap separates the applied boost from the heal.
				mSkillTime = 0.6f;
				skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_HEAL_2;
				goto case SKILL_STATE.STATUS_UP_HEAL_2;
			}
			break;

		case SKILL_STATE.STATUS_UP_HEAL_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// The heal result chooses between waiting in STATUS_UP_HEAL_3 and finishing in
				// this frame.
				if( HealProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 ) ){
					skillstate = AdvCharacterInstance.SKILL_STATE.STATUS_UP_HEAL_3;
					goto case SKILL_STATE.STATUS_UP_HEAL_3;
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}
			}
			break;
		
		case SKILL_STATE.STATUS_UP_HEAL_3:
			mSkillTime -= Time.deltaTime;
			// The skill ends on timer expiry or when mDropChangeNum reaches zero.
			if( mSkillTime <= 0.0f || mDropChangeNum <= 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;
		
		//回復＋ドロップ変化
		case SKILL_STATE.HEAL_DROP_CHANGE:
			// The result of HealProcess is ignored, so the swap always follows the 1.2 s heal
			// wait.
			HealProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 );
			//スキル発動したのでグレーダンから４ドロップ消去
			EraseChargePerNum();
			
			mSkillTime = 1.2f;
			skillstate = AdvCharacterInstance.SKILL_STATE.HEAL_DROP_CHANGE_1;
			goto case SKILL_STATE.HEAL_DROP_CHANGE_1;
		
		case SKILL_STATE.HEAL_DROP_CHANGE_1:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				if( mHealAnime != null ){
					GameMain.SafeDestroy( mHealAnime.gameObject );
					mHealAnime = null;
				}
				// The heal animation is removed and the swap stage begins. Its timer has already
				// expired, so the swap runs in this same frame.
				skillstate = AdvCharacterInstance.SKILL_STATE.HEAL_DROP_CHANGE_2;
				goto case SKILL_STATE.HEAL_DROP_CHANGE_2;
			}
			break;

		case SKILL_STATE.HEAL_DROP_CHANGE_2:
			mSkillTime -= Time.deltaTime;
			if( mSkillTime <= 0.0f ){
				// A false result from DropChangeProcess finishes the skill at once; true waits in
				// HEAL_DROP_CHANGE_3.
				bool boRet = DropChangeProcess( AdvSkillAnimeData.SkillAnimeCase.SKILL_AFTER1 );
				if( boRet ){
					skillstate = AdvCharacterInstance.SKILL_STATE.HEAL_DROP_CHANGE_3;
					goto case SKILL_STATE.HEAL_DROP_CHANGE_3;
				}else{
					skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
					goto case SKILL_STATE.FINISH;
				}
			}
			break;
		
		case SKILL_STATE.HEAL_DROP_CHANGE_3:
			mSkillTime -= Time.deltaTime;
			// The skill ends on timer expiry or when mDropChangeNum reaches zero.
			if( mSkillTime <= 0.0f || mDropChangeNum <= 0 ){
				skillstate = AdvCharacterInstance.SKILL_STATE.FINISH;
				goto case SKILL_STATE.FINISH;
			}
			break;

		//終了
		case SKILL_STATE.FINISH:
			// FINISH runs for exactly one call, returning true and switching to FINISH_1 so that
			// later calls do not report completion again.
			buRet = true;
			skillstate = AdvCharacterInstance.SKILL_STATE.FINISH_1;
			break;

		//何もしてない
		case SKILL_STATE.FINISH_1:
			// This is the idle end state: further calls return false and change nothing until the
			// caller sets a new skillstate.
			break;
		}
		// This returns false while any stage is still waiting and true only on the frame that
		// passed through FINISH.
		return buRet;
	}
	#endregion

}

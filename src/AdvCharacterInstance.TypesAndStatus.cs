/*
 * Applies status effects to a character and drives its per-frame motion, including a decaying
 * shake. HitSkillStatus accepts only status damage that carries an entity, adds it to the status
 * manager and refreshes the status display. SUD_v integrates position, rotation and scale
 * velocities while modified, or replaces the position with a shake offset that shrinks each frame
 * until it snaps back to the base. Nested types list skill state steps, up/down states, queued
 * attacks and time and scale pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class AdvCharacterInstance : AdvCharacterBaseInstance
{
	/// <summary>
	/// Most skill kinds have a base state followed by numbered sub-states for their stages.
	/// </summary>
	private enum SKILL_STATE
	{
		NONE = 0,
		ATTACK_SINGLE,
		ATTACK_SINGLE_1,
		ATTACK_MULTI,
		ATTACK_MULTI_1,
		ATTACK_ALL,
		ATTACK_ALL_1,
		HEAL,
		HEAL_1,
		FEVER,
		FEVER_1,

		STATUS_UP,
		STATUS_UP_1,

		ATTACK_DELAY,
		ATTACK_DELAY_1,
		ATTACK_DELAY_2,
		ATTACK_DELAY_3,

		ATTACK_STATUS_UP,
		ATTACK_STATUS_UP_1,
		ATTACK_STATUS_UP_2,
		ATTACK_STATUS_UP_3,

		STATUS_ATTACK_UP_DEFENSE_DOWN,
		STATUS_ATTACK_UP_DEFENSE_DOWN_1,
		STATUS_ATTACK_UP_DEFENSE_DOWN_2,

		STATUS_DOWN,
		STATUS_DOWN_1,

		ATTACK_STATUS_DOWN,
		ATTACK_STATUS_DOWN_1,
		ATTACK_STATUS_DOWN_2,
		ATTACK_STATUS_DOWN_3,

		STATUS_DOWN_ATTACK,
		STATUS_DOWN_ATTACK_1,
		STATUS_DOWN_ATTACK_2,
		STATUS_DOWN_ATTACK_3,

		EXTRA_OPERATE,
		EXTRA_OPERATE_1,
		EXTRA_OPERATE_2,
		EXTRA_OPERATE_3,

		DROP_CHANGE,
		DROP_CHANGE_1,

		ATTACK_DROP_CHANGE,
		ATTACK_DROP_CHANGE_1,
		ATTACK_DROP_CHANGE_2,
		ATTACK_DROP_CHANGE_3,

		STATUS_UP_DROP_CHANGE,
		STATUS_UP_DROP_CHANGE_1,
		STATUS_UP_DROP_CHANGE_2,
		STATUS_UP_DROP_CHANGE_3,

		STATUS_UP_ATTACK,
		STATUS_UP_ATTACK_1,
		STATUS_UP_ATTACK_2,
		STATUS_UP_ATTACK_3,

		ATTACK_HEAL,
		ATTACK_HEAL_1,
		ATTACK_HEAL_2,
		ATTACK_HEAL_3,

		STATUS_UP_HEAL,
		STATUS_UP_HEAL_1,
		STATUS_UP_HEAL_2,
		STATUS_UP_HEAL_3,

		HEAL_DROP_CHANGE,
		HEAL_DROP_CHANGE_1,
		HEAL_DROP_CHANGE_2,
		HEAL_DROP_CHANGE_3,

		FINISH,
		FINISH_1,
	}
	// ground, moving, and up.
	private enum UDSTATE
	{
		GROUND = 0,
		MOVING,
		UP
	}

	public override void HitSkillStatus(AdvDamage _damage, Vector3 _ofst, bool _big = false)
	{
		// Any other damage kind, or a missing entity, returns without changing statuses.
		if (_damage.damagekind != AdvDamageUtil.DAMAGEKIND.STATUS)
		{
			return;
		}

		if (_damage.mStatusEntity == null)
		{
			return;
		}

		mStatusManager.AddStatus(_damage.mStatusEntity);

		if(StatusDisplay != null)
		{
			// The display is updated only when there is something to show; an empty list leaves
			// the previous display in place.
			List<AdvCharacterStatusManager.AdvStatusEntity> ret = mStatusManager.GetDisplayStatus();
			if (ret != null && ret.Count > 0)
			{
				StatusDisplay.SetStatusList(ret);
			}
		}
	}

	public void SetMoving(bool _moving)
	{
		moving = _moving;
	}

	void OnTweenMoveFined()
	{
		moving = false;
	}

	protected override void SUD_v()
	{
		// Does nothing when neither velocity motion nor a shake is pending.
		if (!modified && !shakeFlag)
		{
			return;
		}

		Vector3 sv = new Vector3();

		if (!shakeFlag)
		{
			// Velocities are scaled by GameMain.frameDeltaMul so motion follows frame timing.
			_pos += m_v_pos * GameMain.frameDeltaMul;
			_rot += m_v_rot * GameMain.frameDeltaMul;
			_scl += m_v_scl * GameMain.frameDeltaMul;
		}
		else
		{
			float pw = 0;

			if (shakeCnt > 0)
			{
				// Amplitude is 0.5 per remaining count, so it decays linearly; e.g. shakeCnt 4
				// gives pw 2 and uses table row 4 modulo the row count, and the position is
				// rebuilt from shakeBasePos each frame so offsets never accumulate.
				pw = 0.5f * shakeCnt;

				int cnt = shakeCnt % shakeXYTbl.GetLength(0);
				float x = shakeXYTbl[cnt, 0] * pw;
				float y = shakeXYTbl[cnt, 1] * pw;

				sv = new Vector3(x, y, 0);
				shakeCnt--;

				_pos = shakeBasePos + sv;
			}
			else
			{
				// When the count reaches zero the shake ends and the position returns exactly to
				// shakeBasePos.
				shakeFlag = false;
				_pos = shakeBasePos;
			}

			// During a shake the position velocity is ignored, while rotation and scale keep
			// integrating.
			_rot += m_v_rot * GameMain.frameDeltaMul;
			_scl += m_v_scl * GameMain.frameDeltaMul;
		}

		// modified is cleared only when every velocity component is exactly zero, which stops
		// further updates until something sets it again.
		if (m_v_pos.x == 0f && m_v_pos.y == 0f && m_v_pos.z == 0f &&
			m_v_rot.x == 0f && m_v_rot.y == 0f && m_v_rot.z == 0f &&
			m_v_scl.x == 0f && m_v_scl.y == 0f && m_v_scl.z == 0f)
		{
			modified = false;
		}
	}

	public override void TurnEndStatusCheck()
	{
		base.TurnEndStatusCheck();
	}

	public class AttackPlan
	{
		public int mPer;
		public AdvCharacterInstance mAttacker;
		public AdvDamage mDamage;
		public AdvEnemyInstance mAttakTarget;

		public AttackPlan() { }

		/// <summary>
		/// Hands the whole plan to the target's HitDamagePlan, so mAttakTarget must be set before
		/// this call.
		/// </summary>
		public void DoAttackPlan()
		{
			mAttakTarget.HitDamagePlan(this);
		}
	}

	private struct ScaleData
	{
		public float Time;
		public float Scale;
	}
}

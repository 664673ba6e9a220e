/*
 * Draws one battle enemy and takes the hits made on it. Numbers live in the AdvEnemy it wraps:
 * planned damage lowers only the planned HP, and real damage lowers current HP and hides the
 * object at 0. A delay adds turns before the enemy attacks, and other status damage goes to the
 * status manager. The HP gauge and turn label are created on demand, and each later change updates
 * them through SyncHpGauge and SyncTurnNumUI. Press and drag callbacks go through the listener set
 * up in Make.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvEnemyInstance.cs
	@brief	バトル画面の敵1体の表示と当たり判定。値は enemy(AdvEnemy)が持つ。
			味方の攻撃(ダメージ)、ディレイと状態異常を受け、HP ゲージと攻撃までのターンを出す
*/
//------------------------------------------------------------------------------
public class AdvEnemyInstance : AdvCharacterBaseInstance
{
	private const string HPGAUGE_SPRITE = "adv_enemy_hpgauge";
	private const float HPGAUGE_Y = -60.0f;
	private const float TURNNUM_Y = 70.0f;

	public AdvEnemy enemy;
	public AdvPuzzleManager mAdvPuzzleManager;
	public GameObject mRoot;

	private int mDepth;
	private JALTAROImage mHudAtlas;
	private UISprite mHpGauge;
	private UILabel mTurnNum;
	private UIEventListener mUIEventListener;
	private bool mCrisis;

	public static AdvEnemyInstance Make(GameObject _parent, string _objname, AdvEnemy _enemy, Vector3 _pos, Vector3 _scale, GameObject _root, int _depth, AdvPuzzleManager _pm)
	{
		GameObject obj = Util.CreateGameObject(_objname, _parent);
		AdvEnemyInstance inst = obj.AddComponent<AdvEnemyInstance>();
		inst.enemy = _enemy;
		inst.mRoot = _root;
		inst.mDepth = _depth;
		inst.mAdvPuzzleManager = _pm;
		inst.mStatusManager = new AdvCharacterStatusManager();
		obj.transform.localPosition = _pos;
		obj.transform.localScale = _scale;
		obj.AddComponent<BoxCollider>();
		inst.mUIEventListener = UIEventListener.Get(obj);
		return inst;
	}

	//--------------------------------------------------------------
	// 値
	//--------------------------------------------------------------
	// 防御力(状態による増減込み)
	public float GetDef()
	{
		// With no active status the plain level defence is used. Otherwise the rate is a
		// percentage of it: a WDef of 50 at a rate of 20 gives 50 + 50*20/100 = 60.
		float def = enemy.WDef;
		List<AdvCharacterStatusManager.AdvStatusEntity> status = mStatusManager.GetInvocationStatus();
		if (status != null && status.Count > 0)
		{
			def += def * GetDefStatusRate(status) / 100;
		}
		return def;
	}

	public Element.ELEMENT GetElement()
	{
		return enemy.Data.Element;
	}

	public bool CheckDead()
	{
		return enemy.currentHp <= 0f;
	}

	// 計画済みの攻撃で倒れるか
	public bool CheckDeadPlan()
	{
		return enemy.planHp <= 0f;
	}

	// 倒れて表示も消えたか
	public bool CheckDeadFinished()
	{
		// Dead alone is not enough: the enemy also has to be inactive, which HitDamage causes when
		// HP reaches 0.
		return CheckDead() && !gameObject.activeSelf;
	}

	//--------------------------------------------------------------
	// ダメージ
	//--------------------------------------------------------------
	// 攻撃の計画を受ける: 予定の HP だけ減らす(実際の HP は HitDamage で減る)
	public void HitDamagePlan(AdvCharacterInstance.AttackPlan _ap)
	{
		// Marks the enemy as already doomed so later plans in the same turn can see it through
		// CheckDeadPlan.
		enemy.AddHpPlan(-_ap.mDamage.value);
	}

	public override void HitDamage(AdvDamage _damage, Vector3 _ofst, bool _big = false)
	{
		// AddHp clamps at 0, so overkill damage simply leaves HP at 0.
		enemy.AddHp(-_damage.value);
		if (_damage.value > 0.0f && mAdvPuzzleManager != null)
		{
			// A damage number appears only for damage above zero, and only when a puzzle manager
			// was passed to Make.
			mAdvPuzzleManager.MakeDamageNum(_damage);
		}
		SyncHpGauge();
		if (CheckDead())
		{
			// Hiding the object is what makes CheckDeadFinished report true.
			gameObject.SetActive(false);
		}
	}

	// ディレイは攻撃までのターンを延ばし、状態異常は状態に加える
	public override void HitSkillStatus(AdvDamage _damage, Vector3 _ofst, bool _big = false)
	{
		if (_damage.damagekind == AdvDamageUtil.DAMAGEKIND.DELAY)
		{
			// The delay value is cut to whole turns and added: a delay of 2 on an enemy with 1
			// turn left gives 3.
			enemy.AddAtkTurn((int)_damage.value);
			SyncTurnNumUI();
		}
		else if (_damage.damagekind == AdvDamageUtil.DAMAGEKIND.STATUS && _damage.mStatusEntity != null)
		{
			mStatusManager.AddStatus(_damage.mStatusEntity);
		}
	}

	//--------------------------------------------------------------
	// 攻撃
	//--------------------------------------------------------------
	// 次の攻撃までのターンを決める
	public void SetAtkData()
	{
		// After the enemy attacks, its countdown restarts at ATTACK_TURN and the label is
		// refreshed.
		enemy.atkTurnNum = AdvEnemy.ATTACK_TURN;
		SyncTurnNumUI();
	}

	//--------------------------------------------------------------
	// 表示
	//--------------------------------------------------------------
	public void MakeHpGauge()
	{
		if (mHpGauge == null)
		{
			mHudAtlas = ResourceManager.LoadImage("ADVPUZZLEHUD").Image;
			mHpGauge = Util.CreateSprite("HpGauge", gameObject, mHudAtlas);
			// The left pivot makes the gauge shrink toward its left end when its x scale drops.
			Util.SetSpriteInfo(mHpGauge, HPGAUGE_SPRITE, mDepth + 1, new Vector3(0f, HPGAUGE_Y, 0f), Vector3.one, false, UIWidget.Pivot.Left);
		}
		SyncHpGauge();
	}

	// HP ゲージの長さを今の HP に合わせる
	public void SyncHpGauge()
	{
		if (mHpGauge == null)
		{
			return;
		}
		// The gauge's x scale is the HP fraction: 30 of 120 HP gives 0.25. A max HP of 0 gives an
		// empty gauge instead of a division by zero.
		float per = (enemy.WMaxHp > 0f) ? enemy.currentHp / enemy.WMaxHp : 0f;
		mHpGauge.transform.localScale = new Vector3(per, 1f, 1f);
	}

	public void MakeTurnNumUI()
	{
		if (mTurnNum == null)
		{
			mTurnNum = Util.CreateLabel("TurnNum", gameObject, GameMain.LoadFont());
			Util.SetLabelInfo(mTurnNum, string.Empty, mDepth + 1, new Vector3(0f, TURNNUM_Y, 0f), 20, 0, 0, UIWidget.Pivot.Center);
		}
		SyncTurnNumUI();
	}

	// 攻撃までのターン数を出す(あと1ターンの危険表示中は赤)
	public void SyncTurnNumUI()
	{
		if (mTurnNum == null)
		{
			return;
		}
		Util.SetLabelText(mTurnNum, enemy.atkTurnNum.ToString());
		// The label turns red only while the crisis effect is on, between
		// StartCrisisEffectTurnNumUI and StopCrisisEffectTurnNumUI.
		Util.SetLabelColor(mTurnNum, mCrisis ? Color.red : Color.white);
	}

	public void StartCrisisEffectTurnNumUI()
	{
		mCrisis = true;
		SyncTurnNumUI();
	}

	public void StopCrisisEffectTurnNumUI()
	{
		mCrisis = false;
		SyncTurnNumUI();
	}

	public void SetMouseCallback(UIEventListener.BoolDelegate _onpress, UIEventListener.VectorDelegate _ondrag)
	{
		mUIEventListener.onPress = _onpress;
		mUIEventListener.onDrag = _ondrag;
	}
}

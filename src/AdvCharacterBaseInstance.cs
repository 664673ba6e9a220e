/*
 * Holds the battle state shared by characters built on a speed-driven sprite: a status manager,
 * per-skill damage, target and drop-change lists, and a shader override. Status queries and the
 * attack and defense rate helpers read status entities, while subclasses fill in the empty hit,
 * recover and effect hooks. CollectSkillTarget picks up to a given number of targets at random,
 * preferring those without the listed statuses, and returns them in their original order. Start
 * points the update delegate at UD_Normal, so it stays null until Start has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdvCharacterBaseInstance : SimpleSpeedSprite
{
	protected delegate void UpdateFunc();

	protected AdvCharacterStatusManager mStatusManager;
	protected UpdateFunc updateFunc = null;

	public AdvStatusDisplay StatusDisplay;

	// ダメージリスト.
	// 複数ダメージとすでに発生したダメージ加算用にリストとして保持している.
	protected List<AdvDamage> mSkillDamageList = null;

	// スキル対象ダメージ敵.
	protected List<AdvEnemyInstance> mSkillEnemyTargets = null;

	// スキル対象回復キャラ.
	protected List<AdvCharacterInstance> mSkillPlayerTargets = null;

	// スキル変化ドロップ.
	protected List<Def.TILE_FORM> mDropChangeList = null;
	protected int mDropChangeNum = 0;

	// スキルタイマー.
	protected float mSkillTime = 0;

	// シェーダ.
	protected Shader _targetShader = null;

	// 対応するアニメーション.
	protected AdvSkillAnimeData.SkillAnimeCase mCurrentAnimeCase =
		AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK;

	/// <summary>
	/// Falls back to GameMain.DefaultShader while no shader is set, so assigning null brings the
	/// default back.
	/// </summary>
	public Shader TargetShader
	{
		set
		{
			_targetShader = value;
		}
		get
		{
			if (_targetShader != null)
			{
				return _targetShader;
			}
			return GameMain.DefaultShader;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		updateFunc = UD_Normal;
	}

	public override void Init()
	{
		base.Init();
	}

	protected override void Update()
	{
		base.Update();
	}
	
	/// <summary>
	/// スキル初期化.
	/// 各キャラクタごと.
	/// </summary>
	protected virtual void InitSkillUpdate()
	{
		ClearDamageList();
	}

	/// <summary>
	/// スキルダメージリストクリア.
	/// </summary>
	protected void ClearDamageList()
	{
		// Creates the list on first use, so after this call callers can rely on an empty, non-null
		// list; InitSkillUpdate runs it at the start of each skill.
		if (mSkillDamageList == null)
		{
			mSkillDamageList = new List<AdvDamage>();
		}

		if (mSkillDamageList.Count > 0)
		{
			while (mSkillDamageList.Count > 0) mSkillDamageList.RemoveAt(0);

			mSkillDamageList.Clear();
		}
	}

	/// <summary>
    /// ダメージを受けた.
    /// ダメージを確定させる.
    /// </summary>
    /// <param name="_damage">受けたダメージ</param>
    /// <param name="_ofst">位置</param>
    public virtual void HitDamage(AdvDamage _damage, Vector3 _ofst, bool _big = false)
    {
    }

	public virtual void HitSkillStatus(AdvDamage _damage, Vector3 _ofst, bool _big = false)
	{
	}

	public virtual void SetDamageEffect()
	{
	}

	/// <summary>
	/// HPを回復する.
	/// </summary>
	/// <param name="_adder"></param>
	public virtual void Recover(float _adder)
	{
	}

	/// <summary>
	/// ターンエンドステータス更新.
	/// </summary>
	public virtual void TurnEndStatusCheck()
	{
		// mStatusManager must already be assigned, as it is used here without a null check; the
		// status check runs before the cache is cleared, then the display is reset.
		mStatusManager.StatusCheck();
		mStatusManager.CacheClear();

		if (StatusDisplay != null)
		{
			StatusDisplay.DisplayReset();
		}
	}

	/// <summary>
	/// 指定したステータスがあるか.
	/// </summary>
	/// <param name="status"></param>
	/// <returns></returns>
	public bool HasStatus(AdvCharacterStatusManager.AdvStatus status)
	{
		// Returns false when no status manager exists; otherwise scans StatusList and stops at the
		// first entry with the requested status.
		bool ret = false;
		if (mStatusManager != null)
		{
			for (int i = 0; i < mStatusManager.StatusList.Count; i++)
			{
				if (mStatusManager.StatusList[i].Status == status)
				{
					ret = true;
					break;
				}
			}
		}
		return ret;
	}

	public virtual List<GameObject> SetSkillEffect(GameObject _tg, AdvDamage _damage, float _delaytime, AdvSkillAnimeData.SkillAnimeCase a_case, bool a_last = false)
	{
		return null;
	}

	#region Effect管理

	/// <summary>
	/// 攻撃ステータス加算計算.
	/// </summary>
	/// <param name="a_list"></param>
	/// <returns></returns>
	protected float GetAtkStatusRate(List<AdvCharacterStatusManager.AdvStatusEntity> a_list)
	{
		// Adds ATTACK_UP effects and subtracts ATTACK_DOWN ones, ignoring other statuses; e.g. up
		// 30 and down 10 give 20, and an empty list gives 0.
		float  ret = 0;

		for (int i = 0; i < a_list.Count; i++)
		{
			AdvCharacterStatusManager.AdvStatusEntity entity = a_list[i];

			switch (entity.Status)
			{
			case AdvCharacterStatusManager.AdvStatus.ATTACK_UP:
				{
					ret += entity.Effective;
				}
				break;
			case AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN:
				{
					ret -= entity.Effective;
				}
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// 防御ステータス加算.
	/// </summary>
	/// <param name="a_list"></param>
	/// <returns></returns>
	protected float GetDefStatusRate(List<AdvCharacterStatusManager.AdvStatusEntity> a_list)
	{
		float ret = 0;

		for (int i = 0; i < a_list.Count; i++)
		{
			AdvCharacterStatusManager.AdvStatusEntity entity = a_list[i];
			bool isbreak = false;

			switch (entity.Status)
			{
			// DEFENSE_0 overrides everything: it sets -100 and ends the scan, so earlier sums are
			// discarded and later entries are never read; e.g. DEFENSE_UP 20, DEFENSE_0,
			// DEFENSE_UP 50 gives -100.
			case AdvCharacterStatusManager.AdvStatus.DEFENSE_0:
				{
					ret = -100;
					isbreak = true;
				}
				break;
			case AdvCharacterStatusManager.AdvStatus.DEFENSE_UP:
				{
					ret += entity.Effective;
				}
				break;
			case AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN:
				{
					ret -= entity.Effective;
				}
				break;
			}

			if (isbreak)
			{
				break;
			}
		}
		return ret;
	}

	protected virtual void UD_Normal()
	{
	}

	#endregion

	// 攻撃対象収集.
	protected T[] CollectSkillTarget<T>(int num, bool descending_order, AdvCharacterStatusManager.AdvStatusEntity[] status, T top_priority, params T[] data) where T : AdvCharacterBaseInstance
	{
		// Chosen targets are keyed by their index in data, so each pick stays unique and the
		// result can be sorted back into data order.
		Dictionary<int, T> temp_dic = new Dictionary<int, T>();
		Dictionary<int, T> nomal_list = new Dictionary<int, T>();
		Dictionary<int, T> attack_list = new Dictionary<int, T>();
		int cnt = 0;
		// Null data yields an empty array; otherwise each candidate goes to attack_list if it has
		// any status in status, else to nomal_list, so status must be non-null here.
		if (data != null)
		{
			for (int i = 0; i < data.Length; i++)
			{
				bool Normal_flg = true;
				for (int j = 0; j < status.Length; j++)
				{
					if (data[i].HasStatus(status[j].Status))
					{
						attack_list.Add(i, data[i]);
						Normal_flg = false;
						break;
					}
				}
				if (Normal_flg)
				{
					nomal_list.Add(i, data[i]);
				}
			}
			//最優先ターゲットの確認.
			if (top_priority != null)
			{
				// The top-priority target is taken first from whichever pool holds it and counts
				// toward num; if it is not in data, nothing is taken.
				if (nomal_list.Any((n) => { return n.Value == top_priority; }))
				{
					var kvp = nomal_list.FirstOrDefault((n) => { return n.Value == top_priority; });
					temp_dic.Add(kvp.Key, kvp.Value);
					nomal_list.Remove(kvp.Key);
					cnt++;
				}
				else if (attack_list.Any((n) => { return n.Value == top_priority; }))
				{
					var kvp = attack_list.FirstOrDefault((n) => { return n.Value == top_priority; });
					temp_dic.Add(kvp.Key, kvp.Value);
					attack_list.Remove(kvp.Key);
					cnt++;
				}
			}
		}

		// Pass 0 draws from targets without the listed statuses and pass 1 from those with them,
		// so the second pool is used only when the first cannot fill num.
		for (int i = 0; i < 2; i++)
		{
			if (i == 0 && nomal_list.Count <= 0)
			{
				//プラスステータスなしの敵が0なら抜ける.
				continue;
			}

			if (i == 1 && attack_list.Count <= 0)
			{
				//プラスステータスありの敵が0なら抜ける.
				continue;
			}

			if (cnt >= num)
			{
				//AddされたCountと指定されているNumが同じなら抜ける.
				break;
			}

			for (int j = cnt; j < num; j++)
			{
				if (i == 0)
				{
					if (nomal_list.Count <= 0)
					{
						break;//プラスステータスなしの敵がいなくなったら終わる.
					}
					// Range with int arguments excludes the upper bound, so for 3 keys it returns
					// 0..299 and dividing by 100 gives index 0, 1 or 2 with equal chance.
					int rnd_tgt = UnityEngine.Random.Range(0, nomal_list.Keys.Count * 100) / 100;
					int rnd_Key = nomal_list.Keys.ToArray()[rnd_tgt];
					temp_dic.Add(rnd_Key, nomal_list[rnd_Key]);
					nomal_list.Remove(rnd_Key);
				}
				else if (i == 1)
				{
					if (attack_list.Count <= 0)
					{
						break;//プラスステータスありの敵がいなくたたら終わる.
					}
					int rnd_tgt = UnityEngine.Random.Range(0, attack_list.Keys.Count * 100) / 100;
					int rnd_Key = attack_list.Keys.ToArray()[rnd_tgt];
					temp_dic.Add(rnd_Key, attack_list[rnd_Key]);
					attack_list.Remove(rnd_Key);
				}
				cnt++;
			}
		}
		nomal_list.Clear();
		nomal_list = null;
		attack_list.Clear();
		attack_list = null;

		// Sorting by original index, ascending or descending, makes the result order independent
		// of the random draw order.
		if (descending_order)
		{
			return temp_dic.OrderByDescending(n => n.Key).Select(n => n.Value).ToArray();
		}
		return temp_dic.OrderBy(n => n.Key).Select(n => n.Value).ToArray();
	}
}

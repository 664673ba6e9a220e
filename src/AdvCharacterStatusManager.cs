/*
 * Holds the status effects on one character and derives two views from them. AddStatus rejects an
 * entry equal to one already held and clears both cached views. StatusCheck, run at turn end,
 * counts down timed effects and drops the expired ones. GetInvocationStatus keeps, for each status
 * kind, the entry that ComparePriority ranks strongest, while GetDisplayStatus keeps the one with
 * the most turns left; each result is cached until the next CacheClear.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvCharacterStatusManager
{
	public List<AdvStatusEntity> StatusList = new List<AdvStatusEntity>();

	/// <summary>
	/// Null means the view must be rebuilt; with no statuses held, the getters return null.
	/// </summary>
	public List<AdvStatusEntity> CacheStatusList;
	public List<AdvStatusEntity> CacheDisplayStatusList;

	public bool HasStatus()
	{
		return 0 < StatusList.Count;
	}

	public void CacheClear()
	{
		CacheStatusList = null;
		CacheDisplayStatusList = null;
	}

	public void AddStatus(AdvStatusEntity a_entity)
	{
		bool _is_equal = false;
		// Equal means same status, same remaining turns and effect values within 0.001; a
		// duplicate is dropped without touching the caches.
		for (int i = 0; i < StatusList.Count; i++)
		{
			_is_equal = StatusList[i].CompareEqual(a_entity);

			if (_is_equal)
				break;
		}

		if (_is_equal)
			return;
		
		StatusList.Add(a_entity);

		CacheClear();
	}

	/// <summary>
	/// ターン終了時に、所持スタータス毎の効果時間を更新する
	/// 効果終了したら削除
	/// </summary>
	public void StatusCheck()
	{
		// Expired entries are gathered first and removed afterwards, so removal does not shift
		// indices during the scan. Remove finds them by reference, since Equals is not overridden
		// here.
		List<AdvStatusEntity> _delete_list = new List<AdvStatusEntity>();
		for (int i = 0; i < StatusList.Count; i++)
		{
			if (StatusList[i].TurnEnd())
			{
				_delete_list.Add(StatusList[i]);
			}
		}

		for (int i = 0; i < _delete_list.Count; i++)
		{
			StatusList.Remove(_delete_list[i]);
		}
	}

	public List<AdvStatusEntity> GetInvocationStatus()
	{
		if (CacheStatusList == null && 0 < StatusList.Count)
		{
			//ステータス情報の種類がかぶったら、
			//大きい方を残す
			Dictionary<AdvStatus, AdvStatusEntity> _work_dic = new Dictionary<AdvStatus, AdvStatusEntity>();
			for (int i = 0; i < StatusList.Count; i++)
			{
				AdvStatusEntity _current_status = StatusList[i];
				// The held entries themselves are returned, not copies. E.g. ATTACK_UP at 1.5 for
				// 3 turns and at 1.2 for 5 turns keeps the 1.5 entry.
				if (!_work_dic.ContainsKey(_current_status.Status))
				{
					_work_dic.Add(_current_status.Status, _current_status);
				}
				else
				{
					AdvStatusEntity _status = _work_dic[_current_status.Status];
					bool _is_high_priority = _current_status.ComparePriority(_status);
					if (_is_high_priority)
					{
						_work_dic[_current_status.Status] = _current_status;
					}
				}
			}
			
			if (0 < _work_dic.Count)
				CacheStatusList = new List<AdvStatusEntity>(_work_dic.Values);
		}

		return CacheStatusList;
	}

	public List<AdvStatusEntity> GetDisplayStatus()
	{
		if (CacheDisplayStatusList == null && 0 < StatusList.Count)
		{
			//同じ種類なら、効果時間が一番長いものに向ける
			Dictionary<AdvStatus, AdvStatusEntity> _work_dic = new Dictionary<AdvStatus, AdvStatusEntity>();

			for (int i = 0; i < StatusList.Count; i++)
			{
				AdvStatusEntity _current_status = StatusList[i];
				if (!_work_dic.ContainsKey(_current_status.Status))
				{
					// Copies are made, so the display list cannot change held entries, and each
					// copy's MaxRemainTurn equals its current RemainTurn. With the same example
					// the 5-turn, 1.2 entry is kept; on a tie the first one stays.
					_work_dic.Add(_current_status.Status, new AdvStatusEntity(_current_status.Status, _current_status.RemainTurn, _current_status.Effective));
				}
				else
				{
					AdvStatusEntity _status = _work_dic[_current_status.Status];
					if (_status.RemainTurn < _current_status.RemainTurn)
					{
						_work_dic[_current_status.Status] = new AdvStatusEntity(_current_status.Status, _current_status.RemainTurn, _current_status.Effective);
					}
				}
			}
			
			if (0 < _work_dic.Count)
				CacheDisplayStatusList = new List<AdvStatusEntity>(_work_dic.Values);
		}
		return CacheDisplayStatusList;
	}

	public enum AdvStatus
	{
		NONE = 0,
		ATTACK_UP = 1,
		DEFENSE_UP = 2,
		ATTACK_DOWN = 3,
		DEFENSE_DOWN = 4,
		DEFENSE_0 = 5,
		SLEEP = 6,
		PARALYSIS = 7,
		POISON = 8,
		CONFUSION = 9,
		SILENCE = 10,
		DOOM = 11,
		STAN = 12,
		RED_DOWN = 13,
		GREEN_DOWN = 14,
		BLUE_DOWN = 15,
		YELLOW_DOWN = 16,
		PURPLE_DOWN = 17,
		AUTO_RECOVER = 18,
		AUTO_FEVER_UP = 19,
	}

	public class AdvStatusEntity : System.ICloneable
	{
		public AdvStatusEntity(AdvStatus a_status, int a_remain, float a_effective)
		{
			Status = a_status;
			RemainTurn = a_remain;
			// MaxRemainTurn records the starting turn count.
			MaxRemainTurn = RemainTurn;
			Effective = a_effective;
		}

		object System.ICloneable.Clone()
		{
			return Clone();
		}

		public AdvStatus Status { get; private set; }
		public int RemainTurn { get; private set; }
		public int MaxRemainTurn { get; private set; }
		public float Effective { get; private set; }
		

		public AdvStatusEntity Clone()
		{
			// MemberwiseClone copies the four value-type properties, so the copy is independent of
			// the original.
			return MemberwiseClone() as AdvStatusEntity;
		}

		/**
		 * ターンエンドでターン進行する種類かどうかを判定して、対象いたら進める
		 * */
		public bool TurnEnd()
		{
			bool _is_delete = false;
			// Only ATTACK_UP, DEFENSE_UP, ATTACK_DOWN, DEFENSE_DOWN and STAN count down, so other
			// statuses never expire here. E.g. RemainTurn 1 becomes 0 and the entry is flagged for
			// removal.
			switch (Status)
			{
				case AdvStatus.ATTACK_UP:
				case AdvStatus.DEFENSE_UP:
				case AdvStatus.ATTACK_DOWN:
				case AdvStatus.DEFENSE_DOWN:
				case AdvStatus.STAN:
					RemainTurn--;
					if (RemainTurn <= 0)
					{
						_is_delete = true;
					}
					break;
			}

			return _is_delete;
		}

		/**
		 * アタック時に削除が必要なものか判定する
		 * 削除が必要ならば、true
		 * */
		public bool AttackDelete(AdvSkillData.EFFECTIVETYPE a_skilltype)
		{
			bool _is_delete = false;
			// Only SLEEP gives true, whatever skill type is passed.
			switch (Status)
			{
				case AdvStatus.SLEEP:
					_is_delete = true;
					break;
			}
			return _is_delete;
		}

		/// <summary>
		/// ステータスの強さを比較する
		/// 自分の方が強いなら、true
		/// </summary>
		public bool ComparePriority(AdvStatusEntity a_compare)
		{
			bool _is_less_priority = false;
            // Entries of different status never outrank each other. True when this effect is
            // larger, or when the effects are within 0.001 and this one has more turns left.
            if (Status == a_compare.Status)
            {
                if(Effective > a_compare.Effective)
				{
                    _is_less_priority = true;
                }
                else if (Mathf.Abs(Effective - a_compare.Effective) <= 0.001f && RemainTurn > a_compare.RemainTurn)
                {
                    _is_less_priority = true;
                }
            }

			return _is_less_priority;
		}

		public bool CompareEqual(AdvStatusEntity a_compare)
		{
			bool _is_equal = false;
			if (Status == a_compare.Status
				&& RemainTurn == a_compare.RemainTurn
				&& Mathf.Abs(Effective - a_compare.Effective) <= 0.001f)
			{
				_is_equal = true;
			}

			return _is_equal;
		}
	}




}

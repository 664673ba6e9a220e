/*
 * Player members for partner levels, item counts, the user number and the per-series playable
 * level, all reading and writing the saved PlayerData. A partner counts as owned when its stored
 * level is above zero. Levels written through SetCompanionLevel are clamped to at least 1, so that
 * path always leaves the partner owned.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	Player.CompanionsAndLevels.cs
 *	@brief	プレイヤーのうちデバッグダイアログが使う分: パートナーの開放とレベル、
 *			アイテム数、ユーザー番号、遊べる最大レベル、相手ごとの送信記録
 */
//---------------------------------------------------------------------------
public partial class Player
{
	/**	相手のユーザー番号 → こちらから送ったものの記録(保存データの分)	*/
	public Dictionary<int, PlayerSendData> SendInfo
	{
		get { return Data.SendInfo; }
	}

	/**	パートナーを持っているか(レベルが 1 以上)	*/
	public bool IsCompanionUnlock(int a_index)
	{
		return GetCompanionLevel(a_index) > 0;
	}

	/**	パートナーを持った状態(レベル 1)にする	*/
	public void UnlockCompanion(int a_index)
	{
		if (!IsCompanionUnlock(a_index))
		{
			Data.CompanionLevel[a_index] = 1;
		}
	}

	/**	パートナーのレベルを決める(1 から Constants.MAX_CHARA_LEVEL まで)	*/
	public void SetCompanionLevel(int a_index, int a_level)
	{
		// For example, an a_level of 0 or -3 stores 1.
		Data.CompanionLevel[a_index] = System.Math.Max(1, System.Math.Min(a_level, Constants.MAX_CHARA_LEVEL));
	}

	/**	パートナーのレベルを a_num 上げる(Constants.MAX_CHARA_LEVEL で止まる)	*/
	public void AddCompanionLevel(int a_index, int a_num)
	{
		// An unowned partner reads as level 0, so adding 0 still stores 1 and unlocks it.
		SetCompanionLevel(a_index, GetCompanionLevel(a_index) + a_num);
	}

	/**	パートナーの経験値を無くす(持っていればレベル 1 に戻る)	*/
	public void ClearCompanionXP(int a_index)
	{
		if (IsCompanionUnlock(a_index))
		{
			Data.CompanionLevel[a_index] = 1;
		}
	}

	/**	アイテムの所持数を決める	*/
	public void SetItemCount(Def.ITEM_CATEGORY a_category, int a_id, int a_num)
	{
		Dictionary<int, int> items;
		// The per-category dictionary is created on first write, so the Sub and Add helpers work
		// on categories not seen before.
		if (!Data.ItemCount.TryGetValue(a_category, out items))
		{
			items = new Dictionary<int, int>();
			Data.ItemCount[a_category] = items;
		}
		items[a_id] = a_num;
	}

	/**	サーバーのユーザー番号を決める	*/
	public void SetUUID(int a_uuid)
	{
		Data.UUID = a_uuid;
	}

	/**	今のシリーズの遊べる最大レベル(記録が無ければ 1-0)	*/
	public int PlayableMaxLevel
	{
		get
		{
			foreach (PlayStageParam param in Data.PlayStage)
			{
				if (param.Series == (int)Data.CurrentSeries)
				{
					return param.Level;
				}
			}
			return Def.GetStageNo(1, 0);
		}
	}

	/**	シリーズの遊べる最大レベルを決める	*/
	public void SetPlayableMaxLevel(Def.SERIES a_series, int a_level)
	{
		// Updates the first entry for the series or appends one, keeping one entry per series; the
		// new level replaces the old one even when lower.
		foreach (PlayStageParam param in Data.PlayStage)
		{
			if (param.Series == (int)a_series)
			{
				param.Level = a_level;
				return;
			}
		}
		PlayStageParam add = new PlayStageParam();
		add.Series = (int)a_series;
		add.Level = a_level;
		Data.PlayStage.Add(add);
	}
}

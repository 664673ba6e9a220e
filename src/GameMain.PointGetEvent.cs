/*
 * Serves dungeon selection and point-get events. It filters the dungeon table by category, places
 * the reward gauge from the event's total points and its sorted reward thresholds, rolls for a
 * bonus enemy, fills in missing save entries and sends the quest-start request. Each gauge and
 * reward method rebuilds the sorted threshold list from mAdvPointGetEventDataDict and reads the
 * total from mAdvEventPointDict on every call. Network_AdvQuestStart clears its static result
 * flags first. The reply then sets the succeed flag, then the error code and last the done flag,
 * so callers poll mAdvQuestStartCheckDone.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.PointGetEvent.cs
	@brief	GameMain のダンジョン選択とポイント獲得イベントの部分
			(ダンジョンの一覧、ポイントゲージと報酬、ボーナスの敵、クエスト開始の通信)
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	//--- ボーナスの敵(ポイント獲得イベントで波に入れる敵) ---
	public class BonusEnemyInfo
	{
		public int mEnemyId;
		public int mLevel;
	}

	// クエスト開始の通信の結果(Network_AdvQuestStart が設定する)
	public static bool mAdvQuestStartCheckDone = false;
	public static bool mAdvQuestStartSucceed = false;
	public static Server.ErrorCode mAdvQuestStartErrorCode = Server.ErrorCode.SUCCESS;

	// 前のプレイで得たイベントのポイント(イベントの id で引く。ダンジョン選択がゲージを動かして 0 にする)
	public Dictionary<int, int> mAfterEventPointDict = new Dictionary<int, int>();
	// 遊ぶステージにボーナスの敵が入ったか
	public bool mIsBonusChar = false;
	// 遊ぶステージの初回クリア報酬のキャラクター(無ければ null)
	public AdvCharacterData mFirstClearRewardCharaData = null;
	// デバッグ: ダンジョン選択に難易度を出す / スキルをいつでも使える
	public bool mDebugAdvShowStageInfo = false;
	public bool mDebugAdvSkillAlwaysUse = false;

	//------------------------------------------------------------------------------
	/**
		@brief	難易度 a_difficulty の通常のダンジョン(イベントでないもの)
	*/
	//------------------------------------------------------------------------------
	public List<AdvDungeonData> GetDungeonListForDifficulty(int a_difficulty)
	{
		List<AdvDungeonData> list = new List<AdvDungeonData>();
		foreach (AdvDungeonData d in mAdvDungeonData.Values)
		{
			// Keeps only CATEGORY_NORMAL dungeons whose difficulty matches exactly. With no match
			// the result is an empty list, not null, unlike GetEventDungeonList.
			if (d.eventType == (int)Def.AdvDungeonCategory.CATEGORY_NORMAL && d.difficulty == a_difficulty)
			{
				list.Add(d);
			}
		}
		return list;
	}

	// イベント a_eventId のダンジョン。無ければ null
	public List<AdvDungeonData> GetEventDungeonList(short a_eventId)
	{
		List<AdvDungeonData> list = new List<AdvDungeonData>();
		foreach (AdvDungeonData d in mAdvDungeonData.Values)
		{
			// Any category other than normal counts as an event dungeon. The order follows the
			// dictionary's enumeration.
			if (d.eventType != (int)Def.AdvDungeonCategory.CATEGORY_NORMAL && d.eventId == a_eventId)
			{
				list.Add(d);
			}
		}
		// An empty result becomes null, so callers must check for null rather than for Count == 0.
		return (list.Count > 0) ? list : null;
	}

	//--- ポイント獲得イベントのポイントと報酬 ---
	// イベントの合計ポイント
	public int GetTotalPoint(short a_eventId)
	{
		int point;
		// On a miss, TryGetValue leaves point at 0, so an unknown event reads as zero points.
		mAdvEventPointDict.TryGetValue(a_eventId, out point);
		return point;
	}

	// 報酬のポイント(小さい順)。表が無ければ空
	private List<int> GetPGEventRewardPoints(short a_eventId)
	{
		List<int> points = new List<int>();
		AdvPointGetEventData ev;
		if (mAdvPointGetEventDataDict.TryGetValue(a_eventId, out ev))
		{
			// The keys of the reward dictionary are the point thresholds. Sorting them puts them
			// in ascending order for the gauge walks below.
			points.AddRange(ev.mPGEvRewardDataDict.Keys);
		}
		points.Sort();
		return points;
	}

	// 報酬を全部得るポイントに届いたか
	public bool CheckPGEventIsCompleted(short a_eventId)
	{
		List<int> points = GetPGEventRewardPoints(a_eventId);
		// Complete means the total has reached the largest threshold. With thresholds 100, 300 and
		// 600, a total of 600 is complete and 599 is not. An event with no rewards is never
		// complete.
		return points.Count > 0 && GetTotalPoint(a_eventId) >= points[points.Count - 1];
	}

	// ゲージ: 前の報酬からのポイント / 前の報酬から次の報酬までのポイント
	public int GetGaugeNowPoint(short a_eventId)
	{
		// With thresholds 100, 300 and 600 and a total of 350, the base is 300, so the gauge shows
		// 50.
		return GetTotalPoint(a_eventId) - GetGaugeBasePoint(a_eventId);
	}

	public int GetGaugeMaxPoint(short a_eventId)
	{
		int total = GetTotalPoint(a_eventId);
		foreach (int p in GetPGEventRewardPoints(a_eventId))
		{
			if (p > total)
			{
				// The first threshold above the total sets the gauge's end. With a total of 350
				// that is 600, so the max is 600 - 300 = 300 and the gauge reads 50/300.
				return p - GetGaugeBasePoint(a_eventId);
			}
		}
		// Returns 1, not 0, once no threshold lies above the total (all rewards reached, or none
		// defined), so a now/max ratio stays defined.
		return 1;
	}

	private int GetGaugeBasePoint(short a_eventId)
	{
		int total = GetTotalPoint(a_eventId);
		// Below the first threshold the base stays 0. A total of 50 against a first threshold of
		// 100 gives a gauge of 50/100.
		int basePoint = 0;
		foreach (int p in GetPGEventRewardPoints(a_eventId))
		{
			if (p <= total)
			{
				// The list is ascending, so the last threshold at or below the total is the one
				// that remains.
				basePoint = p;
			}
		}
		return basePoint;
	}

	// 次に得る報酬 / 最後に得た報酬。無ければ null
	public AdvRewardListData NextGetItemReward(short a_eventId)
	{
		int total = GetTotalPoint(a_eventId);
		foreach (int p in GetPGEventRewardPoints(a_eventId))
		{
			if (p > total)
			{
				// The threshold came from this event's reward keys, so both dictionary lookups
				// find an entry. GetRewardListData still returns null for an unknown reward ID.
				return GetRewardListData(mAdvPointGetEventDataDict[a_eventId].mPGEvRewardDataDict[p]);
			}
		}
		return null;
	}

	public AdvRewardListData LastGetItemReward(short a_eventId)
	{
		int total = GetTotalPoint(a_eventId);
		AdvRewardListData last = null;
		foreach (int p in GetPGEventRewardPoints(a_eventId))
		{
			if (p <= total)
			{
				// Each threshold reached overwrites the last one, so the reward for the highest
				// reached threshold is returned.
				last = GetRewardListData(mAdvPointGetEventDataDict[a_eventId].mPGEvRewardDataDict[p]);
			}
		}
		return last;
	}

	// 負けた時の案内のバナー(読み込めていなければ null)
	public Texture2D GetLoseBanner(short a_eventId)
	{
		LinkBannerSetting setting;
		Texture2D banner;
		// Only the first entry of the banner setting is used, and its Param is the key into the
		// loaded textures.
		if (mPGEventLoseBanner.TryGetValue(a_eventId, out setting) && setting.BannerList.Count > 0
			&& mPGEventBannerDict.TryGetValue(setting.BannerList[0].Param, out banner))
		{
			return banner;
		}
		return null;
	}

	//--- ポイント獲得イベントのダンジョンの保存データ ---
	public int GetPGEventDungeonSaveData_FirstAreaStartCount(int a_dungeonIndex)
	{
		return GetPGEventDungeonSaveData(a_dungeonIndex).mFirstAreaStartCount;
	}

	public int GetPGEventDungeonSaveData_OpenBonusCount(int a_dungeonIndex)
	{
		return GetPGEventDungeonSaveData(a_dungeonIndex).mOpenBonusCount;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	ステージ a_stageIndex にボーナスの敵が出るか。出る確率(ステージの確率とダンジョンで
				貯めた確率)で引き、出るならその敵、出なければ null。mIsBonusChar に結果を置く
	*/
	//------------------------------------------------------------------------------
	public BonusEnemyInfo GetBonusEnemyInfo(short a_eventId, int a_stageIndex, int a_dungeonIndex)
	{
		// Cleared first, so a missing event or stage, or a failed roll, leaves the flag false.
		mIsBonusChar = false;
		AdvPointGetEventData ev;
		AdvPointGetEventData.PointGetEventStageData stage;
		if (!mAdvPointGetEventDataDict.TryGetValue(a_eventId, out ev) || !ev.mPGEvStageDataDict.TryGetValue(a_stageIndex, out stage))
		{
			return null;
		}
		// The stage's base chance and the dungeon's saved bonus are added together, e.g. 0.05 +
		// 0.10 = 0.15.
		float probability = stage.mBonusProbability + GetPGEventDungeonSaveData(a_dungeonIndex).mAddedBonusProbability;
		// A roll of 0.12 against 0.15 spawns the enemy and 0.2 does not. A total of 0 never spawns
		// one.
		if (Random.value >= probability)
		{
			return null;
		}
		BonusEnemyInfo info = new BonusEnemyInfo();
		info.mEnemyId = stage.mEnemyId;
		info.mLevel = stage.mEnemyLvl;
		mIsBonusChar = true;
		return info;
	}

	// まだ保存データの無いダンジョンとステージ(初めて見る、やり直しで消した)に空の保存データを作る
	public void AddMissingAdvSaveData()
	{
		// Needs mPlayer.AdvSaveData to be set. LoadAdvSaveData assigns it before calling this.
		AdvSaveData adv = mPlayer.AdvSaveData;
		foreach (AdvDungeonData d in mAdvDungeonData.Values)
		{
			// Existing entries are left alone. Only dungeons missing from the save get a blank
			// entry, stamped with their index.
			if (!adv.AdvDungeonSaveDatas.ContainsKey(d.index))
			{
				AdvDungeonSaveData save = new AdvDungeonSaveData();
				save.mDungeon = d.index;
				adv.AdvDungeonSaveDatas[d.index] = save;
			}
		}
		foreach (AdvStageData st in mAdvStageDataDict.Values)
		{
			if (!adv.AdvStageSaveDatas.ContainsKey(st.index))
			{
				// Stage entries are keyed by the stage table's index, the same way as dungeons.
				adv.AdvStageSaveDatas[st.index] = new AdvStageSaveData();
			}
		}
	}

	// 報酬の名前(種類と中身の番号の文言)
	public string GetItemName(Def.ITEM_CATEGORY a_category, int a_kind)
	{
		// The localization key joins the category's integer value and the kind, e.g. category 3
		// and kind 7 give "ItemName_3_7".
		return Localization.Get(string.Format("ItemName_{0}_{1}", (int)a_category, a_kind));
	}

	//------------------------------------------------------------------------------
	/**
		@brief	クエスト開始を知らせる(ステージ、初回クリア報酬、落とす報酬)
	*/
	//------------------------------------------------------------------------------
	public bool Network_AdvQuestStart(int a_stageIndex, int[] a_firstClearRewards, int[] a_dropRewards)
	{
		// Cleared before sending. If the request cannot be sent, NetworkRequest runs the callback
		// at once with ERROR.
		mAdvQuestStartCheckDone = false;
		mAdvQuestStartSucceed = false;
		// A null drop list is sent as an empty list. The first-clear array must not be null,
		// because the List<int> constructor throws on null.
		return NetworkRequest(Server.EventType.ADV_QUEST_START, "adv/quest/start",
			NetworkParam("stage", a_stageIndex, "first_clear_rewards", new List<int>(a_firstClearRewards), "drop_rewards", new List<int>(a_dropRewards ?? new int[0])),
			null,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				// The done flag is written last, so a poller that sees it true also sees the final
				// result and error code.
				mAdvQuestStartSucceed = a_succeed;
				mAdvQuestStartErrorCode = a_code;
				mAdvQuestStartCheckDone = true;
			});
	}
}

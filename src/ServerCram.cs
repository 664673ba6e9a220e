/*
 * Sends analytics records and does not wait for a reply. Each public method lays out its arguments
 * as alternating names and values and hands them to Send, which builds the parameter dictionary
 * and posts it through Server.Request with no handler. The returned bool only tells whether the
 * post was started. GetLevelArrayString and GetAdvSaveDataInfo are helpers that build level lists
 * as strings from player and adventure data.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	ServerCram.cs
	@brief	プレイヤーの行動の記録をサーバーへ送る(API "cram/<記録の名前>")。
			答えは待たず、結果も使わない。
*/
//------------------------------------------------------------------------------
public class ServerCram
{
	// 記録を送る。a_values は名前と値を交互に並べる
	private static bool Send(string a_name, params object[] a_values)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// Pairs are read two at a time, so a trailing name with no value is dropped; each name
		// must be a string, or the cast throws.
		for (int i = 0; i + 1 < a_values.Length; i += 2)
		{
			// A repeated name keeps its last value.
			param[(string)a_values[i]] = a_values[i + 1];
		}
		// Server.Request then adds the device and user identifiers, so each record carries them
		// without listing them here.
		return Server.Request(Server.EventType.SEND_CRAM, "cram/" + a_name, param, null);
	}

	// 起動してサーバーとの最初の通信を終えた
	public static bool SendStart()
	{
		// The start record has no fields of its own.
		return Send("start");
	}

	// データを作り直した(引き継ぎの確認)。a_reason は作り直した理由、古いデータの識別子を送る
	public static bool SendDataTransferDialog(int a_reason, Player a_oldPlayer, PlayerData a_oldData, AdvSaveData a_oldAdvData, string a_oldAuthKey)
	{
		// The old identifiers come from the values stored in ServerCramVariableData, not from the
		// arguments. Only the dollar count is read from the old player, and it is 0 when the
		// player is null. The old save data and auth key are sent as 1 or 0 presence flags.
		return Send("data_transfer_dialog",
			"reason", a_reason,
			"old_uuid", ServerCramVariableData.mLocalUUID,
			"old_hiveid", ServerCramVariableData.mLocalHiveId,
			"old_searchid", ServerCramVariableData.mLocalSearchID,
			"old_dollar", a_oldPlayer != null ? a_oldPlayer.Dollar : 0,
			"old_adv_data", a_oldAdvData != null ? 1 : 0,
			"old_authkey", a_oldAuthKey != null ? 1 : 0);
	}

	// ディープリンクのバナーを押した
	public static bool TapDeepLink(int a_action, int a_pageNo, int a_infoPlace, int a_bannerID, int a_param, int a_count)
	{
		return Send("tap_deeplink", "action", a_action, "page", a_pageNo, "place", a_infoPlace, "banner", a_bannerID, "param", a_param, "count", a_count);
	}

	// アーケードで道具(成長の素)を買った
	public static bool ArcadeGetItem(int a_num, int a_series, int a_level, int a_advSeries, int a_advLevel, int a_category, int a_kind, int a_method, int a_place, int a_advLastStage, int a_advMaxStamina)
	{
		return Send("arcade_get_item", "num", a_num, "series", a_series, "lvl", a_level, "adv_series", a_advSeries, "adv_lvl", a_advLevel,
			"category", a_category, "kind", a_kind, "method", a_method, "place", a_place, "adv_last_stage", a_advLastStage, "adv_max_stamina", a_advMaxStamina);
	}

	// ロードブロックを開けた(a_method は 0 ジェム、1 友達、2 鍵、3 チケット。時刻は UNIX 秒、たどり着いた時刻が無ければ 0)
	public static bool UnlockRoadblock(int a_level, int a_method, int a_time, int a_reachTime, int a_series)
	{
		return Send("unlock_roadblock", "lvl", a_level, "method", a_method, "time", a_time, "reach_time", a_reachTime, "series", a_series);
	}

	// ショップでジェムを使って道具を買った(a_kind は ShopItemDetail.ItemKind)
	public static bool GetBoostInShop(int a_shopItemId, int a_kind, int a_num, int a_gem, int a_place)
	{
		return Send("get_boost_in_shop", "shop_item", a_shopItemId, "kind", a_kind, "num", a_num, "gem", a_gem, "place", a_place);
	}

	// ジェムのセールの案内を閉じた(a_endType 1: ショップへ、0: 閉じた)
	public static bool GemGuidanceDialog(int a_groupID, int a_iapID, int a_startOfferTime, int a_showCount, int a_endType)
	{
		return Send("gem_guidance_dialog", "group", a_groupID, "iapid", a_iapID, "start_offer_time", a_startOfferTime, "show_count", a_showCount, "end_type", a_endType);
	}

	// アーケードのイベントの挑戦ダイアログを閉じた(a_msec は開いていた時間)
	public static bool ArcadeEventChallengeDialogPoint(int a_eventID, int a_dungeonID, int a_advSeries, int a_advLevel, int a_state, int a_msec, int a_advLastStage, int a_advMaxStamina)
	{
		return Send("arcade_event_challenge_dialog", "event", a_eventID, "dungeon", a_dungeonID, "adv_series", a_advSeries, "adv_lvl", a_advLevel,
			"state", a_state, "msec", a_msec, "adv_last_stage", a_advLastStage, "adv_max_stamina", a_advMaxStamina);
	}

	// ポイントイベントの次のコースが開いた(開始回数、合計ポイント、解放ボーナス回数)
	public static bool ArcadeEventCourseUnlockPoint(int a_eventID, int a_courseID, int a_courseStartCount, int a_point, int a_courseBonusCount, int a_advLastStage, int a_advMaxStamina)
	{
		return Send("arcade_event_course_unlock", "event", a_eventID, "course", a_courseID, "course_start_count", a_courseStartCount, "point", a_point,
			"course_bonus_count", a_courseBonusCount, "adv_last_stage", a_advLastStage, "adv_max_stamina", a_advMaxStamina);
	}

	// パートナーを手に入れた・レベルが上がった(a_levelList はパートナーごとのレベルを 36 進の 1 文字ずつ並べたもの)
	public static bool CharacterLevelUP(int a_charaID, int a_series, int a_level, int a_advSeries, int a_advLevel, int a_message, int a_charaLevel, string a_levelList, int a_place)
	{
		// The full level list travels as one string field next to this companion's new level.
		return Send("character_level_up", "chara", a_charaID, "series", a_series, "lvl", a_level, "adv_series", a_advSeries, "adv_lvl", a_advLevel,
			"message", a_message, "chara_lvl", a_charaLevel, "chara_lvl_list", a_levelList, "place", a_place);
	}

	// 案内のダイアログを閉じた(a_endType 1: 案内先へ、0: 閉じた)
	public static bool GuidanceDialog(int a_series, int a_level, int a_advSeries, int a_advLevel, int a_kind, int a_id, int a_place, int a_endType, int a_count)
	{
		return Send("guidance_dialog", "series", a_series, "lvl", a_level, "adv_series", a_advSeries, "adv_lvl", a_advLevel,
			"kind", a_kind, "id", a_id, "place", a_place, "end_type", a_endType, "count", a_count);
	}
	// ラビリンスのステージに負けてコンティニューの案内を閉じた(a_result は 1 ならあきらめた・スキップ、0 ならコンティニュー)
	public static bool LabyrinthEventBuyContinue(int a_stage, int a_eventID, int a_acquireJewel, int a_count, int a_jewelGetChance, int a_result, int a_jewelAmount)
	{
		// Some keys differ from the parameter names, for example acquire_jewel and
		// jewelget_chance.
		return Send("labyrinth_event_buy_continue", "stage", a_stage, "event_id", a_eventID, "acquire_jewel", a_acquireJewel, "count", a_count,
			"jewelget_chance", a_jewelGetChance, "result", a_result, "jewel_amount", a_jewelAmount);
	}

	// ラビリンスのステージの結果(宝石の内訳とダブルアップチャンス)
	public static bool EventLabyrinthResult(int a_stage, int a_eventID, int a_total, int a_inPuzzle, int a_courseBonus, int a_doubleUpChance, int a_firstClear,
		int a_jewelPossession, int a_doubleUpChanceRemain, int a_doubleUpChanceSelect, int a_jewelMagnification, float a_doubleUpRatio, int a_doubleUpChanceHave)
	{
		// The ratio is the only float value among these records and is sent as a JSON number.
		return Send("event_labyrinth_result", "stage", a_stage, "event_id", a_eventID, "total", a_total, "in_puzzle", a_inPuzzle, "course_bonus", a_courseBonus,
			"double_up_chance", a_doubleUpChance, "first_clear", a_firstClear, "jewel_possession", a_jewelPossession, "double_up_remain", a_doubleUpChanceRemain,
			"double_up_select", a_doubleUpChanceSelect, "jewel_magnification", a_jewelMagnification, "double_up_ratio", a_doubleUpRatio, "double_up_have", a_doubleUpChanceHave);
	}

	// 道具・アドベンチャーの消費アイテム・ブースターの持ち数(カンマ区切り)、パートナーのレベル、アドベンチャーのキャラのレベルを送る
	public static bool ItemPossessionNumber(string a_items, string a_advConsumes, string a_boosters, string a_levelList, string a_advLevelList)
	{
		return Send("item_possession_number", "item", a_items, "adv_consume", a_advConsumes, "booster", a_boosters,
			"chara_lvl_list", a_levelList, "adv_chara_lvl_list", a_advLevelList);
	}

	// パートナーごとのレベルを 36 進の 1 文字ずつ並べる(持っていなければ 0、35 を超えるレベルも 0)
	public static string GetLevelArrayString(Player a_player)
	{
		// The digits map 0 to 9 to themselves and 10 to 35 to A to Z, one character per companion.
		const string Z36 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// The string has one character per companion slot in GameMain's companion table, in slot
		// order, with locked companions written as '0'.
		int count = SingletonMonoBehaviour<GameMain>.Instance.mCompanionData.Count;
		for (int i = 0; i < count; i++)
		{
			// For example, companions at level 3, locked, and level 12 give "30C".
			int level = a_player.IsCompanionUnlock(i) ? a_player.GetCompanionLevel(i, true) : 0;
			// Levels outside 0 to 35 have no single digit, so they are written as '0' and look the
			// same as a locked companion.
			if (level < 0 || level > 35)
			{
				level = 0;
			}
			sb.Append(Z36[level]);
		}
		return sb.ToString();
	}

	// アドベンチャーのセーブデータから記録に載せる値を取る: a_levelArray に持っているキャラのレベルを
	// キャラの ID 順にカンマ区切りで入れる。シーズンイベントの値はセーブデータに無いので呼び出し側の値のまま
	public static void GetAdvSaveDataInfo(Player a_player, AdvSaveData a_advData, ref int a_seasonEventSPSMaxLevel, ref string a_levelArray,
		ref int a_seasonCoinEventReceiveNum, ref int a_seasonCoinEventExchangeNum, ref int a_seasonCoinEventExchangeMaxNum)
	{
		if (a_advData == null)
		{
			// With no save data, every ref argument keeps the caller's value.
			return;
		}
		List<int> ids = new List<int>(a_advData.CharacterDictionary.Keys);
		// Sorting fixes the order independently of dictionary enumeration; for example, id 5 at
		// level 3 and id 2 at level 7 give "7,3".
		ids.Sort();
		List<string> levels = new List<string>();
		foreach (int id in ids)
		{
			levels.Add(a_advData.CharacterDictionary[id].level.ToString());
		}
		// An empty character dictionary yields an empty string.
		a_levelArray = string.Join(",", levels.ToArray());
	}
}

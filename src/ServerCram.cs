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
		for (int i = 0; i + 1 < a_values.Length; i += 2)
		{
			param[(string)a_values[i]] = a_values[i + 1];
		}
		return Server.Request(Server.EventType.SEND_CRAM, "cram/" + a_name, param, null);
	}

	// 起動してサーバーとの最初の通信を終えた
	public static bool SendStart()
	{
		return Send("start");
	}

	// データを作り直した(引き継ぎの確認)。a_reason は作り直した理由、古いデータの識別子を送る
	public static bool SendDataTransferDialog(int a_reason, Player a_oldPlayer, PlayerData a_oldData, AdvSaveData a_oldAdvData, string a_oldAuthKey)
	{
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

	// アーケードのイベントの挑戦ダイアログを閉じた(a_msec は開いていた時間)
	public static bool ArcadeEventChallengeDialogPoint(int a_eventID, int a_dungeonID, int a_advSeries, int a_advLevel, int a_state, int a_msec, int a_advLastStage, int a_advMaxStamina)
	{
		return Send("arcade_event_challenge_dialog", "event", a_eventID, "dungeon", a_dungeonID, "adv_series", a_advSeries, "adv_lvl", a_advLevel,
			"state", a_state, "msec", a_msec, "adv_last_stage", a_advLastStage, "adv_max_stamina", a_advMaxStamina);
	}
}

/*
 * Wraps the game server's JSON API. Request adds the device and user identifiers to the caller's
 * parameters and posts them, then routes the reply through OnResponse, which turns the HTTP
 * outcome and the reply's "code" into a result and a code for the handler. Each feature method
 * builds its parameters, calls Request and passes the outcome to a static event, merging result
 * and code through Result where the event expects a single success value. Replies arrive
 * asynchronously, so a true return only means the request was started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Server.cs
	@brief	ゲームサーバーの API を呼ぶ。
			本文は JSON(端末とユーザーの識別子を足す)で、答えも JSON。答えの "code" は ErrorCode。
			結果のハンドラー(result = Network.RESULT_*, code, 答えの JSON)はメインスレッドで呼ぶ。
*/
//------------------------------------------------------------------------------
public class Server
{
	//--- サーバーの答えのコード ---
	public enum ErrorCode
	{
		SUCCESS = 0,
		ERROR = 1,				// 通信の失敗、そのほかのエラー
		MAINTENANCE_MODE = 2,	// メンテナンス中
		DUPLICATE_DATA = 3,		// 同じ要求をもう受けた
		AUTHKEY_REGISTERED = 4,	// 認証キーがほかのユーザーに登録済み
		AUTHKEY_DIFFERENT = 5,	// 認証キーがこのユーザーのものと違う
	}

	//--- API の種類 ---
	public enum EventType
	{
		GET_MAINTENANCEPROFILE = 0,
		USERAUTH,
		NICKNAME_CHECK,
		NICKNAME_EDIT,
		GET_GAMEPROFILE,
		GET_SEGMENTPROFILE,
		GET_GAMEDATA,
		GET_GEMCOUNT,
		BUY_ITEM,
		BUY_GEM,
		CHARGE_CHECK,
		CAMPAIGN_CHECK,
		GET_BIRTHDAY,
		SET_BIRTHDAY,
		GET_MASTER_VERSION,
		ADV_GET_SAVEDATA,
		ADV_CHECK_MASTER_VERSION,
		ADV_GET_MASTER_TABLE_DATA,
		ADV_GET_ALL_ITEM,
		ADV_GET_LOGIN_BONUS,
		ADV_GET_MAIL,
		ADV_GET_GASHA_INFO,
		ADV_GASHA,
		ADV_GET_REWARD_INFO,
		ADV_SET_REWARD,
		ADV_GET_EVENT_POINT,
		MAP_SUPPORT_CHECK,
		MAP_GIFT_CHECK,
		MAP_SUPPORT_PURCHASE_CHECK,
		GET_FRIENDS,
		REMOVE_FRIEND,
		SEND_DEVICE_TOKEN,
		SEND_CRAM,
		GET_SNS_FRIEND_DATA,
		DEBUG_TERMINAL,
		GET_WALLPAPER,
		ADV_QUEST_START,
		GIVE_GIFT,
		SET_SC_REWARD,
	}

	//--- 通信の区切り(状態の通信済みフラグの添え字) ---
	public enum EventSignal
	{
		FINISHED_AUTH = 0,
	}

	public delegate void ResponseHandler(int a_result, int a_code, string a_json);

	// 通信中かどうか。このクラスの外で通信している間 true にする
	public static bool ManualConnecting { get; set; }

	/// <summary>
	/// These events are static and shared: each listener receives every reply of its type, not only
	/// replies to requests it made.
	/// </summary>
	public static event Action<int, int, string> GetFriendsEvent;
	// 壁紙の URL の答え(result, code, url)
	public static event Action<int, int, string> GetWallPaperEvent;
	public static event Action<int, int> RemoveFriendEvent;
	public static event Action<int, int, string> GetSNSFriendDataEvent;
	public static event Action<int, int> GiveGiftEvent;

	//--------------------------------------------------------------
	/**
		API を呼ぶ。a_param に端末とユーザーの識別子を足して POST する。
		@return	送れたら true(結果は a_handler にメインスレッドで返る)
	*/
	//--------------------------------------------------------------
	public static bool Request(EventType a_type, string a_api, Dictionary<string, object> a_param, ResponseHandler a_handler)
	{
		// The caller's dictionary is filled in place, not copied, and any "udid", "uniq_id",
		// "uuid" or "bhiveid" it already held is overwritten.
		Dictionary<string, object> param = a_param != null ? a_param : new Dictionary<string, object>();
		Network network = SingletonMonoBehaviour<Network>.Instance;
		param["udid"] = Network.BNIDPublishID;
		param["uniq_id"] = Network.BNIDAuthID;
		// Without a Network instance, the user and hive IDs are sent as 0.
		param["uuid"] = network != null ? network.UUID : 0;
		param["bhiveid"] = network != null ? network.HiveId : 0;

		string url = Network.ServerURL + a_api;
		string json = MiniJSON.jsonEncode(param);
		try
		{
			return Network.CreateHttpPostAsyncJson(url, json, Network.Timeout, delegate(HttpAsync http)
			{
				http.GetResponse(OnResponse, a_handler);
			}, false, true, true);
		}
		catch (Exception e)
		{
			// An exception while creating the request is logged with the API type and reported as
			// false.
			JALTAROLog.E("Server request error. " + a_type + " " + e.Message);
			return false;
		}
	}

	// 通信スレッドで答えを読み、メインスレッドでハンドラーを呼ぶ
	private static void OnResponse(HttpAsync a_http)
	{
		// These start as failure values and change only when a reply can be read, so a timeout or
		// failed request leaves code ERROR and json null.
		int result = Network.RESULT_ERROR;
		int code = (int)ErrorCode.ERROR;
		string json = null;
		try
		{
			if (a_http.Result == HttpAsync.RESULT.TIMEOUT)
			{
				result = Network.RESULT_TIMEOUT;
			}
			else if (a_http.Result == HttpAsync.RESULT.SUCCESS)
			{
				System.Net.HttpWebResponse response = a_http.Response as System.Net.HttpWebResponse;
				json = a_http.ReadText();
				Dictionary<string, object> answer = MiniJSON.jsonDecode(json, false) as Dictionary<string, object>;
				// The code is read from the body even on a non-200 status, so a handler can see a
				// server error code next to a failed result.
				if (answer != null && answer.ContainsKey("code"))
				{
					code = Convert.ToInt32(answer["code"]);
				}
				// Success needs both HTTP 200 and a body that decodes to a JSON object; a 200
				// reply with unparsable text stays RESULT_ERROR.
				if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK && answer != null)
				{
					result = Network.RESULT_SUCCESS;
				}
			}
		}
		catch (Exception)
		{
			// A throw while reading makes the result an error but keeps any code already decoded.
			result = Network.RESULT_ERROR;
		}
		finally
		{
			a_http.Dispose();
		}

		// A request made with a null handler, as SendDeviceToken and ServerCram make, ends here
		// with no callback.
		ResponseHandler handler = a_http.UserData as ResponseHandler;
		if (handler != null)
		{
			Network.Post(delegate()
			{
				handler(result, code, json);
			});
		}
	}

	//--------------------------------------------------------------
	// 壁紙
	//--------------------------------------------------------------
	// 番号(3桁)の壁紙の URL を取る。答えは GetWallPaperEvent(result, code, url。無ければ null)
	public static bool GetWallPaper(string a_serial)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["serial"] = a_serial;
		return Request(EventType.GET_WALLPAPER, "wallpaper/get", param, delegate(int a_result, int a_code, string a_json)
		{
			string url = null;
			// 失敗の答え(空や JSON でない文)は読まない
			Dictionary<string, object> answer = a_result == Network.RESULT_SUCCESS ? MiniJSON.jsonDecode(a_json, false) as Dictionary<string, object> : null;
			// A missing or null "url" leaves url null, and the event still fires with the original
			// result and code.
			if (answer != null && answer.ContainsKey("url") && answer["url"] != null)
			{
				url = answer["url"].ToString();
			}
			if (GetWallPaperEvent != null)
			{
				GetWallPaperEvent(a_result, a_code, url);
			}
		});
	}

	//--------------------------------------------------------------
	// フレンド
	//--------------------------------------------------------------
	// 通信の結果と答えのコードを合わせた結果(コードがエラーなら失敗)
	private static int Result(int a_result, int a_code)
	{
		// For example, a transport success with code 2 (maintenance) becomes RESULT_ERROR, while
		// with code 0 the transport result passes through unchanged, a timeout included.
		return a_code == (int)ErrorCode.SUCCESS ? a_result : Network.RESULT_ERROR;
	}

	// フレンドの一覧を取る。答えは GetFriendsEvent(result。答えのコードがエラーなら失敗, code, {"results":[...]} の JSON)
	public static bool GetFriends()
	{
		return Request(EventType.GET_FRIENDS, "friend/list", null, delegate(int a_result, int a_code, string a_json)
		{
			if (GetFriendsEvent != null)
			{
				GetFriendsEvent(Result(a_result, a_code), a_code, a_json);
			}
		});
	}

	// フレンドを外す(a_uuid が -1 なら全員)。答えは RemoveFriendEvent(result。答えのコードがエラーなら失敗, code)
	public static bool RemoveFriend(int a_uuid)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["target"] = a_uuid;
		return Request(EventType.REMOVE_FRIEND, "friend/remove", param, delegate(int a_result, int a_code, string a_json)
		{
			if (RemoveFriendEvent != null)
			{
				RemoveFriendEvent(Result(a_result, a_code), a_code);
			}
		});
	}

	// 友達 a_target に贈り物を送る。答えは GiveGiftEvent(result。答えのコードがエラーなら失敗, code)
	public static bool GiveGift(GiftItemData a_data, int a_target)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["target"] = a_target;
		// Each gift field is sent under its own key; GiveGiftEvent does not receive the reply
		// body.
		param["category"] = a_data.ItemCategory;
		param["kind"] = a_data.ItemKind;
		param["item"] = a_data.ItemID;
		param["quantity"] = a_data.Quantity;
		param["message"] = a_data.Message;
		return Request(EventType.GIVE_GIFT, "gift/give", param, delegate(int a_result, int a_code, string a_json)
		{
			if (GiveGiftEvent != null)
			{
				GiveGiftEvent(Result(a_result, a_code), a_code);
			}
		});
	}

	// SNS の友達(ID の一覧)のうちゲームを遊んでいるプレイヤーを引く。答えは GetSNSFriendDataEvent(result, code, {"results":[...]} の JSON)
	public static bool GetSNSFriendData(List<string> a_ids, SNS a_kind)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["ids"] = a_ids;
		// The kind is sent as the enum's name, for example "Twitter", not as its number.
		param["sns"] = a_kind.ToString();
		return Request(EventType.GET_SNS_FRIEND_DATA, "friend/sns", param, delegate(int a_result, int a_code, string a_json)
		{
			if (GetSNSFriendDataEvent != null)
			{
				// Unlike the other friend events, this one passes the raw transport result, so
				// listeners must check a_code themselves.
				GetSNSFriendDataEvent(a_result, a_code, a_json);
			}
		});
	}

	//--------------------------------------------------------------
	// 端末
	//--------------------------------------------------------------
	// プッシュ通知のデバイストークンを登録する(結果は使わない)
	public static bool SendDeviceToken(string a_token)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param["token"] = a_token;
		// With a null handler nothing reads the reply, and the return value only tells whether the
		// post was started.
		return Request(EventType.SEND_DEVICE_TOKEN, "user/devicetoken", param, null);
	}
}

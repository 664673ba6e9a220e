/*
 * Adds GameMain's adventure-menu side: server calls for the login bonus, mail, gasha, rewards,
 * event points and friend supports and gifts, plus queries over events, dungeons, rewards and BGM
 * state. Each Network_ and MapNetwork_ method clears its static done and success flags, then
 * passes NetworkRequest a parse delegate that stores the answer in GameMain fields and a finish
 * delegate that records the result. The flags are how a caller learns that a request has ended.
 * The login-bonus answer sets mServerTimeDiff, which ServerNowUnixTime uses for every event, gasha
 * and mail-deadline time check.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.AdvMenu.cs
	@brief	GameMain のアドベンチャーメニューの部分(メニューの通信、ログインボーナス、
			メール、ガシャ情報、報酬、イベント、BGM、ステージへの受け渡し)
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	//--- メニューへの入り口 ---
	public enum ADV_LINK
	{
		HOME = 0,
	}
	public ADV_LINK mADVLink = ADV_LINK.HOME;

	// アドベンチャーだけのメンテナンス中か(メンテナンス情報と別に立つ)
	public static bool Adv_MaintenanceMode = false;
	// デバッグボタンを隠すか
	public static bool HIDDEN_DEBUG_BUTTON = false;
	// 端末の時刻 - サーバーの時刻(秒)。ログインボーナスの答えで決まる
	public static long mServerTimeDiff = 0;
	// ダウンロード資源の壊れの確認をこの起動で済ませたか
	public static bool mDLFileIntegrityCheckDone = false;
	// メダル1枚が回復する秒数
	public const int ADV_STAMINA_RECOVER_SEC = 1800;

	//--- 通信の結果 ---
	public static bool mLoginBonusCheckDone = false;
	/// <summary>
	/// Each CheckDone and Succeed pair below is cleared when its request starts and set by that
	/// request's finish delegate; each ErrorCode field keeps the code of the last finished request
	/// of its kind.
	/// </summary>
	public static bool mLoginBonusSucceed = false;
	public static bool mAdvGetMailCheckDone = false;
	public static bool mAdvGetMailSucceed = false;
	public static Server.ErrorCode mAdvGetMailErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mAdvGetGashaInfoCheckDone = false;
	public static bool mAdvGetGashaInfoSucceed = false;
	public static Server.ErrorCode mAdvGetGashaInfoErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mAdvGashaCheckDone = false;
	public static bool mAdvGashaSucceed = false;
	public static bool mAdvGetRewardInfoCheckDone = false;
	public static bool mAdvGetRewardInfoSucceed = false;
	public static Server.ErrorCode mAdvGetRewardInfoErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mAdvSetRewardCheckDone = false;
	public static bool mAdvSetRewardSucceed = false;
	public static Server.ErrorCode mAdvSetRewardErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mAdvGetEventPointCheckDone = false;
	public static bool mAdvGetEventPointSucceed = false;
	public static Server.ErrorCode mAdvGetEventPointErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mMapSupportCheckDone = false;
	public static bool mMapGiftCheckDone = false;
	public static bool mMapSupportPurchaseCheckDone = false;

	//--- 受け取ったもの ---
	public SMDLoginBonusData mLoginBonusData = new SMDLoginBonusData();
	// ログインボーナスをサーバーへ確かめる必要があるか
	public bool DoLoginBonusServerCheck = true;
	public bool mDebugLoginBonusTimeReset = false;
	// 最後にメールを受け取った時刻
	public System.DateTime LastAdvGetMail = DateTimeUtil.UnitLocalTimeEpoch;
	// ガシャの情報(ガシャの id で引く)
	public Dictionary<int, AdvGashaInfo> mAdvGashaInfoDict = new Dictionary<int, AdvGashaInfo>();
	// ガシャで出たキャラクター(ID、Network_AdvGasha の答え)
	public List<int> mAdvGashaResult = new List<int>();
	// イベントのポイント(イベントの id で引く)
	public Dictionary<int, int> mAdvEventPointDict = new Dictionary<int, int>();
	// 受け取り確認待ちの応援と贈り物
	private List<GiftItemData> mReceivedSupports = new List<GiftItemData>();
	private List<GiftItemData> mReceivedGifts = new List<GiftItemData>();
	// 初回クリアの報酬をもらったので、メールを取り直す
	public bool GetFirstClearRewardFlg = false;
	// 余力付きのドロップイベント等で特別にもらう報酬
	public int[] mPGEvSetRwList = null;
	// 新しく手に入れたキャラクター(ID)
	public List<int> mAdvNewCharacterList = new List<int>();
	// この起動で初めてのお知らせの確認か
	public bool AdvNoticeFirstBootFlg = true;
	// タイトルへ戻ったのがメンテナンスのためか
	public bool IsTitleReturnMaintenance = false;

	//--- リンクバナー ---
	public List<LinkBannerInfo> advlinkbn_InfoList = new List<LinkBannerInfo>();
	public Dictionary<int, Texture2D> mPGEventBannerDict = new Dictionary<int, Texture2D>();
	public LinkBannerRequest mPGEventLBRequest = new LinkBannerRequest();
	public DeepLinkInfo TappedDeepLink = null;

	//--- ステージへの受け渡し ---
	public SMMapStageSetting mCurrentStageInfo;
	public bool mReplay = false;
	public int mMetBonusEnemyCount = 0;
	public List<int> AlreadyConnectAccessoryList = new List<int>();
	public List<int> AlreadyConnectAdvAccessoryList = new List<int>();
	// ポイントイベントのダンジョンごとの保存データ(ダンジョンの index で引く)
	public Dictionary<int, AdvPGEventDungeonSaveData> mPGEventDungeonSaveData = new Dictionary<int, AdvPGEventDungeonSaveData>();

	//--- BGM ---
	private string[] mMusicKey = new string[2];

	//==============================================================
	// 通信
	//==============================================================
	// ログインボーナスを受け取る。サーバーの時刻との差もここで決める
	public bool Network_LoginBonus()
	{
		// Cleared before sending, so a poll cannot take the previous call's result for this one.
		mLoginBonusCheckDone = false;
		mLoginBonusSucceed = false;
		return NetworkRequest(Server.EventType.ADV_GET_LOGIN_BONUS, "adv/loginbonus/get", null,
			delegate(string a_json)
			{
				SMDLoginBonusData data = ParseResponse<SMDLoginBonusData>(a_json);
				data.FinishedConnect();
				// 見せるボーナスは、見せて渡すまで保存データにも残す(渡した時に LoginBonusScreen が消す)
				List<GetLoginBonusResponse> held = mPlayer.Data.LoginBonusHeld;
				// Only bonuses whose IsDislpay is true are kept to be stored; when the answer has
				// no login data, this list is empty.
				List<GetLoginBonusResponse> fresh = data.HasLoginData ? data.login_bonus.FindAll(b => b.IsDislpay) : new List<GetLoginBonusResponse>();
				// 前に受け取ってまだ見せていないボーナス(冒険のチュートリアルの間は見せない)は先に残す。
				// 起動して初めての時は保存データに残したもの
				List<GetLoginBonusResponse> before = (mLoginBonusData != null && mLoginBonusData.HasLoginData) ? mLoginBonusData.login_bonus : held;
				if (before.Count > 0)
				{
					// Earlier bonuses go in front of the new ones. Example: held is [A] and there
					// is no earlier login data, and the answer is [B shown, C hidden]; this gives
					// login_bonus [A, B, C] and held [A, B].
					data.login_bonus.InsertRange(0, before);
				}
				// This must run after the insert. When before is held itself, adding first would
				// put the fresh bonuses into login_bonus twice.
				held.AddRange(fresh);
				mLoginBonusData = data;
				// A server_time of 0 or less leaves the old difference in place. Example: device
				// time 1000 and server time 940 give 60, so ServerNowUnixTime later subtracts 60
				// from the device clock.
				if (data.server_time > 0)
				{
					mServerTimeDiff = DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.Now, true) - data.server_time;
				}
				mPlayer.Data.LastLoginBonusTime = System.DateTime.Now;
				// Saves the grown held list and LastLoginBonusTime together.
				Save();
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mLoginBonusSucceed = a_succeed;
				mLoginBonusCheckDone = true;
			});
	}

	// メールを受け取る。a_guid と a_isRetry で同じ受け取りを二度しない
	public bool Network_AdvGetMail(string a_guid, int a_isRetry, bool a_all)
	{
		mAdvGetMailCheckDone = false;
		mAdvGetMailSucceed = false;
		// a_all is sent as 1 or 0 next to guid and is_retry.
		return NetworkRequest(Server.EventType.ADV_GET_MAIL, "adv/mail/get", NetworkParam("guid", a_guid, "is_retry", a_isRetry, "all", a_all ? 1 : 0),
			delegate(string a_json)
			{
				// Parsed mails go to the player as modified gifts; ParseGifts has already
				// remembered their deadlines.
				mPlayer.AddModifiedGifts(ParseGifts(a_json, "mails"));
				LastAdvGetMail = System.DateTime.Now;
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetMailSucceed = a_succeed;
				mAdvGetMailErrorCode = a_code;
				mAdvGetMailCheckDone = true;
			});
	}

	// 答えの a_key の配列を贈り物の一覧にする。期限(deadline、UNIX 時間)のある物は覚えておく
	private List<GiftItemData> ParseGifts(string a_json, string a_key)
	{
		List<GiftItemData> gifts = new List<GiftItemData>();
		// A missing list gives an empty result rather than null.
		System.Collections.IList list = ParseResponseList(a_json, a_key);
		if (list != null)
		{
			foreach (object o in list)
			{
				// Each element is re-encoded to JSON and parsed on its own. The raw dictionary is
				// kept to read deadline, which is stored apart, keyed by the parsed gift object.
				GiftItemData gift = ParseResponse<GiftItemData>(MiniJSON.jsonEncode(o));
				Dictionary<string, object> d = o as Dictionary<string, object>;
				if (d != null && d.ContainsKey("deadline"))
				{
					mMailDeadLine[gift] = System.Convert.ToInt64(d["deadline"]);
				}
				gifts.Add(gift);
			}
		}
		return gifts;
	}
	// メールの期限(UNIX 時間、0 は無期限)
	private Dictionary<GiftItemData, long> mMailDeadLine = new Dictionary<GiftItemData, long>();

	// ガシャの情報を読む(mAdvGashaInfoDict を作り直す)
	public bool Network_AdvGetGashaInfo()
	{
		mAdvGetGashaInfoCheckDone = false;
		mAdvGetGashaInfoSucceed = false;
		return NetworkRequest(Server.EventType.ADV_GET_GASHA_INFO, "adv/gasha/info", null,
			delegate(string a_json)
			{
				System.Collections.IList list = ParseResponseList(a_json, "gasha");
				// The dictionary is cleared before the null check, so an answer with no gasha list
				// leaves it empty. An id that repeats keeps its last entry.
				mAdvGashaInfoDict.Clear();
				if (list != null)
				{
					foreach (object o in list)
					{
						AdvGashaInfo info = ParseResponse<AdvGashaInfo>(MiniJSON.jsonEncode(o));
						mAdvGashaInfoDict[info.id] = info;
					}
				}
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetGashaInfoSucceed = a_succeed;
				mAdvGetGashaInfoErrorCode = a_code;
				mAdvGetGashaInfoCheckDone = true;
			});
	}

	// ガシャ a_id を引く。サーバーがジェムを引いてキャラクターを選び(mAdvGashaResult)、残りのジェムを所持数にする
	public bool Network_AdvGasha(int a_id)
	{
		mAdvGashaCheckDone = false;
		mAdvGashaSucceed = false;
		return NetworkRequest(Server.EventType.ADV_GASHA, "adv/gasha/play", NetworkParam("gasha_id", a_id),
			delegate(string a_json)
			{
				MCCheckResponse res = ParseResponse<MCCheckResponse>(a_json);
				// The gem counts from the answer go to ApplyGem first. Then the result list is
				// rebuilt from the characters array, with each element converted to int.
				ApplyGem(res.mc, res.sc);
				mAdvGashaResult.Clear();
				foreach (object o in ParseResponseList(a_json, "characters"))
				{
					mAdvGashaResult.Add(System.Convert.ToInt32(o));
				}
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGashaSucceed = a_succeed;
				mAdvGashaCheckDone = true;
			});
	}

	// 報酬がまだ受け取れるかをサーバーに聞き、報酬の表(CanReceive)に写す
	public bool Network_AdvGetRewardInfo(int[] a_rewards, string a_place)
	{
		mAdvGetRewardInfoCheckDone = false;
		mAdvGetRewardInfoSucceed = false;
		// a_rewards is copied into a List<int> to build the request parameters.
		return NetworkRequest(Server.EventType.ADV_GET_REWARD_INFO, "adv/reward/info", NetworkParam("rewards", new List<int>(a_rewards), "place", a_place),
			delegate(string a_json)
			{
				System.Collections.IList list = ParseResponseList(a_json, "rewards");
				if (list != null)
				{
					foreach (object o in list)
					{
						Dictionary<string, object> r = (Dictionary<string, object>)o;
						int id = System.Convert.ToInt32(r["id"]);
						// Ids that are not in the reward table are skipped and not recorded as
						// checked.
						AdvRewardListData data = GetRewardListData(id);
						if (data != null)
						{
							data.CanReceive = System.Convert.ToBoolean(r["can_receive"]);
							// The same id can be added more than once; InitBonusGetFigure only
							// tests membership and then clears the list.
							mCheckedRewards.Add(id);
						}
					}
				}
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetRewardInfoSucceed = a_succeed;
				mAdvGetRewardInfoErrorCode = a_code;
				mAdvGetRewardInfoCheckDone = true;
			});
	}

	// 報酬を受け取った印をサーバーに付ける(a_nums は個数、null は各1つ)
	public bool Network_AdvSetReward(int[] a_rewards, int[] a_nums, string a_guid, int a_isRetry, string a_place)
	{
		mAdvSetRewardCheckDone = false;
		mAdvSetRewardSucceed = false;
		List<int> nums = new List<int>();
		for (int i = 0; i < a_rewards.Length; i++)
		{
			// Missing counts default to 1. Example: rewards [5, 6, 7] with a_nums [2] send nums
			// [2, 1, 1].
			nums.Add(a_nums != null && i < a_nums.Length ? a_nums[i] : 1);
		}
		// No parse delegate is passed; all logic sits in the finish delegate.
		return NetworkRequest(Server.EventType.ADV_SET_REWARD, "adv/reward/set", NetworkParam("rewards", new List<int>(a_rewards), "nums", nums, "guid", a_guid, "is_retry", a_isRetry, "place", a_place), null,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				if (a_succeed)
				{
					// Any successful set raises GetFirstClearRewardFlg, whatever rewards were
					// sent.
					GetFirstClearRewardFlg = true;
				}
				mAdvSetRewardSucceed = a_succeed;
				mAdvSetRewardErrorCode = a_code;
				mAdvSetRewardCheckDone = true;
			});
	}

	// 開催中のポイントイベントのポイントを読む
	public bool Network_AdvGetEventPoint(short[] a_eventIds)
	{
		mAdvGetEventPointCheckDone = false;
		mAdvGetEventPointSucceed = false;
		List<int> ids = new List<int>();
		foreach (short id in a_eventIds)
		{
			// Event ids are widened from short to int for the request.
			ids.Add(id);
		}
		return NetworkRequest(Server.EventType.ADV_GET_EVENT_POINT, "adv/event/point", NetworkParam("events", ids),
			delegate(string a_json)
			{
				System.Collections.IList list = ParseResponseList(a_json, "points");
				if (list != null)
				{
					foreach (object o in list)
					{
						Dictionary<string, object> p = (Dictionary<string, object>)o;
						// Events missing from the answer keep the points they had before.
						mAdvEventPointDict[System.Convert.ToInt32(p["event_id"])] = System.Convert.ToInt32(p["point"]);
					}
				}
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetEventPointSucceed = a_succeed;
				mAdvGetEventPointErrorCode = a_code;
				mAdvGetEventPointCheckDone = true;
			});
	}

	// フレンドからの応援を確かめる(a_type -1 はすべて)
	public bool MapNetwork_SupportCheck(int a_type)
	{
		mMapSupportCheckDone = false;
		// This check keeps no success flag. Its done flag is set whatever the outcome, and
		// mReceivedSupports changes only when the parse delegate runs.
		return NetworkRequest(Server.EventType.MAP_SUPPORT_CHECK, "map/support/check", NetworkParam("type", a_type),
			delegate(string a_json) { mReceivedSupports = ParseGifts(a_json, "supports"); },
			delegate(bool a_succeed, Server.ErrorCode a_code) { mMapSupportCheckDone = true; });
	}

	// 確かめた応援を受け取る
	public void MapNetwork_SupportGot()
	{
		mPlayer.AddModifiedGifts(mReceivedSupports);
		// A new list is assigned rather than clearing the old one, so the list just passed to
		// AddModifiedGifts is left as it was.
		mReceivedSupports = new List<GiftItemData>();
		mPlayer.Data.LastGetSupportTime = System.DateTime.Now;
	}

	// フレンドからの贈り物を確かめる
	public bool MapNetwork_GiftCheck()
	{
		mMapGiftCheckDone = false;
		return NetworkRequest(Server.EventType.MAP_GIFT_CHECK, "map/gift/check", null,
			delegate(string a_json) { mReceivedGifts = ParseGifts(a_json, "gifts"); },
			delegate(bool a_succeed, Server.ErrorCode a_code) { mMapGiftCheckDone = true; });
	}

	// 確かめた贈り物を受け取る
	public void MapNetwork_GiftGot()
	{
		mPlayer.AddModifiedGifts(mReceivedGifts);
		mReceivedGifts = new List<GiftItemData>();
		mPlayer.Data.LastGetGiftTime = System.DateTime.Now;
	}

	// 購入で届く応援を確かめる(届いた物は贈り物になる)
	public bool MapNetwork_SupportPurchaseCheck()
	{
		mMapSupportPurchaseCheckDone = false;
		// Purchase supports skip the check-then-get split: the parse delegate hands them to the
		// player at once and stamps the time.
		return NetworkRequest(Server.EventType.MAP_SUPPORT_PURCHASE_CHECK, "map/support/purchase/check", null,
			delegate(string a_json)
			{
				mPlayer.AddModifiedGifts(ParseGifts(a_json, "supports"));
				mPlayer.Data.LastGetSupportPurchaseTime = System.DateTime.Now;
			},
			delegate(bool a_succeed, Server.ErrorCode a_code) { mMapSupportPurchaseCheckDone = true; });
	}

	// サーバーの今の時刻(UNIX 時間。端末の時刻から mServerTimeDiff を引く)
	private static long ServerNowUnixTime()
	{
		// Example: device time 5000 with mServerTimeDiff 60 gives 4940. Before any login bonus
		// answer the difference is 0.
		return DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.Now, true) - mServerTimeDiff;
	}

	// 期限の切れたメールを捨てる(時刻はサーバーの時刻で見る)
	public void CheckMailDeadLine()
	{
		long now = ServerNowUnixTime();
		List<GiftItemData> gifts = mPlayer.GetModifiedGifts();
		// The loop walks backwards so that RemoveAt does not shift an unvisited element into the
		// current slot.
		for (int i = gifts.Count - 1; i >= 0; i--)
		{
			long deadline;
			// Gifts with no stored deadline, or a deadline of 0, are kept. Example: deadline 1000
			// and now 1000 removes the gift and its deadline entry.
			if (mMailDeadLine.TryGetValue(gifts[i], out deadline) && deadline != 0 && deadline <= now)
			{
				mMailDeadLine.Remove(gifts[i]);
				gifts.RemoveAt(i);
			}
		}
	}

	//==============================================================
	// キャンペーン
	//==============================================================
	// 今受けられる課金キャンペーンがあるか
	public bool IsCampaignAvailable()
	{
		return mCampaignIDs.Count > 0;
	}

	// キャンペーンのバナーを出すかを決め直す(a_force はキャンペーンの確認の直後)
	public bool mCampaignBannerVisible = false;
	public void GetCampaignBanner(bool a_force)
	{
		// Once the banner is visible, it stays visible until a call with a_force recomputes it.
		// Example: campaigns end while the banner is shown, and GetCampaignBanner(false) keeps it
		// true.
		if (a_force || !mCampaignBannerVisible)
		{
			mCampaignBannerVisible = IsCampaignAvailable();
		}
	}

	// ガシャのアイコンに注意を出すか(今開いているチュートリアル以外のガシャがある)
	public bool IsGasyaIconPopUp()
	{
		long now = ServerNowUnixTime();
		foreach (AdvGashaInfo info in mAdvGashaInfoDict.Values)
		{
			// The window is start <= now < end, and an endtime of 0 means no end. Example: start
			// 100, end 200, now 200 is closed.
			if (info.category != "tutorial" && info.starttime <= now && (info.endtime == 0 || now < info.endtime))
			{
				return true;
			}
		}
		return false;
	}

	//==============================================================
	// イベントとダンジョン
	//==============================================================
	// ダンジョンをすべて index の順に
	public List<AdvDungeonData> GetDungeonAllList()
	{
		List<AdvDungeonData> list = new List<AdvDungeonData>(mAdvDungeonData.Values);
		// The order comes from AdvDungeonData's own comparison.
		list.Sort();
		return list;
	}

	// 今開いているイベントの期間(無ければ空)
	private List<AdvGameInfoSettings.AdvEventTerm> GetOpenAdvEvents()
	{
		List<AdvGameInfoSettings.AdvEventTerm> list = new List<AdvGameInfoSettings.AdvEventTerm>();
		// Missing profile, settings or event list gives an empty list, so callers that count or
		// loop see no open events.
		if (mGameProfile == null || mGameProfile.AdvSettings == null || mGameProfile.AdvSettings.events == null)
		{
			return list;
		}
		long now = ServerNowUnixTime();
		foreach (AdvGameInfoSettings.AdvEventTerm term in mGameProfile.AdvSettings.events)
		{
			// Same window rule as the gasha check: start_time <= now, and end_time of 0 or greater
			// than now.
			if (term.start_time <= now && (term.end_time == 0 || now < term.end_time))
			{
				list.Add(term);
			}
		}
		return list;
	}

	// 今開いているイベントの id。無ければ null
	public short[] GetNowAdvEventIdList()
	{
		List<AdvGameInfoSettings.AdvEventTerm> open = GetOpenAdvEvents();
		if (open.Count == 0)
		{
			// Returns null rather than an empty array; every caller here checks for null.
			return null;
		}
		short[] ids = new short[open.Count];
		for (int i = 0; i < open.Count; i++)
		{
			ids[i] = (short)open[i].event_id;
		}
		return ids;
	}

	// 今開いているポイントイベント(ポイントの表があるイベント)の id。無ければ null
	public short[] GetNowPointGetEventId()
	{
		short[] open = GetNowAdvEventIdList();
		if (open == null)
		{
			return null;
		}
		List<short> ids = new List<short>();
		foreach (short id in open)
		{
			// Keeps only open events that have an entry in the point-event table.
			if (mAdvPointGetEventDataDict.ContainsKey(id))
			{
				ids.Add(id);
			}
		}
		return ids.Count > 0 ? ids.ToArray() : null;
	}

	// アドベンチャーに入れる期間か
	public bool EnableAdvEnter()
	{
		AdvGameInfoSettings s = mGameProfile.AdvSettings;
		// Missing settings or an end_time of 0 means always enterable; start_time is then ignored.
		// Example: start 100, end 200 allows now 100 through 199.
		if (s == null || s.end_time == 0)
		{
			return true;
		}
		long now = ServerNowUnixTime();
		return s.start_time <= now && now < s.end_time;
	}

	// 開いているイベントのダンジョンが一つでもあるか
	public bool IsPlayEventDungeon()
	{
		short[] ids = GetNowAdvEventIdList();
		if (ids == null)
		{
			return false;
		}
		foreach (AdvDungeonData d in mAdvDungeonData.Values)
		{
			// An eventId of 0 marks a dungeon that belongs to no event.
			if (d.eventId != 0 && System.Array.IndexOf(ids, d.eventId) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	// GLA のイベントが開いているか
	public bool GLAEventOpenNow()
	{
		foreach (AdvGameInfoSettings.AdvEventTerm term in GetOpenAdvEvents())
		{
			if (term.is_gla)
			{
				return true;
			}
		}
		return false;
	}

	// GLA でないイベントが開いているか
	public bool EventOpenNow_NotGLA()
	{
		foreach (AdvGameInfoSettings.AdvEventTerm term in GetOpenAdvEvents())
		{
			if (!term.is_gla)
			{
				return true;
			}
		}
		return false;
	}

	// 遊んだポイントイベントのうち、もう開いていないものがあるか
	public bool CheckAdvPGEventExpired()
	{
		short[] open = GetNowAdvEventIdList();
		foreach (int index in mPGEventDungeonSaveData.Keys)
		{
			AdvDungeonData d;
			// Dungeons not in mAdvDungeonData are skipped. When no event is open, any saved event
			// dungeon counts as expired.
			if (mAdvDungeonData.TryGetValue(index, out d) && d.eventId != 0 && (open == null || System.Array.IndexOf(open, d.eventId) < 0))
			{
				return true;
			}
		}
		return false;
	}

	// 終わったポイントイベントの報酬(報酬の表の ID)。無ければ null
	public int[] GetPGEventRewardIdList()
	{
		short[] open = GetNowAdvEventIdList();
		List<int> rewards = new List<int>();
		foreach (AdvPointGetEventData ev in mAdvPointGetEventDataDict.Values)
		{
			// Events that are still open are skipped; only ended events pay out here.
			if (open != null && System.Array.IndexOf(open, ev.mEventId) >= 0)
			{
				continue;
			}
			bool played = false;
			// An ended event counts only if some dungeon of it has point-event save data.
			foreach (int index in mPGEventDungeonSaveData.Keys)
			{
				AdvDungeonData d;
				if (mAdvDungeonData.TryGetValue(index, out d) && d.eventId == ev.mEventId)
				{
					played = true;
				}
			}
			if (!played)
			{
				continue;
			}
			foreach (int id in ev.mPGEvRewardDataDict.Values)
			{
				// Reward ids shared by several events appear once.
				if (!rewards.Contains(id))
				{
					rewards.Add(id);
				}
			}
		}
		return rewards.Count > 0 ? rewards.ToArray() : null;
	}

	// 開いているポイントイベントの負けた時のバナー(報酬の案内)。無ければ null
	public LinkBannerSetting[] GetPGEvenLoseBannerList()
	{
		short[] ids = GetNowPointGetEventId();
		// Returns null when no point event is open or the adventure settings are missing.
		if (ids == null || mGameProfile.AdvSettings == null)
		{
			return null;
		}
		List<LinkBannerSetting> list = new List<LinkBannerSetting>();
		foreach (short id in ids)
		{
			LinkBannerSetting s;
			// Events with no banner setting, or an empty banner list, are left out.
			if (mPGEventLoseBanner.TryGetValue(id, out s) && s.BannerList.Count > 0)
			{
				list.Add(s);
			}
		}
		return list.Count > 0 ? list.ToArray() : null;
	}
	// ポイントイベントの負けた時のバナーの設定(イベントの id で引く)
	public Dictionary<int, LinkBannerSetting> mPGEventLoseBanner = new Dictionary<int, LinkBannerSetting>();

	// 受け取っていない、報酬の表にある報酬だけを残す。無ければ null。a_trophy(0 は無し)も足す
	public int[] CheckRewardListData(int[] a_rewards, int a_trophy)
	{
		List<int> list = new List<int>();
		if (a_rewards != null)
		{
			list.AddRange(a_rewards);
		}
		// A positive trophy is appended unless it is already listed.
		if (a_trophy > 0 && !list.Contains(a_trophy))
		{
			list.Add(a_trophy);
		}
		List<int> result = new List<int>();
		foreach (int id in list)
		{
			AdvRewardListData data = GetRewardListData(id);
			// Example: a_rewards [3, 3, 4] with a_trophy 5, where 4 is already received, gives [3,
			// 5], provided 3 and 5 are in the table with CanReceive set.
			if (data != null && data.CanReceive && !mPlayer.AdvSaveData.AdvGotRewardList.Contains(id) && !result.Contains(id))
			{
				result.Add(id);
			}
		}
		return result.Count > 0 ? result.ToArray() : null;
	}

	// 受け取れると分かった報酬(まだ受け取っていないもの)。無ければ null。
	// 初回クリアの報酬は、それを持つステージがクリアと保存されている時だけ
	public int[] InitBonusGetFigure()
	{
		List<int> list = new List<int>();
		foreach (AdvRewardListData data in mAdvRewardListDict.Values)
		{
			// A reward must be receivable, not yet received, queried by Network_AdvGetRewardInfo
			// since the last call, and either not a first-clear reward or earned by a cleared
			// stage.
			if (data.CanReceive && !mPlayer.AdvSaveData.AdvGotRewardList.Contains(data.ID) && mCheckedRewards.Contains(data.ID) && IsFirstClearRewardEarned(data.ID))
			{
				list.Add(data.ID);
			}
		}
		// The checked list is emptied on every call, so a second call with no new query in between
		// returns null.
		mCheckedRewards.Clear();
		return list.Count > 0 ? list.ToArray() : null;
	}
	// Network_AdvGetRewardInfo で問い合わせた報酬
	private List<int> mCheckedRewards = new List<int>();

	// a_id がどのステージの初回クリアの報酬でもないか、それを持つステージのどれかがクリアと保存されているか
	private bool IsFirstClearRewardEarned(int a_id)
	{
		bool first = false;
		foreach (AdvStageData stage in mAdvStageDataDict.Values)
		{
			AdvStageSaveData save;
			if (stage.FirstClearTropy == a_id)
			{
				// Example: stages 1 and 2 both have FirstClearTropy 9. If stage 2's save has
				// mClear, the method returns true. If neither is cleared, first becomes true and
				// the method returns false. For an id no stage uses, first stays false and the
				// method returns true.
				if (mPlayer.AdvSaveData.AdvStageSaveDatas.TryGetValue(stage.index, out save) && save.mClear)
				{
					return true;
				}
				first = true;
			}
		}
		return !first;
	}

	//--- ポイントイベントのダンジョンの保存データ ---
	private AdvPGEventDungeonSaveData GetPGEventDungeonSaveData(int a_dungeonIndex)
	{
		AdvPGEventDungeonSaveData data;
		// Entries are created on read. Reading a count through the getter therefore adds the
		// dungeon to mPGEventDungeonSaveData, which then counts it as played in
		// CheckAdvPGEventExpired and GetPGEventRewardIdList.
		if (!mPGEventDungeonSaveData.TryGetValue(a_dungeonIndex, out data))
		{
			data = new AdvPGEventDungeonSaveData();
			data.mDugeonId = a_dungeonIndex;
			mPGEventDungeonSaveData[a_dungeonIndex] = data;
		}
		return data;
	}

	public int GetPGEventDungeonSaveData_MetBonusEnemyCount(int a_dungeonIndex)
	{
		return GetPGEventDungeonSaveData(a_dungeonIndex).mMetBonusEnemyCount;
	}

	public void SetPGEventDungeonSaveData_MetBonusEnemyCount(int a_dungeonIndex, int a_count)
	{
		GetPGEventDungeonSaveData(a_dungeonIndex).mMetBonusEnemyCount = a_count;
	}

	// ダンジョンのステージの保存データを最初に戻す(クリアと挑戦の記録を消す)
	public void ResetStageData(int a_dungeonIndex)
	{
		foreach (AdvStageData stage in GetAdvStageDataListFromDungeon(a_dungeonIndex))
		{
			// Drops each stage's save entry by its stage index, so clear and attempt records start
			// over.
			mPlayer.AdvSaveData.AdvStageSaveDatas.Remove(stage.index);
		}
	}

	// メダルが次に1枚回復するまでの秒数(満タンなら 0)
	public long GetAdvStaminaRecoverSec()
	{
		if (mPlayer.AdvStamina >= mPlayer.AdvMaxStamina)
		{
			return 0;
		}
		// Time since LastPlayTime is clamped at 0 when the clock is behind it.
		long passed = (long)(System.DateTime.Now - mPlayer.AdvSaveData.LastPlayTime).TotalSeconds;
		if (passed < 0)
		{
			passed = 0;
		}
		// Example: 4000 seconds passed gives 4000 % 1800 = 400, so 1400 seconds remain. 0 seconds
		// passed gives the full 1800.
		return ADV_STAMINA_RECOVER_SEC - passed % ADV_STAMINA_RECOVER_SEC;
	}

	// ステージへ持っていく受け取り箱を空にする
	public void ClearPresentBox()
	{
		mAdvNewCharacterList.Clear();
		mPGEvSetRwList = null;
	}

	// キャラクターの全身の絵のアトラスを捨てる
	public void UnloadAdvFigureAtlas()
	{
		AtlasManager_CharaFull.CheckRefAndUnload();
	}

	// タップされたリンクバナーを忘れる
	public void ClearTappedDeepLink()
	{
		TappedDeepLink = null;
	}

	// ステージを読む時のユーザーの区分
	public string GetUserSegment()
	{
		return mUserSegment;
	}
	public string mUserSegment = string.Empty;

	//==============================================================
	// BGM
	//==============================================================
	// BGM を鳴らす。BGM を切っている時は覚えるだけ。同じ曲は a_force の時だけ鳴らし直す
	public void PlayMusic(string a_key, int a_channel, bool a_loop, bool a_force, bool a_fade)
	{
		// mMusicKey has two slots, so a_channel must be 0 or 1.
		if (!a_force && mMusicKey[a_channel] == a_key)
		{
			return;
		}
		// The key is remembered before the BGM check, so ToggleBGM can load it once BGM is turned
		// on.
		mMusicKey[a_channel] = a_key;
		if (mOptions.BGMEnable)
		{
			ResourceManager.LoadSound(a_key, true);
		}
	}

	// 鳴らしている BGM の名前(鳴らしていなければ null)
	public string GetMusicKey(int a_channel)
	{
		return mMusicKey[a_channel];
	}

	// BGM を止める。a_unload なら読んだ音も捨てる
	public void StopMusic(int a_channel, float a_fadeTime, bool a_unload)
	{
		string key = mMusicKey[a_channel];
		// The key is cleared even when a_unload is false, so GetMusicKey returns null afterwards.
		mMusicKey[a_channel] = null;
		if (a_unload && key != null)
		{
			ResourceManager.UnloadSound(key);
		}
	}

	// BGM の入り切り。入れた時は覚えていた曲を鳴らす
	public void ToggleBGM()
	{
		mOptions.BGMEnable = !mOptions.BGMEnable;
		for (int i = 0; i < mMusicKey.Length; i++)
		{
			// Turning BGM off unloads nothing. Turning it on loads every remembered key again.
			if (mMusicKey[i] != null && mOptions.BGMEnable)
			{
				ResourceManager.LoadSound(mMusicKey[i], true);
			}
		}
		SaveOptions();
	}

	// 効果音の入り切り
	public void ToggleSE()
	{
		mOptions.SEEnable = !mOptions.SEEnable;
		SaveOptions();
	}
}

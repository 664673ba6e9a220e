/*
 * Sends in-app purchase, currency, reward, campaign and birthday calls to the server from a Unity
 * component. Each public static call builds a request object and passes it to Communicate, which
 * serializes it to JSON and calls Network.CreateHttpPostAsyncJson. When that helper hands back an
 * HttpAsync, PostRequest queues it and sets a per-API connecting flag. A background thread started
 * in Start sends queued requests one at a time, maps each outcome to a result code and pushes it
 * onto a response queue. Update, on the main thread, takes one response per frame, runs the
 * handler that parses the body and calls the caller's event, then disposes the HttpAsync.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/**
 * サーバーと通信するIAP
 */
public class ServerIAP : MonoBehaviour
{
	/// <summary>
	/// PostRequest refuses a new request once the pending request queue already holds this many
	/// entries.
	/// </summary>
	private const int POST_MAX = 10;

	// 接続
	private static ThreadSafeDictionary<API, bool> mConnectFlags;
	
	// Singleton
	private static object mInstanceLock;
	/// <summary>
	/// Filled lazily by Instance from the scene object, then reused for every later call.
	/// </summary>
	private static ServerIAP mInstance;
	/// <summary>
	/// Base for time(), which measures milliseconds from this point to the current UTC time.
	/// </summary>
	private readonly static DateTime _BASE_TIME = new DateTime(2014, 1, 1);
	
	// Thread
	private Thread mThread;
	/// <summary>
	/// Created anew by the worker for each request and set by the GetResponse callback, which
	/// releases the worker's wait loop.
	/// </summary>
	private ManualResetEvent mThreadLock;
	/// <summary>
	/// Volatile so the worker thread sees OnApplicationQuit clearing it without taking a lock.
	/// </summary>
	private volatile bool mIsRunning;

	// Requests
	private Queue<IAPRequest> mRequests = new Queue<IAPRequest>();
	/// <summary>
	/// Guards mRequests between PostRequest, the worker thread and OnApplicationQuit.
	/// </summary>
	private readonly object mRequestsLock = new object();
	/// <summary>
	/// No wakeup is lost. PostRequest enqueues before it calls Set, so a Set that lands before the
	/// worker's Reset has an item the drain loop will find. A Set that lands after the Reset leaves
	/// the event signalled for the next wait.
	/// </summary>
	private ManualResetEvent mRequestsNotify = new ManualResetEvent(false);

	// Responses
	private Queue<IAPRequest> mResponses = new Queue<IAPRequest>();
	/// <summary>
	/// Guards mResponses between the worker, which enqueues, and Update, which dequeues.
	/// </summary>
	private readonly object mResponsesLock = new object();
	
	// IAPRequest
	private class IAPRequest
	{
		/// <summary>
		/// One call as it moves from PostRequest through the worker thread to Update. The worker
		/// passes it to GetResponse, and both callbacks read it back through HttpAsync.UserData.
		/// </summary>
		public API _api = API.MCCharge;
		public HttpAsync _httpAsync = null;
		public HttpAsync.ResponseHandler _responseHandler = null;
		public Action<int, object> _handler = null;
		public object _userdata = null;
		/// <summary>
		/// Set just before sending and used only to compute elapsed seconds for the debug message.
		/// </summary>
		public DateTime _time;
		/// <summary>
		/// PostRequest starts it at RESULT_SUCCESS and the worker overwrites it with the mapped
		/// outcome. Communicate's response handler passes it to the caller as the result.
		/// </summary>
		public int  _serverResult = 0;
	}
	
	/// <summary>
	/// Keys of the connecting flags: Communicate rejects a call while a request for the same value
	/// is still pending.
	/// </summary>
	public enum API
	{
		MCCharge = 0,
		MCSpend = 1,
		MCCheck = 2,
		SCCheck = 3,
		SCCharge = 4,
		BirthdaySet = 5,
		BirthdayGet = 6,
		MCChargeCheck = 7,
		SCRewardCheck = 8,
		SCRewardset = 9,
		DebugSCCharge = 10,
		CampaignCheck = 11,
		CampaignCharge = 12,
		DebugCampaignUnset = 13,
	}

	// static constructor
	static ServerIAP()
	{
		// Runs before any static member is used, so the lock, flags and defaults exist before the
		// first request.
		mInstanceLock = new object();
		mInstance = null;
		
		mConnectFlags = new ThreadSafeDictionary<API, bool>();
		
		// Passed unchanged to CreateHttpPostAsyncJson for every request.
		Timeout = 5000;
		ManualConnecting = false;
		UseEncryption = true;
	}

	// connect flags

	private static bool IsConnecting(API api)
	{
		bool isConnecting = false;
		// An API that was never posted has no entry and counts as not connecting.
		if(mConnectFlags.TryGetValue(api, out isConnecting) == false)
		{
			return false;
		}
		return isConnecting;
	}

	private static void SetConnecting(API api, bool connecting)
	{
		// The indexer adds or overwrites. PostRequest sets true before enqueuing, and the worker
		// sets false after queuing the response.
		mConnectFlags[api] = connecting;
	}
	
	/**
	 * 通信中かどうか
	 */
	public static bool IsNetworking
	{
		get
		{
			// True while ManualConnecting is set or any API listed here is pending. SCRewardCheck,
			// SCRewardset and DebugSCCharge are not listed, so requests for them do not make this
			// true.
			return ManualConnecting
			   || IsConnecting(API.MCCharge)
			   || IsConnecting(API.MCSpend)
			   || IsConnecting(API.MCCheck)
			   || IsConnecting(API.SCCheck)
			   || IsConnecting(API.SCCharge)
			   || IsConnecting(API.BirthdaySet)
			   || IsConnecting(API.BirthdayGet)
			   || IsConnecting(API.MCChargeCheck)
			   || IsConnecting(API.CampaignCheck)
			   || IsConnecting(API.CampaignCharge)
			   || IsConnecting(API.DebugCampaignUnset)
				;
		}
	}

	/// <summary>
	/// Communicate receives this event's delegate value at call time. Handlers added or removed
	/// afterwards do not affect a request already started, and with no subscribers the handler is
	/// null and no callback happens.
	/// </summary>
	public static event Action<int, object> BirthdaySetEvent;
	
	/**
	 * ユーザーの誕生日の設定
	 * @btn_api /user/birthday/register
	 * @param birthday 指定日。ex."20140620"
	 * @return true:成功、false:それ以外(通信中等)
	 */
	public static bool BirthdaySet(DateTime birthday)
	{
		// Formatted as a four-digit year and two-digit month and day with no separators.
		return BirthdaySet(birthday.ToString("yyyyMMdd"));
	}

	/**
	 * ユーザーの誕生日の設定
	 * @btn_api /user/birthday/register
	 * @param birthday 指定日。ex."20140620"
	 * @return true:成功、false:それ以外(通信中等)
	 */
	public static bool BirthdaySet(string birthday)
	{
		// Every request type carries the same identity fields read from Network, then its own
		// payload.
		BirthdaySetRequest request = new BirthdaySetRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.birthday = birthday;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;

		// False means Communicate could not start the call; the server's answer arrives later
		// through BirthdaySetEvent.
		return Communicate<BirthdaySetRequest, BirthdaySetResponse>(API.BirthdaySet, "/user/birthday/register", request, BirthdaySetEvent);
	}

	public static event Action<int, object> BirthdayGetEvent;
	
	/**
	 * ユーザーの誕生日の照会
	 * @btn_api /user/birthday
	 * @return true:成功、false:それ以外(通信中等)
	 */
	public static bool BirthdayGet()
	{
		BirthdayGetRequest request = new BirthdayGetRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;

		return Communicate<BirthdayGetRequest, BirthdayGetResponse>(API.BirthdayGet, "/user/birthday", request, BirthdayGetEvent);
	}

	public static event Action<int, object> ChargeCheckEvent;

	/**
	 * MCチケット未反映分の確認
	 */
	public static bool ChargeCheck(int iapid)
	{
		ChargeCheckRequest request = new ChargeCheckRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.iapid = iapid;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		
		return Communicate<ChargeCheckRequest, ChargeCheckResponse>(API.MCChargeCheck, "/currency/charge/check", request, ChargeCheckEvent);
	}
	
	public static event Action<int, object> CampaignCheckEvent;
	
	/**
	 * CAMPAIGNチケット未反映分の確認
	 */
	public static bool CampaignCheck(bool aTutorial, bool aDebug)
	{
		CampaignCheckRequest request = new CampaignCheckRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id 	= Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		// The flags go to the server as 1 or 0 integers rather than booleans.
		if(aTutorial == true)
		{
			request.is_tutorial_clear = 1;
		}
		else
		{
			request.is_tutorial_clear = 0;
		}
		if(aDebug == true)
		{
			request.is_debug = 1;
		}
		else
		{
			request.is_debug = 0;
		}
		return Communicate<CampaignCheckRequest, CampaignCheckResponse>(API.CampaignCheck, "/currency/campaign/check", request, CampaignCheckEvent);
	}

	public static event Action<int, object> CampaignChargeEvent;
	public static bool CampaignCharge(int aId, long aPurchaseTime)
	{
		CampaignChargeRequest request = new CampaignChargeRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		request.iap_campaign_id = aId;
		// The purchase time is sent unchanged as a long.
		request.purchase_time = aPurchaseTime;
		return Communicate<CampaignChargeRequest, CampaignChargeResponse>(API.CampaignCharge, "/currency/campaign/charge", request, CampaignChargeEvent);
	}

	public static event Action<int, object> DebugCampaignUnsetEvent;
	public static bool DebugCampaignUnset()
	{
		DebugCampaignUnsetRequest request = new DebugCampaignUnsetRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		return Communicate<DebugCampaignUnsetRequest, DebugCampaignUnsetResponse>(API.DebugCampaignUnset, "/currency/campaign/unset", request, DebugCampaignUnsetEvent);
	}
	
	// APIバージョンの定数宣言
	private static string APIVersion
	{
		get
		{
			// Sent only with the charge request, as api_version.
			const string APIVer = "v3";
			return APIVer;
		}
	}

	public static event Action<int, object> CurrencyChargeEvent;

	/**
	 * MCをチャージ
	 */
	public static bool CurrencyCharge(int iapid, string data, string signature, int a_place)
	{
		// Wraps the raw receipt data and signature, then delegates to the MCReceipt overload.
		MCReceipt receipt = new MCReceipt();
		receipt.data = data;
		receipt.signature = signature;
		
		return CurrencyCharge(iapid, receipt, a_place);
	}
	
	/**
	 * MCをチャージ
	 */
	public static bool CurrencyCharge(int iapid, MCReceipt receipt, int a_place)
	{
		MCChargeRequest request = new MCChargeRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.series = SingletonMonoBehaviour<Network>.Instance.Series;
		request.lvl = SingletonMonoBehaviour<Network>.Instance.Level;
		request.mc = SingletonMonoBehaviour<Network>.Instance.MasterCurrency;
		request.sc = SingletonMonoBehaviour<Network>.Instance.SecondaryCurrency;
		request.tgt_series = SingletonMonoBehaviour<Network>.Instance.LastSeries;
		request.tgt_stage = SingletonMonoBehaviour<Network>.Instance.LastStageNo;
		request.api_version = APIVersion;
		request.iapid = iapid;
		// Currency code, price and price text are all looked up in PurchaseManager by the same
		// iapid being charged.
		request.price_currency_code = PurchaseManager.instance.GetCurrencyCode(iapid);
		request.price = PurchaseManager.instance.GetPrice(iapid);
		request.formatted_price = PurchaseManager.instance.GetPriceText(iapid);
		request.receipt = receipt;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		request.place = a_place;

		return Communicate<MCChargeRequest, MCChargeResponse>(API.MCCharge, "/currency/charge", request, CurrencyChargeEvent);
	}

	public static event Action<int, object> CurrencySpendEvent;
	
	/**
	 * MCを使用する
	 */
	public static bool CurrencySpend(int itemid, bool retry)
	{
		MCSpendRequest request = new MCSpendRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.series = SingletonMonoBehaviour<Network>.Instance.Series;
		request.lvl = SingletonMonoBehaviour<Network>.Instance.Level;
		request.mc = SingletonMonoBehaviour<Network>.Instance.MasterCurrency;
		request.sc = SingletonMonoBehaviour<Network>.Instance.SecondaryCurrency;
		request.tgt_series = SingletonMonoBehaviour<Network>.Instance.LastSeries;
		request.tgt_stage = SingletonMonoBehaviour<Network>.Instance.LastStageNo;
		request.itemid = itemid;
		request.retry = retry;
		// The spend is stamped with Network.ServerTime.
		request.spend_time = SingletonMonoBehaviour<Network>.Instance.ServerTime;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;

		return Communicate<MCSpendRequest, MCSpendResponse>(API.MCSpend, "/currency/spend", request, CurrencySpendEvent);
	}

	public static event Action<int, object> CurrencyCheckEvent;

	/**
	 * MCチケット未反映分の確認
	 */
	public static bool ChargeCheck()
	{
		MCCheckRequest request = new MCCheckRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		
		return Communicate<MCCheckRequest, MCCheckResponse>(API.MCCheck, "/currency/check", request, CurrencyCheckEvent);
	}

	public static event Action<int, object> SubcurrencyCheckEvent;

	/**
	 * SCチケット未反映分の確認
	 */
	public static bool SubcurrencyCheck()
	{
		SCCheckRequest request = new SCCheckRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;

		return Communicate<SCCheckRequest, SCCheckResponse>(API.SCCheck, "/sub-currency/check", request, SubcurrencyCheckEvent);
	}

	public static event Action<int, object> SubcurrencyChargeEvent;

	/**
	 * SCを使用する
	 */
	public static bool SubcurrencyCharge(params int[] target_ids)
	{
		var targets = new List<SCTarget>();
		// A null or empty array still sends the request, with an empty target list. For example,
		// SubcurrencyCharge(3, 7) sends two SCTarget entries with ids 3 and 7.
		if(target_ids != null && target_ids.Length > 0)
		{
			for(int i=0; i < target_ids.Length; ++i)
			{
				var target = new SCTarget();
				target.id = target_ids[i];
				targets.Add(target);
			}
		}
		return SubcurrencyCharge(targets);
	}

	/**
	 * SCを使用する
	 */
	public static bool SubcurrencyCharge(List<SCTarget> targets)
	{
		SCChargeRequest request = new SCChargeRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.series = SingletonMonoBehaviour<Network>.Instance.Series;
		request.lvl = SingletonMonoBehaviour<Network>.Instance.Level;
		request.mc = SingletonMonoBehaviour<Network>.Instance.MasterCurrency;
		request.sc = SingletonMonoBehaviour<Network>.Instance.SecondaryCurrency;
		request.tgt_series = SingletonMonoBehaviour<Network>.Instance.LastSeries;
		request.tgt_stage = SingletonMonoBehaviour<Network>.Instance.LastStageNo;
		request.targets = targets;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;

		return Communicate<SCChargeRequest, SCChargeResponse>(API.SCCharge, "/sub-currency/charge", request, SubcurrencyChargeEvent);
	}
	
	public static event Action<int, object> SubcurrencyRewardCheckEvent;

	/**
	 * SCアクセサリの未受取分を確認する
	 * ボーナス獲得数を見るためのもの
	 */
	public static bool SubcurrencyRewardCheck(int a_accessoryID)
	{
		SCRewardCheckRequest request = new SCRewardCheckRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.rewardid = a_accessoryID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		
		return Communicate<SCRewardCheckRequest, SCRewardCheckResponse>(API.SCRewardCheck, "/sub-currency/reward/check", request, SubcurrencyRewardCheckEvent);
	}

	public static event Action<int, object> SubcurrencyRewardSetEvent;

	/**
	 * SCアクセサリの未受取分をセットする
	 */
	public static bool SubcurrencyRewardSet(int a_accessoryID)
	{
		SCRewardSetRequest request = new SCRewardSetRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.rewardid = a_accessoryID;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		
		return Communicate<SCRewardSetRequest, SCRewardSetResponse>(API.SCRewardset, "/sub-currency/reward/set", request, SubcurrencyRewardSetEvent);
	}
	
	public static event Action<int, object> DebugSubcurrencyChargeEvent;
	
	/**
	 * [DEBUG] サブ通貨の付与
	 */
	public static bool DebugSubCurrencyCharge(IGiftItem gift)
	{
		// Gift fields are copied into the request, so a null gift throws here before any network
		// work.
		SCDebugSetRequest request = new SCDebugSetRequest();
		request.udid = Network.BNIDPublishID;
		request.uniq_id = Network.BNIDAuthID;
		request.uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		request.category = gift.ItemCategory;
		request.sub_category = gift.ItemKind;
		request.itemid = gift.ItemID;
		request.quantity = gift.Quantity;
		request.bhiveid = SingletonMonoBehaviour<Network>.Instance.HiveId;
		return Communicate<SCDebugSetRequest, SCDebugSetResponse>(API.DebugSCCharge, "/sub-currency/set", request, DebugSubcurrencyChargeEvent);
	}
		
	// instance
	public static ServerIAP Instance
	{
		get
		{
			// The lock makes the lazy lookup happen once when several threads ask at the same
			// time.
			lock(mInstanceLock)
			{
				if(mInstance == null)
				{
					// If no object with this name exists, go is null and the next line throws.
					GameObject go = GameObject.Find("Network");
					mInstance = (ServerIAP)go.GetComponent(typeof(ServerIAP));
				}
				
				return mInstance;
			}
		}
	}
	
	// current tick
	private static long time()
	{
		// Adding 0.5 before the cast rounds to the nearest millisecond; for example, 1234.6 ms
		// becomes 1235.
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}

	// log
	private static void log(string msg)
	{
		try
		{
			long up = time();
		}
		catch(Exception)
		{
		}
	}
	
	// debug log
	private static void dbg(string msg)
	{
		long up = 0;
	}

	/**
	 * サーバーのベースURL
	 */
	public static string BaseURL
	{
		get
		{
			StringBuilder buff = new StringBuilder ();
			// The two parts are joined with no separator, and Communicate then appends a path that
			// starts with a slash, such as "/currency/charge".
			buff.Append(SingletonMonoBehaviour<Network>.Instance.IAP_URL);
			buff.Append(SingletonMonoBehaviour<Network>.Instance.AppName);
			return buff.ToString ();
		}
	}

	public static int Timeout { get; set; }

	// 通信中かどうか。このオブジェクトの外でも使う場合にTrue
	public static bool ManualConnecting { get; set; }

	// 暗号化するかどうか
	public static bool UseEncryption { get; set; }

	// toss
	public static string ToSS(object o)
	{
		// Null maps to an empty string instead of throwing.
		if(o == null)
		{
			return string.Empty;
		}
		
		return o.ToString();
	}
	
	// 送信可能？
	private static bool IsSendable
	{
		get
		{			
			// Only device reachability is checked; server availability is learned from the request
			// itself.
			if (InternetReachability.Status == NetworkReachability.NotReachable)
			{
				return false;
			}
			
			return true;
		}
	}
	
	// server-client result
	public static string ResultString(int result)
	{
		// Only 0, 1 and 4 have names; any other code, including a timeout code, prints as
		// UNKNOWN!!.
		switch(result)
		{
		case 0:
			return "SUCCESS";
		case 1:
			return "ERROR";
		case 4:
			return "CANCELED";
		default:
			return "UNKNOWN!!";
			
		}
	}

	// Use this for initialization
	void Awake ()
	{
		// _ThreadMain
		mThread = new Thread(new ThreadStart(_ThreadMain));	
	}


	/// <summary>
	/// Awake creates the thread. mIsRunning must be true before it starts, or the loop in
	/// _ThreadMain exits at once.
	/// </summary>
	void Start() {
		mIsRunning = true;
		mThread.Start();
	}
		
	// Update is called once per frame
	void Update () {
		// At most one response is handled per frame, so a burst of replies is spread over several
		// frames.
		IAPRequest resp = null;
		try
		{
			lock(mResponsesLock)
			{
				if(mResponses.Count > 0)
				{
					resp = mResponses.Dequeue();
				}
			}
			
			if(resp == null)
			{
				return;
			}

			log(string.Format("Response(#{0}) - {1} {2}", resp._httpAsync!=null ? resp._httpAsync.SeqNo : -1, ResultString(resp._serverResult), resp._api));

			if(resp._responseHandler != null)
			{
				// Runs the closure built in Communicate on the main thread, which reads the body
				// and invokes the caller's event handler.
				resp._responseHandler(resp._httpAsync);
			}
			
			if(resp._httpAsync != null)
			{
				try
				{
					// Disposed only after the handler, because the handler still reads the
					// response stream.
					resp._httpAsync.Dispose();
				}
				catch(Exception)
				{
				}
			}
		}
		catch(Exception)
		{
		}
	}
	
	void OnApplicationQuit()
	{
		// Up to four rounds of clearing the flag, waking the worker and joining for 100 ms each;
		// only if the thread survives all four is it aborted.
		int i = 0;
		do
		{
			mIsRunning = false;
			// Wakes a worker blocked in its untimed WaitOne so it can see mIsRunning is false.
			mRequestsNotify.Set();
			mThread.Join(100);
			if(!mThread.IsAlive)
			{
				break;
			}
		}
		while(++i < 4);
		
		if(mThread.IsAlive)
		{
			mThread.Abort();
		}
		
		// clear queue
		lock(mRequestsLock)
		{
			// Only requests not yet taken by the worker are here; each is aborted and dropped
			// without a response.
			foreach(IAPRequest req in mRequests)
			{
				req._httpAsync.Abort();
			}
			mRequests.Clear();
		}
	}
		
	
	// リクエストを待つ時間
	private int GetRequestsWaitTimeMillis()
	{
		// -1 makes WaitOne block until signalled, so the idle worker uses no polling.
		return -1;
	}
	
	// レスポンスを待つ時間
	private int GetResponsesWaitTimeMillis()
	{
		// The worker wakes every 10 ms while waiting for a reply, so shutdown is noticed within
		// about that long.
		return 10;
	}
	
	// main of thread 
	private void _ThreadMain()
	{
		while(mIsRunning)
		{
			try 
			{
				// Reset right after waking; the drain loop below then takes every queued request,
				// so no item is left behind.
				mRequestsNotify.WaitOne(GetRequestsWaitTimeMillis());
				mRequestsNotify.Reset();

				IAPRequest req = null;
				do
				{
					req = null;
					lock(mRequestsLock)
					{
						if(mRequests.Count > 0)
						{
							req = mRequests.Dequeue();
						}
					}

					if(req != null)
					{
						try
						{
							// send
							mThreadLock = new ManualResetEvent(false);
							req._time = DateTime.Now;
							// Only signals completion; result mapping happens back on the worker
							// after the wait.
							req._httpAsync.GetResponse(delegate(HttpAsync httpAsync)
							{
								IAPRequest r = httpAsync.UserData as IAPRequest;
								if(r != null)
								{
									dbg(string.Format("(#{0}): ServerIAP HttpAsync Result={1}    {2} ({3}sec)",
									    r._httpAsync.SeqNo, r._httpAsync.Result, r._httpAsync.Request.RequestUri,
									    ((DateTime.Now - r._time).TotalMilliseconds / 1000).ToString("0.000")));
								}
								mThreadLock.Set();
							}, req);
								
							// wait
							bool isCanceled = false;
							// Loops until the GetResponse callback sets mThreadLock, or until
							// shutdown clears mIsRunning.
							while(!mThreadLock.WaitOne(GetResponsesWaitTimeMillis()))
							{
								if(!mIsRunning)
								{
									isCanceled = true;
									break;
								}
							}
						
							if(isCanceled)
							{
								// A shutdown during the wait marks the request canceled instead of
								// reading the HttpAsync result.
								req._serverResult = Network.RESULT_CANCELED;
							}
							else
							{
								// Only SUCCESS with HTTP 200 gives RESULT_SUCCESS, and TIMEOUT
								// gives RESULT_TIMEOUT. Another status, a non-HTTP response, ERROR
								// or an unknown value gives RESULT_ERROR.
								switch(req._httpAsync.Result)
								{
								case HttpAsync.RESULT.SUCCESS:
									HttpWebResponse httpWebResponse = req._httpAsync.Response as HttpWebResponse;
									if(httpWebResponse != null)
									{
										log (string.Format("(#{0}): HTTP Result={1}   (len={2})", req._httpAsync.SeqNo, httpWebResponse.StatusCode, httpWebResponse.ContentLength));
										
										if(httpWebResponse.StatusCode == HttpStatusCode.OK)
										{
											req._serverResult = Network.RESULT_SUCCESS;
										}
										else
										{
											req._serverResult = Network.RESULT_ERROR;
										}
									}
									else
									{
										req._serverResult = Network.RESULT_ERROR;
									}
									break;
								case HttpAsync.RESULT.ERROR:
									req._serverResult = Network.RESULT_ERROR;
									break;
								case HttpAsync.RESULT.TIMEOUT:
									req._serverResult = Network.RESULT_TIMEOUT;
									break;
								default:
									req._serverResult = Network.RESULT_ERROR;
									break;
								}	
							}
						
						}
						catch(Exception)
						{
							// A throw while sending or mapping becomes RESULT_ERROR, and the
							// request is still queued as a response below.
							req._serverResult = Network.RESULT_ERROR;
						}
						
						// push
						lock(mResponsesLock)
						{
							// A failed request is queued too, so Update still runs its handler and
							// the caller hears back.
							mResponses.Enqueue(req);
						}
						// Cleared before Update handles the response, so a new call for this API
						// can start before the caller's handler has run.
						SetConnecting(req._api, false);
					}
				}
				while(req != null);
			}
			catch(Exception e1)
			{
				// Errors outside a single request are logged, and the loop keeps running.
				JALTAROLog.E("Server comminucation something missing.", e1);
			}
		}
	}
	
	/// <summary>
	/// httpAsync is passed by ref but never reassigned here.
	/// </summary>
	private bool PostRequest(API api, ref HttpAsync httpAsync, Action<int, object> handler, HttpAsync.ResponseHandler responseHandler, object userdata)
	{
		// numMAX
		int reqnum = 0;
		lock(mRequestsLock)
		{
			reqnum = mRequests.Count;
		}

		// A full queue returns false, and the Communicate callback then reports RESULT_ERROR to
		// the caller's handler.
		if(reqnum >= POST_MAX)
		{
			return false;
		}
		
		IAPRequest r = new IAPRequest();
		r._api = api;
		r._httpAsync = httpAsync;
		r._handler = handler;
		r._responseHandler = responseHandler;
		r._userdata = userdata;
		// A placeholder that the worker always overwrites before the response is queued.
		r._serverResult = Network.RESULT_SUCCESS;
		
		// Set before enqueuing, so a duplicate Communicate call for the same API is rejected from
		// this point on.
		SetConnecting(r._api, true);
		
		lock(mRequestsLock)
		{
			mRequests.Enqueue(r);
		}
		// Signalled after the enqueue so the woken worker finds the item.
		mRequestsNotify.Set();
		
		return true;
	}
	
	// send & receive
	private static bool Communicate<TRequest, TResponse>(
		API _api,
		string _path, 
		TRequest _req,
		Action<int, object> _handler) 
	where TRequest : class, new() 
	where TResponse : class, new()
	{
		if(!IsSendable)
		{
			// With no reachable network, the call returns false and no handler is ever called.
			return false;
		}
		
		// 多重防止
		if(IsConnecting(_api))
		{
			// A second call for an API that is still pending is refused rather than queued.
			return false;
		}
		
		int uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		if(uuid == 0)
		{
			// A UUID of 0 means no user id is set, so nothing is sent.
			return false;
		}
		
		// create url
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append(_path);
		
		string param = new MiniJSONSerializer().Serialize(_req);
		bool ret = false;
		try
		{
			// ret is whatever the HTTP helper returns; the delegate below runs later with the
			// created HttpAsync.
			ret = Network.CreateHttpPostAsyncJson(url.ToString(), param, Timeout, 
			   delegate(HttpAsync httpAsync)
			   {
					// The closure keeps _api, _handler and the response type, so the main-thread
					// handler can parse and report without the IAPRequest holding them.
					bool post = Instance.PostRequest(_api, ref httpAsync, _handler , 
					delegate(HttpAsync _httpAsync)
					{
						// Starts as an error and takes the worker's _serverResult only when
						// UserData holds the IAPRequest.
						int result = Network.RESULT_ERROR;
						TResponse response = null;
						
						if(_httpAsync != null)
						{
							IAPRequest req = _httpAsync.UserData as IAPRequest;
							if(req != null)
							{
								result = req._serverResult;
							}

							dbg (string.Format("(#{0}): result={1}", _httpAsync.SeqNo, ResultString(result)));

							// The body is parsed whenever a response object exists, even if the
							// result is an error, so error replies can still carry server data.
							if(_httpAsync.Response != null)
							{
								HttpWebResponse httpWebResponse = _httpAsync.Response as HttpWebResponse;

								try
								{
									using(StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8)) 
									{
										string content = sr.ReadToEnd();
										dbg (string.Format("(#{0}): {1}={2}", _httpAsync.SeqNo, _api,content));
										response = new MiniJSONSerializer().Deserialize<TResponse>(content);
									}
								}
								catch(Exception e)
								{
									JALTAROLog.E("response error.", e);
									// A read or parse failure turns the result into an error, and
									// the caller receives a null response.
									result = Network.RESULT_ERROR;
								}
								finally
								{
									if(httpWebResponse != null)
									{
										// Closed in finally so the connection is released even
										// when reading throws.
										httpWebResponse.Close();
									}
								}
							}
						}
						
						// call
						if(_handler != null)
						{
							// The caller always gets the result code; response is null when
							// nothing was parsed.
							_handler(result, response);
						}
						
					}, null);
					
					// This failure path calls the handler directly from the HTTP helper's
					// callback, not from Update on the main thread.
					if(!post)
					{
						JALTAROLog.E("post error.");
						if(_handler != null)
						{
							_handler(Network.RESULT_ERROR, null);	
						}
					}
					
				}
			
			, UseEncryption, false, false);
		}
		catch(Exception e1)
		{
			// A throw while creating the request is logged and reported as false; no handler is
			// called.
			JALTAROLog.E("request error.", e1);			
			ret = false;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Each member has an explicit value, so adding places does not renumber existing ones; NONE is
	/// -1, outside the zero-based range.
	/// </summary>
	public enum BuyGemPlace {
		NONE = -1
		, MAP = 0
		, HEART_MAP = 1
		, SALE_MAP = 2
		, SALE_EVENTMAP = 3
		, ITEM_SHOP = 4
		, STAGEINFO = 5
		, ITEM_STAGE = 6
		, CONTINUE_STAGE = 7
		, HEART_STAGE = 8
		, TRANSACTION = 9
		, EVENTMAP = 10
		, HEART_EVENTMAP = 11
		, SHOP = 12
		, RB_MAP = 13
		, RB_EVENTMAP = 14
		, LINKBANNER_SALEMAP = 15
		, ADV_STAMINA = 16
		, ADV_STAMINA_STAGE = 17
		, ADV_COKPIT = 18
		, ADV_CONTINUE_STAGE = 19
		, ADV_GACHA = 20
		, BIGINNER_DIALOG = 21
		, BINGO_RELOTTERY_BUY_HEART = 22
		, OPEN_OLDEVENT_IN_GAMESTATE = 23
		, CONTINUE_OLDEVENT_IN_MAP = 24
		, CONTINUE_OLDEVENT_IN_EVENT = 25
		, CONTINUE_OLDEVENT_IN_GAMESTATE = 26
	}
}

using System;
using System.Collections.Concurrent;
using System.Text;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Network.cs
	@brief	ゲームサーバーとの通信の土台。シーンの "Network" オブジェクトに付ける。
			サーバーの URL は設定(環境変数 GAME_SERVER_URL、既定は DEFAULT_SERVER_URL)から読む。
			通信スレッドで終わった処理は Post で積み、Update でメインスレッドから呼ぶ。
			端末とユーザーの識別子、課金通信(ServerIAP)が送るプレイヤーの値も持つ。
*/
//------------------------------------------------------------------------------
public class Network : SingletonMonoBehaviour<Network>
{
	//--- 通信結果 ---
	public const int RESULT_SUCCESS = 0;
	public const int RESULT_ERROR = 1;
	public const int RESULT_TIMEOUT = 3;
	public const int RESULT_CANCELED = 4;

	// サーバーの URL の設定
	public const string SERVER_URL_ENV = "GAME_SERVER_URL";
	public const string DEFAULT_SERVER_URL = "http://127.0.0.1:38080/";

	// 通信の待ち時間(ミリ秒)
	public static int Timeout = 10000;

	// 端末の識別子(udid)と認証用の識別子(uniq_id)。起動ごとに作らず PlayerPrefs に残す
	private static string mPublishID;
	private static string mAuthID;
	/// <summary>
	/// Each ID is read or made on first access and then cached in the static field.
	/// </summary>
	public static string BNIDPublishID { get { return GetID(ref mPublishID, "BNIDPublishID"); } }
	public static string BNIDAuthID { get { return GetID(ref mAuthID, "BNIDAuthID"); } }
	public static string UnityID { get { return SystemInfo.deviceUniqueIdentifier; } }

	// 広告情報(起動時に GameStateLogo が設定する)
	public static AdInfo AdInfo { get; set; }

	// メインスレッドで呼ぶ処理
	private static ConcurrentQueue<Action> mMainThreadQueue = new ConcurrentQueue<Action>();

	//--- ユーザー(認証の結果と課金通信が送る値) ---
	public int UUID { get; set; }
	public int HiveId { get; set; }
	public int Series { get; set; }
	public int Level { get; set; }
	public int MasterCurrency { get; set; }
	public int SecondaryCurrency { get; set; }
	public int LastSeries { get; set; }
	public int LastStageNo { get; set; }
	// 今の時刻(UNIX 時間、秒)
	public long ServerTime { get { return DateTimeUtil.DateTimeToUnixTimeStamp(DateTimeUtil.Now(), true); } }

	// 課金通信の URL は IAP_URL + AppName + API のパス
	public string IAP_URL { get { return ServerURL; } }
	public string AppName { get { return "iap"; } }

	//--------------------------------------------------------------
	/**	サーバーの URL(末尾は "/")	*/
	//--------------------------------------------------------------
	public static string ServerURL
	{
		get
		{
			string url = Environment.GetEnvironmentVariable(SERVER_URL_ENV);
			if (string.IsNullOrEmpty(url))
			{
				url = DEFAULT_SERVER_URL;
			}
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	private static string GetID(ref string a_id, string a_key)
	{
		if (string.IsNullOrEmpty(a_id))
		{
			a_id = PlayerPrefs.GetString(a_key, string.Empty);
			// A missing or empty stored value makes a new ID, which replaces the stored one.
			if (string.IsNullOrEmpty(a_id))
			{
				// Format "N" gives 32 hex digits without hyphens.
				a_id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(a_key, a_id);
				// Saving at once keeps the same ID on the next launch even if the app does not
				// exit normally.
				PlayerPrefs.Save();
			}
		}
		return a_id;
	}

	//--------------------------------------------------------------
	/**
		JSON を POST する HttpAsync を作り、a_created に渡す(送信は a_created の中で GetResponse)。
		a_encrypt: 本文を CryptUtils で暗号化し Base64 で送る(ヘッダー X-Body-Crypt)
		a_noCache: Cache-Control: no-cache を付ける
		a_keepAlive: 接続を使い回す
		@return	作れたら true
	*/
	//--------------------------------------------------------------
	public static bool CreateHttpPostAsyncJson(string a_url, string a_json, int a_timeout, Action<HttpAsync> a_created, bool a_encrypt, bool a_noCache, bool a_keepAlive)
	{
		byte[] body = Encoding.UTF8.GetBytes(a_json);
		if (a_encrypt)
		{
			// The ciphertext is sent as ASCII Base64, and the header below marks that it needs
			// decoding.
			body = Encoding.ASCII.GetBytes(Convert.ToBase64String(CryptUtils.EncryptRJ128(body)));
		}
		HttpAsync http = new HttpAsync(a_url, body, "application/json", a_timeout);
		if (a_encrypt)
		{
			http.Request.Headers["X-Body-Crypt"] = "RJ128";
		}
		if (a_noCache)
		{
			http.Request.Headers["Cache-Control"] = "no-cache";
		}
		http.Request.KeepAlive = a_keepAlive;
		if (a_created != null)
		{
			a_created(http);
		}
		// This always returns true, and a_created runs before it returns.
		return true;
	}

	//--------------------------------------------------------------
	/**	通信スレッドからメインスレッドへ処理を渡す(次の Update で呼ぶ)	*/
	//--------------------------------------------------------------
	public static void Post(Action a_action)
	{
		// ConcurrentQueue lets any thread post; actions run in the order they were posted.
		mMainThreadQueue.Enqueue(a_action);
	}

	// 積まれた処理を呼ぶ。Network オブジェクトの Update から呼ぶ
	public static void DispatchMainThread()
	{
		Action action;
		// Actions posted while draining run in the same pass. An exception stops the loop, and the
		// remaining actions run on the next Update.
		while (mMainThreadQueue.TryDequeue(out action))
		{
			action();
		}
	}

	void Update()
	{
		DispatchMainThread();
	}
}

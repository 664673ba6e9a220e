/*
 * A lazily created singleton that connects the Google Play billing plugin to the purchase dialogs.
 * Init loads the tab-separated product table from Resources, subscribes to the plugin's events
 * once, and starts the plugin. The store's answers then arrive later. Each one updates local state
 * and is passed on to whichever on*EventFunc delegate the caller has set; a delegate left null is
 * skipped. Each purchase is appended to the static LogData and saved to purchase.dat straight
 * away, then rewritten with the consumed receipt, so it survives a restart until it is removed.
 * Campaign IDs are saved the same way, in campaignlog.dat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Prime31;

//------------------------------------------------------------------------------
/**
	@file	PurchaseManager.cs
	@brief	課金の管理。PurchaseManager.instance で取得する。
			商品の表(Data/PurchaseItems)を持ち、ストア(Prime31 の GoogleIAB)の答えを
			課金ダイアログが設定した on*EventFunc に渡す。買った購入は PurchaseLog に残し、
			サーバーに反映するまで保存しておく。
*/
//------------------------------------------------------------------------------
public class PurchaseManager
{
	public delegate void OnBillingSupportedEventFunc();
	public delegate void OnBillingNotSupportedEventFunc(string a_error);
	public delegate void OnQueryInventorySucceededEventFunc(List<GooglePurchase> a_purchases, List<GoogleSkuInfo> a_skus);
	public delegate void OnQueryInventoryFailedEventFunc(string a_error);
	public delegate void OnPurchaseCompleteAwaitingVerificationEventFunc(string a_data, string a_signature);
	public delegate void OnPurchaseSucceededEventFunc(List<PItem> a_items);
	public delegate void OnPurchaseFailedEventFunc(string a_error);
	// a_state はストアの購入状態(0 買った、1 取り消した)
	public delegate void OnConsumePurchaseSucceededEventFunc(GooglePurchase a_purchase, int a_state, PItem a_item);
	public delegate void OnConsumePurchaseFailedEventFunc(string a_error);

	// 商品の表(Resources の下)
	public const string ITEM_TABLE_PATH = "PurchaseItems";
	// 購入の記録とキャンペーンの記録のファイル(保存場所の下)
	public const string PURCHASE_DATA_FILE = "purchase.dat";
	public const string CAMPAIGN_LOG_FILE = "campaignlog.dat";
	// ストアの答えの「ユーザーが取り消した」
	public const int RESPONSE_USER_CANCELED = 1;
	// 購入状態の「取り消した」
	public const int PURCHASE_STATE_CANCELED = 1;

	private static PurchaseManager mInstance = null;

	/// <summary>
	/// The instance is created on first access, and later reads return that same object.
	/// </summary>
	public static PurchaseManager instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new PurchaseManager();
			}
			return mInstance;
		}
	}

	// ストアで買ってサーバーに反映していない購入
	public static PurchaseLog LogData = new PurchaseLog();

	// 受け取ったキャンペーンの番号
	public class CampaignLog
	{
		public List<int> mCampaignIDs = new List<int>();
	}
	/// <summary>
	/// Like LogData, this is static. LoadCampaignLogData replaces the whole object, so references
	/// taken before a load no longer see the current data.
	/// </summary>
	public static CampaignLog CampaignLogData = new CampaignLog();

	// 商品の一覧
	public List<PItem> mPItems = new List<PItem>();
	// 保存してある購入を送り直している時
	public bool restoreMode = false;

	/// <summary>
	/// Set by the dialog. When a delegate is null, the matching store answer still updates internal
	/// state but goes no further.
	/// </summary>
	public OnBillingSupportedEventFunc onBillingSupportedEventFunc;
	public OnBillingNotSupportedEventFunc onBillingNotSupportedEventFunc;
	public OnQueryInventorySucceededEventFunc onQueryInventorySucceededEventFunc;
	public OnQueryInventoryFailedEventFunc onQueryInventoryFailedEventFunc;
	public OnPurchaseCompleteAwaitingVerificationEventFunc onPurchaseCompleteAwaitingVerificationEventFunc;
	public OnPurchaseSucceededEventFunc onPurchaseSucceededEventFunc;
	public OnPurchaseFailedEventFunc onPurchaseFailedEventFunc;
	public OnConsumePurchaseSucceededEventFunc onConsumePurchaseSucceededEventFunc;
	public OnConsumePurchaseFailedEventFunc onConsumePurchaseFailedEventFunc;

	/// <summary>
	/// Guards the subscription because Init can run again. Subscribing twice would deliver each
	/// store event twice.
	/// </summary>
	private bool mEventsAdded = false;
	private bool mBillingSupported = false;

	// ストアの答え(使えるか)が来た
	public bool IsInitialized { get; private set; }

	//--------------------------------------------------------------
	// 初期化: 商品の表を読み、ストアにつなぐ。答えはストアから後で来る
	//--------------------------------------------------------------
	public void Init()
	{
		// Reloading rebuilds every PItem, so store prices copied in by an earlier inventory query
		// are lost until the next query.
		LoadItemTable();
		if (!mEventsAdded)
		{
			GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
			mEventsAdded = true;
		}
		// Both flags are reset before the plugin starts, so CanMakePayments returns false until
		// BillingSupportedEvent arrives.
		IsInitialized = false;
		mBillingSupported = false;
		// この版はストアの公開鍵を持たない(レシートはサーバーが確かめる)
		GoogleIAB.init(string.Empty);
	}

	// 商品の表を読む。1行が「KIND 商品ID ジェムの数 アイコン番号 値段 通貨」(タブ区切り、# は注記)
	private void LoadItemTable()
	{
		mPItems.Clear();
		TextAsset table = Resources.Load<TextAsset>(ITEM_TABLE_PATH);
		if (table == null)
		{
			JALTAROLog.E("PurchaseManager: no item table " + ITEM_TABLE_PATH);
			return;
		}
		// Splitting on '\n' and then trimming each line also removes a trailing '\r', so files
		// with CRLF line endings parse the same way.
		string[] lines = table.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			// Lines with fewer than six tab-separated columns are skipped, and any extra columns
			// are ignored. For example, columns KIND-name, id, 100, 3, 1.99, USD give amount 100,
			// iconID 3 and cost 1.99.
			string[] col = line.Split('\t');
			if (col.Length < 6)
			{
				continue;
			}
			PItem item = new PItem();
			// Enum.Parse and int.Parse throw on bad text and nothing here catches them, so one bad
			// row ends the load with the rows before it already added.
			item.kind = (PItem.KIND)Enum.Parse(typeof(PItem.KIND), col[0]);
			item.itemID = col[1];
			item.amount = int.Parse(col[2]);
			item.iconID = int.Parse(col[3]);
			// InvariantCulture makes "1.99" parse the same way on devices whose locale uses a
			// decimal comma.
			item.cost = double.Parse(col[4], System.Globalization.CultureInfo.InvariantCulture);
			item.currencyCode = col[5];
			mPItems.Add(item);
		}
	}

	// 課金できるか(ストアが使えると答えた)
	public bool CanMakePayments()
	{
		return mBillingSupported;
	}

	// ストアに商品の情報とまだ消費していない購入を尋ねる
	public void RequestProductData()
	{
		// Asks the store about every product in the table, in table order. An empty table sends an
		// empty array.
		string[] skus = new string[mPItems.Count];
		for (int i = 0; i < mPItems.Count; i++)
		{
			skus[i] = mPItems[i].itemID;
		}
		GoogleIAB.queryInventory(skus);
	}

	//--------------------------------------------------------------
	// 商品を探す
	//--------------------------------------------------------------
	public PItem GetItem(string a_itemID)
	{
		for (int i = 0; i < mPItems.Count; i++)
		{
			if (mPItems[i].itemID == a_itemID)
			{
				return mPItems[i];
			}
		}
		return null;
	}

	// 商品の番号(なければ -1)
	public int GetItemIdx(string a_itemID)
	{
		PItem item = GetItem(a_itemID);
		return item != null ? item.ItemNo : -1;
	}

	public PItem GetItemFromKIND(PItem.KIND a_kind)
	{
		for (int i = 0; i < mPItems.Count; i++)
		{
			if (mPItems[i].kind == a_kind)
			{
				return mPItems[i];
			}
		}
		return null;
	}

	// 商品ID(または KIND の名前)の種類。知らなければ -1
	public PItem.KIND GetItemKind(string a_name)
	{
		// Matches a product ID first, then falls back to parsing a_name as a KIND name.
		PItem item = GetItem(a_name);
		if (item != null)
		{
			return item.kind;
		}
		PItem.KIND kind;
		// Enum.TryParse also accepts numeric text, so "7" gives (KIND)7 even when 7 is not a
		// defined member.
		if (!string.IsNullOrEmpty(a_name) && Enum.TryParse<PItem.KIND>(a_name, out kind))
		{
			return kind;
		}
		return (PItem.KIND)(-1);
	}

	private PItem GetItemFromNo(int a_iapid)
	{
		// The int is taken as a KIND value, not a position in the table, and the first row of that
		// kind is used.
		return GetItemFromKIND((PItem.KIND)a_iapid);
	}

	public string GetCurrencyCode(int a_iapid)
	{
		PItem item = GetItemFromNo(a_iapid);
		return item != null ? item.CurrencyCode : string.Empty;
	}

	public double GetPrice(int a_iapid)
	{
		PItem item = GetItemFromNo(a_iapid);
		// An unknown kind gives 0 here, and an empty string from the two neighbouring getters,
		// rather than throwing.
		return item != null ? item.Cost : 0;
	}

	public string GetPriceText(int a_iapid)
	{
		PItem item = GetItemFromNo(a_iapid);
		return item != null ? item.FormattedPrice : string.Empty;
	}

	//--------------------------------------------------------------
	// 購入の記録
	//--------------------------------------------------------------
	public static void SavePurchaseData()
	{
		SaveJson(PURCHASE_DATA_FILE, LogData);
	}

	public static void LoadPurchaseData()
	{
		LogData = LoadJson<PurchaseLog>(PURCHASE_DATA_FILE);
	}

	public static void SaveCampaignLogData()
	{
		SaveJson(CAMPAIGN_LOG_FILE, CampaignLogData);
	}

	public static void LoadCampaignLogData()
	{
		CampaignLogData = LoadJson<CampaignLog>(CAMPAIGN_LOG_FILE);
	}

	private static void SaveJson<T>(string a_file, T a_data)
	{
		try
		{
			// Rewrites the whole file each time. Errors are logged and not rethrown, so callers
			// cannot tell whether the save worked.
			File.WriteAllText(Path.Combine(JALTAROUnity.getDataPath(), a_file), new MiniJSONSerializer().Serialize<T>(a_data));
		}
		catch (Exception e)
		{
			JALTAROLog.E("PurchaseManager: save error " + a_file + " " + e.Message);
		}
	}

	// 読めなければ空のもの
	private static T LoadJson<T>(string a_file) where T : new()
	{
		string path = Path.Combine(JALTAROUnity.getDataPath(), a_file);
		try
		{
			if (File.Exists(path))
			{
				// A missing file, an exception or a null result all fall through to a new empty
				// object, so callers never receive null.
				T data = new MiniJSONSerializer().Deserialize<T>(File.ReadAllText(path));
				if (data != null)
				{
					return data;
				}
			}
		}
		catch (Exception e)
		{
			JALTAROLog.E("PurchaseManager: load error " + a_file + " " + e.Message);
		}
		return new T();
	}

	//--------------------------------------------------------------
	// ストアの答え
	//--------------------------------------------------------------
	private void BillingSupportedEvent()
	{
		mBillingSupported = true;
		// IsInitialized becomes true on either store answer, but only this answer enables
		// payments.
		IsInitialized = true;
		if (onBillingSupportedEventFunc != null)
		{
			onBillingSupportedEventFunc();
		}
	}

	private void BillingNotSupportedEvent(string a_error)
	{
		mBillingSupported = false;
		IsInitialized = true;
		if (onBillingNotSupportedEventFunc != null)
		{
			onBillingNotSupportedEventFunc(a_error);
		}
	}

	// ストアの値段を商品に写してから渡す
	private void QueryInventorySucceededEvent(List<GooglePurchase> a_purchases, List<GoogleSkuInfo> a_skus)
	{
		// Copies the store's price onto the matching table items. SKUs that are not in the table
		// are ignored.
		for (int i = 0; i < a_skus.Count; i++)
		{
			PItem item = GetItem(a_skus[i].productId);
			if (item != null)
			{
				item.storePrice = a_skus[i].price;
			}
		}
		if (onQueryInventorySucceededEventFunc != null)
		{
			onQueryInventorySucceededEventFunc(a_purchases, a_skus);
		}
	}

	private void QueryInventoryFailedEvent(string a_error)
	{
		if (onQueryInventoryFailedEventFunc != null)
		{
			onQueryInventoryFailedEventFunc(a_error);
		}
	}

	private void PurchaseCompleteAwaitingVerificationEvent(string a_data, string a_signature)
	{
		if (onPurchaseCompleteAwaitingVerificationEventFunc != null)
		{
			onPurchaseCompleteAwaitingVerificationEventFunc(a_data, a_signature);
		}
	}

	// 買った購入を記録して(消費する前)、商品を渡す
	private void PurchaseSucceededEvent(GooglePurchase a_purchase)
	{
		// item is null for a product missing from the table. The log is still added and saved, and
		// the callback then receives an empty list.
		PItem item = GetItem(a_purchase.productId);
		PurchaseLog.PLog log = new PurchaseLog.PLog();
		log.itemID = a_purchase.productId;
		log.purchaseState = PurchaseLog.PLog.STATE_NOT_CONSUMED;
		log.receipt = a_purchase.originalJson;
		log.signature = a_purchase.signature;
		LogData.AddPLog(log);
		// Saved before the callback, so the receipt is kept across a restart even if the app stops
		// before the server has applied the purchase.
		SavePurchaseData();

		List<PItem> list = new List<PItem>();
		if (item != null)
		{
			item.signature = a_purchase.signature;
			list.Add(item);
		}
		if (onPurchaseSucceededEventFunc != null)
		{
			onPurchaseSucceededEventFunc(list);
		}
	}

	// ユーザーが取り消した時は、取り消した状態の購入として消費の答えで渡す
	private void PurchaseFailedEvent(string a_error, int a_response)
	{
		// A user cancel is reported through the consume-success delegate, with a blank purchase
		// whose state is 1 and a null item. Listeners must check the state before treating the
		// result as a completed purchase.
		if (a_response == RESPONSE_USER_CANCELED)
		{
			if (onConsumePurchaseSucceededEventFunc != null)
			{
				GooglePurchase canceled = new GooglePurchase();
				canceled.purchaseState = PURCHASE_STATE_CANCELED;
				onConsumePurchaseSucceededEventFunc(canceled, canceled.purchaseState, null);
			}
			return;
		}
		if (onPurchaseFailedEventFunc != null)
		{
			onPurchaseFailedEventFunc(a_error);
		}
	}

	// 消費した購入の記録を、サーバーに送るレシートで書き換える
	private void ConsumePurchaseSucceededEvent(GooglePurchase a_purchase)
	{
		PItem item = GetItem(a_purchase.productId);
		PurchaseLog.PLog log = LogData.GetLastOnePLog();
		// Only the newest log is updated, and only when its product ID matches. On a mismatch the
		// logs stay as they were, but the result is still passed on.
		if (log != null && log.itemID == a_purchase.productId)
		{
			log.purchaseState = a_purchase.purchaseState;
			log.receipt = a_purchase.originalJson;
			log.signature = a_purchase.signature;
			// CONSUMED marks a log that now holds the consumed receipt and still has to reach the
			// server.
			log.status = PurchaseLog.PLog.State.CONSUMED;
			SavePurchaseData();
		}
		if (onConsumePurchaseSucceededEventFunc != null)
		{
			onConsumePurchaseSucceededEventFunc(a_purchase, a_purchase.purchaseState, item);
		}
	}

	private void ConsumePurchaseFailedEvent(string a_error)
	{
		if (onConsumePurchaseFailedEventFunc != null)
		{
			onConsumePurchaseFailedEventFunc(a_error);
		}
	}
}

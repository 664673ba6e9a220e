/*
 * Holds player option data: sound and cut-in switches, purchase counters, a purchase history list,
 * and a user ID and name for each SNS. The SNS dictionaries are keyed by the SNS value's name, and
 * the Facebook properties read them through the same getters.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	Options.cs
 *	@brief	オプション（設定）の保存データ
 */
//---------------------------------------------------------------------------
public class Options
{
	//---------------------------------------------------------------------------
	/**
	 *	@brief	課金履歴
	 */
	//---------------------------------------------------------------------------
	public class PurchaseHistory
	{
		/**	購入時刻（UNIX秒）	*/
		public long Time;
		/**	価格	*/
		public int Price;
	}

	/**	課金履歴	*/
	public List<PurchaseHistory> PurchaseList = new List<PurchaseHistory>();

	// BGM / 効果音を鳴らすか
	public bool BGMEnable = true;
	public bool SEEnable = true;
	// パズルでコンボのカットインを出すか
	public bool ComboCutIn = true;
	// ショップでブースターを買った回数
	public int BuyBoostCount = 0;
	// ジェムでロードブロックを開けた回数
	public int BuyUnlockRBCount = 0;

	/**	課金履歴に1件足す(時刻はローカル時刻、価格は整数に切り捨て。通貨は持たない)	*/
	public void AddPurchaseHistory(System.DateTime a_time, float a_price, string a_currencyCode)
	{
		PurchaseHistory history = new PurchaseHistory();
		history.Time = DateTimeUtil.DateTimeToUnixTimeStamp(a_time, true);
		// The cast drops the fraction, so 4.99 is stored as 4.
		history.Price = (int)a_price;
		PurchaseList.Add(history);
	}
	/**	SNS ごとのログインしたユーザー(SNS の名前で引く)	*/
	public Dictionary<string, string> SNSUserID = new Dictionary<string, string>();
	public Dictionary<string, string> SNSUserName = new Dictionary<string, string>();

	/**	Facebook のユーザーの ID と名前(無ければ null)	*/
	public string Fbid
	{
		get { return GetSNSUserID(SNS.Facebook); }
	}

	public string FbName
	{
		get { return GetSNSUserName(SNS.Facebook); }
	}

	/**	新しいプレイヤーのオプション	*/
	public static Options CreateForNewPlayer()
	{
		return new Options();
	}

	/**	SNS のユーザー(無ければ null)	*/
	public string GetSNSUserID(SNS a_sns)
	{
		string id;
		// Keys are a_sns.ToString(), matching SetSNSUser; an absent key gives null.
		return SNSUserID.TryGetValue(a_sns.ToString(), out id) ? id : null;
	}

	public string GetSNSUserName(SNS a_sns)
	{
		string name;
		return SNSUserName.TryGetValue(a_sns.ToString(), out name) ? name : null;
	}

	public void SetSNSUser(SNS a_sns, string a_id, string a_name)
	{
		// Both dictionaries are written together, replacing any earlier user for that SNS.
		SNSUserID[a_sns.ToString()] = a_id;
		SNSUserName[a_sns.ToString()] = a_name;
	}
}

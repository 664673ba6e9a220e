using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Marketing.cs
	@brief	計測ツールへの送信(売上とイベント)。Marketing.Instance で取得する。
			計測ツールはこの版に入っていないので、送る内容をログに残すだけ。
*/
//------------------------------------------------------------------------------
public class Marketing : SingletonMonoBehaviour<Marketing>
{
	// 売上を送る(商品ID、個数、通貨、金額)
	public void PartytrackSendPayment(string a_itemID, int a_num, string a_currency, double a_price)
	{
		Debug.Log("Marketing payment " + a_itemID + " x" + a_num + " " + a_price + " " + a_currency);
	}

	// 売上を送る(商品の番号、通貨、金額)
	public void AdjustSendPayment(int a_itemNo, string a_currency, double a_price)
	{
		Debug.Log("Marketing payment #" + a_itemNo + " " + a_price + " " + a_currency);
	}

	// イベントを送る
	public void PartytrackSendEvent(string a_label)
	{
		Debug.Log("Marketing event " + a_label);
	}

	// イベントを番号で送る
	public void PartytrackSendEvent(int a_label)
	{
		PartytrackSendEvent(a_label.ToString());
	}
}

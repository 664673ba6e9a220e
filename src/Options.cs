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
}

//------------------------------------------------------------------------------
/**
	@file	PItem.cs
	@brief	課金の商品1つ(ジェムのパック)。PurchaseManager が商品の表から作る。
			itemID はストアの商品ID、ItemNo は KIND の値でサーバーに送る番号。
*/
//------------------------------------------------------------------------------
public class PItem : ITierData
{
	// 商品の種類。値が商品の番号(IAP ID)になる
	public enum KIND
	{
		SD0 = 0,
		SD1,
		SD2,
		SD3,
		SD4,
		SD5,
		SD6,
		P0,
		P1,
		F0,
		F1,
		F2,
		F3,
		F4,
		F5,
		F6,
		F7,
	}

	public KIND kind;
	// ストアの商品ID
	public string itemID = string.Empty;
	// 得られるジェムの数
	public int amount;
	// 一覧に出すアイコンの番号
	public int iconID;
	// 表の値段と通貨(ストアの値段が分からない時に使う)
	public double cost;
	public string currencyCode = string.Empty;
	// ストアが示した値段の文字列(空ならまだ分からない)
	public string storePrice = string.Empty;
	// 買った時の署名
	public string signature = string.Empty;

	/// <summary>
	/// The enum's ordinal is the number sent: SD0 is 0, P0 is 7 and F7 is 16. Reordering or
	/// inserting members changes these numbers.
	/// </summary>
	public int ItemNo { get { return (int)kind; } }
	public string ItemID { get { return itemID; } }
	public double Cost { get { return cost; } }
	public string CurrencyCode { get { return currencyCode; } }

	// 表示する値段(ストアの値段、なければ表の値段)
	public string FormattedPrice
	{
		get
		{
			if (!string.IsNullOrEmpty(storePrice))
			{
				return storePrice;
			}
			// Invariant culture with "#,0.##" gives comma grouping and up to two decimals, so
			// "USD" with 1234.5 gives "USD 1,234.5" and 4.0 gives "USD 4".
			return currencyCode + " " + cost.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

//------------------------------------------------------------------------------
/**
	@file	ShopItemData.cs
	@brief	ショップの商品1つ(GameMain.mShopItemData、キーは Index)。
			ジェムで買う商品で、値段と中身、購入ダイアログの絵と文を持つ。
*/
//------------------------------------------------------------------------------
public class ShopItemData
{
	// 商品の番号(サーバーの商品ID)
	public int Index;
	// 名前と説明(Localization のキー)
	public string Name = string.Empty;
	public string Desc = string.Empty;
	// 値段の下に出す補足の文(Localization のキー、無ければ空)
	public string SupplementKey = string.Empty;
	// アイコン、セール中のアイコン
	public string IconName = string.Empty;
	public string SaleIconName = string.Empty;
	// 値段(ジェム)と通常の値段
	public int GemAmount;
	public int GemDefaultAmount;
	// 1つで入る数の通常の数
	public int DefaultNum;
	// 0: 通常、1: 期間限定のセール
	public int SaleNum;
	// 道具のセット(true なら残り回数を出さない)
	public bool IsSetBundle;
	// 購入ダイアログの枠とタイトルの絵
	public string DialogSpriteBack = string.Empty;
	public string DialogSpriteTitle = string.Empty;
	// 購入ダイアログにバナーを出すか
	public bool DialogShowBanner;
	// 中身
	public ShopItemDetail ItemDetail = new ShopItemDetail();

	// 表の1行を読む(並びは上の項目の順、最後に中身)
	public void deserialize(JALTAROBinaryReader stream)
	{
		// Fields are read in a fixed order that must match the row layout: an int, five strings,
		// four ints, a bool, two strings, a bool, then the contents. Reordering or adding a field
		// shifts every read after it.
		Index = stream.ReadInt();
		Name = stream.ReadUTF(false);
		Desc = stream.ReadUTF(false);
		SupplementKey = stream.ReadUTF(false);
		IconName = stream.ReadUTF(false);
		SaleIconName = stream.ReadUTF(false);
		GemAmount = stream.ReadInt();
		GemDefaultAmount = stream.ReadInt();
		DefaultNum = stream.ReadInt();
		SaleNum = stream.ReadInt();
		IsSetBundle = stream.ReadBool();
		DialogSpriteBack = stream.ReadUTF(false);
		DialogSpriteTitle = stream.ReadUTF(false);
		DialogShowBanner = stream.ReadBool();
		// Reads into the ShopItemDetail made by the field initializer, so the entries land in that
		// object's dictionary.
		ItemDetail.deserialize(stream);
	}
}

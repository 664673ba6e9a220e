//------------------------------------------------------------------------------
/**
	@file	TrophyItemData.cs
	@brief	トロフィーで交換できる品1つ(名前、説明、アイコン、必要なトロフィー数、中身)
*/
//------------------------------------------------------------------------------
public class TrophyItemData
{
	// 品の分類(1: ブースター、ItemId が GameMain.mBoosterData の添字。2: パートナー、ItemId がそのアクセサリの番号)
	public int Category;
	// 品の番号
	public int ItemId;
	// 名前と説明(Localization のキー)
	public string Name = string.Empty;
	public string Desc = string.Empty;
	// アイコン
	public string IconName = string.Empty;
	// 交換に要るトロフィーの数
	public int UseTrophy;
	// 中身
	public TrophyItemDetail ItemDetail = new TrophyItemDetail();

	// 表の1行を読む(並びは上の項目の順、最後に中身)
	public void deserialize(JALTAROBinaryReader stream)
	{
		// Strings use ReadUTF(false), so a change to this order or format breaks every row that
		// follows.
		Category = stream.ReadInt();
		ItemId = stream.ReadInt();
		Name = stream.ReadUTF(false);
		Desc = stream.ReadUTF(false);
		IconName = stream.ReadUTF(false);
		UseTrophy = stream.ReadInt();
		ItemDetail.deserialize(stream);
	}
}

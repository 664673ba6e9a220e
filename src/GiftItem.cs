//------------------------------------------------------------------------------
/**
	@file	GiftItem.cs
	@brief	受け取った贈り物一通(Player.Gifts の値)。中身と届いた時刻
*/
//------------------------------------------------------------------------------
public class GiftItem
{
	/**	贈り物の中身	*/
	public GiftItemData Data { get; set; }

	/**	届いた時刻(UNIX 秒)	*/
	public long CreateTimeEpoch { get; set; }

	/**	贈り物の分類(中身の ItemCategory)	*/
	public Def.ITEM_CATEGORY GiftItemCategory
	{
		// Reads Data, so Data must be set before this is used.
		get { return (Def.ITEM_CATEGORY)Data.ItemCategory; }
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	GiftItemData.cs
 *	@brief	ギフト(贈り物)のデータ
 */
//---------------------------------------------------------------------------

public class GiftItemData : SMJsonData, IGiftItem
{
	public int FromID { get; set; }
	public string Fbid { get; set; }
	public int IconID { get; set; }
	public string Message { get; set; }
	/// <summary>
	/// GiftItem.GiftItemCategory casts this to Def.ITEM_CATEGORY.
	/// </summary>
	public int ItemCategory { get; set; }
	public int ItemKind { get; set; }
	public int ItemID { get; set; }
	public int Quantity { get; set; }
	/**	贈り物の出所	*/
	public GiftMailType GiftSource { get; set; }

	/**	SMJsonDataConverterのキー	*/
	public override string GetName()
	{
		// A fixed key, "GiftItem", which differs from the class name, so renaming the class does
		// not change it.
		return "GiftItem";
	}
}

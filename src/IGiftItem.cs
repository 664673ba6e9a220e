//------------------------------------------------------------------------------
/**
	@file	IGiftItem.cs
	@brief	贈り物の品物(分類、種類、ID、個数)。ServerIAP.DebugSubCurrencyCharge が送る
*/
//------------------------------------------------------------------------------
public interface IGiftItem
{
	/// <summary>
	/// GiftItem casts this value to Def.ITEM_CATEGORY.
	/// </summary>
	int ItemCategory { get; }
	int ItemKind { get; }
	int ItemID { get; }
	int Quantity { get; }
}

//------------------------------------------------------------------------------
/**
	@file	GiftMailType.cs
	@brief	贈り物の出所(Player.AddAccessory の最後の引数、GiftItemData.GiftSource)
*/
//------------------------------------------------------------------------------
public enum GiftMailType
{
	/// <summary>
	/// This is the zero value, so a GiftSource that is never set reads as GIFT.
	/// </summary>
	GIFT = 0,
	SUPPORT,
}

//---------------------------------------------------------------------------
/**
 *	@file	Player.AccessoryAmount.cs
 *	@brief	プレイヤーのうちステージのダイアログの分: ハートのかけら、受け取った数を返すアクセサリの受け取り
 */
//---------------------------------------------------------------------------
public partial class Player
{
	/**	ハートのかけらの数	*/
	public int HeartUpPiece
	{
		get { return GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.HEART_PIECE); }
	}

	/**
	 *	アクセサリを受け取る(AddAccessory と同じ)。a_amount に渡す数、a_index にブースターなら種類の番号を返す
	 */
	public void AddAccessory(AccessoryData a_data, out int a_amount, out int a_index, bool a_add, bool a_jump, int a_place)
	{
		// a_index stays 0 for every non-booster type. Amounts are read from the accessory itself,
		// and the grant always goes through the five-argument overload with the GIFT mail type.
		a_index = 0;
		switch (a_data.AccessoryType)
		{
		case AccessoryData.ACCESSORY_TYPE.BOOSTER:
		{
			Def.BOOSTER_KIND kind;
			a_data.GetBooster(out kind, out a_amount);
			a_index = (int)kind;
			break;
		}
		default:
			a_amount = a_data.GetNum();
			break;
		}
		AddAccessory(a_data, a_add, a_jump, a_place, GiftMailType.GIFT);
	}
}

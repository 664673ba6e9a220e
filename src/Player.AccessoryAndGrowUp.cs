//---------------------------------------------------------------------------
/**
 *	@file	Player.AccessoryAndGrowUp.cs
 *	@brief	プレイヤーのうちパートナーの取得と成長の分: アクセサリの受け取り、成長アイテムとそのかけら
 */
//---------------------------------------------------------------------------
public partial class Player
{
	/**	成長アイテムの数	*/
	public int GrowUp
	{
		get { return GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.GROWUP); }
	}

	/**	成長アイテムのかけらの数	*/
	public int GrowUpPiece
	{
		get { return GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.GROWUP_PIECE); }
	}

	/**	成長アイテムを a_num 使う(0 より減らない)	*/
	public void SubGrowup(int a_num)
	{
		// For example, holding 3 and using 5 leaves 0, not -2.
		SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.GROWUP, System.Math.Max(0, GrowUp - a_num));
	}

	/**	成長アイテムのかけらを a_num 使う(0 より減らない)	*/
	public void SubGrowupPiece(int a_num)
	{
		SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)Def.CONSUME_ID.GROWUP_PIECE, System.Math.Max(0, GrowUpPiece - a_num));
	}

	private void AddConsume(Def.CONSUME_ID a_id, int a_num)
	{
		// Adds with no cap; a missing entry reads as 0 and is created by SetItemCount.
		SetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)a_id, GetItemCount(Def.ITEM_CATEGORY.CONSUME, (int)a_id) + a_num);
	}

	/**
	 *	アクセサリを受け取る: 受け取った記録を付け、中身(パートナー、ジェム、ハート、ブースター、成長アイテム、トロフィーなど)を渡す。
	 *	a_add が false なら中身は渡し済みとして記録だけ付ける。a_jump・a_place・a_mailType は受け取った場面
	 */
	public void AddAccessory(AccessoryData a_data, bool a_add, bool a_jump, int a_place, GiftMailType a_mailType)
	{
		// The received record is written before the a_add check, so it is set even when contents
		// are not granted; types not handled below get only this record.
		UnlockAccessory(a_data.Index);
		if (!a_add)
		{
			return;
		}
		switch (a_data.AccessoryType)
		{
		case AccessoryData.ACCESSORY_TYPE.PARTNER:
			// UnlockCompanion leaves an already owned partner at its current level.
			UnlockCompanion(a_data.GetGotIDByNum());
			break;
		case AccessoryData.ACCESSORY_TYPE.GEM:
			// 無償のジェムはサーバーが数える。答えの数がそのまま所持数になる
			Data.Dollar += a_data.GetNum();
			// The local gem count is raised first, then the accessory index and amount are sent
			// with the network call.
			GameMain.Instance.Network_SubcurrencyRewardSet(a_data.Index, a_data.GetNum());
			break;
		case AccessoryData.ACCESSORY_TYPE.TROPHY:
			Data.TrophyNum += a_data.GetNum();
			break;
		case AccessoryData.ACCESSORY_TYPE.HEART:
			AddLifeCount(a_data.GetNum());
			break;
		case AccessoryData.ACCESSORY_TYPE.BOOSTER:
		{
			Def.BOOSTER_KIND kind;
			int num;
			a_data.GetBooster(out kind, out num);
			// A booster kind not yet held reads as 0 through GetBoosterNum.
			Data.BoosterNum[kind] = GetBoosterNum(kind) + num;
			break;
		}
		case AccessoryData.ACCESSORY_TYPE.HEART_PIECE:
			AddConsume(Def.CONSUME_ID.HEART_PIECE, a_data.GetNum());
			break;
		case AccessoryData.ACCESSORY_TYPE.GROWUP:
			AddConsume(Def.CONSUME_ID.GROWUP, a_data.GetNum());
			break;
		case AccessoryData.ACCESSORY_TYPE.GROWUP_PIECE:
			AddConsume(Def.CONSUME_ID.GROWUP_PIECE, a_data.GetNum());
			break;
		}
	}
}

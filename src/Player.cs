using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	Player.cs
 *	@brief	プレイヤー。保存データ（PlayerData、AdvSaveData）を持ち、値を引く窓口
 */
//---------------------------------------------------------------------------
public class Player
{
	/**	ハート無制限の状態	*/
	public enum MUGENHEART_STATUS
	{
		NONE = 0,
	}

	/**	保存データ	*/
	public PlayerData Data;

	/**	アドベンチャーモードの保存データ（無ければ null）	*/
	public AdvSaveData AdvSaveData { get; set; }

	public Player()
	{
		Data = new PlayerData();
	}

	/**	ジェム所持数	*/
	public int Dollar
	{
		get { return Data.Dollar; }
	}

	/**	ハート数	*/
	public int LifeCount
	{
		get { return Data.LifeCount; }
	}

	/**	アドベンチャーモードのスタミナ	*/
	public int AdvStamina
	{
		get { return AdvSaveData != null ? AdvSaveData.mLastStamina : 0; }
	}

	/**	シリーズごとの到達レベル	*/
	public List<PlayStageParam> PlayStage
	{
		get { return Data.PlayStage; }
	}

	/**	ランキング用のスター総数	*/
	public int GetRankingTotalStar()
	{
		return Data.TotalStars;
	}

	/**	アイテム所持数（無ければ 0）	*/
	public int GetItemCount(Def.ITEM_CATEGORY a_category, int a_id)
	{
		Dictionary<int, int> items;
		int num;
		if (Data.ItemCount.TryGetValue(a_category, out items) && items.TryGetValue(a_id, out num))
		{
			return num;
		}
		return 0;
	}

	/**	ブースター所持数（無ければ 0）	*/
	public int GetBoosterNum(Def.BOOSTER_KIND a_kind)
	{
		int num;
		return Data.BoosterNum.TryGetValue(a_kind, out num) ? num : 0;
	}
}

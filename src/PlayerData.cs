using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.cs
 *	@brief	プレイヤーの保存データ（SMJsonDataConverter のキーは "PlayerData"）
 */
//---------------------------------------------------------------------------
public class PlayerData : SMJsonData
{
	/**	保存形式のバージョン（JsonExtension.SaveToJson が書く）	*/
	public short Version { get; set; }
	/**	保存したアプリのバージョン	*/
	public int AppVersion { get; set; }
	/**	プレイ回数	*/
	public int PlayCount { get; set; }
	/**	総プレイ時間（秒）	*/
	public float TotalPlayTime { get; set; }
	/**	獲得スター総数	*/
	public int TotalStars { get; set; }
	/**	ジェム所持数	*/
	public int Dollar { get; set; }
	/**	ハート数	*/
	public int LifeCount { get; set; }
	/**	シリーズごとの到達レベル	*/
	public List<PlayStageParam> PlayStage { get; set; }
	/**	アイテム所持数（分類 → ID → 個数）	*/
	public Dictionary<Def.ITEM_CATEGORY, Dictionary<int, int>> ItemCount { get; set; }
	/**	ブースター所持数	*/
	public Dictionary<Def.BOOSTER_KIND, int> BoosterNum { get; set; }

	/**	ハート無制限の状態（3 以上で使用中）	*/
	public Player.MUGENHEART_STATUS mMugenHeart;
	/**	使用中のハート無制限の有効時間（秒、Def.MugenHeartLimitTimeData の値）	*/
	public int mUseMugenHeartSetTime;

	public PlayerData()
	{
		PlayStage = new List<PlayStageParam>();
		ItemCount = new Dictionary<Def.ITEM_CATEGORY, Dictionary<int, int>>();
		BoosterNum = new Dictionary<Def.BOOSTER_KIND, int>();
		mMugenHeart = Player.MUGENHEART_STATUS.NONE;
	}
}

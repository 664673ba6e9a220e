/*
 * Root of the saved player state. PlayerData is a partial class; its other parts add fields for
 * boosters, events, friends, shop and rewards, and all of them together make up one object. Most
 * collections are created where they are declared. PlayStage, ItemCount and BoosterNum are instead
 * created in the constructor, which also sets the unlimited-heart state to its NONE status.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.cs
 *	@brief	プレイヤーの保存データ（SMJsonDataConverter のキーは "PlayerData"）
 */
//---------------------------------------------------------------------------
public partial class PlayerData : SMJsonData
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
	/**	サーバーのユーザー番号（認証前は 0）、ハイブ番号、検索用 ID、ニックネーム	*/
	public int UUID { get; set; }
	/// <summary>
	/// The string fields have no initializer, so they are null on a new object until assigned.
	/// </summary>
	public int HiveId { get; set; }
	public string SearchID { get; set; }
	public string NickName { get; set; }
	/**	最後に認証を送った日時、最後にゲームの情報(お知らせ)を受けた日時	*/
	public System.DateTime LastGetAuthTime { get; set; }
	public System.DateTime LastGetGameInfoTime { get; set; }
	/**	シリーズごとの到達レベル	*/
	public List<PlayStageParam> PlayStage { get; set; }
	/**	アイテム所持数（分類 → ID → 個数）	*/
	public Dictionary<Def.ITEM_CATEGORY, Dictionary<int, int>> ItemCount { get; set; }
	/**	ブースター所持数	*/
	public Dictionary<Def.BOOSTER_KIND, int> BoosterNum { get; set; }
	/**	同意の項目ごとの答え（種類 → 答え）	*/
	public Dictionary<int, GDPRAcceptInfo> GDPRAcceptDict { get; set; } = new Dictionary<int, GDPRAcceptInfo>();

	/**	ハート無制限の状態（3 以上で使用中）	*/
	public int mMugenHeart;
	/**	使用中のハート無制限の有効時間（秒、Def.MugenHeartLimitTimeData の値）	*/
	public int mUseMugenHeartSetTime;
	/**	起動回数	*/
	public int StartupCount { get; set; }
	/**	最後にメンテナンス情報を読んだ時刻（UnitLocalTimeEpoch なら読み直す）	*/
	public System.DateTime LastGetMaintenanceInfoTime { get; set; }
	// 最後に応援・贈り物・購入の応援・ログインボーナスを受け取った時刻
	public System.DateTime LastGetSupportTime { get; set; }
	public System.DateTime LastGetGiftTime { get; set; }
	public System.DateTime LastGetSupportPurchaseTime { get; set; }
	public System.DateTime LastLoginBonusTime { get; set; }
	// 受け取って、まだ見せて渡していないログインボーナス(冒険のチュートリアルの間は見せない)
	public List<GetLoginBonusResponse> LoginBonusHeld { get; set; } = new List<GetLoginBonusResponse>();
	// 今遊んでいるシリーズ
	public Def.SERIES CurrentSeries { get; set; }

	/**	ハート無制限を使い始めた時刻	*/
	public System.DateTime MugenHeartStartTime { get; set; }
	/**	パートナーのレベル（パートナー番号 → レベル、持っていないパートナーは無い）	*/
	public Dictionary<int, int> CompanionLevel { get; set; } = new Dictionary<int, int>();
	/**	ミッションの進み（ミッション番号 → 全段の合計）	*/
	public Dictionary<int, int> MissionValue { get; set; } = new Dictionary<int, int>();
	/**	ステージのクリアデータ（シリーズ → ステージ番号 → データ）	*/
	public Dictionary<Def.SERIES, Dictionary<int, PlayerClearData>> StageClearData { get; set; } = new Dictionary<Def.SERIES, Dictionary<int, PlayerClearData>>();

	// ソーシャル: SNS の友達 / フレンド / フレンドのアイコン / 自分のアイコンを最後に取った時
	public System.DateTime LastGetSocialTime { get; set; }
	public System.DateTime LastGetFriendTime { get; set; }
	public System.DateTime LastGetFriendIconTime { get; set; }
	public System.DateTime LastGetMyIconTime { get; set; }
	// 自分のアイコンを変えた時
	public System.DateTime IconModified { get; set; }
	// アイコン(パートナーの番号。10000 以上は SNS の画像、-1 は SNS の画像を選んだ) / 最後に使ったパートナーのアイコン
	public int PlayerIcon { get; set; }
	public int LastUsedIcon { get; set; }
	// 知らせる新しいフレンド(ユーザー番号 → 1)
	public Dictionary<int, int> NotificationNewFriends { get; set; } = new Dictionary<int, int>();
	// これまでで一番多かったフレンドの数
	public int GotFriends { get; set; }
	// おすすめのプレイヤーに出したフレンド申請の数
	public int ApplyRandomUserNum { get; set; }
	// 終えたチュートリアルと、チームのチュートリアルを終えたか(TutorialManager が読み書きする)
	public List<Def.TUTORIAL_INDEX> TutorialCompleted { get; set; } = new List<Def.TUTORIAL_INDEX>();
	public bool TeamAdvTutorialCompleted { get; set; }

	/// <summary>
	/// Creates the three collections that have no field initializer, so a freshly constructed
	/// object never holds null for them.
	/// </summary>
	public PlayerData()
	{
		// PlayerData.GetMapData scans this list to find a series' playable max level. While it is
		// empty, every series falls back to stage 1-0.
		PlayStage = new List<PlayStageParam>();
		ItemCount = new Dictionary<Def.ITEM_CATEGORY, Dictionary<int, int>>();
		// PlayerData.Boosters returns this same dictionary, so Boosters is only usable once this
		// assignment has run.
		BoosterNum = new Dictionary<Def.BOOSTER_KIND, int>();
		// mMugenHeart is a plain int, so the status constant is stored as a number.
		// mUseMugenHeartSetTime stays 0 and MugenHeartStartTime stays DateTime.MinValue until set.
		mMugenHeart = Player.MUGENHEART_STATUS.NONE;
	}
}

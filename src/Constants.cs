//------------------------------------------------------------------------------
/**
	@file	Constants.cs
	@brief	ゲームの設定値とファイル名
*/
//------------------------------------------------------------------------------
public class Constants
{
	// マップのステージを ADV_CLEARSTAGE_BORDER 個クリアした後、ADV_CONVERT_RATE 個ごとにアドベンチャーの報酬
	public const int ADV_CONVERT_RATE = 5;
	public const int ADV_CLEARSTAGE_BORDER = 10;
	// アドベンチャーモードの最初のスタミナ
	public const int ADV_FIRST_STAMINA = 10;
	// 復帰した時のサーバー時刻の取り直しの段階(SendCheck から始める)
	public enum UpdateServerTimeState
	{
		/// <summary>
		/// SendCheck is the only member, so the re-fetch begins and ends at this one stage.
		/// </summary>
		SendCheck = 0,
	}
	// キャラクターのレベル・スキルレベルの上限(表が大きくてもここで止める)
	public const int SAFE_MAX_CHARACTER_LEVEL = 99;
	/// <summary>
	/// These caps apply however large the level tables are.
	/// </summary>
	public const int SAFE_MAX_CHARACTER_SKILLLEVEL = 10;
	// 1ウェーブの敵の最大数
	public const int MAX_ENEMY_NUM = 5;
	// パートナーの最大レベル(Def.CompanionXPTable の段数)
	public const int MAX_CHARA_LEVEL = 5;
	// マップに出すおすすめのプレイヤーの数
	public const int DISPLAY_RANDOM_FRIEND_MAX = 5;

	// 端末に保存するファイル(JALTARODataBinaryReader.GetBasePath() の下)
	public const string AUTHKEY_FILE = "authkey.bin";
	public const string UDINFO_FILE = "udinfo.bin";
	public const string USERBEHAVIOR_FILE = "userbehavior.bin";
	public const string ADVSAVE_FILE = "advsave.bin";
	public const string SAVE_FILE = "player.json";
	public const string OPTIONS_FILE = "options.json";
	public const string MTDATA_FILE = "mtdata.json";

	// フレンドの上限 / SNS の友達を取る上限
	public const int GAME_FRIEND_MAX = 50;
	public const int SNS_FRIEND_MAX = 100;
	// 同じ友達にロードブロックの助けを頼める間隔(日)
	public const int SEND_ROADBLOCK_FREQ = 1;
	// 招待と投稿に付けるリンクとコード(無ければ付けない)
	public const string INVITE_URL = "";
	/// <summary>
	/// Both strings are empty here, so under the rule above no link or code is attached to invites
	/// or posts.
	/// </summary>
	public const string INVITE_CODE = "";
	public const string POST_URL = "";
	public const string POST_CODE = "";

	// 起動時に呼ぶ。設定値はすべてこのクラスの定数で、読む物は無い
	public static void Load()
	{
	}

	// パートナー
	public class Partner
	{
		// モーションの分類(CompanionData.motionType)
		public enum MOTIONTYPE
		{
			/// <summary>
			/// CompanionData.motionType holds these as plain ints, so the table data must use 0 and
			/// 1.
			/// </summary>
			NORMAL = 0,
			PAIR,
		}
	}
}

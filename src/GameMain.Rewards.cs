/*
 * Keeps the trophy production state and the daily challenge sheets, loads sheets and their shared
 * reward table from Resources, and maps a series to its road-block key icon and key accessories.
 * LoadDailyChallenge is called once per sheet. Each call reloads the reward table from that
 * sheet's folder, and the sheet is added only if it has a name and is not already listed.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.Rewards.cs
	@brief	GameMain の報酬(ギフト、ログインボーナス、デイリーチャレンジ、トロフィー)まわり
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	/**	トロフィー獲得の演出の進み(箱が開いた)	*/
	public enum TROPHY_PRODUCTION
	{
		NONE = 0,
		OPEN0,
	}

	/**	ミッションのゲージが最後まで進んだ(トロフィーの案内を出す)	*/
	public bool TrophyGuideWinCompFlg = false;
	/**	トロフィー獲得の演出の進み	*/
	public TROPHY_PRODUCTION mTrophyProductionFlg = TROPHY_PRODUCTION.NONE;

	/**	ストーリーデモの一覧(思い出のデモの表示に使う)	*/
	public List<StoryDemoData> mStoryDemoData = new List<StoryDemoData>();

	/**	デイリーチャレンジのシートの組(SheetName で引く)	*/
	public List<DailyChallengeSheet> mDailyChallengeData = new List<DailyChallengeSheet>();
	/**	デイリーチャレンジで選んだシート(-1 は無し)	*/
	public int SelectedDailyChallengeSheetNo { get; set; } = -1;
	/**	最後のパズルの結果(1 は勝ち)	*/
	public int LastWon { get; set; }
	/**	デバッグ: 使うシートの組の名前、終了時刻(空・-1 なら設定どおり)	*/
	public string mDebugDailyChallengeSheetSetName = string.Empty;
	public long mDebugDailyChallengeEndTime = -1;

	/**	デイリーチャレンジの報酬の表(シートの報酬 ID → アクセサリ番号)。シートと同じフォルダのこの名前	*/
	public const string DAILY_CHALLENGE_REWARD_LIST = "DailyChallengeRewardListSetting";
	public DailyChallengeRewardListSetting mDailyChallengeRewardList;

	/**	デイリーチャレンジのシートの組と報酬の表を読む(Resources の a_path)。名前の無いもの(ファイルが無い)は入れない	*/
	public void LoadDailyChallenge(string a_path)
	{
		// The reward table is looked for next to the sheet, e.g. "Sets/A/Sheet01" gives
		// "Sets/A/DailyChallengeRewardListSetting". With no '/', the prefix is empty and the table
		// is loaded from the Resources root. Each call overwrites the field, even with null.
		mDailyChallengeRewardList = Resources.Load<DailyChallengeRewardListSetting>(a_path.Substring(0, a_path.LastIndexOf('/') + 1) + DAILY_CHALLENGE_REWARD_LIST);
		DailyChallengeSheet sheet = Resources.Load<DailyChallengeSheet>(a_path);
		// A missing sheet, a sheet with no name, or one already in the list is skipped, so loading
		// the same path twice adds it once.
		if (sheet == null || string.IsNullOrEmpty(sheet.SheetName) || mDailyChallengeData.Contains(sheet))
		{
			return;
		}
		mDailyChallengeData.Add(sheet);
	}

	/**	シリーズのロードブロックの鍵の絵	*/
	public string GetRBKeyImageName(Def.SERIES a_series)
	{
		switch (a_series)
		{
		case Def.SERIES.SM_R:
		case Def.SERIES.SM_S:
		case Def.SERIES.SM_SS:
		case Def.SERIES.SM_STARS:
		case Def.SERIES.SM_GF00:
			// Drops the first three characters of the enum name, e.g. SM_R gives
			// "icon_loadblock_key_R".
			return "icon_loadblock_key_" + a_series.ToString().Substring(3);
		default:
			return "icon_loadblock_key";
		}
	}

	/**	シリーズ a_series のステージ a_stage のロードブロックの鍵のアクセサリの番号	*/
	public List<int> GetRoadBlockAccessoryIndex(int a_stage, Def.SERIES a_series)
	{
		List<int> list = new List<int>();
		foreach (AccessoryData data in mAccessoryData)
		{
			// Accessories of any type not listed below are skipped.
			switch (data.AccessoryType)
			{
			case AccessoryData.ACCESSORY_TYPE.RB_KEY:
			case AccessoryData.ACCESSORY_TYPE.RB_KEY_R:
			case AccessoryData.ACCESSORY_TYPE.RB_KEY_S:
			case AccessoryData.ACCESSORY_TYPE.RB_KEY_SS:
			case AccessoryData.ACCESSORY_TYPE.RB_KEY_STARS:
			case AccessoryData.ACCESSORY_TYPE.RB_KEY_GF00:
				// The series is checked on the accessory's Series field, not taken from the key
				// type, so any key type can match any series.
				if (data.Series == a_series && data.GetRBKeyStageNo() == a_stage)
				{
					list.Add(data.Index);
				}
				break;
			}
		}
		return list;
	}
}

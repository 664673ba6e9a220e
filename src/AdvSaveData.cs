/*
 * Holds the adventure mode's saved state: stamina, tickets, per-dungeon and per-stage records,
 * owned characters, party, reward history and play times. InitAdvData creates a new record.
 * mMyCharaIDs is a sorted copy of CharacterDictionary's keys and stays stale until
 * UpdateMyCharaDict runs again, while GetUsePartyArray and GetStageClearCount read the
 * dictionaries directly.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	AdvSaveData.cs
 *	@brief	アドベンチャーモードの保存データ
 */
//---------------------------------------------------------------------------
public class AdvSaveData
{
	/**	保存したアプリのバージョン	*/
	public short mAdvSaveVersion;
	/**	最後に保存した時のスタミナ	*/
	public int mLastStamina;
	/**	ガシャチケット	*/
	public int mGachaTicket_Normal;
	public int mGachaTicket_Premium;
	public int mGachaTicket_PremiumAuxiliary;
	/**	チャージ経験値	*/
	public int mChargeExp;
	/**	スキルレベルアップアイテム数	*/
	public int mSkillLvUpItemNum;
	/**	ダンジョンごと・ステージごとの保存データ(AdvDungeonData.index / AdvStageData.index で引く)	*/
	public Dictionary<int, AdvDungeonSaveData> AdvDungeonSaveDatas = new Dictionary<int, AdvDungeonSaveData>();
	public Dictionary<int, AdvStageSaveData> AdvStageSaveDatas = new Dictionary<int, AdvStageSaveData>();
	/**	持っているキャラクター(キャラクター ID で引く)と編成	*/
	public Dictionary<int, AdvCharacter> CharacterDictionary = new Dictionary<int, AdvCharacter>();
	public AdvPartySaveData mPartySaveData = new AdvPartySaveData();
	/**	端末に持っているマスターテーブルの版	*/
	public short mAdvLoaclMTVersion;
	/**	サーバーにある持ち物(GameMain.Network_AdvGetAllItem の答え)	*/
	public List<int> mAllItems = new List<int>();
	/**	持っているキャラクターの ID(UpdateMyCharaDict が作る、小さい順)	*/
	public List<int> mMyCharaIDs = new List<int>();
	/**	受け取った報酬(報酬の表の ID)	*/
	public List<long> AdvGotRewardList = new List<long>();
	/**	最後に見たお知らせの数と見た時刻	*/
	public int LastEventInfoID;
	/// <summary>
	/// Time fields start at DateTimeUtil.UnitLocalTimeEpoch rather than DateTime's default, so an
	/// unset time reads as that epoch.
	/// </summary>
	public System.DateTime LastEventInfoDisplayTime = DateTimeUtil.UnitLocalTimeEpoch;
	/**	最後にステージを遊んだ時刻(メダルの回復の起点)	*/
	public System.DateTime LastPlayTime = DateTimeUtil.UnitLocalTimeEpoch;
	/**	ポイントイベントの挑戦の案内を最後に閉じた時刻と、イベントごとの説明を見たか(イベントの id で引く)	*/
	public System.DateTime LastPGETryInfoDisplayTime = DateTimeUtil.UnitLocalTimeEpoch;
	public Dictionary<short, AdvEventShowInfo> mAdvEventShowInfoSaveDict = new Dictionary<short, AdvEventShowInfo>();
	/**	最後に遊んだシリーズとレベル	*/
	public Def.SERIES LastPlaySeries;
	public int LastPlayLevel;
	/**	アドベンチャーへの案内(LeadToADVDialog)を閉じた回数	*/
	public int GuideDialogDispCount;

	/**	持っているキャラクターの ID の表を作り直す	*/
	public void UpdateMyCharaDict()
	{
		// For example, keys 12, 3 and 7 become the list 3, 7, 12 after Sort.
		mMyCharaIDs = new List<int>(CharacterDictionary.Keys);
		mMyCharaIDs.Sort();
	}

	/**	新しい保存データ(最初のスタミナ)	*/
	public static AdvSaveData InitAdvData()
	{
		AdvSaveData data = new AdvSaveData();
		// The cast narrows the int APP_VERSION to short; every other field keeps its
		// field-initializer default.
		data.mAdvSaveVersion = (short)GameMain.APP_VERSION;
		data.mLastStamina = Constants.ADV_FIRST_STAMINA;
		return data;
	}

	/**	使用中の編成のキャラクター(5枠、空き枠と持っていないキャラクターは null)	*/
	public AdvCharacter[] GetUsePartyArray()
	{
		int[] ids = mPartySaveData.GetPartyInfo(mPartySaveData.mUsePartyIndex);
		AdvCharacter[] party = new AdvCharacter[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			AdvCharacter chara;
			// A slot holding -1, or an ID absent from CharacterDictionary, leaves that entry null,
			// so the array length always equals the ID array's length.
			if (ids[i] != -1 && CharacterDictionary.TryGetValue(ids[i], out chara))
			{
				party[i] = chara;
			}
		}
		return party;
	}

	/**	クリアしたステージ数	*/
	public int GetStageClearCount()
	{
		int count = 0;
		// Counts only records with mClear set; a stage with no saved entry is not counted.
		foreach (AdvStageSaveData data in AdvStageSaveDatas.Values)
		{
			if (data.mClear)
			{
				count++;
			}
		}
		return count;
	}
}

/*
 * Core of the partial Player class. It owns the saved PlayerData and the optional adventure save,
 * and exposes read accessors that the other Player parts build on, above all GetItemCount,
 * GetBoosterNum and GetCompanionLevel, which return 0 for missing entries. It also holds in-memory
 * friend, request and gift collections beside the saved data. The plain constructor gives empty
 * data, and CreateForNewPlayer also stamps the current app version.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	Player.cs
 *	@brief	プレイヤー。保存データ（PlayerData、AdvSaveData）を持ち、値を引く窓口
 */
//---------------------------------------------------------------------------
public partial class Player
{
	/**	ハート無制限の状態 (PlayerData.mMugenHeart の値。3 以上は無制限中、Def.MUGEN_HEART_STATUS)	*/
	public static class MUGENHEART_STATUS
	{
		public const int NONE = 0;
	}

	/**	ステージ、ラインの開放状態(NOOPEN はまだ開けられない)	*/
	public enum STAGE_STATUS
	{
		NONE = 0,
		LOCK,
		UNLOCK,
		CLEAR,
		NOOPEN,
	}

	/**	保存データ	*/
	public PlayerData Data;

	/**	アドベンチャーモードの保存データ（無ければ null）	*/
	public AdvSaveData AdvSaveData { get; set; }

	/**	端末に持っているアドベンチャーのマスターテーブルの版	*/
	public AdvSaveMasterTableData AdvSaveMasterTableData { get; set; } = new AdvSaveMasterTableData();

	public Player()
	{
		// Data is set here, so the accessors in every part use it without a null check.
		Data = new PlayerData();
	}

	/**	新しいプレイヤー(今のアプリの版)	*/
	public static Player CreateForNewPlayer()
	{
		Player player = new Player();
		player.Data.AppVersion = GameMain.APP_VERSION;
		return player;
	}

	/**	サーバーのユーザー番号（認証前は 0）	*/
	public int UUID
	{
		get { return Data.UUID; }
	}

	/**	検索用 ID	*/
	public string SearchID
	{
		get { return Data.SearchID; }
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
		// Reads 0 when there is no adventure save.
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
		// Two-step lookup, by category and then by item id; a missing category or a missing id
		// both give 0.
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

	/**	友達(ユーザー番号 → 友達)	*/
	public Dictionary<int, MyFriend> Friends = new Dictionary<int, MyFriend>();

	/**	フレンド申請中の相手(ユーザー番号 → 申請)	*/
	public Dictionary<int, ApplyFriend> ApplyFriends = new Dictionary<int, ApplyFriend>();

	/**	SNS のプロフィール画像(無ければ null)	*/
	public UnityEngine.Texture2D Icon { get; set; }

	/**	到達レベル(シリーズのうち一番進んだもの)	*/
	public int CurrentLevel
	{
		get
		{
			int level = 0;
			// Maximum over all series, and 0 when PlayStage is empty. Unlike PlayableMaxLevel,
			// this ignores the current series and has no 1-0 default.
			foreach (PlayStageParam param in Data.PlayStage)
			{
				level = System.Math.Max(level, param.Level);
			}
			return level;
		}
	}

	/**	スター総数	*/
	public int TotalStars
	{
		get { return Data.TotalStars; }
	}

	/**	フレンドを外す	*/
	public void RemoveFriend(MyFriend a_friend)
	{
		// Keyed by the friend's UUID; removing a friend who is not present changes nothing.
		Friends.Remove(a_friend.Data.UUID);
	}

	/**	サーバーが返した SNS の友達のうち、ゲームを遊んでいる自分以外のプレイヤー	*/
	public List<MyFaceBookFriend> GetFacebookUserList(List<MyFaceBookFriend> a_list)
	{
		List<MyFaceBookFriend> list = new List<MyFaceBookFriend>();
		foreach (MyFaceBookFriend friend in a_list)
		{
			// Entries with UUID 0 and the player's own entry are dropped.
			if (friend.UUID != 0 && friend.UUID != UUID)
			{
				list.Add(friend);
			}
		}
		return list;
	}

	/**	アドベンチャーモードのスタミナ(メダル)の上限	*/
	public int AdvMaxStamina
	{
		get { return Constants.ADV_FIRST_STAMINA; }
	}

	/**	メダルを使う(0 より減らない)	*/
	public void SubAdvStamina(int a_num)
	{
		// For example, 2 stamina and using 5 leaves 0.
		AdvSaveData.mLastStamina = System.Math.Max(0, AdvSaveData.mLastStamina - a_num);
	}

	/**	届いて、まだ開いていない贈り物とメール	*/
	private List<GiftItemData> mModifiedGifts = new List<GiftItemData>();
	public List<GiftItemData> GetModifiedGifts()
	{
		// Returns the stored list itself, so changes made by the caller show up in later reads.
		return mModifiedGifts;
	}

	public void AddModifiedGifts(List<GiftItemData> a_gifts)
	{
		// Appends without checking for duplicates.
		mModifiedGifts.AddRange(a_gifts);
	}

	/**	ハートを増やす	*/
	public void AddLifeCount(int a_num)
	{
		Data.LifeCount += a_num;
	}

	/**	友達に助けを頼めるか(友達の助けのボーナスが続いている間は頼めない)	*/
	public bool SendFriendHelpStatus()
	{
		// True only when the remaining time is negative; exactly 0 still counts as active.
		return GameMain.Instance.GetRemainFriendHelpTime() < 0;
	}

	/**	パートナーのレベル(持っていなければ 0)。a_owned は呼び出し側の指定のまま受ける(結果は変えない)	*/
	public int GetCompanionLevel(int a_index, bool a_owned = true)
	{
		int level;
		return Data.CompanionLevel.TryGetValue(a_index, out level) ? level : 0;
	}

	/**	ステージのクリアデータ(無ければ false)	*/
	public bool GetStageClearData(Def.SERIES a_series, int a_stageNo, out PlayerClearData a_data)
	{
		Dictionary<int, PlayerClearData> stages;
		a_data = null;
		// a_data ends up null when either the series or the stage is missing.
		return Data.StageClearData.TryGetValue(a_series, out stages) && stages.TryGetValue(a_stageNo, out a_data);
	}
}

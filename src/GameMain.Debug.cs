/*
 * Holds GameMain's debug side: fetch intervals and toggles that the debug dialog changes, player
 * reset and saving, forced stage clears, and coroutines that spawn effects or score labels
 * repeatedly. GetCurrentMapPageData returns the loaded map page data, or builds a one-map page for
 * the current series capped at the profile's MaxLevel. DebugCheatStageClear writes clear records
 * for a range of stages and raises the playable level. The effect coroutine reads the dbg fields
 * once when it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.Debug.cs
	@brief	GameMain のうちデバッグの分: デバッグダイアログが書き換える取得頻度と切り替え、
			データの初期化、ステージのクリア、演出の連続再生
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	// サーバーから取り直す頻度(分)
	public static int GET_SUPPORT_FREQ = 60;
	public static int GET_SUPPORTPURCHASE_FREQ = 60;
	public static int GET_GIFT_FREQ = 60;
	public static int GET_APPLY_FREQ = 60;
	public static int GET_SOCIAL_FREQ = 60;
	public static int GET_RANDOMUSER_FREQ = 60;

	// マップに出すおすすめのプレイヤーの数
	public static int DISPLAY_RANDOM_USER_NUM = Constants.DISPLAY_RANDOM_FRIEND_MAX;

	// サーバーへの保存の途中か(途中ならアプリを終えない)
	public static bool IsServerSaving { get; set; }

	// 読んだマップのページデータ(イベントのマップが読む。読んでいなければ null)
	public SMMapPageData mCurrentMapPageData = null;

	// 壁紙(ビジュアルコレクション)の設定
	public List<VisualCollectionData> mVisualCollectionData = new List<VisualCollectionData>();

	// デバッグの切り替え(パズルが読む)
	public bool AllStray = false;					// 迷子のプレイヤーを全部出す
	public int DEBUG_MAP_LEVEL = 0;					// マップの最大レベル(0 なら使わない)
	public bool mDebugColorModifyMode = false;		// タイルの色の出方を変える
	public int mDebugForceScore = -1;				// このスコアにする(-1 なら使わない)
	public bool mDebugSkillCharge = false;			// スキルを溜める
	public bool mDebugForceWin = false;				// 勝ちにする
	public bool mDebugForceLose = false;			// 負けにする

	// 演出の連続再生(CreateInfinityEffects が使う)
	public string dbgEffectKey = string.Empty;
	public float dbgInterval = 0.1f;
	public int dbgMakeCount = 1;
	public GameObject dbgParent = null;

	/**	今のシリーズのマップのページデータ。読んだものが別のシリーズ(または無い)なら、今のシリーズのマップ 1 枚
		(遊べる最大レベルはゲームの設定の MaxLevel)	*/
	public static SMMapPageData GetCurrentMapPageData()
	{
		GameMain game = Instance;
		SMMapPageData data = game.mCurrentMapPageData;
		// The loaded data is reused only while its series matches the player's current series.
		if (data == null || data.Series != game.mPlayer.Data.CurrentSeries)
		{
			data = new SMMapPageData();
			data.Series = game.mPlayer.Data.CurrentSeries;
			SMMapSetting map = new SMMapSetting();
			// Both level caps are set to the profile's MaxLevel, narrowed to short.
			map.AvailableMaxLevel = map.ModuleMaxLevel = (short)game.mGameProfile.MaxLevel;
			data.AddMapData(map);
		}
		return data;
	}

	/**	プレイヤーのデータを新しくして保存する。a_complete でなければサーバーのアカウント(ユーザー番号など)は残す	*/
	public void ResetPlayerData(bool a_complete)
	{
		Player player = Player.CreateForNewPlayer();
		// A partial reset carries over the account fields and the adventure save data to the fresh
		// player; a complete reset keeps nothing.
		if (!a_complete && mPlayer != null)
		{
			player.Data.UUID = mPlayer.Data.UUID;
			player.Data.HiveId = mPlayer.Data.HiveId;
			player.Data.SearchID = mPlayer.Data.SearchID;
			player.Data.NickName = mPlayer.Data.NickName;
			player.AdvSaveData = mPlayer.AdvSaveData;
		}
		mPlayer = player;
		Save();
	}

	/**	保存する。a_adv ならアドベンチャーの保存データも、a_metadata なら付帯情報も保存する	*/
	public void Save(bool a_adv, bool a_metadata)
	{
		// The base save always runs first; the adventure data and metadata saves are added on top.
		Save();
		if (a_adv && mPlayer.AdvSaveData != null)
		{
			SaveAdvData();
		}
		if (a_metadata)
		{
			UserBehavior.Save();
		}
	}

	/**	今のシリーズのメインステージ a_start から a_end までをクリアにして、次のステージを遊べるようにする	*/
	public static void DebugCheatStageClear(int a_start, int a_end)
	{
		Player player = Instance.mPlayer;
		Def.SERIES series = player.Data.CurrentSeries;
		Dictionary<int, PlayerClearData> stages;
		if (!player.Data.StageClearData.TryGetValue(series, out stages))
		{
			stages = new Dictionary<int, PlayerClearData>();
			player.Data.StageClearData[series] = stages;
		}
		// Moves forward by Def.GetStageNo(1, 0) per stage. Existing clear records are left
		// unchanged, and new ones get one star.
		for (int stageNo = a_start; stageNo <= a_end; stageNo += Def.GetStageNo(1, 0))
		{
			if (!stages.ContainsKey(stageNo))
			{
				PlayerClearData clear = new PlayerClearData();
				clear.StageNo = stageNo;
				clear.GotStars = 1;
				stages[stageNo] = clear;
			}
		}
		// The playable level is only raised, never lowered. It becomes the stage after a_end.
		int next = a_end + Def.GetStageNo(1, 0);
		if (player.PlayableMaxLevel < next)
		{
			player.SetPlayableMaxLevel(series, next);
		}
		Instance.Save();
	}

	/**	アクセサリを受け取った状態にして保存する	*/
	public void AddAccessoryConnect(int a_index)
	{
		mPlayer.UnlockAccessory(a_index);
		Save();
	}

	/**	dbgEffectKey の演出を dbgParent の下に dbgInterval 秒ごとに dbgMakeCount 個作る	*/
	public void CreateInfinityEffects()
	{
		StartCoroutine(MakeDebugEffects(false));
	}

	/**	スコアの数字を dbgParent の下に dbgInterval 秒ごとに dbgMakeCount 個出す	*/
	public void CreateInfinityScoreEffects()
	{
		StartCoroutine(MakeDebugEffects(true));
	}

	private IEnumerator MakeDebugEffects(bool a_score)
	{
		// The settings are copied once, so changing the dbg fields later does not affect a run
		// already in progress.
		GameObject parent = dbgParent;
		string key = dbgEffectKey;
		int count = dbgMakeCount;
		float interval = dbgInterval;
		Vector2 size = Util.LogScreenSize();
		for (int i = 0; i < count; i++)
		{
			// Stops early if the parent has been destroyed between frames.
			if (parent == null)
			{
				yield break;
			}
			// Positions are random within the logical screen size, centred on the origin.
			Vector3 pos = new Vector3(Random.Range(-size.x / 2, size.x / 2), Random.Range(-size.y / 2, size.y / 2), 0f);
			if (a_score)
			{
				UILabel label = Util.CreateLabel("DebugScore" + i, parent, LoadFont());
				// Random.Range(1, 100) on ints returns 1 to 99, so the labels show multiples of 10
				// from 10 to 990.
				Util.SetLabelInfo(label, (Random.Range(1, 100) * 10).ToString(), 300, pos, 32, 0, 0, UIWidget.Pivot.Center);
				// Each label removes itself after one second.
				Destroy(label.gameObject, 1.0f);
			}
			else
			{
				Util.CreateOneShotAnime("DebugEffect" + i, key, parent, pos, Vector3.one, 0f, 0f);
			}
			// An interval of 0 or less makes every object in the same frame.
			if (interval > 0f)
			{
				yield return new WaitForSeconds(interval);
			}
		}
	}
}

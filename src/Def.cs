/*
 * Collects game-wide enums and constants: puzzle tuning values, stage-number encoding, map depth
 * layers, board directions, resource name tables, and item, booster and tutorial IDs. Most members
 * are constants or readonly tables. The puzzle tuning fields and TILE_GENERATE_RATIO are plain
 * statics, though, and any code can change them while the game runs. Stage numbers pack main, sub
 * and optionally an event number into one int with fixed decimal multipliers. The Get, Split and
 * route-order helpers convert between these forms and depend on the same digit constants.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Def.cs
	@brief	ゲーム全体で使う定義(列挙と定数)
*/
//------------------------------------------------------------------------------
public class Def
{
	/**	ハート無制限の状態 (PlayerData.mMugenHeart の値。3 以上は無制限中)	*/
	public static class MUGEN_HEART_STATUS
	{
		/// <summary>
		/// Values 1 and 2 are non-zero but not active. A test for active unlimited hearts must
		/// therefore compare with LAST_CHECK, not merely check for a value other than NONE.
		/// </summary>
		public const int NONE = 0;
		public const int TIME_OVER = 1;
		public const int TIME_OVER_PUZZLE = 2;
		public const int LAST_CHECK = 3;
	}

	//--------------------------------------------------------------
	/*!
		@brief		フレームレート(フレーム単位の値を秒に直す基準)
	*/
	//--------------------------------------------------------------
	public const int TARGET_FRAMERATE = 60;

	//--------------------------------------------------------------
	/*!
		@brief		文字色
	*/
	//--------------------------------------------------------------
	public static readonly Color DEFAULT_MESSAGE_COLOR = new Color(0.309803933f, 0.266666681f, 0.0313725508f, 1f);
	/// <summary>
	/// Each channel is an 8-bit value divided by 255 to fit Unity's 0 to 1 range.
	/// </summary>
	public static readonly Color DEFAULT_DIALOG_TITLE_COLOR = new Color(155 / 255f, 153 / 255f, 93 / 255f, 1f);
	// アドベンチャーの文字の色 / マップのジェムの数の色
	public static readonly Color DEFAULT_ADV_MESSAGE_COLOR = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// Pure white, the same as the adventure text colour. Keeping two fields lets either change
	/// alone.
	/// </summary>
	public static readonly Color DEFAULT_MAP_GEM_COLOR = new Color(1f, 1f, 1f, 1f);
	// お知らせをもう一度出すまでの時間(時)
	public const int RENOTIFICATION = 4;
	// 暗転の板の Z
	public const float FADE_BASE_Z = -50f;

	// パズルの動きの値(デバッグダイアログの MOVABLE_PARAM ページで実行中に変えられる)
	public static float GRAVITY = 2000f;					// 落ちる加速度
	/// <summary>
	/// These are mutable statics, so a change made at run time applies to every later read until
	/// something sets them again.
	/// </summary>
	public static float FALL_INIT_SPEED_RATIO = 0.5f;		// 落ち始めの速さの割合
	public static float SWAP_SPEED = 640f;					// 入れ替えの速さ
	public static float SWAPRET_SPEED = 640f;				// 入れ替えを戻す速さ
	/// <summary>
	/// 0.1 seconds is six frames at TARGET_FRAMERATE.
	/// </summary>
	public static float GATHER_CHECK_WAIT_TIMER = 0.1f;		// そろいを調べるまでの待ち(秒)
	public static float FALL_SPEED_MAX = -2000f;			// 落ちる速さの上限(下向きで負)
	public static float BOMB_B_STAY_TIME = 1.0f;			// ボムBが残る時間(秒)
	public static float WAVE_BOMB_SECOND_CROSS_TIME = 0.5f;	// ウェーブボムの二度目の十字までの時間(秒)
	public static float EXPLOSION_SCALE_RANDOM = 0.2f;		// 爆発演出の大きさのランダム幅
	public static float EXPLOSION_DELAY_RANDOM = 0.1f;		// 爆発演出の遅れのランダム幅(秒)
	// 色ごとのタイルの出やすさ(0-100。デバッグダイアログの PUZZLE ページで変えられる)
	public static int[] TILE_GENERATE_RATIO = new int[] { 100, 100, 100, 100, 100, 100 };
	// パートナーのレベルごとに要る経験値(添え字 = レベル - 1)
	public static readonly int[] CompanionXPTable = new int[] { 0, 100, 300, 600, 1000 };

	//--------------------------------------------------------------
	/*!
		@brief		ダイアログの開閉演出の種類(0 = 通常のメニューダイアログ)
	*/
	//--------------------------------------------------------------
	public enum DIALOG_PRODUCT
	{
		/// <summary>
		/// NONE is last rather than zero, so a default DIALOG_PRODUCT value is MENU_DIALOG.
		/// </summary>
		MENU_DIALOG = 0,
		EVENT_DIALOG,
		TROPHY_DIALOG,
		LOSE_DIALOG,
		NONE,
	}

	//--------------------------------------------------------------
	/*!
		@brief		シリーズ(0..4 が SeasonTitle_00..04 に対応)
	*/
	//--------------------------------------------------------------
	public enum SERIES
	{
		SM_FIRST = 0,
		SM_R,
		SM_S,
		SM_SS,
		SM_STARS,
		/// <summary>
		/// SM_GF00 is the only series IsGaidenSeries accepts. SM_EV and SM_EV_EX are the two
		/// IsEventSeries accepts.
		/// </summary>
		SM_GF00,
		SM_EV,
		SM_EV_EX,
		/// <summary>
		/// SM_ALL has its own entry in SeriesPrefix, so GetSeriesString accepts it too.
		/// </summary>
		SM_ALL,
	}

	// 外伝シリーズか
	public static bool IsGaidenSeries(SERIES a_series)
	{
		return a_series == SERIES.SM_GF00;
	}

	//--------------------------------------------------------------
	/*!
		@brief		アイテムの分類
	*/
	//--------------------------------------------------------------
	public enum ITEM_CATEGORY
	{
		CONSUME = 0,
		ACCESSORY,
		ROADBLOCK_RES,
		FREE_BOOSTER,
		ADV_COIN,
		ADV_CONSUME,
		ADV_FIGURE,
	}

	//--------------------------------------------------------------
	/*!
		@brief		消費アイテム
	*/
	//--------------------------------------------------------------
	public enum CONSUME_ID
	{
		/// <summary>
		/// Values are implicit, so inserting a member shifts every later ID. That includes GROWUP,
		/// currently 4, which SURPPORT_ITEM.GROWTH copies.
		/// </summary>
		HEART = 0,
		ROADBLOCK_TICKET,
		ROADBLOCK_KEY,
		HEART_PIECE,
		GROWUP,
		GROWUP_PIECE,
		TROPHY,
		ROADBLOCK_KEY_R,
		ROADBLOCK_KEY_S,
		ROADBLOCK_KEY_SS,
		ROADBLOCK_KEY_STARS,
		OLDEVENT_KEY,
		ROADBLOCK_KEY_GF00,
		HEART_EX,
		MAIN_CURRENCY_EX,
	}

	//--------------------------------------------------------------
	/*!
		@brief		アドベンチャーモードの消費アイテム(NONE はスタミナの枠)
	*/
	//--------------------------------------------------------------
	public enum ADV_CONSUME_ID
	{
		/// <summary>
		/// Because NONE is 0, a zero ID means the stamina slot rather than an item.
		/// </summary>
		NONE = 0,
		POWER_P,
		SKILL_LEVELUP,
		GASYA_TICKET_NORMAL,
		GASYA_TICKET_PREMIUM,
		GASYA_TICKET_PREMIUM_SUB,
	}

	//--------------------------------------------------------------
	/*!
		@brief		ブースター
	*/
	//--------------------------------------------------------------
	public enum BOOSTER_KIND
	{
		/// <summary>
		/// NONE is 0, so a default BOOSTER_KIND means no booster.
		/// </summary>
		NONE = 0,
		WAVE_BOMB,
		TAP_BOMB2,
		RAINBOW,
		ADD_SCORE,
		SKILL_CHARGE,
		SELECT_ONE,
		SELECT_COLLECT,
		COLOR_CRUSH,
		BLOCK_CRUSH,
		/// <summary>
		/// Only these three kinds have entries in MugenHeartLimitTimeData: 900, 1800 and 3600
		/// seconds.
		/// </summary>
		MUGEN_HEART15,
		MUGEN_HEART30,
		MUGEN_HEART60,
		PAIR_MAKER,
		ALL_CRUSH,
	}

	// ハート無制限ブースターの有効時間(秒)
	public static readonly Dictionary<BOOSTER_KIND, int> MugenHeartLimitTimeData = new Dictionary<BOOSTER_KIND, int>
	{
		{ BOOSTER_KIND.MUGEN_HEART15, 15 * 60 },
		{ BOOSTER_KIND.MUGEN_HEART30, 30 * 60 },
		{ BOOSTER_KIND.MUGEN_HEART60, 60 * 60 },
	};

	// アドベンチャーの報酬(XP ボーナス)の種類 → 絵の名前(名前の Localization のキーにもなる。SMDImageUtil.GetHUDIconKey の分類 25 と同じ)
	public static readonly Dictionary<int, string> AdvKindImageTbl = new Dictionary<int, string>
	{
		{ 1, "LC_item_xp00" },
		{ 2, "adv_icon_skill" },
		{ 3, "adv_item_tiket00" },
		{ 4, "adv_item_tiket01" },
		{ 5, "adv_item_tiket02" },
	};

	// ショップの商品の番号 → ハート無制限の種類(ハート無制限の商品だけ)
	public static readonly Dictionary<int, BOOSTER_KIND> MugenHeartIdToKindData = new Dictionary<int, BOOSTER_KIND>();

	//--------------------------------------------------------------
	/*!
		@brief		ステージのクリア条件
	*/
	//--------------------------------------------------------------
	public enum STAGE_WIN_CONDITION
	{
		/// <summary>
		/// SCORE is 0 and therefore the default win condition.
		/// </summary>
		SCORE = 0,
		CLEAN,
		COLLECT,
		DEFEAT,
		EATEN,
		ENEMY,
		FIND,
		GOAL,
		GROWUP,
		PAIR,
		STARGET,
		TALISMAN,
		TIMER,
	}

	//--------------------------------------------------------------
	/*!
		@brief		ステージの負け条件(手数か時間)と、負けた理由
	*/
	//--------------------------------------------------------------
	public enum STAGE_LOSE_CONDITION
	{
		NUM_MOVES = 0,
		TIME,
	}

	/// <summary>
	/// Kept separate from the lose condition, but paired with it by value: NUM_MOVES and
	/// NO_MORE_MOVES are both 0, TIME and TIME_UP both 1.
	/// </summary>
	public enum STAGE_LOSE_REASON
	{
		NO_MORE_MOVES = 0,
		TIME_UP,
	}

	//--------------------------------------------------------------
	/*!
		@brief		コンティニューで手数・時間と一緒にもらえる道具
	*/
	//--------------------------------------------------------------
	public enum CONTINUE_ADDITIONALITEM
	{
		NONE = 0,
		SKILL_CHARGE,
		SELECT_ONE,
		WAVE_BOMB,
		RAINBOW,
		TAP_BOMB,
		COLOR_CRUSH,
	}

	//--------------------------------------------------------------
	/*!
		@brief		タイルの種類(COLOR0..4 が5色)
	*/
	//--------------------------------------------------------------
	public enum TILE_KIND
	{
		/// <summary>
		/// COLOR0 to COLOR4 are 1 to 5, so colour index c maps to TILE_KIND c + 1. KEY0 to KEY8 and
		/// PRESENTBOX0 to PRESENTBOX23 also run in order, so KEY3 is KEY0 + 3.
		/// </summary>
		NORMAL = 0,
		COLOR0,
		COLOR1,
		COLOR2,
		COLOR3,
		COLOR4,
		EDGE,
		DIANA,
		DIANA_GOAL_L,
		DIANA_GOAL_R,
		DIANA_ROUTE,
		KEY0,
		KEY1,
		KEY2,
		KEY3,
		KEY4,
		KEY5,
		KEY6,
		KEY7,
		KEY8,
		PRESENTBOX0,
		PRESENTBOX1,
		PRESENTBOX2,
		PRESENTBOX3,
		PRESENTBOX4,
		PRESENTBOX5,
		PRESENTBOX6,
		PRESENTBOX7,
		PRESENTBOX8,
		PRESENTBOX9,
		PRESENTBOX10,
		PRESENTBOX11,
		PRESENTBOX12,
		PRESENTBOX13,
		PRESENTBOX14,
		PRESENTBOX15,
		PRESENTBOX16,
		PRESENTBOX17,
		PRESENTBOX18,
		PRESENTBOX19,
		PRESENTBOX20,
		PRESENTBOX21,
		PRESENTBOX22,
		PRESENTBOX23,
		/// <summary>
		/// TALISMAN members come in groups of three with implicit values, so TALISMAN1_2 equals
		/// TALISMAN0_0 + 5.
		/// </summary>
		TALISMAN0_0,
		TALISMAN0_1,
		TALISMAN0_2,
		TALISMAN1_0,
		TALISMAN1_1,
		TALISMAN1_2,
		TALISMAN2_0,
		TALISMAN2_1,
		TALISMAN2_2,
	}

	//--------------------------------------------------------------
	/*!
		@brief		タイルの形
	*/
	//--------------------------------------------------------------
	public enum TILE_FORM
	{
		NORMAL = 0,
		FOOT_STAMP,
	}

	//--------------------------------------------------------------
	/*!
		@brief		アドベンチャー: ダンジョンの難易度(0 = 標準)
	*/
	//--------------------------------------------------------------
	// アドベンチャー: ダンジョンの種類(AdvDungeonData.eventType)
	public enum AdvDungeonCategory
	{
		/// <summary>
		/// The values jump from 0 to 3, so code must compare with these names rather than assume
		/// consecutive numbers.
		/// </summary>
		CATEGORY_NORMAL = 0,
		CATEGORY_EVENT = 3,
	}

	// アドベンチャー: 報酬の種類(AdvRewardListData.Category)
	public enum AdvReward
	{
		/// <summary>
		/// Only category 24 has a name here.
		/// </summary>
		CHARACTER = 24,
	}

	public enum AdvDungeonDifficulty : byte
	{
		NORMAL = 0,
	}

	//--------------------------------------------------------------
	/*!
		@brief		アドベンチャー: ステージの HP 回復の既定値(ステージデータが 0 の時に使う)
					回復量、ボーナスの頻度、ボーナスの数
	*/
	//--------------------------------------------------------------
	public const int ADV_ADDHP_AMOUNT = 10;
	public const int ADV_ADDHP_BONUS_FREQ = 3;
	public const int ADV_ADDHP_BONUS_NUM = 1;

	//--------------------------------------------------------------
	/*!
		@brief		アドベンチャー: 武器のパラメータ(DataFixedEquip.Params の添字)
	*/
	//--------------------------------------------------------------
	public enum EQUIP_PARAM : byte
	{
		/// <summary>
		/// The order must match the four shorts DataFixedEquip reads, HP at index 0 through RECOVER
		/// at 3.
		/// </summary>
		HP = 0,
		ATK,
		DEF,
		RECOVER,
	}

	//--------------------------------------------------------------
	/*!
		@brief		1フレームの秒数(TARGET_FRAMERATE から)
	*/
	//--------------------------------------------------------------
	public const float TG_FRAME_TIME = 1f / TARGET_FRAMERATE;

	//--------------------------------------------------------------
	/*!
		@brief		チュートリアルの番号(NONE = 無し)
	*/
	//--------------------------------------------------------------
	public enum TUTORIAL_INDEX
	{
		/// <summary>
		/// With NONE at -1, STARTUP_7000 is 0 and the rest count up from it. A tutorial value can
		/// index an array only when it is not NONE.
		/// </summary>
		NONE = -1,
		STARTUP_7000 = 0,
		MAP_LEVEL1,
		LEVEL7_2,
		MAP_LEVEL9_1_2,
		MAP_LEVEL9_2,
		MAP_LEVEL9_3,
		MAP_LEVEL9_5,
		MAP_LEVEL9_6,
		MAP_LEVEL9_7,
		MAP_LEVEL31_0,
		MAP_LEVEL31_2,
		FRIEND_HELP_0,
		ADV_INITIAL_HOME_2_1,
		ADV_INITIAL_PUZZLE_2_2,
		ADV_INITIAL_PUZZLE_2_3,
		ADV_GASHA_1_0,
		ADV_GASHA_1_1,
	}

	//--------------------------------------------------------------
	/*!
		@brief		アドベンチャーパズル画面の配置(縦画面 1136 基準)
					盤の起点の高さ、盤の枠の大きさ、キャラと敵の並びの位置
	*/
	//--------------------------------------------------------------
	public const float ADVPUZZLE_PORTRAIT_ORIGN_Y = 0f;
	/// <summary>
	/// A square 600 by 600 frame. The three offset vectors below are all zero, so characters and
	/// enemies get no extra offset.
	/// </summary>
	public static readonly Vector2 PUZZLE_PORTRAIT_FRAME_SIZE = new Vector2(600f, 600f);
	public static readonly Vector3 ADVPUZZLE_CHAR_OFFSETPOS_PR = Vector3.zero;
	public static readonly Vector3 ADVPUZZLE_ENEMY_OFFSETPOS_PR = Vector3.zero;
	public static readonly Vector3 ADVPUZZLE_ENEMY_OFFSETPOS_LS = Vector3.zero;

	//--------------------------------------------------------------
	/*!
		@brief		特別なタイルが出てくる条件
	*/
	//--------------------------------------------------------------
	public enum UNLOCK_TYPE
	{
		NONE = 0,
	}

	//--------------------------------------------------------------
	/*!
		@brief		イベントの種類
	*/
	//--------------------------------------------------------------
	public enum EVENT_TYPE
	{
		/// <summary>
		/// SM_NONE is 0, so an unset event type reads as no event.
		/// </summary>
		SM_NONE = 0,
		STANDARD,
		SM_RALLY,
		SM_STAR,
		SM_RALLY2,
		SM_BINGO,
		SM_LABYRINTH,
	}

	// イベントのシリーズか
	public static bool IsEventSeries(SERIES a_series)
	{
		// GetSeriesString uses this to decide whether to append the event ID.
		return a_series == SERIES.SM_EV || a_series == SERIES.SM_EV_EX;
	}

	//--------------------------------------------------------------
	/*!
		@brief		ステージ番号(メイン * 100 + サブ。Level / 100 が表示レベル)
	*/
	//--------------------------------------------------------------
	public const int STAGE_NO_SUB_DIGIT = 100;
	// イベントのステージ番号(イベント番号 * EVENT_STAGE_NO_DIGIT + ステージ番号)
	public const int EVENT_STAGE_NO_DIGIT = 100000;

	/// <summary>
	/// Example: main 3, sub 1 gives 301. a_sub must be 0 to 99, or it carries into main: (3, 100)
	/// gives 400, which SplitStageNo returns as 4 and 0.
	/// </summary>
	public static int GetStageNo(int a_main, int a_sub)
	{
		return a_main * STAGE_NO_SUB_DIGIT + a_sub;
	}

	public static void SplitStageNo(int a_stageNo, out int a_main, out int a_sub)
	{
		// Inverse of GetStageNo: 301 gives main 3 and sub 1. A number with an event part must go
		// through SplitEventStageNo first, or main comes out too large.
		a_main = a_stageNo / STAGE_NO_SUB_DIGIT;
		a_sub = a_stageNo % STAGE_NO_SUB_DIGIT;
	}

	// イベントのステージ番号をイベント(コース)番号、メイン、サブに分ける
	public static void SplitEventStageNo(int a_stageNo, out short a_eventNo, out int a_main, out int a_sub)
	{
		// Example: 1200301 gives event 12 and remainder 301, which then splits into main 3 and sub
		// 1.
		a_eventNo = (short)(a_stageNo / EVENT_STAGE_NO_DIGIT);
		SplitStageNo(a_stageNo % EVENT_STAGE_NO_DIGIT, out a_main, out a_sub);
	}

	// サーバーへ送るイベントのステージ番号(イベント番号 * SERVER_EVENT_STAGE_NO_DIGIT + コース付きのステージ番号)
	public const int SERVER_EVENT_STAGE_NO_DIGIT = 10000000;
	public static int GetStageNoForServer(int a_eventID, int a_stageNo)
	{
		// Example: event 5 with stage 1200301 gives 51200301. The stage number must stay below
		// 10000000. The arithmetic is unchecked int, so an event ID of 215 or more always
		// overflows.
		return a_eventID * SERVER_EVENT_STAGE_NO_DIGIT + a_stageNo;
	}

	// イベントでないステージ番号の最大(これより大きい番号はイベント番号を持つ)
	public const int MaxStageNo = EVENT_STAGE_NO_DIGIT - 1;

	// メインステージだけの番号
	public static int GetStageNo(int a_main)
	{
		// Sub is 0, so main 7 gives 700.
		return GetStageNo(a_main, 0);
	}

	// コース(イベント)付きのステージ番号
	public static int GetStageNo(int a_course, int a_main, int a_sub)
	{
		// Example: course 12, main 3, sub 1 gives 1200301, the form SplitEventStageNo takes apart.
		return a_course * EVENT_STAGE_NO_DIGIT + GetStageNo(a_main, a_sub);
	}

	// マップのルート上の順番(メイン + サブ / 100)。a_isSub はサブの鎖のノードか(順番の値は同じ)
	public static float GetRouteOrder(float a_main, float a_sub, bool a_isSub)
	{
		// Example: main 3 with sub 1 gives 3.01, so sub stages sort between whole main stages.
		return a_main + a_sub / STAGE_NO_SUB_DIGIT;
	}

	// ルートの順番からステージ番号へ(3.01 → 301)
	public static int GetStageNoByRouteOrder(float a_order)
	{
		int main = (int)a_order;
		// Rounding is needed because the float for 3.01, minus 3 and times 100, comes out near
		// 0.9999. A plain cast would turn that into 0 and give 300 instead of 301.
		int sub = (int)System.Math.Round((a_order - main) * STAGE_NO_SUB_DIGIT);
		return GetStageNo(main, sub);
	}

	// 過去のイベントを開いて遊べる時間(分)と、延長で足す時間(分)
	public const int OLD_EVENT_UNLOCKMINUTES = 1440;
	/// <summary>
	/// 1440 minutes is 24 hours, and each extension adds one hour.
	/// </summary>
	public const int OLD_EVENT_CONTINUE_ADDITIONALMINUTES = 60;

	// マップ 1 ページの高さと、マップの物の奥行き(小さいほど手前)
	public const float MAP_DISPLAY_HEIGHT = 1136f;
	public const float MAP_BASE_Z = 10f;
	public const float MAP_LINE_Z = 9f;
	public const float MAP_ENTITY_Z = 8f;
	public const float MAP_SIGN_Z = 7.5f;
	public const float MAP_SILHOUETTE_Z = 7f;
	public const float MAP_MOVABLE_Z = 6f;
	public const float MAP_BUTTON_Z = 5f;
	public const float MAP_LENSFLARE_Z = 4f;
	public const float MAP_END_Z = 3f;

	// シリーズのリソース名の接頭辞
	public static readonly System.Collections.Generic.Dictionary<SERIES, string> SeriesPrefix = new System.Collections.Generic.Dictionary<SERIES, string>
	{
		{ SERIES.SM_FIRST, "SM" },
		{ SERIES.SM_R, "SMR" },
		{ SERIES.SM_S, "SMS" },
		{ SERIES.SM_SS, "SMSS" },
		{ SERIES.SM_STARS, "SMSTARS" },
		{ SERIES.SM_GF00, "GF00" },
		{ SERIES.SM_EV, "EV" },
		{ SERIES.SM_EV_EX, "EVEX" },
		{ SERIES.SM_ALL, "ALL" },
	};

	// リソース名に使うシリーズの文字列(イベントはイベント番号付き: EV12)
	public static string GetSeriesString(SERIES a_series, int a_eventID)
	{
		if (IsEventSeries(a_series))
		{
			// Example: SM_EV with event 12 gives "EV12". For other series the ID is ignored, so
			// SM_R gives "SMR".
			return SeriesPrefix[a_series] + a_eventID;
		}
		// Every SERIES member has an entry, so a defined value never misses. An integer cast to
		// SERIES outside the enum throws KeyNotFoundException.
		return SeriesPrefix[a_series];
	}

	//--------------------------------------------------------------
	/*!
		@brief		盤の向き。DIR_OFS は上から右回りの8方向(偶数が上右下左、奇数が斜め)
	*/
	//--------------------------------------------------------------
	public enum DIR
	{
		/// <summary>
		/// NONE has no DIR_OFS entry, so callers must check for it before indexing.
		/// </summary>
		NONE = -1,
		UP = 0,
		UP_RIGHT,
		RIGHT,
		DOWN_RIGHT,
		DOWN,
		DOWN_LEFT,
		LEFT,
		UP_LEFT,
	}

	/// <summary>
	/// Indexed by DIR value, with up as positive y. Entries d and d + 4 are opposite, for example
	/// RIGHT (1, 0) at 2 and LEFT (-1, 0) at 6, so (d + 4) % 8 reverses a direction.
	/// </summary>
	public static readonly IntVector2[] DIR_OFS = new IntVector2[]
	{
		new IntVector2(0, 1),
		new IntVector2(1, 1),
		new IntVector2(1, 0),
		new IntVector2(1, -1),
		new IntVector2(0, -1),
		new IntVector2(-1, -1),
		new IntVector2(-1, 0),
		new IntVector2(-1, 1),
	};

	// 盤のタイルの間隔(横、縦)
	public const float TILE_PITCH_H = 76f;
	/// <summary>
	/// Equal horizontal and vertical pitch puts the tiles on a square 76-unit grid.
	/// </summary>
	public const float TILE_PITCH_V = 76f;

	//--------------------------------------------------------------
	/*!
		@brief		パートナーのアイコンのレベル表示(レベルが添字。Max は最大レベルに達した時)
	*/
	//--------------------------------------------------------------
	public static readonly string[] CharacterIconLevelImageTbl = new string[]
	{
		"null", "icon_lv01", "icon_lv02", "icon_lv03", "icon_lv04", "icon_lv05", "icon_lv06", "icon_lv07", "icon_lv08", "icon_lv09", "icon_lv10",
	};
	/// <summary>
	/// Entry 0 is the string "null", not a null reference, so the level is the index. Levels 1 to
	/// 10 are valid, and 11 or more throws IndexOutOfRangeException. The other three tables follow
	/// the same rule.
	/// </summary>
	public static readonly string[] CharacterIconLevelMaxImageTbl = new string[]
	{
		"null", "icon_lvmax01", "icon_lvmax02", "icon_lvmax03", "icon_lvmax04", "icon_lvmax05", "icon_lvmax06", "icon_lvmax07", "icon_lvmax08", "icon_lvmax09", "icon_lvmax10",
	};
	// パートナーの大きな表示のレベルの画像(添字はレベル)と最大レベルの時の画像
	public static readonly string[] CharacterViewLevelImageTbl = new string[]
	{
		"null", "lv_1_2", "lv_2_2", "lv_3_2", "lv_4_2", "lv_5_2", "lv_6_2", "lv_7_2", "lv_8_2", "lv_9_2", "lv_10_2",
	};
	public static readonly string[] CharacterViewLevelMaxImageTbl = new string[]
	{
		"null", "lv_1_max", "lv_2_max", "lv_3_max", "lv_4_max", "lv_5_max", "lv_6_max", "lv_7_max", "lv_8_max", "lv_9_max", "lv_10_max",
	};

	// パートナーを助けるアイテム(ITEM_CATEGORY.CONSUME の番号)
	public enum SURPPORT_ITEM
	{
		/// <summary>
		/// The cast ties this to CONSUME_ID.GROWUP, so the two stay equal even if CONSUME_ID is
		/// reordered.
		/// </summary>
		GROWTH = (int)CONSUME_ID.GROWUP,
	}

	// パズル画面の奥行き: 背景、HUD
	public const float PUZZLE_BG_Z = 20f;
	public const float HUD_Z = -10f;
	// 盤のタイルの表示の倍率
	public const float TILE_SCALE = 1.0f;
}

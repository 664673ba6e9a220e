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
	public static readonly Color DEFAULT_DIALOG_TITLE_COLOR = new Color(155 / 255f, 153 / 255f, 93 / 255f, 1f);

	//--------------------------------------------------------------
	/*!
		@brief		ダイアログの開閉演出の種類(0 = 通常のメニューダイアログ)
	*/
	//--------------------------------------------------------------
	public enum DIALOG_PRODUCT
	{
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
		SM_GF00,
		SM_EV,
		SM_EV_EX,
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

	//--------------------------------------------------------------
	/*!
		@brief		ステージのクリア条件
	*/
	//--------------------------------------------------------------
	public enum STAGE_WIN_CONDITION
	{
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
		@brief		タイルの種類(COLOR0..4 が5色)
	*/
	//--------------------------------------------------------------
	public enum TILE_KIND
	{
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
}

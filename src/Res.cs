/*
 * Maps resource keys to load descriptions, with one info class and one static string-keyed
 * dictionary for each asset kind: images, SpriteStudio animations, Live2D models, sounds and
 * ScriptableObjects. Each entry pairs a path with an asset bundle name, and most kinds also carry
 * a preload flag; images and animations add a list of screens. Every entry here passes an empty
 * bundle name. Fixed string arrays for particle prefabs and numeral images, plus two small enums,
 * sit beside the tables. The dictionaries are filled by collection initializers that call Add, so
 * a key listed twice throws when Res is first touched and none of its tables can be used.
 */
using System.Collections.Generic;

//--------------------------------------------------------------
/*!
	@brief	資源のキー一覧
			(呼び出し側が使うキーから資源のパスとアセットバンドル名への対応表)
			パスはEngineHost.ResourcesFolderからの相対パス(拡張子なし)
			アセットバンドル名が空ならアプリ内資源としてResourcesから読む
*/
//--------------------------------------------------------------
public class Res
{
	// SE再生チャンネル(AUTOは空いているチャンネル)
	public enum SE_CHANNEL
	{
		/// <summary>
		/// The only member. Because it is -1 rather than 0, default(SE_CHANNEL) and an unset field
		/// of this type do not equal AUTO.
		/// </summary>
		AUTO = -1,
	}

	// GameMainが保持する元prefab
	public enum PREFAB
	{
		/// <summary>
		/// The only member. As 0 it is also default(PREFAB), so an unset field of this type or a
		/// cast of 0 both name DEMO_CAMERA.
		/// </summary>
		DEMO_CAMERA = 0,
	}

	// 起動時に読み込むパーティクルのprefab
	public static readonly string[] LOAD_PATICLES = new string[]
	{
		"Particles/ComboParticle",
		"Particles/HappinessParticle",
	};

	// 購入個数表示の数字画像(0～9)
	public static readonly string[] BuyNumImageString = new string[]
	{
		"num_buy_big0", "num_buy_big1", "num_buy_big2", "num_buy_big3", "num_buy_big4",
		"num_buy_big5", "num_buy_big6", "num_buy_big7", "num_buy_big8", "num_buy_big9",
	};

	// シリーズ毎のマップアイコン数字画像
	public static readonly string[] IconMapNumImageString = new string[]
	{
		"icon_map_num00",
	};

	//--------------------------------------------------------------
	// テーブル1件の情報
	//--------------------------------------------------------------
	public class ImageDictInfo
	{
		/// <summary>
		/// Lookups use the dictionary key, not this path. In ResImageDict every path is "Images/"
		/// plus the key, so "HUD" maps to "Images/HUD"; keeping the two in step is a table
		/// convention, not something the code checks.
		/// </summary>
		public string path;
		/// <summary>
		/// Every image entry passes an empty string here.
		/// </summary>
		public string abName;
		/// <summary>
		/// Among images, only DIALOG_BASE, FADE, HUD and ICON pass true; every other image passes
		/// false.
		/// </summary>
		public bool preLoad;
		// この資源をロードする画面
		public List<string> sceneList;

		/// <summary>
		/// a_scenes is a params array, so a call with no screen names gets an empty array.
		/// sceneList then becomes an empty list, not null, and every ResImageDict entry is built
		/// this way. The flag comes before the params list, so screen names can only be appended
		/// after it.
		/// </summary>
		public ImageDictInfo(string a_path, string a_abName, bool a_preLoad, params string[] a_scenes)
		{
			path = a_path;
			abName = a_abName;
			preLoad = a_preLoad;
			// The List constructor copies the array's elements, so sceneList can later grow or
			// shrink with Add or Remove without touching the caller's array.
			sceneList = new List<string>(a_scenes);
		}
	}

	/// <summary>
	/// Has the same four fields and the same construction as ImageDictInfo, and serves
	/// ResSsAnimationDict. Keys are matched with the default string comparer, which is
	/// case-sensitive, so a mixed-case key such as "MAP_MOVE_EV4_1_bird" must be looked up with
	/// exactly that casing.
	/// </summary>
	public class SsAnimDictInfo
	{
		/// <summary>
		/// Each path in ResSsAnimationDict is "SsAnimations/" plus the key plus "_ssa", so
		/// "LOADING" maps to "SsAnimations/LOADING_ssa"; the bare key is not the asset name.
		/// </summary>
		public string path;
		public string abName;
		/// <summary>
		/// Among animations, only CONNECTING and LOADING pass true.
		/// </summary>
		public bool preLoad;
		public List<string> sceneList;

		/// <summary>
		/// As with images, no entry passes screen names, so every sceneList here starts as an empty
		/// list.
		/// </summary>
		public SsAnimDictInfo(string a_path, string a_abName, bool a_preLoad, params string[] a_scenes)
		{
			path = a_path;
			abName = a_abName;
			preLoad = a_preLoad;
			// The list is a separate copy, as in ImageDictInfo, so each entry's list can be
			// changed independently.
			sceneList = new List<string>(a_scenes);
		}
	}

	/// <summary>
	/// Carries only a path and a bundle name, with no preload flag and no screen list, unlike the
	/// image and animation infos.
	/// </summary>
	public class Live2DAnimDictInfo
	{
		/// <summary>
		/// The path names the model.json file itself inside a folder named after the key, extension
		/// included, so "LUNA" maps to "Live2D/LUNA/model.json".
		/// </summary>
		public string path;
		/// <summary>
		/// Both Live2D entries pass an empty string.
		/// </summary>
		public string abName;

		/// <summary>
		/// Takes exactly two arguments with no optional or params part, so a Live2D entry cannot be
		/// given screens or a preload flag through this constructor.
		/// </summary>
		public Live2DAnimDictInfo(string a_path, string a_abName)
		{
			path = a_path;
			abName = a_abName;
		}
	}

	/// <summary>
	/// A sound entry. It differs from the image and animation infos in two ways: it has loop
	/// bounds, and its sceneList starts as null rather than an empty list.
	/// </summary>
	public class SoundDictInfo
	{
		/// <summary>
		/// Each path in ResSoundDict is "Sounds/" plus the key, so "SE_PUSH" maps to
		/// "Sounds/SE_PUSH".
		/// </summary>
		public string path;
		public string abName;
		/// <summary>
		/// Among sounds, only SE_DIALOG_OPEN, SE_NEGATIVE, SE_POSITIVE and SE_PUSH pass true.
		/// </summary>
		public bool preLoad;
		// ループ区間(秒、0なら全体)
		public float loopStart;
		/// <summary>
		/// No entry in ResSoundDict passes loop values, so both bounds keep their 0f defaults for
		/// every listed sound.
		/// </summary>
		public float loopEnd;
		// 画面遷移でロードしないものはnull
		public List<string> sceneList;

		/// <summary>
		/// Both loop parameters are optional and default to 0f, so the three-argument calls in
		/// ResSoundDict leave them at zero. To set a loop, a caller passes both values after the
		/// flag, for example 2.5f and 10f for a loop from 2.5 s to 10 s.
		/// </summary>
		public SoundDictInfo(string a_path, string a_abName, bool a_preLoad, float a_loopStart = 0f, float a_loopEnd = 0f)
		{
			path = a_path;
			abName = a_abName;
			preLoad = a_preLoad;
			loopStart = a_loopStart;
			loopEnd = a_loopEnd;
			// The constructor takes no screen list, so every sound starts with a null sceneList;
			// code that walks this list must test for null first, unlike with images and
			// animations.
			sceneList = null;
		}
	}

	/// <summary>
	/// Carries a path, a bundle name and a preload flag, but no screen list.
	/// </summary>
	public class ScriptableObjectDictInfo
	{
		public string path;
		public string abName;
		/// <summary>
		/// The single entry, SPECIAL_CHANCE, passes false.
		/// </summary>
		public bool preLoad;

		/// <summary>
		/// The SPECIAL_CHANCE path is "ScriptableObjects/" plus the key, following the same
		/// key-to-path pattern as the other tables.
		/// </summary>
		public ScriptableObjectDictInfo(string a_path, string a_abName, bool a_preLoad)
		{
			path = a_path;
			abName = a_abName;
			preLoad = a_preLoad;
		}
	}

	//--------------------------------------------------------------
	// 画像(アトラスのprefab)
	//--------------------------------------------------------------
	public static Dictionary<string, ImageDictInfo> ResImageDict = new Dictionary<string, ImageDictInfo>()
	{
		{ "ADVCHARAIMAGE", new ImageDictInfo("Images/ADVCHARAIMAGE", "", false) },
		{ "ADVCHARA_ICON0001", new ImageDictInfo("Images/ADVCHARA_ICON0001", "", false) },
		{ "ADVCHARA_ICON0002", new ImageDictInfo("Images/ADVCHARA_ICON0002", "", false) },
		{ "ADVCHARA_ICON0003", new ImageDictInfo("Images/ADVCHARA_ICON0003", "", false) },
		{ "ADVCHARA_FULL0001", new ImageDictInfo("Images/ADVCHARA_FULL0001", "", false) },
		{ "ADVCHARA_FULL0002", new ImageDictInfo("Images/ADVCHARA_FULL0002", "", false) },
		{ "ADVCHARA_FULL0003", new ImageDictInfo("Images/ADVCHARA_FULL0003", "", false) },
		{ "ADVCHARA_MINI0001", new ImageDictInfo("Images/ADVCHARA_MINI0001", "", false) },
		{ "ADVCHARA_MINI0002", new ImageDictInfo("Images/ADVCHARA_MINI0002", "", false) },
		{ "ADVCHARA_MINI0003", new ImageDictInfo("Images/ADVCHARA_MINI0003", "", false) },
		{ "ADVEVENTHUD", new ImageDictInfo("Images/ADVEVENTHUD", "", false) },
		{ "ADVEVENTHUD01", new ImageDictInfo("Images/ADVEVENTHUD01", "", false) },
		{ "ADVGASYAHUD", new ImageDictInfo("Images/ADVGASYAHUD", "", false) },
		{ "ADVHUD", new ImageDictInfo("Images/ADVHUD", "", false) },
		{ "ADVICON", new ImageDictInfo("Images/ADVICON", "", false) },
		{ "ADVMENUHOME", new ImageDictInfo("Images/ADVMENUHOME", "", false) },
		{ "ADVMENUPLAY", new ImageDictInfo("Images/ADVMENUPLAY", "", false) },
		{ "ADVMENUTEAM", new ImageDictInfo("Images/ADVMENUTEAM", "", false) },
		{ "ADVPUZZLEEFFECT", new ImageDictInfo("Images/ADVPUZZLEEFFECT", "", false) },
		{ "ADVPUZZLEHUD", new ImageDictInfo("Images/ADVPUZZLEHUD", "", false) },
		{ "ADVPUZZLEHUDNUM", new ImageDictInfo("Images/ADVPUZZLEHUDNUM", "", false) },
		{ "DAILY_CHALLENGE_DIALOG", new ImageDictInfo("Images/DAILY_CHALLENGE_DIALOG", "", false) },
		{ "DIALOG_BASE", new ImageDictInfo("Images/DIALOG_BASE", "", true) },
		{ "EVENTBINGO", new ImageDictInfo("Images/EVENTBINGO", "", false) },
		{ "EVENTHUD", new ImageDictInfo("Images/EVENTHUD", "", false) },
		{ "EVENT_EPISODE_1", new ImageDictInfo("Images/EVENT_EPISODE_1", "", false) },
		{ "EVENT_EPISODE_2", new ImageDictInfo("Images/EVENT_EPISODE_2", "", false) },
		{ "EVENT_EPISODE_3", new ImageDictInfo("Images/EVENT_EPISODE_3", "", false) },
		{ "EVENT_EPISODE_4", new ImageDictInfo("Images/EVENT_EPISODE_4", "", false) },
		{ "EVENT_EPISODE_5", new ImageDictInfo("Images/EVENT_EPISODE_5", "", false) },
		{ "EVENTMAP_1", new ImageDictInfo("Images/EVENTMAP_1", "", false) },
		{ "EVENTMAP_2", new ImageDictInfo("Images/EVENTMAP_2", "", false) },
		{ "EVENTMAP_3", new ImageDictInfo("Images/EVENTMAP_3", "", false) },
		{ "EVENTLABYRINTH", new ImageDictInfo("Images/EVENTLABYRINTH", "", false) },
		{ "EVENTLABYRINTH_BG", new ImageDictInfo("Images/EVENTLABYRINTH_BG", "", false) },
		{ "EVENTLABYRINTH_POINT", new ImageDictInfo("Images/EVENTLABYRINTH_POINT", "", false) },
		{ "EVENTLABYRINTH_REWARD", new ImageDictInfo("Images/EVENTLABYRINTH_REWARD", "", false) },
		{ "FADE", new ImageDictInfo("Images/FADE", "", true) },
		{ "FULL_SCREEN_BG", new ImageDictInfo("Images/FULL_SCREEN_BG", "", false) },
		{ "HUD", new ImageDictInfo("Images/HUD", "", true) },
		{ "HUD2", new ImageDictInfo("Images/HUD2", "", false) },
		{ "ICON", new ImageDictInfo("Images/ICON", "", true) },
		{ "LOGO", new ImageDictInfo("Images/LOGO", "", false) },
		{ "MAIL_BOX", new ImageDictInfo("Images/MAIL_BOX", "", false) },
		{ "MAPCOMMON", new ImageDictInfo("Images/MAPCOMMON", "", false) },
		{ "PUZZLE_CONTINUE_HUD", new ImageDictInfo("Images/PUZZLE_CONTINUE_HUD", "", false) },
		{ "PUZZLE_CONTINUE_HUD_LABYRINTH", new ImageDictInfo("Images/PUZZLE_CONTINUE_HUD_LABYRINTH", "", false) },
		{ "PUZZLE_HUD", new ImageDictInfo("Images/PUZZLE_HUD", "", false) },
		{ "PUZZLE_TILE", new ImageDictInfo("Images/PUZZLE_TILE", "", false) },
		{ "SERIESCAMPAIGN", new ImageDictInfo("Images/SERIESCAMPAIGN", "", false) },
		{ "SHOP", new ImageDictInfo("Images/SHOP", "", false) },
		{ "TITLE", new ImageDictInfo("Images/TITLE", "", false) },
		{ "TROPHY", new ImageDictInfo("Images/TROPHY", "", false) },
	};

	//--------------------------------------------------------------
	// SpriteStudioアニメーション
	//--------------------------------------------------------------
	public static Dictionary<string, SsAnimDictInfo> ResSsAnimationDict = new Dictionary<string, SsAnimDictInfo>()
	{
		{ "ADV_FIGURE_LOADING", new SsAnimDictInfo("SsAnimations/ADV_FIGURE_LOADING_ssa", "", false) },
		{ "ADV_GASYA_CAMPAIGN_ANIM", new SsAnimDictInfo("SsAnimations/ADV_GASYA_CAMPAIGN_ANIM_ssa", "", false) },
		{ "ADV_GASYA_CAMPAIGN_SHINE", new SsAnimDictInfo("SsAnimations/ADV_GASYA_CAMPAIGN_SHINE_ssa", "", false) },
		{ "ADV_GASYA_GET", new SsAnimDictInfo("SsAnimations/ADV_GASYA_GET_ssa", "", false) },
		{ "ADV_GC_ENTER", new SsAnimDictInfo("SsAnimations/ADV_GC_ENTER_ssa", "", false) },
		{ "ADV_MESS_WAVE", new SsAnimDictInfo("SsAnimations/ADV_MESS_WAVE_ssa", "", false) },
		{ "ADV_MESS_WAVE_HEAL", new SsAnimDictInfo("SsAnimations/ADV_MESS_WAVE_HEAL_ssa", "", false) },
		{ "ADV_MESS_WARNING", new SsAnimDictInfo("SsAnimations/ADV_MESS_WARNING_ssa", "", false) },
		{ "ADV_MESS_BONUSCHANCE", new SsAnimDictInfo("SsAnimations/ADV_MESS_BONUSCHANCE_ssa", "", false) },
		{ "ADVCHARA_CUTIN0001", new SsAnimDictInfo("SsAnimations/ADVCHARA_CUTIN0001_ssa", "", false) },
		{ "ADVCHARA_CUTIN0002", new SsAnimDictInfo("SsAnimations/ADVCHARA_CUTIN0002_ssa", "", false) },
		{ "ADVCHARA_CUTIN0003", new SsAnimDictInfo("SsAnimations/ADVCHARA_CUTIN0003_ssa", "", false) },
		{ "CONNECTING", new SsAnimDictInfo("SsAnimations/CONNECTING_ssa", "", true) },
		{ "EFFECT_BUTTON_SHINE", new SsAnimDictInfo("SsAnimations/EFFECT_BUTTON_SHINE_ssa", "", false) },
		{ "EFFECT_CAMPAIGN_APPEAL", new SsAnimDictInfo("SsAnimations/EFFECT_CAMPAIGN_APPEAL_ssa", "", false) },
		{ "EFFECT_CHARGE_TROPHY", new SsAnimDictInfo("SsAnimations/EFFECT_CHARGE_TROPHY_ssa", "", false) },
		{ "EFFECT_EVENT2_NOW", new SsAnimDictInfo("SsAnimations/EFFECT_EVENT2_NOW_ssa", "", false) },
		{ "EFFECT_EVENT_NOW", new SsAnimDictInfo("SsAnimations/EFFECT_EVENT_NOW_ssa", "", false) },
		{ "EFFECT_GEM_CP", new SsAnimDictInfo("SsAnimations/EFFECT_GEM_CP_ssa", "", false) },
		{ "EFFECT_MEDAL_CP", new SsAnimDictInfo("SsAnimations/EFFECT_MEDAL_CP_ssa", "", false) },
		{ "EFFECT_SHINE", new SsAnimDictInfo("SsAnimations/EFFECT_SHINE_ssa", "", false) },
		{ "EFFECT_SHINE_BIG_01", new SsAnimDictInfo("SsAnimations/EFFECT_SHINE_BIG_01_ssa", "", false) },
		{ "EFFECT_SHINE_ON_LABEL", new SsAnimDictInfo("SsAnimations/EFFECT_SHINE_ON_LABEL_ssa", "", false) },
		{ "EFFECT_SPECIAL_FIGURE", new SsAnimDictInfo("SsAnimations/EFFECT_SPECIAL_FIGURE_ssa", "", false) },
		{ "EFFECT_STAMP_COMP", new SsAnimDictInfo("SsAnimations/EFFECT_STAMP_COMP_ssa", "", false) },
		{ "EFFECT_STAMP_DAILY", new SsAnimDictInfo("SsAnimations/EFFECT_STAMP_DAILY_ssa", "", false) },
		{ "EFFECT_STARGET", new SsAnimDictInfo("SsAnimations/EFFECT_STARGET_ssa", "", false) },
		{ "EFFECT_TROPHY_GAUGE_LVUP", new SsAnimDictInfo("SsAnimations/EFFECT_TROPHY_GAUGE_LVUP_ssa", "", false) },
		{ "EFFECT_TROPHY_RIBBON", new SsAnimDictInfo("SsAnimations/EFFECT_TROPHY_RIBBON_ssa", "", false) },
		{ "GIMMICK_DIANA_BALLOON", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_BALLOON_ssa", "", false) },
		{ "GIMMICK_DIANA_GOAL", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_GOAL_ssa", "", false) },
		{ "GIMMICK_DIANA_GOAL_LOOP", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_GOAL_LOOP_ssa", "", false) },
		{ "GIMMICK_DIANA_HOUSE", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_HOUSE_ssa", "", false) },
		{ "GIMMICK_DIANA_IDLE", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_IDLE_ssa", "", false) },
		{ "GIMMICK_DIANA_JUMP", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_JUMP_ssa", "", false) },
		{ "GIMMICK_DIANA_STOP", new SsAnimDictInfo("SsAnimations/GIMMICK_DIANA_STOP_ssa", "", false) },
		{ "GIMMICK_FAMILIAR_DEAD", new SsAnimDictInfo("SsAnimations/GIMMICK_FAMILIAR_DEAD_ssa", "", false) },
		{ "GIMMICK_FAMILIAR_HIT0", new SsAnimDictInfo("SsAnimations/GIMMICK_FAMILIAR_HIT0_ssa", "", false) },
		{ "GIMMICK_FAMILIAR_HIT1", new SsAnimDictInfo("SsAnimations/GIMMICK_FAMILIAR_HIT1_ssa", "", false) },
		{ "GIMMICK_FAMILIAR_IDLE0", new SsAnimDictInfo("SsAnimations/GIMMICK_FAMILIAR_IDLE0_ssa", "", false) },
		{ "GIMMICK_FAMILIAR_IDLE1", new SsAnimDictInfo("SsAnimations/GIMMICK_FAMILIAR_IDLE1_ssa", "", false) },
		{ "GIMMICK_FAMILIAR_SMOKE", new SsAnimDictInfo("SsAnimations/GIMMICK_FAMILIAR_SMOKE_ssa", "", false) },
		{ "LEVELUP_ANIM", new SsAnimDictInfo("SsAnimations/LEVELUP_ANIM_ssa", "", false) },
		{ "LOADING", new SsAnimDictInfo("SsAnimations/LOADING_ssa", "", true) },
		{ "MAP_END", new SsAnimDictInfo("SsAnimations/MAP_END_ssa", "", false) },
		{ "MAP_EV1_STAGEBUTTON", new SsAnimDictInfo("SsAnimations/MAP_EV1_STAGEBUTTON_ssa", "", false) },
		{ "MAP_EV1_STAGEBUTTON_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_STAGEBUTTON_LOCK_ssa", "", false) },
		{ "MAP_EV1_STAGEBUTTON_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_STAGEBUTTON_UNLOCK_ssa", "", false) },
		{ "MAP_EV1_STAGEBUTTON_CLEAR", new SsAnimDictInfo("SsAnimations/MAP_EV1_STAGEBUTTON_CLEAR_ssa", "", false) },
		{ "MAP_EV1_STAGEBUTTON_NOOPEN", new SsAnimDictInfo("SsAnimations/MAP_EV1_STAGEBUTTON_NOOPEN_ssa", "", false) },
		{ "MAP_EV1_STAGEBUTTON_CURRENT", new SsAnimDictInfo("SsAnimations/MAP_EV1_STAGEBUTTON_CURRENT_ssa", "", false) },
		{ "MAP_EV1_LINE_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_LINE_LOCK_ssa", "", false) },
		{ "MAP_EV1_LINE_LOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV1_LINE_LOCK_IDLE_ssa", "", false) },
		{ "MAP_EV1_LINE_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_LINE_UNLOCK_ssa", "", false) },
		{ "MAP_EV1_LINE_UNLOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV1_LINE_UNLOCK_IDLE_ssa", "", false) },
		{ "MAP_EV1_LINE_NOOPEN", new SsAnimDictInfo("SsAnimations/MAP_EV1_LINE_NOOPEN_ssa", "", false) },
		{ "MAP_EV1_ROADBLOCK2_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_ROADBLOCK2_LOCK_ssa", "", false) },
		{ "MAP_EV1_ROADBLOCK2_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_ROADBLOCK2_UNLOCK_ssa", "", false) },
		{ "MAP_EV1_SIGN_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_SIGN_LOCK_ssa", "", false) },
		{ "MAP_EV1_SIGN_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_SIGN_UNLOCK_ssa", "", false) },
		{ "MAP_EV1_SIGN_UNLOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV1_SIGN_UNLOCK_IDLE_ssa", "", false) },
		{ "MAP_EV2_STAGEBUTTON", new SsAnimDictInfo("SsAnimations/MAP_EV2_STAGEBUTTON_ssa", "", false) },
		{ "MAP_EV2_STAGEBUTTON_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_STAGEBUTTON_LOCK_ssa", "", false) },
		{ "MAP_EV2_STAGEBUTTON_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_STAGEBUTTON_UNLOCK_ssa", "", false) },
		{ "MAP_EV2_STAGEBUTTON_CLEAR", new SsAnimDictInfo("SsAnimations/MAP_EV2_STAGEBUTTON_CLEAR_ssa", "", false) },
		{ "MAP_EV2_STAGEBUTTON_NOOPEN", new SsAnimDictInfo("SsAnimations/MAP_EV2_STAGEBUTTON_NOOPEN_ssa", "", false) },
		{ "MAP_EV2_STAGEBUTTON_CURRENT", new SsAnimDictInfo("SsAnimations/MAP_EV2_STAGEBUTTON_CURRENT_ssa", "", false) },
		{ "MAP_EV2_LINE_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_LINE_LOCK_ssa", "", false) },
		{ "MAP_EV2_LINE_LOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV2_LINE_LOCK_IDLE_ssa", "", false) },
		{ "MAP_EV2_LINE_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_LINE_UNLOCK_ssa", "", false) },
		{ "MAP_EV2_LINE_UNLOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV2_LINE_UNLOCK_IDLE_ssa", "", false) },
		{ "MAP_EV2_LINE_NOOPEN", new SsAnimDictInfo("SsAnimations/MAP_EV2_LINE_NOOPEN_ssa", "", false) },
		{ "MAP_EV2_ROADBLOCK2_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_ROADBLOCK2_LOCK_ssa", "", false) },
		{ "MAP_EV2_ROADBLOCK2_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_ROADBLOCK2_UNLOCK_ssa", "", false) },
		{ "MAP_EV2_SIGN_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_SIGN_LOCK_ssa", "", false) },
		{ "MAP_EV2_SIGN_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_SIGN_UNLOCK_ssa", "", false) },
		{ "MAP_EV2_SIGN_UNLOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV2_SIGN_UNLOCK_IDLE_ssa", "", false) },
		{ "MAP_EV3_STAGEBUTTON", new SsAnimDictInfo("SsAnimations/MAP_EV3_STAGEBUTTON_ssa", "", false) },
		{ "MAP_EV3_STAGEBUTTON_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_STAGEBUTTON_LOCK_ssa", "", false) },
		{ "MAP_EV3_STAGEBUTTON_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_STAGEBUTTON_UNLOCK_ssa", "", false) },
		{ "MAP_EV3_STAGEBUTTON_CLEAR", new SsAnimDictInfo("SsAnimations/MAP_EV3_STAGEBUTTON_CLEAR_ssa", "", false) },
		{ "MAP_EV3_STAGEBUTTON_NOOPEN", new SsAnimDictInfo("SsAnimations/MAP_EV3_STAGEBUTTON_NOOPEN_ssa", "", false) },
		{ "MAP_EV3_STAGEBUTTON_CURRENT", new SsAnimDictInfo("SsAnimations/MAP_EV3_STAGEBUTTON_CURRENT_ssa", "", false) },
		{ "MAP_EV3_LINE_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_LINE_LOCK_ssa", "", false) },
		{ "MAP_EV3_LINE_LOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV3_LINE_LOCK_IDLE_ssa", "", false) },
		{ "MAP_EV3_LINE_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_LINE_UNLOCK_ssa", "", false) },
		{ "MAP_EV3_LINE_UNLOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV3_LINE_UNLOCK_IDLE_ssa", "", false) },
		{ "MAP_EV3_LINE_NOOPEN", new SsAnimDictInfo("SsAnimations/MAP_EV3_LINE_NOOPEN_ssa", "", false) },
		{ "MAP_EV3_ROADBLOCK2_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_ROADBLOCK2_LOCK_ssa", "", false) },
		{ "MAP_EV3_ROADBLOCK2_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_ROADBLOCK2_UNLOCK_ssa", "", false) },
		{ "MAP_EV3_SIGN_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_SIGN_LOCK_ssa", "", false) },
		{ "MAP_EV3_SIGN_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_SIGN_UNLOCK_ssa", "", false) },
		{ "MAP_EV3_SIGN_UNLOCK_IDLE", new SsAnimDictInfo("SsAnimations/MAP_EV3_SIGN_UNLOCK_IDLE_ssa", "", false) },
		{ "MAP_EV1_ACCESSORY_1", new SsAnimDictInfo("SsAnimations/MAP_EV1_ACCESSORY_1_ssa", "", false) },
		{ "MAP_EV1_ACCESSORY_1_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_ACCESSORY_1_LOCK_ssa", "", false) },
		{ "MAP_EV1_ACCESSORY_1_TAP", new SsAnimDictInfo("SsAnimations/MAP_EV1_ACCESSORY_1_TAP_ssa", "", false) },
		{ "MAP_EV1_ACCESSORY_1_TAPLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_ACCESSORY_1_TAPLOCK_ssa", "", false) },
		{ "MAP_EV1_ROADBLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_ROADBLOCK_ssa", "", false) },
		{ "MAP_EV1_ROADBLOCK_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV1_ROADBLOCK_UNLOCK_ssa", "", false) },
		{ "MAP_EV1_ROADBLOCK_UNLOCKED", new SsAnimDictInfo("SsAnimations/MAP_EV1_ROADBLOCK_UNLOCKED_ssa", "", false) },
		{ "MAP_EV2_ACCESSORY_1", new SsAnimDictInfo("SsAnimations/MAP_EV2_ACCESSORY_1_ssa", "", false) },
		{ "MAP_EV2_ACCESSORY_1_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_ACCESSORY_1_LOCK_ssa", "", false) },
		{ "MAP_EV2_ACCESSORY_1_TAP", new SsAnimDictInfo("SsAnimations/MAP_EV2_ACCESSORY_1_TAP_ssa", "", false) },
		{ "MAP_EV2_ACCESSORY_1_TAPLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_ACCESSORY_1_TAPLOCK_ssa", "", false) },
		{ "MAP_EV2_ROADBLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_ROADBLOCK_ssa", "", false) },
		{ "MAP_EV2_ROADBLOCK_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV2_ROADBLOCK_UNLOCK_ssa", "", false) },
		{ "MAP_EV2_ROADBLOCK_UNLOCKED", new SsAnimDictInfo("SsAnimations/MAP_EV2_ROADBLOCK_UNLOCKED_ssa", "", false) },
		{ "MAP_EV3_ACCESSORY_1", new SsAnimDictInfo("SsAnimations/MAP_EV3_ACCESSORY_1_ssa", "", false) },
		{ "MAP_EV3_ACCESSORY_1_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_ACCESSORY_1_LOCK_ssa", "", false) },
		{ "MAP_EV3_ACCESSORY_1_TAP", new SsAnimDictInfo("SsAnimations/MAP_EV3_ACCESSORY_1_TAP_ssa", "", false) },
		{ "MAP_EV3_ACCESSORY_1_TAPLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_ACCESSORY_1_TAPLOCK_ssa", "", false) },
		{ "MAP_EV3_ROADBLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_ROADBLOCK_ssa", "", false) },
		{ "MAP_EV3_ROADBLOCK_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV3_ROADBLOCK_UNLOCK_ssa", "", false) },
		{ "MAP_EV3_ROADBLOCK_UNLOCKED", new SsAnimDictInfo("SsAnimations/MAP_EV3_ROADBLOCK_UNLOCKED_ssa", "", false) },
		{ "MAP_PAGE_EV2_ANIMATION_0_1", new SsAnimDictInfo("SsAnimations/MAP_PAGE_EV2_ANIMATION_0_1_ssa", "", false) },
		{ "MAP_EV4_ACCESSORY_1", new SsAnimDictInfo("SsAnimations/MAP_EV4_ACCESSORY_1_ssa", "", false) },
		{ "MAP_EV4_ACCESSORY_1_LOCK", new SsAnimDictInfo("SsAnimations/MAP_EV4_ACCESSORY_1_LOCK_ssa", "", false) },
		{ "MAP_EV4_ACCESSORY_1_TAP", new SsAnimDictInfo("SsAnimations/MAP_EV4_ACCESSORY_1_TAP_ssa", "", false) },
		{ "MAP_EV4_ACCESSORY_1_TAPLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV4_ACCESSORY_1_TAPLOCK_ssa", "", false) },
		{ "MAP_EV4_LINE", new SsAnimDictInfo("SsAnimations/MAP_EV4_LINE_ssa", "", false) },
		{ "MAP_EV4_IN_LINE", new SsAnimDictInfo("SsAnimations/MAP_EV4_IN_LINE_ssa", "", false) },
		{ "MAP_EV4_IN_STAGEBUTTON", new SsAnimDictInfo("SsAnimations/MAP_EV4_IN_STAGEBUTTON_ssa", "", false) },
		{ "MAP_EV4_MASK_1", new SsAnimDictInfo("SsAnimations/MAP_EV4_MASK_1_ssa", "", false) },
		{ "MAP_EV4_ROADBLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV4_ROADBLOCK_ssa", "", false) },
		{ "MAP_EV4_ROADBLOCK_UNLOCK", new SsAnimDictInfo("SsAnimations/MAP_EV4_ROADBLOCK_UNLOCK_ssa", "", false) },
		{ "MAP_EV4_ROADBLOCK_UNLOCKED", new SsAnimDictInfo("SsAnimations/MAP_EV4_ROADBLOCK_UNLOCKED_ssa", "", false) },
		{ "MAP_EV4_STAGEBUTTON1", new SsAnimDictInfo("SsAnimations/MAP_EV4_STAGEBUTTON1_ssa", "", false) },
		{ "MAP_EV4_STAGEBUTTON2", new SsAnimDictInfo("SsAnimations/MAP_EV4_STAGEBUTTON2_ssa", "", false) },
		{ "MAP_HALO", new SsAnimDictInfo("SsAnimations/MAP_HALO_ssa", "", false) },
		{ "MAP_MOVE_EV4_1_bird", new SsAnimDictInfo("SsAnimations/MAP_MOVE_EV4_1_bird_ssa", "", false) },
		{ "MAP_KEY_HALO", new SsAnimDictInfo("SsAnimations/MAP_KEY_HALO_ssa", "", false) },
		{ "TEXT_ADVDUNGEONCLEAR", new SsAnimDictInfo("SsAnimations/TEXT_ADVDUNGEONCLEAR_ssa", "", false) },
	};

	//--------------------------------------------------------------
	// Live2D(model.jsonを含むバイナリ)
	//--------------------------------------------------------------
	public static Dictionary<string, Live2DAnimDictInfo> ResLive2DAnimationDict = new Dictionary<string, Live2DAnimDictInfo>()
	{
		{ "LUNA", new Live2DAnimDictInfo("Live2D/LUNA/model.json", "") },
		{ "ARTEMIS", new Live2DAnimDictInfo("Live2D/ARTEMIS/model.json", "") },
	};

	//--------------------------------------------------------------
	// サウンド
	//--------------------------------------------------------------
	public static Dictionary<string, SoundDictInfo> ResSoundDict = new Dictionary<string, SoundDictInfo>()
	{
		{ "BGM_GC_HOME", new SoundDictInfo("Sounds/BGM_GC_HOME", "", false) },
		{ "SE_ACCESSORY_UNLOCK", new SoundDictInfo("Sounds/SE_ACCESSORY_UNLOCK", "", false) },
		{ "SE_BINGO_BINGO_STAGE_EFFECT", new SoundDictInfo("Sounds/SE_BINGO_BINGO_STAGE_EFFECT", "", false) },
		{ "SE_BINGO_SWIPE", new SoundDictInfo("Sounds/SE_BINGO_SWIPE", "", false) },
		{ "SE_BOMB_BOMB", new SoundDictInfo("Sounds/SE_BOMB_BOMB", "", false) },
		{ "SE_CAMERA_SHUTTER", new SoundDictInfo("Sounds/SE_CAMERA_SHUTTER", "", false) },
		{ "SE_CLEAR_BONUS_JUMP", new SoundDictInfo("Sounds/SE_CLEAR_BONUS_JUMP", "", false) },
		{ "SE_DAILY_PRESS_STAMP", new SoundDictInfo("Sounds/SE_DAILY_PRESS_STAMP", "", false) },
		{ "SE_DAILY_TROPHY_MOVE", new SoundDictInfo("Sounds/SE_DAILY_TROPHY_MOVE", "", false) },
		{ "SE_DEMO_IMAGE01", new SoundDictInfo("Sounds/SE_DEMO_IMAGE01", "", false) },
		{ "SE_DIALOG_OPEN", new SoundDictInfo("Sounds/SE_DIALOG_OPEN", "", true) },
		{ "SE_DIALY_COMPLETE_STAMP", new SoundDictInfo("Sounds/SE_DIALY_COMPLETE_STAMP", "", false) },
		{ "SE_DIANA_GOAL", new SoundDictInfo("Sounds/SE_DIANA_GOAL", "", false) },
		{ "SE_DIANA_STOP", new SoundDictInfo("Sounds/SE_DIANA_STOP", "", false) },
		{ "SE_FAMILIAR_DAMAGE", new SoundDictInfo("Sounds/SE_FAMILIAR_DAMAGE", "", false) },
		{ "SE_FAMILIAR_DEAD", new SoundDictInfo("Sounds/SE_FAMILIAR_DEAD", "", false) },
		{ "SE_FAMILIAR_MOVE", new SoundDictInfo("Sounds/SE_FAMILIAR_MOVE", "", false) },
		{ "SE_GAUGE_MAX", new SoundDictInfo("Sounds/SE_GAUGE_MAX", "", false) },
		{ "SE_GC_CAPSULEOPEN_NORMAL", new SoundDictInfo("Sounds/SE_GC_CAPSULEOPEN_NORMAL", "", false) },
		{ "SE_GC_HEAL", new SoundDictInfo("Sounds/SE_GC_HEAL", "", false) },
		{ "SE_GOOD", new SoundDictInfo("Sounds/SE_GOOD", "", false) },
		{ "SE_INGREDIENT", new SoundDictInfo("Sounds/SE_INGREDIENT", "", false) },
		{ "SE_LABYRINTH_COURSE_CLEAR", new SoundDictInfo("Sounds/SE_LABYRINTH_COURSE_CLEAR", "", false) },
		{ "SE_LEVEL_UNLOCK", new SoundDictInfo("Sounds/SE_LEVEL_UNLOCK", "", false) },
		{ "SE_MAP_GET_RBKEY", new SoundDictInfo("Sounds/SE_MAP_GET_RBKEY", "", false) },
		{ "SE_MAP_OPEN_AREA", new SoundDictInfo("Sounds/SE_MAP_OPEN_AREA", "", false) },
		{ "SE_NEGATIVE", new SoundDictInfo("Sounds/SE_NEGATIVE", "", true) },
		{ "SE_OLD_EVENT_EXTENSION_01", new SoundDictInfo("Sounds/SE_OLD_EVENT_EXTENSION_01", "", false) },
		{ "SE_OPEN_ITEMBOX", new SoundDictInfo("Sounds/SE_OPEN_ITEMBOX", "", false) },
		{ "SE_ORB_BREAK", new SoundDictInfo("Sounds/SE_ORB_BREAK", "", false) },
		{ "SE_PARTNER_GET", new SoundDictInfo("Sounds/SE_PARTNER_GET", "", false) },
		{ "SE_POINTEV_ADD_0", new SoundDictInfo("Sounds/SE_POINTEV_ADD_0", "", false) },
		{ "SE_POSITIVE", new SoundDictInfo("Sounds/SE_POSITIVE", "", true) },
		{ "SE_PRESENTBOX", new SoundDictInfo("Sounds/SE_PRESENTBOX", "", false) },
		{ "SE_PUSH", new SoundDictInfo("Sounds/SE_PUSH", "", true) },
		{ "SE_RANKUP2", new SoundDictInfo("Sounds/SE_RANKUP2", "", false) },
		{ "SE_RECEIVE_GIFT", new SoundDictInfo("Sounds/SE_RECEIVE_GIFT", "", false) },
		{ "SE_RESULT_STAR_BRONZE", new SoundDictInfo("Sounds/SE_RESULT_STAR_BRONZE", "", false) },
		{ "SE_RESULT_STAR_GOLD", new SoundDictInfo("Sounds/SE_RESULT_STAR_GOLD", "", false) },
		{ "SE_RESULT_STAR_SILVER", new SoundDictInfo("Sounds/SE_RESULT_STAR_SILVER", "", false) },
		{ "SE_SKILL_START", new SoundDictInfo("Sounds/SE_SKILL_START", "", false) },
		{ "SE_SPDAILY_STAMP", new SoundDictInfo("Sounds/SE_SPDAILY_STAMP", "", false) },
		{ "SE_WAVE", new SoundDictInfo("Sounds/SE_WAVE", "", false) },
		{ "VOICE_003", new SoundDictInfo("Sounds/VOICE_003", "", false) },
		{ "VOICE_004", new SoundDictInfo("Sounds/VOICE_004", "", false) },
		{ "VOICE_005", new SoundDictInfo("Sounds/VOICE_005", "", false) },
		{ "VOICE_006", new SoundDictInfo("Sounds/VOICE_006", "", false) },
		{ "VOICE_007", new SoundDictInfo("Sounds/VOICE_007", "", false) },
		{ "VOICE_008", new SoundDictInfo("Sounds/VOICE_008", "", false) },
		{ "VOICE_009", new SoundDictInfo("Sounds/VOICE_009", "", false) },
		{ "VOICE_011", new SoundDictInfo("Sounds/VOICE_011", "", false) },
		{ "VOICE_024", new SoundDictInfo("Sounds/VOICE_024", "", false) },
		{ "VOICE_025", new SoundDictInfo("Sounds/VOICE_025", "", false) },
		{ "VOICE_026", new SoundDictInfo("Sounds/VOICE_026", "", false) },
		{ "VOICE_027", new SoundDictInfo("Sounds/VOICE_027", "", false) },
		{ "VOICE_029", new SoundDictInfo("Sounds/VOICE_029", "", false) },
	};

	//--------------------------------------------------------------
	// ScriptableObject
	//--------------------------------------------------------------
	public static Dictionary<string, ScriptableObjectDictInfo> ResScriptableObjectDict = new Dictionary<string, ScriptableObjectDictInfo>()
	{
		{ "SPECIAL_CHANCE", new ScriptableObjectDictInfo("ScriptableObjects/SPECIAL_CHANCE", "", false) },
	};
}

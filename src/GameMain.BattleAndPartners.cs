/*
 * Adds GameMain's battle and partner helpers: atlas managers for small and icon character images,
 * prefab loading, partner checks and achievements, and Live2D render creation.
 * GetOriginalPrefabGOs looks up a Resources path by the enum value. If nothing loads, it builds an
 * inactive object that carries only a Camera. Partner checks read mCompanionData and the player's
 * unlock and level state.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.BattleAndPartners.cs
	@brief	GameMain のバトル画面とパートナーの部分(Live2D の描く先、パートナーの取得・成長の記録)
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	// キャラクターの小さい絵・アイコンのアトラス(AtlasIdx ごと)
	public AdvCharaAtlasManager AtlasManager_CharaMini = new AdvCharaAtlasManager("ADVCHARA_MINI{0:D4}");
	public AdvCharaAtlasManager AtlasManager_CharaIcon = new AdvCharaAtlasManager("ADVCHARA_ICON{0:D4}");
	// デバッグ: アイコンにキャラクターの番号を出す
	public static bool DEBUG_SHOW_FIGURE_ID = false;

	private const string ACHIEVEMENT_PARTNER_UNLOCK = "PARTNER_UNLOCK";
	private const string ACHIEVEMENT_PARTNER_LVLMAX = "PARTNER_LVLMAX";
	// Res.PREFAB ごとのプレハブ(Resources の下)
	private static readonly string[] PREFAB_PATH = new string[]
	{
		"Prefabs/DemoCamera",
	};

	/**	親を付けずにパーティクルを作る(呼ぶ側が置く)	*/
	public static GameObject GetParticle(string a_path)
	{
		return GetParticle(a_path, null);
	}

	/**	元のプレハブ(複製して使う)。無ければカメラだけの仮のもの	*/
	public static GameObject GetOriginalPrefabGOs(Res.PREFAB a_prefab)
	{
		// The enum's int value indexes PREFAB_PATH, so a value past the array's end throws.
		GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH[(int)a_prefab]);
		if (prefab == null)
		{
			// The created object is inactive, so it does nothing until a caller copies it and
			// activates the copy.
			prefab = new GameObject(a_prefab.ToString());
			prefab.AddComponent<Camera>();
			prefab.SetActive(false);
		}
		else if (prefab.GetComponent<Camera>() == null)
		{
			// 置き換えの空のプレハブにもカメラを持たせる
			prefab.AddComponent<Camera>();
		}
		return prefab;
	}

	/**	BGM の音量(0〜1)。エンジンの代わりに音の出力がないので、何もしない	*/
	public void SetMusicVolume(float a_volume, int a_channel)
	{
	}

	/**	パートナー a_index の元のパートナー(同じキャラクターの元の姿)を持っているか	*/
	public bool HaveBaseCompanion(int a_index)
	{
		// An index outside mCompanionData gives false instead of throwing.
		if (a_index < 0 || a_index >= mCompanionData.Count)
		{
			return false;
		}
		int baseIndex = mCompanionData[a_index].baseIndex;
		// A negative base index, or a partner that is its own base, counts as having no base.
		return baseIndex >= 0 && baseIndex != a_index && mPlayer.IsCompanionUnlock(baseIndex);
	}

	// 実績: パートナーを手に入れた
	public void AchievementPartnerUnlock()
	{
		SocialManager.Instance[SNS.GooglePlayGameServices].UnlockAchievement(ACHIEVEMENT_PARTNER_UNLOCK, null, null);
	}

	// 実績: パートナーを最大レベルまで育てた(持っているパートナーのどれかが最大レベルなら)
	public void AchievementPartnerLvlMax()
	{
		for (int i = 0; i < mCompanionData.Count; i++)
		{
			if (mPlayer.GetCompanionLevel(i) >= mCompanionData[i].maxLevel)
			{
				// Unlocks once for the first partner at or above its maxLevel, then returns
				// without checking the rest.
				SocialManager.Instance[SNS.GooglePlayGameServices].UnlockAchievement(ACHIEVEMENT_PARTNER_LVLMAX, null, null);
				return;
			}
		}
	}

	/**	Live2D を描く先を作る(画面の階層の外に置く。使う側が壊す)	*/
	public Live2DRender CreateLive2DRender(int a_width, int a_height)
	{
		Live2DRender render = Util.CreateGameObject("Live2DRender", gameObject).AddComponent<Live2DRender>();
		// Init gets the requested size right after the component is added.
		render.Init(a_width, a_height);
		return render;
	}
}

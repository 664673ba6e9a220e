/*
 * Holds the pieces of one map page module as child GameObjects and tracks each kind in its own
 * list: accessories, entities, roadblocks, signs, masks, environment emitters, movable objects and
 * stray-user icons. Callers first give it its state, page and page data with SetGameState. They
 * then call Init to store the series, index, scale, push callbacks and availability. The Active
 * coroutine builds the pieces, though the base version builds none, and Deactive destroys them all
 * and hides the page object. The Create methods make single pieces and wire their callbacks, and
 * the Get...AnimeKey methods build asset keys from Def.SeriesPrefix and a 1-based map number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMMapPart.cs
	@brief	マップ1枚分(モジュール)の部品。背景・アクセサリ・ロードブロック・マスク等を置く
*/
//------------------------------------------------------------------------------
public class SMMapPart : MonoBehaviour
{
	//------------------------------------------------------------------------------
	/**
		@brief	環境エフェクト(パーティクル)の置き場所1つ
	*/
	//------------------------------------------------------------------------------
	public class EnvParticle
	{
		/// <summary>
		/// The child object that sets the effect's position and scale. AnimeKey names what plays
		/// there. Deactive destroys this object and drops the entry.
		/// </summary>
		public GameObject mGameObject;
		public string AnimeKey;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	移動オブジェクトの出現場所1つ
	*/
	//------------------------------------------------------------------------------
	public class MovableObjectSpawn
	{
		/// <summary>
		/// Plain data with no GameObject of its own, so Deactive only clears these entries.
		/// </summary>
		public string AnimeKey;
		public JALTAROImage Atlas;
		public Vector3 Position;
		/// <summary>
		/// Copied from the a_angle argument of CreateMovableObjectSpawn.
		/// </summary>
		public float AngleRange;
	}

	/// <summary>
	/// Filled in Awake from GameMain.Instance, so it is not set before Awake has run.
	/// </summary>
	protected GameMain mGame;
	public GameStateSMMapBase mGameState;
	protected SMMapPage mMapPage;
	protected SMMapPageData mSMMapPageData;

	protected Def.SERIES mSeries;
	protected int mMapIndex;
	protected Vector3 mMapScale = Vector3.one;
	protected SMMapBG mBGImage;
	protected bool mIsAvailable;
	protected OneShotAnime mMapEndAnime;

	/// <summary>
	/// Stored by Init and handed to created pieces. CreateRoadBlock passes the roadblock callback
	/// and MakeStrayUser passes the SNS callback to each icon.
	/// </summary>
	protected MapAccessory.OnPushed mMapAccessoryCallback;
	protected MapRoadBlock.OnPushed mMapRoadBlockCallback;
	protected MapSNSIcon.OnPushed mMapStrayUserCallback;
	protected ChangeMapButton.OnPushed mMapChangeCallback;

	/// <summary>
	/// Deactive destroys the GameObjects of every listed component and then empties each list.
	/// </summary>
	protected List<MapAccessory> mMapAccessoryList = new List<MapAccessory>();
	protected List<MapEntity> mMapEntityList = new List<MapEntity>();
	protected List<MapRoadBlock> mMapRBList = new List<MapRoadBlock>();
	protected List<EventRoadBlock> mEventRBList = new List<EventRoadBlock>();
	protected List<EventSign> mMapSignList = new List<EventSign>();
	protected List<MapMask> mMapMaskList = new List<MapMask>();
	protected List<EnvParticle> mMapEmitterList = new List<EnvParticle>();
	protected List<MovableObjectSpawn> mMovableObjectSpawnList = new List<MovableObjectSpawn>();
	protected List<MapMovableObject> mMapMovableObjectList = new List<MapMovableObject>();
	protected List<MapSNSIcon> mMapStrayUserList = new List<MapSNSIcon>();
	/// <summary>
	/// Source entries for MakeStrayUser, which makes one icon for each entry.
	/// </summary>
	protected List<SsMapEntity> mStrayUserEntityList = new List<SsMapEntity>();
	protected float mMovableObjectSpawnTime = 0.0f;

	/// <summary>Active の読み込み中は true</summary>
	public bool IsActiveLoading { get; protected set; }
	/**	Active で部品を作っている間は true	*/
	public bool IsActivating
	{
		// Mirrors IsActiveLoading. The base Active sets it to false at once.
		get { return IsActiveLoading; }
	}

	protected virtual void Awake()
	{
		mGame = GameMain.Instance;
	}

	/// <summary>
	/// 状態・ページ・ページデータを設定する。Init より前に呼ぶ
	/// </summary>
	public void SetGameState(GameStateSMMapBase a_gameState, SMMapPage a_page, SMMapPageData a_data)
	{
		// Must run before Init and Active so that derived pieces can reach the state, page and
		// page data.
		mGameState = a_gameState;
		mMapPage = a_page;
		mSMMapPageData = a_data;
	}

	/// <summary>
	/// Only stores values. Nothing is created until Active runs.
	/// </summary>
	public virtual void Init(Def.SERIES a_series, int a_index, Vector3 a_mapScale,
		MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadblockCB, MapSNSIcon.OnPushed a_snsCB,
		ChangeMapButton.OnPushed a_mapChangeCB, bool a_isAvailable, bool useBg = true)
	{
		mSeries = a_series;
		mMapIndex = a_index;
		mMapScale = a_mapScale;
		mMapAccessoryCallback = a_accessoryCB;
		mMapRoadBlockCallback = a_roadblockCB;
		mMapStrayUserCallback = a_snsCB;
		mMapChangeCallback = a_mapChangeCB;
		mIsAvailable = a_isAvailable;
	}

	// マップ切り替えボタンの無いマップの初期化(背景あり)
	public void Init(Def.SERIES a_series, int a_index, Vector3 a_mapScale,
		MapAccessory.OnPushed a_accessoryCB, MapRoadBlock.OnPushed a_roadblockCB, MapSNSIcon.OnPushed a_snsCB, bool a_isAvailable)
	{
		// Passes a null map-change callback and useBg true to the full Init.
		Init(a_series, a_index, a_mapScale, a_accessoryCB, a_roadblockCB, a_snsCB, null, a_isAvailable, true);
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// マップの部品を作る(コルーチン)。基底では何も置かない
	/// </summary>
	public virtual IEnumerator Active(SMMapSsData a_mapSsData, int a_mapIndex, bool a_inPlayer)
	{
		// The base version finishes without waiting a frame, leaving the loading flag false.
		IsActiveLoading = false;
		yield break;
	}

	/// <summary>
	/// 作った部品を全て破棄する
	/// </summary>
	public virtual void Deactive()
	{
		// Destroys the tracked pieces first. Next it handles emitters and spawn data, then the
		// background, and finally it hides the page object itself.
		DestroyAll(mMapAccessoryList);
		DestroyAll(mMapEntityList);
		DestroyAll(mMapRBList);
		DestroyAll(mEventRBList);
		DestroyAll(mMapSignList);
		DestroyAll(mMapMovableObjectList);
		DestroyAll(mMapStrayUserList);
		for (int i = 0; i < mMapEmitterList.Count; i++)
		{
			// EnvParticle is not a Component, so DestroyAll cannot take it, and its GameObject is
			// destroyed directly.
			GameMain.SafeDestroy(mMapEmitterList[i].mGameObject);
		}
		mMapEmitterList.Clear();
		// Spawn entries own no GameObject, so clearing the list is enough.
		mMovableObjectSpawnList.Clear();
		if (mBGImage != null)
		{
			mBGImage.Deactive();
		}
		// The page object is hidden rather than destroyed, so the values stored by Init stay for a
		// later Active.
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Skips null entries, such as components Unity has already destroyed, which compare equal to
	/// null. It then clears the list so no stale references stay behind.
	/// </summary>
	protected static void DestroyAll<T>(List<T> a_list) where T : Component
	{
		for (int i = 0; i < a_list.Count; i++)
		{
			if (a_list[i] != null)
			{
				GameMain.SafeDestroy(a_list[i].gameObject);
			}
		}
		a_list.Clear();
	}

	public virtual MapRoadBlock CreateRoadBlock(int counter, string animeName, SMRoadBlockSetting a_data,
		JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isUnlocked, float a_angle)
	{
		// The counter both names the child object (for example "RB3") and is passed to Init.
		MapRoadBlock roadBlock = Util.CreateGameObject("RB" + counter, gameObject).AddComponent<MapRoadBlock>();
		// Only pos.x and pos.y are passed. animeName is passed twice.
		roadBlock.Init(counter, animeName, a_data, atlas, pos.x, pos.y, scale, a_isUnlocked, a_angle, animeName);
		roadBlock.SetPushedCallback(mMapRoadBlockCallback);
		return roadBlock;
	}

	/// <summary>
	/// ロードブロックの解除アニメを再生する。見つからなければ false
	/// </summary>
	public virtual bool UnlockRoadBlock(int a_roadStage)
	{
		// The base page has no roadblocks, so it always reports that none was found.
		return false;
	}

	/// <summary>
	/// 新しいエリアを開く演出
	/// </summary>
	public virtual void OpenNewArea()
	{
		// In the base version, opening an area only removes the map-end display.
		OpenNewAreaHide();
	}

	/// <summary>
	/// 新しいエリアを開く準備(マップ終端の表示を消す)
	/// </summary>
	public virtual void OpenNewAreaHide()
	{
		// The page becomes available first. Nulling mMapEndAnime makes a second call remove
		// nothing more.
		mIsAvailable = true;
		if (mMapEndAnime != null)
		{
			GameMain.SafeDestroy(mMapEndAnime.gameObject);
			mMapEndAnime = null;
		}
	}

	/// <summary>
	/// 紹介するロードブロックを返す(無ければ null)
	/// </summary>
	public virtual GameObject IntroRoadblock()
	{
		return null;
	}

	public virtual string GetMapImageKey()
	{
		// mSeries must be a valid index or key for Def.SeriesPrefix.
		return "MAP_" + Def.SeriesPrefix[mSeries];
	}

	public virtual string GetMapAccessoryAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		// a_mapIndex is 0-based and the key is 1-based, so index 0 gives "..._ACCESSORY_1".
		return string.Format("MAP_{0}_ACCESSORY_{1}", Def.SeriesPrefix[a_series], a_mapIndex + 1);
	}

	public virtual string GetButtonAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		// Ignores a_mapIndex, so every map of a series shares one button key. The line key works
		// the same way.
		return string.Format("MAP_{0}_STAGEBUTTON", Def.SeriesPrefix[a_series]);
	}

	public virtual string GetLineAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		return string.Format("MAP_{0}_LINE", Def.SeriesPrefix[a_series]);
	}

	public virtual string GetSignAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		return string.Format("MAP_{0}_SIGN_{1}", Def.SeriesPrefix[a_series], a_mapIndex + 1);
	}

	public virtual string GetMaskAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		return string.Format("MAP_{0}_MASK_{1}", Def.SeriesPrefix[a_series], a_mapIndex + 1);
	}

	public virtual string GetMovableAnimeKey(Def.SERIES a_series, int a_mapIndex, string a_name)
	{
		// The format ends with an underscore before a_name is appended. For example, index 2 and
		// name "X" give "MAP_MOVE_{prefix}_3_X".
		return string.Format("MAP_MOVE_{0}_{1}_", Def.SeriesPrefix[a_series], a_mapIndex + 1) + a_name;
	}

	public virtual string GetEpisodeSilhouetteAnimeKey(Def.SERIES a_series, int a_mapIndex)
	{
		// One silhouette key per series, whatever the map index.
		return string.Format("SILHOUETTE_{0}", Def.SeriesPrefix[a_series]);
	}

	/// <summary>
	/// 環境エフェクトの置き場所を作る
	/// </summary>
	public EnvParticle CreateMapEmitter(int counter, string animeName, Vector3 pos, Vector3 scale, bool a_loop = true)
	{
		// The entry is returned but not added to mMapEmitterList here.
		EnvParticle particle = new EnvParticle();
		particle.AnimeKey = animeName;
		particle.mGameObject = Util.CreateGameObject("Emitter" + counter, gameObject);
		particle.mGameObject.transform.localPosition = pos;
		particle.mGameObject.transform.localScale = scale;
		return particle;
	}

	/// <summary>
	/// アニメだけのマップ物を作る
	/// </summary>
	public MapEntity CreateMapEntity(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale)
	{
		MapEntity entity = Util.CreateGameObject("Entity" + counter, gameObject).AddComponent<MapEntity>();
		entity.Init(counter, animeName, atlas, pos.x, pos.y, pos.z, scale);
		return entity;
	}

	/// <summary>
	/// エピソードのシルエットを作る(a_key はシルエットの名前)
	/// </summary>
	public MapEntity CreateEpisodeSilhouette(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale, string a_key)
	{
		// The child is named after a_key, and the counter only goes to Init.
		MapEntity entity = Util.CreateGameObject("Silhouette_" + a_key, gameObject).AddComponent<MapEntity>();
		entity.Init(counter, animeName, atlas, pos.x, pos.y, pos.z, scale);
		return entity;
	}

	/// <summary>
	/// マスクを作る
	/// </summary>
	public MapMask CreateMask(int counter, string animeName, JALTAROImage atlas, Vector3 pos, Vector3 scale, bool a_isLock)
	{
		MapMask mask = Util.CreateGameObject("Mask" + counter, gameObject).AddComponent<MapMask>();
		// The anime key comes from this part's own series and index, not from the arguments.
		mask.Init(counter, animeName, atlas, pos.x, pos.y, scale, mMapIndex, GetMaskAnimeKey(mSeries, mMapIndex), a_isLock);
		return mask;
	}

	/// <summary>
	/// 移動オブジェクトの出現場所を作る(a_angle は向きの幅)
	/// </summary>
	public MovableObjectSpawn CreateMovableObjectSpawn(int counter, string animeName, JALTAROImage atlas, Vector3 pos, float a_angle)
	{
		// Creates no GameObject. It only records where and how an object may spawn.
		MovableObjectSpawn spawn = new MovableObjectSpawn();
		spawn.AnimeKey = animeName;
		spawn.Atlas = atlas;
		spawn.Position = pos;
		spawn.AngleRange = a_angle;
		return spawn;
	}

	/// <summary>
	/// 移動オブジェクトが消えた時にリストから外す
	/// </summary>
	public void OnMovableObjectDisappearedCallback(MapMovableObject a_obj)
	{
		// Removes the object from the list before destroying it. If it was not in the list, Remove
		// returns false and the object is still destroyed.
		mMapMovableObjectList.Remove(a_obj);
		GameMain.SafeDestroy(a_obj.gameObject);
	}

	/// <summary>
	/// 迷子ユーザーのアイコンを置く。プレイヤーがこのページに居る時だけ置く
	/// </summary>
	public void MakeStrayUser(bool a_inPlayer)
	{
		// Icons are placed only when the player is on this page.
		if (!a_inPlayer || mStrayUserEntityList == null)
		{
			return;
		}
		for (int i = 0; i < mStrayUserEntityList.Count; i++)
		{
			SsMapEntity entity = mStrayUserEntityList[i];
			// Icons are named by MapOffsetCounter, so entries that share a counter give children
			// with the same name.
			MapSNSIcon icon = Util.CreateGameObject("StrayUser" + entity.MapOffsetCounter, gameObject).AddComponent<MapSNSIcon>();
			// No atlas is passed.
			icon.Init(entity.MapOffsetCounter, entity.AnimeKey, null, entity.Position.x, entity.Position.y, entity.Scale);
			icon.SetPushedCallback(mMapStrayUserCallback);
			// Tracked so that Deactive destroys it. Calling this twice without Deactive in between
			// makes a second set of icons.
			mMapStrayUserList.Add(icon);
		}
	}
}

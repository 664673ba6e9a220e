/*
 * The root singleton component. On Awake it finds the UI root, anchor and camera; each frame it
 * polls touch and back-key input and starts friend syncs after sign-in. It also loads the binary
 * tables, reads and writes the JSON and binary save files, and sends the server requests. Server
 * calls follow one pattern: a Network_* method clears its static CheckDone and Succeed flags,
 * NetworkRequest sends the request, and on success the reply's JSON is applied before the done
 * callback sets the result flags, CheckDone last. Table loaders clear their collection and read
 * rows through LoadAdvTable, and some need a set order, such as enemy anime before enemies.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.cs
	@brief	ゲームの根のコンポーネント。SingletonMonoBehaviour<GameMain>.Instance で取得する。
			シーンの UIRoot とその下の UIAnchor(ダイアログを置く所)を持ち、
			フレームごとの入力(戻るキー)、ダイアログとチュートリアルの管理、効果音を受け持つ。
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	//--- members ---

	// アセットバンドル(ダウンロード資源)を使うか。この版は本体の Resources から読む
	public static bool USE_RESOURCEDL = false;

	// 文字のフォント(Resources の下)
	public const string FONT_PATH = "Fonts/GameFont";
	/// <summary>
	/// Cached by LoadFont on first use. If the resource is missing it stays null, so each later
	/// call tries again.
	/// </summary>
	private static UIFont mFont;

	// メンテナンス情報の確認結果(Network_GetMaintenanceProfile が設定する)
	public static bool MaintenanceMode = false;
	public static bool mMaintenanceProfileCheckDone = false;
	public static bool mMaintenanceProfileSucceed = false;

	// 1フレームの時間を TARGET_FRAMERATE のフレーム数で表した倍率(60fps で 1)
	public static float frameDeltaMul
	{
		// Scales per-frame amounts to frame-rate-independent values. With a target of 60 and a
		// frame of 1/30 s, the result is 2.
		get { return Time.deltaTime * Def.TARGET_FRAMERATE; }
	}

	// 画面の根とダイアログを置く所
	public UIRoot mRoot;
	public UIAnchor mAnchor;

	public Player mPlayer;
	public DialogManager mDialogManager = new DialogManager();
	public TutorialManager mTutorialManager = new TutorialManager();
	// ダウンロード済み資源の管理
	public ResourceDownloadManager mDLManager = new ResourceDownloadManager();

	// このフレームで戻るキーが押されたか
	public bool mBackKeyTrg = false;

	// 画面(GameState)の切り替え。同じオブジェクトに付いている
	public GameStateManager mGameStateManager;

	//--------------------------------------------------------------
	// 処理
	//--------------------------------------------------------------
	protected override void Awake()
	{
		// Base Awake runs first. The lookups below only fill references left unset in the
		// inspector.
		base.Awake();
		if (mRoot == null)
		{
			// Searches the whole scene and takes whichever UIRoot Unity returns first.
			mRoot = (UIRoot)FindObjectOfType(typeof(UIRoot));
		}
		// The anchor and camera are looked for only under the root, so without a root both stay
		// null.
		if (mAnchor == null && mRoot != null)
		{
			mAnchor = mRoot.GetComponentInChildren<UIAnchor>();
		}
		if (mCamera == null && mRoot != null)
		{
			mCamera = mRoot.GetComponentInChildren<Camera>();
		}
		// May still be null if the component is added later. Start tries again.
		mGameStateManager = GetComponent<GameStateManager>();
		// Player and options start as fresh defaults. LoadPlayerData and LoadOptions replace them
		// once the save files are read.
		mPlayer = Player.CreateForNewPlayer();
		mOptions = Options.CreateForNewPlayer();
	}

	// GameStateManager があとから付いた時(Awake の後、最初のフレームの前)
	private void Start()
	{
		if (mGameStateManager == null)
		{
			mGameStateManager = GetComponent<GameStateManager>();
		}
	}

	private void Update()
	{
		// GetKeyDown is true only on the frame of the press, so this trigger is reset on the next
		// frame.
		mBackKeyTrg = Input.GetKeyDown(KeyCode.Escape);
		// 画面のタッチ(マウスの左ボタン)
		mTouchDownTrg = Input.GetMouseButtonDown(0);
		mTouchUpTrg = Input.GetMouseButtonUp(0);
		mTouchCnd = Input.GetMouseButton(0);
		mTouchPos = Input.mousePosition;
		// サインインの後、フレンドを同期する(取得から GET_FRIEND_FREQ 分たつか LastGetFriendTime を戻した時。試すのは 1 分に 1 回まで)
		if (IsLoaded && mUserAuthSucceed)
		{
			// Created once, in LITE mode, and reused for every later sync.
			if (mFriendManager == null)
			{
				mFriendManager = new GameFriendManager(this, GameFriendManager.MODE.LITE);
			}
			// A sync starts only when none is running, the one-minute gate has passed, and at
			// least GET_FRIEND_FREQ minutes have passed since the last fetch. With the last fetch
			// at 10:00 and the time now 11:05, 65 >= 60 starts one.
			if (mFriendManager.IsFinished() && Time.time >= mFriendSyncTime && DateTimeUtil.BetweenMinutes(mPlayer.Data.LastGetFriendTime, System.DateTime.Now) >= GET_FRIEND_FREQ)
			{
				// The gate is set before Start, so a sync that ends without updating
				// LastGetFriendTime cannot start again for 60 seconds.
				mFriendSyncTime = Time.time + 60f;
				mFriendManager.Start();
			}
			if (!mFriendManager.IsFinished())
			{
				// Moves the running sync one step per frame.
				mFriendManager.Update();
				// 終えて変わった(新しいフレンドの知らせ、フレンドの数)なら保存する
				if (mFriendManager.IsFinished() && mFriendManager.IsDataModified)
				{
					// Saves only on the frame the manager finishes and reports changed data.
					Save();
				}
			}
		}
	}

	//==============================================================
	// 起動(GameStateLogo)
	//==============================================================
	// デバッグの画面から始めるか(設定 GAME_DEBUG_STATE=1)
	public static bool USE_DEBUG_STATE = System.Environment.GetEnvironmentVariable("GAME_DEBUG_STATE") == "1";
	// 起動中に長押しでデバッグダイアログを開くか / デバッグ用のサーバー情報を読むか
	public static bool OPEN_DEBUGDIALOG_BOOT = false;
	public static bool DEBUG_DEBUGSERVERINFO = false;
	// 情報を読み直す間隔(秒)
	public static int GET_MAINTENANCE_INFO_FREQ = 3600;
	public static int GET_GAME_INFO_FREQ = 3600;
	public static int GET_SEGMENT_INFO_FREQ = 3600;

	// 起動の読み込みが終わったか / ロゴを出し終えたか / 読み込みの段階を進めずに待つか
	public static bool IsLoaded = false;
	public static bool IsLogoFinished = false;
	public static bool load_step_wait = false;

	// アプリの版(保存データに書く)
	public const int APP_VERSION = 1290;

	// 画面を映すカメラ
	public Camera mCamera;

	// タッチ: 押した時 / 離した時 / 押している間 / 位置
	public bool mTouchDownTrg = false;
	public bool mTouchUpTrg = false;
	public bool mTouchCnd = false;
	public Vector3 mTouchPos = Vector3.zero;

	public Options mOptions;
	public GameConcierge mConcierge = new GameConcierge();

	// イベント中か / 過去イベント中か / アドベンチャーのイベント中か(その番号)
	public bool mEventMode = false;
	public bool mOldEventMode = false;
	public bool mAdvEventMode = false;
	public int mAdvEventId = 0;

	// 通信エラーで続けてやり直した回数
	public int RetryCount = 0;

	// 通信エラーのダイアログを閉じた時: やり直す(閉じる前の状態番号) / あきらめる
	public delegate void OnConnectRetry(int a_state);
	public delegate void OnConnectAbandon();

	// メッシュに使うシェーダー
	public static Shader DefaultShader
	{
		get { return Shader.Find("Unlit/Transparent Colored"); }
	}

	// 起動時に読んだパーティクルの prefab と、作ったパーティクル
	private static System.Collections.Generic.Dictionary<string, GameObject> mParticlePrefabs = new System.Collections.Generic.Dictionary<string, GameObject>();
	private static System.Collections.Generic.List<GameObject> mParticles = new System.Collections.Generic.List<GameObject>();

	// マップとアドベンチャーのパズルの盤の表(SwitchTileData がどちらかを mTileData にする)
	private System.Collections.Generic.List<TileData> mMapTileData = new System.Collections.Generic.List<TileData>();
	private System.Collections.Generic.List<TileData> mAdvTileData = new System.Collections.Generic.List<TileData>();
	public bool mIsAdvTileData = false;

	// 読み込み中の表示
	private UISsSprite mLoadingAnime = null;

	// アプリを終える
	public static void ApplicationQuit()
	{
		Application.Quit();
	}

	public static void LoadParticlePrefab(string a_path)
	{
		GameObject prefab = Resources.Load<GameObject>(a_path);
		if (prefab != null)
		{
			// Cached under its path. A missing resource leaves any prefab already cached for that
			// path in place.
			mParticlePrefabs[a_path] = prefab;
		}
	}

	// 作ったパーティクルを消す(a_prefab なら読んだ prefab も捨てる)
	public static void ClearParticle(bool a_prefab)
	{
		foreach (GameObject go in mParticles)
		{
			// Each entry goes through the Object overload, so entries that were already destroyed
			// compare as null and are skipped.
			SafeDestroy(go);
		}
		// The tracking list is emptied whatever happened to each object. Prefabs are kept unless
		// a_prefab is set.
		mParticles.Clear();
		if (a_prefab)
		{
			mParticlePrefabs.Clear();
		}
	}

	// パーティクルを作る(読んだ prefab が無ければ空のパーティクル)。a_parent が null なら親なし
	public static GameObject GetParticle(string a_path, GameObject a_parent)
	{
		GameObject prefab;
		GameObject go;
		// A path with no cached prefab gives an empty object named after the path.
		if (mParticlePrefabs.TryGetValue(a_path, out prefab))
		{
			go = (GameObject)Object.Instantiate(prefab);
		}
		else
		{
			go = new GameObject(a_path);
		}
		// Makes sure the returned object always has a ParticleSystem, including the empty fallback
		// and prefabs without one.
		if (go.GetComponent<ParticleSystem>() == null)
		{
			go.AddComponent<ParticleSystem>();
		}
		if (a_parent != null)
		{
			// Setting transform.parent keeps the object's world position.
			go.transform.parent = a_parent.transform;
		}
		// Tracked so ClearParticle can destroy every object made here.
		mParticles.Add(go);
		return go;
	}

	// 遊んでいるステージ
	public ISMStageData mCurrentStage;
	// デイリーチャレンジのパズル中か、選んだデイリーチャレンジのステージ番号
	public bool IsDailyChallengePuzzle { get; set; }
	public int SelectedDailyChallengeStageNo { get; set; }
	// イベントの名前(イベントのステージの題に付ける)
	public string mEventName = string.Empty;
	// デバッグ: デイリーチャレンジの元のステージを出す、結果の後に同じステージを続けて遊ぶ
	public bool mDebugDailyChallengeVisibleBaseStage = false;
	public bool mDebugRepeatPlayMode = false;
	// ブースター、タイル、パートナーの表(添字は BOOSTER_KIND, TILE_KIND, パートナー番号)
	public System.Collections.Generic.List<BoosterData> mBoosterData = new System.Collections.Generic.List<BoosterData>();
	public System.Collections.Generic.List<TileData> mTileData = new System.Collections.Generic.List<TileData>();
	public System.Collections.Generic.List<CompanionData> mCompanionData = new System.Collections.Generic.List<CompanionData>();
	// トロフィーで交換できる品、持っているアクセサリの代わりの報酬の表
	public System.Collections.Generic.List<TrophyItemData> mTrophyItemData = new System.Collections.Generic.List<TrophyItemData>();
	public System.Collections.Generic.List<SMAlternateRewardData> mAlternateRewardData = new System.Collections.Generic.List<SMAlternateRewardData>();
	// 選んでいるパートナー
	public int mCompanionIndex = 0;
	// イベントの終わりの時刻(イベント番号 → 時刻)
	public System.Collections.Generic.Dictionary<int, System.DateTime> mSeasonEventEndTime = new System.Collections.Generic.Dictionary<int, System.DateTime>();
	// 友達の助けとデイリーイベントのボーナスの終わりの時刻(無ければ MinValue)
	public System.DateTime mFriendHelpEndTime = System.DateTime.MinValue;
	public System.DateTime mDailyEventEndTime = System.DateTime.MinValue;

	// 期間限定イベントが終わっているか(終わりの時刻が分からなければ終わっていない)
	public bool IsSeasonEventExpired(int a_eventID)
	{
		System.DateTime end;
		// An unknown event ID has no end time and so never counts as expired. At the exact end
		// time it does count.
		return mSeasonEventEndTime.TryGetValue(a_eventID, out end) && DateTimeUtil.Now() >= end;
	}

	// ハート無制限の残り秒数(使っていなければ 0)
	public long GetMugenHeartEndSec()
	{
		// A set duration of zero or less means unlimited hearts are not in use.
		if (mPlayer.Data.mUseMugenHeartSetTime <= 0)
		{
			return 0;
		}
		// Remaining = set seconds minus seconds since start. With 3600 set and 1000 gone, it is
		// 2600. Past the end it is clamped to 0.
		long remain = mPlayer.Data.mUseMugenHeartSetTime - (long)(DateTimeUtil.Now() - mPlayer.Data.MugenHeartStartTime).TotalSeconds;
		return remain > 0 ? remain : 0;
	}

	// 友達の助けのボーナスの残り秒数(無ければ -1)
	public int GetRemainFriendHelpTime()
	{
		return RemainSec(mFriendHelpEndTime);
	}

	// デイリーイベントのボーナスの残り秒数(無ければ -1)
	public int GetRemainDailyEventTime()
	{
		return RemainSec(mDailyEventEndTime);
	}

	private static int RemainSec(System.DateTime a_end)
	{
		// DateTime.MinValue marks "no bonus" and gives -1.
		if (a_end == System.DateTime.MinValue)
		{
			return -1;
		}
		double sec = (a_end - DateTimeUtil.Now()).TotalSeconds;
		// The cast cuts off fractions, so 12.9 s gives 12. Zero or less gives -1, so a bonus that
		// has just ended reads as absent.
		return sec > 0 ? (int)sec : -1;
	}

	// 読み込み中の表示を出す / 消す
	public void StartLoading()
	{
		// Does nothing if the indicator is already showing, so repeated calls do not stack, or if
		// there is no anchor to attach to.
		if (mLoadingAnime != null || mAnchor == null)
		{
			return;
		}
		// Placed under the dialog anchor and cleared again by FinishLoading.
		mLoadingAnime = Util.CreateGameObject("Loading", mAnchor.gameObject).AddComponent<UISsSprite>();
		mLoadingAnime.Animation = ResourceManager.LoadSsAnimation("LOADING").SsAnime;
		mLoadingAnime.depth = 104;
		mLoadingAnime.PlayCount = 0;
		mLoadingAnime.Play();
	}

	public void FinishLoading()
	{
		if (mLoadingAnime != null)
		{
			// Destroys the whole object made by StartLoading and clears the field, so the next
			// StartLoading can make a new one.
			Destroy(mLoadingAnime.gameObject);
			mLoadingAnime = null;
		}
	}

	//--------------------------------------------------------------
	// 通信エラーとメンテナンスのダイアログ(UI のアンカーの下に出す)
	//--------------------------------------------------------------
	// 閉じたら RETRY で a_retry(a_state)、あきらめたら a_abandon を呼ぶ
	public DialogBase CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE a_style, int a_state, OnConnectRetry a_retry, OnConnectAbandon a_abandon = null)
	{
		return CreateConnectErrorMaintenaceDialog(a_style, delegate(ConnectCommonErrorDialog.SELECT_ITEM a_item, int a_closedState)
		{
			// With no abandon handler, every close counts as a retry, whichever button was chosen.
			if (a_item == ConnectCommonErrorDialog.SELECT_ITEM.RETRY || a_abandon == null)
			{
				// Counts retries in a row. Abandoning resets the count to 0.
				RetryCount++;
				if (a_retry != null)
				{
					a_retry(a_closedState);
				}
			}
			else
			{
				RetryCount = 0;
				a_abandon();
			}
		}, a_state);
	}

	public DialogBase CreateConnectErrorMaintenaceDialog(ConnectCommonErrorDialog.STYLE a_style, ConnectCommonErrorDialog.OnDialogClosed a_callback, int a_state)
	{
		// Needs mAnchor to be set, since the dialog is created under it.
		ConnectCommonErrorDialog dialog = Util.CreateGameObject("ConnectErrorDialog", mAnchor.gameObject).AddComponent<ConnectCommonErrorDialog>();
		// Title and message go in as empty strings.
		dialog.Init(string.Empty, string.Empty, a_style, a_state);
		dialog.SetClosedCallback(a_callback);
		return dialog;
	}

	public DialogBase CreateMaintenanceDialog(ConnectCommonErrorDialog.STYLE a_style, ConnectCommonErrorDialog.OnDialogClosed a_callback)
	{
		// Maintenance dialogs pass state 0.
		return CreateConnectErrorMaintenaceDialog(a_style, a_callback, 0);
	}

	//--------------------------------------------------------------
	// 設定と表の読み込み
	//--------------------------------------------------------------
	// 表の行を順に読んで a_list を作り直す(a_deserialize が1行を読む)
	private static void LoadTableList<T>(string a_path, System.Collections.Generic.List<T> a_list, System.Action<T, JALTAROBinaryReader> a_deserialize) where T : new()
	{
		// Clears and refills the same list object, so anything holding the list sees the new rows.
		// If a read throws, the list stays partly filled.
		a_list.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				T data = new T();
				a_deserialize(data, stream);
				a_list.Add(data);
			});
	}

	public void LoadBoosterData(string a_path)
	{
		LoadTableList(a_path, mBoosterData, (BoosterData data, JALTAROBinaryReader stream) => data.deserialize(stream));
	}

	public void LoadCompanionData(string a_path)
	{
		LoadTableList(a_path, mCompanionData, (CompanionData data, JALTAROBinaryReader stream) => data.deserialize(stream));
	}

	public void LoadTrophyExchangeData(string a_path)
	{
		LoadTableList(a_path, mTrophyItemData, (TrophyItemData data, JALTAROBinaryReader stream) => data.deserialize(stream));
	}

	public void LoadSpecialDailyData(string a_path)
	{
		LoadTableList(a_path, mSpecialDailyEventData, (SpecialDailyEventData data, JALTAROBinaryReader stream) => data.deserialize(stream));
	}

	public void LoadAlternateRewardData(string a_path)
	{
		LoadTableList(a_path, mAlternateRewardData, (SMAlternateRewardData data, JALTAROBinaryReader stream) => data.Deserialize(stream));
	}

	public void LoadShopData(string a_path)
	{
		// Keyed by item Index, so a duplicate index keeps the last row read.
		mShopItemData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				ShopItemData data = new ShopItemData();
				data.deserialize(stream);
				mShopItemData[data.Index] = data;
			});
	}

	// 期間限定イベントの終わりの時刻の表(行は イベント番号 int, 終わりの時刻 long の UNIX 秒)
	public void LoadEventData(string a_path)
	{
		mSeasonEventEndTime.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				int eventID = stream.ReadInt();
				// Each row is an int event ID and then a long UNIX time, turned into local time. A
				// duplicate ID keeps the last row.
				mSeasonEventEndTime[eventID] = DateTimeUtil.UnixTimeStampToDateTime(stream.ReadLong(), true);
			});
	}

	public void LoadTileData(string a_path)
	{
		// Fills the map board list only. mTileData points to it only after SwitchTileData(false).
		LoadTableList(a_path, mMapTileData, (TileData data, JALTAROBinaryReader stream) => data.deserialize(stream));
	}

	public void LoadAdvTileData(string a_path)
	{
		// Fills the adventure board list, kept apart from the map list.
		LoadTableList(a_path, mAdvTileData, (TileData data, JALTAROBinaryReader stream) => data.deserialize(stream));
	}

	// パズルの盤の表を切り替える(true ならアドベンチャーの盤)
	public void SwitchTileData(bool a_adv)
	{
		mIsAdvTileData = a_adv;
		// Shares the reference, not a copy. A later reload refills the same list object, so
		// mTileData sees the new rows.
		mTileData = a_adv ? mAdvTileData : mMapTileData;
	}

	// 保存ファイルのパス(端末の保存フォルダの下)
	private static string SavePath(string a_fileName)
	{
		// Save files sit under the base path given by the binary reader class.
		return System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), a_fileName);
	}

	// 保存ファイルを読む。無ければ NONE、読めなければ LOAD_ERROR
	private static UserDataInfo.DATA_STATE LoadJsonFile<T>(string a_fileName, ref T a_obj)
	{
		string path = SavePath(a_fileName);
		// A missing file returns NONE and leaves a_obj as it was, so the caller's defaults remain.
		if (!System.IO.File.Exists(path))
		{
			return UserDataInfo.DATA_STATE.NONE;
		}
		try
		{
			T obj = new MiniJSONSerializer(JsonExtension.DEFAULT_MAPPER).Deserialize<T>(System.IO.File.ReadAllText(path));
			// A null result counts as a load error and a_obj is not replaced.
			if (obj == null)
			{
				return UserDataInfo.DATA_STATE.LOAD_ERROR;
			}
			a_obj = obj;
			return UserDataInfo.DATA_STATE.LOADED;
		}
		catch (System.Exception e)
		{
			// Any read or parse error is logged and turned into LOAD_ERROR, leaving a_obj
			// unchanged.
			JALTAROLog.E("Load error " + a_fileName + " : " + e.Message);
			return UserDataInfo.DATA_STATE.LOAD_ERROR;
		}
	}

	private static void SaveJsonFile<T>(string a_fileName, T a_obj)
	{
		try
		{
			// Write errors are logged and then dropped. The caller gets no result.
			System.IO.File.WriteAllText(SavePath(a_fileName), new MiniJSONSerializer(JsonExtension.DEFAULT_MAPPER).Serialize<T>(a_obj));
		}
		catch (System.Exception e)
		{
			JALTAROLog.E("Save error " + a_fileName + " : " + e.Message);
		}
	}

	public void LoadOptions()
	{
		// Starts from defaults, so a missing or unreadable file leaves default options. The
		// returned state is not used.
		Options options = Options.CreateForNewPlayer();
		LoadJsonFile<Options>(Constants.OPTIONS_FILE, ref options);
		mOptions = options;
	}

	public void SaveOptions()
	{
		SaveJsonFile<Options>(Constants.OPTIONS_FILE, mOptions);
	}

	// プレイヤーの保存データを読む(結果は UserDataInfo.mDataState)。無ければ新しいプレイヤー
	public void LoadPlayerData()
	{
		Player player = Player.CreateForNewPlayer();
		PlayerData data = player.Data;
		// The load state is kept for other code to read. Whatever happened, the player's data ends
		// up as either the loaded data or the defaults.
		UserDataInfo.Instance.mDataState = LoadJsonFile<PlayerData>(Constants.SAVE_FILE, ref data);
		player.Data = data;
		// The adventure save is carried over from the current Player, so reloading player data
		// does not drop adventure data already loaded.
		player.AdvSaveData = (mPlayer != null) ? mPlayer.AdvSaveData : null;
		mPlayer = player;
	}

	public void Save()
	{
		// The app version is written into the data on every save.
		mPlayer.Data.AppVersion = APP_VERSION;
		SaveJsonFile<PlayerData>(Constants.SAVE_FILE, mPlayer.Data);
	}

	// 保存データの付帯情報(行動記録の保存値)を読む
	public void LoadMetadata()
	{
		UserBehavior.Load();
	}

	// アドベンチャーの保存データを読む(SaveAdvData の並び。結果は UserDataInfo.mAdvDataState)。無ければ新しく作る
	public void LoadAdvSaveData()
	{
		// The default stays unless the whole file reads without error.
		AdvSaveData adv = AdvSaveData.InitAdvData();
		string path = SavePath(Constants.ADVSAVE_FILE);
		UserDataInfo.DATA_STATE state = UserDataInfo.DATA_STATE.NONE;
		if (System.IO.File.Exists(path))
		{
			// Counted as an error until the last field is read, so a short or broken file ends as
			// LOAD_ERROR with a fresh default save.
			state = UserDataInfo.DATA_STATE.LOAD_ERROR;
			try
			{
				using (JALTAROBinaryReader r = new JALTAROFileBinaryReader(path))
				{
					// Read into a separate object, so a read that fails partway never replaces
					// adv.
					AdvSaveData data = AdvSaveData.InitAdvData();
					// The field order must match SaveAdvData exactly. The version comes first and
					// is passed on to each dungeon entry.
					data.mAdvSaveVersion = r.ReadShort();
					data.mLastStamina = r.ReadInt();
					data.mGachaTicket_Normal = r.ReadInt();
					data.mGachaTicket_Premium = r.ReadInt();
					data.mGachaTicket_PremiumAuxiliary = r.ReadInt();
					data.mChargeExp = r.ReadInt();
					data.mSkillLvUpItemNum = r.ReadInt();
					// キャラクターはキャラクターの表で作る(起動では表より先にここを読むので、まだなら読む)
					if (mAdvCharactersDataDict.Count == 0)
					{
						LoadLocalMTData();
					}
					int num = r.ReadInt();
					for (int i = 0; i < num; i++)
					{
						AdvCharacter chara = AdvCharacter.Deserialize(r);
						// Keyed by character ID, so a repeated ID keeps the last one read.
						data.CharacterDictionary[chara.Data.ID] = chara;
					}
					data.mPartySaveData.DeserializeFromBinary(r);
					num = r.ReadInt();
					for (int i = 0; i < num; i++)
					{
						// Each dungeon entry is an int key followed by its data, read with the
						// save's version.
						int key = r.ReadInt();
						AdvDungeonSaveData dungeon = new AdvDungeonSaveData();
						dungeon.DeserializeFromBinary(r, data.mAdvSaveVersion);
						data.AdvDungeonSaveDatas[key] = dungeon;
					}
					num = r.ReadInt();
					for (int i = 0; i < num; i++)
					{
						int key = r.ReadInt();
						AdvStageSaveData stage = new AdvStageSaveData();
						stage.DeserializeFromBinary(r);
						data.AdvStageSaveDatas[key] = stage;
					}
					num = r.ReadInt();
					for (int i = 0; i < num; i++)
					{
						// Reward IDs received are stored as longs.
						data.AdvGotRewardList.Add(r.ReadLong());
					}
					data.LastEventInfoID = r.ReadInt();
					data.LastEventInfoDisplayTime = r.ReadDateTime();
					data.LastPlayTime = r.ReadDateTime();
					data.LastPGETryInfoDisplayTime = r.ReadDateTime();
					num = r.ReadInt();
					for (int i = 0; i < num; i++)
					{
						// Each entry is a short key, then a short event ID and a bool flag.
						short key = r.ReadShort();
						AdvEventShowInfo info = new AdvEventShowInfo();
						info.mEventId = r.ReadShort();
						info.mShowInfo = r.ReadBool();
						data.mAdvEventShowInfoSaveDict[key] = info;
					}
					data.GuideDialogDispCount = r.ReadInt();
					adv = data;
					state = UserDataInfo.DATA_STATE.LOADED;
				}
			}
			catch (System.Exception e)
			{
				JALTAROLog.E("Load error " + Constants.ADVSAVE_FILE + " : " + e.Message);
			}
		}
		// The state is recorded whether the load worked, failed or found no file.
		UserDataInfo.Instance.mAdvDataState = state;
		// Assigned before AddMissingAdvSaveData, which adds entries for dungeons and stages to
		// this save.
		mPlayer.AdvSaveData = adv;
		// 読み込み済みのダンジョン・ステージで、まだ保存データの無いものに空の保存データを作る
		AddMissingAdvSaveData();
	}

	// 端末に持っているマスターテーブルの版を読み、表を読む
	public void LoadMTData()
	{
		AdvSaveMasterTableData data = new AdvSaveMasterTableData();
		// The load result is not checked, so a missing or bad file leaves the default version.
		LoadJsonFile<AdvSaveMasterTableData>(Constants.MTDATA_FILE, ref data);
		mPlayer.AdvSaveMasterTableData = data;
		// The local master tables are read after the version, whatever the version is.
		LoadLocalMTData();
	}

	// マスターテーブルの版を書く(読み直した表の版にする)
	public void SaveMTData()
	{
		// Math.Max means the stored version never goes down: stored 12 with server 10 stays 12,
		// and server 15 makes it 15.
		mPlayer.AdvSaveMasterTableData.mVersion = System.Math.Max(mPlayer.AdvSaveMasterTableData.mVersion, mAdvServerMTVersion);
		SaveJsonFile<AdvSaveMasterTableData>(Constants.MTDATA_FILE, mPlayer.AdvSaveMasterTableData);
	}

	// 起動回数を数える(PlayerPrefs)
	public bool CountPlayerBoot(out int a_count)
	{
		// Adds one to the stored count, so the first boot gives 1. It saves at once and always
		// returns true.
		a_count = PlayerPrefs.GetInt("BootCount", 0) + 1;
		PlayerPrefs.SetInt("BootCount", a_count);
		PlayerPrefs.Save();
		return true;
	}

	// 読み込み時に常駐させない音を捨てる
	public void UnloadNotPreloadSoundResources(bool a_unloadUnused)
	{
		ResourceManager.UnloadNotPreloadSounds();
	}

	//--------------------------------------------------------------
	// SNS とマーケティング
	//--------------------------------------------------------------
	// SNS を使えるようにし、自動でログインし直す SNS(オプションにユーザーがある物)を返す
	public System.Collections.Generic.List<SNS> InitSocialPlugin()
	{
		SocialManager.Instance.Init(gameObject, this);
		// Init は作り直した SNS を止めたままにするので、要求の受け付けを始める
		SocialManager.Instance.Start();
		System.Collections.Generic.List<SNS> list = new System.Collections.Generic.List<SNS>();
		// Checks every SNS kind except None, keeping those with a stored user ID. An empty ID
		// still counts, since only null is left out.
		foreach (SNS sns in System.Enum.GetValues(typeof(SNS)))
		{
			if (sns != SNS.None && mOptions.GetSNSUserID(sns) != null)
			{
				list.Add(sns);
			}
		}
		return list;
	}

	// マーケティング(広告計測)の準備。この版は送り先がないので何もしない
	public void InitMarketing()
	{
	}

	// オプションに保存した SNS のユーザー
	public static bool TryGetSNSUserInfo(BIJSNS a_sns, out string a_id, out string a_name)
	{
		Options options = Instance.mOptions;
		a_id = options.GetSNSUserID(a_sns.Kind);
		a_name = options.GetSNSUserName(a_sns.Kind);
		// A null or empty ID returns false, but both outputs are still set.
		return !string.IsNullOrEmpty(a_id);
	}

	// オプションの SNS のユーザーを書き換える。変わったら true
	public static bool UpdateOptions(BIJSNS a_sns, string a_id, string a_name)
	{
		Options options = Instance.mOptions;
		// Both ID and name are compared by value. A change to either one counts.
		if (options.GetSNSUserID(a_sns.Kind) == a_id && options.GetSNSUserName(a_sns.Kind) == a_name)
		{
			return false;
		}
		// Only updates the options in memory. The caller must call SaveOptions to keep the change.
		options.SetSNSUser(a_sns.Kind, a_id, a_name);
		return true;
	}

	//--------------------------------------------------------------
	// 道具
	//--------------------------------------------------------------
	public static UIFont LoadFont()
	{
		if (mFont == null)
		{
			// Loaded once and reused. A failed load is retried on the next call.
			mFont = Resources.Load<UIFont>(FONT_PATH);
		}
		return mFont;
	}

	// null でなければ破棄する
	public static void SafeDestroy(Object obj)
	{
		if (obj != null)
		{
			// Destroy is deferred, so the object lasts until the end of the current frame.
			Destroy(obj);
		}
	}

	// 効果音を鳴らす(channel -1 は空いている所)。音は Res の表のキーで読む。
	// エンジンの代わりに音の出力がないので、読み込んだところで終わる
	public void PlaySe(string key, int channel = -1, float volume = 1f, float delay = 0f)
	{
		ResourceManager.LoadSound(key, false);
	}

	// Web ページから来たディープリンクの動作(開いている画面が読んで処理する)
	public string mDeeplinkAction = null;
	public void OnDeeplinkAction(string action)
	{
		// Kept until a screen reads it. A new link before then replaces the earlier one.
		mDeeplinkAction = action;
	}

	//==============================================================
	// サーバー通信(Network_*)
	// 通信を始めて true を返す。結果は m*CheckDone(終わった)/ m*Succeed / m*ErrorCode に入る。
	// 送れなかった時は false を返し、その場で失敗として終える。結果はメインスレッドで入る
	//==============================================================
	public static bool mUserAuthCheckDone = false;
	public static bool mUserAuthSucceed = false;
	public static bool mUserAuthTransfered = false;
	public static Server.ErrorCode mUserAuthErrorCode = Server.ErrorCode.SUCCESS;
	public static Server.ErrorCode mMaintenanceProfileErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mNickNameCheckDone = false;
	public static bool mNickNameSucceed = false;
	public static bool mGameProfileCheckDone = false;
	public static bool mGameProfileSucceed = false;
	public static bool mSegmentProfileCheckDone = false;
	public static bool mSegmentProfileSucceed = false;
	public static Server.ErrorCode mSegmentProfileErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mGetGameDataCheckDone = false;
	public static bool mGetGameDataSucceed = false;
	public static bool mGetGemCountCheckDone = false;
	public static bool mGetGemCountSucceed = false;
	public static Server.ErrorCode mGetGemCountErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mBuyGemCheckDone = false;
	public static bool mBuyGemSucceed = false;
	public static bool mChargeCheckCheckDone = false;
	public static bool mChargeCheckSucceed = false;
	/// <summary>
	/// Results of Network_ChargeCheck, each taken from a 1 in the reply.
	/// </summary>
	public static bool mChargeCheckResult = false;
	public static bool mChargeCheckLimitResult = false;
	public static bool mChargeCheckAgeResult = false;
	public static int mChargeCheckAgeType = 0;
	public static bool mGetBirthdayCheckDone = false;
	public static bool mGetBirthdaySucceed = false;
	public static string mGetBirthdayValue = string.Empty;
	public static bool mSetBirthdayCheckDone = false;
	public static bool mSetBirthdaySucceed = false;
	public static bool mCampaignCheckDone = false;
	public static bool mCampaignCheckSucceed = false;
	public static bool mAdvGetSaveDataCheckDone = false;
	public static bool mAdvGetSaveDataSucceed = false;
	public static Server.ErrorCode mAdvGetSaveDataErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mAdvCheckMasterTableVerCheckDone = false;
	public static bool mAdvCheckMasterTableVerSucceed = false;
	public static Server.ErrorCode mAdvCheckMasterTableVerErrorCode = Server.ErrorCode.SUCCESS;

	// メンテナンス情報とゲームの設定(答えを受けるたびに置き換える)
	public MaintenanceProfile mMaintenanceProfile = new MaintenanceProfile();
	/// <summary>
	/// Replaced as a whole on each successful reply. A failed call keeps the earlier profile.
	/// </summary>
	public GameProfile mGameProfile = new GameProfile();
	public GameProfile GameProfile { get { return mGameProfile; } }
	// データ引き継ぎの ID とパスワード(ユーザー認証の答え。TransferPasswordDialog が出す)
	public UserUniqueID mUserUniqueID = new UserUniqueID();
	// 他人のセーブデータを読んだ時、CX ファイルも読めたか
	public static bool mGetSaveDataOfOthersCXSucceed = false;
	// 受けられる課金キャンペーン(Network_CampaignCheck の答え)
	public System.Collections.Generic.List<int> mCampaignIDs = new System.Collections.Generic.List<int>();
	// アドベンチャーのマスターテーブルのサーバーの版(Network_AdvCheckMasterTableVer の答え)
	public int mAdvServerMTVersion = 0;

	private delegate void NetworkDone(bool a_succeed, Server.ErrorCode a_code);

	// 通信の土台(シーンの "Network" オブジェクト)を作る
	public void InitNetwork()
	{
		if (SingletonMonoBehaviour<Network>.Instance == null)
		{
			// Created once. Network, SocialManager and ServerIAP go on the same object.
			GameObject go = new GameObject("Network");
			go.AddComponent<Network>();
			// SNS と課金の係も同じオブジェクトに付く(SocialManager.Instance、ServerIAP.Instance が "Network" から探す)
			go.AddComponent<SocialManager>();
			go.AddComponent<ServerIAP>();
		}
		// お知らせの係(InformationManager.Instance)
		InformationManager.CreateInstance();
		// Copies the player's IDs into Network straight away, so the first request already carries
		// them.
		SyncNetworkUser();
	}

	// プレイヤーの値を通信の土台へ写す(各通信の前に呼ぶ)
	private void SyncNetworkUser()
	{
		Network network = SingletonMonoBehaviour<Network>.Instance;
		// Skipped while either the Network instance or the player is missing.
		if (network != null && mPlayer != null)
		{
			network.UUID = mPlayer.Data.UUID;
			network.HiveId = mPlayer.Data.HiveId;
		}
	}

	// 答えの JSON をオブジェクトにする
	private static T ParseResponse<T>(string a_json) where T : new()
	{
		T obj = new T();
		// Fills only the fields found in the JSON. Fields not present keep the values from the new
		// object.
		new MiniJSONSerializer().Populate<T>(ref obj, a_json);
		return obj;
	}

	// 答えの JSON の a_key の配列(無ければ null)
	private static System.Collections.IList ParseResponseList(string a_json, string a_key)
	{
		// The cast throws if the top level is not a JSON object. NetworkRequest catches that when
		// it happens in an apply step.
		System.Collections.Generic.Dictionary<string, object> res = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.jsonDecode(a_json, false);
		// A missing key, or a value that is not a list, gives null.
		return res.ContainsKey(a_key) ? res[a_key] as System.Collections.IList : null;
	}

	// 通信を始める。答えが成功(code 0)なら a_apply で答えを反映してから a_done を呼ぶ
	private bool NetworkRequest(Server.EventType a_type, string a_api, System.Collections.Generic.Dictionary<string, object> a_param, System.Action<string> a_apply, NetworkDone a_done)
	{
		// Synced before each send, so IDs just set by user auth go with the next request.
		SyncNetworkUser();
		bool sent = Server.Request(a_type, a_api, a_param, delegate(int a_result, int a_code, string a_json)
		{
			// Success needs both a good transport result and server code SUCCESS. With transport
			// success and code 5, succeed is false and the code is 5. A timeout always gives
			// ERROR.
			bool succeed = (a_result == Network.RESULT_SUCCESS && a_code == (int)Server.ErrorCode.SUCCESS);
			Server.ErrorCode code = (a_result == Network.RESULT_SUCCESS) ? (Server.ErrorCode)a_code : Server.ErrorCode.ERROR;
			// The reply is applied only on success. If applying throws, the call becomes a failure
			// with ERROR, but whatever was assigned before the throw stays.
			if (succeed && a_apply != null)
			{
				try
				{
					a_apply(a_json);
				}
				catch (System.Exception e)
				{
					JALTAROLog.E("Network response error. " + a_type + " " + e.Message);
					succeed = false;
					code = Server.ErrorCode.ERROR;
				}
			}
			// Runs after the apply step, whatever its outcome, so the done flags always reflect
			// any applied data.
			a_done(succeed, code);
		});
		if (!sent)
		{
			// When the request is not sent, a_done runs at once, so the flags are already final
			// when the caller sees false.
			a_done(false, Server.ErrorCode.ERROR);
		}
		return sent;
	}

	private static System.Collections.Generic.Dictionary<string, object> NetworkParam(params object[] a_values)
	{
		System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
		// Reads key and value pairs: ("a", 1, "b", 2) gives {a: 1, b: 2}. An odd last value is
		// ignored, a repeated key keeps its last value, and a key that is not a string throws.
		for (int i = 0; i + 1 < a_values.Length; i += 2)
		{
			param[(string)a_values[i]] = a_values[i + 1];
		}
		return param;
	}

	// メンテナンス情報の確認。a_target と a_key(デバッグ用の情報なら "debug")を送る
	public bool Network_GetMaintenanceProfile(string a_target, string a_key)
	{
		mMaintenanceProfileCheckDone = false;
		mMaintenanceProfileSucceed = false;
		return NetworkRequest(Server.EventType.GET_MAINTENANCEPROFILE, "maintenance/profile", NetworkParam("target", a_target, "key", a_key),
			delegate(string a_json)
			{
				mMaintenanceProfile = ParseResponse<MaintenanceProfile>(a_json);
				// MaintenanceMode follows the profile only after a successful reply.
				MaintenanceMode = mMaintenanceProfile.IsMaintenanceMode;
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mMaintenanceProfileSucceed = a_succeed;
				mMaintenanceProfileErrorCode = a_code;
				mMaintenanceProfileCheckDone = true;
			});
	}

	// ユーザー認証。初めてならサーバーがユーザーを作り、番号を返す
	public bool Network_UserAuth()
	{
		mUserAuthCheckDone = false;
		mUserAuthSucceed = false;
		// The transfer flag is cleared too, so it shows only this call's answer.
		mUserAuthTransfered = false;
		return NetworkRequest(Server.EventType.USERAUTH, "user/auth", NetworkParam("authkey", UserDataInfo.Instance.AuthKey),
			delegate(string a_json)
			{
				UserAuthResponse res = ParseResponse<UserAuthResponse>(a_json);
				mPlayer.Data.UUID = res.uuid;
				mPlayer.Data.HiveId = res.hiveid;
				mPlayer.Data.SearchID = res.searchid;
				mUserAuthTransfered = (res.is_transfered != 0);
				mUserUniqueID.TransferId = res.transfer_id;
				mUserUniqueID.TransferPass = res.transfer_pass;
				// Pushes the new UUID and HiveId to Network at once, before the done flags are
				// set.
				SyncNetworkUser();
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				// The maintenance code sets MaintenanceMode even though the call failed. Nothing
				// here clears it again.
				if (a_code == Server.ErrorCode.MAINTENANCE_MODE)
				{
					MaintenanceMode = true;
				}
				mUserAuthSucceed = a_succeed;
				mUserAuthErrorCode = a_code;
				mUserAuthCheckDone = true;
			});
	}

	// サーバーにあるニックネームを読む
	public bool Network_NicknameCheck()
	{
		mNickNameCheckDone = false;
		mNickNameSucceed = false;
		return NetworkRequest(Server.EventType.NICKNAME_CHECK, "user/nickname/check", null,
			delegate(string a_json) { ApplyNickName(a_json); },
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mNickNameSucceed = a_succeed;
				mNickNameCheckDone = true;
			});
	}

	// ニックネームを変える(結果は Network_NicknameCheck と同じフラグに入る)
	public bool Network_NicknameEdit(string a_nickname)
	{
		mNickNameCheckDone = false;
		mNickNameSucceed = false;
		return NetworkRequest(Server.EventType.NICKNAME_EDIT, "user/nickname/edit", NetworkParam("nickname", a_nickname),
			delegate(string a_json) { ApplyNickName(a_json); },
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mNickNameSucceed = a_succeed;
				mNickNameCheckDone = true;
			});
	}

	private void ApplyNickName(string a_json)
	{
		System.Collections.Generic.Dictionary<string, object> res = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.jsonDecode(a_json, false);
		// A missing or non-string nickname throws here, and NetworkRequest turns that into ERROR.
		mPlayer.Data.NickName = (string)res["nickname"];
	}

	// ゲームの設定を読む。a_target と a_key(デバッグ用の情報なら "debug")を送る
	public bool Network_GetGameProfile(string a_target, string a_key)
	{
		mGameProfileCheckDone = false;
		mGameProfileSucceed = false;
		return NetworkRequest(Server.EventType.GET_GAMEPROFILE, "game/profile", NetworkParam("target", a_target, "key", a_key),
			delegate(string a_json) { mGameProfile = ParseResponse<GameProfile>(a_json); },
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mGameProfileSucceed = a_succeed;
				mGameProfileCheckDone = true;
			});
	}

	// ユーザーの区分ごとの設定を確かめる
	public bool Network_GetSegmentProfile(string a_target, string a_key)
	{
		mSegmentProfileCheckDone = false;
		mSegmentProfileSucceed = false;
		return NetworkRequest(Server.EventType.GET_SEGMENTPROFILE, "segment/profile", NetworkParam("target", a_target, "key", a_key),
			delegate(string a_json) { mSegmentProfile = ParseResponse<SegmentProfile>(a_json); },
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mSegmentProfileSucceed = a_succeed;
				mSegmentProfileErrorCode = a_code;
				mSegmentProfileCheckDone = true;
			});
	}

	// サーバーのゲームデータを確かめる
	public bool Network_GetGameData()
	{
		mGetGameDataCheckDone = false;
		mGetGameDataSucceed = false;
		// No apply step, so only success or failure is recorded.
		return NetworkRequest(Server.EventType.GET_GAMEDATA, "game/data", null, null,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mGetGameDataSucceed = a_succeed;
				mGetGameDataCheckDone = true;
			});
	}

	// ジェムの数を読み、プレイヤーの所持数にする(有償 + 無償)
	public bool Network_GetGemCount()
	{
		mGetGemCountCheckDone = false;
		mGetGemCountSucceed = false;
		return NetworkRequest(Server.EventType.GET_GEMCOUNT, "gem/count", null,
			delegate(string a_json)
			{
				MCCheckResponse res = ParseResponse<MCCheckResponse>(a_json);
				ApplyGem(res.mc, res.sc);
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mGetGemCountSucceed = a_succeed;
				mGetGemCountErrorCode = a_code;
				mGetGemCountCheckDone = true;
			});
	}

	private void ApplyGem(int a_paid, int a_free)
	{
		// The player's gem count is paid plus free. Network keeps the two parts apart.
		mPlayer.Data.Dollar = a_paid + a_free;
		Network network = SingletonMonoBehaviour<Network>.Instance;
		if (network != null)
		{
			network.MasterCurrency = a_paid;
			network.SecondaryCurrency = a_free;
		}
	}

	// ストアで買ったジェムをサーバーに反映する(レシートはサーバーが確かめる)
	public bool Network_BuyGem(int a_iapNo, string a_receipt, string a_signature)
	{
		mBuyGemCheckDone = false;
		mBuyGemSucceed = false;
		// The receipt goes as a nested map holding the data and the signature.
		return NetworkRequest(Server.EventType.BUY_GEM, "iap/currency/charge",
			NetworkParam("iapid", a_iapNo, "receipt", NetworkParam("data", a_receipt, "signature", a_signature)),
			delegate(string a_json)
			{
				MCChargeResponse res = ParseResponse<MCChargeResponse>(a_json);
				ApplyGem(res.mc, res.sc);
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mBuyGemSucceed = a_succeed;
				mBuyGemCheckDone = true;
			});
	}

	// 商品を買ってよいか(月の上限と年齢)をサーバーに確かめる
	public bool Network_ChargeCheck(int a_iapNo)
	{
		mChargeCheckCheckDone = false;
		mChargeCheckSucceed = false;
		// Only the main result is cleared. The limit result, age result and age type keep their
		// old values until the next successful reply.
		mChargeCheckResult = false;
		return NetworkRequest(Server.EventType.CHARGE_CHECK, "iap/currency/charge/check", NetworkParam("iapid", a_iapNo),
			delegate(string a_json)
			{
				ChargeCheckResponse res = ParseResponse<ChargeCheckResponse>(a_json);
				// Only a value of 1 counts as true, so a missing field or any other value reads as
				// false.
				mChargeCheckResult = (res.result == 1);
				mChargeCheckLimitResult = (res.limit_result == 1);
				mChargeCheckAgeResult = (res.age_result == 1);
				mChargeCheckAgeType = res.age_type;
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mChargeCheckSucceed = a_succeed;
				mChargeCheckCheckDone = true;
			});
	}

	// 登録した誕生日を読む(mGetBirthdayValue、未登録なら空)
	public bool Network_GetBirthday()
	{
		mGetBirthdayCheckDone = false;
		mGetBirthdaySucceed = false;
		return NetworkRequest(Server.EventType.GET_BIRTHDAY, "iap/user/birthday", null,
			delegate(string a_json) { mGetBirthdayValue = ParseResponse<BirthdayGetResponse>(a_json).birthday; },
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mGetBirthdaySucceed = a_succeed;
				mGetBirthdayCheckDone = true;
			});
	}

	// 誕生日("yyyyMMdd")を登録する
	public bool Network_SetBirthday(string a_birthday)
	{
		mSetBirthdayCheckDone = false;
		mSetBirthdaySucceed = false;
		return NetworkRequest(Server.EventType.SET_BIRTHDAY, "iap/user/birthday/register", NetworkParam("birthday", a_birthday), null,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mSetBirthdaySucceed = a_succeed;
				mSetBirthdayCheckDone = true;
			});
	}

	// 受けられる課金キャンペーンを確かめる(mCampaignIDs)
	public bool Network_CampaignCheck(bool a_tutorialClear)
	{
		mCampaignCheckDone = false;
		mCampaignCheckSucceed = false;
		return NetworkRequest(Server.EventType.CAMPAIGN_CHECK, "iap/currency/campaign/check", NetworkParam("is_tutorial_clear", a_tutorialClear ? 1 : 0, "is_debug", 0),
			delegate(string a_json)
			{
				CampaignCheckResponse res = ParseResponse<CampaignCheckResponse>(a_json);
				// A null campaign list becomes an empty list, so mCampaignIDs is never null after
				// a success.
				mCampaignIDs = res.campaigns != null ? res.campaigns : new System.Collections.Generic.List<int>();
				SetCampaignData(res.campaign_data);
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mCampaignCheckSucceed = a_succeed;
				mCampaignCheckDone = true;
			});
	}

	// サーバーに預けたアドベンチャーの保存データを読む。あればプレイヤーのものにし、端末にも書く(次の起動が読む)
	public bool Network_AdvGetSaveData()
	{
		mAdvGetSaveDataCheckDone = false;
		mAdvGetSaveDataSucceed = false;
		return NetworkRequest(Server.EventType.ADV_GET_SAVEDATA, "adv/savedata/get", null,
			delegate(string a_json)
			{
				System.Collections.Generic.Dictionary<string, object> res = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.jsonDecode(a_json, false);
				// A missing or non-string "data" gives null. An empty or null value keeps the
				// current save.
				string data = res.ContainsKey("data") ? res["data"] as string : null;
				if (!string.IsNullOrEmpty(data))
				{
					mPlayer.AdvSaveData = ParseResponse<AdvSaveData>(data);
				}
				// Writes the save to the device whether or not the reply carried data.
				SaveAdvData();
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetSaveDataSucceed = a_succeed;
				mAdvGetSaveDataErrorCode = a_code;
				mAdvGetSaveDataCheckDone = true;
			});
	}

	// アドベンチャーのマスターテーブルのサーバーの版を読む(mAdvServerMTVersion)
	public bool Network_AdvCheckMasterTableVer()
	{
		mAdvCheckMasterTableVerCheckDone = false;
		mAdvCheckMasterTableVerSucceed = false;
		return NetworkRequest(Server.EventType.ADV_CHECK_MASTER_VERSION, "adv/master/version", null,
			delegate(string a_json)
			{
				System.Collections.Generic.Dictionary<string, object> res = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.jsonDecode(a_json, false);
				// Convert.ToInt32 accepts the number type the JSON decoder produces. A missing key
				// throws, which becomes ERROR.
				mAdvServerMTVersion = System.Convert.ToInt32(res["version"]);
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvCheckMasterTableVerSucceed = a_succeed;
				mAdvCheckMasterTableVerErrorCode = a_code;
				mAdvCheckMasterTableVerCheckDone = true;
			});
	}

	public static bool mAdvGetMasterTableDataCheckDone = false;
	public static bool mAdvGetMasterTableDataSucceed = false;
	public static Server.ErrorCode mAdvGetMasterTableDataErrorCode = Server.ErrorCode.SUCCESS;
	public static bool mAdvGetAllItemCheckDone = false;
	public static bool mAdvGetAllItemSucceed = false;
	public static Server.ErrorCode mAdvGetAllItemErrorCode = Server.ErrorCode.SUCCESS;

	// アドベンチャーのマスターテーブルを読む(a_list の表の名前を送る)
	public bool Network_AdvGetMasterTableData(System.Collections.Generic.List<AdvMasterDataInfo> a_list)
	{
		mAdvGetMasterTableDataCheckDone = false;
		mAdvGetMasterTableDataSucceed = false;
		// Only the table names are sent. This call applies nothing from the reply.
		System.Collections.Generic.List<object> names = new System.Collections.Generic.List<object>();
		foreach (AdvMasterDataInfo info in a_list)
		{
			names.Add(info.name);
		}
		return NetworkRequest(Server.EventType.ADV_GET_MASTER_TABLE_DATA, "adv/master/data", NetworkParam("tables", names), null,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetMasterTableDataSucceed = a_succeed;
				mAdvGetMasterTableDataErrorCode = a_code;
				mAdvGetMasterTableDataCheckDone = true;
			});
	}

	// サーバーにある持ち物を全部読む(AdvSaveData.mAllItems)
	public bool Network_AdvGetAllItem()
	{
		mAdvGetAllItemCheckDone = false;
		mAdvGetAllItemSucceed = false;
		return NetworkRequest(Server.EventType.ADV_GET_ALL_ITEM, "adv/item/all", null,
			delegate(string a_json)
			{
				System.Collections.Generic.List<int> items = new System.Collections.Generic.List<int>();
				System.Collections.IList list = ParseResponseList(a_json, "items");
				if (list != null)
				{
					foreach (object o in list)
					{
						// Each element is converted to int. A missing "items" key gives an empty
						// list.
						items.Add(System.Convert.ToInt32(o));
					}
				}
				mPlayer.AdvSaveData.mAllItems = items;
			},
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mAdvGetAllItemSucceed = a_succeed;
				mAdvGetAllItemErrorCode = a_code;
				mAdvGetAllItemCheckDone = true;
			});
	}

	// 行動記録の保存値(ServerCramVariableData)を読む/書く
	public ServerCramVariableData mServerCramVariableData = new ServerCramVariableData();

	public void LoadServerCramVariableData()
	{
		// Replaces the instance with a freshly loaded one.
		mServerCramVariableData = ServerCramVariableData.Load();
	}

	public void SaveServerCramVariableData()
	{
		mServerCramVariableData.Save();
	}

	//--------------------------------------------------------------
	// 課金
	//--------------------------------------------------------------
	// 購入1件のサーバーに送る情報(商品の番号、レシートと署名、値段の情報)
	public class PurchaseInfo
	{
		public int IAPNo;
		public string ReceiptDataString = string.Empty;
		public string ReceiptSignature = string.Empty;
		public ITierData TierData;
	}

	// ジェムを買った場所(Network_BuyGem の前に設定する)
	public static ServerIAP.BuyGemPlace mBuyGemPlace = ServerIAP.BuyGemPlace.NONE;

	// ユーザーの区分ごとの設定(課金の商品の販売設定など)
	public SegmentProfile mSegmentProfile = new SegmentProfile();
	public SegmentProfile SegmentProfile { get { return mSegmentProfile; } }

	// 課金の準備(商品の表を読み、ストアにつなぐ)
	public void InitPurchase()
	{
		PurchaseManager.instance.Init();
	}

	// ストアに渡す購入の識別文字列(ユーザーと時刻)
	public static string MakeDeveloperPayload()
	{
		Network network = SingletonMonoBehaviour<Network>.Instance;
		int uuid = (network != null) ? network.UUID : 0;
		// Joins the user ID and the current UTC ticks, e.g. UUID 123 gives "123_<ticks>". With no
		// Network the ID is 0.
		return uuid + "_" + System.DateTime.UtcNow.Ticks;
	}

	// 消費した購入からサーバーに送る情報を作る
	public static PurchaseInfo MakePurchaseInfoAndroid(Prime31.GooglePurchase a_purchase, PItem a_item, int a_itemKind)
	{
		PurchaseInfo info = new PurchaseInfo();
		// A null item gives IAPNo -1 and a null TierData.
		info.IAPNo = (a_item != null) ? a_item.ItemNo : -1;
		info.ReceiptDataString = a_purchase.originalJson;
		info.ReceiptSignature = a_purchase.signature;
		info.TierData = a_item;
		return info;
	}

	// 通信中の表示(待ちの印)を出す/消す。出した回数だけ消すと消える
	private int mConnectingCount = 0;
	/// <summary>
	/// The counter lets nested Start and Finish calls pair up. Two Starts and one Finish still
	/// count as connecting.
	/// </summary>
	public bool IsConnecting { get { return mConnectingCount > 0; } }

	public void StartConnecting()
	{
		mConnectingCount++;
	}

	public void FinishConnecting()
	{
		// Never goes below zero, so an extra Finish does no harm.
		if (mConnectingCount > 0)
		{
			mConnectingCount--;
		}
	}

	//--------------------------------------------------------------
	// アドベンチャーの固定データ(表)
	// 表のファイルは Resources の下にあり、int の行数のあとに各行を並べる。
	// 各行はその表のクラスの deserialize が読む
	//--------------------------------------------------------------
	public System.Collections.Generic.Dictionary<int, AdvDungeonData> mAdvDungeonData = new System.Collections.Generic.Dictionary<int, AdvDungeonData>();		// index で引く
	public System.Collections.Generic.Dictionary<int, AdvStageData> mAdvStageDataDict = new System.Collections.Generic.Dictionary<int, AdvStageData>();			// index で引く
	public System.Collections.Generic.Dictionary<int, AdvWaveData> mAdvWaveDataDict = new System.Collections.Generic.Dictionary<int, AdvWaveData>();				// Index で引く
	public System.Collections.Generic.Dictionary<int, AdvSkillEffectData> mAdvSkillEffectsDataDict = new System.Collections.Generic.Dictionary<int, AdvSkillEffectData>();	// ID で引く
	public System.Collections.Generic.Dictionary<int, DataFixedEnemyAnime> mAdvEnemysAnimeDataDict = new System.Collections.Generic.Dictionary<int, DataFixedEnemyAnime>();	// ID で引く
	public System.Collections.Generic.Dictionary<int, AdvEnemyData> mAdvEnemysDataDict = new System.Collections.Generic.Dictionary<int, AdvEnemyData>();			// ID で引く
	public System.Collections.Generic.Dictionary<int, AdvEnemyAttackRatioData> mAdvEnemyAttackRatiosData = new System.Collections.Generic.Dictionary<int, AdvEnemyAttackRatioData>();			// ID で引く
	public System.Collections.Generic.Dictionary<int, AdvEnemySPAttackRatioData> mAdvEnemySPAttackRatiosData = new System.Collections.Generic.Dictionary<int, AdvEnemySPAttackRatioData>();	// ID で引く
	public System.Collections.Generic.Dictionary<int, AdvEnemyAttackData> mAdvEnemyAttacksData = new System.Collections.Generic.Dictionary<int, AdvEnemyAttackData>();	// ID で引く
	public System.Collections.Generic.List<AdvWeaponData> mAdvWeaponsData = new System.Collections.Generic.List<AdvWeaponData>();				// 添字が ID (0 は武器なし)
	public System.Collections.Generic.List<AdvRarityData> mAdvRaritysData = new System.Collections.Generic.List<AdvRarityData>();				// 添字がレアリティ
	public System.Collections.Generic.Dictionary<int, AdvPointGetEventData> mAdvPointGetEventDataDict = new System.Collections.Generic.Dictionary<int, AdvPointGetEventData>();	// mEventId で引く
	// マスターテーブル(LoadLocalMTData が読む)
	public System.Collections.Generic.Dictionary<int, AdvCharacterData> mAdvCharactersDataDict = new System.Collections.Generic.Dictionary<int, AdvCharacterData>();	// ID で引く
	public System.Collections.Generic.Dictionary<int, AdvSkillData> mAdvSkillsDataDict = new System.Collections.Generic.Dictionary<int, AdvSkillData>();			// ID で引く
	public System.Collections.Generic.List<AdvExperienceData> mAdvExperienceData = new System.Collections.Generic.List<AdvExperienceData>();		// 添字がレベル - 1
	public System.Collections.Generic.Dictionary<int, AdvRewardListData> mAdvRewardListDict = new System.Collections.Generic.Dictionary<int, AdvRewardListData>();	// ID で引く

	// ボーナス敵を置いたウェーブ(1から。0 は無し)
	public int mBonusWave = 0;
	// デバッグ: ドロップを全部にする / 無しにする / 並べ替えない
	public bool mDebugAdvAllDrops = false;
	public bool mDebugAdvNoDrops = false;
	public bool mDebugAdvDropNoShuffle = false;
	// デバッグ: 敵の攻撃をプレイヤーの HP にする(USE_DEBUG_DIALOG の時だけ効く)
	public bool mDebugAdvEnemyAttackBecomePlayerHP = false;
	public static bool USE_DEBUG_DIALOG = false;

	// キャラクターの全身画像のアトラス(AtlasIdx で引く)
	public AdvCharaAtlasManager AtlasManager_CharaFull = new AdvCharaAtlasManager("ADVCHARA_FULL{0:D4}");

	// 遊んでいるステージとウェーブ
	public AdvStageData mCurrentAdvStageData;
	public System.Collections.Generic.List<AdvWaveData> mCurrentWaveDataList = new System.Collections.Generic.List<AdvWaveData>();
	public int mCurrentWaveIndex = 0;
	public AdvWaveData CurrentWaveData
	{
		// Throws if mCurrentWaveIndex is outside the wave list, so the list must be filled first.
		get { return mCurrentWaveDataList[mCurrentWaveIndex]; }
	}

	/// <summary>
	/// アドベンチャーの保存データを端末に書く。引数は呼び出し側の指定のまま受ける(端末に書くのは同じ)
	/// 版、スタミナ、チケット、チャージ経験値、スキルアイテム、キャラクター、編成、ダンジョンとステージ、
	/// 受け取った報酬、お知らせの数と時刻、遊んだ時刻、挑戦の案内の時刻、イベントの説明、案内の回数の順
	/// </summary>
	public void SaveAdvData(bool a_flag0 = false, bool a_flag1 = false, bool a_flag2 = false)
	{
		AdvSaveData adv = mPlayer.AdvSaveData;
		// Overwrites the whole file every time. The write order below must match the reads in
		// LoadAdvSaveData, and a new field has to be added to both.
		using (JALTAROBinaryWriter w = new JALTAROFileBinaryWriter(SavePath(Constants.ADVSAVE_FILE)))
		{
			w.WriteShort(adv.mAdvSaveVersion);
			w.WriteInt(adv.mLastStamina);
			w.WriteInt(adv.mGachaTicket_Normal);
			w.WriteInt(adv.mGachaTicket_Premium);
			w.WriteInt(adv.mGachaTicket_PremiumAuxiliary);
			w.WriteInt(adv.mChargeExp);
			w.WriteInt(adv.mSkillLvUpItemNum);
			// Each count is written before its entries, so the reader knows how many to loop over.
			w.WriteInt(adv.CharacterDictionary.Count);
			foreach (AdvCharacter chara in adv.CharacterDictionary.Values)
			{
				chara.Serialize(w);
			}
			adv.mPartySaveData.SerializeToBinary(w);
			w.WriteInt(adv.AdvDungeonSaveDatas.Count);
			foreach (System.Collections.Generic.KeyValuePair<int, AdvDungeonSaveData> kv in adv.AdvDungeonSaveDatas)
			{
				// Dungeon and stage entries each write their int key before their data, as the
				// reader expects.
				w.WriteInt(kv.Key);
				kv.Value.SerializeToBinary(w);
			}
			w.WriteInt(adv.AdvStageSaveDatas.Count);
			foreach (System.Collections.Generic.KeyValuePair<int, AdvStageSaveData> kv in adv.AdvStageSaveDatas)
			{
				w.WriteInt(kv.Key);
				kv.Value.SerializeToBinary(w);
			}
			w.WriteInt(adv.AdvGotRewardList.Count);
			foreach (long id in adv.AdvGotRewardList)
			{
				w.WriteLong(id);
			}
			w.WriteInt(adv.LastEventInfoID);
			w.WriteDateTime(adv.LastEventInfoDisplayTime);
			w.WriteDateTime(adv.LastPlayTime);
			w.WriteDateTime(adv.LastPGETryInfoDisplayTime);
			w.WriteInt(adv.mAdvEventShowInfoSaveDict.Count);
			foreach (System.Collections.Generic.KeyValuePair<short, AdvEventShowInfo> kv in adv.mAdvEventShowInfoSaveDict)
			{
				// Written as a short key, then a short event ID and a bool, the same order the
				// loader reads.
				w.WriteShort(kv.Key);
				w.WriteShort(kv.Value.mEventId);
				w.WriteBool(kv.Value.mShowInfo);
			}
			w.WriteInt(adv.GuideDialogDispCount);
		}
	}

	// 表のファイルを開き、行数を読んで1行ずつ a_read に渡す(a_read の第2引数は行の番号)
	public static void LoadAdvTable(string a_path, System.Action<JALTAROBinaryReader, int> a_read)
	{
		using (JALTAROBinaryReader stream = new JALTAROResourceBinaryReader(a_path))
		{
			// The first int is the row count. A count of zero calls a_read no times.
			int num = stream.ReadInt();
			for (int i = 0; i < num; i++)
			{
				// a_read must use up exactly one row, because the next call starts wherever the
				// stream is left.
				a_read(stream, i);
			}
		}
	}

	// a_list の a_index の所に置く(足りなければ null で伸ばす)
	private static void SetAdvTableAt<T>(System.Collections.Generic.List<T> a_list, int a_index, T a_data) where T : class
	{
		// Pads with nulls up to the index. With 2 entries and index 4, three nulls are added and
		// then slot 4 is set. Gaps stay null, and a negative index throws.
		while (a_list.Count <= a_index)
		{
			a_list.Add(null);
		}
		a_list[a_index] = a_data;
	}

	public void LoadAdvDungeonData(string a_path)
	{
		mAdvDungeonData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvDungeonData data = new AdvDungeonData();
				data.deserialize(stream);
				// Keyed by index, so a repeated index keeps the last row.
				mAdvDungeonData[data.index] = data;
			});
	}

	public void LoadAdvStageData(string a_path)
	{
		mAdvStageDataDict.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvStageData data = new AdvStageData();
				data.deserialize(stream);
				mAdvStageDataDict[data.index] = data;
			});
	}

	// ウェーブは Index (short) のあとに、ステージデータのウェーブと同じ並びで書かれている
	// (種類 byte, レベル short, ステージ番号 int, 敵の数 byte, 敵ごとに index int, 大きさ short(1/100), 攻撃 int, スキル攻撃 int)
	public void LoadAdvWaveData(string a_path)
	{
		mAdvWaveDataDict.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvWaveData data = new AdvWaveData();
				// Wave rows are read field by field here instead of by a deserialize method.
				data.Index = stream.ReadShort();
				data.WaveKind = (AdvWaveData.WAVEKIND)stream.ReadByte();
				data.Level = stream.ReadShort();
				data.StageIndex = stream.ReadInt();
				// The enemy count is a single byte, so a wave holds 0 to 255 enemies.
				data.EnemyTable = new AdvWaveData.EnemyPutData[stream.ReadByte()];
				for (int j = 0; j < data.EnemyTable.Length; j++)
				{
					int index = stream.ReadInt();
					// Scale is stored in hundredths, so 150 gives 1.5.
					float scale = stream.ReadShort() / 100.0f;
					int attack = stream.ReadInt();
					int spattack = stream.ReadInt();
					// The slot number j is passed along with each enemy's values.
					data.EnemyTable[j] = new AdvWaveData.EnemyPutData(index, scale, j, attack, spattack);
				}
				mAdvWaveDataDict[data.Index] = data;
			});
	}

	public void LoadAdvSkillEffectData(string a_path)
	{
		mAdvSkillEffectsDataDict.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvSkillEffectData data = new AdvSkillEffectData();
				data.deserialize(stream);
				mAdvSkillEffectsDataDict[data.ID] = data;
			});
	}

	public void LoadAdvEnemysAnimeData(string a_path)
	{
		mAdvEnemysAnimeDataDict.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				DataFixedEnemyAnime data = new DataFixedEnemyAnime();
				// The row number goes to deserialize together with the stream.
				data.deserialize(stream, i);
				mAdvEnemysAnimeDataDict[data.ID] = data;
			});
	}

	// 敵のアニメは AnimeID のアニメデータから付ける(先に LoadAdvEnemysAnimeData を呼ぶこと)
	public void LoadAdvEnemysData(string a_path)
	{
		mAdvEnemysDataDict.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvEnemyData data = new AdvEnemyData();
				data.deserialize(stream, i);
				DataFixedEnemyAnime anime;
				// A missing anime is logged and the enemy is still stored, without an anime.
				if (mAdvEnemysAnimeDataDict.TryGetValue(data.AnimeID, out anime))
				{
					data.SetAnime(anime);
				}
				else
				{
					JALTAROLog.E("Enemy:AnimeData not found : " + data.ID + " : " + data.AnimeID);
				}
				mAdvEnemysDataDict[data.ID] = data;
			});
	}

	public void LoadAdvEnemyAttackRatiosData(string a_path)
	{
		mAdvEnemyAttackRatiosData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvEnemyAttackRatioData data = new AdvEnemyAttackRatioData();
				data.deserialize(stream);
				mAdvEnemyAttackRatiosData[data.ID] = data;
			});
	}

	public void LoadAdvEnemySPAttackRatiosData(string a_path)
	{
		mAdvEnemySPAttackRatiosData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvEnemySPAttackRatioData data = new AdvEnemySPAttackRatioData();
				data.deserialize(stream);
				mAdvEnemySPAttackRatiosData[data.ID] = data;
			});
	}

	public void LoadAdvEnemyAttacksData(string a_path)
	{
		mAdvEnemyAttacksData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvEnemyAttackData data = new AdvEnemyAttackData();
				data.deserialize(stream);
				mAdvEnemyAttacksData[data.ID] = data;
			});
	}

	public void LoadAdvWeaponData(string a_path)
	{
		mAdvWeaponsData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvWeaponData data = new AdvWeaponData();
				data.deserialize(stream);
				// The weapon ID is its list position. Missing IDs leave null gaps.
				SetAdvTableAt(mAdvWeaponsData, data.ID, data);
			});
	}

	public void LoadAdvRarityData(string a_path)
	{
		mAdvRaritysData.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvRarityData data = new AdvRarityData();
				data.deserialize(stream);
				// The rarity value is its list position.
				SetAdvTableAt(mAdvRaritysData, data.Rarity, data);
			});
	}

	public void LoadAdvPointGetEventData(string a_path)
	{
		mAdvPointGetEventDataDict.Clear();
		LoadAdvTable(a_path, (JALTAROBinaryReader stream, int i) =>
			{
				AdvPointGetEventData data = new AdvPointGetEventData();
				data.deserialize(stream);
				mAdvPointGetEventDataDict[data.mEventId] = data;
			});
	}

	// 本体に入っているマスターテーブル(キャラクター、スキル、経験値、報酬)を読む
	public void LoadLocalMTData()
	{
		mAdvCharactersDataDict.Clear();
		// Fixed resource paths, each cleared and reloaded in full on every call.
		LoadAdvTable("Data/DataFixedChara.bin", (JALTAROBinaryReader stream, int i) =>
			{
				AdvCharacterData data = new AdvCharacterData();
				data.deserialize(stream);
				mAdvCharactersDataDict[data.ID] = data;
			});
		mAdvSkillsDataDict.Clear();
		LoadAdvTable("Data/DataFixedSkill.bin", (JALTAROBinaryReader stream, int i) =>
			{
				AdvSkillData data = new AdvSkillData();
				data.deserialize(stream);
				mAdvSkillsDataDict[data.ID] = data;
			});
		mAdvExperienceData.Clear();
		LoadAdvTable("Data/DataFixedExperience.bin", (JALTAROBinaryReader stream, int i) =>
			{
				AdvExperienceData data = new AdvExperienceData();
				data.deserialize(stream);
				// Level 1 goes to index 0, so level n is at n - 1.
				SetAdvTableAt(mAdvExperienceData, data.Level - 1, data);
			});
		mAdvRewardListDict.Clear();
		LoadAdvTable("Data/AdvRewardListData.bin", (JALTAROBinaryReader stream, int i) =>
			{
				AdvRewardListData data = new AdvRewardListData();
				data.deserialize(stream);
				mAdvRewardListDict[data.ID] = data;
			});
	}

	// 報酬の表の1行(無ければ null)
	public AdvRewardListData GetRewardListData(int a_id)
	{
		AdvRewardListData data;
		if (mAdvRewardListDict.TryGetValue(a_id, out data))
		{
			return data;
		}
		return null;
	}

	// ダンジョンのステージの並び(ステージ番号の大きい順。無ければ null)
	public System.Collections.Generic.List<AdvStageData> GetAdvStageDataListFromDungeon(int a_dungeonIndex)
	{
		System.Collections.Generic.List<AdvStageData> list = new System.Collections.Generic.List<AdvStageData>();
		foreach (AdvStageData data in mAdvStageDataDict.Values)
		{
			if (data.dungeon_index == a_dungeonIndex)
			{
				list.Add(data);
			}
		}
		// No stage for that dungeon gives null, not an empty list.
		if (list.Count == 0)
		{
			return null;
		}
		// Sorted with AdvStageData's own comparison.
		list.Sort();
		return list;
	}
	//==============================================================
}

using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class GameStateLogo : GameState
{
	protected GameStateManager mGameState = null;

	protected ConfirmDialog mConfirmDialog = null;
	
	public enum STATE
	{
		LOAD_WAIT = 0,
		PERMISSON_CHECK,
		PERMISSON_WAIT,
		START_LOGO,
		UNLOAD_WAIT,
		MAIN,
		WAIT,
		DLLISTHASH_CHECK,
		DLLISTHASH_WAIT,
	};
	StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);

	UISprite mBgSprite = null;

	bool mPermissionCheckFinished = false;
	bool mPermissionAllowed = false;

	public class PermissionResultJSON
	{
		public bool result{ get; set; }
	};

	public enum CONNECT_STATE
	{
		INIT = 0,
		WAIT,
		AUTH_CHECK,
		AUTH_WAIT,
		NICKNAME_CHECK,
		NICKNAME_WAIT,
		GAMEINFO_CHECK,
		GAMEINFO_WAIT,
		MARKETING_INIT,
		DEVICE_TOKEN,
		SEGMENTINFO_CHECK,
		SEGMENTINFO_WAIT,
		GETGAMEDATA_CHECK,
		GETGAMEDATA_WAIT,
		GETGEM_CHECK,
		GETGEM_WAIT,
		AUTOLOGIN_CHECK,
		AUTOLOGIN_WAIT,
		GET_ADV_GAMEDATA,
		GET_ADV_GAMEDATA_WAIT,
		CHECKMASTERTABLE,
		CHECKMASTERTABLE_WAIT,
		GETMASTERTABLE,
		GETMASTERTABLE_WAIT,
		GETALLITEM,
		GETALLITEM_WAIT,
		COMPLETE,
	}
	private StatusManager<CONNECT_STATE> mConnectState = new StatusManager<CONNECT_STATE>(CONNECT_STATE.INIT);

	private List<SNS> mAutoLoginList = null;
	private int mLoginWaitCnt = 0;
	private bool mOptionSNSUpdate = false;

	protected Camera mBeelineLogoCamera = null;

	static int init_step = 0;

	static bool isShowAuthErrorDialog = false;

	bool isJALTAROLogoFinished = false;

	static float first_device_token = 0f;
	static string device_token;

	public static bool isRestartAfterTransfer = false;

	private bool mIsInitGameStepFinished = false;
	private bool debugdialog_open_flag = false;
	private float debugdialog_open_pushtime = 0.0f;
	private bool debugdialog_opening_flag = false;
	private bool debugdialog_open_finished = false;
	private float first_debugdialog_open_checktime = -1.0f;

	#region RequestNetAboutTick
	/// <summary>
	/// リクエストに広告情報を含めるため、初回通信処理である人の情報を
	/// 取得しています。
	/// </summary>
	AdInfo mAdInfo = null;
	/// <summary>
	/// 広告情報を取得中
	/// </summary>
	volatile bool mAdInfoAcquiring = false;
	#endregion RequestNetAboutTick
	
	/// <summary>
	/// void Update で ConnectBase を生成 & ResultCallback設定と
	/// FinishedCallbackの実行の間に Update が呼ばれた場合、再初期化されてしまうので
	/// ここにインスタンスは残しておく
	/// </summary>
	ConnectInstance mConnectInstance;

	bool mIsOpenApplicationDetailsSettings = false;

	private bool mMaintenanceRetryFlg;	
	
	private static bool first_loading_anime = true;
	private static float first_connect_establish = -1f;

	private bool mIsPlayerReset;
	private int mResetReason = -1;
	private Player mOldPlayer;
	private PlayerData mOldSaveData;
	private AdvSaveData mOldAdvSaveData;
	private string mOldAuthKey;
	private bool mIsBootMaintenanceCheckSuccess;


	public override void Start()
	{
		base.Start();
		mGameState = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
	}
	
	public override void Unload()
	{
		base.Unload();
		mState.Change(STATE.UNLOAD_WAIT);
	}
	
	public override void Update()
	{
		switch( mState.GetStatus() )
		{
		case STATE.LOAD_WAIT:
			if( isLoadFinished() == true )
			{
				mState.Change(STATE.PERMISSON_CHECK);
			}
		break;
		
		case STATE.PERMISSON_CHECK:
			int error;
			error = JALTAROUnity.checkPermission();
			if( error != 0 )
			{
				List<string> keyList = new List<string>();
				if( (error & 1) != 0 )
				{
					keyList.Add("PermissionText_2");
				}
				if( (error & 2) != 0 )
				{
					keyList.Add("PermissionText_3");
				}
#if !UNITY_4_3
				if( (error & 4) != 0 )
				{
					keyList.Add("PermissionText_4");
				}
#endif
				
				PermissionADListDialog dlg = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<PermissionADListDialog>();
				dlg.HEADER_PERMISSION_KEY = "PermissionText_1";
				dlg.PermissionKeyArray = keyList.ToArray();
				
				dlg.SetClosedCallback( delegate()
					{
						JALTAROUnity.requestPermission (this.gameObject.name, "OnRequestPermissionResult");
						mState.Change(STATE.PERMISSON_WAIT);
					}
				);
				
				mState.Change(STATE.WAIT);
			}
			else
			{
				mState.Change(STATE.START_LOGO);
			}
			break;
		
		case STATE.PERMISSON_WAIT:
			if( mPermissionCheckFinished == true )
			{
				int error2;
				error2 = JALTAROUnity.checkPermission();
				
				string title = string.Empty;
				string message = string.Empty;
				List<string> keyList = new List<string>();

				if( error2 != 0 )
				{
					if( (error2 & 1) != 0 )
					{
						keyList.Add("PermissionText_2");
					}
					if( (error2 & 2) != 0 )
					{
						keyList.Add("PermissionText_3");
					}
#if !UNITY_4_3
					if( (error2 & 4) != 0 )
					{
						keyList.Add("PermissionText_4");
					}
#endif

					int showRationale = JALTAROUnity.shouldShowRequestPermissionRationale();
					if( showRationale != 0 && (error2 & showRationale) != 0 )
					{
						// パーミッションダイアログのResult で拒否&次回以降表示しないを選択している場合
						PermissionADListDialog dlg = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<PermissionADListDialog>();
						dlg.HEADER_PERMISSION_KEY = "PermissionText_1";
						dlg.PermissionKeyArray = keyList.ToArray();
						
						dlg.SetClosedCallback( delegate()
							{
								mIsOpenApplicationDetailsSettings = true;
								JALTAROUnity.openApplicationDetailsSettings();
							}
						);

						mState.Reset(STATE.WAIT, false);
						break;
					}
					else
					{
						mPermissionCheckFinished = false;

						// まだ許可していないのでリトライ
						PermissionADListDialog dlg = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<PermissionADListDialog>();
						dlg.HEADER_PERMISSION_KEY = "PermissionText_1";
						dlg.PermissionKeyArray = keyList.ToArray();
						
						dlg.SetClosedCallback( delegate()
							{
								JALTAROUnity.requestPermission (this.gameObject.name, "OnRequestPermissionResult");
								mState.Change(STATE.PERMISSON_WAIT);
							}
						);

						mState.Reset(STATE.WAIT, false);
						break;
					}
				}
				else
				{
					// パーミッション許可OK
					title = Localization.Get( "PermissionAllowedTitle" );
					message = Localization.Get( "PermissionAllowedText" );
				}

				ConfirmDialog dlg2 = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				dlg2.Init( title, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, false, true );
				dlg2.SetButtonSeEnable( false );
				dlg2.SetClosedCallback( delegate( ConfirmDialog.SELECT_ITEM item )
				                       {
					GameMain.ApplicationQuit();
				}
				);

				mState.Change(STATE.WAIT);
			}
			
			break;

		case STATE.START_LOGO:
			StartCoroutine(Process());
			StartCoroutine(Render());
			
			mState.Change(STATE.MAIN);
			break;

		case STATE.UNLOAD_WAIT:
			if( isUnloadFinished() == true )
			{
				mState.Change(STATE.WAIT);
			}
		break;

		case STATE.MAIN:
			if( GameMain.IsLoaded == true )
			{
				if( first_loading_anime == false )
				{
					mGame.FinishLoading();
				}

				if( GameMain.IsLogoFinished == true )
				{
					FinishBeelineLogo();

					if( GameMain.USE_DEBUG_STATE == true )
					{
						if (GameMain.USE_RESOURCEDL)
						{
							mGame.mDLManager.LoadLocalDLData(false);
						}
						mGameState.SetNextGameState(GameStateManager.GAME_STATE.DEBUG, false);
					}
					else if (mGame.mMaintenanceProfile.IsServiceFinished)
            		{
						mGameState.SetNextGameState(GameStateManager.GAME_STATE.SERVICE_FINISH, false);
					}
					else if (GameMain.USE_RESOURCEDL)
					{
						bool isSuccess = mGame.mDLManager.DLFilelistHashCheck();
						mGame.mDLManager.LoadLocalDLData(true);
						isSuccess &= mGame.mDLManager.CheckDLFileIntegrity(true, true);
						if (isSuccess)
						{
							mGame.mDLManager.LoadDownloadFiles();
							mGameState.SetNextGameState(GameStateManager.GAME_STATE.TITLE, false);
						}
						else
						{
							mGameState.SetNextGameState(GameStateManager.GAME_STATE.PRETITLE, false);
						}
					}
					else
					{
						mGameState.SetNextGameState(GameStateManager.GAME_STATE.TITLE, false);
					}
					mState.Change(STATE.UNLOAD_WAIT);
				}
			}
			else
			{
				if( GameMain.IsLogoFinished == true )
				{
					if( isShowAuthErrorDialog == true )
					{
						if( first_loading_anime == false)
						{
							first_loading_anime = true;
							mGame.FinishLoading();
						}
					}
					else
					{
						if( first_loading_anime == true )
						{
							first_loading_anime = false;
							mGame.StartLoading ();
						}
					}
				}
			}
		break;

		case STATE.WAIT:
		break;
		}

		mState.Update();
	}

	IEnumerator Process()
	{
		float _start = Time.realtimeSinceStartup;
		
		bool loaded = false;
		if( isRestartAfterTransfer == false )
		{
			init_step = 0;
			GameMain.load_step_wait = false;
			do
			{
				loaded = InitGameStep(init_step);
				if( GameMain.load_step_wait == false )
				{
					init_step++;
				}
				yield return null;
			}
			while( loaded == false );
		}
		else
		{
			first_device_token = 0f;
			isRestartAfterTransfer = false;
			mIsInitGameStepFinished = true;
		}

		_start = Time.realtimeSinceStartup;

		if( mGame.mMaintenanceProfile.IsServiceFinished == false )
		{
			loaded = false;
			init_step = 0;
			GameMain.load_step_wait = false;
			do
			{
				loaded = InitServerCommuStep();
				yield return null;
			}
			while( loaded == false );
		}

		yield return null;

		GameMain.IsLoaded = true;
	}

	IEnumerator Render()
	{
		GameMain.IsLogoFinished = false;

		ResImage resImageLogo = ResourceManager.LoadImage("LOGO");

		mGame.mCamera.backgroundColor = UnityEngine.Color.black;
		
		mBgSprite = Util.CreateSprite("Bg", mRoot, resImageLogo.Image);
		Util.SetSpriteInfo(mBgSprite, "back", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mBgSprite.type = UIBasicSprite.Type.Tiled;
		SetLayout( Util.ScreenOrientation);

		UISprite dummy0 = Util.CreateSprite("Attention", mRoot, resImageLogo.Image);
		Util.SetSpriteInfo(dummy0, "caution", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		UISprite dummy1 = Util.CreateSprite("Attention2", dummy0.gameObject, resImageLogo.Image);
		Util.SetSpriteInfo(dummy1, "caution2", 1, new Vector3(0,-230,0), Vector3.one, false, UIWidget.Pivot.Center);
		UISprite dummy2 = Util.CreateSprite("Attention3", dummy1.gameObject, resImageLogo.Image);
		float dummy3 = 116;
		Util.SetSpriteInfo(dummy2, "caution3", 1, new Vector3(dummy3, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		StartCoroutine ("TapWaitArrow", dummy2);
		StartCoroutine(GrayIn(0.5f, 0.0f));
		yield return new WaitForSeconds(0.5f);
		while(mGame.mTouchUpTrg == false)
		{
			yield return 0;
		}
		StopCoroutine ("TapWaitArrow");
		StartCoroutine(GrayOut(1.0f, Color.black, 0.5f));
		yield return new WaitForSeconds(0.5f);
		GameObject.Destroy(mBgSprite.gameObject);
		mBgSprite = null;
		GameObject.Destroy(dummy0.gameObject);
		
		bool skip = false;
		StartCoroutine(GrayOut(1.0f, Color.black, 0.0333333351f));
		yield return 0;
		mGame.mCamera.backgroundColor = UnityEngine.Color.white;
		dummy1 = Util.CreateSprite("Logo", mRoot, resImageLogo.Image);
		Util.SetSpriteInfo(dummy1, "splash_SYVALIX00", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		StartCoroutine(GrayIn(0.5f, 0.0f));
		yield return new WaitForSeconds(0.5f);
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < 1.0f)
		{
			if(mGame.mTouchUpTrg == true)
			{
				skip = true;
				break;
			}
			yield return 0;
		}
		if(skip == false)
		{
			StartCoroutine(GrayOut(1.0f, Color.black, 0.5f));
			yield return new WaitForSeconds(0.5f);
		}
		GameObject.Destroy(dummy1.gameObject);

		skip = false;
		
		StartCoroutine(GrayOut(1.0f, Color.black, 0.0333333351f));
		yield return 0;
		mGame.mCamera.backgroundColor = new UnityEngine.Color(0.952941179f, 0.4509804f, 0.129411772f, 1.0f);
		dummy1 = Util.CreateSprite("Logo", mRoot, resImageLogo.Image);
		Util.SetSpriteInfo(dummy1, "splash", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		StartCoroutine(GrayIn(0.5f, 0.0f));
		yield return new WaitForSeconds(0.5f);

		startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < 1.0f)
		{
			if(mGame.mTouchUpTrg == true)
			{
				skip = true;
				break;
			}
			yield return 0;
		}
		if(skip == false)
		{
			StartCoroutine(GrayOut(1.0f, Color.black, 0.5f));
			yield return new WaitForSeconds(0.5f);
		}
		GameObject.Destroy(dummy1.gameObject);
		isJALTAROLogoFinished = true;
		
		
		mGame.mCamera.backgroundColor = UnityEngine.Color.black;
		
		while(!GameMain.mMaintenanceProfileCheckDone || !GameMain.mMaintenanceProfileSucceed)
		{
			yield return 0;
		}

		if( mGame.mMaintenanceProfile.IsServiceFinished == false )
		{
			mBgSprite = Util.CreateSprite("Bg", mRoot, resImageLogo.Image);
			Util.SetSpriteInfo(mBgSprite, "back", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			mBgSprite.type = UIBasicSprite.Type.Tiled;
			SetLayout( Util.ScreenOrientation);

			dummy1 = Util.CreateSprite("AnniversaryLogo", mRoot, resImageLogo.Image);
			Util.SetSpriteInfo(dummy1, "20anniversarylogo", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			if(skip == false)
			{
				StartCoroutine(GrayIn(0.5f, 0.0f));
				yield return new WaitForSeconds(0.5f);
			}
			skip = false;

			startTime = Time.realtimeSinceStartup;
			while(Time.realtimeSinceStartup - startTime < 1.0f)
			{
				if(mGame.mTouchUpTrg == true)
				{
					skip = true;
					break;
				}
				yield return 0;
			}
			
			StartCoroutine(GrayOut(1.0f, Color.black, 0.5f));
			yield return new WaitForSeconds(0.5f);
		}

		GameMain.IsLogoFinished = true;
		
		yield return null;
	}

	IEnumerator TapWaitArrow(UISprite sprite){
				float angle = 0;
				while (true) {
						angle += Time.deltaTime * 360f;
						sprite.transform.localScale = new Vector3 (Mathf.Cos (Mathf.Deg2Rad * angle), 1f, 1f);
						yield return 0;
				}
		}
	
	public override System.Collections.IEnumerator LoadGameState()
	{
		float _start = Time.realtimeSinceStartup;
		
		yield return Resources.UnloadUnusedAssets();
		
		Camera camera = GameObject.Find("Camera").GetComponent<Camera>();

		yield return 0;

		LoadGameStateFinished();
		
		yield return 0;
	}

	public override System.Collections.IEnumerator UnloadGameState()
	{
		ResourceManager.UnloadSsAnimationAll(false);
		yield return 0;
		ResourceManager.UnloadImageAll(false);

		mGame.UnloadNotPreloadSoundResources (true);

		yield return 0;

		UnloadGameStateFinished();

		yield return 0;
	}
	
	public override void OnScreenChanged(ScreenOrientation o)
	{
		if( isLoadFinished() == true )
		{
			SetLayout( o );
		}
	}
	private void SetLayout(ScreenOrientation o)
	{
		if( mBgSprite != null )
		{
			// 1920x1022 に収まるようにスケールを設定
			Vector2 scr = Util.LogScreenSize();
			float scl = scr.y / 1022f;
			mBgSprite.transform.localScale = new Vector3(scl, scl, 1f);
			mBgSprite.SetDimensions((int)(scr.x / scl), (int)(scr.y / scl));
		}
	}
	public void OnBackKeyPress()
	{
	}
	public void OnQuitDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if( item == ConfirmDialog.SELECT_ITEM.YES )
		{
			Application.Quit();
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	void OnApplicationPause( bool pauseState )
	{
		if( pauseState )
		{
		}
		else
		{
			if( mIsOpenApplicationDetailsSettings )
			{
				mIsOpenApplicationDetailsSettings = false;
				mPermissionCheckFinished = true;
				mState.Change(STATE.PERMISSON_WAIT);
			}
		}
	}

	bool MaintenanceErrorInLogoDisplay (ConnectBase a_target)
	{
		bool _result = false;

		mMaintenanceRetryFlg = false;
		if (GameMain.MaintenanceMode == true) {
			a_target.SetResultWaitCallback (new ConnectBase.OnStateWaitHandler (MaintenanceModeDialogCheck));

			if (GameMain.IsLogoFinished == false){
				StartCoroutine (MaintenanceErrorLogoDisplayWait ());
			} else {
				mGame.CreateMaintenanceDialog (ConnectCommonErrorDialog.STYLE.MAINTENANCE_RETRY, new ConnectCommonErrorDialog.OnDialogClosed (OnMaintenanceDialogClosedRetry));
			}
			_result = true;
		}
		return _result;
	}

	private IEnumerator MaintenanceErrorLogoDisplayWait ()
	{
		while (true) {
			if( GameMain.IsLogoFinished == true ){
				mGame.CreateMaintenanceDialog (ConnectCommonErrorDialog.STYLE.MAINTENANCE_RETRY, new ConnectCommonErrorDialog.OnDialogClosed (OnMaintenanceDialogClosedRetry));
				break;
			}
			yield return null;
		}
	}

	void OnMaintenanceDialogClosedRetry (ConnectCommonErrorDialog.SELECT_ITEM i,int a_state)
	{
		mMaintenanceRetryFlg = true;
	}

	void MaintenanceModeDialogCheck (ConnectBase a_target)
	{
		if( mMaintenanceRetryFlg == true ) {
			if (mGame.mPlayer != null) {
				mGame.mPlayer.Data.LastGetMaintenanceInfoTime = DateTimeUtil.UnitLocalTimeEpoch;
			}
			a_target.StartConnect ();
		}
	}
	private void ResetPlayer(InheritingConfirmDialog.REASON aReason)
	{
		UserDataInfo _uDInfo = UserDataInfo.Instance;
		short alocalMTVersion = mGame.mPlayer.AdvSaveData.mAdvLoaclMTVersion;
		AdvSaveMasterTableData aAdvSaveMasterTableData = mGame.mPlayer.AdvSaveMasterTableData;
		if (_uDInfo.mDataState == UserDataInfo.DATA_STATE.LOADED)
		{
			mOldSaveData = mGame.mPlayer.Data;

			ServerCramVariableData.mLocalUUID = mOldSaveData.UUID;
			ServerCramVariableData.mLocalHiveId = mOldSaveData.HiveId;
			ServerCramVariableData.mLocalSearchID = mOldSaveData.SearchID;
		}

		if (_uDInfo.mAdvDataState == UserDataInfo.DATA_STATE.LOADED)
		{
			mOldAdvSaveData = mGame.mPlayer.AdvSaveData;
		}
		
		if (_uDInfo.mAuthKeyState == UserDataInfo.DATA_STATE.LOADED)
		{
			mOldAuthKey = _uDInfo.AuthKey;
		}
		
		mOldPlayer = mGame.mPlayer;
		
		mGame.mPlayer = Player.CreateForNewPlayer();
		mGame.mPlayer.AdvSaveData = AdvSaveData.InitAdvData();
		
		mGame.mOptions = Options.CreateForNewPlayer();

		mGame.mPlayer.AdvSaveData.mAdvLoaclMTVersion = alocalMTVersion;
		mGame.mPlayer.AdvSaveMasterTableData = aAdvSaveMasterTableData;

		_uDInfo.ReCreateAuthKey(false);
		
		mResetReason = -1;
		switch(aReason)
		{
		case InheritingConfirmDialog.REASON.LOAD_ERROR:
			mResetReason = 0;
			
			if (_uDInfo.mDataState != UserDataInfo.DATA_STATE.LOADED)
			{
				mResetReason += 1;
			}
			
			if (_uDInfo.mAdvDataState != UserDataInfo.DATA_STATE.LOADED)
			{
				mResetReason += 1 << 1;
			}
			
			if (_uDInfo.mAuthKeyState != UserDataInfo.DATA_STATE.LOADED)
			{
				mResetReason += 1 << 2;
			}
			break;

		case InheritingConfirmDialog.REASON.AUTHKEY_ERROR:
			mResetReason = 101;
			break;

		default:
			break;
		}
		
		mGame.mConcierge.ResetGameConcierge();
		
		mIsPlayerReset = true;
	}

	private void SaveResetPlayer()
	{
		UserDataInfo _uDInfo = UserDataInfo.Instance;
		ServerCram.SendDataTransferDialog(mResetReason, mOldPlayer, mOldSaveData, mOldAdvSaveData, mOldAuthKey);

		_uDInfo.mResetReason = mResetReason;
		_uDInfo.Save(true);
		mGame.Save();
		mGame.SaveAdvData(false, false, false);
		mGame.SaveOptions();

		mIsPlayerReset = false;
		mResetReason = -1;
		mOldPlayer = null;
		mOldSaveData = null;
		mOldAdvSaveData = null;
		mOldAuthKey = null;
	}

	private bool InitGameStep(int step)
	{
		bool result = false;

		float _start = Time.realtimeSinceStartup;

		switch (step)
		{
			case 0:
				Constants.Load();
				break;

			case 1:
				break;

			case 2:
				mGame.LoadOptions();
				break;

			case 3:
				mGame.LoadBoosterData("Data/Booster.bin");
				mGame.LoadTileData("Data/Tile.bin");
				mGame.LoadShopData("Data/Shop.bin");
				mGame.LoadEventData("Data/Event/EventData.bin");
				mGame.LoadTrophyExchangeData("Data/TrophyExchange.bin");
				mGame.LoadSpecialDailyData("Data/Event/SpecialDailyData.bin");
				mGame.LoadAlternateRewardData("Data/AlternateRewardData.bin");
				mGame.LoadCompanionData("Data/Companion.bin");
				mGame.LoadAccessoryData("Data/Accessory.bin");
				mGame.LoadDailyChallenge( "ScriptableObject/DailyChallenge/DailyChallenge" );
				MissionManager.LoadMissionData();

				mGame.LoadAdvTileData("Data/TileAdv.bin");
				mGame.LoadAdvDungeonData("Data/AdvDungeonData.bin");
				mGame.LoadAdvStageData("Data/AdvStageData.bin");
				mGame.LoadAdvWaveData("Data/AdvWaveData.bin");
				mGame.LoadAdvSkillEffectData("Data/DataFixedSkill_SkillEffect.bin");
				mGame.LoadAdvEnemysAnimeData("Data/DataFixedEnemyAnime.bin");
				mGame.LoadAdvEnemysData("Data/DataFixedEnemy.bin");
				mGame.LoadAdvEnemyAttackRatiosData("Data/DataFixedEnemyAttack.bin");
				mGame.LoadAdvEnemySPAttackRatiosData("Data/DataFixedEnemySPAttack.bin");
				mGame.LoadAdvEnemyAttacksData("Data/DataFixedEnemyAttack_Attack.bin");
				mGame.LoadAdvWeaponData("Data/DataFixedEquip.bin");
				mGame.LoadAdvRarityData("Data/DataFixedRarity.bin");
				
				mGame.LoadAdvPointGetEventData("Data/AdvPointGetEventData.bin");
				
				mGame.SwitchTileData(false);
			break;
			
			case 4:
				mGame.InitNetwork();
				mGame.InitPurchase();
				
			break;

			case 5:
			{
				for( int i=0; i<Res.LOAD_PATICLES.Length; i++ )
				{
					GameMain.LoadParticlePrefab( Res.LOAD_PATICLES[i] );
				}
			}break;

			case 6:
				mGame.LoadPlayerData();
				mGame.LoadMetadata();
				mGame.LoadAdvSaveData();
				if (mGame.mPlayer.AdvSaveData.mAdvLoaclMTVersion == 1290)
				{
					mGame.LoadMTData();
				}
				else
				{
					mGame.LoadLocalMTData();
				}

				UserBehavior.Load();

				if(mGame.mPlayer.Data.AppVersion < 1230)
				{
					UserBehavior.Instance.ConvertOptionPurchaseHistory(mGame.mOptions);
					mGame.mConcierge.DeserializeFromPlayerPrefs();
				}

				UserDataInfo _uDInfo = UserDataInfo.Instance;
				_uDInfo.Load();
				//引き継ぎ済みフラグが立っていた場合
				if(_uDInfo.IsInstalled() == true)
				{
					_uDInfo.mShowInheriting = true;
					_uDInfo.Save(false);
				}
				else if (_uDInfo.IsDataDameged() == true)
				{
					ResetPlayer(InheritingConfirmDialog.REASON.LOAD_ERROR);
				}
			break;

			case 7:
				if( GameMain.OPEN_DEBUGDIALOG_BOOT == true )
				{
					if( debugdialog_opening_flag == false )
					{
						if( first_debugdialog_open_checktime < 0f )
						{
							first_debugdialog_open_checktime = Time.realtimeSinceStartup;
							GameMain.load_step_wait = true;
							debugdialog_open_flag = false;
							debugdialog_open_pushtime = 0f;
						}
						
						if( mGame.mTouchCnd == true )
						{
							debugdialog_open_pushtime += Time.deltaTime;
						}

						if( debugdialog_open_pushtime > 3.0f )
						{
							debugdialog_open_flag = true;
						}
						float _now_sec = Time.realtimeSinceStartup - first_debugdialog_open_checktime;

						if( _now_sec > 5.0f || debugdialog_open_flag == true )
						{
							if( debugdialog_open_flag == true )
							{
								debugdialog_opening_flag = true;
								debugdialog_open_finished = false;
								debugdialog_open_flag = false;

								SMDDebugDialog dialog = Util.CreateGameObject("DebugMenu", mRoot).AddComponent<SMDDebugDialog>();
								dialog.SetGameState( this );
								dialog.SetInitializePage(SMDDebugDialog.PAGE.BOOK);
								dialog.SetClosedCallback(new SMDDebugDialog.OnDialogClosed(
																delegate(SMDDebugDialog.SELECT_ITEM item)
                                                                {
																	debugdialog_open_finished = true;
																}
															));
							}
							else
							{
								GameMain.load_step_wait = false;
							}
						}
					}
					else if( debugdialog_open_finished == true )
					{
						GameMain.load_step_wait = false;
					}
				}
			break;
			
			case 8:
			break;

			case 9:
			{
				string key = string.Empty;
				if (GameMain.DEBUG_DEBUGSERVERINFO == true)
				{
					key = "debug";
					GameMain.GET_MAINTENANCE_INFO_FREQ = 240;
				}
				mGame.Network_GetMaintenanceProfile(string.Empty, key);

				GameMain.load_step_wait = false;
			}
			break;



			case 10:
				// 完了待ち
				GameMain.load_step_wait = true;

				if( GameMain.mMaintenanceProfileCheckDone == true )
				{
					if( GameMain.mMaintenanceProfileSucceed == true )
					{
						if (mGame.mMaintenanceProfile.IsServiceFinished == true)
						{
							GameMain.load_step_wait = false;
						}
						else if (GameMain.MaintenanceMode == true)
						{
							if ( !GameMain.IsLogoFinished ){
								break;
							}
							isShowAuthErrorDialog = true;
							mGame.CreateMaintenanceDialog (ConnectCommonErrorDialog.STYLE.MAINTENANCE_RETRY, new ConnectCommonErrorDialog.OnDialogClosed (OnMaintenanceDialogClosed));
 							init_step = 11;
						}
						else
						{
							GameMain.load_step_wait = false;
						}
					}
					else
					{
						if ( !isJALTAROLogoFinished ){
							break;
						}
						mGame.CreateConnectErrorMaintenaceDialog (ConnectCommonErrorDialog.STYLE.RETRY, new ConnectCommonErrorDialog.OnDialogClosed (OnMaintenanceCheckErrorDialogClosed), 9);
						init_step = 11;
					}
				}

				break;
				
			case 11:
				break;

			case 12:
				// 購入情報、キャンペーンの消費賞品情報読み込み
				PurchaseManager.LoadPurchaseData();
				PurchaseManager.LoadCampaignLogData();

				mGame.LoadServerCramVariableData();
				
				// ユーザ起動回数の記録
				int boot_count;
				if (mGame.CountPlayerBoot(out boot_count) == true)
				{
				}
				break;
				
			case 13:
                GameMain.load_step_wait = !PurchaseManager.instance.IsInitialized;
				break;
				
			case 14:
				{
					mAdInfoAcquiring = true;
					mAdInfo = new AdInfo();
					bool result2 = JALTAROUnity.getAdvertisingInfoAsync(this.gameObject);
					if (result2 == false)
					{
						mAdInfoAcquiring = false;
					}
				}
				break;
			case 15:
				if (mAdInfoAcquiring)
				{
					// 完了するまで待機
					GameMain.load_step_wait = true;
				}
				else
				{
					Network.AdInfo = mAdInfo;	//	mAdInfo で Network.AdInfo を初期化
					GameMain.load_step_wait = false;
				}
				break;

			case 16:
				mGame.mPlayer.Data.StartupCount++;
				break;
				
			default:
				if (step > 16)
				{
					mIsInitGameStepFinished = true;
					result = true;
				}
				
				break;
		}

		float _time = Time.realtimeSinceStartup - _start;

		return result;
	}

	//call back
	private void OnConnectErrorRetry(int a_state)
	{
		isShowAuthErrorDialog = false;
		mConnectState.Change ((CONNECT_STATE)a_state);
	}

	private void OnConnectErrorAbandon()
	{
		isShowAuthErrorDialog = false;
		mConnectState.Change (CONNECT_STATE.GAMEINFO_CHECK);
	}

	private void OnConnectErrorAbandonToComplete()
	{
		isShowAuthErrorDialog = false;
		mConnectState.Change (CONNECT_STATE.COMPLETE);
	}
	
	private void MaintenanceConnectFinishedCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
	{
		mIsBootMaintenanceCheckSuccess = true;
		mConnectInstance = null;
 	}

	private void AuthConnectCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
	{
		if(!a_error)
		{
			if(mIsPlayerReset == true)
			{
				SaveResetPlayer();
			}
			mGame.RetryCount = 0;
			
			if(mGame.mPlayer.UUID == 0 || GameMain.MaintenanceMode == true)
			{
				mConnectState.Change(CONNECT_STATE.COMPLETE);
			}
			else
			{
				mConnectState.Change(CONNECT_STATE.NICKNAME_CHECK);
			}
		}
		else
		{
			bool isTransfered = false;
			for (int i=0; i<a_result.Count; ++i)
			{
				if (a_result[i].ErrorType == ConnectResult.ERROR_TYPE.Transfered)
				{
					isTransfered = true;
					break;
				}
			}

			if (isTransfered == true)
			{
				mConnectState.Change(CONNECT_STATE.NICKNAME_CHECK);
			}
			else
			{
				JALTAROLog.E("Connection Error : First Connect");
			}
		}
		mConnectInstance = null;

	}
	
	private void FirstConnectCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
    {
		if(!a_error)
		{
			mGame.RetryCount = 0;
			
			if(mGame.mPlayer.UUID == 0 || GameMain.MaintenanceMode == true)
			{
				mConnectState.Change(CONNECT_STATE.COMPLETE);
			}
			else
			{
			    mConnectState.Change(CONNECT_STATE.MARKETING_INIT);
			}
		}
		else
		{
			JALTAROLog.E("Connection Error : First Connect");
		}
		mConnectInstance = null;
	}
	private void SecondConnectCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
	{
		if(!a_error)
		{
			mGame.RetryCount = 0;
			mConnectState.Change(CONNECT_STATE.AUTOLOGIN_CHECK);

			ServerCram.SendStart();

			// チュートリアル完了の時はオンラインで完了と判定しない
			if (mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL1, false) == false)
			{
	            //オンラインで完了扱いにする
	            mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.STARTUP_7000);
	            mGame.Save();
			}
		}
		else
		{
			JALTAROLog.E("Connection Error : Second Connect");
		}
		
		mConnectInstance = null;
	}
	
	private void AdvDataConnectCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
    {
		if(!a_error)
		{
			mGame.RetryCount = 0;
		}
		
		mConnectState.Change(CONNECT_STATE.GETMASTERTABLE);
		mConnectInstance = null;
	}
	private void AdvMasterTableConnectCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
	{
		if(!a_error)
		{
			mGame.RetryCount = 0;

			mGame.SaveMTData();

			mConnectState.Change(CONNECT_STATE.GETALLITEM);
		}
		mConnectInstance = null;
	}
	private void AdvGetAllItemConnectCallback(List<ConnectResult> a_result, bool a_error, bool a_abort )
	{
		if(!a_error)
		{
			mGame.RetryCount = 0;
			mGame.mPlayer.AdvSaveData.UpdateMyCharaDict();
			
			mConnectState.Change(CONNECT_STATE.COMPLETE);
		}
		mConnectInstance = null;
	}
	
	private bool InitServerCommuStep()
	{
		bool result = false;
		
		// ゲームステップ完了待ち
		if( mIsInitGameStepFinished == false )
		{
			return false;
		}

		float _start = Time.realtimeSinceStartup;
		
		bool log_state_dump = true;
		
		CONNECT_STATE _s = mConnectState.GetStatus();
        switch(_s)
        {
    		// 初期化処理
    		case CONNECT_STATE.INIT:
    			mConnectState.Change(CONNECT_STATE.AUTH_CHECK);
    		break;
    		
    		// 待機状態
    		case CONNECT_STATE.WAIT:
    			log_state_dump = mConnectState.IsChanged();
    		break;
    		
    		// AUTH通信開始
    		case CONNECT_STATE.AUTH_CHECK:
				mGame.Network_UserAuth ();
    			mConnectState.Change(CONNECT_STATE.AUTH_WAIT);
    		break;
    
    		// AUTH結果チェック中
    		case CONNECT_STATE.AUTH_WAIT:
				if( GameMain.mUserAuthCheckDone == true )
                {
		    		if( GameMain.mUserAuthSucceed == true )
					{
						if(mIsPlayerReset == true)
						{
							SaveResetPlayer();
						}
						
						mGame.RetryCount = 0;
						
						mConnectState.Change(CONNECT_STATE.NICKNAME_CHECK);
					}
					else
					{
						// 引き継ぎ認証エラー
						if (GameMain.mUserAuthErrorCode == Server.ErrorCode.AUTHKEY_REGISTERED)
						{
							UserDataInfo.Instance.ReCreateAuthKey(true);
							mConnectState.Change(CONNECT_STATE.AUTH_CHECK);
						}
						else if (GameMain.mUserAuthErrorCode == Server.ErrorCode.AUTHKEY_DIFFERENT)
						{
							ResetPlayer(InheritingConfirmDialog.REASON.AUTHKEY_ERROR);
							mConnectState.Change(CONNECT_STATE.AUTH_CHECK);
						}
						// 失敗
						else if( GameMain.IsLogoFinished == true )
						{
							isShowAuthErrorDialog = true;
							switch(GameMain.mUserAuthErrorCode)
							{
							case Server.ErrorCode.MAINTENANCE_MODE:
								mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)CONNECT_STATE.AUTH_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry), new GameMain.OnConnectAbandon(OnConnectErrorAbandon));
								break;
							default:
								mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.AUTH_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry));
								break;
							}
							mConnectState.Change(CONNECT_STATE.WAIT);
						}
					}
				}
			break;

    		// ニックネームチェック通信開始
    		case CONNECT_STATE.NICKNAME_CHECK:
				mGame.Network_NicknameCheck ();
    			mConnectState.Change(CONNECT_STATE.NICKNAME_WAIT);
    		break;
    
    		// ニックネームチェック結果チェック中
    		case CONNECT_STATE.NICKNAME_WAIT:
				if( GameMain.mNickNameCheckDone == true )
                {
		    		if( GameMain.mNickNameSucceed == true )
					{
						mGame.RetryCount = 0;
						mConnectState.Change(CONNECT_STATE.GAMEINFO_CHECK);
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == true )
						{
							isShowAuthErrorDialog = true;

							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.NICKNAME_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							mConnectState.Change(CONNECT_STATE.WAIT);
						}
					}
				}
			break;

			// ゲーム情報取得開始
			case CONNECT_STATE.GAMEINFO_CHECK:
				string key = string.Empty;
				if(GameMain.DEBUG_DEBUGSERVERINFO == true)
				{
					key = "debug";
					GameMain.GET_GAME_INFO_FREQ = 240;
				}
				mGame.Network_GetGameProfile(string.Empty, key);

				mConnectState.Change(CONNECT_STATE.GAMEINFO_WAIT);
			break;
			
			// ゲーム情報取得中
			case CONNECT_STATE.GAMEINFO_WAIT:
				if(GameMain.mGameProfileCheckDone == true)
				{
					if(GameMain.mGameProfileSucceed == true)
					{
						// マーケティングプラグイン初期化へ
						if(mGame.mPlayer.UUID == 0 || mGame.mMaintenanceProfile.IsMaintenanceMode == true)
						{
							mConnectState.Change(CONNECT_STATE.COMPLETE);
						}
						else
						{
						    mConnectState.Change(CONNECT_STATE.MARKETING_INIT);
						}
					}
					else
					{
						// 失敗
						
						// ロード画面を描画しているはず
						mGame.FinishLoading();
						
						mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GAMEINFO_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry), new GameMain.OnConnectAbandon(OnConnectErrorAbandon));
						mConnectState.Change(CONNECT_STATE.WAIT);
					}
				}
			break;

			case CONNECT_STATE.MARKETING_INIT:
				mAutoLoginList = mGame.InitSocialPlugin();
				mLoginWaitCnt = 0;
				mOptionSNSUpdate = false;

				mGame.InitMarketing();
				mConnectState.Change(CONNECT_STATE.DEVICE_TOKEN);
			break;

			case CONNECT_STATE.DEVICE_TOKEN:
				if(first_device_token == 0f)
				{
					first_device_token = Time.realtimeSinceStartup;
				}

				device_token = JALTAROUnity.getRemoteNotificationToken();
				float sec = Time.realtimeSinceStartup - first_device_token;
				if(string.IsNullOrEmpty( device_token ) == true && sec < 1f)
				{
					break;
				}
				
				if(string.IsNullOrEmpty( device_token ) == false)
				{
					Server.SendDeviceToken( device_token );
				}

				mConnectState.Change(CONNECT_STATE.SEGMENTINFO_CHECK);
			break;

			// セグメント情報取得開始
			case CONNECT_STATE.SEGMENTINFO_CHECK:
				string key2 = string.Empty;
				if(GameMain.DEBUG_DEBUGSERVERINFO == true)
				{
					key2 = "debug";
					GameMain.GET_SEGMENT_INFO_FREQ = 240;
				}
				mGame.Network_GetSegmentProfile(string.Empty, key2);
				mConnectState.Change(CONNECT_STATE.SEGMENTINFO_WAIT);
				break;
			
			// セグメント情報取得中
			case CONNECT_STATE.SEGMENTINFO_WAIT:
				if(GameMain.mSegmentProfileCheckDone == true)
				{
					if(GameMain.mSegmentProfileSucceed == true)
					{
						mConnectState.Change(CONNECT_STATE.GETGAMEDATA_CHECK);
					}
					else
					{
						// 失敗
						Server.ErrorCode errorSegmentState = GameMain.mSegmentProfileErrorCode;
						
						switch(errorSegmentState)
						{
						case Server.ErrorCode.MAINTENANCE_MODE:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)CONNECT_STATE.SEGMENTINFO_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry), new GameMain.OnConnectAbandon(OnConnectErrorAbandonToComplete));
							mGame.FinishLoading();
							break;
						default:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.SEGMENTINFO_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry), new GameMain.OnConnectAbandon(OnConnectErrorAbandon));
							mGame.FinishLoading();
							break;
						}
						
						mConnectState.Change(CONNECT_STATE.WAIT);
					}
				}
				break;

			// GetGameData通信開始
			case CONNECT_STATE.GETGAMEDATA_CHECK:
				mGame.Network_GetGameData ();
    			mConnectState.Change(CONNECT_STATE.GETGAMEDATA_WAIT);
    		break;
    
    		// GetGameData結果チェック中
    		case CONNECT_STATE.GETGAMEDATA_WAIT:
				if( GameMain.mGetGameDataCheckDone == true )
                {
		    		if( GameMain.mGetGameDataSucceed == true )
					{
						mGame.RetryCount = 0;
						mConnectState.Change(CONNECT_STATE.GETGEM_CHECK);
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == true )
						{
							isShowAuthErrorDialog = true;
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GETGAMEDATA_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							mConnectState.Change(CONNECT_STATE.WAIT);
						}
					}
				}
			break;
			// GetGemCount通信開始
			case CONNECT_STATE.GETGEM_CHECK:
				mGame.Network_GetGemCount();
				mConnectState.Change(CONNECT_STATE.GETGEM_WAIT);
				break;
				
			// GetGemCount結果チェック中
			case CONNECT_STATE.GETGEM_WAIT:
				log_state_dump = mConnectState.IsChanged();
				if( GameMain.mGetGemCountCheckDone == true )
				{
					if( GameMain.mGetGemCountSucceed == true )
					{
						mConnectState.Change(CONNECT_STATE.AUTOLOGIN_CHECK);

						ServerCram.SendStart();
						// チュートリアル完了の時はオンラインで完了と判定しない
						if (mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL1, false) == false)
						{
				            //オンラインで完了扱いにする
				            mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.STARTUP_7000);
				            mGame.Save();
						}
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == true )
						{
							isShowAuthErrorDialog = true;
							Server.ErrorCode errorGemCountState = GameMain.mGetGemCountErrorCode;
							switch(errorGemCountState)
							{
							case Server.ErrorCode.MAINTENANCE_MODE:
								mGame.CreateConnectErrorDialog (ConnectCommonErrorDialog.STYLE.RETRY, 14, new GameMain.OnConnectRetry (OnConnectErrorRetry));
								mConnectState.Change(CONNECT_STATE.WAIT);
							break;
							default:
								mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GETGEM_CHECK, new GameMain.OnConnectRetry(OnConnectErrorRetry));
								mConnectState.Change(CONNECT_STATE.WAIT);
							break;
							}
						}
					}
				}
				break;
				
			// Facebook自動ログイン開始
			case CONNECT_STATE.AUTOLOGIN_CHECK:
				if (mAutoLoginList.Count > 0)
				{
					// 先頭のデータを取る。ログアウト時に削除する
					SNS sns = mAutoLoginList[0];
					BIJSNS _b = SocialManager.Instance[sns];
					
	                string id = null, name = null;
	                GameMain.TryGetSNSUserInfo(_b, out id, out name);
	                if ( string.IsNullOrEmpty(id) == true )
	                {
						// Configが初期化された等で保存されていない場合
						if (_b.IsLogined() == true)
						{
							// ログイン中の場合
							mConnectState.Change(CONNECT_STATE.AUTOLOGIN_WAIT);
							_b.GetUserInfo(null, delegate(BIJSNS.Response res, System.Object userdata)
                                           {
								try
								{
									if(res != null && res.result == 0)
									{
										IBIJSNSUser user = res.detail as IBIJSNSUser;
										if (GameMain.UpdateOptions(_b, user.ID, user.Name) == true)
										{
											// 書き換え有りの場合
											mOptionSNSUpdate = true;
										}
									}
								}
								catch(Exception)
								{
									
								}
								mLoginWaitCnt = 0;
								mAutoLoginList.RemoveAt (0);
								mConnectState.Change (CONNECT_STATE.AUTOLOGIN_CHECK);
							},
							null);
						}
						else
						{
							// 描画ブレがなくなるまで待つ
							++mLoginWaitCnt;
							if (mLoginWaitCnt >= 10)
							{
								// 一部で描画ブレが発生し、いつまでたっても自動ログインしないので
								// 強制的に次の処理に遷移する
								mLoginWaitCnt = 0;
								mAutoLoginList.RemoveAt (0);
							}
						}
						
					}
					else
					{
						// Faebook自動ログインはオプションから削除
						mAutoLoginList.RemoveAt (0);
					}
				}
				else
				{
					// Facebook情報をインストールID別で保存しても意味が無いのでここで保存
					if (mOptionSNSUpdate == true)
					{
						mGame.SaveOptions ();
					}
	   				// 進行情報取得開始へ
		    		mConnectState.Change(CONNECT_STATE.GET_ADV_GAMEDATA);
				}
				break;
			
			// Facebook自動ログイン待ち
			case CONNECT_STATE.AUTOLOGIN_WAIT:
				// AUTOLOGIN_CHECKで制御
				break;

			// 進行情報取得開始
			case CONNECT_STATE.GET_ADV_GAMEDATA:
    			mGame.Network_AdvGetSaveData();
    			mConnectState.Change(CONNECT_STATE.GET_ADV_GAMEDATA_WAIT);
				break;
			
			// 進行情報取得完了待ち
			case CONNECT_STATE.GET_ADV_GAMEDATA_WAIT:
				if(GameMain.mAdvGetSaveDataCheckDone == true)
				{
					if(GameMain.mAdvGetSaveDataSucceed == true)
					{
	    				// マスタテーブルバージョンチェックへ
	    				mConnectState.Change(CONNECT_STATE.CHECKMASTERTABLE);
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == false )
						{
							break;
						}
						Server.ErrorCode errorState = GameMain.mAdvGetSaveDataErrorCode;
						switch(errorState)
						{
						case Server.ErrorCode.MAINTENANCE_MODE:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GET_ADV_GAMEDATA, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						default:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GET_ADV_GAMEDATA, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						}
						mConnectState.Change(CONNECT_STATE.WAIT);	
					}
				}
			break;
			
			// マスタテーブルバージョンチェック開始
			case CONNECT_STATE.CHECKMASTERTABLE:
				mGame.Network_AdvCheckMasterTableVer();
				mConnectState.Change(CONNECT_STATE.CHECKMASTERTABLE_WAIT);
				break;
			
			// マスタテーブルバージョンチェック完了待ち
			case CONNECT_STATE.CHECKMASTERTABLE_WAIT:
				if(GameMain.mAdvCheckMasterTableVerCheckDone == true)
				{
					if(GameMain.mAdvCheckMasterTableVerSucceed == true)
					{
	    				// マスタテーブルダウンロードへ
	    				mConnectState.Change(CONNECT_STATE.GETMASTERTABLE);
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == false )
						{
							break;
						}
						isShowAuthErrorDialog = true;
						Server.ErrorCode errorState = GameMain.mAdvCheckMasterTableVerErrorCode;
						switch(errorState)
						{
						case Server.ErrorCode.MAINTENANCE_MODE:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.CHECKMASTERTABLE, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						default:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.CHECKMASTERTABLE, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;	
						}
						mConnectState.Change(CONNECT_STATE.WAIT);	
					}
					
				}
			break;
			
			// マスタテーブルダウンロード開始
			case CONNECT_STATE.GETMASTERTABLE:
				List<AdvMasterDataInfo> getMasterTableInfo;
				getMasterTableInfo = mGame.mPlayer.AdvSaveMasterTableData.CreateGetMasterTableInfo();
				if(getMasterTableInfo != null)
				{
					mGame.Network_AdvGetMasterTableData(getMasterTableInfo);
					mConnectState.Change(CONNECT_STATE.GETMASTERTABLE_WAIT);
				}
				else
				{
					// 更新がないのでスキップ
					mConnectState.Change(CONNECT_STATE.GETALLITEM);
				}
				break;
			
			// マスタテーブルダウンロード完了待ち
			case CONNECT_STATE.GETMASTERTABLE_WAIT:
				if(GameMain.mAdvGetMasterTableDataCheckDone == true)
				{
					if(GameMain.mAdvGetMasterTableDataSucceed == true)
					{
						mGame.SaveMTData();
						
	    				mConnectState.Change(CONNECT_STATE.GETALLITEM);
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == false )
						{
							break;
						}
						isShowAuthErrorDialog = true;
						Server.ErrorCode errorState = GameMain.mAdvGetMasterTableDataErrorCode;
						switch(errorState)
						{
						case Server.ErrorCode.MAINTENANCE_MODE:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GETMASTERTABLE, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						default:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GETMASTERTABLE, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						}
						mConnectState.Change(CONNECT_STATE.WAIT);	
					}
					
				}
			break;
			
			// 全部所持リクエスト開始
			case CONNECT_STATE.GETALLITEM:
				mGame.Network_AdvGetAllItem();
				mConnectState.Change(CONNECT_STATE.GETALLITEM_WAIT);
			break;
			
			// 全部所持リクエスト
			case CONNECT_STATE.GETALLITEM_WAIT:
				if(GameMain.mAdvGetAllItemCheckDone == true)
				{
					if(GameMain.mAdvGetAllItemSucceed == true)
					{
						mGame.mPlayer.AdvSaveData.UpdateMyCharaDict();
						mConnectState.Change(CONNECT_STATE.COMPLETE);
					}
					else
					{
						// 失敗
						if( GameMain.IsLogoFinished == false )
						{
							break;
						}
						isShowAuthErrorDialog = true;
						Server.ErrorCode errorState = GameMain.mAdvGetAllItemErrorCode;
						switch(errorState)
						{
						case Server.ErrorCode.MAINTENANCE_MODE:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GETALLITEM, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						default:
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)CONNECT_STATE.GETALLITEM, new GameMain.OnConnectRetry(OnConnectErrorRetry));
							break;
						}
						mConnectState.Change(CONNECT_STATE.WAIT);	
					}
				}
			break;
			
			// 完了
			case CONNECT_STATE.COMPLETE:
				result = true;
			break;

			default:
				result = true;
			break;
		}
		
		float _time = Time.realtimeSinceStartup - _start;
		mConnectState.Update();
		
		return result;
	}

	private void StartBeelineLogo()
	{

	}

	private void FinishBeelineLogo()
	{

	}
	
	public void OnAcquireAdvertisingInfo(string result)
	{
		if (string.IsNullOrEmpty(result) == false)
		{
			try
			{
				var serializer = new MiniJSONSerializer();
				mAdInfo = serializer.Deserialize<AdInfo>(result);
			}
			catch (Exception)
			{
				// 特に何もしない
				mAdInfo = new AdInfo();
			}
		}
		mAdInfoAcquiring = false;
	}

	public void OnRequestPermissionResult(string result)
	{
		mPermissionCheckFinished = true;

		var serializer = new MiniJSONSerializer();
		PermissionResultJSON _result = serializer.Deserialize<PermissionResultJSON>(result);
		
		mPermissionAllowed = _result.result;
	}

 	private void OnMaintenanceDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM i,int a_state)
	{
		isShowAuthErrorDialog = false;
		init_step = 9;					// 起動時メンテナンスチェックからやり直し
	}

	private void OnMaintenanceCheckErrorDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM i, int state)
	{
		isShowAuthErrorDialog = false;
		init_step = 9;					// 起動時メンテナンスチェックからやり直し
	}
}

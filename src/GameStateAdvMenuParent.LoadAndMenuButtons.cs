/*
 * Runs the adventure menu's load sequence, its gacha-info fetch loop, the top and bottom menu bars
 * with their layout per orientation, and the handlers for the bottom buttons and confirmation
 * dialogs. LoadGameState loads assets, starts three per-frame coroutines (network, gacha info,
 * button enabling) and builds the bars. Button handlers do not switch screens directly: they check
 * IsBusy, pick a network mode, store the target in mNextState and ask the current sub state to
 * end. Dialog callbacks restore the dimmed screen and return mState to mDialogReturnState or move
 * it to UNLOAD_WAIT after choosing the next game state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class GameStateAdvMenuParent : GameState
{
	/// <summary>
	/// Polls the gacha-info state machine once per frame for as long as the object lives.
	/// mGetGashaInfoState.Update() runs after the switch on every pass, so a Change made this frame
	/// is applied before the next frame's switch.
	/// </summary>
	private IEnumerator GetGashaInfoCoroutine()
	{
		int retryCount = 0;
		while (true)
		{
			switch (mGetGashaInfoState.GetStatus ())
			{
			case GetGashaInfoState.GASHAINFO_GET:
				// A second request while one is in flight is refused: the state just drops to
				// idle, and the in-flight flag is cleared only on an empty result, before a retry,
				// or when retries run out.
				if (GetGashaInfoNow == true)
				{
					// The request is dropped rather than queued; nothing here moves the state back
					// to GASHAINFO_GET.
					mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_WAIT);
				}
				else
				{
					GetGashaInfoNow = true;
					mGame.Network_AdvGetGashaInfo ();
					mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_GET_WAIT);
				}
				break;
			case GetGashaInfoState.GASHAINFO_GET_WAIT:
				// Nothing happens until the network layer reports completion; until then the state
				// stays in GASHAINFO_GET_WAIT and is polled again next frame.
				if (GameMain.mAdvGetGashaInfoCheckDone == true)
				{
					bool is_succeed = GameMain.mAdvGetGashaInfoSucceed;
					if (is_succeed == true)
					{
						retryCount = 0;

						// チュートリアル完了後、ガシャ情報を再取得
						{
							// An empty result while the gacha tutorial is still open marks the
							// tutorial complete, saves and requests the list again, staying in
							// GASHAINFO_GET_WAIT for the new reply. The break statements here
							// leave the switch, so no banners are built from the empty dictionary.
							if(mGame.mAdvGashaInfoDict.Count <=0)
							{
								if(SingletonMonoBehaviour<GameMain>.Instance.mTutorialManager.IsGashaAdvTutorialCompleted()==false)
								{
									mGame.mTutorialManager.GashaAdvTutorialComplete();
									mGame.Save();
									mGame.Network_AdvGetGashaInfo();
									mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_GET_WAIT);
									break;
								}
								else
								{
									//　ガシャが一個もない
									GetGashaInfoNow = false;
									mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_WAIT);
									break;
								}
							}
						}

						// バナー取得
						LinkBannerSetting bns = new LinkBannerSetting();
						// Merges the link banners of every gacha manifest into one setting,
						// skipping banners whose Action is "ADV_GASHA_INFO". While BaseURL still
						// equals string.Empty, it takes the BaseURL of the manifest that supplied
						// the banner just added, so the first manifest to contribute a banner with
						// a non-empty BaseURL sets it for all.
						foreach(var value in mGame.mAdvGashaInfoDict.Values)
						{
							for(int cou=0;cou<value.manifest.linkBnSetting.BannerList.Count;cou++ )
							{
								if(value.manifest.linkBnSetting.BannerList[cou].Action=="ADV_GASHA_INFO")
								{
									continue;
								}

								bns.BannerList.Add(value.manifest.linkBnSetting.BannerList[cou]);
								
								if( bns.BaseURL == string.Empty ) 
								{
									bns.BaseURL = value.manifest.linkBnSetting.BaseURL;
								}
							}
						}
						// The merged banners are downloaded with OnDLGashaLinkBannerComplete as
						// the completion callback; the state then goes idle without clearing
						// GetGashaInfoNow.
						LinkBannerManager.Instance.GetLinkBannerRequest(mGashaLBRequest,
			                                                            bns,
						                                                (LinkBannerManager.OnGetCompleteCallback)OnDLGashaLinkBannerComplete, true);
						mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_WAIT);
					}
					else
					{
						// retryCount starts at 0 and is reset on success, so failures are retried
						// five times. Traced: failures one to five raise it from 0 to 5 and each
						// re-enter GASHAINFO_GET; the sixth failure finds 5, which is not below 5,
						// and gives up. That makes six requests in all. The in-flight flag is
						// cleared first so GASHAINFO_GET sends a fresh request instead of dropping
						// it.
						if (retryCount < 5)
						{
							retryCount++;
							GetGashaInfoNow = false;
							mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_GET);
						}
						else
						{
							GetGashaInfoNow = false;
							mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_WAIT);
						}
					}
				}
				break;
			case GetGashaInfoState.GASHAINFO_WAIT:
				break;
			}
			
			mGetGashaInfoState.Update ();
			
			yield return 0;
		}
	}

	/// <summary>
	/// Loads the screen in a fixed order: tile data, unused-asset cleanup, tips screen, common
	/// resources, then the synchronous HUD and ADVHUD atlases and the font that building the bars
	/// needs.
	/// </summary>
	public override IEnumerator LoadGameState()
	{
		mGame.SwitchTileData(true);

		float _start = Time.realtimeSinceStartup;

		yield return Resources.UnloadUnusedAssets();

		yield return StartCoroutine(mGameState.CoTipsScreenOn(1, false, true));
		
		yield return StartCoroutine(LoadCommonResources());
		
		mGame.mDialogManager.SetBaseDialogDepth(420, 0f);
		
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage advAtlas = ResourceManager.LoadImage("ADVHUD").Image;
		
		UIFont font = GameMain.LoadFont();
		
		// Both coroutines start before the asynchronous loads, so network and gacha-info
		// processing run while assets are still loading.
		StartCoroutine(UpdateNetworkProcess());
		StartCoroutine(GetGashaInfoCoroutine());
		
		// All async loads are started before any wait, so the sequential waits below take about as
		// long as the slowest load, not their sum.
		ResourceInstance atlasAdvHome = ResourceManager.LoadImageAsync("ADVMENUHOME");
		ResourceInstance enter = ResourceManager.LoadSsAnimationAsync("ADV_GC_ENTER");


		ResourceInstance atlasAdvIcon = ResourceManager.LoadImageAsync("ADVICON");
		ResourceInstance atlasAdvCharaImg = ResourceManager.LoadImageAsync("ADVCHARAIMAGE");
        

        // BGM
        ResSound resSound = ResourceManager.LoadSoundAsync("BGM_GC_HOME");

		while(atlasAdvHome.LoadState != ResourceInstance.LOADSTATE.DONE )
		{
			yield return null;
		}

		while(enter.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return null;
		}

		while(atlasAdvIcon.LoadState != ResourceInstance.LOADSTATE.DONE)
		{ 
			yield return null; 
		}

		while(atlasAdvCharaImg.LoadState != ResourceInstance.LOADSTATE.DONE)
		{ 
			yield return null; 
		}
		
		while(resSound.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return null;
		}

		// Start BG
		mBaseDepth = 400;
		// The whole bar UI sits under one panel that starts inactive; the anchors pin the top and
		// bottom bars to the camera's screen edges.
		mGlobalMenuPanel = Util.CreateGameObject("GlobalMenuPanel", mRoot).AddComponent<UIPanel>();
		mGlobalMenuPanel.depth = mBaseDepth;
		mGlobalMenuPanel.sortingOrder = 400;
		
		NGUITools.SetActive(mGlobalMenuPanel.gameObject, false);
		
		Camera _camera = GameObject.Find("Camera").GetComponent<Camera>();
		mAnchorTop = Util.CreateAnchorWithChild("AnchorTop", mGlobalMenuPanel.gameObject, UIAnchor.Side.Top, _camera).gameObject;
		mAnchorBottom = Util.CreateAnchorWithChild("AnchorBottom", mGlobalMenuPanel.gameObject, UIAnchor.Side.Bottom, _camera).gameObject;
		
		mTopBarGO = Util.CreateGameObject("TopBarGO", mAnchorTop.gameObject);
		mTopBarGO.transform.localPosition = new Vector3(0f, 50f, 0f);
		
		UISpriteData _sd = null;
		Vector2 _logScreen = Util.LogScreenSize();
		
		// Each bar is one "menubar_frame" sprite drawn twice at x = -2 and x = 2, with the second
		// mirrored by an x scale of -1. The top copies also use a y scale of -1, so they are
		// flipped relative to the bottom bar built later.
		UISprite _spr = Util.CreateSprite("TopBarRight", mTopBarGO, advAtlas);
		Util.SetSpriteInfo(_spr, "menubar_frame", mBaseDepth, new Vector3(-2f, 123, 0f), new Vector3(1f, -1f, 1), false, UIWidget.Pivot.BottomLeft);
		mTopBarRight = _spr;
		_spr = Util.CreateSprite("TopBarLeft", mTopBarGO, advAtlas);
		Util.SetSpriteInfo(_spr, "menubar_frame", mBaseDepth, new Vector3(2f, 123, 0f), new Vector3(-1f, -1f, 1), false, UIWidget.Pivot.BottomLeft);
		mTopBarLeft = _spr;
		
		// for titlebase
		string imageName = "adv_menu_title_side";
		_spr = Util.CreateSprite("ModeTitleBase", mTopBarGO, advAtlas);
		Util.SetSpriteInfo(_spr, imageName, mBaseDepth + 1, new Vector3(0f, -155f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		// The title base is sliced to a width of 400 at the sprite's own atlas height, so only its
		// width stretches; SetLayout later resizes it per orientation.
		_sd = _spr.atlas.GetSprite(imageName);
		float height = _sd.height;
		_spr.type = UIBasicSprite.Type.Sliced;
		_spr.SetDimensions(400, (int)height);
		
		mModeTitleBase = _spr;

		
		UILabel _label = Util.CreateLabel("ModeTitle", mModeTitleBase.gameObject, font);
		Util.SetLabelInfo(_label, Localization.Get("AdvMode_Home00"), mBaseDepth + 2, new Vector3(0f, -10f, 0), 28, 0, 0, UIWidget.Pivot.Center);
		_label.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		_label.overflowMethod = UILabel.Overflow.ShrinkContent;
		// ShrinkContent within 300 by 28 scales long localized titles down instead of letting them
		// spill out of the title base.
		_label.SetDimensions(300, 28);
		
		mModeTitle = _label;
		
		// The debug button is made only in debug builds that do not hide it, so mDebugButton stays
		// null otherwise and SetLayout skips it.
		if (GameMain.USE_DEBUG_DIALOG && !GameMain.HIDDEN_DEBUG_BUTTON)
		{
			Vector2 _pos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.TopLeft,
			                                               mScreenOrientation);
			UIButton _debugbutton = Util.CreateJellyImageButton("DebugButton", mTopBarGO.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(_debugbutton, "button_debug", "button_debug", "button_debug", mBaseDepth + 1, new Vector3(_pos.x + 52, -150f, 0f), Vector3.one);
			Util.AddImageButtonMessage(_debugbutton, this, "OnDebugPushed", UIButtonMessage.Trigger.OnClick);
			mDebugButton = _debugbutton;
		}
		
		// for downbar
		mBottomBarGO = Util.CreateGameObject("BottomBarGO", mAnchorBottom.gameObject);
		mBottomBarGO.transform.localPosition = new Vector3(0f, 0f, 0f);
		
		_spr = Util.CreateSprite("BottomBarRight", mBottomBarGO, advAtlas);
		Util.SetSpriteInfo(_spr, "menubar_frame", mBaseDepth, new Vector3(-2f, -123, 0f), new Vector3(1f, 1f, 1), false, UIWidget.Pivot.BottomLeft);
		mBottomBarRight = _spr;
		_spr = Util.CreateSprite("BottomBarLeft", mBottomBarGO, advAtlas);
		Util.SetSpriteInfo(_spr, "menubar_frame", mBaseDepth, new Vector3(2f, -123, 0f), new Vector3(-1f, 1f, 1), false, UIWidget.Pivot.BottomLeft);
		mBottomBarLeft = _spr;
		
		// The inner parts must exist before UpdateBottomButtons and SetLayout, which scale and
		// move the button and status objects they create.
		CreateTopBarInner(mTopBarGO, mBaseDepth + 2);
		CreateBottomBarInner(mBottomBarGO, mBaseDepth + 2);
		UpdateBottomButtons();
		
		// A white sprite placed at (3000, 3000, -1000), far outside the visible area, at depth 1.
		mDummySprite = Util.CreateSprite("DummySprite", mRoot, ResourceManager.LoadImage("FADE").Image);
		Util.SetSpriteImageName(mDummySprite, "bg_white", Vector3.one, false);
		mDummySprite.transform.localPosition = new Vector3(3000f, 3000f, -1000f);
		mDummySprite.depth = 1;
		
		// Layout is applied once here for the current orientation; later changes reach SetLayout
		// through OnScreenChanged.
		SetLayout(Util.ScreenOrientation);
		
		// The BGM asset was already waited on above, so playback can start right away.
		mGame.PlayMusic("BGM_GC_HOME", 0, true, false, true);
		
		StartCoroutine(SetEnableButtonAction());
		
		// enter already reached DONE in the wait above, so this loop ends on its first check; it
		// has no yield and would otherwise block the frame.
		while(true)
		{
			if(enter.LoadState == ResourceInstance.LOADSTATE.DONE)
			{
				break;
			}
		}
		
		yield return Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Records the time the player left the adventure mode, clears effects and the background, then
	/// unloads sounds, animations and images. UnloadGameStateFinished is called only after one
	/// frame has passed, and one more frame follows it.
	/// </summary>
	public override IEnumerator UnloadGameState()
	{
		mGameState.TipsScreenOff();
		mGame.mPlayer.AdvSaveData.LastPlayTime = System.DateTime.Now;
		mOP_PSEffect.ClearObject ();

		DeleteGameCenterBG ();

		mGame.UnloadAdvFigureAtlas();

		ResourceManager.UnloadSound("BGM_GC_HOME");
		ResourceManager.UnloadSsAnimationAll(false);
		
		ResourceManager.UnloadImageAll (false);
		mGame.UnloadNotPreloadSoundResources(true);
		
		yield return 0;
		UnloadGameStateFinished();
		yield return 0;
	}
	
	/// <summary>
	/// SetLayout dereferences the bar objects made in LoadGameState, so orientation changes before
	/// loading finishes are ignored; the sub state then gets the same orientation.
	/// </summary>
	public override void OnScreenChanged(ScreenOrientation o)
	{
		if(isLoadFinished())
		{
			SetLayout(o);
			
			if (mSubGameState != null)
			{
				mSubGameState.OnScreenChanged(o);
			}
		}
	}
	
	/// <summary>
	/// Keeps the colliders of buttonList in line with mState: disabled while the state is WAIT or
	/// OTHER_MAIN, enabled otherwise. nowButtonAction holds the last applied setting, so colliders
	/// are touched only on a transition, not every frame. Null entries and buttons without a
	/// BoxCollider are skipped.
	/// </summary>
	private IEnumerator SetEnableButtonAction()
	{
		while (true)
		{
			if(mState.GetStatus() == STATE.WAIT || mState.GetStatus() == STATE.OTHER_MAIN)
			{
				if(nowButtonAction == true)
				{
					for (int i = 0; i < buttonList.Count; i++)
					{
						if(buttonList[i] == null)
						{
							continue;
						}
						
						BoxCollider _collider = null;
						_collider = buttonList[i].GetComponent<BoxCollider>();
						if (_collider != null)
						{
							_collider.enabled = false;
						}
					}
					
					nowButtonAction = false;
				}
			}
			else
			{
				if(nowButtonAction == false)
				{
					for (int i = 0; i < buttonList.Count; i++)
					{
						if(buttonList[i] == null)
						{
							continue;
						}
						
						BoxCollider _collider = null;
						_collider = buttonList[i].GetComponent<BoxCollider>();
						if (_collider != null)
						{
							_collider.enabled = true;
						}
					}
					
					nowButtonAction = true;
				}
			}
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// OK leaves adventure mode for the map by unloading; any other choice removes the dimming and
	/// resumes the state saved before the dialog opened.
	/// </summary>
	public void OnAdvHoldEndMessageClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (i == ConfirmDialog.SELECT_ITEM.OK)
		{
			mGameState.SetNextGameState(GameStateManager.GAME_STATE.MAP);
			mGame.mADVLink = GameMain.ADV_LINK.HOME;
			mState.Change(STATE.UNLOAD_WAIT);
		}
		else
		{
			StartCoroutine(GrayIn());
			mState.Change(mDialogReturnState);
		}
	}
	
	/// <summary>
	/// The selection is ignored; every close forces the FORCE_NEXT state.
	/// </summary>
	public void OnGiftNextStateMessageClosed(ConfirmDialog.SELECT_ITEM i)
	{
		StartCoroutine(GrayIn());
		
		mState.Change(STATE.FORCE_NEXT);
	}
	/// <summary>
	/// Ignores the selection: it always stops the music and unloads toward the title screen.
	/// </summary>
	public void OnTitleReturnMessageClosed(ConfirmDialog.SELECT_ITEM i)
	{
		StartCoroutine(GrayIn());
		
		mGame.StopMusic(0, 0.5f, true);
		
		mGameState.SetNextGameState(GameStateManager.GAME_STATE.TITLE);
		mGame.mADVLink = GameMain.ADV_LINK.HOME;
		mState.Change(STATE.UNLOAD_WAIT);
	}
	/// <summary>
	/// Ignores the selection: it always stops the music and unloads toward the map.
	/// </summary>
	public void OnMapReturnMessageClosed(ConfirmDialog.SELECT_ITEM i)
	{
		StartCoroutine(GrayIn());
		
		mGame.StopMusic(0, 0.5f, true);
		
		mGameState.SetNextGameState(GameStateManager.GAME_STATE.MAP);
		mGame.mADVLink = GameMain.ADV_LINK.HOME;
		mState.Change(STATE.UNLOAD_WAIT);
	}
	
	// for game center
	private void OnMaintenancheCheckErrorDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM i, int state)
	{
		SetStartGrayIn();
		
		// The int passed through the dialog is cast back to a NetworkState, so the network
		// sequence resumes at the step that was interrupted.
		mNetworkState.Change((GameStateAdvMenuParent.NetworkState)state);
	}
	// for server time
	private void OnServerTimeCheckErrorDialogClosed(ConnectCommonErrorDialog.SELECT_ITEM i, int state)
	{
		SetStartGrayIn();
		// The state argument is ignored here; the server-time phase always restarts at SendCheck.
		UpdateServerTimePhase = (int)Constants.UpdateServerTimeState.SendCheck;
	}
	private void OnConnectErrorRetry(int a_state)
	{
		SetStartGrayIn();
		// Same retry pattern as the maintenance dialog: the stored step is cast back and
		// re-entered.
		mNetworkState.Change((GameStateAdvMenuParent.NetworkState)a_state);
	}
	// for server time
	private void OnServerTimeCheckConnectErrorRetry(int a_state)
	{
		SetStartGrayIn();
		// Unlike the error-dialog path, the given value becomes the server-time phase as-is.
		UpdateServerTimePhase = a_state;
	}
	
	/// <summary>
	/// Moves and scales the bars for an orientation and stores it in mScreenOrientation. With
	/// hideMenu set, the bars and title are moved to x = 10000, off screen, and nothing else is
	/// applied.
	/// </summary>
	private void SetLayout(ScreenOrientation o)
	{
		mScreenOrientation = o;
		
		Vector2 _logScreen = Util.LogScreenSize();
		
		if (hideMenu == true)
		{
			Vector3 outside_pos = new Vector3(10000.0f, 0.0f, 0.0f);
			
			mTopBarGO.transform.localPosition = outside_pos;
			mModeTitleBase.transform.localPosition = outside_pos;
			mBottomBarGO.transform.localPosition = outside_pos;
			return;
		}
		
		if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
			mTopBarGO.transform.localPosition = new Vector3(0f, 50f, 0f);
			mBottomBarGO.transform.localPosition = new Vector3(0f, 0f, 0f);
			
			// On wide screens the status and bottom buttons shrink with the short-side to
			// long-side ratio. Traced: at a ratio of 0.5625 the fraction is 0 and scale is 1.0; at
			// the shrink_ratio value the fraction is 1 and scale is 1 - 0.06 = 0.94. The formula
			// has no clamp, so narrower ratios give smaller scales.
			if(Util.IsWideScreen() == true)
			{
				float ratio = (Screen.width > Screen.height)? (float)Screen.height / (float)Screen.width : (float)Screen.width / Screen.height;
				float WideScreenRatio = 0.5625f;
				float shrink_ratio = 0.46170520003048982683100812623594f;
				float shrink_max = 0.06f;
				float scale = 1.0f - (((WideScreenRatio - ratio) / (WideScreenRatio - shrink_ratio)) * shrink_max);
				mStatusParentGO.transform.SetLocalScale(scale);
				mBottomButtonsParentGO.transform.SetLocalScale(scale);
			}
			UISprite _spr = mModeTitleBase;
			UISpriteData _sd = _spr.atlas.GetSprite(_spr.spriteName);
			float height = _sd.height;
			
			_spr.type = UIBasicSprite.Type.Sliced;
			// Portrait uses mModeTitleWidthPortrait for the title width, where landscape uses a
			// fixed 400 at 0.8 scale.
			_spr.SetDimensions(mModeTitleWidthPortrait, (int)height);
			
			_spr.gameObject.transform.localPosition = new Vector3(0f, -150, 0);
			_spr.gameObject.transform.localScale = Vector3.one;
			
			mHomeButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mTeamButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mDungeonButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mGachaButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mMailButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mSettingButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			mBottomButtonsParentGO.transform.localPosition = new Vector3(0f, 0f, 0f);
			
			// Only wide screens move the bottom frame copies: to y = -123 in portrait and -173 in
			// landscape. Other screens keep the positions set at load.
			if(Util.IsWideScreen() == true)
			{
				mBottomBarLeft.transform.SetLocalPositionY(-123.0f);
				mBottomBarRight.transform.SetLocalPositionY(-123.0f );
			}
		}
		else if (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)
		{
			mTopBarGO.transform.localPosition = new Vector3(0f, 50f, 0f);
			mBottomBarGO.transform.localPosition = new Vector3(0f, 0f, 0f);

			// Landscape resets the wide-screen shrink from portrait to full scale.
			mStatusParentGO.transform.SetLocalScale(1.0f);
			mBottomButtonsParentGO.transform.SetLocalScale(1.0f);
			
			UISprite _spr = mModeTitleBase;
			UISpriteData _sd = _spr.atlas.GetSprite(_spr.spriteName);
			float height = _sd.height;
			
			_spr.type = UIBasicSprite.Type.Sliced;
			_spr.SetDimensions(400, (int)height);
			
			_spr.gameObject.transform.localPosition = new Vector3(0f, -140, 0);
			_spr.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			
			mHomeButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mTeamButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mDungeonButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mGachaButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mMailButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mSettingButtonGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			mBottomButtonsParentGO.transform.localPosition = new Vector3(0f, 0f, 0f);
			if(Util.IsWideScreen() == true)
			{
				mBottomBarLeft.transform.SetLocalPositionY(-173.0f);
				mBottomBarRight.transform.SetLocalPositionY(-173.0f );
			}
		}
		
		// The debug button's top-left offset depends on orientation, so it is recomputed with the
		// new value.
		if (mDebugButton != null)
		{
			Vector2 _pos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.TopLeft, o);
			mDebugButton.gameObject.transform.localPosition = new Vector3(_pos.x + 52, -150f, 0f);
		}
	}
	
	public void Init()
	{
	}	
	
	/// <summary>
	/// Has no busy check; it is also reached from OnExitClosed after the player confirms.
	/// </summary>
	public void OnExitPushed()
	{
		mGameState.SetNextGameState(GameStateManager.GAME_STATE.MAP);
		mGame.mADVLink = GameMain.ADV_LINK.HOME;
		mState.Change(STATE.UNLOAD_WAIT);
	}
	
	public void OnTrophyPushed()
	{	
		if(IsBusy())
		{
			return;
		}
		
		mGame.PlaySe("SE_POSITIVE", -1);

		mGameState.SetNextGameState(GameStateManager.GAME_STATE.TROPHY);
		mGame.mADVLink = GameMain.ADV_LINK.HOME;
		
		mState.Change(STATE.UNLOAD_WAIT);
	}

	void OnBackPushed()
	{
		// Hardware back is treated like the cancel button; the GameObject argument is not used
		// there.
		OnCancelPushed (null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (IsBusy ())
		{
			return;
		}
		
		mGame.PlaySe ("SE_NEGATIVE", -1);
		
		OnExit ();
	}

	// データ送信エラーダイアログ
	void OnSendErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(mDialogReturnState);
	}
	
	/// <summary>
	/// True while the initial adventure tutorial is unfinished, while the server time is being
	/// fetched, and in every state except the five sub-screen main states, where the answer comes
	/// from the active sub state. Button handlers check it before acting.
	/// </summary>
	public bool IsBusy()
	{
		if (mGame.mTutorialManager.IsInitialAdvTutorialCompleted() == false)
		{
			return true;
		}

		if (isStartGetServerTime)
		{
			return true;
		}

		switch (mState.GetStatus())
		{
			case STATE.HOME_MAIN:
			case STATE.TEAM_MAIN:
			case STATE.DUNGEON_MAIN:
			case STATE.GACHA_MENU_MAIN:
			case STATE.GACHA_MAIN:
				if(mSubGameState.IsBusy() == true)
				{
					return true;
				}
				return false;
			default:
				return true;
		}
	}
	
#region dialog
	public void ASCTCloseCallBack(EULADialog.SELECT_ITEM i)
	{
		StartCoroutine(GrayIn());
		mASCTDialog = null;
		mState.Change (mDialogReturnState);
	}

	/// <summary>
	/// Passes the selection to the team sub state, so it assumes the team screen is active.
	/// </summary>
	public void SortRulegCloseCallBack(AdvSortRuleDialog.SELECT_ITEM i)
	{
		StartCoroutine(GrayIn());
		mState.Change (mDialogReturnState);
		((SubGameStateAdvTeam)mSubGameState).OnSortRuleDialogClosed (i);
	}

	/// <summary>
	/// Dims the screen and holds the state at WAIT while the skill level-up view is open;
	/// SkillLevelUpCloseCallBack undoes both.
	/// </summary>
	public void OnSkillLevelUpPushed()
	{
		StartCoroutine(GrayOut());
		mState.Reset(STATE.WAIT, true);
	}
	
	public void SkillLevelUpCloseCallBack()
	{
		StartCoroutine(GrayIn());
		mState.Change(mDialogReturnState);
	}
#endregion
#region home
	/// <summary>
	/// Only records the target and starts the maintenance network sequence from its prologue with
	/// the completion flag cleared; nothing here changes mState.
	/// </summary>
	public void OnHomePushed(GameObject go)
	{
		if(IsBusy() || mMode == MODE.HOME)
		{
			return;
		}
		
		mGame.PlaySe ("SE_POSITIVE", -1);  
		
		mNetworkMode = NetworkProcessMode.MAINTENANCE;
		mNetworkProcessComplete = false;
		mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);
		mNextState = STATE.HOME_INIT;
		mSubGameState.EndRequest ();
	}
#endregion
#region team
	public void OnTeamPushed(GameObject go)
	{
		if(IsBusy())
		{
			return;
		}
		
		mGame.PlaySe ("SE_POSITIVE", -1);

		// A second press while the team screen is on its main state only sets mOwnReturn. In other
		// team states the press plays the sound and does nothing else.
		if(mMode == MODE.TEAM)
		{
			if(mSubGameState.state == ((int)SubGameStateAdvTeam.STATE.MAIN))
			{
				mOwnReturn = true;
			}
		}
		else
		{
			mNetworkMode = NetworkProcessMode.MAINTENANCE;

			mNetworkProcessComplete = false;
			mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);
			mNextState = STATE.TEAM_INIT;
			mSubGameState.EndRequest ();
		}
	}
#endregion
#region dungeon
	public void OnDungeonPushed(GameObject go)
	{
		if(IsBusy() || mMode == MODE.DUNGEON)
		{
			return;
		}
		
		mGame.PlaySe ("SE_POSITIVE", -1);
		
		// When CheckHoldAdvMode fails, an end confirmation is shown instead; the dungeon path also
		// asks the network step for reward info.
		if(CheckHoldAdvMode())
		{

			mNetworkMode = NetworkProcessMode.MAINTENANCE_REWARDINFO;
			mNetworkProcessComplete = false;
			mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);
			mNextState = STATE.DUNGEON_INIT;
			mSubGameState.EndRequest ();
		}
		else
		{
			CreateEndConfirm();
		}
	}
#endregion
#region gacha
	public void OnGachaPushed(GameObject go)
	{
		// The gacha button can also be turned off on its JellyImageButton, which blocks it even
		// when not busy.
		if(IsBusy() || mMode == MODE.GACHA_MENU || ! mGachaButton.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}
		
		mGame.PlaySe ("SE_POSITIVE", -1); 
		
		TransitionGacha();
	}
	
	
	/// <summary>
	/// Has no busy check of its own, so callers other than OnGachaPushed must do their own gating.
	/// </summary>
	public void TransitionGacha()
	{
		
		if(CheckHoldAdvMode())
		{
			
			mNetworkMode = NetworkProcessMode.MAINTENANCE_GASHAINFO;

			mNetworkProcessComplete = false;
			mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);
			mNextState = STATE.GACHA_MENU_INIT;
			mSubGameState.EndRequest ();
		}
		else
		{
			CreateEndConfirm();
		}
	}
	
#endregion
#region mail
	public void OnMailPushed(GameObject go)
	{
		if(IsBusy() || mMode == MODE.OTHER)
		{
			return;
		}
		
		mGame.PlaySe ("SE_POSITIVE", -1);
		
		// Mail runs no network sequence: it checks mail deadlines, notes which screen to return to
		// and asks the sub state to end.
		if(CheckHoldAdvMode())
		{
			mGame.CheckMailDeadLine();
			mOtherMode = OTHER_MODE.MAIL;
			mBeforeState = GetBeforeState();
			mNextState = STATE.OTHER_INIT;
			mSubGameState.EndRequest ();
		}
		else
		{
			CreateEndConfirm();
		}
	}
	
	/// <summary>
	/// Maps the current main state to the screen that Mail or Settings returns to; every state not
	/// listed, including non-main ones, falls back to HOME.
	/// </summary>
	private OTHER_RETURN_STATE GetBeforeState()
	{
		OTHER_RETURN_STATE returnSt = OTHER_RETURN_STATE.HOME;
		switch(mState.GetStatus())
		{
		case STATE.HOME_MAIN:
			returnSt = OTHER_RETURN_STATE.HOME;
			break;
		case STATE.TEAM_MAIN:
			returnSt = OTHER_RETURN_STATE.TEAM;
			break;
		case STATE.DUNGEON_MAIN:
			returnSt = OTHER_RETURN_STATE.DUNGEON;
			break;
		case STATE.GACHA_MENU_MAIN:
		case STATE.GACHA_MAIN:
			returnSt = OTHER_RETURN_STATE.GASHAMENU;
			break;
		}
		
		return returnSt;
	}

	public void CheckMailAttention()
	{
		if(mAdvMailAttention != null)
		{
			// The mail badge is shown while at least one modified gift exists and hidden when
			// there are none.
			if(mGame.mPlayer.GetModifiedGifts().Count > 0)
			{
				mAdvMailAttention.SetAttentionEnable(true);
			}
			else
			{
				mAdvMailAttention.SetAttentionEnable(false);
			}
		}
	}
#endregion
#region setting
	public void OnSettingPushed(GameObject go)
	{
		// Shares MODE.OTHER with Mail, so neither can be opened from the other directly.
		if(IsBusy() || mMode == MODE.OTHER)
		{
			return;
		}
		
		mGame.PlaySe ("SE_POSITIVE", -1);
		
		if(CheckHoldAdvMode())
		{
			mOtherMode = OTHER_MODE.OTHER;
			mBeforeState = GetBeforeState();
			mNextState = STATE.OTHER_INIT;
			mSubGameState.EndRequest ();
		}
		else
		{
			CreateEndConfirm();
		}
	}
#endregion
	/// <summary>
	/// Dims the screen, opens the return-to-map confirmation and parks mState at WAIT until
	/// OnExitClosed runs.
	/// </summary>
	public void OnExit()
	{
		if(IsBusy()) 
		{
			return;
		}
		
		StartCoroutine(GrayOut());
		
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("ReturnMap_Title"), 
		                    Localization.Get("ReturnMap_Desc"),
		                    ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL, true, true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnExitClosed));
		
		// 通信してる途中に戻ると、データに不整合が出るので。。。
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Opens the same confirmation without the busy check, the dimming or the state reset that
	/// OnExit does.
	/// </summary>
	public void OnExitFromMenu()
	{
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("ReturnMap_Title"), 
		                    Localization.Get("ReturnMap_Desc"),
		                    ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL, true, true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnExitClosed));

	}
	
	private void OnExitClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if(i == ConfirmDialog.SELECT_ITEM.OK)
		{
			OnExitPushed ();
		}
		else
		{
			// On cancel outside the OTHER screens, the dimming is removed and the saved state
			// resumes; inside OTHER, the sub state is asked to end instead. mConfirmDialog is
			// cleared on every path.
			if(mMode != MODE.OTHER)
			{
				StartCoroutine(GrayIn());
				mState.Change(mDialogReturnState);
			}
			else
			{
				mSubGameState.EndRequest ();
			}
		}
		
		mConfirmDialog = null;
	}
}

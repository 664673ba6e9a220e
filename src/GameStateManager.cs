/*
 * Drives the game's top-level screen flow. One GameState component at a time lives on a child
 * object, and whenever SetNextGameState is called, Update steps a small status machine through
 * fade-out, unload, creation of the next state, load and fade-in. Screen fades are coroutines that
 * animate a full-screen UISprite, sometimes together with a 3x3 quad mesh mask whose inner edges
 * close toward the center. All fades report through the shared IsFadeFinished and IsFadeout flags,
 * which Update polls. A tips overlay with a loading or connecting animation can be shown and
 * removed around transitions; once shown it does the fade-in itself. A second set of anchor fields
 * builds a separate mask and fade screen under a named anchor for a one-shot fade that leaves the
 * status machine alone.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


//------------------------------------------------------------------------------
/**
	@file	GameStateManager.cs
	@brief	ゲームステートマネージャ
*/
//------------------------------------------------------------------------------
public class GameStateManager : MonoBehaviour
{
	//--------------------------------------------------------------
	/*!
		@brief		ゲームステート
	*/
	//--------------------------------------------------------------
	public enum GAME_STATE
	{
		/// <summary>
		/// LOGO is both the initial value of every state field and the first state object created
		/// in Start.
		/// </summary>
		LOGO,
		PRETITLE,
		TITLE,
		MAP,
		PUZZLE,
		EVENT_RALLY,
		EVENT_STAR,
		EVENT_RALLY2,
		EVENT_BINGO,
		EVENT_LABYRINTH,
		TRANSFER,
		SUPPORT,
		COLLECTION,
		TROPHY,
		OPTION,
		OLD_EVENT_GATE,		//!<開催中と終了の切り替え
		ADVPUZZLE,			//!<アドベンチャーパズル
		ADVMENU,			//!<アドベンチャーメニュー
		SERVICE_FINISH,		//!<サービス終了
		DEBUG,
	}
	/// <summary>
	/// Values are compared as raw bytes against the a_mask argument of SetLoadingUISsAnimation and
	/// TipsScreenOn: 0 shows nothing, 1 the loading animation, 2 the connecting animation.
	/// </summary>
	public enum LoadingMask : byte
	{
		NONE = 0,
		LOADING,
		CONNECTING,
	}

	//--------------------------------------------------------------
	//	アクセサ
	//--------------------------------------------------------------
	public GAME_STATE CurrentState
	{
		// Changes only when CreateGameState builds a new state object, so during the fade-out and
		// unload that follow SetNextGameState it still reports the outgoing state.
		get
		{
			return mCurrentGameState;
		}
	}
	/// <summary>
	/// Set in SetNextGameState from the current state before the switch begins; Start sets it to
	/// LOGO.
	/// </summary>
	public GAME_STATE PrevState
	{
		get
		{
			return mPrevGameState;
		}
	}
	/// <summary>
	/// Set true when a fade-out coroutine completes and false when FadeInScreen completes; starting
	/// a fade does not change it.
	/// </summary>
	public bool IsFadeout{ get; set; }
	/// <summary>
	/// Shared completion flag for every fade coroutine: each sets it false on start and true on
	/// finish. Update polls it in FADEIN and FADEOUT, so any fade started from elsewhere also
	/// affects those waits.
	/// </summary>
	public bool IsFadeFinished{ get; set; }
	/// <summary>
	/// True from the end of CoTipsScreenOn until CoTipsScreenOff has destroyed the overlay.
	/// </summary>
	public bool IsTipsScreenVisibled { get; private set; }

	//--------------------------------------------------------------
	//	メンバ変数
	//--------------------------------------------------------------
	GameMain mGame;

	/// <summary>
	/// The live state component; it is replaced in Update's UNLOAD step and also receives
	/// mNextGameStateKey and OnScreenChanged calls.
	/// </summary>
	public GameState mGameState = null;
	GAME_STATE mCurrentGameState = GAME_STATE.LOGO;
	/// <summary>
	/// Target of the pending transition, stored by SetNextGameState and consumed in UNLOAD when the
	/// next state object is created.
	/// </summary>
	GAME_STATE mNextGameState = GAME_STATE.LOGO;
	GAME_STATE mPrevGameState = GAME_STATE.LOGO;

	/// <summary>
	/// The background fade sprites are placed one below this depth, at 100.
	/// </summary>
	const int TIPS_SCREEN_DEPTH = 101;

	/// <summary>
	/// Full-screen sprite used by every fade not tied to an anchor; its colour and alpha carry the
	/// fade. After a fade-out it stays active and covering until FadeInScreen hides it.
	/// </summary>
	UISprite mFadeScreen = null;
	/// <summary>
	/// Root of the 3x3 quad mask mesh built by MakeFadeMask; it is activated by FadeOutMask and
	/// FadeOutMaskDemo and hidden again when they end.
	/// </summary>
	GameObject mFadeMask = null;
	Mesh mMesh = null;
	MeshRenderer mMeshRenderer = null;
	MeshFilter mMeshFilter = null;
	/// <summary>
	/// Half-width of the mask's inner boundary, read by UpdateFadeMask; the mask coroutines animate
	/// it from 2000 down to 200.
	/// </summary>
	public float mMaskInnerSize = 0;
	/// <summary>
	/// Alpha written into every mask vertex colour; Start sets it to 1 before the mesh is built,
	/// and the mask coroutines ramp it up from 0.
	/// </summary>
	float mMaskAlpha = 0;

	/// <summary>
	/// These mirror the fields above for the second mask that FadeOutMaskForAnchor builds under a
	/// named anchor.
	/// </summary>
	UISprite mFadeScreenAnchor = null;
	GameObject mFadeMaskAnchor = null;
	Mesh mMeshAnchor = null;
	MeshRenderer mMeshRendererAnchor = null;
	MeshFilter mMeshFilterAnchor = null;
	public float mMaskInnerSizeAnchor = 0;
	float mMaskAlphaAnchor = 0;

	/// <summary>
	/// Transition status driven by Update; Start puts it in WAIT and SetNextGameState moves it to
	/// FADEOUT.
	/// </summary>
	StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);
	/// <summary>
	/// WAIT and LOADING have no case in Update, so after Start the manager stays in WAIT until
	/// SetNextGameState is called; MAIN likewise waits for that call.
	/// </summary>
	public enum STATE
	{
		WAIT = 0,
		LOAD = 1,
		FADEIN = 2,
		MAIN = 3,
		FADEOUT = 4,
		UNLOAD = 5,
		LOADING = 6,
	}


	/// <summary>
	/// Bottom-right anchor created under the tips overlay; the loading animations are only built
	/// while it exists.
	/// </summary>
	GameObject anchorBottomRight = null;

	bool mTipsDownloadMode = false;

	string mTipsAtlasKey = null;

	UIPanel		mTipsPanel = null;
	UISprite	mTipsScreenSprite = null;

	GameObject	mTipsMessageRoot = null;
	GameObject	mTipsCharacterRoot = null;

	/// <summary>
	/// The single loading or connecting animation; any previous one is destroyed before a new one
	/// is made.
	/// </summary>
	UISsSprite	LoadingAnime = null;
	/// <summary>
	/// Last mask passed to SetLoadingUISsAnimation, used to skip repeated requests; reset to NONE
	/// when the tips overlay is removed.
	/// </summary>
	LoadingMask CurrentLoadingMask = LoadingMask.NONE;

	TipsScreen mTipsScreen = null;
	/// <summary>
	/// Set once the tips overlay has faded in, so Update's LOAD step skips its own fade-in;
	/// SetNextGameState clears it.
	/// </summary>
	bool mHasTipsDisplayed = false;
	/// <summary>
	/// Stops TipsScreenOff from starting a second removal while one is still waiting for the
	/// overlay to finish deleting.
	/// </summary>
	bool mIsTipsScreenDeleting = false;

	/// <summary>
	/// Edges of the 3x3 mask grid. Column i%3 spans posXTbl[i%3] to posXTbl[i%3+1] and row i/3
	/// spans posYTbl[i/3] to posYTbl[i/3+1], giving 100-unit border strips around a 1384-unit
	/// center; y runs from top to bottom.
	/// </summary>
	static float[] posXTbl = new float[]{ -792.000f, -692.000f, 692.000f, 792.000f };
	static float[] posYTbl = new float[]{ 792.000f, 692.000f, -692.000f, -792.000f };
	/// <summary>
	/// Matching texture fractions: each border strip samples 5% of the atlas region and the center
	/// samples the middle 90%. v is reversed so the top row of quads takes the top of the image.
	/// </summary>
	static float[] uOfsTbl = new float[]{ 0.000f, 0.050f, 0.950f, 1.000f };
	static float[] vOfsTbl = new float[]{ 1.000f, 0.950f, 0.050f, 0.000f };

	/// <summary>
	/// Set while FadeOutMaskForAnchor's coroutine runs, so repeated calls are ignored until it
	/// ends.
	/// </summary>
	bool mIsFadeOutMaskForAnchorPlaying = false;

	//------------------------------------------------------------------------------
	/**
		@brief	初期化
	*/
	//------------------------------------------------------------------------------
	void Start()
	{
		// ゲームシステム取得
		mGame = SingletonMonoBehaviour<GameMain>.Instance;

		// 初期のゲームステート作成
		mGameState = CreateGameState(GAME_STATE.LOGO);

		// CreateGameState has already set mCurrentGameState to LOGO. Because the status starts in
		// WAIT, Update does not drive the logo state through LOAD and FADEIN.
		mPrevGameState = GAME_STATE.LOGO;
		mState.Change(STATE.WAIT);

		#region フェード用UIパネル作成
		// The fade panel hangs off the game's anchor with an explicit render queue starting at
		// 4000 and sorting order 500, so the fade sprite draws over ordinary UI.
		GameObject anchorObj = mGame.mAnchor.gameObject;
		UIPanel pan = Util.CreateGameObject("FadePanel", anchorObj).AddComponent<UIPanel>();

		pan.renderQueue = UIPanel.RenderQueue.Explicit;
		pan.depth = 100;
		pan.startingRenderQueue = 4000;
		pan.sortingOrder = 500;
		#endregion

		#region 背景フェード用テクスチャ作成
		// The sprite is a square whose sides are the long screen side plus 2, so it covers the
		// screen in either orientation without resizing; it starts white and fully transparent.
		float longScreenSize = Util.LogLongSideScreenSize();
		ResImage img = ResourceManager.LoadImage("FADE");
		mFadeScreen = Util.CreateSprite("FadeScreen", pan.gameObject, img.Image);
		Util.SetSpriteInfo(mFadeScreen, "bg_white", TIPS_SCREEN_DEPTH - 1, new Vector3(0.0f, 0.0f, -300), Vector3.one, false, UIWidget.Pivot.Center);
		mFadeScreen.SetDimensions((int)longScreenSize + 2, (int)longScreenSize + 2);
		mFadeScreen.color = new Color(1.000f, 1.000f, 1.000f, 0.000f);
		mFadeScreen.type = UIBasicSprite.Type.Sliced;

		IsFadeout = false;
		IsFadeFinished = false;
		// Mask vertices are built with this alpha, so the mesh starts opaque and is hidden by
		// deactivating its object instead.
		mMaskAlpha = 1.0f;

		MakeFadeMask();
		mFadeMask.SetActive(false);
		#endregion

		// SetLayout only repositions the tips overlay, and only when one exists.
		SetLayout(Util.ScreenOrientation);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	更新
	*/
	//------------------------------------------------------------------------------
	void Update()
	{
		// Each frame checks the condition that ends the current transition step; the steps run
		// FADEOUT, UNLOAD, LOAD, FADEIN, then MAIN.
		switch(mState.GetStatus())
		{
		case STATE.LOAD:	// ロード待ち
			if(mGameState.isLoadFinished())
			{
				// When the tips overlay is up it has already run its own FadeIn, so no second fade
				// starts here; the FADEIN step then waits on whatever fade last set
				// IsFadeFinished.
				if(mHasTipsDisplayed == false)
				{
					FadeIn(Color.black);
					
				}
				mState.Change(STATE.FADEIN);
			}
			break;

		case STATE.FADEIN:	// フェードイン待ち
			if(IsFadeFinished)
			{
				mState.Change(STATE.MAIN);
			}
			break;

		case STATE.MAIN:	// メイン実行
			break;

		// The fade-out started by SetNextGameState must finish before Unload is requested, so the
		// outgoing state is torn down behind an opaque screen.
		case STATE.FADEOUT:	// フェードアウト待ち
			if(IsFadeFinished)
			{
				mGameState.Unload();
				mState.Change(STATE.UNLOAD);
			}
			break;

		case STATE.UNLOAD:	// アンロード待ち
			// Particles are cleared and the old object destroyed before the next state is created;
			// CreateGameState then updates CurrentState and the play-session place.
			if(mGameState.isUnloadFinished())
			{
				//スキルパーティクルの破棄
				GameMain.ClearParticle(false);

				Destroy(mGameState.gameObject);
				mGameState = CreateGameState(mNextGameState);
				mState.Change(STATE.LOAD);
			}
			break;
		}

		mState.Update();
	}

	//------------------------------------------------------------------------------
	/**
		@brief	次のステート設定
	*/
	//------------------------------------------------------------------------------
	public void SetNextGameState
	(
		GAME_STATE nextState,
		bool useFadeMask = false
	)
	{
		// Only records the target; the actual swap happens later in Update's UNLOAD step, after
		// the fade-out and Unload have finished.
		mNextGameState = nextState;
		mPrevGameState = mCurrentGameState;

		// The outgoing state is told the enum name of its successor, e.g. "MAP" for
		// GAME_STATE.MAP.
		mGameState.mNextGameStateKey = nextState.ToString();

		// Cleared so the next LOAD step runs its own fade-in unless a tips overlay is shown again.
		mHasTipsDisplayed = false;
		FadeOut(Color.black, useFadeMask);

		// Jumps straight to FADEOUT from whatever step is current, including during a load.
		mState.Reset(STATE.FADEOUT, false);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	ゲームステート作成
	*/
	//------------------------------------------------------------------------------
	GameState CreateGameState(GAME_STATE newState)
	{
		// Each case makes a child object under this manager, attaches the matching GameState
		// subclass and picks the play-session place. Every GAME_STATE value has a case, so
		// newGameState stays null only for a value outside the enum.
		GameState newGameState = null;

		GameObject clone = null;
		PlaySessionManager.PlayPlace place = PlaySessionManager.PlayPlace.NONE;
		switch (newState)
		{
		case GAME_STATE.LOGO:
			clone = Util.CreateGameObject("GameStateLogo", gameObject);
			newGameState = clone.AddComponent<GameStateLogo>();
			place = PlaySessionManager.PlayPlace.NONE;
			break;
		case GAME_STATE.PRETITLE:
			clone = Util.CreateGameObject("GameStatePreTitle", gameObject);
			newGameState = clone.AddComponent<GameStatePreTitle>();
			place = PlaySessionManager.PlayPlace.NONE;
			break;
		case GAME_STATE.TITLE:
			clone = Util.CreateGameObject("GameStateTitle", gameObject);
			newGameState = clone.AddComponent<GameStateTitle>();
			place = PlaySessionManager.PlayPlace.TITLE;
			break;
		case GAME_STATE.MAP:
			// Entering MAP clears both event-mode flags on GameMain before the map state is
			// created.
			mGame.mEventMode = false;
			mGame.mOldEventMode = false;	//対戦モードだったのでOFF
			clone = Util.CreateGameObject("GameStateMap", gameObject);
			newGameState = clone.AddComponent<GameStateSMMap>();
			place = PlaySessionManager.PlayPlace.MAP;
			break;
		case GAME_STATE.PUZZLE:
			clone = Util.CreateGameObject("GameStatePuzzle", gameObject);
			newGameState = clone.AddComponent<GameStatePuzzle>();
			place = PlaySessionManager.PlayPlace.PUZZLE;
			break;
		case GAME_STATE.EVENT_RALLY:
			clone = Util.CreateGameObject("GameStateEventRally", gameObject);
			newGameState = clone.AddComponent<GameStateEventRally>();
			place = PlaySessionManager.PlayPlace.MAP;
			break;
		case GAME_STATE.EVENT_RALLY2:
			clone = Util.CreateGameObject("GameStateEventRally2", gameObject);
			newGameState = clone.AddComponent<GameStateEventRally2>();
			place = PlaySessionManager.PlayPlace.MAP;
			break;
		case GAME_STATE.EVENT_STAR:
			clone = Util.CreateGameObject("GameStateEventStar", gameObject);
			newGameState = clone.AddComponent<GameStateEventStar>();
			place = PlaySessionManager.PlayPlace.MAP;
			break;
		case GAME_STATE.EVENT_BINGO:
			clone = Util.CreateGameObject("GameStateEventBingo", gameObject);
			newGameState = clone.AddComponent<GameStateEventBingo>();
			place = PlaySessionManager.PlayPlace.MAP;
			break;
		case GAME_STATE.EVENT_LABYRINTH:
			clone = Util.CreateGameObject("GameStateEventLabyrinth", gameObject);
			newGameState = clone.AddComponent<GameStateEventLabyrinth>();
			place = PlaySessionManager.PlayPlace.MAP;
			break;
		case GAME_STATE.TRANSFER:
			clone = Util.CreateGameObject("GameStateTransfer", gameObject);
			newGameState = clone.AddComponent<GameStateTransfer>();
			place = PlaySessionManager.PlayPlace.TITLE;
			break;
		case GAME_STATE.SUPPORT:
			clone = Util.CreateGameObject("GameStateSupport", gameObject);
			newGameState = clone.AddComponent<GameStateSupport>();
			place = PlaySessionManager.PlayPlace.TITLE;
			break;
		case GAME_STATE.COLLECTION:
			clone = Util.CreateGameObject("GameStateCollection", gameObject);
			newGameState = clone.AddComponent<GameStateCollection>();
			place = PlaySessionManager.PlayPlace.OTHER;
			break;
		case GAME_STATE.TROPHY:
			clone = Util.CreateGameObject("GameStateTrophy", gameObject);
			newGameState = clone.AddComponent<GameStateTrophy>();
			place = PlaySessionManager.PlayPlace.OTHER;
			break;
		case GAME_STATE.OPTION:
			clone = Util.CreateGameObject("GameStateOption", gameObject);
			newGameState = clone.AddComponent<GameStateOption>();
			place = PlaySessionManager.PlayPlace.TITLE;
			break;
		case GAME_STATE.OLD_EVENT_GATE:
			clone = Util.CreateGameObject("GameStateOldEvent", gameObject);
			newGameState = clone.AddComponent<GameStateOldEvent>();
			place = PlaySessionManager.PlayPlace.OTHER;
			break;
		case GAME_STATE.DEBUG:
			clone = Util.CreateGameObject("GameStateDebug", gameObject);
			newGameState = clone.AddComponent<GameStateDebug>();
			place = PlaySessionManager.PlayPlace.NONE;
			break;
		case GAME_STATE.ADVPUZZLE:
			clone = Util.CreateGameObject("GameStateAdvPuzzle", gameObject);
			newGameState = clone.AddComponent<GameStateAdvPuzzle>();
			place = PlaySessionManager.PlayPlace.ADV_PUZZLE;
			break;
		case GAME_STATE.ADVMENU:
			// Entering ADVMENU resets GameMain's adventure event flag and sets its id to 0.
			mGame.mAdvEventMode = false;
			mGame.mAdvEventId = 0;
			clone = Util.CreateGameObject("GameStateAdvMenuParent", gameObject);
			newGameState = clone.AddComponent<GameStateAdvMenuParent>();
			place = PlaySessionManager.PlayPlace.ADV_MENU;
			break;
		case GAME_STATE.SERVICE_FINISH:
			clone = Util.CreateGameObject("GameStateServiceFinish", gameObject);
			newGameState = clone.AddComponent<GameStateServiceFinish>();
			place = PlaySessionManager.PlayPlace.TITLE;
			break;
		}

		if (newGameState != null)
		{
			// The state receives its own key as the enum name, the same form SetNextGameState
			// writes into mNextGameStateKey.
			newGameState.mGameStateKey = newState.ToString();
		}

		// Updated even when no object was created.
		mCurrentGameState = newState;

		//プレイセッションマネージャに進捗通知
		if (PlaySessionManager.Instance)
		{
			// The place is only reported when a PlaySessionManager instance exists; NONE is sent
			// for LOGO, PRETITLE and DEBUG.
			PlaySessionManager.Instance.UpdatePlayTimePlace(place);
		}

		return newGameState;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	メイン状態か
		@return	true:メイン状態
	*/
	//------------------------------------------------------------------------------
	public bool IsInMainState()
	{
		// True for the map, the puzzle and three of the event states; EVENT_BINGO and
		// EVENT_LABYRINTH return false.
		switch (mCurrentGameState)
		{
		case GAME_STATE.MAP:
		case GAME_STATE.PUZZLE:
		case GAME_STATE.EVENT_RALLY:
		case GAME_STATE.EVENT_STAR:
		case GAME_STATE.EVENT_RALLY2:
			return true;
		}
		return false;
	}
	/// <summary>
	/// True only for the adventure puzzle and adventure menu states.
	/// </summary>
	public bool IsInAdvState()
	{
		switch (mCurrentGameState)
		{
		case GAME_STATE.ADVPUZZLE:
		case GAME_STATE.ADVMENU:
			return true;
		}
		return false;
	}
	/// <summary>
	/// Answers from the current state only, so during a transition it reflects the outgoing state
	/// until the new one is created.
	/// </summary>
	public bool EnableBackgroundProcess()
	{
		switch(mCurrentGameState)
		{
		case GAME_STATE.MAP:
		case GAME_STATE.EVENT_RALLY:
		case GAME_STATE.EVENT_STAR:
		case GAME_STATE.EVENT_RALLY2:
		case GAME_STATE.TROPHY:
		case GAME_STATE.ADVMENU:
			return true;
		}
		return false;
	}

	//----------------------------------------------------------
	/**
	画面回転イベント
	*/
	//----------------------------------------------------------
	public void OnScreenChanged(ScreenOrientation o)
	{
		// A state that is still loading is not told about the rotation; only the manager's own
		// layout is updated then.
		if(mGameState != null)
		{
			if(mGameState.isLoadFinished())
			{
				mGameState.OnScreenChanged(o);
			}
		}

		SetLayout(o);		// 自身の位置移動
	}


	void SetLayout(ScreenOrientation o)
	{
		if (mTipsScreen != null)
		{
			mTipsScreen.SetLayout(o);
		}
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードマスク作成
	*/
	//--------------------------------------------------------------
	void MakeFadeMask()
	{
		// フェードマスク生成
		ResImage img = ResourceManager.LoadImage("FADE");
		// The mask is parented to the object found by the name "Anchor" and gets a new material of
		// its own, so the texture settings below touch only this mask.
		mFadeMask = Util.CreateGameObject("FadeMask", GameObject.Find("Anchor"));
		mMeshFilter = mFadeMask.AddComponent<MeshFilter>();
		mMeshRenderer = mFadeMask.AddComponent<MeshRenderer>();
		mMesh = new Mesh();
		Material mat = new Material(GameMain.DefaultShader);
		mMeshFilter.sharedMesh = mMesh;
		mMeshRenderer.sharedMaterial = mat;
		mMeshRenderer.sharedMaterial.mainTexture = img.Image.Texture;
		mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2(0, 0);
		mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1, 1);
		// The renderer gets sorting order 9999, above the fade panel's 500.
		mMeshRenderer.sortingOrder = 9999;

		// Nine quads in a 3x3 grid: 36 vertices (4 per quad) and 54 triangle indices (6 per quad).
		int size = 9;
		//inner * 2
		Vector3[] vertices = new Vector3[size*4];
		Vector2[] uv = new Vector2[size*4];
		int[] triangles = new int[size*6];
		Color32[] colors = new Color32[size*4]; 

		mMaskInnerSize = 568.0f;

		string atlasKey = "fade_atlas";
		for (int i=0; i<size; ++i)
		{
			Vector2 offset = img.Image.GetOffset(atlasKey);
			Vector2 size2 = img.Image.GetSize(atlasKey);

			// Quad i takes column i%3 and row i/3. For example, i=4 is the center, with x from
			// -692 to 692 and y between 692 and -692, while i=0 is the top-left corner with x from
			// -792 to -692 and y from 792 to 692.
			float xMin=posXTbl[i%3], yMin=posYTbl[i/3], xMax=posXTbl[i%3+1], yMax=posYTbl[i/3+1];
			vertices[i*4+0] = new Vector3(xMin, yMax, 0);
			vertices[i*4+1] = new Vector3(xMax, yMax, 0);
			vertices[i*4+2] = new Vector3(xMin, yMin, 0);
			vertices[i*4+3] = new Vector3(xMax, yMin, 0);

			// UVs offset into the "fade_atlas" region by the same row and column; for the center
			// quad, u runs from offset.x + 0.05*width to offset.x + 0.95*width.
			float uMin = offset.x + size2.x * uOfsTbl[i%3], vMin = offset.y + size2.y * vOfsTbl[i/3];
			float uMax = offset.x + size2.x * uOfsTbl[i%3+1], vMax = offset.y + size2.y * vOfsTbl[i/3+1];
			uv[i*4+0] = new Vector2(uMin, vMax);
			uv[i*4+1] = new Vector2(uMax, vMax);
			uv[i*4+2] = new Vector2(uMin, vMin);
			uv[i*4+3] = new Vector2(uMax, vMin);
			// Each quad's vertices are ordered 0 (xMin,yMax), 1 (xMax,yMax), 2 (xMin,yMin), 3
			// (xMax,yMin); its two triangles are (2,1,0) and (2,3,1).
			triangles[i*6+0] = i*4+2;triangles[i*6+1] = i*4+1;triangles[i*6+2] = i*4+0;//lt
			triangles[i*6+3] = i*4+2;triangles[i*6+4] = i*4+3;triangles[i*6+5] = i*4+1;//rd
			// Colour alpha is mMaskAlpha, which is 1 when called from Start; the Color converts to
			// Color32, so 1 becomes 255.
			colors[i*4+0] = new Color(1, 1, 1, mMaskAlpha);
			colors[i*4+1] = new Color(1, 1, 1, mMaskAlpha);
			colors[i*4+2] = new Color(1, 1, 1, mMaskAlpha);
			colors[i*4+3] = new Color(1, 1, 1, mMaskAlpha);

		}

		// Triangles are assigned after vertices because a Mesh checks indices against its current
		// vertex count.
		mMesh.vertices = vertices;
		mMesh.uv = uv;
		mMesh.triangles = triangles;
		mMesh.colors32 = colors;
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードマスク更新
	*/
	//--------------------------------------------------------------
	void UpdateFadeMask()
	{
		// Rewrites the quad corners so each written coordinate is either ±792 or ±mMaskInnerSize.
		// With mMaskInnerSize at 200 those vertices sit at ±200, narrowing the inner region; at
		// 2000 they lie beyond the outer edge.
		float outerSize = 792;

		// Mesh.vertices returns a copy, so the edited array must be assigned back for the change
		// to show.
		Vector3[] vertices = mMesh.vertices;
		vertices[0] = new Vector3(-outerSize, mMaskInnerSize, 0);
		vertices[1] = new Vector3(-mMaskInnerSize, mMaskInnerSize, 0);
		vertices[3] = new Vector3(-mMaskInnerSize, outerSize, 0);
		vertices[4] = new Vector3(-mMaskInnerSize, mMaskInnerSize, 0);
		vertices[5] = new Vector3(mMaskInnerSize, mMaskInnerSize, 0);
		vertices[6] = new Vector3(-mMaskInnerSize, outerSize, 0);
		vertices[7] = new Vector3(mMaskInnerSize, outerSize, 0);
		vertices[8] = new Vector3(mMaskInnerSize, mMaskInnerSize, 0);
		vertices[9] = new Vector3(outerSize, mMaskInnerSize, 0);
		vertices[10] = new Vector3(mMaskInnerSize, outerSize, 0);
		vertices[12] = new Vector3(-outerSize, -mMaskInnerSize, 0);
		vertices[13] = new Vector3(-mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[14] = new Vector3(-outerSize, mMaskInnerSize, 0);
		vertices[15] = new Vector3(-mMaskInnerSize, mMaskInnerSize, 0);
		vertices[16] = new Vector3(-mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[17] = new Vector3(mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[18] = new Vector3(-mMaskInnerSize, mMaskInnerSize, 0);
		vertices[19] = new Vector3(mMaskInnerSize, mMaskInnerSize, 0);
		vertices[20] = new Vector3(mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[21] = new Vector3(outerSize, -mMaskInnerSize, 0);
		vertices[22] = new Vector3(mMaskInnerSize, mMaskInnerSize, 0);
		vertices[23] = new Vector3(outerSize, mMaskInnerSize, 0);
		vertices[25] = new Vector3(-mMaskInnerSize, -outerSize, 0);
		vertices[26] = new Vector3(-outerSize, -mMaskInnerSize, 0);
		vertices[27] = new Vector3(-mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[28] = new Vector3(-mMaskInnerSize, -outerSize, 0);
		vertices[29] = new Vector3(mMaskInnerSize, -outerSize, 0);
		vertices[30] = new Vector3(-mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[31] = new Vector3(mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[32] = new Vector3(mMaskInnerSize, -outerSize, 0);
		vertices[34] = new Vector3(mMaskInnerSize, -mMaskInnerSize, 0);
		vertices[35] = new Vector3(outerSize, -mMaskInnerSize, 0);
		mMesh.vertices = vertices;

		// Every vertex gets mMaskAlpha, which is how the mask coroutines fade the mesh in.
		Color[] colors = mMesh.colors;
		for (int i=0; i<colors.Length; ++i)
		{
			colors[i] = new Color(1, 1, 1, mMaskAlpha);
		}
		mMesh.colors = colors;
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードイン
	*/
	//--------------------------------------------------------------
	public void FadeIn()
	{
		// Public entry point that always fades from black.
		StartCoroutine(FadeInScreen(Color.black));
	}
	//--------------------------------------------------------------
	/*!
		@brief		フェードイン
	*/
	//--------------------------------------------------------------
	void FadeIn(Color col)
	{
		StartCoroutine(FadeInScreen(col));
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードインコルーチン
	*/
	//--------------------------------------------------------------
	IEnumerator FadeInScreen(Color col)
	{
		// Clears the shared finish flag first, so Update's FADEIN wait cannot pass on a stale
		// true.
		IsFadeFinished = false;
		mFadeScreen.gameObject.SetActive(true);

		// The angle runs from 0 to 90 degrees at 360 degrees per second of frame time, about a
		// quarter second. Alpha is 1 minus triFunc.Sin(), so as Sin rises from 0 toward 1 the
		// screen goes from opaque col to clear.
		Util.TriFunc triFunc = Util.CreateTriFunc(0.0f, 90.0f, Util.TriFunc.MAXFUNC.STOP);
		bool loop = true;
		while (loop)
		{
			loop = !triFunc.AddDegree(Time.deltaTime * 360.0f);
			mFadeScreen.color = new Color(col.r, col.g, col.b, 1.0f - triFunc.Sin());
			yield return 0;
		}
		// The sprite is hidden only after the loop ends; then the flags report that the fade-in is
		// done.
		mFadeScreen.gameObject.SetActive(false);

		IsFadeFinished = true;
		IsFadeout = false;
	}

	//--------------------------------------------------------------
	/*!
		@brief		ストーリー中の創りをマスクを使ってフェードアウトする処理(暗転までは行わない)
	*/
	//--------------------------------------------------------------
	public void FadeOutMaskForStory()
	{
		// Runs outside the transition status machine: mState is untouched, but IsFadeFinished and
		// IsFadeout still change.
		StartCoroutine(FadeOutMaskDemo(Color.black));
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードアウト
	*/
	//--------------------------------------------------------------
	void FadeOut(Color col, bool useFadeMask = false)
	{
		// useFadeMask selects the shrinking-mask animation; otherwise the fade screen gets a plain
		// alpha fade.
		if (useFadeMask)
		{
			StartCoroutine(FadeOutMask(col));

		} else {
			StartCoroutine(FadeOutScreen(col));
		}
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードアウトコルーチン
	*/
	//--------------------------------------------------------------
	IEnumerator FadeOutScreen(Color col)
	{
		IsFadeFinished = false;
		mFadeScreen.gameObject.SetActive(true);

		// Runs from 90 to 180 degrees at 240 degrees per second, about 0.375 s, while 1 minus Sin
		// takes alpha from 0 up to 1. The sprite is left active, so the screen stays covered
		// through unload and load.
		Util.TriFunc triFunc = Util.CreateTriFunc(90.0f, 180.0f, Util.TriFunc.MAXFUNC.STOP);
		bool loop = true;
		while (loop)
		{
			loop = !triFunc.AddDegree(Time.deltaTime * 240.0f);
			mFadeScreen.color = new Color(col.r, col.g, col.b, 1.0f - triFunc.Sin());
			yield return 0;
		}

		IsFadeFinished = true;
		IsFadeout = true;
	}
	//--------------------------------------------------------------
	/*!
		@brief		フェードアウトコルーチン
	*/
	//--------------------------------------------------------------
	IEnumerator FadeOutMask(Color col)
	{
		IsFadeFinished = false;
		mFadeMask.SetActive(true);
		// Reset before the loop so the mesh starts transparent, with its inner edge at 2000.
		mMaskAlpha = 0.0f;
		mMaskInnerSize = 2000;

		Util.TriFunc triFunc = Util.CreateTriFunc(0.0f, 90.0f, Util.TriFunc.MAXFUNC.STOP);
		mFadeScreen.gameObject.SetActive(true);
		bool loop = true;
		while (loop)
		{
			// Alpha climbs 0.1 per frame and is clamped, reaching 1 after about ten frames
			// regardless of frame time.
			mMaskAlpha += 0.1f;
			if (mMaskAlpha > 1.0f)
			{
				mMaskAlpha = 1.0f;
			}
			// At 135 degrees per second the 90-degree sweep takes about two thirds of a second.
			// The inner size follows (1 - Sin) * 1800 + 200: 2000 at the start, 1100 when Sin is
			// 0.5, and 200 at the end.
			loop = !triFunc.AddDegree(Time.deltaTime * 135.0f);
			mMaskInnerSize = (1.0f - triFunc.Sin()) * 1800 + 200;
			UpdateFadeMask();

			float alpha = triFunc.Sin();
			// The fade screen turns white with alpha following Sin; after a half-second pause it
			// darkens to black.
			mFadeScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);

		// rgb drops 0.1 per frame, and the loop ends on the first value below 0, which is clamped.
		// About ten or eleven frames take the opaque screen from white to black.
		float rgb = 1.0f;
		loop = true;
		while(loop)
		{
			rgb -=0.1f;
			if (rgb < 0.0f)
			{
				rgb = 0.0f;
				loop = false;
			}
			mFadeScreen.color = new Color(rgb, rgb, rgb, 1.0f);
			yield return 0;
		}
		// Only the mask is hidden; the fade screen stays opaque black until the next fade-in.
		mFadeMask.SetActive(false);

		IsFadeFinished = true;
		IsFadeout = true;

	}

	//--------------------------------------------------------------
	/*!
		@brief	ストーリー中の創りをマスクを使ってフェードアウトするコルーチン(暗転までは行わない)
	*/
	//--------------------------------------------------------------
	IEnumerator FadeOutMaskDemo(Color col)
	{
		// Asynchronous loading is paused here and re-enabled only as the last step, so this
		// disable call and the enable call at the end must stay paired.
		ResourceManager.DisableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST.WAIT_REQ_FADE);
		IsFadeFinished = false;
		// Waits for in-flight async loads to drain, but gives up after 3 seconds of real time;
		// with no loads pending it goes on at once.
		bool isLoop = ResourceASyncLoader.mASyncLoadCount > 0;
		if (isLoop)
		{
			float _start = Time.realtimeSinceStartup;
			while (isLoop)
			{
				float timeSpan = Time.realtimeSinceStartup;
				if (timeSpan - _start > 3.0f)
				{

					break;
				}
				isLoop = ResourceASyncLoader.mASyncLoadCount > 0;
				yield return 0;
			}
		}
		mFadeMask.SetActive(true);
		mMaskAlpha = 0.0f;
		mMaskInnerSize = 2000;

		Util.TriFunc triFunc = Util.CreateTriFunc(0.0f, 90.0f, Util.TriFunc.MAXFUNC.STOP);
		mFadeScreen.gameObject.SetActive(true);
		bool loop = true;
		while (loop)
		{
			mMaskAlpha += 0.1f;
			if (mMaskAlpha > 1.0f)
			{
				mMaskAlpha = 1.0f;
			}
			loop = !triFunc.AddDegree(Time.deltaTime * 135.0f);
			mMaskInnerSize = (1.0f - triFunc.Sin()) * 1800 + 200;
			UpdateFadeMask();

			float alpha = triFunc.Sin();
			mFadeScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);

		// The current state's GrayOutForce is called with 1.0 before the screen darkens.
		mGameState.GrayOutForce(1.0f);
		float rgb = 1.0f;
		loop = true;
		while(loop)
		{
			rgb -=0.1f;
			if (rgb < 0.0f)
			{
				rgb = 0.0f;
				loop = false;
			}
			mFadeScreen.color = new Color(rgb, rgb, rgb, 1.0f);
			yield return 0;
		}
		mFadeMask.SetActive(false);

		IsFadeFinished = true;
		IsFadeout = true;
		ResourceManager.EnableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST.WAIT_REQ_FADE);
	}

	//--------------------------------------------------------------
	/*!
		@brief	Tips画面オン
	*/
	//--------------------------------------------------------------
	public void TipsScreenOn(byte a_mask = 0, bool downloadMode = false, bool isADV = false)
	{
		// Wrapper that starts the coroutine and returns at once; a caller that needs to wait can
		// run CoTipsScreenOn itself.
		StartCoroutine(CoTipsScreenOn(a_mask, downloadMode, isADV));
	}

	//--------------------------------------------------------------
	/*!
	@brief	Tips画面オン（コルーチン）
	*/
	//--------------------------------------------------------------
	public IEnumerator CoTipsScreenOn(byte a_mask, bool downloadMode, bool isADV = false)
	{

		mTipsDownloadMode = downloadMode;
		mTipsScreen = Util.CreateGameObject("TipsScreen", mGame.mAnchor.gameObject).AddComponent<TipsScreen>();
		mTipsScreen.Init(downloadMode, isADV);
		// Polls each frame until the overlay reports its first panel loaded, then waits one more
		// frame before fading in, so the fade reveals an overlay that is ready.
		while (true)
		{
			if (mTipsScreen.IsFirstPanelLoaded())
			{
				break;
			}
			yield return null;
		}
		yield return null;
		FadeIn(Color.black);
		// Tells Update's LOAD step that the fade-in has already been done here.
		mHasTipsDisplayed = true;

		IsTipsScreenVisibled = true;
		// The loading animation needs this anchor, so SetLoadingUISsAnimation has to come after
		// it.
		anchorBottomRight = Util.CreateAnchorWithChild("TipsAnchorBottomRight", mTipsScreen.gameObject, UIAnchor.Side.BottomRight, mGame.mCamera).gameObject;

		SetLayout(Util.ScreenOrientation);

		SetLoadingUISsAnimation(a_mask);

		if (LoadingAnime != null)
		{
			LoadingAnime.alpha = 1.0f;
		}
		yield return null;
	}

	public void CreateLoadingAnime()
	{
		// Destroys any current animation first; when no tips anchor exists it stops there, leaving
		// no animation at all.
		if (LoadingAnime != null)
		{
			Destroy(LoadingAnime.gameObject);
			LoadingAnime = null;
		}

		if (anchorBottomRight == null)
		{
			return;
		}

		// Placed 80 left and 100 up from the bottom-right anchor at depth 104, with its own panel
		// at sorting order and depth 503, above the fade panel's 500.
		Vector3 pos = new Vector3(-80.0f, 100.0f, 0.0f);
		Vector3 scale = Vector3.one;
		LoadingAnime = Util.CreateGameObject("Loading", anchorBottomRight.gameObject).AddComponent<UISsSprite>();
		LoadingAnime.Animation = ResourceManager.LoadSsAnimation("LOADING").SsAnime;
		LoadingAnime.depth = 104;
		LoadingAnime.transform.localPosition = pos;
		LoadingAnime.transform.localScale = scale;

		LoadingAnime.PlayCount = 0;
		LoadingAnime.Play();

		UIPanel panel = LoadingAnime.gameObject.AddComponent<UIPanel>();
		panel.sortingOrder = 503;
		panel.depth = 503;
	}

	/// <summary>
	/// Same as CreateLoadingAnime except for the object name and the CONNECTING animation.
	/// </summary>
	public void CreateConnectingAnime()
	{
		if (LoadingAnime != null)
		{
			Destroy(LoadingAnime.gameObject);
			LoadingAnime = null;
		}

		if (anchorBottomRight == null)
		{
			return;
		}

		Vector3 pos = new Vector3(-80.0f, 100.0f, 0.0f);
		Vector3 scale = Vector3.one;
		LoadingAnime = Util.CreateGameObject("Connecting", anchorBottomRight.gameObject).AddComponent<UISsSprite>();
		LoadingAnime.Animation = ResourceManager.LoadSsAnimation("CONNECTING").SsAnime;
		LoadingAnime.depth = 104;
		LoadingAnime.transform.localPosition = pos;
		LoadingAnime.transform.localScale = scale;

		LoadingAnime.PlayCount = 0;
		LoadingAnime.Play();

		UIPanel panel = LoadingAnime.gameObject.AddComponent<UIPanel>();
		panel.sortingOrder = 503;
		panel.depth = 503;
	}

	public void SetLoadingUISsAnimation(byte a_mask)
	{
		// A repeat of the recorded mask is ignored; for example, asking for 1 twice builds the
		// loading animation only once.
		if ((byte)CurrentLoadingMask == a_mask)
		{
			return;
		}
		// Mask 0 changes no objects and only records NONE; values above 2 destroy the current
		// animation.
		if (a_mask > (byte)LoadingMask.NONE)
		{
			switch (a_mask)
			{
			case (byte)LoadingMask.LOADING:
				CreateLoadingAnime();
				break;

			case (byte)LoadingMask.CONNECTING:
				CreateConnectingAnime();
				break;

			default:
				if (LoadingAnime != null)
				{
					Destroy(LoadingAnime.gameObject);
					LoadingAnime = null;
				}
				break;
			}
		}
		// The mask is recorded even when the create call returned early for lack of an anchor, so
		// the same request made later is skipped.
		CurrentLoadingMask = (LoadingMask)a_mask;
	}

	//--------------------------------------------------------------
	/*!
		@brief	Tips画面オフ
	*/
	//--------------------------------------------------------------
	public void TipsScreenOff()
	{
		if (mIsTipsScreenDeleting)
		{
			return;
		}
		StartCoroutine(CoTipsScreenOff());
	}

	//--------------------------------------------------------------
	/*!
		@brief	Tips画面オフ（コルーチン）
	*/
	//--------------------------------------------------------------
	IEnumerator CoTipsScreenOff()
	{
		// With no overlay there is nothing to wait for, so only the visibility flag is cleared.
		if (mTipsScreen == null)
		{
			IsTipsScreenVisibled = false;
			yield break;
		}

		mIsTipsScreenDeleting = true;

		if (LoadingAnime != null)
		{
			Destroy(LoadingAnime.gameObject);
			LoadingAnime = null;
		}

		if (mTipsScreen != null)
		{
			// The overlay is asked to delete itself and polled each frame until it reports
			// IsDeleted; only then are Delete and Destroy called.
			mTipsScreen.SetDeleteRequest();
			while (mTipsScreen.IsDeleted == false)
			{
				yield return null;
			}
			mTipsScreen.Delete();

			IsTipsScreenVisibled = false;
			Destroy(mTipsScreen.gameObject);
			mTipsScreen = null;
		}

		mIsTipsScreenDeleting = false;
		// Resetting to NONE lets the next TipsScreenOn build a fresh animation even if it passes
		// the same mask.
		CurrentLoadingMask = LoadingMask.NONE;
		// Yielding the unload operation keeps the coroutine running until unused assets have been
		// released.
		yield return Resources.UnloadUnusedAssets();
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードマスク作成
	*/
	//--------------------------------------------------------------
	void MakeFadeMask(string a_anchorName)
	{
		// フェードマスク生成
		ResImage img = ResourceManager.LoadImage("FADE");
		// Same build as MakeFadeMask, but under the object with the given name and into the Anchor
		// fields; each call makes a new object, mesh and material.
		mFadeMaskAnchor = Util.CreateGameObject("FadeMask", GameObject.Find(a_anchorName));
		mMeshFilterAnchor = mFadeMaskAnchor.AddComponent<MeshFilter>();
		mMeshRendererAnchor = mFadeMaskAnchor.AddComponent<MeshRenderer>();
		mMeshAnchor = new Mesh();
		Material mat = new Material(GameMain.DefaultShader);
		mMeshFilterAnchor.sharedMesh = mMeshAnchor;
		mMeshRendererAnchor.sharedMaterial = mat;
		mMeshRendererAnchor.sharedMaterial.mainTexture = img.Image.Texture;
		mMeshRendererAnchor.sharedMaterial.mainTextureOffset = new Vector2(0, 0);
		mMeshRendererAnchor.sharedMaterial.mainTextureScale = new Vector2(1, 1);

		//外部アンカー考慮
		if(Util.IsWideScreen())
		{
			//広さの比率
			float ratio = Screen.width > Screen.height ? (float)Screen.height/(float)Screen.width : (float)Screen.width/(float)Screen.height;

			//広さの比率最小(16:9)
			float min = 9.0f/16.0f;

			//広さの比率最大
			float max = 0.4617052f;
			
			//拡大率
			float scale = 1.0f + (min - ratio) / (min - max)*0.05f;
			
			//スケール合わせ
			mFadeMaskAnchor.transform.SetLocalScale(scale,scale,1);
		}

		// The wide-screen block above sets ratio to the short side over the long side and computes
		// scale = 1 + (9/16 - ratio) / (9/16 - 0.4617052) * 0.05. That gives 1.0 at a ratio of
		// 9/16 and 1.05 at the other bound.
		mMeshRendererAnchor.sortingOrder = 9999;

		int size = 9;
		//inner * 2
		Vector3[] vertices = new Vector3[size*4];
		Vector2[] uv = new Vector2[size*4];
		int[] triangles = new int[size*6];
		Color32[] colors = new Color32[size*4]; 

		// mMaskAlphaAnchor is 0 on the first call and 1 after a finished run, so the mesh starts
		// transparent or opaque accordingly.
		mMaskInnerSizeAnchor = 568.0f;

		string atlasKey = "fade_atlas";
		for (int i=0; i<size; ++i)
		{
			Vector2 offset = img.Image.GetOffset(atlasKey);
			Vector2 size2 = img.Image.GetSize(atlasKey);

			float xMin=posXTbl[i%3], yMin=posYTbl[i/3], xMax=posXTbl[i%3+1], yMax=posYTbl[i/3+1];
			vertices[i*4+0] = new Vector3(xMin, yMax, 0);
			vertices[i*4+1] = new Vector3(xMax, yMax, 0);
			vertices[i*4+2] = new Vector3(xMin, yMin, 0);
			vertices[i*4+3] = new Vector3(xMax, yMin, 0);

			float uMin = offset.x + size2.x * uOfsTbl[i%3], vMin = offset.y + size2.y * vOfsTbl[i/3];
			float uMax = offset.x + size2.x * uOfsTbl[i%3+1], vMax = offset.y + size2.y * vOfsTbl[i/3+1];
			uv[i*4+0] = new Vector2(uMin, vMax);
			uv[i*4+1] = new Vector2(uMax, vMax);
			uv[i*4+2] = new Vector2(uMin, vMin);
			uv[i*4+3] = new Vector2(uMax, vMin);
			triangles[i*6+0] = i*4+2;triangles[i*6+1] = i*4+1;triangles[i*6+2] = i*4+0;//lt
			triangles[i*6+3] = i*4+2;triangles[i*6+4] = i*4+3;triangles[i*6+5] = i*4+1;//rd
			colors[i*4+0] = new Color(1, 1, 1, mMaskAlphaAnchor);
			colors[i*4+1] = new Color(1, 1, 1, mMaskAlphaAnchor);
			colors[i*4+2] = new Color(1, 1, 1, mMaskAlphaAnchor);
			colors[i*4+3] = new Color(1, 1, 1, mMaskAlphaAnchor);

		}

		mMeshAnchor.vertices = vertices;
		mMeshAnchor.uv = uv;
		mMeshAnchor.triangles = triangles;
		mMeshAnchor.colors32 = colors;
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードマスク更新
	*/
	//--------------------------------------------------------------
	void UpdateFadeMaskAnchor()
	{
		// Same rewrite as UpdateFadeMask, applied to the anchor mesh with an outer edge of 668
		// instead of 792.
		float outerSize = 668;

		Vector3[] vertices = mMeshAnchor.vertices;
		vertices[0] = new Vector3(-outerSize, mMaskInnerSizeAnchor, 0);
		vertices[1] = new Vector3(-mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[3] = new Vector3(-mMaskInnerSizeAnchor, outerSize, 0);
		vertices[4] = new Vector3(-mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[5] = new Vector3(mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[6] = new Vector3(-mMaskInnerSizeAnchor, outerSize, 0);
		vertices[7] = new Vector3(mMaskInnerSizeAnchor, outerSize, 0);
		vertices[8] = new Vector3(mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[9] = new Vector3(outerSize, mMaskInnerSizeAnchor, 0);
		vertices[10] = new Vector3(mMaskInnerSizeAnchor, outerSize, 0);
		vertices[12] = new Vector3(-outerSize, -mMaskInnerSizeAnchor, 0);
		vertices[13] = new Vector3(-mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[14] = new Vector3(-outerSize, mMaskInnerSizeAnchor, 0);
		vertices[15] = new Vector3(-mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[16] = new Vector3(-mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[17] = new Vector3(mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[18] = new Vector3(-mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[19] = new Vector3(mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[20] = new Vector3(mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[21] = new Vector3(outerSize, -mMaskInnerSizeAnchor, 0);
		vertices[22] = new Vector3(mMaskInnerSizeAnchor, mMaskInnerSizeAnchor, 0);
		vertices[23] = new Vector3(outerSize, mMaskInnerSizeAnchor, 0);
		vertices[25] = new Vector3(-mMaskInnerSizeAnchor, -outerSize, 0);
		vertices[26] = new Vector3(-outerSize, -mMaskInnerSizeAnchor, 0);
		vertices[27] = new Vector3(-mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[28] = new Vector3(-mMaskInnerSizeAnchor, -outerSize, 0);
		vertices[29] = new Vector3(mMaskInnerSizeAnchor, -outerSize, 0);
		vertices[30] = new Vector3(-mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[31] = new Vector3(mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[32] = new Vector3(mMaskInnerSizeAnchor, -outerSize, 0);
		vertices[34] = new Vector3(mMaskInnerSizeAnchor, -mMaskInnerSizeAnchor, 0);
		vertices[35] = new Vector3(outerSize, -mMaskInnerSizeAnchor, 0);
		mMeshAnchor.vertices = vertices;

		Color[] colors = mMeshAnchor.colors;
		for (int i=0; i<colors.Length; ++i)
		{
			colors[i] = new Color(1, 1, 1, mMaskAlphaAnchor);
		}
		mMeshAnchor.colors = colors;
	}

	//--------------------------------------------------------------
	/*!
		@brief	アンカーにフェードマスク
		@param[in]	a_anchorName	アンカー
	*/
	//--------------------------------------------------------------
	public void FadeOutMaskForAnchor(string a_anchorName)
	{

		if (mIsFadeOutMaskForAnchorPlaying)
		{
			return;
		}
		

		MakeFadeMask(a_anchorName);

		#region フェード用UIパネル作成
		// The panel is a child of the mask object, so the mask's wide-screen scale applies to the
		// fade screen too.
		UIPanel pan = Util.CreateGameObject("FadePanel", mFadeMaskAnchor).AddComponent<UIPanel>();

		pan.renderQueue = UIPanel.RenderQueue.Explicit;
		pan.depth = 100;
		pan.startingRenderQueue = 4000;
		pan.sortingOrder = 500;
		#endregion

		#region 背景フェード用テクスチャ作成
		ResImage img = ResourceManager.LoadImage("FADE");
		
		mFadeScreenAnchor = Util.CreateSprite("FadeScreen", pan.gameObject, img.Image);
		Util.SetSpriteInfo(mFadeScreenAnchor, "bg_white", TIPS_SCREEN_DEPTH - 1, new Vector3(0.0f, 0.0f, -300), Vector3.one, false, UIWidget.Pivot.Center);
		mFadeScreenAnchor.SetDimensions(1138, 1138);					//グレーで画面をカバーするのは1138x1138
		mFadeScreenAnchor.color = new Color(1.000f, 1.000f, 1.000f, 0.000f);
		mFadeScreenAnchor.type = UIBasicSprite.Type.Sliced;
		#endregion

		StartCoroutine(FadeOutMaskAnchor(Color.red));
		mIsFadeOutMaskForAnchorPlaying = true;
	}

	//--------------------------------------------------------------
	/*!
		@brief		フェードアウトコルーチン(アンカーにマスクをかける)
	*/
	//--------------------------------------------------------------
	IEnumerator FadeOutMaskAnchor(Color col)
	{
		ResourceManager.DisableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST.WAIT_REQ_FADE);
		IsFadeFinished = false;
		bool isLoop = ResourceASyncLoader.mASyncLoadCount > 0;
		if (isLoop)
		{
			// Unlike FadeOutMaskDemo, this hides the mask object while waiting for loads and shows
			// it once the wait ends or times out.
			mFadeMaskAnchor.SetActive(false);
			float _start = Time.realtimeSinceStartup;
			while (isLoop)
			{
				float timeSpan = Time.realtimeSinceStartup;
				if (timeSpan - _start > 3.0f)
				{

					break;
				}
				isLoop = ResourceASyncLoader.mASyncLoadCount > 0;
				yield return 0;
			}
		}
		mFadeMaskAnchor.SetActive(true);
		mMaskAlphaAnchor = 0.0f;
		mMaskInnerSizeAnchor = 2000;

		Util.TriFunc triFunc = Util.CreateTriFunc(0.0f, 90.0f, Util.TriFunc.MAXFUNC.STOP);
		mFadeScreenAnchor.gameObject.SetActive(true);
		bool loop = true;
		while (loop)
		{
			mMaskAlphaAnchor += 0.1f;
			if (mMaskAlphaAnchor > 1.0f)
			{
				mMaskAlphaAnchor = 1.0f;
			}
			loop = !triFunc.AddDegree(Time.deltaTime * 135.0f);
			mMaskInnerSizeAnchor = (1.0f - triFunc.Sin()) * 1800 + 200;
			UpdateFadeMaskAnchor();

			float alpha = triFunc.Sin();
			mFadeScreenAnchor.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);

		float rgb = 1.0f;
		loop = true;
		while(loop)
		{
			rgb -=0.1f;
			if (rgb < 0.0f)
			{
				rgb = 0.0f;
				loop = false;
			}
			mFadeScreenAnchor.color = new Color(rgb, rgb, rgb, 1.0f);
			yield return 0;
		}
		// The anchor mask and its fade screen are left active and black; only the flags, async
		// loading and the playing guard are reset.
		IsFadeFinished = true;
		IsFadeout = true;
		ResourceManager.EnableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST.WAIT_REQ_FADE);
		mIsFadeOutMaskForAnchorPlaying = false;
	}
}

/*
 * Shows a completion dialog in which a partner character plays its animations before an OK button
 * appears. Init stores the companion, the atlas name for the title sprite and the event type.
 * BuildDialog reads that atlas name and BuildResource reads the companion, so Init must run before
 * both. BuildResource spawns the Partner and yields until it has loaded. Update then steps a state
 * machine: it builds the message, halo and partner layout, waits for the current motion, plays the
 * win motion, waits just over 0.2 s, adds the button and idles in MAIN2. Closing tears down the
 * partner and halo, unloads unused assets and then fires the callback.
 */
using System.Collections;
using UnityEngine;


public class EventCompDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		OK,
	}

	public enum STATE
	{
		INIT,
		ANIMATION_HIT,
		ANIMATION_HIT_WAIT,
		ANIMATION_WIN,
		ANIMATION_WIN_WAIT,
		MAIN,
		MAIN2,

		WAIT
	}

	public delegate void OnDialogClosed( SELECT_ITEM i );

	// Member
	private	SELECT_ITEM			mSelectItem;
	private	OnDialogClosed		mCallback = null;
	private	Partner				mPartner = null;
	private	CompanionData		mCompanionData = null;
	/// <summary>
	/// HUD atlas loaded in BuildDialog. The partner's shadow and the OK button both draw from it,
	/// so it must be loaded before the hit state and MAIN run.
	/// </summary>
	private	JALTAROImage			atlas = null;
	private	Def.EVENT_TYPE		mEventType = Def.EVENT_TYPE.SM_NONE;
	private	UISsSprite			mPartnerHalo;
	private	UIButton			mButton = null;
	/// <summary>
	/// Starts in INIT. Update moves it through the animation steps, and OnClosePushed and
	/// SetInputEnabled force it with Reset.
	/// </summary>
	protected	StatusManager<STATE>			mState = new StatusManager<STATE>(STATE.INIT);
	/// <summary>
	/// Seconds spent in ANIMATION_WIN_WAIT; it is zeroed when that state is freshly entered.
	/// </summary>
	private	float				mStateTime = 0.0f;

	private	string						mLoadImageAtlas = null;						// ローディング中のアトラス

	public override void Start()
	{
		// 親クラスの処理を先に呼ぶ.
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	// 各種設定
	public void	Init( int a_companionID, string a_atlas, Def.EVENT_TYPE a_eventType = Def.EVENT_TYPE.SM_NONE )
	{
		// The caller's ID indexes the game's companion table directly; a null entry is only logged
		// and the method carries on.
		mCompanionData = mGame.mCompanionData[a_companionID];
		if( mCompanionData == null ){
			JALTAROLog.E( "Companion Data is NULL !!!");
		}

		// 画像情報セット
		mLoadImageAtlas = a_atlas;

		// SM_NONE (the default) and every type other than SM_LABYRINTH take the non-labyrinth
		// message choice in BuildDialogInternal.
		mEventType = a_eventType;
	}

	//---------------------------------------------------
	// Update :
	//---------------------------------------------------
	public override void Update()
	{
		base.Update();

		// While the base reports busy, the state manager still updates but no case runs, so the
		// sequence pauses instead of advancing.
		if( GetBusy() ){
			mState.Update();

			return;
		}

		switch( mState.GetStatus() )
		{
			case STATE.INIT:
			{
				mState.Change( STATE.ANIMATION_HIT );
			}
			break;

			case STATE.ANIMATION_HIT:
			{
				// The message, halo and partner layout are built once, on the single pass through
				// this state.
				BuildDialogInternal();

				mState.Change( STATE.ANIMATION_HIT_WAIT );
			}
	break;

	case STATE.ANIMATION_HIT_WAIT:
	{
		// Waits for whatever motion the Partner is already playing before switching to the win
		// motion.
		if( mPartner.IsMotionFinished() == true ) {
			mState.Change( STATE.ANIMATION_WIN );
		}
	}
	break;

	case STATE.ANIMATION_WIN:
	{
		mPartner.StartMotion( CompanionData.MOTION.WIN, true );
		mState.Change( STATE.ANIMATION_WIN_WAIT );
	}
	break;

	case STATE.ANIMATION_WIN_WAIT:
	{
		// Resetting on the first frame of the state keeps time from an earlier visit out of the
		// count. With 0.03 s frames the total reaches 0.21 s on the seventh frame, which passes
		// the check and moves to MAIN.
		if( mState.IsChanged() == true ) {
			mStateTime = 0.0f;
		}
		mStateTime += Time.deltaTime;
		if( mStateTime > 0.2f ) {
			mState.Change( STATE.MAIN );
		}
	}
	break;

	case STATE.MAIN:
	{
				// MAIN creates the button and leaves in the same pass, so MAIN2 is the only state
				// in which OnClosePushed accepts a press.
				mButton = Util.CreateJellyImageButton("ButtonOK", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
				Util.SetImageButtonInfo(mButton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0, -227, 0), Vector3.one);
				Util.AddImageButtonMessage(mButton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);

				mState.Change(STATE.MAIN2);
			}
			break;

			case STATE.MAIN2:
			{
				// STAT_WAIT に遷移するまで待つ.
			}
			break;
			
			case STATE.WAIT:
			{
			}
			break;
		}

		mState.Update();
	}

	public override IEnumerator BuildResource()
	{
		// パートナー.
		{
			GameObject obj = Util.CreateGameObject( "Partner", gameObject );
			mPartner = obj.AddComponent<Partner>();
			mPartner.transform.localPosition = Vector3.zero;

			int level = mGame.mPlayer.GetCompanionLevel(mCompanionData.index);
			mPartner.Init( mCompanionData.index, Vector3.zero, 1.0f, level, gameObject, true, mBaseDepth + 2,false );
		}

		while( mPartner.IsPartnerLoadFinished() == false ) {

			yield return null;
		}
	}

	void	BuildDialogInternal()
	{
		UIFont	atlasFont = GameMain.LoadFont();

		// メッセージ.
		{
			string	text = string.Empty;

			if( mEventType == Def.EVENT_TYPE.SM_LABYRINTH ){
				text = Localization.Get("Labyrinth_Comp_Desc");
			}
			else{
				// For non-labyrinth events the old-event flag wins over the daily-challenge flag;
				// the plain completion text is used only when both are false.
				text = Localization.Get(mGame.mOldEventMode ? "ORevComp_ORev_Desc" : mGame.IsDailyChallengePuzzle ? "DC_Comp_Desc" : "ORevComp_Desc");
			}

			UILabel descLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
			Util.SetLabelInfo( descLabel, text, mBaseDepth + 2, new Vector3( 0.0f, -155.0f, 0.0f ), 30, 0, 0, UIWidget.Pivot.Center );
			descLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		}


		// パートナーハロ.
		{
			// Depths stack on mBaseDepth: halo +1, message +2, shadow and button +3, partner +5,
			// so the halo sits behind the character.
			GameObject obj = Util.CreateGameObject( "PartnerHalo", gameObject );
			this.mPartnerHalo = obj.AddComponent<UISsSprite>();
			this.mPartnerHalo.Animation = ResourceManager.LoadSsAnimation("MAP_HALO").SsAnime;
			this.mPartnerHalo.depth = this.mBaseDepth + 1;
			this.mPartnerHalo.gameObject.transform.localScale = new Vector3(1.5f,1.5f,1.0f);
			this.mPartnerHalo.gameObject.transform.localPosition = new Vector3( 0.0f, 35.0f, 0.0f );
			this.mPartnerHalo.Play();
		}

		// パートナーのUIへの特別な配置処理.

		// オブジェクトの深さ調整
		mPartner.SetPartnerUIScreenDepth(mBaseDepth + 5);

		// パートナーのスケール調整
		if(mCompanionData.IsTall() == true ) {
			mPartner.SetPartnerScreenScale(0.5f);
		}
		else {
			mPartner.SetPartnerScreenScale(0.58f);
		}

		mPartner.SetPartnerScreenPos( new Vector3( 0.0f, -98.0f, 0.0f ) );
		mPartner.SetPartnerScreenEnable(true);

		// 影の生成.
		mPartner.MakeUIShadow( atlas, "character_foot2", mBaseDepth + 3 );
	}

	//---------------------------------------------------
	// ダイアログの作成
	//---------------------------------------------------
	public override void BuildDialog()
	{
	    // HUDアトラスの読み込みが終わったので
		// HUDアトラスからNGUIBuilderを使って
		// ボタンを作成する.
		
	
		// ベース画像を作成

		atlas = ResourceManager.LoadImage("HUD").Image;

		// Places the dialog on its assigned depth plane mBaseZ, centred in x and y.
		this.gameObject.transform.localPosition = new Vector3(0.0f,0.0f,this.mBaseZ);

		// サイズ調整に必要なオブジェクトを作成
		string title = string.Empty;

		// ローディング中のアトラス取得.
		ResImage	loadingImage = ResourceManager.LoadImage(mLoadImageAtlas);

		// The frame title stays empty; the visible heading is the LC_complete_title sprite from
		// the atlas named in Init, at y 290.
		InitDialogFrame( DIALOG_SIZE.LARGE, null, null, 0, 0 );
		InitDialogTitle( title, null, null, 0, 0 );

		// タイトル文字.
		{
			UISprite titleSprite = Util.CreateSprite("TitleSprite", gameObject, loadingImage.Image );
			Util.SetSpriteInfo(titleSprite, "LC_complete_title", mBaseDepth + 2, new Vector3(0, 290, 0), Vector3.one);
		}
	}

	//---------------------------------------------------
	// ボタン入力
	//---------------------------------------------------
	public	void OnClosePushed()
	{
		if( GetBusy() == true ){
			return;
		}

		if( mState.GetStatus() != STATE.MAIN2 ){
			return;
		}

		// Forcing WAIT before Close makes a second press, or a back key during closing, fail the
		// MAIN2 check.
		mState.Reset(STATE.WAIT, true);

		mGame.PlaySe("SE_POSITIVE");


		Close();
	}

	public	override void Close()
	{
		base.Close();
	}

	// ダイアログが開く時に呼ばれた.
	public override void OnOpening()
	{
		base.OnOpening();
	}

	// ダイアログを開いた時に呼ばれる
	public override void OnOpenFinished()
	{
		// ここでニックネーム入力描画を出す.
		mGame.Network_NicknameEdit(string.Empty);

		base.OnOpenFinished();
	}

	// ダイアログを閉じた時に呼ばれる
	public override void OnCloseFinished()
	{
		// The partner and halo are destroyed first, ahead of the unload step in CloseProcess.
		if(mPartner != null)
		{
			GameObject.Destroy( mPartner.gameObject );
		}

		if(this.mPartnerHalo != null)
		{
			GameObject.Destroy(this.mPartnerHalo.gameObject);
		}


		this.StartCoroutine( CloseProcess() );
	}

	//---------------------------------------------------
	// closeボタンを押したとき

	public IEnumerator CloseProcess() {

		// ロードしたリソースを破棄
		yield return this.StartCoroutine(UnloadUnusedAssets());


		// mSelectItem is never assigned in this class, so the callback receives its default, OK,
		// the only member of SELECT_ITEM.
		if(mCallback != null) {
			mCallback( mSelectItem );
		}
	}

	public	override void OnBackKeyPress()
	{
		// The back key goes through the same guards, so it can only close the dialog from MAIN2.
		OnClosePushed();
	}

	// 選択時に呼ばれるデリゲートをセットする.
	public	void	SetClosedCallback( OnDialogClosed callback )
	{
		mCallback	= callback;
	}

	/// <summary>
	/// Passing true re-enters MAIN, which builds the OK button and moves on to MAIN2. Passing false
	/// moves to WAIT, where close input is ignored.
	/// </summary>
	public void SetInputEnabled(bool _enable)
	{
		if(_enable == true) {
			// 入力可能に変更
			mState.Reset(STATE.MAIN,true);
		}
		else {
			// 入力不可に変更
			mState.Reset(STATE.WAIT,true);
		}
	}

	// スプライトアニメの終了コールバック
	private void OnLevelUpAnimationFinished(UISsSprite sprite)
	{
		this.mState.Change(STATE.ANIMATION_HIT);
	}
}

/*
 * Presents a partner received as a reward. Init looks up the accessory and then the companion it
 * grants through GetGotIDByNum. BuildDialog loads the HUD, ICON and EVENTHUD atlases and builds
 * the frame, adding a title only when no event type is set. BuildResource spawns the Partner and
 * yields until it has loaded. Update passes INIT and two wait states, builds the texts, icon, halo
 * and partner layout, then enters MAIN, which adds the OK button, and MAIN2, which waits for a
 * press. Closing destroys the partner and halo, unloads unused assets, calls the callback and
 * destroys the dialog object.
 */
using System.Collections;
using UnityEngine;


public class EventIntroCharacterDialog : DialogBase
{
	public delegate void OnDialogClosed();

	public enum STATE
	{
		INIT,
		ANIMATION_WAIT,
		ANIMATION_WAIT_WAIT,
		MAIN,
		MAIN2,

		WAIT
	}

	// Member
	private	OnDialogClosed		mCallback = null;
	private	Partner				mPartner = null;
	private	CompanionData		mCompanionData = null;
	private	JALTAROImage			atlas = null;
	private	JALTAROImage			atlasIcon = null;
	private	JALTAROImage			atlasEvent = null;
	private	UISsSprite			mPartnerHalo;
	private	UIButton			mButton = null;
	/// <summary>
	/// Holds SM_STAR until Init overwrites it. SM_NONE marks a non-event reward and changes the
	/// title, the text key and whether the instruction sprite appears.
	/// </summary>
	protected	Def.EVENT_TYPE		mEventType = Def.EVENT_TYPE.SM_STAR;
	protected	StatusManager<STATE>			mState = new StatusManager<STATE>(STATE.INIT);
	MapAvater		mMapAvater;

	AccessoryData mAccessoryData;
	/// <summary>
	/// Accessory looked up in Init; the ID it grants selects mCompanionData.
	/// </summary>
	AccessoryData mData;
	/// <summary>
	/// Count formatted into the reward text shown above the partner.
	/// </summary>
	int mGetnum = 0;
	/// <summary>
	/// When true, the instruction sprite, the growth-limit text and the icon layout switch to their
	/// second-reward variants.
	/// </summary>
	bool	mSecondReward;

	//---------------------------------------------------
	public override void Start()
	{
		// 親クラスの処理を先に呼ぶ.
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	//---------------------------------------------------
	// 各種設定
	public	void	Init( int accessoryID, Def.EVENT_TYPE	eventtype  ,int getnum , bool SecondReward = false)
	{
		mData = mGame.GetAccessoryData(accessoryID);

		mCompanionData = mGame.mCompanionData[mData.GetGotIDByNum()];

		mEventType = eventtype;
		mGetnum = getnum;
		mSecondReward = SecondReward;
	}

	//---------------------------------------------------
	// Update :
	//---------------------------------------------------
	public override void Update()
	{
		base.Update();

		// While busy, only the state manager updates and no case runs, so the sequence pauses.
		if( GetBusy() == true ){
			mState.Update();

			return;
		}

		switch( mState.GetStatus() )
		{
			case STATE.INIT:
			{
				mState.Change( STATE.ANIMATION_WAIT );
			}
			break;

			case STATE.ANIMATION_WAIT:
			{
				mState.Change( STATE.ANIMATION_WAIT_WAIT );
			}
			break;

			case STATE.ANIMATION_WAIT_WAIT:
			{
				// The content is built once, on the single pass through this state; MAIN then adds
				// the button.
				BuildDialogInternal();

				mState.Change( STATE.MAIN );
			}
			break;

			case STATE.MAIN:
			{
				// Each entry into MAIN, including one from SetInputEnabled(true), creates a
				// ButtonOK and moves straight on to MAIN2.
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

			// Init must have run first, because mCompanionData.index comes from it.
			int level = mGame.mPlayer.GetCompanionLevel(mCompanionData.index);
			mPartner.Init( mCompanionData.index, Vector3.zero, 1.0f, level, gameObject, true, mBaseDepth + 2 ,false );
		}

		while( mPartner.IsPartnerLoadFinished() == false ) {

			yield return null;
		}
	}

	void	BuildDialogInternal()
	{
		UIFont	atlasFont = GameMain.LoadFont();

		string lvlAtlasKey;

		// ここでレベルのアイコンを表示する.
		{
			UILabel lvlLabel;

			int level = mGame.mPlayer.GetCompanionLevel(mCompanionData.index);

			// A max level of 5 picks from the max-level table; any other value indexes the normal
			// table. For example, maxLevel 3 reads CharacterViewLevelImageTbl[3], so each table
			// needs an entry at the companion's max level.
			if(mCompanionData.maxLevel != 5)
			{
				lvlAtlasKey = Def.CharacterViewLevelImageTbl[(int)mCompanionData.maxLevel];
			}
			else
			{
				lvlAtlasKey = Def.CharacterViewLevelMaxImageTbl[(int)mCompanionData.maxLevel];
			}

			string atlaskey;


			// The instruction sprite appears for every event type except SM_NONE. It is drawn at
			// depth +135 to stay above the other parts.
			if(mEventType != Def.EVENT_TYPE.SM_NONE)
			{	
				if(mSecondReward == false)
				{
					//イベントに参加した際の報酬なら
					atlaskey = "LC_event_instruction_text02";
				}
				else
				{
					//プレミアムガチャで出たものなら
					atlaskey = "LC_event_instruction_text03";
				}

				UISprite imageSprite = Util.CreateSprite("instruction", gameObject, atlasEvent);
				Util.SetSpriteInfo(imageSprite, atlaskey, mBaseDepth + 135, new Vector3(0, 291, 0), Vector3.one,false,UIWidget.Pivot.Center);
			}

			// The variable is reused for the count text, and event types without a case below
			// leave it empty. For SM_RALLY with mGetnum 3, the EvRemuneration_Desc01 text is
			// formatted with 3 as argument {0}.
			atlaskey = string.Empty;

			switch(mEventType)
			{
			case Def.EVENT_TYPE.SM_RALLY:
				atlaskey = string.Format(Localization.Get("EvRemuneration_Desc01"), mGetnum);
				break;
			case Def.EVENT_TYPE.SM_RALLY2:
				atlaskey = string.Format(Localization.Get("EvRemuneration_Desc02"), mGetnum);
				break;
			case Def.EVENT_TYPE.SM_STAR:
				atlaskey = string.Format(Localization.Get("EvRemuneration_Desc00"), mGetnum);
				break;
			case Def.EVENT_TYPE.SM_BINGO:
				atlaskey = string.Format(Localization.Get("EvRemuneration_Desc03"), mGetnum);
				break;
			case Def.EVENT_TYPE.SM_LABYRINTH:
				atlaskey = string.Format(Localization.Get("EvRemuneration_Desc04"), mGetnum);
				break;
			case Def.EVENT_TYPE.SM_NONE:

				atlaskey = string.Format(Localization.Get("Remuneration_Desc00"), mGetnum);
				break;
			}



			// x.
			lvlLabel = Util.CreateLabel("lvlDesc", gameObject, atlasFont);
			// Drawn at y 210 in a fixed colour of RGB 0, 152, 114 out of 255, bold, and stretched
			// to 1.2 times its height.
			Util.SetLabelInfo( lvlLabel, atlaskey, mBaseDepth + 2, new Vector3( 0.0f, 210, 0.0f ), 25,0,0,UIWidget.Pivot.Center );
			lvlLabel.color = new Color(0.0f,152.0f/255.0f,114.0f/255.0f,1.0f);
			lvlLabel.fontStyle = FontStyle.Bold;
			lvlLabel.spacingX = 2;
			lvlLabel.transform.localScale = new Vector3(1.0f,1.2f);

		}


		{
			UISprite frameTitleSprite = Util.CreateSprite("MessageFrameTitle", gameObject, atlas);
			Util.SetSpriteInfo(frameTitleSprite, "instruction_accessory10", mBaseDepth + 2, new Vector3(0.0f, -125, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
			// Sliced, so the frame stretches to 498 by 42 without distorting its borders.
			frameTitleSprite.type = UIBasicSprite.Type.Sliced;
			frameTitleSprite.SetDimensions(498,42);

				// The companion's name field is used as a localization key.
				string mesage = string.Format(Localization.Get( mCompanionData.name));


			// Parented to the frame sprite, so its position is relative to it. ShrinkContent
			// within 470 by 24 scales long names down to fit.
			UILabel	skillName = Util.CreateLabel("SkillName",frameTitleSprite.gameObject,atlasFont);
			Util.SetLabelInfo( skillName, mesage, mBaseDepth + 6,  new Vector3( 0.0f,  2f, 0.0f ), 24,0,0,UIWidget.Pivot.Center );
			skillName.effectStyle = UILabel.Effect.Shadow;
			skillName.overflowMethod = UILabel.Overflow.ShrinkContent;
			skillName.SetDimensions(470,24);

		}

	


		float offx;
		offx = 0.0f;
		UISprite buffIconSprite = Util.CreateSprite("lvlIcon", gameObject, atlas);

		// Icon from the HUD atlas, keyed by lvlAtlasKey; offx stays 0, so positions come straight
		// from the literals.
		Util.SetSpriteInfo(buffIconSprite, lvlAtlasKey, mBaseDepth + 2, new Vector3(-125 + offx, -166, 0), Vector3.one, false, UIWidget.Pivot.Center);

		// First rewards show GlowLimit00 at size 30 beside the icon. Second rewards move the icon
		// left to x -165, shrink it to 0.9 and use GlowLimit01 at size 24.
		if(mSecondReward == false)
		{
			offx = 0.0f;

			string mesage = string.Format(Localization.Get("EvRemuneration_GlowLimit00"));
			UILabel lvlDescLabel = Util.CreateLabel("parnerDesc", gameObject, atlasFont);
			Util.SetLabelInfo( lvlDescLabel, mesage, mBaseDepth + 2, new Vector3(71 + offx, -167, 0), 30,0,0,UIWidget.Pivot.Center );
			lvlDescLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		else
		{
			buffIconSprite.transform.localPosition = new Vector3(-165,-166);
			buffIconSprite.transform.localScale = new Vector3(0.9f,0.9f);

			offx = 0.0f;

			string mesage = string.Format(Localization.Get("EvRemuneration_GlowLimit01"));
			UILabel lvlDescLabel = Util.CreateLabel("parnerDesc", gameObject, atlasFont);
			Util.SetLabelInfo( lvlDescLabel, mesage, mBaseDepth + 2, new Vector3(59 + offx, -169, 0), 24,0,0,UIWidget.Pivot.Center );
			lvlDescLabel.color = Def.DEFAULT_MESSAGE_COLOR;

		}

	

		// パートナーハロ.
		{
			GameObject obj = Util.CreateGameObject( "PartnerHalo", gameObject );
			this.mPartnerHalo = obj.AddComponent<UISsSprite>();
			this.mPartnerHalo.Animation = ResourceManager.LoadSsAnimation("MAP_HALO").SsAnime;
			this.mPartnerHalo.depth = this.mBaseDepth + 1;
			this.mPartnerHalo.gameObject.transform.localScale = new Vector3(1.4f,1.4f,1.0f);
			this.mPartnerHalo.gameObject.transform.localPosition = new Vector3( 0.0f,  38f, 0.0f );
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

		mPartner.StartMotion( CompanionData.MOTION.STAY0, true);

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
		atlasIcon = ResourceManager.LoadImage("ICON").Image;
		atlasEvent = ResourceManager.LoadImage("EVENTHUD").Image;

		this.gameObject.transform.localPosition = new Vector3(0.0f,0.0f,this.mBaseZ);

		// サイズ調整に必要なオブジェクトを作成
		string title = string.Empty;

		// Only SM_NONE rewards get the Remuneration_Title text; event rewards leave it empty and
		// show the instruction sprite from BuildDialogInternal instead.
		if(mEventType == Def.EVENT_TYPE.SM_NONE) title = Localization.Get("Remuneration_Title");

		InitDialogFrame( DIALOG_SIZE.LARGE, null, null, 0, 0 );
		InitDialogTitle( title, null, null, 480, 0 );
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

		// WAIT is forced before Close, so a second press or the back key during closing fails the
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
		base.OnOpenFinished();
	}

	// ダイアログを閉じた時に呼ばれる
	public override void OnCloseFinished()
	{
		// The partner and halo are destroyed first, before CloseProcess unloads unused assets.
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


		// The callback runs after the unload finishes and before the dialog object is destroyed.
		if(mCallback != null) {
			mCallback();
		}

		GameObject.Destroy( gameObject );
	}

	public	override void OnBackKeyPress()
	{
		OnClosePushed();
	}

	// 選択時に呼ばれるデリゲートをセットする.
	public	void	SetClosedCallback( OnDialogClosed callback )
	{
		mCallback	= callback;
	}

	/// <summary>
	/// True re-enters MAIN, which adds the OK button and moves to MAIN2. False holds the machine in
	/// WAIT, where OnClosePushed returns early.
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
}

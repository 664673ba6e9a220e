/*
 * Builds an NGUI character face icon: a back sprite chosen by rarity and element, a face sprite
 * from a shared character-icon atlas, a frame, and optional rarity, skill-level, level or stat
 * labels. Make or MakeWorld creates the GameObject and sets fields, Start requests the ADVICON
 * atlas, and Update runs a state machine. When that atlas loads, Update calls BuildIcon, which
 * requests the face and moves to load-wait; when the face loads, Update places the face sprite and
 * enters the main state. Filters and labels can be redone later, and press, click, drag and drop
 * events go to caller-set delegates.
 */
using System.Collections; // IEnumerator（コルーチンの返り値）
using System.Collections.Generic; // List
using UnityEngine;

public class AdvIconInstance : MonoBehaviour
{
	public enum KIND
	{
		NORMAL = 0,
		IN_TEAM_WINDOW,
		IN_CHARS_WINDOW,
	}

	/// <summary>
	/// Signatures of the handlers that SetCallbacks stores; each receives this icon first, so one
	/// handler can serve many icons.
	/// </summary>
	public delegate void OnPressCallback(AdvIconInstance _icon, bool _isdown);
	public delegate void OnClickCallback(AdvIconInstance _icon);
	public delegate void OnDragCallback(AdvIconInstance _icon, Vector2 _delta);
	public delegate void OnDropCallback(AdvIconInstance _icon, GameObject _go);

	/// <summary>
	/// Face atlas request returned by the atlas manager in BuildIcon; Update polls its LoadState
	/// while in STATE_LOAD_WAIT.
	/// </summary>
	protected ResImage mFigureResourceInstance = null;

	/// <summary>
	/// Backing fields for the mCharacter and mCharacterData properties; the character setter also
	/// fills _CharacterData.
	/// </summary>
	private AdvCharacter _Character = null;
	private AdvCharacterData _CharacterData = null;

	/// <summary>
	/// Pending load of the ADVICON atlas started in Start; Update waits for it to reach DONE before
	/// building anything.
	/// </summary>
	private ResourceInstance mRes = null;
	protected JALTAROImage mAtlas = null;
	protected JALTAROImage mIconAtlas = null;

	/// <summary>
	/// Base draw depth that the parts stack above: back at mDepth, face at +1, frame at +2,
	/// attribute labels at +3, special-figure effect at +4, debug ID at +8.
	/// </summary>
	public int mDepth = 0;

	/// <summary>
	/// Set in Awake only; the state that Update actually switches on lives in mState.
	/// </summary>
	protected int state = 0;

	protected UISprite mIconSprite = null;
	protected UISprite mFrame = null;

	protected bool draggable = false;
	protected bool displayRare = false;
	protected bool displaySkillLv = false;
	protected AdvRareNum mRareNum = null;
	protected AdvSkillLvNum mSkillLvNum = null;
	protected AdvLvNum mLvNum = null;
	protected UILabel mUnderDiplayLabel = null;

	/// <summary>
	/// Drives Update: STATE_INIT until ADVICON loads, STATE_LOAD_WAIT until the face atlas loads,
	/// then STATE_MAIN; slot icons go straight to STATE_WAIT.
	/// </summary>
	protected StatusManager<int> mState = new StatusManager<int>(STATE_INIT);

	protected UISprite mFilter = null;
	protected UILabel mFilterDesc = null;
	protected UISsSprite mLoadingAnime = null;

	/// <summary>
	/// When set, the face sprite is raised by half its height, and that amount is published through
	/// SelectedCursorOffset.
	/// </summary>
	protected bool mUseOffset = false;

	protected UIButton mInfoButton = null;
	protected UILabel mFigureIDLabel = null;


	protected UISsSprite mSpecialFigureSsSpr = null;
	public KIND mKind = KIND.NORMAL;

	public enum DISPLAY_UNDER
	{
		NONE = 0,
		LEVEL,

		HP,		//	マックスHPを表示
		ATK,	//	現在攻撃力を表示
		DEF,	//	現在防御力を表示

		RARE,       //      レア度を表示
		SKILL_LEVEL	// スキルレベル
	}

	public DISPLAY_UNDER mDisplayUnder;

	/// <summary>
	/// Set to true by UpdateAttribute when the HP, ATK, DEF, RARE or SKILL_LEVEL mode places a
	/// value under the icon.
	/// </summary>
	protected bool mIsSwitchDisplay = false;

	public const int STATE_INIT = 0;
	public const int STATE_LOAD_WAIT = 1;

	public const int STATE_MAIN = 16;
	public const int STATE_WAIT = 256;

	/// <summary>
	/// Face sprite name built in BuildIcon and used by Update when the face sprite is created.
	/// </summary>
	protected string mImageName = "null";

	protected OnPressCallback		mOnPressCallback = null;
	protected OnClickCallback		mOnClickCallback = null;
	protected OnDragCallback		mOnDragCallback = null;
	protected OnDropCallback		mOnDropCallback = null;

	/// <summary>
	/// Creates the icon under _parent at a local position; the sprites are built later by Update,
	/// so none exist yet when this returns.
	/// </summary>
	public static AdvIconInstance Make(GameObject _parent,
										string _objname,
										AdvCharacter _character,
										Vector3 _pos,
										int _depth,
										bool _drare = false,
										bool _dskilllv = false,
										DISPLAY_UNDER _dumode = AdvIconInstance.DISPLAY_UNDER.NONE,
										bool _draggable = false)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname,_parent);

		// クラス追加
		AdvIconInstance ai = go.AddComponent<AdvIconInstance>();
		ai.mCharacter = _character;
		ai.mCharacterData = (_character != null) ? _character.Data : null;
		ai.mDepth = _depth;
		ai.transform.localPosition = _pos;
		ai.displayRare = _drare;
		ai.displaySkillLv = _dskilllv;

		ai.mDisplayUnder = _dumode;

		ai.draggable = _draggable;

		return ai;
	}

	/// <summary>
	/// Like Make, but first places the icon at world position _wpos, then keeps only the resulting
	/// local x and y, zeroes local z and adds _offsetpos; e.g. local (10,20,5) with offset (0,4,0)
	/// ends at (10,24,0).
	/// </summary>
	public static AdvIconInstance MakeWorld(GameObject _parent,
											string _objname,
											AdvCharacter _character,
											Vector3 _wpos,
											Vector3 _offsetpos,
											int _depth,
											bool _drare = false,
											bool _dskilllv = false,
											DISPLAY_UNDER _dumode = AdvIconInstance.DISPLAY_UNDER.NONE,
											bool _draggable = false)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname,_parent);

		// クラス追加
		AdvIconInstance ai = go.AddComponent<AdvIconInstance>();
		ai.mCharacter = _character;
		ai.mCharacterData = (_character != null) ? _character.Data : null;
		ai.mDepth = _depth;
		ai.transform.position = _wpos;
		ai.transform.localPosition = new Vector3(ai.transform.localPosition.x,
												ai.transform.localPosition.y,
												0f) + _offsetpos;
		ai.displayRare = _drare;
		ai.displaySkillLv = _dskilllv;

		ai.mDisplayUnder = _dumode;

		ai.draggable = _draggable;

		return ai;
	}
	/// <summary>
	/// Overload for a bare data record: mCharacter stays null, so UpdateAttribute skips skill
	/// level, level and HP/ATK/DEF, and only the back, face, frame and rarity can appear.
	/// </summary>
	public static AdvIconInstance Make(GameObject _parent,
	                                   string _objname,
	                                   AdvCharacterData _character,
	                                   Vector3 _pos,
	                                   int _depth,
	                                   bool _drare = false,
	                                   bool _dskilllv = false,
	                                   DISPLAY_UNDER _dumode = AdvIconInstance.DISPLAY_UNDER.NONE,
	                                   bool _draggable = false)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname, _parent);

		// クラス追加
		AdvIconInstance ai = go.AddComponent<AdvIconInstance>();
		ai.mCharacter = null;
		ai.mCharacterData = _character;
		ai.mDepth = _depth;
		ai.transform.localPosition = _pos;
		ai.displayRare = _drare;
		ai.displaySkillLv = _dskilllv;

		ai.mDisplayUnder = _dumode;

		ai.draggable = _draggable;

		return ai;
	}
	
	/// <summary>
	/// World-position variant of the data overload, with the same z flattening and offset as the
	/// other MakeWorld.
	/// </summary>
	public static AdvIconInstance MakeWorld(GameObject _parent,
	                                        string _objname,
	                                        AdvCharacterData _character,
	                                        Vector3 _wpos,
	                                        Vector3 _offsetpos,
	                                        int _depth,
	                                        bool _drare = false,
	                                        bool _dskilllv = false,
	                                        DISPLAY_UNDER _dumode = AdvIconInstance.DISPLAY_UNDER.NONE,
	                                        bool _draggable = false)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname, _parent);
		
		// クラス追加
		AdvIconInstance ai = go.AddComponent<AdvIconInstance>();
		ai.mCharacter = null;
		ai.mCharacterData = _character;
		ai.mDepth = _depth;
		ai.transform.position = _wpos;
		ai.transform.localPosition = new Vector3(ai.transform.localPosition.x,
		                                         ai.transform.localPosition.y,
		                                         0f) + _offsetpos;
		ai.displayRare = _drare;
		ai.displaySkillLv = _dskilllv;

		ai.mDisplayUnder = _dumode;

		ai.draggable = _draggable;

		return ai;
	}

	/// <summary>
	/// Assigning a non-null character also replaces mCharacterData with its Data; assigning null
	/// keeps whatever data was already set.
	/// </summary>
	public AdvCharacter mCharacter
	{
		set {
				_Character = value;
				if ( value != null ) {
					mCharacterData = value.Data; }}
		get {
				return _Character; }
	}
	public AdvCharacterData mCharacterData
	{
		set { _CharacterData = value; }
		get { return _CharacterData; }
	}

	protected bool mUseLeaderSprite;
	protected AdvCharaAtlasManager mAtlasManager = null;
	/// <summary>
	/// When true, UpdateAttribute adds the special-figure effect sprite on the frame.
	/// </summary>
	protected bool mSpecialFigure;
	/// <summary>
	/// Set by EraseAttribute and cleared at the end of UpdateAttribute; while it is true,
	/// UpdateAttribute(false) returns without rebuilding, so labels erased by a filter stay gone
	/// until a forced update.
	/// </summary>
	public bool mErasedAttribute = false;
	/// <summary>
	/// Handle of the running filter coroutine, kept so EraseFilter can stop it; the coroutine
	/// clears it when it finishes.
	/// </summary>
	protected Coroutine mCRSetFliter = null;

	/* オフセットを公開する */
	public float SelectedCursorOffset { get; protected set; }

	protected virtual void Awake()
	{
		state = STATE_INIT;

		SelectedCursorOffset = 0f;
	}

	protected virtual void Start()
	{
		// 各パーツのロードを開始
		mRes = ResourceManager.LoadImageAsync("ADVICON", false);
	}

	/// <summary>
	/// mAtlasManager is set only once BuildIcon has run, so an icon destroyed before the ADVICON
	/// atlas loaded releases nothing here.
	/// </summary>
	protected virtual void OnDestroy()
	{
		// アトラス系
		if (mAtlasManager != null)
			mAtlasManager.DecImageRef(mCharacterData.AtlasIdx);
	}

	/// <summary>
	/// Polled every frame; each branch acts only once its load has finished, so a slow load just
	/// leaves the icon in its current state.
	/// </summary>
	public virtual void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE_INIT:
			if (mRes != null && mRes.LoadState == ResourceInstance.LOADSTATE.DONE)
			{
				// Fetches the loaded ADVICON atlas; BuildIcon needs mAtlas for the back and frame
				// sprites.
				ResImage mResImage = ResourceManager.LoadImage("ADVICON");
				mAtlas = mResImage.Image;

				BuildIcon();
			}
			break;
		case STATE_LOAD_WAIT:
			// mFigureResourceInstance is set by BuildIcon before it switches to this state.
			if (mFigureResourceInstance.LoadState == ResourceInstance.LOADSTATE.DONE)
			{
				if (mLoadingAnime != null)
				{
					Destroy(mLoadingAnime.gameObject);
					mLoadingAnime = null;
				}

				// アイコン作成
				// アセットバンドルから一時インポートしたテクスチャを作成
				JALTAROImage atlasLoaded = mAtlasManager.GetNewImageRef( mCharacterData.AtlasIdx );
				mIconSprite = Util.CreateSprite("Icon",this.gameObject,atlasLoaded);
				Util.SetSpriteInfo(mIconSprite,mImageName,mDepth + 1,Vector3.zero,Vector3.one,false,UIWidget.Pivot.Center);
				if( mUseOffset )
				{
				 	// Integer division: a face 101 pixels high gives an offset of 50.
				 	int mIconSprite_h = mIconSprite.height;
					SelectedCursorOffset = (mIconSprite_h/2);
				}

				// Without mUseOffset the offset stays at the 0 set in Awake, so the face sits at
				// the centre.
				mIconSprite.transform.localPosition = new Vector3(0, SelectedCursorOffset , 0);

				if( draggable )
				{
					// The collider is what NGUI hits to send the press, click, drag and drop
					// events handled below; it is added after the face sprite exists so it can
					// cover it.
					NGUITools.AddWidgetCollider(this.gameObject);
				}

				// Hook for subclasses, run once the face sprite exists; the drag shadow uses it to
				// reset the face colour.
				OnLoadImage();

				mState.Change(STATE_MAIN);
			}
			break;
		case STATE_MAIN:
		case STATE_WAIT:
			break;
		}

		mState.Update();
	}

	protected virtual void OnLoadImage()
	{}

	protected virtual void BuildIcon()
	{
		// 顔のBack
		JALTAROImage		atlasAdvHUD = ResourceManager.LoadImage("ADVHUD").Image;

		// 顔画像
		mImageName = string.Format("icon_face_{0:D4}", mCharacterData.ID);

		// 顔のBack
		UISprite sp = Util.CreateSprite("IconBack",this.gameObject,mAtlas);

		// The back sprite key comes from rarity and element; the face name above pads the ID to
		// four digits, e.g. ID 12 gives icon_face_0012.
		Util.SetSpriteInfo(sp,AdvRarityData.GetCharaIconBackKey(mCharacterData.Rarity, mCharacterData.Element),mDepth,Vector3.zero,Vector3.one,false,UIWidget.Pivot.Center);

		// 顔の読み込み
		mAtlasManager = SingletonMonoBehaviour<GameMain>.Instance.AtlasManager_CharaIcon;
		// Only requests the face atlas; Update waits on this request in STATE_LOAD_WAIT before
		// creating the face sprite.
		mFigureResourceInstance = mAtlasManager.LoadRequest( mCharacterData.AtlasIdx ) as ResImage;

		// 枠
		sp = Util.CreateSprite("IconFrame", this.gameObject, mAtlas);

		Util.SetSpriteInfo(sp, Element.advIconFrameMenuSprNameTable[(int)mCharacterData.Element], mDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		mFrame = sp;

		// UpdateAttribute parents every label to mFrame, so the frame must be assigned first.
		UpdateAttribute(true);

		mState.Change(STATE_LOAD_WAIT);
	}

	/// <summary>
	/// Destroys every attribute object and nulls its field so UpdateAttribute can rebuild from
	/// scratch; the back, face and frame are left alone.
	/// </summary>
	protected virtual void EraseAttribute()
	{
		if (mRareNum != null)
		{
			GameMain.SafeDestroy(mRareNum.gameObject);
			mRareNum = null;
		}

		if (mSkillLvNum != null)
		{
			GameMain.SafeDestroy(mSkillLvNum.gameObject);
			mSkillLvNum = null;
		}
		if( mLvNum != null ) {
			GameMain.SafeDestroy( mLvNum.gameObject );
			mLvNum = null; }
		if (mSpecialFigureSsSpr != null){
			GameMain.SafeDestroy(mSpecialFigureSsSpr.gameObject);
			mSpecialFigureSsSpr = null; }
		if (mUnderDiplayLabel != null) {
			GameMain.SafeDestroy(mUnderDiplayLabel.gameObject);
			mUnderDiplayLabel = null; }
		if (mFigureIDLabel != null){
			GameMain.SafeDestroy(mFigureIDLabel.gameObject);
			mFigureIDLabel = null; }
		mErasedAttribute = true;
	}

	/* 動的にラベル表示を切り替えられるようにする */
	public void SetDUnderDisplayMode(DISPLAY_UNDER _mode)
	{
		mDisplayUnder = _mode;
	}

	/// <summary>
	/// Rebuilds the labels on the frame from the display flags and mDisplayUnder;
	/// SetDUnderDisplayMode alone changes nothing visible until this runs.
	/// </summary>
	public void UpdateAttribute(bool _force)
	{
		// A non-forced call is skipped while attributes are erased, as under a filter; BuildIcon
		// and EraseFilter pass true.
		if (!_force)
			if (mErasedAttribute) {
				return;}

		// 顔のBack
		JALTAROImage atlasAdvHUD = ResourceManager.LoadImage("ADVHUD").Image;

		UISprite sprBase = mFrame;

		// 一度全消し
		EraseAttribute();

		// Labels draw above the frame, which sits at mDepth + 2.
		int depthAdd = mDepth + 3;

		// アイテムレア
		if (displayRare) {
			// Rarity number near the top-left of the frame: with a 120x120 frame it lands at (-30,
			// 50).
			AdvRareNum		num = AdvRareNum.Make(sprBase.gameObject, "rarenum",(int)mCharacterData.Rarity, new Vector3(-sprBase.width / 2 + 30,sprBase.height / 2 - 10,0),depthAdd);
			mRareNum = num;
		}

		// Skill level needs a full character, so data-only icons never show it, here or in the
		// SKILL_LEVEL case.
		if (displaySkillLv && mCharacter != null) {
			AdvSkillLvNum	num = AdvSkillLvNum.Make(sprBase.gameObject, "skilllvnum",(int)mCharacter.skillLevel, new Vector3(sprBase.width / 2 - 15,sprBase.height / 2 - 10), depthAdd, UIWidget.Pivot.Center, 26);
			mSkillLvNum = num;
		}

		int offset = 20;
		int fontsize = 24;

		// EraseAttribute has just nulled these, so both checks pass and the effect and level
		// number are rebuilt on every call.
		if( mSpecialFigure && mSpecialFigureSsSpr == null) {
			mSpecialFigureSsSpr = Util.CreateUISsSprite("SpecialFigureEffect", sprBase.gameObject , "EFFECT_SPECIAL_FIGURE", new Vector3(-50,52,0), new Vector3(0.5f,0.5f,1f), depthAdd+1);}

		if( mLvNum == null && mCharacter != null) {
			AdvLvNum	num = AdvLvNum.Make(sprBase.gameObject, "lvnum",(int)mCharacter.level, new Vector3(0, offset,0),depthAdd, UIWidget.Pivot.Center, fontsize);
			mLvNum = num;
			// The level number is created hidden and switched on only by the LEVEL case below.
			NGUITools.SetActive(mLvNum.gameObject, false); }

		// Each mode places its value around (0, offset) on the frame; the modes that read a
		// character show nothing for data-only icons, while RARE uses the data.
		switch ( mDisplayUnder )
		{
		case DISPLAY_UNDER.LEVEL:
			if( mLvNum != null ) {
				NGUITools.SetActive(mLvNum.gameObject,true); }
			break;

		case DISPLAY_UNDER.HP:
			if( mCharacter != null) {
				UIFont font_under = GameMain.LoadFont();
				UILabel under = Util.CreateLabel("Hp", sprBase.gameObject, font_under);
				Util.SetLabelInfo(under, Localization.Get("Adv_Param_HP00") + " " + mCharacter.WMaxHp, depthAdd, new Vector3(0,offset,0), fontsize, 0, 0,UIWidget.Pivot.Center);
				under.color = new Color(255f/255f,255f/255f,255f/255f);
				under.effectStyle = UILabel.Effect.Outline;
				under.effectColor = Def.DEFAULT_ADV_MESSAGE_COLOR;
				mUnderDiplayLabel = under;
				mIsSwitchDisplay = true;
			}
			break;

		case DISPLAY_UNDER.ATK:
			if( mCharacter != null) {
				UIFont font_under = GameMain.LoadFont();
				UILabel under = Util.CreateLabel("Atk", sprBase.gameObject, font_under);
				Util.SetLabelInfo(under, Localization.Get("Adv_Param_ATK_SHORT00" ) + " " + mCharacter.WAtk, depthAdd, new Vector3(0,offset,0), fontsize, 0, 0,UIWidget.Pivot.Center);
				under.color = new Color(255f/255f,255f/255f,255f/255f);
				under.effectStyle = UILabel.Effect.Outline;
				under.effectColor = Def.DEFAULT_ADV_MESSAGE_COLOR;
				mUnderDiplayLabel = under;
				mIsSwitchDisplay = true;
			}
			break;

		case DISPLAY_UNDER.DEF:
			if( mCharacter != null) {
				UIFont font_under = GameMain.LoadFont();
				UILabel under = Util.CreateLabel("Def", sprBase.gameObject, font_under);
				Util.SetLabelInfo(under, Localization.Get("Adv_Param_DEF_SHORT00") + " " + mCharacter.WDef, depthAdd, new Vector3(0,offset,0), fontsize, 0, 0,UIWidget.Pivot.Center);
				under.color = new Color(255f/255f,255f/255f,255f/255f);
				under.effectStyle = UILabel.Effect.Outline;
				under.effectColor = Def.DEFAULT_ADV_MESSAGE_COLOR;
				mUnderDiplayLabel = under;
				mIsSwitchDisplay = true;
			}
			break;

		case DISPLAY_UNDER.RARE:
			if( mRareNum == null )
			{
				AdvRareNum		num = AdvRareNum.Make(sprBase.gameObject, "rarenum",(int)mCharacterData.Rarity, new Vector3(-sprBase.width / 2 + 30,sprBase.height / 2 - 10,0),depthAdd);
				mRareNum = num;
			}
			// Reuses the corner rarity number when displayRare made one, moving it to (0, 20).
			mRareNum.transform.localPosition = new Vector3(0, offset,0);
			mIsSwitchDisplay = true;
			break;

		case DISPLAY_UNDER.SKILL_LEVEL:
			if( mCharacter != null) {
				if( mSkillLvNum == null )
				{
					AdvSkillLvNum	num = AdvSkillLvNum.Make(sprBase.gameObject, "skilllvnum",(int)mCharacter.skillLevel, new Vector3(sprBase.width / 2 - 18,sprBase.height / 2 - 15), depthAdd, UIWidget.Pivot.Center, fontsize);
					mSkillLvNum = num;
				}

				// Moves the skill level, whether the corner copy or a new one, to (15, 25).
				mSkillLvNum.transform.localPosition = new Vector3(15, offset + 5,0);
				mIsSwitchDisplay = true;
			}
			break;
		}

		//アドベンチャーのキャラクターアイコンにID表示（開発用）
		if (GameMain.USE_DEBUG_DIALOG && GameMain.DEBUG_SHOW_FIGURE_ID) {
			UIFont font_under = GameMain.LoadFont();
			mFigureIDLabel = Util.CreateLabel("ID", sprBase.gameObject, font_under);
			Util.SetLabelInfo(mFigureIDLabel, mCharacterData.ID.ToString(), depthAdd+5 ,new Vector3(0, offset + 30,0), 24, 0, 0,UIWidget.Pivot.Bottom);
			mFigureIDLabel.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		}
		mErasedAttribute = false;
	}

	public void SetInfoButtonActive( bool a_flg ) {
		if( mInfoButton != null ) {
			NGUITools.SetActive( mInfoButton.gameObject , a_flg );
		}
	}

	public enum FilterKIND {
		NONE = 0,

		GRAY,			//	顔をグレーに表示する
		USEPARTY,		//	すでにパーティメンバーとなっていることを表す
	}

	/// <summary>
	/// Starts the filter coroutine, which may span several frames because it waits for the frame
	/// sprite to exist.
	/// </summary>
	public void SetFilterStart(FilterKIND _filterkind)
	{
		mCRSetFliter = StartCoroutine(CRSetFliter(_filterkind));
	}

	/// <summary>
	/// Waits until BuildIcon has made mFrame, since the overlay is parented to it and drawn at its
	/// depth + 2.
	/// </summary>
	protected virtual IEnumerator CRSetFliter(FilterKIND _filterkind) {
		while(true) {
			if( mFrame != null) {
				break;
			}
			yield return null;
		}

		// 以前のフィルターを消す
		if (mFilter != null)
		{
			// Removes the earlier overlay first, so repeated calls replace it rather than stacking
			// covers.
			GameMain.SafeDestroy(mFilter.gameObject);
			mFilter = null;
		}

		switch ( _filterkind )
		{
		// NONE only removes the old overlay; labels erased by an earlier filter stay erased until
		// EraseFilter or a forced UpdateAttribute.
		case FilterKIND.NONE:		//	なにもしない
			break;

		case FilterKIND.GRAY:
		{
			JALTAROImage	atlasAdvHUD = ResourceManager.LoadImage("ADVHUD").Image;
			UISprite	spr = Util.CreateSprite( "Filter",mFrame.gameObject ,atlasAdvHUD);
			Util.SetSpriteInfo(spr, "icon_frame_menu_cover", mFrame.depth + 2,new Vector3(0f,0f,0f), Vector3.one, false, UIWidget.Pivot.Center);
			// A half-transparent black cover dims the face.
			spr.color   = new Color(0f/255f,0f/255f,0f/255f,0.5f);
			mFilter     = spr;
			// Erasing also sets mErasedAttribute, so non-forced updates keep the labels hidden
			// under the cover.
			EraseAttribute();
		}
			break;

		case FilterKIND.USEPARTY:
		{
			JALTAROImage	atlasAdvHUD = ResourceManager.LoadImage("ADVHUD").Image;
			UIFont		font        = GameMain.LoadFont();

			UISprite	spr = Util.CreateSprite( "Filter",mFrame.gameObject ,atlasAdvHUD);
			Util.SetSpriteInfo(spr, "icon_frame_menu_cover",mFrame.depth + 2, new Vector3(0f,0f,0f), Vector3.one, false, UIWidget.Pivot.Center);
			spr.color   = new Color(0f/255f,0f/255f,0f/255f,0.5f);
			mFilter = spr;

			// The text label is a child of the cover and draws two depth steps above it.
			UILabel label = Util.CreateLabel( "Desc",mFilter.gameObject, font );
			Util.SetLabelInfo(label,Localization.Get("AdvIcon_Use"),mFilter.depth + 2,new Vector3(0f,0f,0f),28,0,0,UIWidget.Pivot.Center);
			label.color = new Color(255f/255f,255f/255f,255f/255f);
			EraseAttribute();
		}
			break;
		}

		mCRSetFliter = null;
	}

	/// <summary>
	/// Undoes SetFilterStart: stops a filter still waiting for mFrame, removes the overlay and
	/// forces the attribute labels back.
	/// </summary>
	public virtual void EraseFilter()
	{
		if (mCRSetFliter != null)
		{
			StopCoroutine(mCRSetFliter);
			mCRSetFliter = null;
		}

		if (mFilter != null)
		{
			GameMain.SafeDestroy(mFilter.gameObject);
			mFilter = null;
		}

		UpdateAttribute(true);
	}

	/// <summary>
	/// Empty hook for subclasses; nothing in this class calls it.
	/// </summary>
	public virtual void SwitchDisplayKind(bool a_main){}


	/// <summary>
	/// Replaces all four handlers at once; pass null for any event the caller ignores.
	/// </summary>
	public void SetCallbacks(OnPressCallback _opsc,
							OnClickCallback _occ,
							OnDragCallback _odc,
							OnDropCallback _odpc)
	{
		
		mOnPressCallback = _opsc;
		mOnClickCallback = _occ;
		mOnDragCallback = _odc;
		mOnDropCallback = _odpc;
	}

	/// <summary>
	/// NGUI message for press and release on this object's collider; it is forwarded only if a
	/// handler is set.
	/// </summary>
	private void OnPress(bool isdown)
	{
		// ドラッグ開始準備をしてもらう

		if (mOnPressCallback != null)
        {
            mOnPressCallback(this, isdown);
        }
	}

	private void OnClick()
	{
		// クリック処理

		if (mOnClickCallback != null)
		{
			mOnClickCallback(this);
		}
	}

	private void OnDrag(Vector2 _delta)
	{
		// ドラッグ処理

		if (mOnDragCallback != null)
		{
			mOnDragCallback(this, _delta);
		}
	}

	/// <summary>
	/// _drag is the object dropped onto this icon and is passed to the handler unchanged.
	/// </summary>
	private void OnDrop(GameObject _drag)
	{
		// ドロップされた時の処理

		if (mOnDropCallback != null)
		{
			mOnDropCallback(this, _drag);
		}
	}
}

// 動的に生成するときのアイコンGUI
// 自分自身が生成されるだけ

public class AdvIconInstanceDragShadow : AdvIconInstance
{
	public AdvIconInstanceDragShadow()
	{}

	/// <summary>
	/// Character data arrives through the mCharacter setter; rarity and skill-level numbers are
	/// always on, nothing shows under the icon, and draggable keeps its false default, so no
	/// collider is added.
	/// </summary>
	public static AdvIconInstanceDragShadow Make(GameObject _parent,
												string _objname,
												AdvCharacter _character,
												Vector3 _pos,
												int _depth)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname,_parent);

		// クラス追加
		AdvIconInstanceDragShadow ai = go.AddComponent<AdvIconInstanceDragShadow>();
		ai.mCharacter = _character;
		ai.mDepth = _depth;
		ai.transform.localPosition = _pos;
		ai.displayRare = true;
		ai.displaySkillLv = true;
		ai.mDisplayUnder = AdvIconInstance.DISPLAY_UNDER.NONE;
		return ai;
	}

	protected override void BuildIcon()
	{
		base.BuildIcon();
	}

	protected override void OnLoadImage()
	{
		// Alpha is forced back to 1 for the shadow copy once mIconSprite exists after the load.
		mIconSprite.color = new Color(1,1,1,1f);
	}
}

/// <summary>
/// Empty team slot: it shows only a numbered frame and never loads a face, so it stays in
/// STATE_WAIT.
/// </summary>
public class AdvIconInstanceTeamIconSlot : AdvIconInstance
{
	/// <summary>
	/// Picks the empty-frame sprite: slot 3 yields icon_frame_menu_empty03.
	/// </summary>
	public short mSlotIndex = -1;

	public AdvIconInstanceTeamIconSlot()
	{}

	public static AdvIconInstanceTeamIconSlot Make(GameObject _parent,
												string _objname,
												short _slotindex,
												Vector3 _pos,
												int _depth)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname,_parent);

		// クラス追加
		AdvIconInstanceTeamIconSlot ai = go.AddComponent<AdvIconInstanceTeamIconSlot>();
		ai.mDepth = _depth;
		ai.transform.localPosition = _pos;
		ai.displayRare = false;
		ai.displaySkillLv = false;
		ai.mDisplayUnder = AdvIconInstance.DISPLAY_UNDER.NONE;
		ai.draggable = true;
		ai.mSlotIndex = _slotindex;
		return ai;
	}

	/// <summary>
	/// Replaces the whole base build: no back, face request or attribute labels, just the numbered
	/// frame at (-8, -8) and, because Make sets draggable, a collider.
	/// </summary>
	protected override void BuildIcon()
	{
		// 顔のBack
		JALTAROImage		atlasAdvHUD = ResourceManager.LoadImage("ADVHUD").Image;

		string nametable = "";

		nametable = string.Format("icon_frame_menu_empty{0:D2}", mSlotIndex);

		// 枠
		UISprite	sp = Util.CreateSprite("IconFrame",this.gameObject,atlasAdvHUD);
		Util.SetSpriteInfo(sp,nametable,mDepth + 1,new Vector3(-8f,-8f,0f),Vector3.one,false,UIWidget.Pivot.Center);

		mFrame = sp;

		if( draggable )
		{
			NGUITools.AddWidgetCollider(this.gameObject);
		}

		// STATE_WAIT does nothing in Update, so no face request is ever polled for this slot.
		mState.Change(STATE_WAIT);
	}
}

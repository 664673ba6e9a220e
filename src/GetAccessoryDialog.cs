/*
 * Shows a modal dialog announcing a reward the player has received, with a title, an icon panel
 * and a description. One of several Init-style methods runs first and fills the shared fields:
 * title, text, icon name, layout type and key-slot counts. The accessory-based overloads also
 * grant the accessory to the player and some save the game. BuildDialog then reads only those
 * fields to build one of three layouts: a row of roadblock keys, a single event key, or a plain
 * icon panel. For trophies it adds a fly-out animation that starts when OK is pressed. Update
 * reveals the OK button after a short delay, and a close sets the WAIT state, which blocks further
 * input until the base dialog finishes and the callback receives mSelectItem.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// ダイアログ：取得したアクセサリの表示
/// </summary>
public class GetAccessoryDialog : DialogBase
{
	/// <summary>
	/// Choice reported to the closed callback; mSelectItem is only ever initialised to OK here, so
	/// every callback receives OK.
	/// </summary>
	public enum SELECT_ITEM	/* : int */
	{
		OK = 0,
	}
	
	/// <summary>
	/// MAIN accepts OK, skip and the trophy auto-close; WAIT is set by any close path or by
	/// SetInputEnabled(false) and makes those handlers return early.
	/// </summary>
	public enum STATE	/* : int */
	{
		MAIN = 0,
		
		WAIT,
	}
	
	/** デリゲート(ダイアログが閉じられた時に呼ばれる) */
	public delegate void OnDialogClosed(SELECT_ITEM i);
	
	/// <summary>
	/// Passed unchanged to mCallback in OnCloseFinished.
	/// </summary>
	private GetAccessoryDialog.SELECT_ITEM mSelectItem = GetAccessoryDialog.SELECT_ITEM.OK;
	/// <summary>
	/// Chooses the BuildDialog layout; stays DIALOG unless an Init variant picks KEY or EKEY.
	/// </summary>
	private GetAccessoryDialog.ITEMTYPE mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
	/// <summary>
	/// Set through SetClosedCallback; left null means closing invokes nothing.
	/// </summary>
	private GetAccessoryDialog.OnDialogClosed mCallback = null;

	/// <summary>
	/// 状態管理.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// The literal "null" acts as a sentinel: BuildDialog uses mIconName only when it differs from
	/// "null", otherwise mImagename. Only the booster cases and the string-based Init replace it.
	/// </summary>
	private string mIconName = "null";		/**< アイコン画像名 */
	private string mTitle = string.Empty;	/**< タイトル文言 */
	private string mText = string.Empty;	/**< 本文 */
	/// <summary>
	/// Filled from a split stage number, e.g. stage 12 sub 0 gives "12" and stage 12 sub 3 gives
	/// "12_3".
	/// </summary>
	private string mLastStage = string.Empty;	/**< 取得した最終ステージ */
	private string mImagename = string.Empty;
	private AccessoryData mData = null;		/**< 取得したアクセサリデータ */
	/// <summary>
	/// Scratch count for the KEY layout: BuildDialog counts unlocked roadblock accessories into it,
	/// then turns it into the number of already-owned key slots to draw.
	/// </summary>
	private int KeyCount = 0;
	/// <summary>
	/// True until Update creates the OK button; OnBackKeyPress treats false as "OK button is
	/// visible".
	/// </summary>
	private bool mOKEnable = true;
	private bool mIsGotGem = false;
	/// <summary>
	/// In the KEY layout this is the number of newly obtained keys minus one, because the drawing
	/// loop runs while mCount &gt; -1 (0 draws one new key).
	/// </summary>
	private int mCount = 0;
	/// <summary>
	/// Set by Init(bool) so OnOpenFinished plays the completion effect.
	/// </summary>
	private bool mWallpaperComp = false;				/**<壁紙コンプ演出表示フラグ */
	private UISsSprite mUISsAnime = null;

	//毎日イベントトロフィー
	/**< トロフィー大アイコンSprite */
	private UISprite			mTrophySprite = null;							/**< トロフィー大アイコンSprite */
	/**< トロフィー小アイコンSprite */
	private List<UISprite>		mTrophyProduction = new List<UISprite>();
	/**< スキップボタン */
	private UIButton			mSkipbutton = null;
	/**< トロフィーフレームオブジェクト */
	private GameObject			mTrophyFlameObject = null;
	/**< 画像 */
	private JALTAROImage			atlas = null;
	/**< ルビーロードブロック最終ステージかどうか */
	private bool mIsRBUnlockByOther = false;
	/// <summary>
	/// Stage number whose roadblock accessories are counted in the KEY layout; -1 until a key-type
	/// Init sets it.
	/// </summary>
	private int mRBStage = -1;
	/// <summary>
	/// Series passed to the roadblock lookups; taken from the accessory data or from
	/// InitRBKeyUnlockByOther.
	/// </summary>
	public Def.SERIES mSeries = Def.SERIES.SM_ALL;
	/**< 数字 */
	private NumberImageString mNumberString = null;
	/**< 最大Key */
	private int mMaxRBKeyNum = 0;
	/**< カウンター */
	private float mCounter = 0f;
	/**< 縮める処理のフラグ */
	private bool mShrinkFlg = false;
	private bool waitFlg = false;
	/**< 大きくなる処理のフラグ */
	private bool mBigFlg = false;
	private UISprite			mTrophyLightSprite1 = null;
	private UISprite			mTrophyLightSprite2 = null;
	/// <summary>
	/// Its y value sets the flying trophies' target height, so SetLayout refreshes it on
	/// orientation changes.
	/// </summary>
	private	Vector2 mLogScreen = Util.LogScreenSize();	//デバイスの画面サイズ.
	/// <summary>
	/// Font size of the DIALOG-layout description; EventReward lowers it to 26, while the key
	/// layouts always use 28.
	/// </summary>
	private int mDescSize = 28;

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <value>The data.</value>
	public AccessoryData Data
	{
		get
		{
			return mData;
		}
	}
	

	public override void Start() 
	{
		base.Start();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Raises the screen changed event.
	/// </summary>
	/// <param name="o">Screen Orientation</param>
	public override void OnScreenChanged(ScreenOrientation o)
	{
		// Layout is refreshed only while the dialog is not busy.
		if(GetBusy()==false)
		{
			SetLayout(o);
		}
	}

	/// <summary>
	/// Sets the layout.
	/// </summary>
	/// <param name="o">Screen Orientation</param>
	private void SetLayout(ScreenOrientation o)
	{
		// Only the cached screen size changes; already-built sprites keep their positions.
		mLogScreen = Util.LogScreenSize();	//デバイスの画面サイズ.
	}

	public override void Update()
	{
		base.Update();
		// While busy only the state machine ticks and mCounter does not advance, so the OK-button
		// delay counts only non-busy frames.
		if(GetBusy() == true)
		{
			mState.Update();
			return ;
		}

		switch(mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}

		// Example: at 60 fps about 49 non-busy frames pass before mCounter exceeds 0.8 and the
		// button appears.
		mCounter += Time.deltaTime;
		// The button is created once; clearing mOKEnable stops a new button being made every frame
		// after the delay.
		if (mOKEnable == true && mCounter > 0.8f)
		{
			string image_name = "LC_button_ok2";
			UIButton btn = Util.CreateJellyImageButton("ButtonOK", base.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(btn, image_name, image_name, image_name, mBaseDepth + 3, new Vector3(0, -97, 0), Vector3.one);
			// Clicks are routed by method name to OnClosePushed, so renaming that method breaks
			// the button.
			Util.AddImageButtonMessage(btn, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
			mOKEnable = false;
		}

		mState.Update();
	}

	/// <summary>
	/// Init
	/// </summary>
	/// <param name="a_data">取得したアクセサリデータ</param>
	public void Init(AccessoryData a_data, int count, bool a_addAccessory = true)
	{
		mData = a_data;
		mCount = count;
		// Default quantity shown in the texts; the booster case overwrites it with the count
		// returned by GetBooster.
		int count2 = mData.GetNum();
		// Grants the accessory before building the text, so the KEY layout's later unlock count
		// already includes this reward.
		mGame.mPlayer.AddAccessory(mData, a_addAccessory, false, 7, GiftMailType.GIFT);
		this.mSeries = mData.Series;
		// Accessory types not listed keep an empty title and text and the default DIALOG layout.
		switch (a_data.AccessoryType)
		{
		case AccessoryData.ACCESSORY_TYPE.BOOSTER:
		{
			Def.BOOSTER_KIND kind;
			mData.GetBooster(out kind, out count2);
			// The booster kind indexes mBoosterData directly; its off-icon goes into mIconName,
			// which BuildDialog prefers over mImagename.
			BoosterData boosterData = mGame.mBoosterData[(int)kind];
			this.mIconName = boosterData.iconNameOff;
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			string name = Localization.Get(boosterData.name);
			this.mText = string.Format(Localization.Get("GetAccessory_Item_DescA"), name, count2);
			break;
		}
		case AccessoryData.ACCESSORY_TYPE.GEM:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_GEM_Desc"), count2);
			this.mImagename = "icon_currency_jem";
			this.mIsGotGem = true;
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.HEART:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_HEART_Desc"), count2);
			this.mImagename = "icon_heart";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.HEART_PIECE:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_Item_DescA"), Localization.Get("Stamp_Heart_Title"), count2);
			this.mImagename = "icon_dailyEvent_stamp01";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.GROWUP_PIECE:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_Item_DescA"), Localization.Get("Stamp_Level_Title"), count2);
			this.mImagename = "icon_dailyEvent_stamp02";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		// The roadblock key cases differ only in the image name; each uses the KEY layout with
		// three slots and the stage number stored in the data.
		case AccessoryData.ACCESSORY_TYPE.RB_KEY:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
			this.mRBStage = mData.GetRBKeyStageNo();
			this.mMaxRBKeyNum = 3;
			break;
		case AccessoryData.ACCESSORY_TYPE.RB_KEY_R:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key_R";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
			this.mRBStage = mData.GetRBKeyStageNo();
			this.mMaxRBKeyNum = 3;
			break;
		case AccessoryData.ACCESSORY_TYPE.RB_KEY_S:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key_S";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
			this.mRBStage = mData.GetRBKeyStageNo();
			this.mMaxRBKeyNum = 3;
			break;
		case AccessoryData.ACCESSORY_TYPE.RB_KEY_SS:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key_SS";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
			this.mRBStage = mData.GetRBKeyStageNo();
			this.mMaxRBKeyNum = 3;
			break;
		case AccessoryData.ACCESSORY_TYPE.RB_KEY_STARS:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key_STARS";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
			this.mRBStage = mData.GetRBKeyStageNo();
			this.mMaxRBKeyNum = 3;
			break;
		case AccessoryData.ACCESSORY_TYPE.RB_KEY_GF00:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key_GF00";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
			this.mRBStage = mData.GetRBKeyStageNo();
			this.mMaxRBKeyNum = 3;
			break;
		// The trophy name comes from formatting Ranking_TrophyNum with no arguments and is then
		// placed with count2 into the generic description; the TROPHY type also turns on the
		// fly-out animation in BuildDialog.
		case AccessoryData.ACCESSORY_TYPE.TROPHY:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("Ranking_TrophyNum"), new object[0]);
			this.mText = string.Format(Localization.Get("GetAccessory_Item_DescA"), this.mText, count2);
			this.mImagename = "icon_ranking_trophy";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		// An event key uses the EKEY layout with one slot, and its stage comes from the accessory
		// Index rather than GetRBKeyStageNo.
		case AccessoryData.ACCESSORY_TYPE.ERB_KEY:
			this.mTitle = Localization.Get("SeasonEvent_KeyGet_Title");
			this.mText = Localization.Get("SeasonEvent_KeyGet_Desc");
			this.mImagename = "icon_eventroadblock_key";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.EKEY;
			this.mRBStage = mData.Index;
			this.mMaxRBKeyNum = 1;
			break;
		case AccessoryData.ACCESSORY_TYPE.WALL_PAPER:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("WallPaper_Complete02_Title") + "\n" + Localization.Get("WallPaper_Complete02_Desc");
			this.mImagename = "ac_icon_wallpaper_complete";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.WALL_PAPER_PIECE:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_WallPapper_Piece_Desc");
			this.mImagename = "icon_wallpaper";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.GROWUP:
		{
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			string name2 = Localization.Get("ConsumeItemDesc_Growup");
			this.mText = string.Format(Localization.Get("GetAccessory_Item_DescA"), name2, count2);
			this.mImagename = "icon_level";
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		}
		case AccessoryData.ACCESSORY_TYPE.OLDEVENT_KEY:
		{
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			string name3 = Localization.Get("ConsumeItemDesc_OldEventKey");
			this.mText = string.Format(Localization.Get("GetAccessory_Item_DescA"), name3, count2);
			// The icon key is built by SMDImageUtil from fixed arguments plus the quantity.
			this.mImagename = SMDImageUtil.GetHUDIconKey(1, 20, count2);
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		}
		}
		// Saves after the grant so the newly added accessory is persisted.
		mGame.PlaySe("VOICE_005", -1);
		mGame.Save();
	}
	
	public void AdvGetInit(AccessoryData a_data, AdvRewardListData adv_data)
	{
		// No accessory is granted here; mData is kept only so the dialog can expose it through
		// Data.
		mData = a_data;
		
		mTitle = Localization.Get("GetAccessory_Item_Title");
		// The reward kind indexes Def.AdvKindImageTbl to find the localisation key for the item
		// name.
		string name = Localization.Get(Def.AdvKindImageTbl[adv_data.Kind]);
		mText = string.Format(Localization.Get("GetAccessory_BOOSTER_Desc_03"), name, adv_data.num);
		mImagename = SMDImageUtil.GetHUDIconKey(adv_data.Category, adv_data.Kind, (int)adv_data.num);

		// Makes BuildDialog force the description onto one line and shrink it to fit 500×80.
		mShrinkFlg = true;
		
		mGame.PlaySe("VOICE_005", -1);
		mGame.Save();
	}

	public void AdvGotInit(AccessoryData a_data, AdvRewardData adv_data)
	{
		// Same icon-panel layout as AdvGetInit but with error texts, no voice and no shrinking.
		mData = a_data;
		
		mTitle = Localization.Get("GotError_Title");
		mText = string.Format(Localization.Get("GotError_Desc"), new object[0]);
		mImagename = SMDImageUtil.GetHUDIconKey(adv_data.category, adv_data.sub_category, adv_data.quantity);
		mGame.Save();
	}

	/// <summary>
	/// 壁紙コンプ演出
	/// </summary>
	/// <param name="WallPaperComp">WallPaperComp.</param>
	public void Init(bool WallPaperComp)
	{
		// The flag is set to true regardless of the argument; OnOpenFinished then plays the
		// stamp-complete effect.
		mWallpaperComp = true;
		mTitle = Localization.Get("ConsumeItemTitle_WallPaper_Complete");
		mText = Localization.Get("ConsumeItemDesc_WallPaper_Complete");
		mImagename = "ac_icon_wallpaper_complete";
		mItemtype = ITEMTYPE.DIALOG;
		mGame.PlaySe("VOICE_005", -1);
	}

	public void EventReward(int a_data)
	{
		// Shows a gem reward of a_data without granting anything or saving; the smaller mDescSize
		// keeps the longer text in the panel.
		mTitle = Localization.Get("GetAccessory_Item_Title");
		mText = string.Format(Localization.Get("DemoEvStarRemuneration_Desc01"), a_data);
		mImagename = "icon_currency_jem";
		mIsGotGem = true;
		this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
		
		mGame.PlaySe("VOICE_005", -1);
		mDescSize = 26;
	}
	/// <summary>
	/// Initializes the specified a_name, a_title and a_text.
	/// a_name..アイコン画像名
	/// a_title..タイトル文言
	/// a_text..本文
	/// </summary>
	/// <param name="a_name">A_name.</param>
	/// <param name="a_title">A_title.</param>
	/// <param name="a_text">A_text.</param>
	/// <param name="a_last">A_last.</param>
	public void Init(string a_name, string a_title, string a_text, int a_last = -1)
	{
		// Clearing mData stops BuildDialog from taking the trophy branch and makes Data return
		// null.
		mData = null;
		mIconName = a_name;
		mTitle = a_title;
		mText = a_text;
		this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;

		// -1 means no last stage; any other value is split and formatted into mLastStage.
		if(a_last != -1)
		{
			int stage;
			int sub;
			Def.SplitStageNo(a_last, out stage, out sub);
			if(sub == 0)
			{
				mLastStage = "" + stage;
			}
			else
			{
				mLastStage = string.Format("{0}_{1}", stage, sub);
			}
		}
		mGame.PlaySe("VOICE_005", -1);
	}

	
	/// <summary>
	/// Init
	/// </summary>
	/// <param name="a_data">取得したアクセサリデータ</param>
	public void Init(AccessoryData a_data, bool addAccessory = false)
	{
		// mCount 0 means a single new key, but this overload assigns mItemtype only for GEM, so
		// other types use the DIALOG layout.
		mData = a_data;
		mCount = 0;
		int count = mData.GetNum();
		// This overload always grants with true, whatever addAccessory says.
		mGame.mPlayer.AddAccessory(mData, true, false, 7, GiftMailType.GIFT);
		this.mSeries = mData.Series;
		switch (a_data.AccessoryType)
		{
		case AccessoryData.ACCESSORY_TYPE.BOOSTER:
		{
			Def.BOOSTER_KIND kind = Def.BOOSTER_KIND.NONE;
			int count2;
			a_data.GetBooster(out kind, out count2);
			BoosterData boosterData = mGame.mBoosterData[(int)kind];
			this.mIconName = boosterData.iconNameOff;
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			string name = Localization.Get(boosterData.name);
			this.mText = string.Format(Localization.Get("GetAccessory_BOOSTER_Desc"), name, count2);
			break;
		}
		case AccessoryData.ACCESSORY_TYPE.GEM:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			// The gem amount comes from GetGotIDByNum here, while the other Init uses GetNum.
			this.mText = string.Format(Localization.Get("GetAccessory_GEM_Desc"), mData.GetGotIDByNum());
			this.mImagename = "icon_currency_jem";
			this.mIsGotGem = true;
			this.mItemtype = GetAccessoryDialog.ITEMTYPE.DIALOG;
			break;
		}
	}

	/// <summary>
	/// ルビーロードブロック他演出
	/// </summary>
	/// <param name="a_last">取得された最終ステージ</param>
	public void InitRBKeyUnlockByOther(int a_last, RoadBlockDialog.SELECT_ITEM i, Def.SERIES a_series)
	{
		// Nothing is granted: the keys were unlocked another way, so every owned key counts as old
		// and the remaining slots are drawn as newly obtained.
		mData = null;
		mTitle = Localization.Get("Unlock_RB_Key_Get_Title");
		// Each unlock route has its own message; any value other than UNLOCK_SD or UNLOCK_TICKET
		// gets Text01.
		if(i == RoadBlockDialog.SELECT_ITEM.UNLOCK_SD)
		{
			mText = Localization.Get("Unlock_RB_Key_Get_Text00");
		}
		else if(i == RoadBlockDialog.SELECT_ITEM.UNLOCK_TICKET)
		{
			mText = Localization.Get("Unlock_RB_Key_Get_Text02");
		}
		else
		{
			mText = Localization.Get("Unlock_RB_Key_Get_Text01");
		}
		mMaxRBKeyNum = 3;
		mSeries = a_series;
		mImagename = mGame.GetRBKeyImageName(mSeries);
		mItemtype = GetAccessoryDialog.ITEMTYPE.KEY;
		// Switches BuildDialog to computing mCount from the owned keys instead of using the passed
		// count.
		mIsRBUnlockByOther = true;
		int stage;
		int sub;
		Def.SplitStageNo(a_last, out stage, out sub);
		if(sub == 0)
		{
			mLastStage = "" + stage;
		}
		else
		{
			mLastStage = string.Format("{0}_{1}", stage, sub);
		}
		// Only the main stage number is kept; BuildDialog rebuilds the stage key with sub 0.
		mRBStage = stage;
		mGame.PlaySe("VOICE_007", -1);
	}
	

	/// <summary>
	/// ダイアログ作成
	/// </summary>
	public override void BuildDialog()
	{
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, mBaseZ);

		// Every sprite and button in this dialog, including the late OK button, is cut from this
		// HUD atlas.
		atlas = ResourceManager.LoadImage("HUD").Image;

		UIFont font = GameMain.LoadFont();

		// KEY layout: three slots at x = -141, 0 and 141 on the board, filled left to right with
		// owned keys, new keys with a halo, then grey remaining keys.
		if(mItemtype == GetAccessoryDialog.ITEMTYPE.KEY)
		{
			InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
			InitDialogTitle(this.mTitle, null, null, 0, 0);
			
			
			UISprite board;
			board = Util.CreateSprite("BoosterBoard", this.gameObject, atlas);
			Util.SetSpriteInfo(board, "instruction_panel2", mBaseDepth + 2, new Vector3(0f, 67), Vector3.one, false);
			board.SetDimensions(510, 104);
			board.type = UIBasicSprite.Type.Sliced;

			
			// Slot x position, advanced by 141 after each drawn key.
			float w = -141f;
			int loopCount = mMaxRBKeyNum;
			// Counts how many of this stage's roadblock accessories the player has unlocked; the
			// lookup is repeated for every index.
			for (int i = 0; i < mGame.GetRoadBlockAccessoryIndex(Def.GetStageNo(mRBStage, 0), mSeries).Count; i++)
			{
				if (mGame.mPlayer.IsAccessoryUnlock(mGame.GetRoadBlockAccessoryIndex(Def.GetStageNo(mRBStage, 0), mSeries)[i]))
				{
					KeyCount++;
				}
			}
			// Caps the count at the slot total so the loops cannot draw more than three keys.
			if(KeyCount > mMaxRBKeyNum)
			{
				KeyCount = mMaxRBKeyNum;
			}
			// Example by another route with 3 slots and 1 owned: mCount = 3 - 2 = 1, so one owned
			// key and two new keys are drawn and no grey slot remains.
			if(mIsRBUnlockByOther)
			{
				mCount = mMaxRBKeyNum - (KeyCount+1);
			}
			else
			{
				// Example with 3 owned after the grant and mCount 0: KeyCount becomes 2, so two
				// owned keys, one new key and no grey key. With 1 owned: no owned key, one new
				// key, two grey.
				KeyCount = KeyCount - (mCount+1);
			}
			// Owned keys: a background plus a normal key image at depth +4.
			while (KeyCount > 0)
			{
				UISprite sp;
				sp = Util.CreateSprite("backkey", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, "itemGet_bg", mBaseDepth+3, new Vector3(w, -1),Vector3.one, false);
				
				sp = Util.CreateSprite("oldimage", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, mImagename, mBaseDepth+4, new Vector3(w, -1),Vector3.one, false);
					
				loopCount--;
				w += 141f;
				this.KeyCount--;
			}
			// New keys sit one depth higher and each gets its own looping halo animation as a
			// child; mUISsAnime ends up holding the last halo created.
			while (mCount > -1)
			{
				UISprite sp;
				sp = Util.CreateSprite("newimage", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, mImagename, mBaseDepth+5, new Vector3(w, -1), Vector3.one, false);
				loopCount--;
				w += 141f;
				
				mUISsAnime = Util.CreateGameObject("KeyHalo", sp.gameObject).AddComponent<UISsSprite>();
				mUISsAnime.Animation = ResourceManager.LoadSsAnimation("MAP_KEY_HALO").SsAnime;
				mUISsAnime.depth = mBaseDepth + 4;
				mUISsAnime.transform.localScale = new Vector3(1f, 1f, 1f);
				mUISsAnime.Play();
				mCount--;
			}
			// Whatever slots remain after the owned and new keys are shown as grey keys.
			while (loopCount > 0)
			{
				UISprite sp;
				sp = Util.CreateSprite("backkey", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, "itemGet_bg", mBaseDepth+3, new Vector3(w, -1),Vector3.one, false);

				
				sp = Util.CreateSprite("Remainingimage", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, mImagename, mBaseDepth + 4, new Vector3(w, -1), Vector3.one, false);
				sp.color = Color.gray;
				w += 141f;
				loopCount--;
			}

			mGame.PlaySe("SE_MAP_GET_RBKEY");
			UILabel desclabel = Util.CreateLabel("Text", base.gameObject, font);
			Util.SetLabelInfo(desclabel, mText, mBaseDepth + 2, new Vector3(0f, -18f),28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(desclabel, Def.DEFAULT_MESSAGE_COLOR);
		}
		else if(mItemtype == GetAccessoryDialog.ITEMTYPE.EKEY)
		{
			InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
			InitDialogTitle(this.mTitle, null, null, 0, 0);
			
			
			UISprite board;
			board = Util.CreateSprite("BoosterBoard", this.gameObject, atlas);
			Util.SetSpriteInfo(board, "instruction_panel2", mBaseDepth + 2, new Vector3(0f, 67), Vector3.one, false);
			board.SetDimensions(510, 104);
			board.type = UIBasicSprite.Type.Sliced;
			
			
			// EKEY layout: x starts at 0, so the single event key sits in the centre of the board.
			float w = 0f;
			
			
			int loopCount = mMaxRBKeyNum;
			
			// Resets the shared counters so the new-key loop draws exactly mMaxRBKeyNum keys (1
			// for event keys).
			KeyCount = 0;
			mCount = loopCount;

			while (mCount > 0)
			{
				UISprite sp;
				sp = Util.CreateSprite("newimage", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, mImagename, mBaseDepth+5, new Vector3(w, -1), Vector3.one, false);
				loopCount--;
				w += 141f;
				
				mUISsAnime = Util.CreateGameObject("KeyHalo", sp.gameObject).AddComponent<UISsSprite>();
				mUISsAnime.Animation = ResourceManager.LoadSsAnimation("MAP_KEY_HALO").SsAnime;
				mUISsAnime.depth = mBaseDepth + 4;
				mUISsAnime.transform.localScale = new Vector3(1f, 1f, 1f);
				mUISsAnime.Play();
				mCount--;
			}
			
			mGame.PlaySe("SE_MAP_GET_RBKEY");
			UILabel desclabel = Util.CreateLabel("Text", base.gameObject, font);
			Util.SetLabelInfo(desclabel, mText, mBaseDepth + 2, new Vector3(0f, -18f),28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(desclabel, Def.DEFAULT_MESSAGE_COLOR);
		}
		else
		{
			InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
			InitDialogTitle(this.mTitle, null, null, 0, 0);


			UISprite board;
			board = Util.CreateSprite("Frame", this.gameObject, atlas);
			Util.SetSpriteInfo(board, "instruction_panel2", mBaseDepth + 1, new Vector3(0f, 68), Vector3.one, false);
			board.type = UIBasicSprite.Type.Sliced;
			board.SetDimensions(510, 104);

			UISprite sp = null;
			string iconImage = "null";
			// Picks the booster off-icon when one was set, otherwise the image name chosen by
			// Init.
			if (mIconName.CompareTo("null") != 0)
			{
				iconImage = mIconName;
			}
			else
			{
				iconImage = mImagename;
			}

			// Trophy rewards show the large trophy on the left, an "X" label in the middle and the
			// count on the right.
			if(mData != null && mData.AccessoryType == AccessoryData.ACCESSORY_TYPE.TROPHY)
			{
				//トロフィー表示
				mTrophySprite = Util.CreateSprite("TrophyMainIconImage", board.gameObject, atlas);
				Util.SetSpriteInfo(mTrophySprite, iconImage, mBaseDepth + 2, new Vector3(-93, 0),Vector3.one,false);

				mTrophyFlameObject = board.gameObject;
				// One hidden small trophy is created per trophy received; they stack on the large
				// icon until TrophyMoving launches them.
				int getNum = mData.GetGotIDByNum();
				for(int j=0; j<getNum; j++)
				{
					//小型トロフィーImageを作っておいて、必要数だけ表示。
					sp = Util.CreateSprite("IconImage", board.gameObject, atlas);
					// Depth is base+100-j, so earlier trophies draw above later ones.
					Util.SetSpriteInfo(sp, "icon_ranking_trophy", mBaseDepth + 100 - j, new Vector3(-93, 0),Vector3.one,false);

					NGUITools.SetActive(sp.gameObject, false);
					mTrophyProduction.Add(sp);
				}

				UILabel numLabel = Util.CreateLabel("Num", board.gameObject, font);
				Util.SetLabelInfo(numLabel, Localization.Get("Xtext"), mBaseDepth + 3, new Vector3(0, -2),50, 0, 0, UIWidget.Pivot.Center);
				numLabel.color = new Color(123.0f/255.0f, 111.0f/255.0f, 33.0f/255.0f, 1.0f);

				//数字
				mNumberString = Util.CreateGameObject("Number", board.gameObject).AddComponent<NumberImageString>();
				// The number display starts at the full count; each launch in TrophyMoving lowers
				// it.
				mNumberString.Init(3, getNum, mBaseDepth + 5, 1.3f, UIWidget.Pivot.Center, false, atlas, false, null);
				mNumberString.transform.localPosition = new Vector3(93, 0, 0);

				StartCoroutine(TrophyMove());
			}
			else
			{
				//アイコン
				sp = Util.CreateSprite("IconImage", board.gameObject, atlas);
				Util.SetSpriteInfo(sp, iconImage, mBaseDepth + 2, new Vector3(0, 0),Vector3.one,false);
			}
			
			UILabel desclabel = Util.CreateLabel("Text", base.gameObject, font);
			Util.SetLabelInfo(desclabel, mText, mBaseDepth + 2, new Vector3(0f, -18f),mDescSize, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(desclabel, Def.DEFAULT_MESSAGE_COLOR);
			// Only AdvGetInit sets mShrinkFlg.
			if(mShrinkFlg == true)
			{
				desclabel.maxLineCount = 1;
				desclabel.overflowMethod = UILabel.Overflow.ShrinkContent;
				desclabel.SetDimensions(500, 80);
			}
			mGame.PlaySe("SE_ACCESSORY_UNLOCK");
		}

	}
	
	IEnumerator TrophyMove()
	{
		yield return new WaitForSeconds(1.3f);
		if(waitFlg == false)
		{
			float angle = 0f;
			while(angle < 90.0f)
			{
				yield return new WaitForSeconds(0.001f);
			}
		}
	}


	/// <summary>
	/// Started by OK on a trophy dialog; launches one flight per small trophy 0.15 s apart, each
	/// followed by a pulse of the large trophy. Example: with 5 trophies the launches happen at 0,
	/// 0.15, 0.30, 0.45 and 0.60 s, and the light ring is hidden at 0.75 s.
	/// </summary>
	IEnumerator TrophyMoveStart()
	{
		for(int i = 0; i < mTrophyProduction.Count; i++)
		{
			StartCoroutine(TrophyMoving(i));
			yield return new WaitForSeconds(0.15f);
			//大きくなり戻るを繰り返す
			StartCoroutine(TrophyBigSmall());
		}

		if(mTrophyLightSprite1 != null)
		{
			NGUITools.SetActive(mTrophyLightSprite1.gameObject, false);
		}
	}

	IEnumerator TrophyBigSmall()
	{
		// The light ring is created lazily on the first pulse and reused afterwards.
		if(mTrophyLightSprite1 == null)
		{
			mTrophyLightSprite1 = Util.CreateSprite("mainTrophyLight1", mTrophySprite.gameObject, atlas);
			Util.SetSpriteInfo(mTrophyLightSprite1, "efc_shine_ring00", mBaseDepth + 102, new Vector3(0, 0),Vector3.one,false);
		}

		//これ以上大きくならない
		if(mBigFlg == true)
		{
			yield break;
		}

		mBigFlg = true;
		float count = 0;
		// count goes 0, 6, …, 42, so a pulse lasts 8 frames and peaks at scale 1.42 with a
		// 226-pixel ring before snapping back to 1 and 100.
		while(count < 45)
		{
			//大きくなる
			mTrophyLightSprite1.SetDimensions(100 + (int)count * 3, 100 + (int)count * 3);
			mTrophySprite.transform.localScale = new Vector3(1 + count * 0.01f, 1 + count * 0.01f);
			yield return 0;
			count = count + 6;
		}
		mTrophySprite.transform.localScale = new Vector3(1, 1);
		mTrophyLightSprite1.SetDimensions(100, 100);
		mBigFlg = false;
	}

	/// <summary>
	/// Flies small trophy a from the large icon to a fixed on-screen target in about one second,
	/// trailed by four flickering streaks, then hands it to Effect. The coroutine for trophy 0 also
	/// closes the dialog once every trophy is gone.
	/// </summary>
	IEnumerator TrophyMoving(int a)
	{
		UISprite lightSprite1 = null;
		UISprite lightSprite2 = null;
		UISprite lightSprite3 = null;
		UISprite lightSprite4 = null;

		int match = 20;
		//きれいさを出すためにLineが4つあり、それぞれがずれていくような感じが出るようにする
		lightSprite1 = Util.CreateSprite("lightSprite1", mTrophyFlameObject, atlas);
		Util.SetSpriteInfo(lightSprite1, "icon_ranking_trophy2", mBaseDepth + 101, new Vector3(-match, -match, 0),Vector3.one,false);
		lightSprite2 = Util.CreateSprite("lightSprite2", mTrophyFlameObject, atlas);
		Util.SetSpriteInfo(lightSprite2, "icon_ranking_trophy3", mBaseDepth + 101, new Vector3(-match, match, 0),Vector3.one,false);
		lightSprite3 = Util.CreateSprite("lightSprite3", mTrophyFlameObject, atlas);
		Util.SetSpriteInfo(lightSprite3, "icon_ranking_trophy2", mBaseDepth + 101, new Vector3(match, -match, 0),Vector3.one,false);
		lightSprite4 = Util.CreateSprite("lightSprite4", mTrophyFlameObject, atlas);
		Util.SetSpriteInfo(lightSprite4, "icon_ranking_trophy3", mBaseDepth + 101, new Vector3(match, match, 0),Vector3.one,false);
		lightSprite4.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

		// The streaks stay hidden until the first 0.2 s of the flight has passed.
		NGUITools.SetActive(lightSprite1.gameObject, false);
		NGUITools.SetActive(lightSprite2.gameObject, false);
		NGUITools.SetActive(lightSprite3.gameObject, false);
		NGUITools.SetActive(lightSprite4.gameObject, false);
		NGUITools.SetActive(mTrophyProduction[a].gameObject, true);

		// Counts down as trophies leave: with 5 trophies the launches show 4, 3, 2, 1, 0.
		mNumberString.SetNum(mTrophyProduction.Count - 1 - a);


		UISprite rightEffect = null;

		float targetX = 154f;
		// The target y depends on the cached screen height, so it follows mLogScreen as updated by
		// SetLayout.
		float targetY = mLogScreen.y/2f - 106f;
		float motoX = mTrophyProduction[a].transform.localPosition.x;
		float count = 1000f;

		//ちょっと計算方法を変えて、細かく動かすのでちょっと物足りない
		if(a % 3 != 0)
		{
			count += 100f;
		}
		BezierCurve curve1 = new BezierCurve(new Vector2(-93, 0), new Vector2(targetX, targetY), new Vector2(targetX-200, targetY-100), new Vector2(targetX-150, targetY-50));
		BezierCurve curve2 = new BezierCurve(new Vector2(-93, 0), new Vector2(targetX, targetY), new Vector2(0, 0), new Vector2(0, 0));
		BezierCurve curve3 = new BezierCurve(new Vector2(-93, 0), new Vector2(targetX, targetY), new Vector2(targetX, targetY-300), new Vector2(targetX+100, targetY-100));

		float x = 0;
		float y = 0;
		//1フレームで0.36f進む
		float scale = (0.36f / count);
		float scaleCount = 1f;
		float lastScaleCount = 1f;
		float speed = 7f;
		float speedUp = 1.15f;

		mGame.PlaySe("SE_DAILY_TROPHY_MOVE");
		List<float> trollLightX = new List<float>();
		List<float> trollLightY = new List<float>();
		float deltaCount = 0f;
		bool lightFlg = false;
		if(rightEffect == null)
		{
			while (true)
			{
				// Progress is elapsed time clamped to 1, so every path ends exactly at the target
				// whatever the frame rate.
				deltaCount += Time.deltaTime;
				Vector2 move = new Vector2(0, 0);
				if(deltaCount > 1f)
				{
					deltaCount = 1f;
				}
				// The path cycles by index: a%3 == 0 follows curve1, 1 moves in a straight line
				// from (0, 0) to the target, and 2 follows curve3.
				if (a % 3 == 0)
				{
					move = curve1.GetPosition(deltaCount);
					mTrophyProduction[a].transform.localPosition = new Vector3(move.x, move.y, 0);
				}
				else if(a % 3 == 1)
				{
					move.x = targetX * deltaCount;
					move.y = targetY * deltaCount;
					mTrophyProduction[a].transform.localPosition = new Vector3(move.x, move.y, 0);
				}
				else
				{
					move = curve3.GetPosition(deltaCount);
					mTrophyProduction[a].transform.localPosition = new Vector3(move.x, move.y, 0);
				}

				// Every frame's position is queued so the streaks can replay it later and lag
				// behind the trophy.
				trollLightX.Add(move.x);
				trollLightY.Add(move.y);
				// Alternating the streak pairs each frame makes them flicker.
				lightFlg = !lightFlg;
				if(lightFlg == true)
				{
					NGUITools.SetActive(lightSprite1.gameObject, true);
					NGUITools.SetActive(lightSprite2.gameObject, false);
					NGUITools.SetActive(lightSprite3.gameObject, true);
					NGUITools.SetActive(lightSprite4.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(lightSprite1.gameObject, false);
					NGUITools.SetActive(lightSprite2.gameObject, true);
					NGUITools.SetActive(lightSprite3.gameObject, false);
					NGUITools.SetActive(lightSprite4.gameObject, true);
				}
				
				// After 0.2 s the streaks take the oldest queued position and dequeue it, so they
				// trail by the frames recorded during that first 0.2 s.
				if(deltaCount > 0.2f)
				{
					//ちょっと遅れてきたLineがついてくる感じにする
					lightSprite1.transform.localPosition = new Vector3(trollLightX[0] - 20, trollLightY[0] - 20);
					lightSprite2.transform.localPosition = new Vector3(trollLightX[0] - 20, trollLightY[0] + 20);
					lightSprite3.transform.localPosition = new Vector3(trollLightX[0] + 20, trollLightY[0] - 20);
					lightSprite4.transform.localPosition = new Vector3(trollLightX[0] + 20, trollLightY[0] + 20);
					trollLightX.RemoveAt(0);
					trollLightY.RemoveAt(0);
				}
				else
				{
					NGUITools.SetActive(lightSprite1.gameObject, false);
					NGUITools.SetActive(lightSprite2.gameObject, false);
					NGUITools.SetActive(lightSprite3.gameObject, false);
					NGUITools.SetActive(lightSprite4.gameObject, false);
				}
				
				//近づくごとに小さくなる
				float dec1 = 1.0f - deltaCount*0.2f;
				lightSprite1.transform.localScale = new Vector3(dec1, dec1); 
				float dec2 = 0.8f - deltaCount*0.4f;
				lightSprite2.transform.localScale = new Vector3(dec2, dec2); 
				float dec3 = 0.6f - deltaCount*0.4f;
				lightSprite3.transform.localScale = new Vector3(dec3, dec3); 
				float dec4 = 0.4f - deltaCount*0.3f;
				lightSprite4.transform.localScale = new Vector3(dec4, dec4); 

				// On arrival the open effect starts and this loop ends; the queued positions still
				// remain.
				if(deltaCount >= 1f)
				{
					StartCoroutine(Effect(a));
					break ;
				}

				yield return 0;
			}
		}
		float x2 = 20;
		float y2 = 20;
		
		// Drains the remaining queue one entry per frame while the ±20 offsets shrink by 1 each
		// frame, so the streaks close in on the arrival point.
		while(true)
		{
			//ついてくるLineも到着した時に近づいていく感じ。
			if(trollLightX.Count != 0)
			{
				lightSprite1.transform.localPosition = new Vector3(trollLightX[0] - x2, trollLightY[0] - y2);
				lightSprite2.transform.localPosition = new Vector3(trollLightX[0] - x2, trollLightY[0] + y2);
				lightSprite3.transform.localPosition = new Vector3(trollLightX[0] + x2, trollLightY[0] - y2);
				lightSprite4.transform.localPosition = new Vector3(trollLightX[0] + x2, trollLightY[0] + y2);
				trollLightX.RemoveAt(0);
				trollLightY.RemoveAt(0);
				y2 -= 1;
				x2 -= 1;
				yield return 0;
			}
			else
			{
				yield return 0;
				break ;
			}
		}
		NGUITools.SetActive(lightSprite1.gameObject, false);
		NGUITools.SetActive(lightSprite2.gameObject, false);
		NGUITools.SetActive(lightSprite3.gameObject, false);
		NGUITools.SetActive(lightSprite4.gameObject, false);


		//ダイアログを閉じる
		if(a == 0)
		{
			while(true)
			{
				bool moveFlg = true;
				for(int i = 0; i < mTrophyProduction.Count; i++)
				{
					// Effect sets each entry to null after destroying it; any non-null entry means
					// a trophy is still animating.
					if(mTrophyProduction[i] != null)
					{
						moveFlg = false;
					}
				}
				if(moveFlg == true)
				{
					yield return new WaitForSeconds(0.2f);
					// If the skip button or a close already set WAIT, this auto-close is skipped.
					if(mState.GetStatus() == STATE.MAIN)
					{
						Close();
					}
					yield break ;
				}
				yield return 0;
			}
		}
	}



	/// <summary>
	/// Swaps the arrived trophy to an open-box image, sets the shared trophy production flag, then
	/// spins and scales it as the angle grows 180°/s; at 150° (about 0.83 s) it destroys the sprite
	/// and nulls its slot.
	/// </summary>
	IEnumerator Effect(int a)
	{
		Util.SetSpriteImageName(mTrophyProduction[a], "box_open", new Vector3(0.93f, 0.93f, 1), false);
		mGame.mTrophyProductionFlg = GameMain.TROPHY_PRODUCTION.OPEN0;
		float angle = 0f;
		while(true)
		{
			if(angle < 90.0f)
			{
				angle += Time.deltaTime * 180f;
				float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);
				// Scale follows sin(angle): at 90° it is (2.01, 2.1), falling back to (1.01, 1.1)
				// at 150°.
				mTrophyProduction[a].transform.localScale = new Vector3(0.01f + ratio * 2f, 0.1f + ratio * 2.0f, 1);
				mTrophyProduction[a].transform.localRotation = Quaternion.Euler(0f, 0f, 1.0f * angle);
				yield return 0;
			}
			else if(angle < 150.0f)
			{
				angle += Time.deltaTime * 180f;
				float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);
				mTrophyProduction[a].transform.localScale = new Vector3(0.01f + ratio * 2f, 0.1f + ratio * 2.0f, 1);
				mTrophyProduction[a].transform.localRotation = Quaternion.Euler(0f, 0f, 1.0f * angle);
				yield return 0;
			}
			else
			{
				GameObject.Destroy(mTrophyProduction[a].gameObject);
				// Nulling the entry is what releases the wait in TrophyMoving for trophy 0 and
				// makes Close skip this slot.
				mTrophyProduction[a] = null;
				break ;
			}
		}
	}

	#region callback
	/// <summary>
	/// OK押下.
	/// </summary>
	public void OnClosePushed()
	{
		//ビジー中は無効.
		if(GetBusy() == true)
		{
			return ;
		}
		
		// Once any close path has set WAIT, later presses are ignored.
		if(mState.GetStatus() != STATE.MAIN)
		{
			return ;
		}
		
		mGame.PlaySe("SE_POSITIVE");
		// For trophies OK starts the animation instead of closing; the dialog then closes itself
		// from TrophyMoving or through the skip button.
		if(mData != null && mData.AccessoryType == AccessoryData.ACCESSORY_TYPE.TROPHY)
		{
			StartCoroutine(TrophyMoveStart());
			// An invisible button with a screen-sized collider catches a tap anywhere and routes
			// it to ClosePushed, skipping the animation.
			mSkipbutton = Util.CreateJellyImageButton("NullSkip", base.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(mSkipbutton, "null", "null", "null", mBaseDepth + 101, new Vector3(0, 0),Vector3.one);
			Util.AddImageButtonMessage(mSkipbutton, this, "ClosePushed", UIButtonMessage.Trigger.OnClick);
			Vector2 logScreen = Util.LogScreenSize();
			BoxCollider boxCollider = mSkipbutton.GetComponent<BoxCollider>();
			boxCollider.size = new Vector3(logScreen.x, logScreen.y, 1f);
			return ;
		}
		Close();
	}
	
	/// <summary>
	/// キャンセル押下.
	/// </summary>
	public void ClosePushed()
	{
		//ビジー中は無効.
		if(GetBusy() == true)
		{
			return ;
		}
		
		if(mState.GetStatus() != STATE.MAIN)
		{
			return ;
		}

		// Setting WAIT first makes later presses and the trophy auto-close return early.
		mState.Reset(STATE.WAIT, true);
		Close();
	}
	#endregion

	public override void Close()
	{
		// Every close path goes through here, so WAIT is always set before the base close.
		mState.Reset(STATE.WAIT, true);
		// Hides small trophies that are still flying; entries already destroyed are null and
		// skipped.
		for(int i = 0; i < mTrophyProduction.Count; i++)
		{
			if(mTrophyProduction[i] != null)
			{
				NGUITools.SetActive(mTrophyProduction[i].gameObject, false);
			}
		}
		base.Close();
	}
	
	public override void OnOpenFinished()
	{
		// Only Init(bool) sets this flag; the stamp-complete animation plays once above the dialog
		// contents.
		if(mWallpaperComp == true)
		{
			mGame.PlaySe("SE_DIALY_COMPLETE_STAMP", 2);
			mGame.PlaySe("VOICE_029");
			
			mUISsAnime = Util.CreateGameObject("GrowHalo", base.gameObject).AddComponent<UISsSprite>();
			mUISsAnime.Animation = ResourceManager.LoadSsAnimation("EFFECT_STAMP_COMP").SsAnime;
			mUISsAnime.depth = mBaseDepth + 8;
			mUISsAnime.transform.localPosition = new Vector3(0f, 8f, 0f);
			mUISsAnime.transform.localScale = new Vector3(1f, 1f, 1f);
			mUISsAnime.PlayCount = 1;
			mUISsAnime.Play();
		}
		
		base.OnOpenFinished();
	}
	
	/// <summary>
	/// 終了
	/// </summary>
	public override void OnCloseFinished()
	{
		// With no callback registered, closing has no further effect here.
		if(mCallback != null)
		{
			mCallback(mSelectItem);
		}
	}
	
	/// <summary>
	/// バックキー.
	/// </summary>
	public override void OnBackKeyPress()
	{
		// While the trophy skip button exists, Back acts as a skip.
		if(mSkipbutton != null)
		{
			ClosePushed();
			return ;
		}
		// Otherwise Back acts as OK only after the OK button has appeared; before that it is
		// ignored.
		if (mOKEnable == false)
		{
			OnClosePushed();
		}
	}
	
	/// <summary>
	/// 終了コールバック設定.
	/// </summary>
	/// <param name="callback">コールバック.</param>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
	
	public void SetInputEnabled(bool _enable)
	{
		// true re-enables OK and skip handling; false sets WAIT, which also stops the trophy
		// auto-close.
		if (_enable == true)
		{
			mState.Reset(STATE.MAIN, true);
		}
		else
		{
			mState.Reset(STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Selects the BuildDialog layout: DIALOG is the icon panel, KEY the three-slot roadblock key
	/// row, and EKEY a single centred event key.
	/// </summary>
	private enum ITEMTYPE	/* : int */
	{
		DIALOG = 0,
		KEY = 1,
		EKEY = 2,
	}
	
}

/*
 * Shows a dialog with the stage-clear rewards, but only after two server steps: user
 * authentication, then a gem count fetch. Update drives a StatusManager state machine from INIT
 * through the NETWORK_00 and NETWORK_01 chains to INIT_2 and MAIN, where the Next button or the
 * back key closes the dialog. A continue purchase goes through nested confirm dialogs into the
 * NETWORK_02 chain, which buys the item, grants it and closes with CONTINUE. Network failures open
 * an error dialog whose close handler either shuts this dialog or returns to MAIN. OnCloseFinished
 * releases the reward character icon atlas, reports the chosen item to the caller and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvClearTrophysDialog : DialogBase
{ 
	/// <summary>
	/// Picks the title and description texts in BuildDialog; FIRST also adds a second description
	/// label under the reward icons.
	/// </summary>
	public enum MODE
	{
		FIRST,
		NORMAL
	}	
	
	private MODE mMode;
	
	private AdvPuzzleManager mManager;
	private List<AdvRewardListData> mClearTrophyData;
	
	public delegate void OnDialogClosed(SELECT_ITEM i);
	/// <summary>
	/// Value handed to mCallback on close: NEXT from the Next button or back key, CONTINUE after a
	/// finished item purchase.
	/// </summary>
	public enum SELECT_ITEM
	{
		NEXT,
		GIVEUP,
		CONTINUE
	}
	/// <summary>
	/// Starts as NEXT, the enum's zero value, so closes through the auth-stage error path also
	/// report NEXT.
	/// </summary>
	private SELECT_ITEM mSelectItem;
	
	/// <summary>
	/// Invoked from AUTHERROR_WAIT when authentication says the user was transferred; the normal
	/// closed callback is cleared first, so only this one reports.
	/// </summary>
	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

	
	public enum STATE
	{
		INIT,
		INIT_2,
		
		OPENEFFECT,
		OPENEFFECT_WAIT,
		
		MAIN,
		WAIT,
		
		NETWORK_00,
		NETWORK_00_1,
		NETWORK_00_2,
		
		NETWORK_01,
		NETWORK_01_1,
		NETWORK_01_2,
		
		NETWORK_02,
		NETWORK_02_1,
		NETWORK_02_2,
		
		AUTHERROR_WAIT,
	}
	
	OnDialogClosed mCallback = null;
	/// <summary>
	/// Whenever a child dialog takes over, Reset(STATE.WAIT, true) parks the machine, and the
	/// switch idles until that dialog's callback changes the state.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// Public copy of the current state, refreshed only on frames where GetBusy is false.
	/// </summary>
	public STATE StateStatus;
	public STATE OverwriteState = STATE.WAIT;
	/// <summary>
	/// State that was active when the network error dialog opened; OnNetworkErrorDialogClosed uses
	/// it to tell auth failures from later ones.
	/// </summary>
	private STATE mPrevStateError = STATE.MAIN;
	
	private float mTime = 0.0f;

	public Vector3 mTgPosition;
	/// <summary>
	/// Fixed at 3 in Awake; compared with the player's Dollar balance and passed to the gem
	/// confirmation dialog.
	/// </summary>
	private int mPrice;
	/// <summary>
	/// Index into ContinueItemList, clamped to the last entry when it runs past the end.
	/// </summary>
	private int mContinueCount = 0;
	private UISprite mFilter;
	private UISprite mBaseSheet;
	private List<GameObject> mItemGOs = new List<GameObject>();
	private List<UISprite> mItemSprites = new List<UISprite>();
	private List<UILabel> mItemLabels = new List<UILabel>();
	private UIButton mNextButton;
	
	private int mOpenIndex;
	
	/// <summary>
	/// Set when the gem confirmation opens and cleared on cancel or after granting; NETWORK_02
	/// dereferences it, so it must be set before that state is entered.
	/// </summary>
	private ShopItemData mBoughtItem = null;
	private ConfirmDialog mErrorDialog;
	
	/// <summary>
	/// AddComponent runs Awake at once, so the fields below are assigned after Awake and may only
	/// be read from BuildDialog onward.
	/// </summary>
	public static AdvClearTrophysDialog Make(
		GameObject _parent,
		string _objname,
		List<AdvRewardListData> _data,
		Vector3 _pos,
		int _depth,
		AdvPuzzleManager _pmanager,
		MODE _mode)
	{
		GameObject go = Util.CreateGameObject(_objname, _parent);
		AdvClearTrophysDialog dialog = go.AddComponent<AdvClearTrophysDialog>();
		dialog.mMode = _mode;
		dialog.mManager = _pmanager;
		dialog.mClearTrophyData = _data;
		dialog.mTgPosition = _pos;
		dialog.mBaseDepth = _depth;

		return dialog;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{		
		base.Update();

		// While busy, the state switch is skipped, but mState still updates so a pending change is
		// not lost.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		StateStatus = mState.GetStatus();
		
		switch (StateStatus)
		{
		case STATE.INIT:
			mState.Change(STATE.NETWORK_00);
			break;
		case STATE.INIT_2:
			mState.Change(STATE.MAIN);
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		case STATE.NETWORK_00:
			// A false return sends the code straight to the mUserAuthSucceed flag, either skipping
			// ahead to the gem count or showing an error. A true return moves on to polling
			// mUserAuthCheckDone.
			if( !mGame.Network_UserAuth() ){
				if( GameMain.mUserAuthSucceed ){
					mState.Change(STATE.NETWORK_01);
				}else{
					ShowNetworkErrorDialog();
				}
			}else{
				mState.Change(STATE.NETWORK_00_1);
			}
			break;
		case STATE.NETWORK_00_1:
			// Polled each frame until the check finishes; a transferred user is sent to
			// AUTHERROR_WAIT instead of the gem count.
			if( GameMain.mUserAuthCheckDone ){
				if( GameMain.mUserAuthSucceed ){
					if( !GameMain.mUserAuthTransfered ){
						mState.Change(STATE.NETWORK_00_2);
					}
					else{
						mState.Change(STATE.AUTHERROR_WAIT);
					}
				}else{
					ShowNetworkErrorDialog();
				}
			}
			break;
		case STATE.NETWORK_00_2:
			mState.Change(STATE.NETWORK_01);
			break;
		case STATE.NETWORK_01:
			// Same pattern as authentication; success passes through INIT_2 to MAIN, so the Next
			// button only responds after both server steps.
			if( !mGame.Network_GetGemCount() ){
				if( GameMain.mGetGemCountSucceed ){
					mState.Change(STATE.INIT_2);
				}else{
					ShowNetworkErrorDialog();
				}
			}else{
				mState.Change(STATE.NETWORK_01_1);
			}
			break;
		case STATE.NETWORK_01_1:
			if (GameMain.mGetGemCountCheckDone) {
				if (GameMain.mGetGemCountSucceed){
					mState.Change(STATE.NETWORK_01_2);
				}else{
					ShowNetworkErrorDialog();
				}
			}
			break;
		case STATE.NETWORK_01_2:
			mState.Change(STATE.INIT_2);
			break;
		case STATE.NETWORK_02:
			// A false return from the buy request shows the error dialog; a true return waits for
			// mBuyItemCheckDone in NETWORK_02_1.
			if (!mGame.Network_BuyItem(mBoughtItem.Index)){
				ShowNetworkErrorDialog();
			}else{
				mState.Change(STATE.NETWORK_02_1);
			}
			break;
			
		case STATE.NETWORK_02_1:
			if (GameMain.mBuyItemCheckDone) {
				if (GameMain.mBuyItemSucceed){
					mState.Change(STATE.NETWORK_02_2);
				}else{
					ShowNetworkErrorDialog();
				}
			}
			break;
			
		// Grants the item locally, records CONTINUE and parks in WAIT so no other state runs while
		// the dialog closes.
		case STATE.NETWORK_02_2:
			if (mBoughtItem != null)
			{
				mGame.mPlayer.BoughtItem(mBoughtItem.ItemDetail);
			}
			mBoughtItem = null;
			mSelectItem = SELECT_ITEM.CONTINUE;
			mState.Change(STATE.WAIT);
			Close();
			break;
			
		case STATE.AUTHERROR_WAIT:
			// Clearing mCallback keeps OnCloseFinished from reporting a selection; only
			// mAuthErrorCallback is told.
			SetClosedCallback(null);
			if (mAuthErrorCallback != null) {
				mAuthErrorCallback();
			}
			Close();
			mState.Change(STATE.WAIT);
			break;
		}

		mState.Update();
	}
	
	public override IEnumerator BuildResource()
	{
		// Holds the build back until the reward character's icon atlas reports DONE;
		// OnCloseFinished later drops its reference.
		if (mGame.mFirstClearRewardCharaData != null) {
			var resi = mGame.AtlasManager_CharaIcon.LoadRequest(mGame.mFirstClearRewardCharaData.AtlasIdx);
			while (true) {
				if (resi.LoadState == ResourceInstance.LOADSTATE.DONE) {
					break;
				}
				yield return null;
			}
		}
	}
	
	public override void Awake()
	{
		mJellyflg = Def.DIALOG_PRODUCT.NONE;
		mJellyDialogOpenSpeed = 0.3f;
		mJellyDialogCloseSpeed = 0.25f;
		mParticleFeather = true;
		
		mPrice = 3;

		base.Awake();
	}
	

	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage advAtlas = ResourceManager.LoadImage("ADVHUD").Image;
		JALTAROImage puzzleAtlas = ResourceManager.LoadImage("PUZZLE_HUD").Image;
		UIFont atlasFont = GameMain.LoadFont ();

		UILabel label;
		
		string reward;
		string desc;
		string desc2;
		// FIRST shares the default branch, so any other mode value gets the first-clear texts;
		// desc2 is only drawn in FIRST mode.
		switch (mMode) {
		case MODE.FIRST:
		default:
			reward = Localization.Get ("AdvClearTrophy_First");
			desc = Localization.Get ("AdvClearTrophy_First_Desc");
			desc2 = Localization.Get ("AdvClearFirstDesc00");
			break;
		case MODE.NORMAL:
			reward = Localization.Get ("AdvClearTrophy_Normal");
			desc = Localization.Get ("AdvClearTrophy_Normal_Desc");
			desc2 = Localization.Get ("AdvClearTrophy_Normal_Desc");
			break;
		}

		InitDialogFrame (DIALOG_SIZE.MEDIUM);
		InitDialogTitle (reward);		
		gameObject.transform.localPosition = mTgPosition;

		// 表示
		label = Util.CreateLabel("desc", gameObject, atlasFont);
		Util.SetLabelInfo(label, desc, mBaseDepth  + 2, new Vector3(0f, 100f), 28, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		
		if (mClearTrophyData.Count > 0)
		{
			// アイテムのいれもの
			float boxWidth = mDialogFrame.width-50;
			float itemMargin = 100;
			// Centres the row: with 3 items totalWidth is 200, so icons sit at x -100, 0 and 100.
			float totalWidth = itemMargin*(mClearTrophyData.Count-1);
			
			float posX = -totalWidth/2;
			float posY = 20;
			for (int i = 0, size = mClearTrophyData.Count; i < size; i++)
			{
				AdvRewardListData data = mClearTrophyData[i];
				
				GameObject itemGO = Util.CreateGameObject("di", gameObject);
				itemGO.transform.localPosition = new Vector3(posX, posY, 0f);
				mItemGOs.Add(itemGO);
				UISprite itemBgSprite = Util.CreateSprite("dspr", itemGO, advAtlas);
				Util.SetSpriteInfo(itemBgSprite, "itemGet_bg", mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
				// イベントセレクトシーンの鍵背後の光をつける
				UISprite keyhalo = itemBgSprite;
				UISsSprite keyhaloE = Util.CreateGameObject("KeyHalo", keyhalo.gameObject).AddComponent<UISsSprite>();
				keyhaloE.Animation = ResourceManager.LoadSsAnimation("MAP_KEY_HALO").SsAnime;
				keyhaloE.depth = mBaseDepth + 3 + 1;
				keyhaloE.Play();
				// 報酬のチャラは特殊に
				if (mGame.mFirstClearRewardCharaData != null) {
					// 初クリア報酬
					var chara = new AdvCharacter(mGame.mFirstClearRewardCharaData, AdvBelong.BELONG.ME);
					var iconi = AdvIconInstance.Make(itemBgSprite.gameObject, "dspr",
						chara,
						Vector3.zero,
						mBaseDepth + 3 + 2,
						true,
						false,
						AdvIconInstance.DISPLAY_UNDER.NONE,
						false);
					iconi.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				} else
				{
					UISprite itemSprite = Util.CreateSprite("dspr", itemBgSprite.gameObject, advAtlas);
					Util.SetSpriteInfo(itemSprite, data.IconKey, mBaseDepth + 3  + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
					mItemSprites.Add(itemSprite);
				}
				// Starts almost invisible and scales to full size over 0.25 seconds for a pop-in
				// effect.
				itemGO.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
				TweenUtil.ScaleTo(itemGO, new Vector3(1, 1, 1), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.25f);
				
				label = Util.CreateLabel("desc", itemBgSprite.gameObject, atlasFont);
				Util.SetLabelInfo(label, data.IconDesc, mBaseDepth + 3  + 3, new Vector3(0f, -55f), 20, 0, 0, UIWidget.Pivot.Center);
				label.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
				
				posX+=itemMargin;
			}
		}

		if (mMode == MODE.FIRST) {
			label = Util.CreateLabel ("desc2", gameObject, atlasFont);
			Util.SetLabelInfo (label, desc2, mBaseDepth + 2, new Vector3 (0f, -80f), 20, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		}
		
		// 次へボタン
		UpdateNextButton();
	}
	
	/// <summary>
	/// Creates the button only once; later calls just reset its four sprite names.
	/// </summary>
	private void UpdateNextButton()
	{
		string atlasKey = "LC_button_next";
		if( mNextButton == null ){
			JALTAROImage atlas = ResourceManager.LoadImage("ADVHUD").Image;
			var btn = Util.CreateJellyImageButton(" NextButton", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			// Places the button 60 units above the bottom edge of the dialog frame.
			Util.SetImageButtonInfo(btn, atlasKey, atlasKey, atlasKey, mBaseDepth + 10, new Vector3(0f, -mDialogFrame.height/2+60, 0f), Vector3.one);
			Util.AddImageButtonMessage(btn, this, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
			mNextButton = btn;
		}
		mNextButton.normalSprite   = atlasKey;
		mNextButton.hoverSprite    = atlasKey;
		mNextButton.pressedSprite  = atlasKey;
		mNextButton.disabledSprite = atlasKey;
	}

	public override void OnOpening()
	{
		base.OnOpening();
	}

	public override void Close()
	{
		base.Close ();
	}
	
	public override void OnOpenFinished()
	{
		base.OnOpenFinished ();
	}	

	public override void OnCloseFinished()
	{
		// Drops the atlas reference for the reward character and clears the shared field, so later
		// dialogs don't show it. It then has the atlas manager check references and unload.
		if (mGame.mFirstClearRewardCharaData != null) {
			mGame.AtlasManager_CharaIcon.DecImageRef(mGame.mFirstClearRewardCharaData.AtlasIdx);
			mGame.mFirstClearRewardCharaData = null;
		}
		mGame.AtlasManager_CharaIcon.CheckRefAndUnload ();
		
		if (mCallback != null)
		{
			// The callback runs before Destroy, while this object still exists.
			mCallback(mSelectItem);
		}

		Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// The back key behaves like Next, including its busy and state checks.
		OnNextPushed(null);
	}

	public void OnNextPushed(GameObject go){
		if(GetBusy())
			return;

		// Presses are ignored during the network and WAIT states, so the dialog cannot close
		// mid-request.
		if (mState.GetStatus() != STATE.MAIN &&
		    mState.GetStatus() != STATE.OPENEFFECT &&
		    mState.GetStatus() != STATE.OPENEFFECT_WAIT) {
			return;
		}

		mGame.PlaySe("SE_POSITIVE", -1);
		mSelectItem = SELECT_ITEM.NEXT;
		Close ();
	}
	

	
	public void OnContinuePushed(GameObject go){
		if(GetBusy())
			return;

		if(mState.GetStatus() != STATE.MAIN){
			return;
		}

		// 購入可能かチェックを入れる
		if (mPrice > mGame.mPlayer.Dollar) {
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			dialog.Init (Localization.Get ("NoMoreSD_Title"), Localization.Get ("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO);
			dialog.SetClosedCallback(OnConfirmClosed);
			mState.Reset(STATE.WAIT, true );
		} else {
			mGame.PlaySe("SE_POSITIVE", -1);
			int idx = mContinueCount;
			// Clamp example: with 3 list entries and mContinueCount 5, idx becomes 2.
			if (idx >= mGame.mSegmentProfile.ContinueItemList.Count){
				idx = mGame.mSegmentProfile.ContinueItemList.Count - 1;
			}
			int boughtItemIdx = mGame.mSegmentProfile.ContinueItemList[idx];
			
			mBoughtItem = mGame.mShopItemData[boughtItemIdx];
			GemUseConfirmDialog dialog = Util.CreateGameObject("GemUseConfirmDialog", transform.parent.gameObject).AddComponent<GemUseConfirmDialog>();
			dialog.Init(mPrice, 12, true);
			dialog.SetClosedCallback(OnGemUseConfirmClosed);
			
			mState.Reset(STATE.WAIT, true );
		}
	}

	public void OnGemUseConfirmClosed(GemUseConfirmDialog.SELECT_ITEM item, int aValue)
	{
		if (item == GemUseConfirmDialog.SELECT_ITEM.YES)
		{
			// On YES, the int returned by the gem dialog is cast straight to STATE, so the value
			// given to its Init decides where the purchase flow resumes.
			mState.Change((STATE)aValue);
		}
		else
		{
			// Cancelling drops the pending item and returns to MAIN.
			mBoughtItem = null;
			mState.Change(STATE.MAIN);
		}
	}
	
	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// Records where the purchase came from before opening the store; closing the store
			// returns to MAIN whatever was bought.
			GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.ADV_CONTINUE_STAGE;
			PurchaseDialog dialog = PurchaseDialog.CreatePurchaseDialog(transform.parent.gameObject);
			dialog.SetClosedCallback (OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change (STATE.MAIN);
		}
	}

	public void OnPurchaseDialogClosed()
	{
		mState.Change(STATE.MAIN);
	}
	
	public void OnCancelPushed(GameObject go){
	}
	
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
	
	private void ShowNetworkErrorDialog()
	{
		// Captured before Reset overwrites the state, because the close handler needs the failing
		// stage.
		mPrevStateError = mState.GetStatus();
		mState.Reset(STATE.WAIT, true);
		
		mErrorDialog = Util.CreateGameObject( "StoreError" , ParentGameObject).AddComponent<ConfirmDialog>();
		
		string descStr = Localization.Get("Network_Error_Desc01");
		
		descStr += Localization.Get("Network_ErrorTwo_Desc");
		
		mErrorDialog.Init(Localization.Get("Network_Error_Title"),descStr  , ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mErrorDialog.SetClosedCallback(OnNetworkErrorDialogClosed);
	}
	
	private void OnNetworkErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		switch (mPrevStateError)
		{
		// Failures during authentication close the dialog with the negative sound. Later ones, gem
		// count or purchase, return to MAIN, so the user can still press Next.
		case STATE.NETWORK_00:
		case STATE.NETWORK_00_1:
		case STATE.NETWORK_00_2:
			mGame.PlaySe("SE_NEGATIVE", -1);
			Close();
			break;
		default:
			mState.Change(STATE.MAIN);
			break;
		}
	}
	
	
	/// <summary>
	/// Must be set before authentication finishes to be used by AUTHERROR_WAIT.
	/// </summary>
	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		mAuthErrorCallback = callback;
	}
}

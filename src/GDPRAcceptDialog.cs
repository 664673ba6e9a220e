/*
 * Shows a full-screen consent dialog: a scrollable tab list on the left (a summary entry followed
 * by one entry per pending item) and a web view on the right that loads the selected tab's URL.
 * SetGDPRInfo must supply the items before BuildDialog runs, and BuildDialog uses the title atlas
 * that BuildResource loads. Messages from the web view drive WEBVIEW_STATE and report through
 * OnGDPRAcceptDialogPageMoved, which either shows the page or opens a retry dialog. The three
 * footer buttons fill mAcceptList and close, and OnCloseFinished hands that list to the closed
 * callback. The static CheckGDPRAccept decides which items need asking again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GDPRAcceptDialog : DialogBase
{
	private const float BOTTOM_UI_OFFSET = 13.0f;
	
	/// <summary>
	/// Message strings the web view sends to OnWebViewObjectCallback; all are matched whole except
	/// onJson, which is a prefix followed by a payload.
	/// </summary>
	private const string CB_Webview_onError = "Webview_onError";
	private const string CB_Webview_onClose = "Webview_onClose";
	private const string CB_Webview_onPageStarted = "Webview_onPageStarted";
	private const string CB_Webview_onPageFinished = "Webview_onPageFinished";
	private const string CB_Webview_onProgress = "Webview_onProgress";
	private const string CB_Webview_onJson = "Webview_onJson";
	
	/// <summary>
	/// NONE means idle or finished, PROGRESS follows a page start, and ERROR follows an error
	/// during PROGRESS; LoadURL and Reload put it back to NONE.
	/// </summary>
	public enum WEBVIEW_STATE {
		NONE = 0,
		PROGRESS,
		ERROR,
	}
	private WEBVIEW_STATE mWebViewState = WEBVIEW_STATE.NONE;
	
	public enum EXTERNAL_SPAWN_MODE {
		NONE = 0,
		SPAWN_AT_OUT_OF_PAGE,
		SPAWN_AT_OUT_OF_DOMAIN,
	}

	/// <summary>
	/// OPEN turns into MAIN on the first non-busy Update. WAIT covers the error dialog and closing;
	/// IsBusy holds in any state but MAIN, so the buttons do nothing then.
	/// </summary>
	public enum STATE
	{
		OPEN,
		MAIN,
		WAIT,
	};
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.OPEN);

	public delegate void OnDialogClosed(List<GDPRAcceptInfo> aAcceptList);
	public delegate void OnPageMoved(bool first, bool error);
	public delegate void OnWebViewMessage(string message);
	
	protected Color mBackGroundColor = new Color32(255, 230, 235, 255);
	EXTERNAL_SPAWN_MODE mSpawnMode = EXTERNAL_SPAWN_MODE.NONE;
	OnDialogClosed mCallback = null;
	OnPageMoved mPageMovedCallback = null;
	OnWebViewMessage mWebViewMessageCallback = null;

	ConfirmDialog mConfirmDialog = null;
	ConfirmDialog mErrorDialog = null;

	// 画像
	JALTAROImage			mHudAtlas = null;					// HUD UIアトラス画像
	JALTAROImage			mTitleAtlas = null;					// タイトル UIアトラス画像
	UISprite			mBackground = null;					// 背景
	UISprite			mWebBackground = null;

	GameObject			mFooter = null;						// フッター
	UISprite			mBottomBarL = null;					// 下バー左
	UISprite			mBottomBarR = null;					// 下バー右

	// 確認ボタン
	UIButton			mSelectAcceptButton = null;
	// すべて同意ボタン
	UIButton			mAllAcceptButton = null;
	// すべて不同意ボタン
	UIButton			mAllRejectButton = null;


	/// <summary>
	/// The list info is static, so every instance shares it; BuildDialog overwrites its portrait
	/// and landscape heights each time it runs.
	/// </summary>
	SMVerticalList		mGDPRList = null;
	List<SMVerticalListItem> mGDPRItemList = new List<SMVerticalListItem>();	// リスト
	bool				mListCreated = false;
	static int mListItemHeight = 80;
	static SMVerticalListInfo mGDPRListInfo = new SMVerticalListInfo(1, 130.0f, 340.0f, 1, 130.0f, 780.0f, 1, mListItemHeight, 0);
	/// <summary>
	/// Cleared in BuildDialog when all items fit without scrolling in that orientation.
	/// </summary>
	bool mShowScrollBarL = true;
	bool mShowScrollBarP = true;
	Color mDefaultColor = new Color32(150, 150, 150, 255);
	Color mSelectedColor = Color.white;
	/// <summary>
	/// Index into mGDPRItemList, where index 0 is always the summary entry built from the profile
	/// settings.
	/// </summary>
	int mSelectedIndex = 0;

	List<GDPRAcceptInfo> mAcceptList = new List<GDPRAcceptInfo>();

	WebViewObject mWebViewObject = null;
	/// <summary>
	/// True from a LoadURL or Reload until the next finish or error; it is passed as the "first"
	/// flag of the page-moved callback.
	/// </summary>
	bool mLoadURLCall = false;
	string mLoadURL;		// 現在表示中の URL
	string mFallbackURL;	// リダイレクト先にアクセスできなかった場合に使用する URL

	protected bool mIsClickDeepLink;

	List<GDPRInfo> mInfoList;

	/// <summary>
	/// 開始時に呼ばれる
	/// </summary>
	public override void Start()
	{
		base.Start();

		IsOpend = false;
		mIsClickDeepLink = false;

		// Every widget is layered relative to this depth: +1 web background and list, +2 bars, +3
		// buttons, +15 to +19 list item parts.
		mBaseDepth = GetSortingOder();

		SetPageMovedCallback(OnGDPRAcceptDialogPageMoved);
	}

	public bool IsOpend { get; private set; }

	protected bool IsBusy
	{
		get
		{
			return GetBusy() || mState.GetStatus() != STATE.MAIN;
		}
	}

	/// <summary>
	/// 破棄時に呼ばれる
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy ();

		mWebViewObject = null;
	}

	/// <summary>
	/// 毎フレーム呼ばれる
	/// </summary>
	public override void Update()
	{
		base.Update();

		// While busy only the status manager ticks, so OPEN cannot advance to MAIN until the base
		// dialog is no longer busy.
		if(GetBusy())
		{
			mState.Update();
			return;
		}

		switch(mState.GetStatus())
		{
		case STATE.OPEN:
			{
				mState.Change(STATE.MAIN);
			}
			break;

		case STATE.MAIN:
			break;

		case STATE.WAIT:
			break;			
		}		

		mState.Update();
	}
	
	public override void OnScreenChanged(ScreenOrientation o)
	{
		SetLayout(o);
	}

	public override IEnumerator BuildResource()
	{
		ResImage resTitleImage = ResourceManager.LoadImageAsync("TITLE", false);
		
		// Yields one frame at a time until the asynchronous load reports DONE.
		while(resTitleImage.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		mTitleAtlas = resTitleImage.Image;
	}

	/// <summary>
	/// ダイアログの構築を行う。
	/// </summary>
	public override void BuildDialog()
	{
		SetJellyTargetScale(1f);

		// アトラスの参照を取得
		mHudAtlas = ResourceManager.LoadImage("HUD").Image;

		UIFont atlasFont = GameMain.LoadFont();
		Vector2 sc = Util.LogScreenSize();
		
		// 背景
		mBackground = Util.CreateSprite("BackGround", gameObject, mHudAtlas);
		Util.SetSpriteInfo(mBackground, "bg00w", mBaseDepth, Vector3.zero, Vector3.one, false);
		mBackground.type = UISprite.Type.Sliced;
		mBackground.SetDimensions(1386, 1386);
		mBackground.color = mBackGroundColor;

		mWebBackground = Util.CreateSprite("WebBackGround", gameObject, mHudAtlas);
		Util.SetSpriteInfo(mWebBackground, "bg00w", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		mWebBackground.type = UISprite.Type.Sliced;
		// Zero-sized until SetLayout works out the web area.
		mWebBackground.SetDimensions(0, 0);

		mFooter = Util.CreateGameObject("Footer", gameObject);
		float offsetX;
		float offsetY = -136f;
		mBottomBarR = Util.CreateSprite("BottomBarR", mFooter, mHudAtlas);
		Util.SetSpriteInfo(mBottomBarR, "menubar_frame", mBaseDepth + 2, new Vector3(-2f, offsetY, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.BottomLeft);
		mBottomBarL = Util.CreateSprite("BottomBarL", mFooter, mHudAtlas);
		// Same sprite as the right bar, mirrored by the -1 x scale.
		Util.SetSpriteInfo(mBottomBarL, "menubar_frame", mBaseDepth + 2, new Vector3(2f, offsetY, 0f), new Vector3(-1f, 1f, 1f), false, UIWidget.Pivot.BottomLeft);

		{
			Vector3 offset = new Vector3(0f, 178f);
			string imgstr = "LC_btn_accept_selected";
			// All three buttons hang off the right bar at y 178; select-accept sits at x 0,
			// accept-all at x 200 and reject-all at x -200.
			mSelectAcceptButton = Util.CreateJellyImageButton("SelectAcceptButton", mBottomBarR.gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(mSelectAcceptButton, imgstr, imgstr, imgstr, mBaseDepth + 3, offset, Vector3.one);
			Util.AddImageButtonMessage(mSelectAcceptButton, this, "OnSelectAcceptPushed", UIButtonMessage.Trigger.OnClick);
		}
		{
			Vector3 offset = new Vector3(0f, 178f);
			string imgstr = "LC_btn_accept_all";
			mAllAcceptButton = Util.CreateJellyImageButton("AllAcceptButton", mBottomBarR.gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(mAllAcceptButton, imgstr, imgstr, imgstr, mBaseDepth + 3, new Vector3(200, offset.y), Vector3.one);
			Util.AddImageButtonMessage(mAllAcceptButton, this, "OnAllAcceptPushed", UIButtonMessage.Trigger.OnClick);
		}
		{
			Vector3 offset = new Vector3(0f, 178f);
			string imgstr = "LC_btn_reject_all";
			mAllRejectButton = Util.CreateJellyImageButton("AllRejectButton", mBottomBarR.gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(mAllRejectButton, imgstr, imgstr, imgstr, mBaseDepth + 3, new Vector3(-200, offset.y), Vector3.one);
			Util.AddImageButtonMessage(mAllRejectButton, this, "OnAllRejectPushed", UIButtonMessage.Trigger.OnClick);
		}

		// リスト生成
		GDPRSetting setting = SingletonMonoBehaviour<GameMain>.Instance.GameProfile.mGDPRSetting;
		// The summary entry goes first, ahead of the items from SetGDPRInfo; CreateAcceptList
		// starts at 1 to leave it out.
		GDPRListItem item = new GDPRListItem();
		item.mInfo = new GDPRInfo();
		item.mInfo.mName = setting.mSummary;
		item.mInfo.mURL = setting.mSummaryURL;
		mGDPRItemList.Add(item);
		for(int i = 0; i < mInfoList.Count; i++)
		{
			item = new GDPRListItem();
			item.mInfo = mInfoList[i];
			mGDPRItemList.Add(item);
		}

		// 上方向のサイズ
		float top_off = sc.y / 2f;
		float bottom_off = -sc.y / 2f;
		Vector2 pos_ScreenSize_PortraitTop = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Top, ScreenOrientation.Portrait);
		Vector2 pos_ScreenSize_LandscapeTop = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Top, ScreenOrientation.Landscape);
		Vector2 pos_ScreenSize_PortraitBottom = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, ScreenOrientation.Portrait);
		Vector2 pos_ScreenSize_LandscapeBottom = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, ScreenOrientation.Landscape);
		// Height needed to show every entry plus 10 spare pixels; with 3 items plus the summary, 4
		// × 80 + 10 = 330.
		float minHeight = mGDPRItemList.Count * mListItemHeight + (2/*SMVerticalListInfo.mDiffSelectItemSizeFront*/+8/*SMVerticalListInfo.mDiffSelectItemSizeBack*/);
		// Space left after 150 pixels of chrome and the top and bottom insets; landscape uses sc.x
		// as its height. If the list fits, the height shrinks to minHeight and that orientation's
		// scroll bar is hidden.
		float portraitHeight = sc.y - 150.0f - (top_off - pos_ScreenSize_PortraitTop.y) - (pos_ScreenSize_PortraitBottom.y - bottom_off);
		float landscapeHeight = sc.x - 150.0f - (top_off - pos_ScreenSize_LandscapeTop.y) - (pos_ScreenSize_LandscapeBottom.y - bottom_off);
		if(minHeight < portraitHeight)
		{
			portraitHeight = minHeight;
			mShowScrollBarP = false;
		}
		if(minHeight < landscapeHeight)
		{
			landscapeHeight = minHeight;
			mShowScrollBarL = false;
		}
		mGDPRListInfo.portrait_height = portraitHeight;
		mGDPRListInfo.landscape_height = landscapeHeight;

		mGDPRList = SMVerticalList.Make(
			gameObject, this, mGDPRListInfo, mGDPRItemList,
			0, 0,
			mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top
		);
		
		// The list calls OnBeforeCreate, then OnCreateItem for each entry, then OnCreateFinish,
		// which selects the first tab and loads its URL.
		mGDPRList.OnCreateItem = OnCreateGDPRItem;
		mGDPRList.OnBeforeCreate = OnBeforeCreateGDPRItem;
		mGDPRList.OnCreateFinish = OnCreateFinishGDPRItem;

		// スクロールバーオフセット
		Vector3 scrollBarOffset = new Vector3(-160f, 0);
		mGDPRList.ScrollBarPositionOffsetPortrait = scrollBarOffset;
		mGDPRList.ScrollBarPositionOffsetLandscape = scrollBarOffset;
		
		// 画面の向きに合わせてレイアウトを調整
		SetLayout(Util.ScreenOrientation);
		
		GameObject webviewObject = Util.CreateGameObject("WebView", this.gameObject);
		mWebViewObject = webviewObject.AddComponent<WebViewObject>();
		mWebViewObject.Init(OnWebViewObjectCallback);
		// Stays hidden until the first page finishes without error.
		mWebViewObject.SetVisibility(false);

		// キー操作用に背景へ BoxCollider を追加
		BoxCollider collider = this.gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, 0, 0);
		collider.size = new Vector3(sc.x, sc.y, 1f);
	}

	/// <summary>
	/// 画面の向きに合わせて、レイアウトを再調整する。
	/// </summary>
	protected virtual void SetLayout(ScreenOrientation o)
	{
		Vector2 sc = Util.LogScreenSize();
		float top_off = sc.y / 2f;
		float bottom_off = -sc.y / 2f;
		float right_off = sc.x / 2f;
		bool isPortrait = true;
		bool showScrollBar = mShowScrollBarP;
		
		// Corners of the usable area in this orientation; the gaps to ±sc/2 are the screen insets.
		Vector2 pos_ScreenSize_topright = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.TopRight, Util.ScreenOrientation);
		Vector2 pos_ScreenSize_bottomleft = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.BottomLeft, Util.ScreenOrientation);
		
		if(o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
		}
		else
		{
			isPortrait = false;
			showScrollBar = mShowScrollBarL;
		}
		
		// リスト系
		if(mFooter != null)
		{
			mFooter.transform.localPosition = new Vector3(0, pos_ScreenSize_bottomleft.y, 0);
		}
		if(mGDPRList != null)
		{
			// Insets of the web area: top 10 plus the top inset, bottom 130 plus the bottom inset
			// (footer), left the list width plus 42 plus the left inset, right 10 plus the right
			// inset.
			float offY = 10f + (top_off - pos_ScreenSize_topright.y);
			float offHeight = 130f + (pos_ScreenSize_bottomleft.y - bottom_off);
			float offX = mGDPRListInfo.portrait_width + 42f + (pos_ScreenSize_bottomleft.x + right_off);
			float offW = 10f + (right_off - pos_ScreenSize_topright.x);
			float scroll_height = mGDPRListInfo.portrait_height;
			if(!isPortrait)
			{
				scroll_height = mGDPRListInfo.landscape_height;
			}
			// Centres the list 40 pixels inside the left inset and top-aligns it offY below the
			// top edge.
			mGDPRList.gameObject.transform.localPosition =
				new Vector3(pos_ScreenSize_bottomleft.x + mGDPRListInfo.portrait_width / 2f + 40f, top_off - (scroll_height / 2f) - offY);
			mGDPRList.gameObject.SetActive(false);			// OnScreenChanged で無効になるかもしれないため
			mGDPRList.gameObject.SetActive(true);			// 横幅の変動に対応するため再 SetActive

			// Until the items exist, the list is not told about orientation or scroll bars.
			if(mListCreated)
			{
				mGDPRList.OnScreenChanged(isPortrait);
				mGDPRList.SetScrollBarDisplay(showScrollBar);
			}

			// Web コントロール類
			Vector2 webSize = new Vector2(sc.x - offX - offW, sc.y - offY - offHeight);
			Vector2 webPos = new Vector2((offX + webSize.x / 2f - (sc.x / 2f)), (offHeight + webSize.y / 2f - (sc.y / 2f)));

			mWebBackground.gameObject.transform.localPosition = webPos;
			mWebBackground.SetDimensions((int)webSize.x, (int)webSize.y);

			SetWebViewMargin(webPos, webSize);
		}
	}

	/// <summary>
	/// Builds one row: a tab sprite, a name label and an invisible pointer button scaled to 130×75
	/// as the tap area. The row index after '@' in the button name is what OnTabPushed parses back.
	/// UIDragScrollView lets drags on the button scroll the list.
	/// </summary>
	void OnCreateGDPRItem(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		UIFont atlasFont = GameMain.LoadFont();
		GDPRListItem bgi = (GDPRListItem)item;

		UIButton button;
		UISprite sprite;
		{
			sprite = Util.CreateSprite("Tab", itemGO.gameObject, mTitleAtlas);
			Util.SetSpriteInfo(sprite, "button_tab", mBaseDepth + 15, Vector3.zero, Vector3.one, false);
			sprite.color = mDefaultColor;
			bgi.mTab = sprite;

			UILabel label = Util.CreateLabel("Name", itemGO, atlasFont);
			Util.SetLabelInfo(label, bgi.mInfo.mName, mBaseDepth + 16, new Vector3(60f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Right);
			label.color = mDefaultColor;
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(92, 55);
			bgi.mName = label;

			string imgstr = "pointer";
			button = Util.CreateJellyImageButton("Tab" + "@" + index, itemGO, mHudAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfoScale(button, imgstr, imgstr, imgstr, mBaseDepth + 17, Vector3.zero, new Vector3(130f, 75f));
			Util.AddImageButtonMessage(button, this, "OnTabPushed", UIButtonMessage.Trigger.OnClick);
			UIDragScrollView scrollview = button.gameObject.AddComponent<UIDragScrollView>();
			scrollview.scrollView = mGDPRList.mListScrollView;
		}

		// Only entries whose kind is not -1 get a checkbox; its check sprite starts hidden and is
		// shown by ToggleCheck.
		if(bgi.mInfo.mKind != -1)
		{
			string imgstr = "button_checkbox";
			button = Util.CreateJellyImageButton("CheckBox" + "@" + index, itemGO, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, imgstr, imgstr, imgstr, mBaseDepth + 18, new Vector3(-46f, 0f, 0f), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnCheckBoxPushed", UIButtonMessage.Trigger.OnClick);

			sprite = Util.CreateSprite("Check", button.gameObject, mTitleAtlas);
			Util.SetSpriteInfo(sprite, "button_check", mBaseDepth + 19, Vector3.zero, Vector3.one, false);
			sprite.enabled = false;	// チェックを非表示
			bgi.mCheck = sprite;
		}
	}

	/// <summary>
	/// Tells the list its orientation before the rows are made; any other orientation value sends
	/// nothing.
	/// </summary>
	public void OnBeforeCreateGDPRItem()
	{
		ScreenOrientation orientation = Util.ScreenOrientation;
		if(orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
		{
			mGDPRList.OnScreenChanged(true);
		}
		else if(orientation == ScreenOrientation.Landscape || orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
		{
			mGDPRList.OnScreenChanged(false);
		}
	}
	
	/// <summary>
	/// Marks the list as built, so SetLayout now passes orientation and scroll-bar state to it.
	/// </summary>
	public void OnCreateFinishGDPRItem()
	{
		mListCreated = true;

		// スクロールバーのレイアウト調整
		SetLayout(Util.ScreenOrientation);

		mSelectedIndex = 0;
		GDPRListItem item = (GDPRListItem)mGDPRItemList[0];
		item.mTab.color = mSelectedColor;
		item.mName.color = mSelectedColor;

		LoadURL(item.mInfo.mURL);
	}

	/// <summary>
	/// A tap on the already selected tab toggles its check; a tap on any other tab only switches to
	/// it.
	/// </summary>
	public void OnTabPushed(GameObject go)
	{
		string[] strs = go.name.Split('@');
		int index = int.Parse(strs[1]);

		if(mSelectedIndex == index)
		{
			ToggleCheck(index);
		}
		else
		{
			ChangeTab(index);
		}
	}

	/// <summary>
	/// Restores the old tab's colours before highlighting the new one, then loads the new tab's
	/// page.
	/// </summary>
	void ChangeTab(int index)
	{
		mGame.PlaySe("SE_POSITIVE", -1);

		// 前の選択分の色を戻す
		GDPRListItem item = (GDPRListItem)mGDPRItemList[mSelectedIndex];
		item.mTab.color = mDefaultColor;
		item.mName.color = mDefaultColor;

		item = (GDPRListItem)mGDPRItemList[index];
		mSelectedIndex = index;
		item.mTab.color = mSelectedColor;
		item.mName.color = mSelectedColor;

		LoadURL(item.mInfo.mURL);
	}

	/// <summary>
	/// Handled like a tab tap, so the first tap on a row that is not selected only switches to it.
	/// </summary>
	public void OnCheckBoxPushed(GameObject go)
	{
		string[] strs = go.name.Split('@');
		int index = int.Parse(strs[1]);

		if(mSelectedIndex == index)
		{
			ToggleCheck(index);
		}
		else
		{
			ChangeTab(index);
		}
	}

	void ToggleCheck(int index)
	{
		GDPRListItem item = (GDPRListItem)mGDPRItemList[index];
		mGame.PlaySe("SE_POSITIVE", -1);
		// mSelected is what CreateAcceptList reports when select-accept is pushed.
		item.mSelected = !item.mSelected;
		item.mCheck.enabled = item.mSelected;
	}

	/// <summary>
	/// The raw message goes to the optional listener first, then drives the state. Trace: LoadURL
	/// sets NONE; onPageStarted gives PROGRESS; onPageFinished returns to NONE and reports (true,
	/// false), and clearing mLoadURLCall makes later navigations report first as false. In ERROR,
	/// finish and error messages are ignored until Reload resets the state.
	/// </summary>
	private void OnWebViewObjectCallback(string message) {
		if(mWebViewMessageCallback != null) {
			mWebViewMessageCallback(message);
		}
		if(string.Compare(CB_Webview_onPageStarted, message) == 0) {
			if(mWebViewState == WEBVIEW_STATE.NONE) {
				mWebViewState = WEBVIEW_STATE.PROGRESS;
			}
		}
		else if(string.Compare(CB_Webview_onPageFinished, message) == 0) {
			if(mWebViewState == WEBVIEW_STATE.PROGRESS || mWebViewState == WEBVIEW_STATE.NONE) {
				mWebViewState = WEBVIEW_STATE.NONE;
				if(mPageMovedCallback != null) {
					mPageMovedCallback(mLoadURLCall, false);
				}
				mLoadURLCall = false;
			}
		}
		else if(string.Compare(CB_Webview_onProgress, message) == 0) {
			if(mWebViewState == WEBVIEW_STATE.PROGRESS) {
			}
		}
		else if(string.Compare(CB_Webview_onError, message) == 0) {
			if(mWebViewState == WEBVIEW_STATE.PROGRESS) {
				mWebViewState = WEBVIEW_STATE.ERROR;
				if(mPageMovedCallback != null) {
					mPageMovedCallback(mLoadURLCall, true);
				}
				mLoadURLCall = false;
			}
		}
		else if(string.Compare(CB_Webview_onClose, message) == 0) {
			// Close and deep-link requests are honoured only while no page load is in progress or
			// failed.
			if(mWebViewState == WEBVIEW_STATE.NONE) {
				mState.Change(STATE.WAIT);
				Close();
			}
		}
		else if(message.StartsWith(CB_Webview_onJson)) {
			if(mWebViewState == WEBVIEW_STATE.NONE)
			{
				// Strips the prefix and passes the rest as the deep-link action; the dialog then
				// closes with mAcceptList left as it is.
				string action = message.Remove(0, CB_Webview_onJson.Length);
				GameMain.Instance.OnDeeplinkAction(action);
				mIsClickDeepLink = true;
				mState.Change(STATE.WAIT);
				Close();
			}
		}
	}

	void LoadURL(string url) {
		LoadURL(url, null);
	}
	/// <summary>
	/// Records the URL and optional fallback and resets the web state so the next start or finish
	/// is tracked as a fresh load.
	/// </summary>
	void LoadURL(string url, string fallback) {
		if(mWebViewObject != null) {
			mLoadURLCall = true;
			mWebViewState = WEBVIEW_STATE.NONE;
			mLoadURL = url;
			mFallbackURL = fallback;
			mWebViewObject.LoadURL(url);
		}
	}
	void Reload() {
		if(mWebViewObject != null) {
			mLoadURLCall = true;
			mWebViewState = WEBVIEW_STATE.NONE;
			mWebViewObject.Reload();
		}
	}
	public void ShowWebview(bool show) {
		if(mWebViewObject != null) {
			mWebViewObject.SetVisibility(show);
		}
	}
	/// <summary>
	/// Turns a centred logical rectangle into device-pixel margins from each edge. With the example
	/// from SetLayout, diffSize is (182, 140), so left is 91+81=172, right 91-81=10, top 70-60=10
	/// and bottom 70+60=130, each converted by ToDevX or ToDevY.
	/// </summary>
	protected void SetWebViewMargin(Vector2 aPos, Vector2 aSize) {
		Vector2 sc = Util.LogScreenSize();
		Vector2 diffSize = new Vector2(sc.x - aSize.x, sc.y - aSize.y);
		int left = (int)(Util.ToDevX(diffSize.x / 2) + Util.ToDevX(aPos.x));
		int top = (int)(Util.ToDevY(diffSize.y / 2) - Util.ToDevY(aPos.y));
		int right = (int)(Util.ToDevX(diffSize.x / 2) - Util.ToDevX(aPos.x));
		int bottom = (int)(Util.ToDevY(diffSize.y / 2) + Util.ToDevY(aPos.y));
		if(mWebViewObject != null)
		{
			mWebViewObject.SetMargins(left, top, right, bottom);
		}
	}

	public override void OnOpenFinished()
	{
		IsOpend = true;
	}

	public override void OnCloseFinished()
	{
		// Receives whatever mAcceptList holds, which stays empty when the dialog is closed from
		// the web page.
		if(mCallback != null)
		{
			mCallback(mAcceptList);
		}
	}

	/// <summary>
	/// Hides the native web view first and ends the connecting state before the base close begins.
	/// </summary>
	public override void Close()
	{
		if(mWebViewObject != null) {
			mWebViewObject.SetVisibility(false);
		}

		mGame.FinishConnecting();

		base.Close();
	}

	/// <summary>
	/// Adds one record per item, skipping the summary at index 0. With isSelected each item's
	/// checkbox decides; otherwise every item gets ret. The date is the one CheckGDPRAccept picked,
	/// the start or the update date. Records are appended, never cleared.
	/// </summary>
	void CreateAcceptList(bool isSelected, bool ret = false)
	{
		for(int i = 1; i < mGDPRItemList.Count; ++i)
		{
			GDPRListItem item = (GDPRListItem)mGDPRItemList[i];
			GDPRAcceptInfo acceptInfo = new GDPRAcceptInfo();
			acceptInfo.mKind = item.mInfo.mKind;
			if(isSelected)
			{
				acceptInfo.mAccept = item.mSelected;
			}
			else
			{
				acceptInfo.mAccept = ret;
			}
			acceptInfo.mDate = item.mInfo.mDate;
			acceptInfo.mAdjustKey = item.mInfo.mAdjustKey;

			mAcceptList.Add(acceptInfo);
		}
	}
	
	/// <summary>
	/// 選択の情報を送信
	/// </summary>
	public void OnSelectAcceptPushed(GameObject go)
	{
		// Ignored unless the dialog is in MAIN and not busy, so a second tap while closing adds no
		// records.
		if(IsBusy)
		{
			return;
		}

		CreateAcceptList(true, false);

		mGame.PlaySe("SE_POSITIVE", -1);

		ShowWebview(false);

		Close();
	}
	/// <summary>
	/// すべて同意の情報を送信
	/// </summary>
	public void OnAllAcceptPushed(GameObject go)
	{
		if(IsBusy)
		{
			return;
		}

		CreateAcceptList(false, true);

		mGame.PlaySe("SE_POSITIVE", -1);

		ShowWebview(false);

		Close();
	}
	/// <summary>
	/// すべて不同意の情報を送信
	/// </summary>
	public void OnAllRejectPushed(GameObject go)
	{
		if(IsBusy)
		{
			return;
		}

		CreateAcceptList(false, false);

		mGame.PlaySe("SE_NEGATIVE", -1);

		ShowWebview(false);

		Close();
	}

	/// <summary>
	/// バックキーが押された
	/// </summary>
	public override void OnBackKeyPress()
	{
		if(IsBusy)
		{
			return;
		}
	}
	
	void OnBackKeyConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if(item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// Reset to MAIN first, because OnAllRejectPushed returns at once while IsBusy holds.
			mState.Reset(STATE.MAIN, true);

			OnAllRejectPushed(null);
		}
		else
		{
			ShowWebview(true);
			mState.Change(STATE.MAIN);
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	private void SetPageMovedCallback(OnPageMoved callback) {
		mPageMovedCallback = callback;
	}

	private void SetWebViewMessageCallback(OnWebViewMessage callback) {
		mWebViewMessageCallback = callback;
	}
	
	/// <summary>
	/// Must be called before BuildDialog, which reads this list to build the rows.
	/// </summary>
	public void SetGDPRInfo(List<GDPRInfo> aList)
	{
		mInfoList = aList;
	}

	/// <summary>
	/// GDPR 同意のチェック
	/// </summary>
	public static List<GDPRInfo> CheckGDPRAccept(GDPRSetting aSetting, PlayerData aPlayer)
	{
		List<GDPRInfo> dstList = new List<GDPRInfo>();

		Dictionary<int, GDPRAcceptInfo> checkDict = aPlayer.GDPRAcceptDict;
		List<GDPRInfo> srcList = aSetting.mList;
		
		long now = DateTimeUtil.DateTimeToUnixTimeStamp(DateTimeUtil.Now(), true);
		for(int i = 0; i < srcList.Count; ++i)
		{
			GDPRInfo srcInfo = srcList[i];
			// 開始時間を超えてないので表示しない
			if(srcInfo.mDate == 0 || now < srcInfo.mDate)
			{
				continue;
			}
			
			int kind = srcInfo.mKind;
			// 個別に押した
			if(kind < 0)
			{
				continue;
			}
			
			bool isUpdateIn = false;
			bool isAdd = false;
			if(checkDict.ContainsKey(kind))
			{
				// 更新日付内
				if(srcInfo.mUpdateDate > 0 && now >= srcInfo.mUpdateDate &&
					srcInfo.mUpdateDate > checkDict[kind].mDate)
				{
					isAdd = true;
					isUpdateIn = true;
				}
				// 開始日付が押した日付より新しいので表示
				else if(srcInfo.mDate > checkDict[kind].mDate)
				{
					isAdd = true;
				}
			}
			else
			{
				isAdd = true;
				if(srcInfo.mUpdateDate > 0 && now >= srcInfo.mUpdateDate)
				{
					isUpdateIn = true;
				}
			}

			if(isAdd)
			{
				GDPRInfo adi = new GDPRInfo();
				adi.mKind = srcInfo.mKind;
				adi.mName = srcInfo.mName;
				adi.mURL = srcInfo.mURL;
				adi.mAdjustKey = srcInfo.mAdjustKey;

				// The copy carries the update date when that triggered it, so the stored record is
				// then newer than both dates.
				if(!isUpdateIn)
				{
					adi.mDate = srcInfo.mDate;
				}
				else
				{
					adi.mDate = srcInfo.mUpdateDate;
				}

				dstList.Add(adi);
			}
		}
		return dstList;
	}

	protected bool IsEqualStatus(STATE state) { return (state == mState.GetStatus()); }
	protected bool IsEqualWebViewStatus(WEBVIEW_STATE state) { return (state == mWebViewState); }

	/// <summary>
	/// On success any open error dialog is closed and the page is shown. On error the page is
	/// hidden and a retry-only dialog opens at depth 150 while the state sits in WAIT.
	/// </summary>
	private void OnGDPRAcceptDialogPageMoved(bool first, bool error) {
		if(!error) {
			if(mErrorDialog != null) {
				mErrorDialog.Close();
			}
			ShowWebview(true);
		}
		else {
			ShowWebview(false);
			GameObject obj = Util.CreateGameObject("ErrorDialog", this.gameObject);
			mErrorDialog = obj.AddComponent<ConfirmDialog>();
			string customDesc = string.Format(Localization.Get("Network_Error_Desc"));
			mErrorDialog.Init(Localization.Get("Network_Error_Title"), customDesc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_ONLY, true, true);
			mErrorDialog.SetClosedCallback(OnErrorDialogClosed);
			mErrorDialog.SetBaseDepth(150);
			mState.Reset(STATE.WAIT, true);
		}
	}
	/// <summary>
	/// Retry reloads the current page, and returning to MAIN makes the buttons work again.
	/// </summary>
	private void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		Reload();
		mErrorDialog = null;
		mState.Change(STATE.MAIN);
	}

}

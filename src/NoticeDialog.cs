/*
 * Shows one page from a list of notice URLs in an embedded web view. On a page with more to follow
 * it adds a Next button; on the last page it adds a check toggle and a Close button. Init sets the
 * mode and the page count, then BuildDialog picks the URL and builds the buttons and the web view.
 * Update loads the URL once the dialog is no longer busy, and callback strings from the web view
 * decide when it is shown. Every close path hides the view, and OnCloseFinished passes the choice
 * and the remaining page count to the callback.
 */
using UnityEngine;
using System.Text;

public class NoticeDialog : DialogBase
{
	// WEBVIEW_STATE
	public enum WEBVIEW_STATE
	{
		NONE,
		PROGRESS,
		ERROR,
	}

	//コールバック文字
	//Webviewエラー
	private const string CB_Webview_onError = "Webview_onError";
	//Webview閉じる
	private const string CB_Webview_onClose = "Webview_onClose";
	//Webview開始
	private const string CB_Webview_onPageStarted = "Webview_onPageStarted";
	//Webview端終了
	private const string CB_Webview_onPageFinished = "Webview_onPageFinished";
	//Webview進行
	private const string CB_Webview_onProgress = "Webview_onProgress";

	// NOTICEフレーム
	public enum MODE
	{
		NOTICE,
		ADV_NOTICE,
		PAGE,
		ADV_PAGE,
	}

	// 選択項目
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE,
	}

	/*
	 * コールバック
	 */
	
	public delegate void OnDialogClosed(SELECT_ITEM i, int page);
	
	public enum STATE
	{
		OPEN,
		CLOSE,
		WAIT,
	}
	
	private SELECT_ITEM mSelectItem;
	
	private WEBVIEW_STATE mWebViewState = WEBVIEW_STATE.NONE;
	
	private MODE mMode = MODE.NOTICE;
	
	private string mURL;

	/// <summary>
	/// Pages left after the current one. BuildDialog decrements it once, so the callback receives
	/// the count still to show.
	/// </summary>
	private int mPageRemaining;

	/// <summary>
	/// Starts in OPEN; Update moves it to WAIT after issuing the load, so the URL is requested only
	/// once.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.OPEN);
	
	private WebViewObject mWebViewObject;

	/// <summary>
	/// Set true by LoadURL and cleared when the page finishes or fails.
	/// </summary>
	private bool mLoadURLCall;
	
	private string mLoadURL;		// 読込中のURL
	
	private string mFallbackURL;	// 読込失敗したときのフォールバックURL

	// WebViewの位置とサイズ
	private Vector2 mWebViewOrign;
	
	private Vector2 mWebViewSize;

	// チェックボタンのコライダー
	private BoxCollider mCollider;
	
	private string mImageName;

	private UIButton mNextButton;
	
	private UIButton mCloseButton;

	private OnDialogClosed mCallback;
	
	// コンストラクタ
	public NoticeDialog()
	{
	}
	
	/// <summary>
	/// True while the check image is shown. The last page starts checked, and OnTogglePushed flips
	/// it.
	/// </summary>
	public bool mCheck_state { get; private set; }

	/*
	 * 初期化
	 */
	public override void Start()
	{
		base.Start();
	}

	/*
	 * 更新
	 */

	public override void Update()
	{
		base.Update();
		
		// 状態毎の処理
		switch (mState.GetStatus()) {
			
		case STATE.OPEN:
			// 開いている最中はボタン押下しない
			if (GetBusy() == false) {

				// URLをロード
				LoadURL(mURL, null);

				mState.Change(STATE.WAIT);
			}
			break;
		case STATE.CLOSE:
			// 閉じている最中はボタン押下しない
			break;
		case STATE.WAIT:
			if (mGame.mBackKeyTrg) {
				OnBackKeyPress();
			}
			break;
		}
		
		mState.Update();
	}

	/*
	 * 初期化
	 */
	public void Init(MODE mode, int page = 0)
	{
		// Must run before BuildDialog. In PAGE and ADV_PAGE, page is the count of pages not yet
		// shown and is used to index the URL array.
		mMode = mode;

		mPageRemaining = page;
	}

	/*
	 * ダイアログの作成
	 */
	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		// 文字列表示
		int idx;
		StringBuilder sbTitle = new StringBuilder();
		string titleText = string.Empty;
		switch (mMode) {
		case MODE.NOTICE:
			// NOTICE starts from the first URL. With 3 URLs the count becomes 3 here and drops to
			// 2 after the decrement, so a Next button is built.
			mPageRemaining = InformationManager.Instance.URL.Length;
			sbTitle.Append (InformationManager.Instance.URL [0]);
			titleText = "Webview_Title";
			break;
		case MODE.ADV_NOTICE:
			mPageRemaining = InformationManager.Instance.Adv_URL.Length;
			sbTitle.Append (InformationManager.Instance.Adv_URL [0]);
			titleText = "Webview_Title";
			break;
		case MODE.PAGE:
			// The index counts from the front. With 3 URLs and page 2, idx is 1, the second URL,
			// and one page remains after it.
			idx = InformationManager.Instance.URL.Length - mPageRemaining;
			sbTitle.Append(InformationManager.Instance.URL[idx]);
			titleText = "Webview_Title";
			break;
		case MODE.ADV_PAGE:
			idx = InformationManager.Instance.Adv_URL.Length - mPageRemaining;
			sbTitle.Append(InformationManager.Instance.Adv_URL[idx]);
			titleText = "Webview_Title";
			break;
		}

		// Zero after this means the current page is the last one, which selects the checkbox
		// layout.
		mPageRemaining--;

		mURL = sbTitle.ToString();

		// 枠
		InitDialogFrame(DIALOG_SIZE.LARGE);
		
		// タイトル
		InitDialogTitle(Localization.Get(titleText));

		if(mPageRemaining != 0){

			//Next.png
			mNextButton = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(mNextButton, "LC_button_next", "LC_button_next", "LC_button_next", 
			                   mBaseDepth + 4, new Vector3(0f, -73f - 285, 0f), Vector3.one);
			Util.AddImageButtonMessage(mNextButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			// WebViewの初期位置とサイズ
			mWebViewOrign = new Vector2(0f, 25f);
			mWebViewSize = new Vector2(530f, 40 * 10.25f);
		} 
		//チェックBOXの項目
		else if(mPageRemaining == 0) {

			// Always starts checked, so the check image is used for the initial button graphic.
			mCheck_state = true;
			if(mCheck_state == true) {
				mImageName = "notice_check";
			} else {
				mImageName = "null";
			}
			
			UIButton button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, mImageName, mImageName, mImageName,
			                        mBaseDepth + 5, new Vector3(-195f, -240f, 0f), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnTogglePushed", UIButtonMessage.Trigger.OnClick);
			
			// Widens the hit area to the right of the check image (center x 115, width 330) so it
			// also covers the label. If the button has no collider, a default one is added
			// instead.
			mCollider = button.GetComponent<BoxCollider>();

			if(mCollider != null){
				mCollider.center = new Vector3(115,0,0);
				mCollider.size = new Vector3(330,62,1);			
			}
			else{
				button.gameObject.AddComponent<BoxCollider>();
			}

			//文章
			string eltmsg = string.Format(Localization.Get("Webview_Checkbox_Desc"));
			UIFont font = GameMain.LoadFont();
			UILabel label = Util.CreateLabel("Checkbox_Desk", button.gameObject, font);
			Util.SetLabelInfo(label, eltmsg, mBaseDepth + 4, new Vector3(40f, 0f, 0f), 26, 0, 0, UIWidget.Pivot.Left);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			
			//チェックボタン画像
			UISprite sprite = Util.CreateSprite("Check", this.gameObject, atlas);
			Util.SetSpriteInfo(sprite, "notice_check_panel",
			                   mBaseDepth + 4, new Vector3(-195f, -240f, 0f), Vector3.one);
			
			//Close.png
			mCloseButton = Util.CreateJellyImageButton("CloseButton", this.gameObject, atlas);
			Util.SetImageButtonInfo(mCloseButton, "LC_button_close", "LC_button_close", "LC_button_close", 
			                        mBaseDepth + 4, new Vector3(0f, -73f -285, 0f), Vector3.one);
			Util.AddImageButtonMessage(mCloseButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			
			// WebViewの初期位置とサイズ
			mWebViewOrign = new Vector2(0f, 25f);
			mWebViewSize = new Vector2(530f, 40 * 10.25f);
		} else {

			// WebViewの初期位置とサイズ
			mWebViewOrign = new Vector2(0f, -20f);
			mWebViewSize = new Vector2(530f, 500f);
			
			// キャンセルボタン作成
			CreateCancelButton("OnNegativePushed");
		}
		
		// WebView
		var webView = Util.CreateGameObject("WebView", this.gameObject);
		// The view stays hidden until onPageFinished arrives. The margins are computed after the
		// size and origin above are set, because UpdateWebViewMargin reads them.
		mWebViewObject = webView.AddComponent<WebViewObject>();
		// WebViewObject初期化、コールバックを受け取るオブジェクトを親のNoticeDialogにする
		mWebViewObject.Init(OnWebViewObjectCallback);
		mWebViewObject.SetVisibility(false);
		// [Spawned External Mode]でビューを作成する
		mWebViewObject.SetExternalSpawnMode(2);
		// WebViewのマージン調整
		UpdateWebViewMargin();


		// Positions the buttons for the current orientation and recomputes the web view margins a
		// second time.
		SetLayout(Util.ScreenOrientation);
	}

	/*
	 * Webviewのコールバック
	 */
	private void OnWebViewObjectCallback(string message)
	{
		// PageStarted moves NONE to PROGRESS and hides the view. PageFinished from NONE or
		// PROGRESS returns to NONE and shows it. An error only counts during PROGRESS and leaves
		// ERROR, which blocks later finish messages until the next LoadURL resets the state. A
		// close request from the view is honoured only in NONE.
		if (string.Compare(CB_Webview_onPageStarted, message) == 0) {
			// 状態変更
			if (mWebViewState == WEBVIEW_STATE.NONE) {
				mWebViewState = WEBVIEW_STATE.PROGRESS;
				// WebView非表示
				if (mWebViewObject != null) {
					mWebViewObject.SetVisibility(false);
				}
			}
		} else if (string.Compare(CB_Webview_onPageFinished, message) == 0) {
			// 状態変更
			if ((mWebViewState == WEBVIEW_STATE.PROGRESS) || (mWebViewState == WEBVIEW_STATE.NONE)) {
				mWebViewState = WEBVIEW_STATE.NONE;
				// WebView表示
				if (mWebViewObject != null) {
					mWebViewObject.SetVisibility(true);
				}
				mLoadURLCall = false;
			}
		} else if (string.Compare(CB_Webview_onProgress, message) == 0) {
			// Webview Webロード進行状況
			if (mWebViewState == WEBVIEW_STATE.PROGRESS) {

			}
		} else if (string.Compare(CB_Webview_onError, message) == 0) {
			// Webview Webエラー
			if (mWebViewState == WEBVIEW_STATE.PROGRESS) {
				mWebViewState = WEBVIEW_STATE.ERROR;
				// WebView非表示
				if (mWebViewObject != null) {
					mWebViewObject.SetVisibility(false);
				}
				mLoadURLCall = false;
			}
		} else if (string.Compare(CB_Webview_onClose, message) == 0) {
			// Webview 閉じる
			if (mWebViewState == WEBVIEW_STATE.NONE) {
				// WebViewダイアログを閉じる
				Close();
			}
		} else {
		}
	}

	/*
	 * WebViewのマージン調整
	 *  Android,iOS両方をサポートして、それぞれのディスエーやが変形しても
	 *  ディスプレイ中央にwebViewが正しく表示されるようにする
	 *  
	 */
	private void UpdateWebViewMargin()
	{
		// Margins centre the view and then shift it by the origin. Example: a logical height of
		// 1136 and a view height of 410 leave 726, half is 363; an origin y of 25 gives top 338
		// and bottom 388 before ToDevY converts them, moving the view up 25.
		Vector2 screenSize = Util.LogScreenSize();
		// WebViewサイズとの差分
		Vector2 sizeSub = new Vector2(screenSize.x-mWebViewSize.x,
		                              screenSize.y-mWebViewSize.y);
		// 差分/2+webViewOrignが左上座標
		var mL = (int)(Util.ToDevX(sizeSub.x / 2f) + Util.ToDevX(mWebViewOrign.x));
		var mT = (int)(Util.ToDevY(sizeSub.y / 2f) - Util.ToDevY(mWebViewOrign.y));
		// 右下座標
		var mR = (int)(Util.ToDevX(sizeSub.x / 2f) - Util.ToDevX(mWebViewOrign.x));
		var mB = (int)(Util.ToDevY(sizeSub.y / 2f) + Util.ToDevY(mWebViewOrign.y));
		// WebViewObjectのmarginに設定する
		mWebViewObject.SetMargins(mL, mT, mR, mB);
	}

	/*
	 * ページロード
	 */
	private void LoadURL(string url, string fallback)
	{
		// Does nothing if the web view was never created. Resetting the state to NONE lets the
		// next started and finished messages apply, even after an error.
		if (mWebViewObject != null) {
			mLoadURLCall = true;
			mWebViewState = WEBVIEW_STATE.NONE;
			mLoadURL = url;
			mFallbackURL = fallback;
			mWebViewObject.LoadURL(url);
		}
	}
	
	/*
	 * スクリーンの向きが変わったとき
	 */
	public override void OnScreenChanged(ScreenOrientation o)
	{
		// 画面が切り替わったとき
		if (GetBusy() == false) {
			// 画面解像度に従って、レイアウト調整(WebViewのマージン調整含む)
			SetLayout(o);
		}
	}


	/*
	 * WebViewのレイアウト調整
	 */
	private void SetLayout(ScreenOrientation o)
	{
		// 縦向きのとき
		if ((o == ScreenOrientation.Portrait) || (o == ScreenOrientation.PortraitUpsideDown)) {
			// Portrait puts the Next or Close button bottom centre at y -358. Landscape moves it
			// to the right side at (390, -230). Other orientations leave the buttons where they
			// are but still update the margins.
			if (mNextButton != null) {
				mNextButton.transform.localPosition = new Vector3(0f, -73f - 285, 0f);
			}
			if (mCloseButton != null) {
				mCloseButton.transform.localPosition = new Vector3(0f, -73f -285, 0f);
			}
		} else if ((o == ScreenOrientation.LandscapeLeft) || (o == ScreenOrientation.LandscapeRight)) {
			
			if (mNextButton != null) {
				mNextButton.transform.localPosition = new Vector3(390f, -230f, 0f);
			}
			if (mCloseButton != null) {
				mCloseButton.transform.localPosition = new Vector3(390f, -230f, 0f);
			}
		}

		// WebViewのマージン調整
		UpdateWebViewMargin();

	}
	
	//トグルボタンをタップした際の反応(チェックマークを表示)
	public void OnTogglePushed(GameObject go)
	{
		// Swaps the button graphic between "notice_check" and "null" by image name, then
		// re-applies the same hit-area values used in BuildDialog.
		mCheck_state = !mCheck_state;
		
		if(mCheck_state == true) {
			mImageName = "notice_check";
		} else {
			mImageName = "null";
		}
		
		Util.SetImageButtonGraphic(go.GetComponent<UIButton>(), mImageName, mImageName, mImageName);
		
		if(mCollider != null) {
			mCollider.center = new Vector3(115,0,0);
			mCollider.size = new Vector3(330,62,1);
		}
	}

	/*
	 * 開き終わった時
	 */
	public override void OnOpenFinished()
	{
	}

	/*
	 * 閉じ終わった時
	 */
	public override void OnCloseFinished()
	{
		// コールバック通知
		if (mCallback != null) {
			// Reports the chosen item and the pages still remaining. That count is the form Init
			// takes for the PAGE modes.
			mCallback(mSelectItem, mPageRemaining);
		}

		// ゲームオブジェクト破棄
		Destroy(gameObject);
	}

	/*
	 * 戻るキーが押された
	 */
	public override void OnBackKeyPress()
	{
		// The back key acts like the negative choice, and Update only forwards it in WAIT.
		OnNegativePushed(null);
	}
	
	/*
	 * イエスボタンが押された
	 */
	public void OnPositivePushed(GameObject go)
	{
		// Ignored while busy so taps during the open or close animation do nothing. Both Next and
		// Close route here, so either gives POSITIVE.
		if (GetBusy() == false) {
			mGame.PlaySe("SE_POSITIVE", -1);
			// 選択項目
			mSelectItem = SELECT_ITEM.POSITIVE;

			// WebView非表示
			if (mWebViewObject != null) {
				mWebViewObject.SetVisibility(false);
			}

			// ダイアログを閉じる
			Close();

		}
	}

	/*
	 * ノーボタンが押された
	 */
	public void OnNegativePushed(GameObject go)
	{
		// Same flow as the positive handler, but it records NEGATIVE and plays the negative sound.
		if (GetBusy() == false) {
			mGame.PlaySe("SE_NEGATIVE", -1);
			// 選択項目
			mSelectItem = SELECT_ITEM.NEGATIVE;

			// WebView非表示
			if (mWebViewObject != null) {
				mWebViewObject.SetVisibility(false);
			}

			// ダイアログを閉じる
			Close();

		}
	}

	/*
	 * OKが押された時のコールバックを設定
	 */
	public void SetCallback(OnDialogClosed callback)
	{
		// Stores the single callback invoked from OnCloseFinished. Setting it again replaces the
		// previous one.
		mCallback = callback;
	}
}

/*
 * Shows a full-screen dialog with a title strip, an optional back button and an embedded
 * WebViewObject beneath them. BuildDialog creates the sprites and the web view. SetLayout then
 * places them from the logical screen size and turns the strip height into pixel margins for the
 * native view. LoadURL and Reload reset the web view state, and the string messages arriving in
 * OnWebViewObjectCallback move it between NONE, PROGRESS and ERROR and report each finished or
 * failed page through NotifyPageMoved. Visibility is kept separately in mShowWebview so
 * ResumeState can restore it later.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	WebViewDialog.cs
	@brief	画面いっぱいのウェブページのダイアログ。上に題の帯と戻るボタンを置き、
			その下にウェブビュー(WebViewObject)を出す。ページの読み込みが終わる(または失敗する)と
			SetPageMovedCallback の関数に知らせる。ウェブビューは UI の上に描かれるので、
			読み込み中と閉じる時は隠す。
*/
//------------------------------------------------------------------------------
public class WebViewDialog : DialogBase
{
	// ダイアログの状態
	public enum STATE
	{
		OPEN,
		MAIN,
		CLOSE,
	}

	// ウェブビューの状態
	public enum WEBVIEW_STATE
	{
		NONE,
		PROGRESS,
		ERROR,
	}

	// ウェブビューの大きさの決め方
	public enum WEBVIEW_TYPE
	{
		// 題の帯の下から、画面の高さの rate までを使う(横は画面いっぱい)
		ADJUST_MIN_WIDTH_VERTICAL_RATE,
	}

	// ページのリンクを外のブラウザで開くか(WebViewObject.SetExternalSpawnMode の値)
	public enum EXTERNAL_SPAWN_MODE
	{
		NONE = 0,
		SPAWN_AT_OUT_OF_DOMAIN = 2,
	}

	public delegate void OnDialogClosed();
	// first: ダイアログで初めてのページ、error: 読み込みに失敗した
	public delegate void OnPageMoved(bool first, bool error);

	// ウェブビューのコールバックの文字
	private const string CB_Webview_onError = "Webview_onError";
	private const string CB_Webview_onClose = "Webview_onClose";
	private const string CB_Webview_onPageStarted = "Webview_onPageStarted";
	private const string CB_Webview_onPageFinished = "Webview_onPageFinished";

	// 題の帯の高さ
	private const int TITLE_BAR_HEIGHT = 90;

	public string Title { get; set; }
	// 戻るボタンを出さない
	public bool IsInvisibleCancel { get; set; }

	protected UISprite mTitleBarL;
	protected UISprite mTitleBarR;
	protected UILabel mTitleLabel;
	protected UIButton mCancelButton;
	protected UISprite mBackGround;
	// 画面の上端と下端の、アンカーからのずれ(CalculateAnchorPos が求める)
	protected Vector3 mAnchorTopPos = Vector3.zero;
	protected Vector3 mAnchorBottomPos = Vector3.zero;
	// 画面の向きが変わった時に SetLayout がウェブビューの余白も直すか
	protected bool RemarginInLayout { get; set; }
	// ページからゲームの中へのリンクが選ばれた
	protected bool mIsClickDeepLink = false;

	protected WebViewObject mWebViewObject;
	private WEBVIEW_STATE mWebViewState = WEBVIEW_STATE.NONE;
	private float mWebViewRate = 1f;
	private EXTERNAL_SPAWN_MODE mSpawnMode = EXTERNAL_SPAWN_MODE.NONE;
	private Color mBackGroundColor = Color.white;
	private string mLoadURL;
	private bool mFirstPage = true;
	private bool mShowWebview = false;
	private OnDialogClosed mCallback;
	private OnPageMoved mPageMovedCallback;

	public WebViewDialog()
	{
		Title = string.Empty;
		RemarginInLayout = true;
	}

	// 背景の色を決める
	public void Init(Color back_ground_color)
	{
		mBackGroundColor = back_ground_color;
	}

	// 開き終わった(ページを読める)
	public bool IsOpend
	{
		get { return IsEqualStatus(STATE.MAIN); }
	}

	public bool IsBusy
	{
		get { return GetBusy(); }
	}

	/// <summary>
	/// Maps the base state machine onto three dialog states: INIT and OPEN count as OPEN, CLOSE,
	/// AFTER_CLOSE and WAIT as CLOSE, and every other base state as MAIN, so IsOpend turns true
	/// only after the base state leaves those five.
	/// </summary>
	protected bool IsEqualStatus(STATE state)
	{
		switch (mBaseState.GetStatus())
		{
		case BASE_STATE.INIT:
		case BASE_STATE.OPEN:
			return state == STATE.OPEN;
		case BASE_STATE.CLOSE:
		case BASE_STATE.AFTER_CLOSE:
		case BASE_STATE.WAIT:
			return state == STATE.CLOSE;
		default:
			return state == STATE.MAIN;
		}
	}

	protected bool IsEqualWebViewStatus(WEBVIEW_STATE state)
	{
		return mWebViewState == state;
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetPageMovedCallback(OnPageMoved callback)
	{
		mPageMovedCallback = callback;
	}

	/// <summary>
	/// The mode is stored so BuildDialog can apply it to a web view created later; if the view
	/// already exists, it gets the enum's integer (0 or 2) at once.
	/// </summary>
	public void SetExternalSpawnMode(EXTERNAL_SPAWN_MODE mode)
	{
		mSpawnMode = mode;
		if (mWebViewObject != null)
		{
			mWebViewObject.SetExternalSpawnMode((int)mode);
		}
	}

	// 決め方は ADJUST_MIN_WIDTH_VERTICAL_RATE しかないので、割合だけを覚える
	protected void SetWebViewType(WEBVIEW_TYPE type, float rate)
	{
		// Clamp01 keeps the fraction in 0..1, so 1.4 becomes 1 and -0.2 becomes 0, and
		// SetWebViewMargin never computes a negative height from it.
		mWebViewRate = Mathf.Clamp01(rate);
	}

	//--------------------------------------------------------------
	// 作成
	//--------------------------------------------------------------
	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		// Must run before the SetLayout call at the end, which reads mAnchorTopPos for the strip
		// and web view positions.
		CalculateAnchorPos();

		// 位置と背景の大きさは最後の SetLayout が決める
		mBackGround = Util.CreateSprite("BackGround", gameObject, atlas);
		Util.SetSpriteInfo(mBackGround, "instruction_panel", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mBackGround.type = UIBasicSprite.Type.Sliced;
		mBackGround.color = mBackGroundColor;

		// 題の帯(左右対称の2枚)
		mTitleBarR = Util.CreateSprite("TitleBarR", gameObject, atlas);
		Util.SetSpriteInfo(mTitleBarR, "menubar_frame", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.TopLeft);
		mTitleBarR.height = TITLE_BAR_HEIGHT;
		mTitleBarL = Util.CreateSprite("TitleBarL", gameObject, atlas);
		// The left strip is the same sprite mirrored by an x scale of -1 with a top-left pivot, so
		// it extends leftward while the right one extends rightward.
		Util.SetSpriteInfo(mTitleBarL, "menubar_frame", mBaseDepth + 2, Vector3.zero, new Vector3(-1f, 1f, 1f), false, UIWidget.Pivot.TopLeft);
		mTitleBarL.height = TITLE_BAR_HEIGHT;

		mTitleLabel = Util.CreateLabel("Title", gameObject, font);
		Util.SetLabelInfo(mTitleLabel, Title, mBaseDepth + 3, Vector3.zero, 36, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(mTitleLabel);

		if (!IsInvisibleCancel)
		{
			mCancelButton = Util.CreateJellyImageButton("ButtonCancel", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(mCancelButton, "button_return", "button_return", "button_return", mBaseDepth + 4, Vector3.zero, Vector3.one);
			// The button reaches OnCancelPushed by its name as a string, so renaming that method
			// silently breaks the back button.
			Util.AddImageButtonMessage(mCancelButton, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		}

		GameObject webView = Util.CreateGameObject("WebView", gameObject);
		mWebViewObject = webView.AddComponent<WebViewObject>();
		// Every web view message, from page start to close, arrives as a string in
		// OnWebViewObjectCallback.
		mWebViewObject.Init(OnWebViewObjectCallback);
		// 最初のページが読み終わるまで隠す
		mWebViewObject.SetVisibility(false);
		mWebViewObject.SetExternalSpawnMode((int)mSpawnMode);

		SetLayout(Util.ScreenOrientation);
	}

	// 画面の上端と下端のずれ。この版の画面には切り欠きがないので 0
	protected void CalculateAnchorPos()
	{
		mAnchorTopPos = Vector3.zero;
		mAnchorBottomPos = Vector3.zero;
	}

	//--------------------------------------------------------------
	// レイアウト
	//--------------------------------------------------------------
	protected virtual void SetLayout(ScreenOrientation o)
	{
		Vector2 screenSize = Util.LogScreenSize();
		// Half the logical height plus the top anchor offset; with a logical height of 1136 and no
		// offset, the strips' top edges sit at y=568.
		float top = screenSize.y * 0.5f + mAnchorTopPos.y;
		if (mBackGround != null)
		{
			mBackGround.SetDimensions((int)screenSize.x, (int)screenSize.y);
		}
		if (mTitleBarR != null)
		{
			// With the x offsets of -2 and 2 in opposite directions, the two mirrored halves
			// overlap by four units at the centre.
			mTitleBarR.transform.localPosition = new Vector3(-2f, top, 0f);
		}
		if (mTitleBarL != null)
		{
			mTitleBarL.transform.localPosition = new Vector3(2f, top, 0f);
		}
		if (mTitleLabel != null)
		{
			// The label and the back button are centred vertically in the strip, 45 units below
			// its top edge.
			mTitleLabel.transform.localPosition = new Vector3(0f, top - TITLE_BAR_HEIGHT * 0.5f, 0f);
		}
		if (mCancelButton != null)
		{
			mCancelButton.transform.localPosition = new Vector3(-screenSize.x * 0.5f + 50f, top - TITLE_BAR_HEIGHT * 0.5f, 0f);
		}
		if (RemarginInLayout)
		{
			// Passes the strip height as a negative distance from the top edge, e.g. -90 with no
			// anchor offset.
			SetWebViewMargin(-TITLE_BAR_HEIGHT - mAnchorTopPos.y, screenSize);
		}
	}

	// ウェブビューの余白を決める。top は上端から下へのウェブビューの上の位置(下向きが負)、
	// 高さは SetWebViewType の割合
	protected void SetWebViewMargin(float top, Vector2 screenSize)
	{
		if (mWebViewObject == null || screenSize.y <= 0f)
		{
			return;
		}
		// Converts logical units to device pixels: a logical height of 1136 on a 2272-pixel screen
		// gives a scale of 2, so the 90-unit strip becomes a 180-pixel top margin.
		float scale = Screen.height / screenSize.y;
		float height = screenSize.y * mWebViewRate;
		float topMargin = Mathf.Max(0f, -top);
		// Whatever lies below rate times the height is left out: rate 1 gives 0, rate 0.8 on a
		// height of 1000 gives 200.
		float bottomMargin = Mathf.Max(0f, screenSize.y - height);
		// Keeps the two margins within the screen: with top 90 and rate 0.05 of 1000, bottom is
		// 950 and the sum 1040, so bottom drops to 910.
		if (topMargin + bottomMargin > screenSize.y)
		{
			bottomMargin = Mathf.Max(0f, screenSize.y - topMargin);
		}
		mWebViewObject.SetMargins(0, (int)(topMargin * scale), 0, (int)(bottomMargin * scale));
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		// Layout is skipped while GetBusy reports busy.
		if (!GetBusy())
		{
			SetLayout(o);
		}
	}

	//--------------------------------------------------------------
	// ウェブビュー
	//--------------------------------------------------------------
	public void LoadURL(string url)
	{
		if (mWebViewObject == null)
		{
			return;
		}
		// Resetting to NONE lets the next onPageStarted move to PROGRESS and stops an earlier
		// ERROR from swallowing this load's onPageFinished.
		mWebViewState = WEBVIEW_STATE.NONE;
		mLoadURL = url;
		mWebViewObject.LoadURL(url);
	}

	public void Reload()
	{
		if (mWebViewObject == null)
		{
			return;
		}
		mWebViewState = WEBVIEW_STATE.NONE;
		// With no URL loaded yet, Reload only resets the state.
		if (!string.IsNullOrEmpty(mLoadURL))
		{
			mWebViewObject.LoadURL(mLoadURL);
		}
	}

	public void ShowWebview(bool show)
	{
		mShowWebview = show;
		if (mWebViewObject != null)
		{
			mWebViewObject.SetVisibility(show);
		}
	}

	// 他のダイアログから戻った時に、ウェブビューを前の見え方に戻す
	public void ResumeState()
	{
		if (mWebViewObject != null)
		{
			// The view reappears only if it was last asked to show and the page is neither loading
			// nor failed.
			mWebViewObject.SetVisibility(mShowWebview && mWebViewState == WEBVIEW_STATE.NONE);
		}
	}

	private void OnWebViewObjectCallback(string message)
	{
		if (message == CB_Webview_onPageStarted)
		{
			if (mWebViewState == WEBVIEW_STATE.NONE)
			{
				mWebViewState = WEBVIEW_STATE.PROGRESS;
			}
		}
		else if (message == CB_Webview_onPageFinished)
		{
			// After an error, a later onPageFinished is ignored, so a failed load is reported
			// once, as an error; only LoadURL or Reload clears ERROR.
			if (mWebViewState != WEBVIEW_STATE.ERROR)
			{
				mWebViewState = WEBVIEW_STATE.NONE;
				NotifyPageMoved(false);
			}
		}
		else if (message == CB_Webview_onError)
		{
			mWebViewState = WEBVIEW_STATE.ERROR;
			NotifyPageMoved(true);
		}
		else if (message == CB_Webview_onClose)
		{
			// A close request from the page is ignored while the dialog is busy.
			if (!GetBusy())
			{
				Close();
			}
		}
	}

	// 呼び出し元がないときは自分で見せる(失敗したら隠す)
	private void NotifyPageMoved(bool error)
	{
		// first is true only for the first report in the dialog's life, whether that page
		// succeeded or failed.
		bool first = mFirstPage;
		mFirstPage = false;
		if (mPageMovedCallback != null)
		{
			mPageMovedCallback(first, error);
		}
		else
		{
			ShowWebview(!error);
		}
	}

	//--------------------------------------------------------------
	// 閉じる
	//--------------------------------------------------------------
	public override void Close()
	{
		// This also clears mShowWebview, so a later ResumeState keeps the view hidden.
		ShowWebview(false);
		base.Close();
	}

	public virtual void OnCancelPushed(GameObject go)
	{
		// The busy check also guards the back key, since OnBackKeyPress forwards here with a null
		// object.
		if (GetBusy())
		{
			return;
		}
		mGame.PlaySe("SE_NEGATIVE", -1);
		Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	/// <summary>
	/// Runs after the base close finishes, so the closed callback fires once the dialog is fully
	/// closed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback();
		}
	}
}

/*
 * Shows a large help dialog whose body is a native web view loading the URL passed to Init, and
 * reports which button closed it. BuildDialog creates the web view hidden and places it by screen
 * margins. Update waits in OPEN until the base dialog stops being busy, then loads the URL once
 * and moves to WAIT, where the back key acts as cancel. String messages from the web view drive a
 * NONE/PROGRESS/ERROR state that reveals the view only after a page finishes. Closing hides the
 * view, and OnCloseFinished passes the choice to the callback set by SetCallback before destroying
 * the object.
 */
using System;
using UnityEngine;

public class SPDailyDialog : DialogBase
{
	public delegate void OnDialogClosed(SPDailyDialog.SELECT_ITEM i);

	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE
	}

	public enum STATE
	{
		OPEN,
		CLOSE,
		WAIT
	}

	public enum WEBVIEW_STATE
	{
		NONE,
		PROGRESS,
		ERROR
	}

	private const string CB_Webview_onError = "Webview_onError";

	private const string CB_Webview_onClose = "Webview_onClose";

	private const string CB_Webview_onPageStarted = "Webview_onPageStarted";

	private const string CB_Webview_onPageFinished = "Webview_onPageFinished";

	private const string CB_Webview_onProgress = "Webview_onProgress";

	private SPDailyDialog.SELECT_ITEM mSelectItem;

	private SPDailyDialog.WEBVIEW_STATE mWebViewState;

	/// <summary>
	/// Starts in OPEN so that the first non-busy Update starts the page load; after that the dialog
	/// stays in WAIT.
	/// </summary>
	private StatusManager<SPDailyDialog.STATE> mState = new StatusManager<SPDailyDialog.STATE>(SPDailyDialog.STATE.OPEN);

	private string mURL;

	private WebViewObject mWebViewObject;

	/// <summary>
	/// Set by LoadURL and cleared when the page finishes or fails.
	/// </summary>
	private bool mLoadURLCall;

	private string mLoadURL;

	private string mFallbackURL;

	private Vector2 mWebViewOrign;

	private Vector2 mWebViewSize;

	private SPDailyDialog.OnDialogClosed mCallback;

	public SPDailyDialog()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// OPEN loads the page and WAIT handles the back key; CLOSE does nothing here.
		SPDailyDialog.STATE state = this.mState.GetStatus();
		if (state != SPDailyDialog.STATE.OPEN)
		{
			if (state != SPDailyDialog.STATE.CLOSE)
			{
				if (state == SPDailyDialog.STATE.WAIT)
				{
					if (this.mGame.mBackKeyTrg)
					{
						this.OnBackKeyPress();
					}
				}
			}
		}
		else if (!base.GetBusy())
		{
			// Init must have set mURL before this runs. No fallback URL is given.
			this.LoadURL(this.mURL, null);
			this.mState.Change(SPDailyDialog.STATE.WAIT);
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		string titleKey = "SeasonEvent_HowTo";
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		base.InitDialogTitle(Localization.Get(titleKey), null, null, 0, 0);
		// Offset and size are in the same units as Util.LogScreenSize and feed only the margin
		// calculation.
		this.mWebViewOrign = new Vector2(0f, -20f);
		this.mWebViewSize = new Vector2(530f, 500f);
		this.CreateCancelButton("OnNegativePushed");
		GameObject webViewGameObject = Util.CreateGameObject("WebView", base.gameObject);
		this.mWebViewObject = webViewGameObject.AddComponent<WebViewObject>();
		this.mWebViewObject.Init(new Action<string>(this.OnWebViewObjectCallback));
		// Stays hidden until an onPageFinished message shows it.
		this.mWebViewObject.SetVisibility(false);
		this.UpdateWebViewMargin();
	}

	public void Init(string url)
	{
		this.mURL = url;
	}

	private void OnWebViewObjectCallback(string message)
	{
		// onPageStarted moves NONE to PROGRESS and keeps the view hidden while loading.
		if (0 == string.Compare(SPDailyDialog.CB_Webview_onPageStarted, message))
		{
			if (SPDailyDialog.WEBVIEW_STATE.NONE == this.mWebViewState)
			{
				this.mWebViewState = SPDailyDialog.WEBVIEW_STATE.PROGRESS;
				if (null != this.mWebViewObject)
				{
					this.mWebViewObject.SetVisibility(false);
				}
			}
		}
		else if (0 == string.Compare(SPDailyDialog.CB_Webview_onPageFinished, message))
		{
			// A finish while in ERROR is ignored, so a failed page stays hidden.
			if (SPDailyDialog.WEBVIEW_STATE.PROGRESS == this.mWebViewState || SPDailyDialog.WEBVIEW_STATE.NONE == this.mWebViewState)
			{
				this.mWebViewState = SPDailyDialog.WEBVIEW_STATE.NONE;
				if (null != this.mWebViewObject)
				{
					this.mWebViewObject.SetVisibility(true);
				}
				this.mLoadURLCall = false;
			}
		}
		else if (0 == string.Compare(SPDailyDialog.CB_Webview_onProgress, message))
		{
			if (SPDailyDialog.WEBVIEW_STATE.PROGRESS == this.mWebViewState)
			{
				;
			}
		}
		else if (0 == string.Compare(SPDailyDialog.CB_Webview_onError, message))
		{
			// Only an error during PROGRESS counts; the view is hidden again.
			if (SPDailyDialog.WEBVIEW_STATE.PROGRESS == this.mWebViewState)
			{
				this.mWebViewState = SPDailyDialog.WEBVIEW_STATE.ERROR;
				if (null != this.mWebViewObject)
				{
					this.mWebViewObject.SetVisibility(false);
				}
				this.mLoadURLCall = false;
			}
		}
		else if (0 == string.Compare(SPDailyDialog.CB_Webview_onClose, message) && SPDailyDialog.WEBVIEW_STATE.NONE == this.mWebViewState)
		{
			base.Close();
		}
	}

	private void UpdateWebViewMargin()
	{
		if (null != this.mWebViewObject)
		{
			Vector2 screenSize = Util.LogScreenSize();
			// Example: if the log screen is 640x960, the spare space is (110, 460), so the centred
			// halves are 55 and 230.
			Vector2 spareSize = new Vector2(screenSize.x - this.mWebViewSize.x, screenSize.y - this.mWebViewSize.y);
			// Each margin is half the spare space in device units; the converted origin is added
			// on the left and bottom and subtracted on the top and right. The int cast truncates.
			int leftMargin = (int)(Util.ToDevX(spareSize.x / 2f) + Util.ToDevX(this.mWebViewOrign.x));
			int topMargin = (int)(Util.ToDevY(spareSize.y / 2f) - Util.ToDevY(this.mWebViewOrign.y));
			int rightMargin = (int)(Util.ToDevX(spareSize.x / 2f) - Util.ToDevX(this.mWebViewOrign.x));
			int bottomMargin = (int)(Util.ToDevY(spareSize.y / 2f) + Util.ToDevY(this.mWebViewOrign.y));
			this.mWebViewObject.SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
		}
	}

	private void LoadURL(string url, string fallback)
	{
		if (null != this.mWebViewObject)
		{
			this.mLoadURLCall = true;
			// Resets to NONE so that the next onPageStarted can enter PROGRESS.
			this.mWebViewState = SPDailyDialog.WEBVIEW_STATE.NONE;
			this.mLoadURL = url;
			this.mFallbackURL = fallback;
			this.mWebViewObject.LoadURL(url);
		}
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// If the page's close message closed the dialog, no button set mSelectItem, so it keeps
		// its default value, POSITIVE.
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key behaves exactly like the cancel button.
		this.OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while the base dialog reports busy.
		if (!base.GetBusy())
		{
			this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
			this.mSelectItem = SPDailyDialog.SELECT_ITEM.POSITIVE;
			if (null != this.mWebViewObject)
			{
				this.mWebViewObject.SetVisibility(false);
			}
			base.Close();
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (!base.GetBusy())
		{
			this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
			this.mSelectItem = SPDailyDialog.SELECT_ITEM.NEGATIVE;
			if (null != this.mWebViewObject)
			{
				this.mWebViewObject.SetVisibility(false);
			}
			base.Close();
		}
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		// Margins depend on the screen size, so they are recomputed when the orientation changes.
		this.UpdateWebViewMargin();
	}

	public void SetCallback(SPDailyDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}

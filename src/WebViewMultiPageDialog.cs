/*
 * Shows one web page of a sequence of pages in a dialog, and reports to listeners how it was
 * closed and how many pages remain. Init stores the title, page count and URL, and resets the load
 * state. BuildDialog takes one page off the count. It then builds either a single "next" button,
 * or, on the last page, a checkbox with a close button, and sizes the web view to the space above
 * them. The URL is loaded once: Update moves the load state from NONE to CHANGE, and LateUpdate
 * loads the page when the dialog is not busy. On close, every listener gets the chosen item and
 * the remaining count, and the object is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public sealed class WebViewMultiPageDialog : WebViewDialog
{
	/// <summary>
	/// Passed to listeners on close. It stays NEGATIVE unless OnPositivePushed runs.
	/// </summary>
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE
	}
	
	/// <summary>
	/// Used as an index into CHECK_IMAGE_NAME: ON selects entry 0 and OFF selects entry 1.
	/// </summary>
	private enum CHECK_STATE : byte
	{
		ON,
		OFF
	}
	
	/// <summary>
	/// Load state for the URL. NONE waits for Update, CHANGE waits for LateUpdate, and FINISHED
	/// means the URL was loaded, so it loads at most once per Init.
	/// </summary>
	private enum CHANGE_STATE
	{
		NONE,
		CHANGE,
		FINISHED
	}

	/// <summary>
	/// A concrete subclass is needed because the two-argument UnityEvent is abstract.
	/// </summary>
	private sealed class CallbackInfo : UnityEvent<SELECT_ITEM, int> {}
	
	private const float WEB_VIEW_SEPARATE_HEIGHT = 35.0f;
	public const float BOTTOM_UI_OFFSET = 13.0f;
	/// <summary>
	/// Page count given to Init, decremented once in BuildDialog. ClosePage, cancel and a deep-link
	/// close set it to 0. Listeners receive it as their int argument.
	/// </summary>
	private int        mPageRemaining  = 0;
	private BoxCollider mCollider      = null;
	private string mURL                = null;
	private UIButton mButton           = null;
	private UIButton mCheckButton      = null;
	private UISprite mCheckSprite      = null;
	private UISprite mBottomBarL       = null;
	private UISprite mBottomBarR       = null;
	/// <summary>
	/// Height in pixels reserved below the web view. It is computed once in BuildDialog and reused
	/// by SetLayout.
	/// </summary>
	private float    mMarginOffset     = 0.0f;
	private bool     mHaveOtherPage    = false;
	private readonly string[]  CHECK_IMAGE_NAME = { "notice_check", "null" };
	/// <summary>
	/// Each Vector4 packs x and y as a position and z and w as a width and height. CHECK_POSITION's
	/// z and w size the checkbox collider.
	/// </summary>
	private readonly Vector4 CHECK_POSITION     = new Vector4(-143.0f, 158.0f, 330.0f, 62.0f);
	private readonly Vector4 BUTTON_POSITION    = new Vector4(   0.0f,  60.0f, 180.0f, 84.0f);
	private CallbackInfo mMultiPageCallback   = new CallbackInfo();
	
	private SELECT_ITEM mSelectItem = SELECT_ITEM.NEGATIVE;

    /******************************************************************************/
    /* StatusManager                                                              */
    /******************************************************************************/
	private StatusManager<CHANGE_STATE> mChangeStatus = new StatusManager<CHANGE_STATE>( CHANGE_STATE.NONE );


	/// <summary>
	/// Set true when the last-page checkbox is built, and flipped by OnTogglePushed.
	/// </summary>
	public bool IsCheckState          { get; private set; } = false;
	/// <summary>
	/// Set true by BuildDialog. ClosePage can turn it off.
	/// </summary>
	public bool CanShowAutoNotice     { get; private set; } = false;

	/******************************************************************************/
	/* Init                                                                       */
	/******************************************************************************/
	/// <summary>
	/// 複数タブ表示するWEBDialogの描画情報を設定
	/// </summary>
	/// <param name="is_visible_cancel_button">タブ左上の閉じるボタンの表示可否</param>
	public void Init( string title, int page_count, string url, bool is_visible_cancel_button, bool have_other_page )
	{
		// Leaves the background as it is; the other overload also sets a colour. Resetting the
		// load state to NONE makes a reused dialog load its URL again.
		Title                = title;
		mPageRemaining       = page_count;
		mURL                 = url;
		IsInvisibleCancel    = !is_visible_cancel_button;
		mHaveOtherPage       = have_other_page;

		if( mChangeStatus != null ) mChangeStatus.Change( CHANGE_STATE.NONE );
	}
	
	public void Init( string title, int page_count, string url, bool is_visible_cancel_button, Color back_ground_color, bool have_other_page )
	{
		// The base Init with the colour runs first, so the fields below are set after it.
		Init( back_ground_color );
		Title                = title;
		mPageRemaining       = page_count;
		mURL                 = url;
		IsInvisibleCancel    = !is_visible_cancel_button;
		mHaveOtherPage       = have_other_page;

		if( mChangeStatus != null ) mChangeStatus.Change( CHANGE_STATE.NONE );
	}

	/******************************************************************************/
	/* Update                                                                     */
	/******************************************************************************/
	public override void Update()
	{
		base.Update();

		if( mChangeStatus != null )
		{
			// A dialog that is not in the OPEN state moves from NONE to CHANGE here, which lets
			// LateUpdate start the load.
			if( mChangeStatus.GetStatus() == CHANGE_STATE.NONE && !IsEqualStatus( STATE.OPEN ) )
				mChangeStatus.Change( CHANGE_STATE.CHANGE );

			mChangeStatus.Update();
		}
	}
	
	private void LateUpdate()
	{
		// Needs the CHANGE state, a non-empty URL and an idle dialog. The state moves to FINISHED
		// before LoadURL, so the load is not repeated on later frames.
		if( mChangeStatus != null && mChangeStatus.GetStatus() == CHANGE_STATE.CHANGE
		&& !(string.IsNullOrEmpty( mURL )) && !(IsBusy) )
		{
			mChangeStatus.Change( CHANGE_STATE.FINISHED );
			LoadURL( mURL );
		}
	}

	/******************************************************************************/
	/* BuildDialog                                                                */
	/******************************************************************************/
	public override void BuildDialog()
	{
		CanShowAutoNotice  = true;
		
		JALTAROImage atlasHUD  = ResourceManager.LoadImage( "HUD" ).Image;
		Vector2 screenSize = Util.LogScreenSize();
		float   screen_y   = -( screenSize.y * 0.5f );
		Camera  camera     = GameObject.Find("Camera").GetComponent<Camera>();
		
		CalculateAnchorPos();
		
		// The count is decremented before the test. A page_count of 2 becomes 1 and shows the next
		// button. A page_count of 1 becomes 0 and shows the last-page layout, unless
		// mHaveOtherPage is set.
		bool flag = ( --mPageRemaining > 0 ) || mHaveOtherPage;
		
		if( !flag )
		{
			// screen_y plus half the screen height cancels to 0, so the offset is 158 + 62 / 2 =
			// 189.
			mMarginOffset      = CHECK_POSITION.y + screen_y + ( screenSize.y * 0.5f ) + ( CHECK_POSITION.w * 0.5f );
			IsCheckState       = true;
			
			string image_name  = CHECK_IMAGE_NAME[(int)CHECK_STATE.ON];
			Vector3 image_pos  = new Vector3( CHECK_POSITION.x, screen_y + CHECK_POSITION.y + mAnchorBottomPos.y );
			
			mCheckButton       = Util.CreateJellyImageButton( "ButtonPositive", gameObject, atlasHUD, Util.BUTTON_TYPE.NORMAL );
			Util.SetImageButtonInfo( mCheckButton, image_name, image_name, image_name, mBaseDepth + 6, image_pos, Vector3.one );
			Util.AddImageButtonMessage( mCheckButton, this, "OnTogglePushed", UIButtonMessage.Trigger.OnClick );
			mCollider = mCheckButton.GetComponent<BoxCollider>();
			
			// The collider is shifted 115 to the right and sized 330 by 62, so tapping the label
			// beside the check image also toggles it.
			if( mCollider )
			{
				mCollider.center = new Vector3( 115.0f, 0.0f, 0.0f );
				mCollider.size   = new Vector3( CHECK_POSITION.z, CHECK_POSITION.w, 1.0f );
			}
			else
			{
				// The added collider keeps its default size, and mCollider stays null, so
				// OnTogglePushed will not resize it.
				mCheckButton.gameObject.AddComponent<BoxCollider>();
			}
			
			string message = string.Format( Localization.Get("Webview_Checkbox_Desc") );
			
			UIFont font    = GameMain.LoadFont();
			UILabel label  = Util.CreateLabel( "Checkbox_Desc", mCheckButton.gameObject, font );
			Util.SetLabelInfo( label, message, mBaseDepth + 5, new Vector3( 40.0f, 0.0f, 0.0f ),
							   26, 0, 0, UIWidget.Pivot.Left );
			label.color      = Def.DEFAULT_MESSAGE_COLOR;
			
			// The "_panel" sprite sits at the same position as the check button.
			image_name       = CHECK_IMAGE_NAME[(int)CHECK_STATE.ON];
			mCheckSprite     = Util.CreateSprite( "Check", gameObject, atlasHUD );
			Util.SetSpriteInfo( mCheckSprite, image_name + "_panel", mBaseDepth + 5, image_pos,
								Vector3.one, false, UIWidget.Pivot.Center );
			
			image_pos        = new Vector3( BUTTON_POSITION.x, screen_y + BUTTON_POSITION.y + mAnchorBottomPos.y );
			image_name       = "LC_button_close2";
			mButton          = Util.CreateJellyImageButton( "CloseButton", gameObject, atlasHUD, Util.BUTTON_TYPE.NORMAL );
			Util.SetImageButtonInfo( mButton, image_name, image_name, image_name, mBaseDepth + 5, image_pos,
									 Vector3.one );
			Util.AddImageButtonMessage( mButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick );
		}
		else
		{
			// The same cancellation gives 60 + 84 / 2 + 35 = 137.
			mMarginOffset = BUTTON_POSITION.y + screen_y + ( screenSize.y * 0.5f ) + ( BUTTON_POSITION.w * 0.5f ) + WEB_VIEW_SEPARATE_HEIGHT;
			
			Vector3 image_pos = new Vector3( BUTTON_POSITION.x, screen_y + BUTTON_POSITION.y + mAnchorBottomPos.y );
			string  image_str = "LC_button_next";
			mButton           = Util.CreateJellyImageButton( "ButtonPositive", gameObject, atlasHUD,
			                                                 Util.BUTTON_TYPE.NORMAL );
			Util.SetImageButtonInfo( mButton, image_str, image_str, image_str, mBaseDepth + 5, image_pos, Vector3.one );
			Util.AddImageButtonMessage( mButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick );
		}
		
		// The two bars use the same frame. The left one is mirrored with an x scale of -1, so they
		// meet at the centre, 2 pixels either side.
		float bottom_bar_y = ( -( screenSize.y * 0.5f ) ) - BOTTOM_UI_OFFSET;
		
		mBottomBarR = Util.CreateSprite( "BottomBarR", gameObject, atlasHUD );
		Util.SetSpriteInfo( mBottomBarR, "menubar_frame", mBaseDepth + 4, new Vector3( -2.0f, bottom_bar_y, 0.0f ),
							new Vector3( 1f, 1f, 1f ), false, UIWidget.Pivot.BottomLeft );
		
		mBottomBarL = Util.CreateSprite( "BottomBarL", gameObject, atlasHUD );
		Util.SetSpriteInfo( mBottomBarL, "menubar_frame", mBaseDepth + 4, new Vector3( 2.0f, bottom_bar_y, 0.0f ),
							new Vector3( -1f, 1f, 1f ), false, UIWidget.Pivot.BottomLeft );

		// The vertical rate is (screen height - margin - bottom anchor) / screen height. For
		// example, (1136 - 137 - 0) / 1136 ≈ 0.879.
		SetWebViewType( WEBVIEW_TYPE.ADJUST_MIN_WIDTH_VERTICAL_RATE, ( screenSize.y - mMarginOffset - mAnchorBottomPos.y ) / screenSize.y );

		base.BuildDialog();
	}

	public void ResumeStateWithReload()
	{
		// The page is reloaded only if the web view ended in its error state.
		base.ResumeState();

		if( IsEqualWebViewStatus( WEBVIEW_STATE.ERROR ) ) Reload();
	}
	
	public void ClosePage( bool show_auto_notice = true )
	{
		// Listeners will receive 0 pages.
		mPageRemaining      = 0;
		CanShowAutoNotice   = show_auto_notice;
		base.Close();
	}
	
	protected override void SetLayout( ScreenOrientation o )
	{
		// Cleared before base.SetLayout. This override sets the web view type and margin itself
		// below.
		RemarginInLayout = false;
		base.SetLayout( o );

		Vector2 screenSize = Util.LogScreenSize();
		float screen_y     = -( screenSize.y * 0.5f );
		
		if( mButton != null )
		{
			// Unlike BuildDialog, these positions also subtract BOTTOM_UI_OFFSET.
			mButton.transform.localPosition = new Vector3( BUTTON_POSITION.x, screen_y - BOTTOM_UI_OFFSET + BUTTON_POSITION.y + mAnchorBottomPos.y );
		}
		
		if( mCheckButton != null )
		{
			mCheckButton.transform.localPosition = new Vector3( CHECK_POSITION.x, screen_y - BOTTOM_UI_OFFSET + CHECK_POSITION.y + mAnchorBottomPos.y );
		}
		
		if( mCheckSprite != null )
		{
			mCheckSprite.transform.localPosition = new Vector3( CHECK_POSITION.x, screen_y - BOTTOM_UI_OFFSET + CHECK_POSITION.y + mAnchorBottomPos.y );
		}
		
		if( mBottomBarL != null )
		{
			// Both bars are moved 123 lower than the other bottom elements.
			mBottomBarL.transform.localPosition = new Vector3( 2f, screen_y - BOTTOM_UI_OFFSET + mAnchorBottomPos.y - 123f );
		}
		
		if( mBottomBarR != null )
		{
			mBottomBarR.transform.localPosition = new Vector3( -2f, screen_y - BOTTOM_UI_OFFSET + mAnchorBottomPos.y - 123f );
		}

		// The top margin is made from the title bar height, two constant gaps (50 and 123) and the
		// top anchor.
		float margin = -mTitleBarR.height - 50.0f - 123.0f - mAnchorTopPos.y;

		SetWebViewType( WEBVIEW_TYPE.ADJUST_MIN_WIDTH_VERTICAL_RATE, ( screenSize.y - mMarginOffset - mAnchorBottomPos.y ) / screenSize.y );

		SetWebViewMargin( margin, screenSize );
	}

	public override void OnCloseFinished()
	{
		// A deep-link close reports 0 pages, so listeners do not continue the sequence.
		if( mIsClickDeepLink )
		{
			mIsClickDeepLink = false;
			mPageRemaining   = 0;
		}
		
		// Listeners run before the dialog destroys itself.
		InvokeMultiPageCallback( mSelectItem, mPageRemaining );

		Destroy( gameObject );
	}
	
	public void OnTogglePushed( GameObject go )
	{
		// Unchecking shows CHECK_IMAGE_NAME[1]. The collider is then given the same centre and
		// size again as in BuildDialog.
		IsCheckState = !IsCheckState;
			
		string image_name = ( IsCheckState ) ? CHECK_IMAGE_NAME[(int)CHECK_STATE.ON] : CHECK_IMAGE_NAME[(int)CHECK_STATE.OFF];
			
		Util.SetImageButtonGraphic( go.GetComponent<UIButton>(), image_name, image_name, image_name );
		
		if( mCollider != null )
		{
			mCollider.center = new Vector3( 115.0f, 0.0f, 0.0f );
			mCollider.size   = new Vector3( 330.0f, 62.0f, 1.0f );
		}
	}
	
	public void OnPositivePushed( GameObject go )
	{
		// Taps are ignored while the dialog is busy.
		if( IsBusy ) return;
		
		mGame.PlaySe( "SE_POSITIVE", -1, 1f, 0f );
		
		mSelectItem = SELECT_ITEM.POSITIVE;
		
		// The web view is hidden before Close, and the listeners receive POSITIVE.
		ShowWebview( false );
		
		Close();
	}

	public override void OnScreenChanged( ScreenOrientation o )
	{
		base.OnScreenChanged( o );
	}
	
	public override void OnCancelPushed( GameObject go )
	{
		// Cancelling reports 0 pages, with the item still NEGATIVE unless a positive press came
		// first.
		mPageRemaining = 0;
		base.OnCancelPushed( go );
	}

	/******************************************************************************/
	/* MultiPage Callback                                                         */
	/******************************************************************************/
	private void ExecMultiPageCallbackMethod( UnityAction<UnityAction<SELECT_ITEM, int>> method, params UnityAction<SELECT_ITEM, int>[] callback )
	{
		// Null entries in the array are skipped. Each remaining entry is passed to the given add
		// or remove method.
		if( method == null || callback == null ) return;

		for( int i=0; i<callback.Length; i++ )
		{
			if( callback[i] != null )
			{
				method( callback[i] );
			}
		}
	}

	private void InvokeMultiPageCallback( SELECT_ITEM item, int page )
	{
		if( mMultiPageCallback != null )
		{
			mMultiPageCallback.Invoke( item, page );
		}
	}

	public void SetMultiPageCallback( params UnityAction<SELECT_ITEM, int>[] callback )
	{
		// Replaces every listener with the given ones.
		ClearMultiPageCallback();
		AddMultiPageCallback( callback );
	}

	public void AddMultiPageCallback( params UnityAction<SELECT_ITEM, int>[] callback )
	{
		if( mMultiPageCallback == null ) return;

		ExecMultiPageCallbackMethod( mMultiPageCallback.AddListener, callback );
	}

	public void ClearMultiPageCallback()
	{
		if( mMultiPageCallback != null )
		{
			mMultiPageCallback.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Removes only the given listeners, one at a time.
	/// </summary>
	public void RemoveMultiPageCallback( params UnityAction<SELECT_ITEM, int>[] callback )
	{
		if( mMultiPageCallback != null )
		{
			ExecMultiPageCallbackMethod( mMultiPageCallback.RemoveListener, callback );
		}
	}
}

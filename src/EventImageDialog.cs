/*
 * Shows a medium dialog with a title, an optional sprite, an optional description and one close
 * button. Init stores the content that BuildDialog reads, so Init must come first. The button or
 * the back key closes the dialog when the base is not busy. OnCloseFinished then runs the caller's
 * callback and destroys the dialog object.
 */
using UnityEngine;

public class EventImageDialog : DialogBase
{
	public delegate void OnDialogClosed();

	// Member
	private OnDialogClosed mCallback = null;
	private string mSpriteName;
	private string mTitle;
	private string mDesc;
	private	string			mLoadImageAtlas = null;						// ローディング中のアトラス
	private float mImageY;

	private string mButtonImageName = string.Empty;

	//---------------------------------------------------
	public override void Start()
	{
		// 親クラスの処理を先に呼ぶ.
		base.Start();
	}

	//---------------------------------------------------
	// Update :
	//---------------------------------------------------
	public override void Update()
	{
		base.Update();

		if( GetBusy() == true ){

			return;
		}
	}

	public void SetButtonImageName(string a_name)
	{
		mButtonImageName = a_name;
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
		// HUDアトラスライド
		ResImage	atlasHUD = ResourceManager.LoadImage("HUD");
		// ローディング中のアトラス取得.
		ResImage	loadingImage = ResourceManager.LoadImage(mLoadImageAtlas);

		UIFont	atlasFont = GameMain.LoadFont();

		InitDialogFrame( DIALOG_SIZE.MEDIUM, null, null, 0, 0 );
		InitDialogTitle( mTitle, null, null, 0, 0 );

		// タイトル文字.
		if(mSpriteName != null)
		{
			// The sprite comes from the atlas named in Init, not from the HUD atlas used for the
			// button.
			UISprite titleSprite = Util.CreateSprite("TitleSprite", gameObject, loadingImage.Image );
			Util.SetSpriteInfo(titleSprite, mSpriteName, mBaseDepth + 2, new Vector3(0, mImageY, 0), Vector3.one);
		}

		if(mDesc != null) {

			UILabel descLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
			Util.SetLabelInfo( descLabel, mDesc, mBaseDepth + 3, new Vector3( 0.0f, -38.0f, 0.0f ), 28, 0, 0, UIWidget.Pivot.Center );
			descLabel.color		= Def.DEFAULT_MESSAGE_COLOR;
			descLabel.spacingY	= 2;
		}

		// ボタン作成
		UIButton closeButton = Util.CreateJellyImageButton("ButtonClose", gameObject, atlasHUD.Image, Util.BUTTON_TYPE.NORMAL);
		{
			string buttonImageName = "LC_button_close";

			// A null or empty override keeps LC_button_close. SetButtonImageName therefore only
			// takes effect if it is called before BuildDialog.
			if (!string.IsNullOrEmpty(mButtonImageName))
			{
				buttonImageName = mButtonImageName;
			}

			Util.SetImageButtonInfo(closeButton, buttonImageName, buttonImageName, buttonImageName, mBaseDepth + 4, new Vector3(0, -118, 0), Vector3.one);
			Util.AddImageButtonMessage(closeButton, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		}
		
	}

	/// <summary>
	/// By default the sprite comes from the EVENTHUD atlas at y 65. A null sprite name or
	/// description leaves that element out of the layout.
	/// </summary>
	public	void	Init( string spriteName, string title, string desc, string LoadImageAtlas = "EVENTHUD", float a_imageY = 65.0f )
	{
		mSpriteName = spriteName;
		mTitle = title;
		mDesc = desc;
		mLoadImageAtlas = LoadImageAtlas;
		mImageY = a_imageY;
	}

	//---------------------------------------------------
	// ダイアログを開いた時に呼ばれる
	public override void OnOpenFinished()
	{
	}

	//---------------------------------------------------
	public override void OnCloseFinished()
	{
		// The callback runs while the dialog object still exists; Unity's Destroy removes the
		// object only at the end of the frame.
		if(mCallback != null) {
			mCallback();
		}

		GameObject.Destroy( gameObject );
	}

	public	override void OnBackKeyPress()
	{
		if( GetBusy() == true ){
			return;
		}

		OnCancelPushed(null);
	}

	public void	OnCancelPushed(GameObject go)
	{
		if( GetBusy() == true ){
			return;
		}

		mGame.PlaySe("SE_NEGATIVE");

		Close();
	}

	// 閉じた時に呼ばれるデリゲートをセットする.
	public	void	SetClosedCallback( OnDialogClosed callback )
	{
		mCallback	= callback;
	}


}

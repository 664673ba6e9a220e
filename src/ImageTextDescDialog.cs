using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ImageTextDescDialog.cs
	@brief	絵1枚と説明文を出し、OK で閉じるお知らせのダイアログ
*/
//------------------------------------------------------------------------------
public class ImageTextDescDialog : DialogBase
{
	/**	出す絵(アトラスのキーと絵の名前、絵の高さ)と説明文	*/
	public class ConfigAtlas
	{
		public string Atlas;
		public string Sprite;
		public string Desc;
		public int ImageHeight;
	}

	private ConfigAtlas mConfig;

	public void Init(ConfigAtlas a_config)
	{
		mConfig = a_config;
	}

	public override void BuildDialog()
	{
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(string.Empty);

		float y = 70f;
		// The image is optional; without a Sprite the text starts at y 70.
		if (mConfig != null && !string.IsNullOrEmpty(mConfig.Sprite))
		{
			UISprite sprite = Util.CreateSprite("Image", gameObject, ResourceManager.LoadImage(mConfig.Atlas).Image);
			Util.SetSpriteInfo(sprite, mConfig.Sprite, mBaseDepth + 2, new Vector3(0f, y, 0f), Vector3.one, false);
			// An image 200 high centred at 70 ends at -30, so the text top moves to -60, leaving a
			// 30 gap.
			y -= mConfig.ImageHeight / 2f + 30f;
		}
		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		// Pivot.Top makes longer text grow downward from y instead of up into the image.
		Util.SetLabelInfo(label, mConfig != null ? mConfig.Desc : string.Empty, mBaseDepth + 2, new Vector3(0f, y, 0f), 22, 0, 0, UIWidget.Pivot.Top);
		Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);

		UIButton button = Util.CreateJellyImageButton("ButtonOK", gameObject, ResourceManager.LoadImage("HUD").Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0f, -120f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnOKPushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OnOKPushed()
	{
		if (GetBusy())
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key acts as OK.
		OnOKPushed();
	}

	public override void OnCloseFinished()
	{
		// The dialog destroys itself once closed.
		Destroy(gameObject);
	}
}

using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	BuyHeartDialog.cs
 *	@brief	ハートが無い時に開くダイアログ。ハートの数と残りの説明を出し、閉じると選択を返す。
 *			Place は開いた場所(1 = ステージ)
 */
//---------------------------------------------------------------------------
public class BuyHeartDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		CANCEL = 0,
		PURCHASE,
	}

	public delegate void OnDialogClosed(BuyHeartDialog.SELECT_ITEM i);

	/**	開いた場所	*/
	public int Place;

	private BuyHeartDialog.SELECT_ITEM mSelectItem = BuyHeartDialog.SELECT_ITEM.CANCEL;
	private BuyHeartDialog.OnDialogClosed mCallback;
	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

	public override void BuildDialog()
	{
		UIFont font = GameMain.LoadFont();
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(Localization.Get("BuyHeart_Title"), null, null, 0, 0);
		UISprite icon = Util.CreateSprite("Icon", base.gameObject, image);
		Util.SetSpriteInfo(icon, "icon_heart", this.mBaseDepth + 3, new Vector3(-150f, 40f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UILabel label = Util.CreateLabel("HeartNum", base.gameObject, font);
		Util.SetLabelInfo(label, string.Empty + this.mGame.mPlayer.LifeCount, this.mBaseDepth + 3, new Vector3(-80f, 40f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("BuyHeart_Desc"), this.mBaseDepth + 3, new Vector3(60f, 40f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		base.CreateCancelButton("OnCancelPushed");
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.mSelectItem = BuyHeartDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetClosedCallback(BuyHeartDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	// 認証エラーでタイトルへ戻る時に呼ぶ
	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		this.mAuthErrorCallback = callback;
	}
}

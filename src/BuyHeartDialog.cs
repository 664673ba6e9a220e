/*
 * Dialog for buying hearts with gems, driven by a StatusManager that starts in GEMCOUNT so the gem
 * count is refreshed before anything can be bought. Buy opens a gem-use confirmation when the
 * price is affordable; otherwise it asks whether to open PurchaseDialog. Either way the state
 * waits in WAIT until a callback moves it to MAIN or NETWORK. NETWORK sends the purchase, and
 * NETWORK_WAIT adds the hearts on success or offers a retry on failure. An auth error from the
 * purchase dialog passes through AUTHERROR_WAIT, which tells the caller and closes.
 */
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	BuyHeartDialog.cs
 *	@brief	ハートが無い時に開くダイアログ。ハートの数を出し、ハートの商品(HEART_ITEM)をジェムで
 *			サーバーから買う(BuyBoosterDialog と同じ)。ジェムが足りなければジェムを買うかを聞く。
 *			閉じると選択を返す。Place は開いた場所(1 = ステージ)
 */
//---------------------------------------------------------------------------
public class BuyHeartDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		CANCEL = 0,
		PURCHASE,
	}

	// 開くとジェムの数を読み直す(GEMCOUNT)。NETWORK はジェムを使う確認の「はい」で戻る値(GemUseConfirmDialog.Init に渡す)
	public enum STATE
	{
		MAIN = 0,
		WAIT,
		NETWORK,
		NETWORK_WAIT,
		AUTHERROR_WAIT,
		GEMCOUNT,
		GEMCOUNT_WAIT,
	}

	/**	ハートの商品(ショップの商品の番号)。1つで DefaultNum 個のハートが入る	*/
	public const int HEART_ITEM = 8;

	public delegate void OnDialogClosed(BuyHeartDialog.SELECT_ITEM i);

	/**	開いた場所	*/
	public int Place;

	/// <summary>
	/// Starting in GEMCOUNT makes Update ask for the gem count on the first frame the dialog isn't
	/// busy, and Buy is ignored until the count arrives.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.GEMCOUNT);
	private BuyHeartDialog.SELECT_ITEM mSelectItem = BuyHeartDialog.SELECT_ITEM.CANCEL;
	private BuyHeartDialog.OnDialogClosed mCallback;
	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;
	private ShopItemData mItemData;
	private UILabel mPriceLabel;

	public override void Update()
	{
		base.Update();
		// While GetBusy is true, only the state manager ticks; no state's action runs.
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case STATE.GEMCOUNT:
			// 読めなければ今の数のまま
			this.mGame.Network_GetGemCount();
			this.mState.Change(STATE.GEMCOUNT_WAIT);
			break;
		case STATE.GEMCOUNT_WAIT:
			// Waits on a global flag, then recolors the price against the refreshed gem count
			// before returning to MAIN, where Buy and cancel work again.
			if (GameMain.mGetGemCountCheckDone)
			{
				this.SetPriceColor();
				this.mState.Change(STATE.MAIN);
			}
			break;
		case STATE.NETWORK:
			// 送れなかった時も Network_BuyItem が結果を失敗で付ける
			this.mGame.Network_BuyItem(this.mItemData.Index);
			this.mState.Change(STATE.NETWORK_WAIT);
			break;
		case STATE.NETWORK_WAIT:
			// Stays in NETWORK_WAIT frame after frame until the global done flag is set.
			if (!GameMain.mBuyItemCheckDone)
			{
				break;
			}
			if (GameMain.mBuyItemSucceed)
			{
				// サーバーがジェムを引いた(所持数は答えの数)。ハートを足して保存する
				this.mGame.mPlayer.AddLifeCount(this.mItemData.DefaultNum);
				this.mGame.Save();
				UserBehavior.Instance.BuyHeart((short)this.mItemData.GemAmount);
				UserBehavior.Save();
				this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
				this.mSelectItem = BuyHeartDialog.SELECT_ITEM.PURCHASE;
				this.Close();
			}
			else
			{
				// Passes NETWORK as the retry state, so retry resends the purchase through
				// OnConnectErrorRetry, while abandon returns to MAIN.
				this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY_CLOSE, (int)STATE.NETWORK, new GameMain.OnConnectRetry(this.OnConnectErrorRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorAbandon));
			}
			// Set after both outcomes: on success the dialog is closing, and on failure the error
			// dialog's callback chooses the next state.
			this.mState.Change(STATE.WAIT);
			break;
		case STATE.AUTHERROR_WAIT:
			// 呼んだ側には認証エラーだけを知らせる(閉じた時の選択は返さない)
			this.SetClosedCallback(null);
			if (this.mAuthErrorCallback != null)
			{
				this.mAuthErrorCallback();
			}
			this.Close();
			this.mState.Change(STATE.WAIT);
			break;
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		// mItemData and mPriceLabel are set here and used later by SetPriceColor and the NETWORK
		// state, so this must run before either of them.
		this.mItemData = this.mGame.mShopItemData[HEART_ITEM];
		UIFont font = GameMain.LoadFont();
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(Localization.Get("BuyHeart_Title"), null, null, 0, 0);
		UISprite icon = Util.CreateSprite("Icon", base.gameObject, image);
		Util.SetSpriteInfo(icon, "icon_heart", this.mBaseDepth + 3, new Vector3(-150f, 40f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UILabel label = Util.CreateLabel("HeartNum", base.gameObject, font);
		// The heart count is drawn once and never refreshed, which is enough because a successful
		// purchase closes the dialog.
		Util.SetLabelInfo(label, string.Empty + this.mGame.mPlayer.LifeCount, this.mBaseDepth + 3, new Vector3(-80f, 40f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(label, string.Format(Localization.Get("BuyHeart_Desc"), this.mItemData.DefaultNum), this.mBaseDepth + 3, new Vector3(60f, 40f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		UIButton button = Util.CreateJellyImageButton("BuyButton", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "LC_button_buy", "LC_button_buy", "LC_button_buy", this.mBaseDepth + 3, new Vector3(0f, -60f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
		this.mPriceLabel = Util.CreateLabel("Price", button.gameObject, font);
		// The price label is a child of the buy button, offset toward the button's right side.
		Util.SetLabelInfo(this.mPriceLabel, string.Empty + this.mItemData.GemAmount, this.mBaseDepth + 4, new Vector3(61f, -5f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		this.SetPriceColor();
		base.CreateGemWindow(false);
		base.CreateCancelButton("OnCancelPushed");
	}

	// 値段が足りなければ赤
	private void SetPriceColor()
	{
		// Red when the price is more than the player's Dollar; for example, a price of 10 is red
		// with 9 and shows the normal color with 10.
		this.mPriceLabel.color = (this.mItemData.GemAmount > this.mGame.mPlayer.Dollar) ? new Color(1f, 0.1f, 0.1f) : Def.DEFAULT_MESSAGE_COLOR;
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnBuyPushed(GameObject go)
	{
		// Ignored unless the dialog is idle in MAIN, so a second press can't start another
		// purchase while a confirmation or request is pending.
		if (base.GetBusy() || this.mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		// An equal count is enough: a price of 10 with exactly 10 goes to the gem-use
		// confirmation.
		if (this.mItemData.GemAmount <= this.mGame.mPlayer.Dollar)
		{
			GemUseConfirmDialog gemUseConfirmDialog = Util.CreateGameObject("GemUseConfirmDialog", base.transform.parent.gameObject).AddComponent<GemUseConfirmDialog>();
			// Passes NETWORK as the value returned with YES, so OnGemUseConfirmClosed can move
			// straight to that state.
			gemUseConfirmDialog.Init(this.mItemData.GemAmount, (int)STATE.NETWORK, true);
			gemUseConfirmDialog.SetClosedCallback(new GemUseConfirmDialog.OnDialogClosed(this.OnGemUseConfirmClosed));
		}
		else
		{
			ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			confirmDialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
			confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
		}
		// Waits in WAIT so Update does nothing while the child dialog is open; that dialog's
		// callback sets the next state.
		this.mState.Reset(STATE.WAIT, true);
	}

	public void OnGemUseConfirmClosed(GemUseConfirmDialog.SELECT_ITEM item, int aValue)
	{
		// YES casts the returned value back to a state, here NETWORK; any other answer returns to
		// MAIN.
		this.mState.Change((item == GemUseConfirmDialog.SELECT_ITEM.YES) ? (STATE)aValue : STATE.MAIN);
	}

	// ジェムが足りない:「はい」ならジェムを買うダイアログ、閉じたらここに戻る
	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item != ConfirmDialog.SELECT_ITEM.YES)
		{
			this.mState.Change(STATE.MAIN);
			return;
		}
		// The purchase dialog shares this dialog's parent and sits ten depth levels higher, so it
		// draws on top.
		PurchaseDialog purchaseDialog = PurchaseDialog.CreatePurchaseDialog(base.transform.parent.gameObject);
		purchaseDialog.SetBaseDepth(this.mBaseDepth + 10);
		purchaseDialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed(this.OnPurchaseDialogClosed));
		purchaseDialog.SetAuthErrorClosedCallback(new ConnectAuthParam.OnUserTransferedHandler(this.OnPurchaseAuthError));
	}

	public void OnPurchaseDialogClosed()
	{
		// Gems may have been bought, so the price color is recomputed before returning to MAIN.
		this.SetPriceColor();
		this.mState.Change(STATE.MAIN);
	}

	private void OnPurchaseAuthError()
	{
		this.mState.Change(STATE.AUTHERROR_WAIT);
	}

	private void OnConnectErrorRetry(int a_state)
	{
		this.mState.Change((STATE)a_state);
	}

	private void OnConnectErrorAbandon()
	{
		this.mState.Change(STATE.MAIN);
	}

	// ジェムの数を読んでいる間も閉じられる
	public void OnCancelPushed(GameObject go)
	{
		// Every other state, including GEMCOUNT, NETWORK_WAIT and WAIT, ignores the cancel.
		if (base.GetBusy() || (this.mState.GetStatus() != STATE.MAIN && this.mState.GetStatus() != STATE.GEMCOUNT_WAIT))
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.mSelectItem = BuyHeartDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	public override void OnCloseFinished()
	{
		// Not called after an auth error, because AUTHERROR_WAIT cleared mCallback before closing.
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

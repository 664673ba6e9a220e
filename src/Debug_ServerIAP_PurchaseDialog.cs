/*
 * Debug dialog that shows the purchase manager's items as buttons and buys the pushed item through
 * the store. A successful receipt is forwarded to ServerIAP.CurrencyCharge. Init hooks the manager
 * callbacks and the server event, and BuildDialog lays out the buttons and a result label.
 * OnCloseFinished removes every hook before destroying the object. mSelectItem holds the item in
 * flight and blocks new pushes until a store failure, a cancellation, an unsent request or the
 * server reply clears it.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Debug_ServerIAP_PurchaseDialog.cs
	@brief	デバッグ用: ストアで MC(ジェム)を買い、そのレシートで ServerIAP.CurrencyCharge を試す。
			ストアが買えたと答えた時だけサーバーに送る(ストアの答えが未払いなら何も送らない)。
*/
//------------------------------------------------------------------------------
public class Debug_ServerIAP_PurchaseDialog : DialogBase
{
	public delegate void OnDialogClosed();

	private OnDialogClosed mCallback = null;
	/// <summary>
	/// Keyed by the button's GameObject because the button message passes that object to
	/// OnItemPushed. BuildDialog clears and refills it.
	/// </summary>
	private Dictionary<GameObject, PItem> mButtons = new Dictionary<GameObject, PItem>();
	private PItem mSelectItem = null;
	private UILabel mResultLabel = null;
	/// <summary>
	/// Kept apart from the label, so a result set before BuildDialog still shows once the label
	/// exists.
	/// </summary>
	private string mResultText = string.Empty;

	// 商品の表を読み、ストアの答えを受ける
	public void Init()
	{
		PurchaseManager manager = PurchaseManager.instance;
		if (manager.mPItems.Count == 0)
		{
			manager.Init();
		}
		// Plain assignment replaces any earlier handler on the shared manager, so only this dialog
		// receives store results while it is open.
		manager.onPurchaseCompleteAwaitingVerificationEventFunc = OnPurchaseCompleteAwaitingVerification;
		manager.onPurchaseFailedEventFunc = OnPurchaseFailed;
		manager.onConsumePurchaseSucceededEventFunc = OnPurchaseCanceled;
		// Added with += and removed in OnCloseFinished. Calling Init twice would subscribe twice
		// and run OnCurrencyCharge twice for each reply.
		ServerIAP.CurrencyChargeEvent += OnCurrencyCharge;
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();

		InitDialogFrame(DIALOG_SIZE.LARGE, DialogBase.DIALOG_STYLE.TITLED, "MC", true, 0, 0);

		// 商品ごとのボタン
		mButtons.Clear();
		List<PItem> items = PurchaseManager.instance.mPItems;
		// Buttons step down 50 units from 200: item 0 at 200, item 1 at 150, item 4 at 0.
		float y = 200.0f;
		for (int i = 0; i < items.Count; i++)
		{
			PItem item = items[i];
			UIButton button = Util.CreateJellyImageButton("Item_" + i, gameObject, atlas);
			Util.SetImageButtonInfo(button, "Level_Frame_Green", "Level_Frame_Green", "Level_Frame_Green", mBaseDepth + 3,
				new Vector3(-150.0f, y, 0.0f), new Vector3(0.6f, 0.6f, 1.0f));
			Util.AddImageButtonMessage(button, this, "OnItemPushed", UIButtonMessage.Trigger.OnClick);
			mButtons[button.gameObject] = item;

			UILabel label = Util.CreateLabel("Desc", button.gameObject, font);
			Util.SetLabelInfo(label, item.itemID + " x" + item.amount, mBaseDepth + 4, new Vector3(200.0f, 0.0f, 0.0f),
				22, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(label);
			y -= 50.0f;
		}

		// 結果
		mResultLabel = Util.CreateLabel("Result", gameObject, font);
		Util.SetLabelInfo(mResultLabel, mResultText, mBaseDepth + 3, new Vector3(0.0f, -250.0f, 0.0f),
			22, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(mResultLabel);

		CreateCancelButton("OnCancelPushed");
	}

	private void SetResult(string text)
	{
		mResultText = text;
		JALTAROLog.I("Debug_ServerIAP_PurchaseDialog: " + text);
		if (mResultLabel != null)
		{
			Util.SetLabelText(mResultLabel, text);
		}
	}

	// 商品が押された: ストアで買う
	public void OnItemPushed(GameObject go)
	{
		// Only one purchase runs at a time; a push while mSelectItem is set is ignored.
		if (GetBusy() || mSelectItem != null)
		{
			return;
		}
		PItem item;
		if (!mButtons.TryGetValue(go, out item))
		{
			return;
		}
		mSelectItem = item;
		SetResult("PURCHASE " + item.itemID);
		Prime31.GoogleIAB.purchaseProduct(item.itemID, GameMain.MakeDeveloperPayload());
	}

	// ストアが買えたと答えた: レシートをサーバーに送る
	private void OnPurchaseCompleteAwaitingVerification(string a_data, string a_signature)
	{
		if (mSelectItem == null)
		{
			return;
		}
		bool sent = ServerIAP.CurrencyCharge((int)mSelectItem.kind, a_data, a_signature, 0);
		SetResult("MC_Charge send=" + sent);
		// If nothing was sent, no server reply will come, so the selection is cleared here. If the
		// request was sent, the selection stays until OnCurrencyCharge.
		if (!sent)
		{
			mSelectItem = null;
		}
	}

	private void OnPurchaseFailed(string a_error)
	{
		SetResult("PURCHASE FAILED " + a_error);
		mSelectItem = null;
	}

	// ユーザーが取り消した(取り消した状態の購入が消費の答えで来る)。サーバーには何も送らない
	private void OnPurchaseCanceled(Prime31.GooglePurchase a_purchase, int a_state, PItem a_item)
	{
		SetResult("PURCHASE CANCEL");
		mSelectItem = null;
	}

	private void OnCurrencyCharge(int a_result, object a_ret)
	{
		SetResult("MC_Charge result=" + a_result);
		mSelectItem = null;
	}

	public override void OnCloseFinished()
	{
		PurchaseManager manager = PurchaseManager.instance;
		// The handlers are cleared before the callback and Destroy, so no store or server result
		// reaches a destroyed dialog.
		manager.onPurchaseCompleteAwaitingVerificationEventFunc = null;
		manager.onPurchaseFailedEventFunc = null;
		manager.onConsumePurchaseSucceededEventFunc = null;
		ServerIAP.CurrencyChargeEvent -= OnCurrencyCharge;

		if (mCallback != null)
		{
			mCallback();
		}
		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key takes the cancel path, so it is ignored while the dialog is busy.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

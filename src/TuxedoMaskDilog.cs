/*
 * Shows the result of buying a shop item. Init stores the item; BuildDialog then lays out the
 * localized item name as the title, a fixed description, one slot for each bundled item kind with
 * its count, and a close button. Both the button and the back key go through OnClosePushed, which
 * ignores presses while the dialog is busy. OnCloseFinished reports CLOSE to the callback and
 * destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	TuxedoMaskDilog.cs
	@brief	ジェムで商品を買った後の結果。買った商品の名前と、入っていた道具と数を出す。
*/
//------------------------------------------------------------------------------
public class TuxedoMaskDilog : DialogBase
{
	public enum SELECT_ITEM
	{
		CLOSE = 0,
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	private OnDialogClosed mCallback;
	// 買った商品
	private ShopItemData mItemData;

	public void Init(ShopItemData a_item)
	{
		// Must be set before BuildDialog, which reads its Name and ItemDetail.
		mItemData = a_item;
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		InitDialogTitle(Localization.Get(mItemData.Name), null, null, 0, 0);
		UILabel desc = Util.CreateLabel("Desc", gameObject, atlasFont);
		Util.SetLabelInfo(desc, Localization.Get("ShopItem_Bought_Desc"), mBaseDepth + 4, new Vector3(0f, 80f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(desc);
		// 入っていた道具を横に並べる(ブースターは表のアイコン、ほかは数だけ)
		int count = mItemData.ItemDetail.BundleItems.Count;
		int i = 0;
		foreach (KeyValuePair<ShopItemDetail.ItemKind, int> bundle in mItemData.ItemDetail.BundleItems)
		{
			// Slots are centred on x = 0 and spaced 110 apart: with 3 items, i = 0, 1, 2 give
			// -110, 0 and 110; with 2 items, they give -55 and 55.
			float x = (i - (count - 1) / 2f) * 110f;
			GameObject slot = Util.CreateGameObject("Item" + i, gameObject);
			slot.transform.localPosition = new Vector3(x, 0f, 0f);
			// The item kind is used as an index into mBoosterData; a kind past the end of the
			// list, or one with a null entry, gets no icon, only the count label.
			if ((int)bundle.Key < mGame.mBoosterData.Count && mGame.mBoosterData[(int)bundle.Key] != null)
			{
				UISprite icon = Util.CreateSprite("Icon", slot, image);
				Util.SetSpriteInfo(icon, mGame.mBoosterData[(int)bundle.Key].iconBuy, mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center, new Vector2(92f, 92f));
			}
			UILabel num = Util.CreateLabel("Num", slot, atlasFont);
			// The count is placed at (30, -36) within the slot, below and to the right of the
			// icon, after the localized Xtext prefix.
			Util.SetLabelInfo(num, Localization.Get("Xtext") + bundle.Value, mBaseDepth + 4, new Vector3(30f, -36f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(num);
			i++;
		}
		UIButton button = Util.CreateJellyImageButton("ButtonPositive", gameObject, image);
		Util.SetImageButtonInfo(button, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(0f, -90f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(SELECT_ITEM.CLOSE);
		}
		// The callback runs before the object is destroyed.
		Object.Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key behaves like the close button, including the busy check.
		OnClosePushed(null);
	}

	public void OnClosePushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

/*
 * Shows a medium dialog for an item received from a trophy exchange: its icon on a board, and a
 * description built from the item name and bundle count. The OK button is not created with the
 * dialog; Update adds it once just over a second has passed, and the back key closes the dialog
 * only after that. BuildDialog reads the item stored by Init(TrophyItemListItem). Closing plays a
 * sound; when closing finishes, the callback runs and the game object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrophyExchangeDialog : DialogBase
{
	public delegate void OnDialogClosed();

	private TrophyExchangeDialog.OnDialogClosed mCallback;

	/// <summary>
	/// Seconds accumulated through Update calls.
	/// </summary>
	private float mCounter;

	private UISsSprite mUISsAnime;

	private int mTrophyGetnum;

	private TrophyItemListItem mItemData;

	/// <summary>
	/// Stays true until the OK button has been created, and also gates the back key.
	/// </summary>
	private bool mOKEnable = true;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		this.mCounter += Time.deltaTime;
		// Once the accumulated time passes one second, the OK button is created; clearing the flag
		// keeps it from being created again.
		if (this.mOKEnable && this.mCounter > 1f)
		{
			JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
			UIButton okButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, hudImage, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(okButton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", this.mBaseDepth + 4, new Vector3(0f, -113f, 0f), Vector3.one);
			Util.AddImageButtonMessage(okButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			this.mOKEnable = false;
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string text = Localization.Get("GetAccessory_Item_Title");
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		this.InitDialogTitle(text, null, null, 0, 0);
		UISprite boosterBoard = Util.CreateSprite("BoosterBoard", base.gameObject, hudImage);
		Util.SetSpriteInfo(boosterBoard, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 63f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		boosterBoard.SetDimensions(510, 104);
		boosterBoard.type = UIBasicSprite.Type.Sliced;
		string spriteName = string.Empty;
		int bundleCount = 0;
		// After the loop, bundleCount holds the value of the last entry enumerated. With a single
		// entry that is its count; with no entries it stays 0.
		using (Dictionary<TrophyItemDetail.ItemKind, int>.Enumerator enumerator = this.mItemData.data.ItemDetail.BundleItems.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<TrophyItemDetail.ItemKind, int> bundleItem = enumerator.Current;
				bundleCount = bundleItem.Value;
			}
		}
		// Category 1 takes its icon and localized name from mBoosterData at the entry's ItemId.
		// Any other category uses the icon and name of the list entry itself.
		if (this.mItemData.data.Category == 1)
		{
			BoosterData boosterData = this.mGame.mBoosterData[this.mItemData.data.ItemId];
			spriteName = boosterData.iconBuy;
			text = string.Format(Localization.Get(boosterData.name), new object[0]);
			text = string.Format(Localization.Get("GetAccessory_Item_DescA"), text, bundleCount);
		}
		else
		{
			spriteName = this.mItemData.data.IconName;
			text = string.Format(Localization.Get(this.mItemData.data.Name), new object[0]);
			text = string.Format(Localization.Get("GetAccessory_Item_DescA"), text, bundleCount);
		}
		UISprite iconSprite = Util.CreateSprite("IconImage", boosterBoard.gameObject, hudImage);
		Util.SetSpriteInfo(iconSprite, spriteName, this.mBaseDepth + 2, new Vector3(0f, 1f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UILabel descLabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(descLabel, text, this.mBaseDepth + 4, new Vector3(0f, -36f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect2(descLabel);
		// The label spans the frame minus margins of 30 and 50, and ResizeHeight lets its height
		// grow to fit the text.
		descLabel.SetDimensions(this.mDialogFrame.width - 30, this.mDialogFrame.height - 50);
		descLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		descLabel.spacingY = 6;
	}

	public void Init(int trophyGetNum)
	{
		this.mTrophyGetnum = trophyGetNum;
	}

	public void OnPositivePushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.Close();
	}

	public void Init(TrophyItemListItem a_item)
	{
		this.mItemData = a_item;
	}

	/// <summary>
	/// Does not call the base version. The callback runs before the dialog's game object is
	/// destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		if (base.GetBusy())
		{
			return;
		}
		// Before the OK button exists, the back key does nothing.
		if (!this.mOKEnable)
		{
			this.OnCancelPushed(null);
		}
	}

	/// <summary>
	/// Acts the same as the OK button: it is ignored while busy, and otherwise plays the sound and
	/// closes.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.Close();
	}

	public void SetClosedCallback(TrophyExchangeDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}

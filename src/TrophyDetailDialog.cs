/*
 * Shows one trophy-shop item in detail: its name, icon, bundle count and description, plus a buy
 * control whose form depends on stock and the player's trophies. BuildResource loads the SHOP
 * atlas asynchronously, and BuildDialog reads it for the item icon, so that coroutine must finish
 * first. Init supplies the TrophyItemListItem that BuildDialog and the close callback both use.
 * Buy or cancel records the choice and closes, and OnCloseFinished passes the item and the choice
 * to the callback before destroying the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrophyDetailDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		BUY,
		CANCEL
	}

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(TrophyItemListItem ItemData, TrophyDetailDialog.SELECT_ITEM item);

	/// <summary>
	/// Left unset, it holds BUY, the enum's zero value; both push handlers assign it before calling
	/// Close.
	/// </summary>
	private TrophyDetailDialog.SELECT_ITEM mSelectItem;

	private TrophyDetailDialog.OnDialogClosed mCallback;

	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

	private Def.BOOSTER_KIND mBoosterKind;

	private TrophyItemListItem mItemData;

	private UILabel mLabel;

	private ResImage mResShopImage;

	/// <summary>
	/// MAIN lets the push handlers act, while WAIT makes them return early.
	/// </summary>
	protected StatusManager<TrophyDetailDialog.STATE> mState = new StatusManager<TrophyDetailDialog.STATE>(TrophyDetailDialog.STATE.MAIN);

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case TrophyDetailDialog.STATE.MAIN:
			break;
		case TrophyDetailDialog.STATE.WAIT:
			break;
		}
		this.mState.Update();
	}

	public override IEnumerator BuildResource()
	{
		// Stored in a field because BuildDialog takes shopImage from it; the loop yields one frame
		// at a time until the state is DONE.
		this.mResShopImage = ResourceManager.LoadImageAsync("SHOP", false);
		while (this.mResShopImage.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		yield break;
	}

	public override void BuildDialog()
	{
		JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage shopImage = this.mResShopImage.Image;
		JALTAROImage trophyImage = ResourceManager.LoadImage("TROPHY").Image;
		JALTAROImage dialogBaseImage = ResourceManager.LoadImage("DIALOG_BASE").Image;
		UIFont atlasFont = GameMain.LoadFont();
		// The item's Name is a localization key. string.Format with no arguments only collapses
		// escaped braces such as {{ and throws FormatException if the text holds a placeholder
		// like {0}.
		string itemName = string.Format(Localization.Get(this.mItemData.data.Name), new object[0]);
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, "DIALOG_BASE", "instruction_panel11", 0, 0);
		this.mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, dialogBaseImage);
		Util.SetSpriteInfo(this.mTitleBoard, "popup_panel_title3", this.mBaseDepth + 7, new Vector3(0f, 280f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mTitleBoard.type = UIBasicSprite.Type.Sliced;
		this.mTitleBoard.SetDimensions(442, 85);
		UILabel titleLabel = Util.CreateLabel("Title", this.mTitleBoard.gameObject, atlasFont);
		Util.SetLabelInfo(titleLabel, string.Empty, this.mBaseDepth + 8, new Vector3(0f, -2f, 0f), 38, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(titleLabel, itemName);
		titleLabel.color = new Color(1f, 1f, 1f, 1f);
		titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		titleLabel.SetDimensions(370, 38);
		titleLabel.effectStyle = UILabel.Effect.Shadow;
		UISprite mainBoard = Util.CreateSprite("MainBoard", base.gameObject, hudImage);
		Util.SetSpriteInfo(mainBoard, "instruction_panel13", this.mBaseDepth + 2, new Vector3(0f, 105f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		mainBoard.SetDimensions(510, 210);
		mainBoard.type = UIBasicSprite.Type.Sliced;
		UISprite accessorySprite;
		// Two copies of the same ornament sit 113 units above and below the main board's center;
		// the lower one is turned 180 degrees to mirror the upper one.
		accessorySprite = Util.CreateSprite("Accessory9Top", mainBoard.gameObject, hudImage);
		Util.SetSpriteInfo(accessorySprite, "instruction_accessory09", this.mBaseDepth + 3, new Vector3(0f, 113f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		accessorySprite = Util.CreateSprite("Accessory9Down", mainBoard.gameObject, hudImage);
		Util.SetSpriteInfo(accessorySprite, "instruction_accessory09", this.mBaseDepth + 3, new Vector3(0f, -113f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		accessorySprite.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
		UISprite lowerBoard = Util.CreateSprite("BoosterBoardDown", base.gameObject, hudImage);
		Util.SetSpriteInfo(lowerBoard, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, -106f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		lowerBoard.SetDimensions(510, 155);
		lowerBoard.type = UIBasicSprite.Type.Sliced;
		string description = Localization.Get(this.mItemData.data.Desc);
		UILabel uilabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel2, description, this.mBaseDepth + 3, new Vector3(0f, -7f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect2(uilabel2);
		uilabel2.fontSize = 26;
		uilabel2.spacingY = 10;
		uilabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel2.SetDimensions(490, 140);
		UISprite innerBoard = Util.CreateSprite("BoosterBoardIn", mainBoard.gameObject, hudImage);
		Util.SetSpriteInfo(innerBoard, "instruction_panel14", this.mBaseDepth + 3, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		innerBoard.SetDimensions(495, 195);
		innerBoard.type = UIBasicSprite.Type.Sliced;
		string iconName = this.mItemData.data.IconName;
		// bundleCount ends as the value of the last bundle entry. For example, bundles {A:1, B:3}
		// give bundleCount 3, and no bundles keep the default of 1.
		int bundleCount = 1;
		foreach (KeyValuePair<TrophyItemDetail.ItemKind, int> bundleItem in this.mItemData.data.ItemDetail.BundleItems)
		{
			// Each bundle entry whose count is not 1 builds a number image from that count at (98,
			// 0) on the main board.
			if (bundleItem.Value != 1)
			{
				NumberImageString numberImageString = Util.CreateGameObject("NumDefault", mainBoard.gameObject).AddComponent<NumberImageString>();
				numberImageString.Init(1, bundleItem.Value, this.mBaseDepth + 3, 1f, UIWidget.Pivot.Center, false, hudImage, false, Res.BuyNumImageString);
				numberImageString.transform.localPosition = new Vector3(98f, 0f, 0f);
			}
			bundleCount = bundleItem.Value;
		}
		UISprite uisprite5;
		UIButton buyButton;
		// A count other than 1 moves the icon 80 units left and adds the multiplier label at x 25,
		// which leaves room for the number at x 98. A count of 1 keeps the icon centered.
		if (bundleCount != 1)
		{
			uisprite5 = Util.CreateSprite("BoosterIcon", mainBoard.gameObject, shopImage);
			Util.SetSpriteInfo(uisprite5, iconName, this.mBaseDepth + 3, new Vector3(-80f, -3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite5.SetDimensions(145, 145);
			// iconName is reused here to hold the localized multiplier text, after the icon sprite
			// has already taken the name.
			iconName = Localization.Get("Xtext");
			uilabel2 = Util.CreateLabel("NumDesc", mainBoard.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel2, iconName, this.mBaseDepth + 3, new Vector3(25f, -6f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(uilabel2);
			uilabel2.fontSize = 56;
			uilabel2.color = new Color(0.7372549f, 0.7176471f, 0.08235294f, 1f);
		}
		else
		{
			uisprite5 = Util.CreateSprite("BoosterIcon", mainBoard.gameObject, shopImage);
			Util.SetSpriteInfo(uisprite5, iconName, this.mBaseDepth + 3, new Vector3(0f, -3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite5.SetDimensions(145, 145);
		}
		// Sold out (limit 0 or less) is a plain sprite, not a button, so it takes no clicks and
		// mLabel stays unset. An affordable price gets a button wired to OnBuyPushed. A price
		// above the player's trophies gets a gray sprite with a dark red price and no click
		// handler. The test is less-or-equal, so a price of 30 with 30 trophies counts as
		// affordable.
		if (this.mItemData.limit <= 0)
		{
			uisprite5 = Util.CreateSprite("BuyButton", base.gameObject, trophyImage);
			Util.SetSpriteInfo(uisprite5, "LC_soldout", this.mBaseDepth + 3, new Vector3(0f, -233f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}
		else if (this.mItemData.data.UseTrophy <= this.mGame.mPlayer.GetTrophy())
		{
			buyButton = Util.CreateJellyImageButton("BuyButton", base.gameObject, trophyImage, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(buyButton, "LC_button_exchange", "LC_button_exchange", "LC_button_exchange", this.mBaseDepth + 3, new Vector3(0f, -233f, 0f), Vector3.one);
			Util.AddImageButtonMessage(buyButton, this, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
			this.mLabel = Util.CreateLabel("Price", buyButton.gameObject, atlasFont);
			Util.SetLabelInfo(this.mLabel, string.Empty + this.mItemData.data.UseTrophy, this.mBaseDepth + 4, new Vector3(46f, -2f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(this.mLabel);
			this.mLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			this.mLabel.fontSize = 24;
		}
		else
		{
			uisprite5 = Util.CreateSprite("BuyButton", base.gameObject, trophyImage);
			Util.SetSpriteInfo(uisprite5, "LC_button_exchange", this.mBaseDepth + 3, new Vector3(0f, -233f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite5.color = Color.gray;
			this.mLabel = Util.CreateLabel("Price", uisprite5.gameObject, atlasFont);
			Util.SetLabelInfo(this.mLabel, string.Empty + this.mItemData.data.UseTrophy, this.mBaseDepth + 4, new Vector3(46f, -2f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(this.mLabel);
			this.mLabel.color = new Color(0.3137255f, 0f, 0f, 1f);
			this.mLabel.fontSize = 24;
		}
		this.CreateCancelButton("OnCancelPushed");
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Init(TrophyItemListItem a_item)
	{
		this.mItemData = a_item;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// Passes the same item Init received together with the recorded choice; the dialog object
		// is destroyed after the callback returns.
		if (this.mCallback != null)
		{
			this.mCallback(this.mItemData, this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The back key acts as cancel and goes through the same busy and state checks.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnBuyPushed(GameObject go)
	{
		// Presses are dropped while busy or outside MAIN. BUY is recorded before Close so that
		// OnCloseFinished reports it.
		if (this.GetBusy())
		{
			return;
		}
		TrophyDetailDialog.STATE status = (TrophyDetailDialog.STATE)this.mState.GetStatus();
		if (status != TrophyDetailDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = TrophyDetailDialog.SELECT_ITEM.BUY;
		this.Close();
	}

	/// <summary>
	/// Plays the negative sound and records CANCEL; go is null when this is reached from the back
	/// key.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		TrophyDetailDialog.STATE status = (TrophyDetailDialog.STATE)this.mState.GetStatus();
		if (status != TrophyDetailDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.mSelectItem = TrophyDetailDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	/// <summary>
	/// Only one callback is kept, so a later call replaces the earlier one.
	/// </summary>
	public void SetClosedCallback(TrophyDetailDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		this.mAuthErrorCallback = callback;
	}
}

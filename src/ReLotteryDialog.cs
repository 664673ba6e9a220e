/*
 * Shows a yes/no confirmation with a description, two sprites, an item icon and, except in
 * MUGEN_HEART mode, a count line. When closing finishes it reports OK or NG through the closed
 * callback. Init sets a create mode, which fixes the layout at build time, and a dialog mode,
 * which decides what OK does; SetDialogMode changes only the latter. In HEART_LESS mode, OK opens
 * a heart purchase dialog and waits in WAIT. That dialog's close callback refreshes the count and
 * can switch to HEART. An auth error from it is handed on by Update, which drops the OK/NG
 * callback and closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReLotteryDialog : DialogBase
{
	public delegate void OnDialogClosed(ReLotteryDialog.SELECT_ITEM i);

	public enum SELECT_ITEM
	{
		OK,
		NG
	}

	public enum STATE
	{
		MAIN,
		WAIT,
		AUTHERROR_RETURN_TITLE
	}

	public enum MODE
	{
		TICKET = 1,
		HEART = 2,
		MUGEN_HEART = 99,
		HEART_LESS = 100
	}

	private class RewardSpriteData
	{
		public string mImgName;

		public int mNum;

		public RewardSpriteData()
		{
			this.mImgName = string.Empty;
			this.mNum = 0;
		}
	}

	/// <summary>
	/// Defaults to NG. Only OnOKPushed's non-HEART_LESS branch sets OK, so closing through No, the
	/// back key or the auth error path leaves NG.
	/// </summary>
	private ReLotteryDialog.SELECT_ITEM mSelectItem = ReLotteryDialog.SELECT_ITEM.NG;

	/// <summary>
	/// Picks the description, icon and whether the count row exists in BuildDialog.
	/// </summary>
	private ReLotteryDialog.MODE mCreateMode = ReLotteryDialog.MODE.MUGEN_HEART;

	/// <summary>
	/// Picks what OK does. It starts equal to the create mode but can diverge through SetDialogMode
	/// or after a purchase.
	/// </summary>
	private ReLotteryDialog.MODE mDialogMode = ReLotteryDialog.MODE.MUGEN_HEART;

	/// <summary>
	/// Formatted into the count label, so it has no visible effect in MUGEN_HEART mode.
	/// </summary>
	private int mItemCount;

	private ReLotteryDialog.OnDialogClosed mCallback;

	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

	protected StatusManager<ReLotteryDialog.STATE> mState = new StatusManager<ReLotteryDialog.STATE>(ReLotteryDialog.STATE.MAIN, false);

	private JALTAROImage atlas;

	private List<AccessoryData> mAccessoryDataList;

	private string mNekoImg = string.Empty;

	private Vector2 mLogScreen = Util.LogScreenSize();

	private bool mNoGetFlg;

	/// <summary>
	/// Stays null in MUGEN_HEART mode, which also disables the count refresh after a purchase.
	/// </summary>
	private UILabel mNankoLabel;

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		// The layout refresh is skipped while the dialog is busy.
		if (!base.GetBusy())
		{
			this.SetLayout(o);
		}
	}

	private void SetLayout(ScreenOrientation o)
	{
		this.mLogScreen = Util.LogScreenSize();
	}

	public override void Update()
	{
		base.Update();
		// While busy, only the state manager ticks, so auth error handling waits until the dialog
		// is idle.
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		ReLotteryDialog.STATE status = this.mState.GetStatus();
		if (status == ReLotteryDialog.STATE.AUTHERROR_RETURN_TITLE)
		{
			// Clearing the closed callback first keeps OnCloseFinished from also reporting OK or
			// NG once the auth error path has taken over.
			this.SetClosedCallback(null);
			if (this.mAuthErrorCallback != null)
			{
				this.mAuthErrorCallback();
			}
			this.Close();
			// Moving to WAIT keeps this branch from running again and leaves every button handler
			// ignoring input.
			this.mState.Change(ReLotteryDialog.STATE.WAIT);
		}
		this.mState.Update();
	}

	/// <summary>
	/// Both modes start equal. Call SetDialogMode afterwards to make OK act differently from the
	/// layout, e.g. build as HEART but act as HEART_LESS.
	/// </summary>
	public void Init(ReLotteryDialog.MODE _CreateMode, int _ItemCount, string _NekoImg)
	{
		this.mCreateMode = _CreateMode;
		this.mItemCount = _ItemCount;
		this.mNekoImg = _NekoImg;
		this.mDialogMode = _CreateMode;
	}

	public void SetDialogMode(ReLotteryDialog.MODE a_mode)
	{
		this.mDialogMode = a_mode;
	}

	public override void BuildDialog()
	{
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, this.mBaseZ);
		JALTAROImage hudAtlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage bingoAtlas = ResourceManager.LoadImage("EVENTBINGO").Image;
		UIFont font = GameMain.LoadFont();
		Vector3 iconPos = new Vector3(-7f, 13f, 0f);
		string title = Localization.Get("BINGO_ReLot_Title");
		string desc = Localization.Get("BINGO_ReLot_Desc00_A") + "\n" + Localization.Get("BINGO_ReLot_Desc01");
		string iconName = "icon_heart";
		string countText = Localization.Get("BINGO_ReLot_Desc03_A");
		// The default text, icon and count text serve HEART and HEART_LESS. MUGEN_HEART and TICKET
		// override them.
		if (this.mCreateMode == ReLotteryDialog.MODE.MUGEN_HEART)
		{
			desc = Localization.Get("BINGO_ReLot_Desc00_C") + "\n" + Localization.Get("BINGO_ReLot_Desc01");
			iconName = "icon_heartinfinite";
			iconPos = new Vector3(0f, 13f, 0f);
		}
		else if (this.mCreateMode == ReLotteryDialog.MODE.TICKET)
		{
			desc = Localization.Get("BINGO_ReLot_Desc00_B") + "\n" + Localization.Get("BINGO_ReLot_Desc01");
			iconName = "icon_event_ticket00";
			countText = Localization.Get("BINGO_ReLot_Desc03_B");
		}
		// The localized count text receives mItemCount as argument {0}; for a count of 3, {0}
		// becomes 3.
		countText = string.Format(countText, this.mItemCount);
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		base.InitDialogTitle(title, null, null, 0, 0);
		UILabel uilabel = Util.CreateLabel("Text", base.gameObject, font);
		Util.SetLabelInfo(uilabel, desc, this.mBaseDepth + 2, new Vector3(0f, 180f, 0f), 25, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(530, 80);
		uilabel.spacingY = 8;
		UISprite uisprite = Util.CreateSprite("Neko", base.gameObject, bingoAtlas);
		Util.SetSpriteInfo(uisprite, this.mNekoImg, this.mBaseDepth + 3, new Vector3(-119f, -10f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite = Util.CreateSprite("Fukidashi", base.gameObject, bingoAtlas);
		Util.SetSpriteInfo(uisprite, "chara_bng02", this.mBaseDepth + 3, new Vector3(115f, 75f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		// MUGEN_HEART gets no count row, so mNankoLabel stays null for that mode.
		if (this.mCreateMode != ReLotteryDialog.MODE.MUGEN_HEART)
		{
			int fontSize = 28;
			Vector3 labelPos = new Vector3(4f, 78f, 0f);
			uilabel = Util.CreateLabel("Ato", base.gameObject, font);
			Util.SetLabelInfo(uilabel, Localization.Get("BINGO_ReLot_Desc02"), this.mBaseDepth + 4, labelPos, fontSize, 0, 0, UIWidget.Pivot.Left);
			Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
			labelPos = new Vector3(160f, 78f, 0f);
			uilabel = Util.CreateLabel("Nanko", base.gameObject, font);
			Util.SetLabelInfo(uilabel, countText, this.mBaseDepth + 4, labelPos, 28, 0, 0, UIWidget.Pivot.Left);
			Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
			this.mNankoLabel = uilabel;
		}
		// Parented to the last sprite created, the speech bubble, so iconPos is relative to the
		// bubble.
		uisprite = Util.CreateSprite("Item", uisprite.gameObject, hudAtlas);
		Util.SetSpriteInfo(uisprite, iconName, this.mBaseDepth + 4, iconPos, Vector3.one, false, UIWidget.Pivot.Center);
		// OK and NG sit 130 units either side of centre and call OnOKPushed and OnClosePushed by
		// name.
		UIButton uibutton = Util.CreateJellyImageButton("ButtonOK", base.gameObject, hudAtlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uibutton, "LC_button_yes", "LC_button_yes", "LC_button_yes", this.mBaseDepth + 3, new Vector3(-130f, -190f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uibutton, this, "OnOKPushed", UIButtonMessage.Trigger.OnClick);
		uibutton = Util.CreateJellyImageButton("ButtonNG", base.gameObject, hudAtlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uibutton, "LC_button_no", "LC_button_no", "LC_button_no", this.mBaseDepth + 3, new Vector3(130f, -190f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uibutton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OnOKPushed()
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != ReLotteryDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		// In HEART_LESS mode, OK opens a heart purchase dialog instead of closing. This dialog
		// then stays in WAIT until OnHeartDialogDialogClosed returns it to MAIN.
		if (this.mDialogMode == ReLotteryDialog.MODE.HEART_LESS)
		{
			GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.BINGO_RELOTTERY_BUY_HEART;
			BuyHeartDialog buyHeartDialog = Util.CreateGameObject("HeartDialog", base.ParentGameObject).AddComponent<BuyHeartDialog>();
			buyHeartDialog.Place = 3;
			buyHeartDialog.SetClosedCallback(new BuyHeartDialog.OnDialogClosed(this.OnHeartDialogDialogClosed));
			buyHeartDialog.SetAuthErrorClosedCallback(new ConnectAuthParam.OnUserTransferedHandler(this.OnDialogAuthErrorClosed));
			this.mState.Reset(ReLotteryDialog.STATE.WAIT, true);
		}
		else
		{
			// mSelectItem is set before OnClosePushed so OnCloseFinished reports OK. OnClosePushed
			// also plays its own sound and runs the same busy and state checks.
			this.mSelectItem = ReLotteryDialog.SELECT_ITEM.OK;
			this.OnClosePushed();
		}
	}

	public void OnClosePushed()
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != ReLotteryDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	public override void Close()
	{
		// Entering WAIT before the base close makes every button handler and the back key ignore
		// input while closing.
		this.mState.Reset(ReLotteryDialog.STATE.WAIT, true);
		base.Close();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			// Reports mSelectItem, which is NG unless OK took its closing branch.
			this.mCallback.Invoke(this.mSelectItem);
		}
	}

	public override void OnBackKeyPress()
	{
		this.OnClosePushed();
	}

	public void SetClosedCallback(ReLotteryDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void OnHeartDialogDialogClosed(BuyHeartDialog.SELECT_ITEM i)
	{
		// Only a completed purchase in HEART_LESS mode with a count row refreshes anything. The
		// shown count becomes the sum of CONSUME items 1 and 2 (holding 2 and 3 shows 5), and the
		// mode flips to HEART so the next OK closes with OK.
		if (this.mDialogMode == ReLotteryDialog.MODE.HEART_LESS && this.mNankoLabel != null && i == BuyHeartDialog.SELECT_ITEM.PURCHASE)
		{
			string countText = Localization.Get("BINGO_ReLot_Desc03_A");
			int itemCount = this.mGame.mPlayer.GetItemCount(Def.ITEM_CATEGORY.CONSUME, 1);
			itemCount += this.mGame.mPlayer.GetItemCount(Def.ITEM_CATEGORY.CONSUME, 2);
			countText = string.Format(countText, itemCount);
			this.mNankoLabel.text = countText;
			this.mDialogMode = ReLotteryDialog.MODE.HEART;
		}
		// Any result, purchase or not, returns to MAIN so the buttons respond again.
		this.mState.Reset(ReLotteryDialog.STATE.MAIN, true);
	}

	public void OnDialogAuthErrorClosed()
	{
		// Only records the error here. Update acts on it once the dialog is not busy.
		this.mState.Change(ReLotteryDialog.STATE.AUTHERROR_RETURN_TITLE);
	}

	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		this.mAuthErrorCallback = callback;
	}
}

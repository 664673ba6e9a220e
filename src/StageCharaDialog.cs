/*
 * A dialog for picking a partner. BuildDialog sets up the frame, title, description label and
 * cancel button, and stores the list layout. Once the open animation ends, ListOpen builds the
 * scrollable partner list, and OnCreateIconListItem fills each cell. Tapping an icon reads the
 * partner index from the button's name, stores it, moves the state to WAIT and closes the dialog.
 * Cancel or the back key instead stores the game's current companion index and closes.
 * OnCloseFinished then calls the callback set through SetClosedCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageCharaDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		PLAY,
		CANCEL
	}

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(StageCharaDialog.SELECT_ITEM i);

	/// <summary>
	/// Passed to the close callback in OnCloseFinished.
	/// </summary>
	private StageCharaDialog.SELECT_ITEM mSelectItem;

	private StageCharaDialog.OnDialogClosed mCallback;

	private SMVerticalListInfo mIconListInfo;

	private SMVerticalList mIconList;

	private GameObject mListCenter;

	/// <summary>
	/// Taps and cancel are accepted only in MAIN. After a pick the state becomes WAIT, so input
	/// that arrives while the dialog is closing is ignored.
	/// </summary>
	protected StatusManager<StageCharaDialog.STATE> mState = new StatusManager<StageCharaDialog.STATE>(StageCharaDialog.STATE.MAIN);

	/// <summary>
	/// Stays -1 until a pick or a cancel. On cancel it is set to the current companion index, so
	/// callers read back the partner that was already chosen.
	/// </summary>
	private int mSelectedPartnerNo = -1;

	public int SelectedPartnerNo
	{
		get
		{
			return this.mSelectedPartnerNo;
		}
	}

	public StageCharaDialog() : base()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();
		// The state machine is updated whether or not the dialog is busy.
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, this.mBaseZ);
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage atlas = ResourceManager.LoadImage("ICON").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string text = Localization.Get("LevelInfo_SelectPartners_Title");
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		this.InitDialogTitle(text, null, null, 0, 0);
		// Only stored here; ListOpen passes this layout to SMVerticalList.Make after the dialog
		// has opened.
		this.mIconListInfo = new SMVerticalListInfo(4, 490f, 455f, 4, 490f, 455f, 1, 130, 0);
		UILabel dialogLabel = Util.CreateLabel("DescTop", base.gameObject, atlasFont);
		Util.SetLabelInfo(dialogLabel, Localization.Get("LevelInfo_SelectPartners"), this.mBaseDepth + 3, new Vector3(0f, 226f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		dialogLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		base.CreateCancelButton("OnCancelPushed");
	}

	private void ListOpen()
	{
		List<SMVerticalListItem> list = PartnerListItem.CreatePartnerList(false);
		this.mListCenter = Util.CreateGameObject("GridRoot", base.gameObject);
		this.mListCenter.transform.localPosition = new Vector3(-8f, -30f, 0f);
		// OnCreateItem is assigned after Make returns.
		this.mIconList = SMVerticalList.Make(this.mListCenter, this, this.mIconListInfo, list, 0f, 0f, this.mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
		this.mIconList.OnCreateItem = new SMVerticalList.OnCreateItemDelegate(this.OnCreateIconListItem);
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UISprite uISprite = Util.CreateSprite("ListBg", this.mListCenter.gameObject, image);
		Util.SetSpriteInfo(uISprite, "instruction_panel2", this.mBaseDepth + 2, new Vector3(8f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		// The background sprite is sliced at 530 by 475, so it stretches without distorting its
		// edges.
		uISprite.SetDimensions(0x212, 0x1db);
		uISprite.type = UIBasicSprite.Type.Sliced;
	}

	/// <summary>
	/// Cells with no partner data are headers, which get a category ribbon unless the category is
	/// 255. A partner cell gets a button named "Icon_&lt;index&gt;", and OnPartnerPushedFromList
	/// parses that name. A disabled partner shows the question icon and the "null" level sprite.
	/// </summary>
	private void OnCreateIconListItem(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage atlas = ResourceManager.LoadImage("ICON").Image;
		UIButton uIButton = null;
		UISprite uISprite = null;
		uISprite = Util.CreateSprite("Back", itemGO, image);
		Util.SetSpriteInfo(uISprite, "null", this.mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.width = (int)this.mIconList.mList.cellWidth;
		uISprite.height = (int)this.mIconList.mList.cellHeight;
		PartnerListItem partnerListItem = (PartnerListItem)item;
		if (partnerListItem.data == null)
		{
			if (partnerListItem.category != 255)
			{
				PartnerListItem.CreateCategoryRibbon(itemGO, this.mBaseDepth + 2, partnerListItem.category);
			}
			return;
		}
		string imageName = "icon_chara_question";
		string imageName2 = "null";
		int companionLevel = this.mGame.mPlayer.GetCompanionLevel(partnerListItem.data.index, true);
		if (partnerListItem.enable)
		{
			imageName = partnerListItem.data.iconName;
			// Below max level, the badge comes from the normal table; otherwise it comes from the
			// max table. For example, with maxLevel 5 and level 3, the badge is
			// CharacterIconLevelImageTbl[3].
			if (partnerListItem.data.maxLevel > companionLevel)
			{
				imageName2 = Def.CharacterIconLevelImageTbl[companionLevel];
			}
			else
			{
				imageName2 = Def.CharacterIconLevelMaxImageTbl[companionLevel];
			}
		}
		uIButton = Util.CreateJellyImageButton("Icon_" + partnerListItem.data.index, itemGO, atlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, imageName, imageName, imageName, this.mBaseDepth + 2, Vector3.one, Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnPartnerPushedFromList", UIButtonMessage.Trigger.OnClick);
		uIButton.GetComponent<JellyImageButton>().SetBaseScale(0.9f);
		uIButton.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		// Lets a drag that starts on a button still scroll the list.
		UIDragScrollView uIDragScrollView = uIButton.gameObject.AddComponent<UIDragScrollView>();
		uIDragScrollView.scrollView = this.mIconList.mListScrollView;
		uISprite = Util.CreateSprite("Lvl_" + partnerListItem.data.index, uIButton.gameObject, image);
		Util.SetSpriteInfo(uISprite, imageName2, this.mBaseDepth + 3, new Vector3(0f, -55f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
		// The list is built only after the open animation has finished.
		this.ListOpen();
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
	}

	/// <summary>
	/// The back key behaves exactly like the cancel button.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != StageCharaDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.mSelectedPartnerNo = this.mGame.mCompanionIndex;
		this.Close();
	}

	public void SetClosedCallback(StageCharaDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void OnPartnerPushedFromList(GameObject a_go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != StageCharaDialog.STATE.MAIN)
		{
			return;
		}
		if (a_go != null)
		{
			string name = a_go.name;
			// For example, "Icon_12" splits into "Icon" and "12", which gives partner 12. Names
			// without an underscore do nothing.
			if (name.Contains("_"))
			{
				string[] array = name.Split(new char[]
				{
					'_'
				});
				if (array.Length > 1)
				{
					int num = int.Parse(array[1]);
					this.mSelectedPartnerNo = num;
					this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
					// Moving to WAIT blocks further picks and cancel before Close runs.
					this.mState.Reset(StageCharaDialog.STATE.WAIT, true);
					this.Close();
				}
			}
		}
	}
}

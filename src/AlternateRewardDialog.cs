/*
 * Shows a list of accessories as a horizontally scrolling row of icons with counts, with an OK
 * button that appears 0.8 seconds after opening finishes. Init copies the list and must run before
 * BuildDialog. BuildDialog turns each entry into a VertiaclListItem holding an icon name and a
 * number, and hands the items to an SMVerticalList whose OnCreateItem draws each cell. A
 * StatusManager gates closing, and SetInputEnabled switches between MAIN, where OK is accepted,
 * and WAIT.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AlternateRewardDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		OK,
	}

	public enum STATE
	{
		MAIN,
		WAIT,
	}

	private SELECT_ITEM mSelectItem;

	private OnDialogClosed mCallback;

	protected SMVerticalList mList;

	protected SMVerticalListInfo mListInfo;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	protected List<SMVerticalListItem> mListItem = new List<SMVerticalListItem>();

	/// <summary>
	/// This is a copy of the list given to Init, so later changes to the caller's list do not alter
	/// what is shown.
	/// </summary>
	private List<AccessoryData> mData;

	private JALTAROImage atlas;

	private float mCounter = 0.0f;
	/// <summary>
	/// mOKEnable is true only from OnOpenFinished until Update builds the OK button, and mCounter
	/// measures the time since opening finished.
	/// </summary>
	private bool mOKEnable = false;

	public override void Start()
	{
		base.Start();
		
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public void Init(List<AccessoryData> a_data)
	{
		mData = new List<AccessoryData>(a_data);
		mGame.PlaySe("VOICE_005", -1);
	}

	public override void Update()
	{
		base.Update();

		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}

		// The OK button is built here once more than 0.8 seconds have passed since opening
		// finished. Clearing mOKEnable stops it being built again until OnOpenFinished raises the
		// flag.
		mCounter += UnityEngine.Time.deltaTime;
		if (mOKEnable && mCounter > 0.8f)
		{
			// OKボタン
			string image = "LC_button_ok2";
			UIButton ybutton = Util.CreateJellyImageButton("ButtonOK", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(ybutton, image, image, image, mBaseDepth + 3, new Vector3(0, -120.0f, 0), Vector3.one);
			Util.AddImageButtonMessage(ybutton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
			mOKEnable = false;
		}

		mState.Update();
	}

	public override void BuildDialog()
	{
		gameObject.transform.localPosition = new Vector3(0, 0, mBaseZ);
		// Sprite data
		atlas = ResourceManager.LoadImage("HUD").Image;

		// Load Font
		UIFont atlasFont = GameMain.LoadFont();

		// Frame
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		// Title
		InitDialogTitle(Localization.Get("GetAccessory_Item_Title"));

		UISprite waku = Util.CreateSprite("BoosterBoard", gameObject, atlas);
		Util.SetSpriteInfo(waku, "instruction_panel2", mBaseDepth + 2, new Vector3(0, 55.0f, 0), Vector3.one, false);
		waku.SetDimensions(510, 115);
		waku.type = UIBasicSprite.Type.Sliced;

		UILabel desc = Util.CreateLabel("Desc", gameObject, atlasFont);
		string lbl = Localization.Get("chara_same_Desc00") + "\n" + Localization.Get("chara_same_Desc01") + Localization.Get("GetItemMail_Title");
		Util.SetLabelInfo(desc, lbl, mBaseDepth + 5, new Vector3(0, -45, 0), 26, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect2(desc);  // エフェクト追加

		for (int i = 0; i < mData.Count; ++i)
		{
			string sprName = string.Empty;
			int num = 0;
			AccessoryData data = mData[i];
			num = data.GetNum();
			// Each count defaults to GetNum. Gems take the count from GotID, which must be a
			// decimal integer for int.Parse, and boosters take kind and count from GetBooster and
			// the icon from the booster table indexed by kind. Types not listed keep an empty
			// sprite name.
			switch (data.AccessoryType)
			{
			case AccessoryData.ACCESSORY_TYPE.GEM:
				sprName = "icon_84jem";
				num = int.Parse(data.GotID);
				break;
			case AccessoryData.ACCESSORY_TYPE.BOOSTER:
				Def.BOOSTER_KIND kind = Def.BOOSTER_KIND.NONE;
				int count = 0;
				data.GetBooster(out kind, out count);
				BoosterData boosters = mGame.mBoosterData[(int)kind];
				sprName = boosters.iconNameOff;
				num = count;
				break;
			case AccessoryData.ACCESSORY_TYPE.HEART:
				sprName = "icon_heart";
				break;
			case AccessoryData.ACCESSORY_TYPE.TROPHY:
				sprName = "icon_ranking_trophy";
				break;
			case AccessoryData.ACCESSORY_TYPE.WALL_PAPER:
				sprName = "ac_icon_wallpaper_complete";
				break;
			case AccessoryData.ACCESSORY_TYPE.WALL_PAPER_PIECE:
				sprName = "icon_wallpaper";
				break;
			case AccessoryData.ACCESSORY_TYPE.GROWUP:
				sprName = "icon_level";
				break;
			}
			VertiaclListItem item = VertiaclListItem.Make(sprName, num);
			mListItem.Add(item);
		}

		// Width grows by 90 per item and stops at 450: three items give 270, and seven give 630,
		// which is cut to 450, with the rest reached by scrolling.
		int ScrollBerWidth = mData.Count * 90;
		if (ScrollBerWidth > 450)
		{
			ScrollBerWidth = 450;
		}
		mListInfo = new SMVerticalListInfo(1, ScrollBerWidth, 100.0f, 1, ScrollBerWidth, 100.0f, 1, 90, 0);
		mList = SMVerticalList.Make(waku.gameObject, this, mListInfo, mListItem, 0.0f, 0.0f, mBaseDepth + 6, true, UIScrollView.Movement.Horizontal, false, false, UIWidget.Pivot.Top);
		mList.OnCreateItem = OnCreateItem;
		mList.HideScrollBar();

	}

	protected virtual void OnCreateItem(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		// Draws one cell: a blank backing sprite sized to the list cell, the item's icon, and its
		// count label anchored to the icon's lower right.
		int depth = mBaseDepth + 7;
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		VertiaclListItem data = item as VertiaclListItem;

		float cwidth = mList.mList.cellWidth;
		float cheight = mList.mList.cellHeight;

		// Back
		UISprite backSpr = Util.CreateSprite("Back" + index, itemGO, atlas);
		Util.SetSpriteInfo(backSpr, "null", depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		backSpr.width = (int)cwidth;
		backSpr.height = (int)cheight;

		UIFont atlasFont = GameMain.LoadFont();

		UISprite bd = Util.CreateSprite("Board_" + index, itemGO, atlas);
		Util.SetSpriteInfo(bd, data.ImageName, depth + 1, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);

		// 所持数
		UILabel num = Util.CreateLabel("RewardNum", bd.gameObject, atlasFont);
		Util.SetLabelInfo(num, string.Format(Localization.Get("Gift_Number"), data.ItemNum), depth + 2, new Vector3(40, -30, 0), 18, 0, 0, UIWidget.Pivot.Right);
		// The colour is given as 0–255 channel values divided by 255, with a white outline.
		num.color = new Color(102.0f / 255.0f, 67.0f / 255.0f, 38.0f / 255.0f);
		num.effectStyle = UILabel.Effect.Outline8;
		num.effectColor = Color.white;
		num.effectDistance = new Vector2(2.0f, 2.0f);
	}

	public void OnClosePushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.PlaySe("SE_POSITIVE", -1);
		Close();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
		mList.ScrollCustomStop();
		// Once opening ends, the flag is raised and the counter zeroed, so Update counts the OK
		// button delay from here.
		mOKEnable = true;
		mCounter = 0.0f;
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// SELECT_ITEM has only OK, so the callback always receives OK.
			mCallback(mSelectItem);
		}
	}

	public override void OnBackKeyPress()
	{
		// The back key does nothing from the end of opening until the OK button exists; otherwise
		// it behaves like OK.
		if (!mOKEnable)
		{
			OnClosePushed();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetInputEnabled(bool _enable)
	{
		if (_enable)
		{
			// WAIT makes OnClosePushed ignore presses, and MAIN accepts them again.
			mState.Reset(STATE.MAIN, true);
		}
		else
		{
			mState.Reset(STATE.WAIT, true);
		}
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	public class VertiaclListItem : SMVerticalListItem, IComparable
	{
		public string ImageName
		{
			get;
			set;
		}

		public int ItemNum
		{
			get;
			set;
		}

		public int CompareTo(VertiaclListItem _obj)
		{
			// Orders items by ImageName with string.CompareTo, which is culture-sensitive. The
			// non-generic overload casts with as, so a non-item argument arrives as null.
			return ImageName.CompareTo(_obj.ImageName);
		}

		int IComparable.CompareTo(object _obj)
		{
			return CompareTo(_obj as VertiaclListItem);
		}

		public static VertiaclListItem Make(string a_imageName, int a_num)
		{
			VertiaclListItem itemData = new VertiaclListItem()
			{
				ImageName = a_imageName,
				ItemNum = a_num
			};

			return itemData;
		}
	}
}

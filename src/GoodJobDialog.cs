/*
 * Shows a reward dialog after the player receives an accessory or roadblock keys. One of the three
 * Init methods must run before BuildDialog. The accessory Init grants the item, saves, and picks
 * the title, text, icon and layout kind. The string Init takes these values as given, and the
 * roadblock Init sets up a key layout. BuildDialog draws a frame for the chosen layout, and its
 * piece and key rows use up mCount. Update adds the OK button once enough non-busy time has
 * passed, and a finished close calls the callback from SetClosedCallback.
 */
using System;
using System.Collections.Generic;

public class GoodJobDialog : DialogBase
{
	public GoodJobDialog()
	{
	}

	public AccessoryData Data
	{
		get
		{
			return this.mData;
		}
	}

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Grants a_data through AddAccessory, which reports back the amount and a booster table index.
	/// count is kept for BuildDialog's piece or key rows as the number of new items minus one, so 0
	/// means one item. Accessory types with no case keep an empty title and text and the default
	/// DIALOG layout.
	/// </summary>
	public void Init(AccessoryData a_data, int count, bool a_addAccessory = true)
	{
		this.mData = a_data;
		this.mCount = count;
		int amount;
		int index;
		tq.mPlayer.AddAccessory(this.mData, out amount, out index, a_addAccessory, false, 7);
		switch (a_data.AccessoryType)
		{
		case AccessoryData.ACCESSORY_TYPE.BOOSTER:
		{
			// index is read only here. The booster's off-state icon goes into mIconName, so
			// BuildDialog's default branch shows it instead of mImagename. mItemtype is left
			// unchanged, so a new dialog uses the DIALOG layout.
			BoosterData boosterData = tq.mBoosterData[index];
			this.mIconName = boosterData.iconNameOff;
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			string text = Localization.Get(boosterData.name);
			this.mText = string.Format(Localization.Get("GetAccessory_BOOSTER_Desc"), text, amount);
			break;
		}
		case AccessoryData.ACCESSORY_TYPE.GEM:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_GEM_Desc"), amount);
			this.mImagename = "icon_currency";
			this.mIsGotGem = true;
			this.mItemtype = GoodJobDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.HEART:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_HEART_Desc"), amount);
			this.mImagename = "icon_heart";
			this.mItemtype = GoodJobDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.HEART_PIECE:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = string.Format(Localization.Get("GetAccessory_Heart_Piece_Desc"), amount);
			this.mImagename = "icon_heart";
			this.mItemtype = GoodJobDialog.ITEMTYPE.HEART_PIECE;
			break;
		case AccessoryData.ACCESSORY_TYPE.RB_KEY:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_RBKEY_Desc");
			this.mImagename = "icon_loadblock_key";
			this.mItemtype = GoodJobDialog.ITEMTYPE.KEY;
			// Stored so BuildDialog can look up the three accessories belonging to this roadblock.
			this.mRBStage = this.mData.GetRBKeyStageNo();
			break;
		case AccessoryData.ACCESSORY_TYPE.WALL_PAPER:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_WallPapper_Desc");
			this.mImagename = "icon_wallpaper";
			this.mItemtype = GoodJobDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.WALL_PAPER_PIECE:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_WallPapper_Piece_Desc");
			this.mImagename = "icon_wallpaper";
			this.mItemtype = GoodJobDialog.ITEMTYPE.DIALOG;
			break;
		case AccessoryData.ACCESSORY_TYPE.GROWUP_PIECE:
			this.mTitle = Localization.Get("GetAccessory_Item_Title");
			this.mText = Localization.Get("GetAccessory_Growup_Piece_Desc");
			this.mImagename = "star_gold";
			this.mItemtype = GoodJobDialog.ITEMTYPE.GROW_PIECE;
			break;
		}
		// Saves after every accessory type, whether or not a case matched.
		tq.Save();
	}

	/// <summary>
	/// Sets up a plain DIALOG layout from the given strings. a_name becomes the icon; passing
	/// "null" makes BuildDialog fall back to mImagename. An a_last of -1 skips the stage label.
	/// </summary>
	public void Init(string a_name, string a_title, string a_text, int a_last = -1)
	{
		this.mData = null;
		this.mIconName = a_name;
		this.mTitle = a_title;
		this.mText = a_text;
		this.mItemtype = GoodJobDialog.ITEMTYPE.DIALOG;
		if (a_last != -1)
		{
			int stage;
			int subStage;
			Def.SplitStageNo(a_last, out stage, out subStage);
			// Stage 12 with sub-stage 0 gives "12"; sub-stage 3 gives "12_3".
			if (subStage == 0)
			{
				this.mLastStage = string.Empty + stage;
			}
			else
			{
				this.mLastStage = string.Format("{0}_{1}", stage, subStage);
			}
		}
	}

	/// <summary>
	/// Uses the key layout when a roadblock was opened by something other than keys. The stage part
	/// of a_last becomes mRBStage so BuildDialog can find that roadblock's keys, and
	/// mIsRBUnlockByOther makes BuildDialog work out mCount itself.
	/// </summary>
	public void InitRBKeyUnlockByOther(int a_last, RoadBlockDialog.SELECT_ITEM i)
	{
		this.mData = null;
		this.mTitle = Localization.Get("Unlock_RB_Key_Get_Title");
		if (i == RoadBlockDialog.SELECT_ITEM.UNLOCK_SD)
		{
			this.mText = Localization.Get("Unlock_RB_Key_Get_Text00");
		}
		else
		{
			this.mText = Localization.Get("Unlock_RB_Key_Get_Text01");
		}
		this.mImagename = "icon_loadblock_key";
		this.mItemtype = GoodJobDialog.ITEMTYPE.KEY;
		this.mIsRBUnlockByOther = true;
		int stage;
		int subStage;
		Def.SplitStageNo(a_last, out stage, out subStage);
		if (subStage == 0)
		{
			this.mLastStage = string.Empty + stage;
		}
		else
		{
			this.mLastStage = string.Format("{0}_{1}", stage, subStage);
		}
		this.mRBStage = stage;
	}

	public override void Update()
	{
		base.Update();
		// While busy, only the state machine advances, so mCounter does not count that time and
		// the OK button waits.
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case GoodJobDialog.STATE.MAIN:
			break;
		case GoodJobDialog.STATE.WAIT:
			break;
		}
		this.mCounter += UnityEngine.Time.deltaTime;
		// mOKEnable is cleared after the first creation, so the button is built once, a little
		// over 0.8 seconds of non-busy time after opening. A click on it sends OnClosePushed.
		if (this.mOKEnable && this.mCounter > 0.8f)
		{
			string name = "LC_button_ok2";
			UIButton uibutton = Util.CreateJellyImageButton("ButtonOK", base.gameObject, this.atlas);
			Util.SetImageButtonInfo(uibutton, name, name, name, this.mBaseDepth + 3, new UnityEngine.Vector3(0f, -97f, 0f), UnityEngine.Vector3.one);
			Util.AddImageButtonMessage(uibutton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
			this.mOKEnable = false;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Picks a frame by mItemtype. Both piece layouts and the key layout count mCount down to -1,
	/// so a second call would draw no new items.
	/// </summary>
	public override void BuildDialog()
	{
		base.gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, this.mBaseZ);
		UIFont atlasFont = GameMain.LoadFont();
		if (this.mItemtype == GoodJobDialog.ITEMTYPE.GROW_PIECE)
		{
			this.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, DialogBase.DIALOG_STYLE.TITLED, this.mTitle, true, 0, 0);
			UISprite uisprite = Util.CreateSprite("BoosterBoard", base.gameObject, this.atlas);
			Util.SetSpriteInfo(uisprite, "instruction_panel2", this.mBaseDepth + 2, new UnityEngine.Vector3(0f, 67f, 0f), UnityEngine.Vector3.one, false);
			uisprite.SetDimensions(510, 104);
			uisprite.type = UIBasicSprite.Type.Advanced;
			uisprite.centerType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.leftType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.topType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.rightType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
			UISprite frame = Util.CreateSprite("Frame2", base.gameObject, this.atlas);
			float posX = -230f;
			int goldCount;
			// Eight slots, left to right: empty stars for pieces not held, gold stars for pieces
			// held before this award, then mCount+1 new ones. For example, GrowUpPiece 5 and
			// mCount 1 give 3 empty, 3 gold and 2 new, at x from -230 to 260 in steps of 70.
			int emptyCount = tq.mPlayer.GrowUpPiece;
			goldCount = emptyCount - (this.mCount + 1);
			emptyCount = 8 - emptyCount;
			for (; emptyCount > 0; emptyCount--)
			{
				uisprite = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
				Util.SetSpriteInfo(uisprite, "star_gold_empty", this.mBaseDepth + 2, new UnityEngine.Vector3(posX, 68f, 0f), UnityEngine.Vector3.one, false);
				posX += 70f;
			}
			for (; goldCount > 0; goldCount--)
			{
				uisprite = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
				Util.SetSpriteInfo(uisprite, "star_gold", this.mBaseDepth + 2, new UnityEngine.Vector3(posX, 68f, 0f), UnityEngine.Vector3.one, false);
				posX += 70f;
			}
			while (this.mCount > -1)
			{
				uisprite = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
				Util.SetSpriteInfo(uisprite, "ranking1_00", this.mBaseDepth + 2, new UnityEngine.Vector3(posX, 68f, 0f), UnityEngine.Vector3.one, false);
				posX += 70f;
				this.mCount--;
			}
			UILabel uilabel = Util.CreateLabel("Text", base.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, this.mText, this.mBaseDepth + 2, new UnityEngine.Vector3(0f, -21f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		}
		else if (this.mItemtype == GoodJobDialog.ITEMTYPE.HEART_PIECE)
		{
			this.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, DialogBase.DIALOG_STYLE.TITLED, this.mTitle, true, 0, 0);
			UISprite uisprite = Util.CreateSprite("BoosterBoard", base.gameObject, this.atlas);
			Util.SetSpriteInfo(uisprite, "instruction_panel2", this.mBaseDepth + 2, new UnityEngine.Vector3(0f, 67f, 0f), UnityEngine.Vector3.one, false);
			uisprite.SetDimensions(510, 104);
			uisprite.type = UIBasicSprite.Type.Advanced;
			uisprite.centerType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.leftType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.topType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.rightType = UIBasicSprite.AdvancedType.Tiled;
			uisprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
			UISprite frame = Util.CreateSprite("Frame2", base.gameObject, this.atlas);
			float posX = -230f;
			int goldCount;
			// Same eight-slot row as the grow pieces, counted from HeartUpPiece instead.
			int emptyCount = tq.mPlayer.HeartUpPiece;
			goldCount = emptyCount - (this.mCount + 1);
			emptyCount = 8 - emptyCount;
			for (; emptyCount > 0; emptyCount--)
			{
				uisprite = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
				Util.SetSpriteInfo(uisprite, "star_gold_empty", this.mBaseDepth + 2, new UnityEngine.Vector3(posX, 68f, 0f), UnityEngine.Vector3.one, false);
				posX += 70f;
			}
			for (; goldCount > 0; goldCount--)
			{
				uisprite = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
				Util.SetSpriteInfo(uisprite, "star_gold", this.mBaseDepth + 2, new UnityEngine.Vector3(posX, 68f, 0f), UnityEngine.Vector3.one, false);
				posX += 70f;
			}
			while (this.mCount > -1)
			{
				uisprite = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
				Util.SetSpriteInfo(uisprite, "ranking1_00", this.mBaseDepth + 2, new UnityEngine.Vector3(posX, 68f, 0f), UnityEngine.Vector3.one, false);
				posX += 70f;
				this.mCount--;
			}
			UILabel uilabel = Util.CreateLabel("Text", base.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, this.mText, this.mBaseDepth + 2, new UnityEngine.Vector3(0f, -21f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		}
		else if (this.mItemtype == GoodJobDialog.ITEMTYPE.KEY)
		{
			this.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, DialogBase.DIALOG_STYLE.TITLED, this.mTitle, true, 0, 0);
			UISprite board = Util.CreateSprite("BoosterBoard", base.gameObject, this.atlas);
			Util.SetSpriteInfo(board, "instruction_panel2", this.mBaseDepth + 2, new UnityEngine.Vector3(0f, 67f, 0f), UnityEngine.Vector3.one, false);
			board.SetDimensions(510, 104);
			board.type = UIBasicSprite.Type.Advanced;
			board.centerType = UIBasicSprite.AdvancedType.Tiled;
			board.leftType = UIBasicSprite.AdvancedType.Tiled;
			board.topType = UIBasicSprite.AdvancedType.Tiled;
			board.rightType = UIBasicSprite.AdvancedType.Tiled;
			board.bottomType = UIBasicSprite.AdvancedType.Tiled;
			UISprite keySprite;
			float posX = -141f;
			// Starts at the three roadblock slots and drops by one for each old or new key; the
			// slots left over are drawn grayed.
			int remaining = 3;
			// Needs at least three indices for mRBStage. KeyCount is a field that is only added to
			// here, so it counts from zero only on the first build.
			List<int> roadBlockAccessoryIndex = tq.GetRoadBlockAccessoryIndex(this.mRBStage);
			for (int k = 0; k < 3; k++)
			{
				if (tq.mPlayer.IsAccessoryUnlock(roadBlockAccessoryIndex[k]))
				{
					this.KeyCount++;
				}
			}
			// Unlocked by other: KeyCount stays at the keys held and the rest count as new, so 1
			// held gives mCount 1 and two new keys. Otherwise the mCount+1 awarded keys are taken
			// out of the unlocked count; for example, 2 unlocked with mCount 0 leaves 1 old, 1 new
			// and 1 gray key, at x -141, 0 and 141.
			if (this.mIsRBUnlockByOther)
			{
				this.mCount = 3 - (this.KeyCount + 1);
			}
			else
			{
				this.KeyCount -= this.mCount + 1;
			}
			while (this.KeyCount > 0)
			{
				keySprite = Util.CreateSprite("backkey", board.gameObject, this.atlas);
				Util.SetSpriteInfo(keySprite, "itemGet_bg", this.mBaseDepth + 3, new UnityEngine.Vector3(posX, -1f, 0f), UnityEngine.Vector3.one, false);
				keySprite = Util.CreateSprite("oldimage", board.gameObject, this.atlas);
				Util.SetSpriteInfo(keySprite, "icon_loadblock_key", this.mBaseDepth + 4, new UnityEngine.Vector3(posX, -1f, 0f), UnityEngine.Vector3.one, false);
				remaining--;
				posX += 141f;
				this.KeyCount--;
			}
			while (this.mCount > -1)
			{
				keySprite = Util.CreateSprite("newimage", board.gameObject, this.atlas);
				Util.SetSpriteInfo(keySprite, "icon_loadblock_key", this.mBaseDepth + 5, new UnityEngine.Vector3(posX, -1f, 0f), UnityEngine.Vector3.one, false);
				remaining--;
				posX += 141f;
				// Each new key gets its own halo animation, but mUISsAnime keeps only the last
				// one.
				this.mUISsAnime = Util.CreateGameObject("KeyHalo", keySprite.gameObject).AddComponent<UISsSprite>();
				this.mUISsAnime.Animation = ResourceManager.LoadSsAnimation("MAP_KEY_HALO").SsAnime;
				this.mUISsAnime.depth = this.mBaseDepth + 4;
				this.mUISsAnime.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
				this.mUISsAnime.Play();
				this.mCount--;
			}
			for (; remaining > 0; remaining--)
			{
				keySprite = Util.CreateSprite("backkey", board.gameObject, this.atlas);
				Util.SetSpriteInfo(keySprite, "itemGet_bg", this.mBaseDepth + 3, new UnityEngine.Vector3(posX, -1f, 0f), UnityEngine.Vector3.one, false);
				keySprite = Util.CreateSprite("Remainingimage", board.gameObject, this.atlas);
				Util.SetSpriteInfo(keySprite, "icon_loadblock_key", this.mBaseDepth + 4, new UnityEngine.Vector3(posX, -1f, 0f), UnityEngine.Vector3.one, false);
				keySprite.color = UnityEngine.Color.gray;
				posX += 141f;
			}
			UILabel uilabel = Util.CreateLabel("Text", base.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, this.mText, this.mBaseDepth + 2, new UnityEngine.Vector3(0f, -18f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		}
		else
		{
			this.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, DialogBase.DIALOG_STYLE.TITLED, this.mTitle, true, 0, 0);
			UISprite frame = Util.CreateSprite("Frame", base.gameObject, this.atlas);
			Util.SetSpriteInfo(frame, "instruction_panel2", this.mBaseDepth + 1, new UnityEngine.Vector3(0f, 68f, 0f), UnityEngine.Vector3.one, false);
			frame.type = UIBasicSprite.Type.Sliced;
			frame.SetDimensions(510, 104);
			string spriteName = "null";
			// An icon name other than "null" wins; the booster case and the string Init set one.
			if (this.mIconName.CompareTo("null") != 0)
			{
				spriteName = this.mIconName;
			}
			else
			{
				spriteName = this.mImagename;
			}
			UISprite icon = Util.CreateSprite("IconImage", frame.gameObject, this.atlas);
			Util.SetSpriteInfo(icon, spriteName, this.mBaseDepth + 2, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Vector3.one, false);
			UILabel uilabel = Util.CreateLabel("Text", base.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, this.mText, this.mBaseDepth + 2, new UnityEngine.Vector3(0f, -18f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		}
		// The same sound plays for every layout.
		tq.PlaySe("SE_ACCESSORY_UNLOCK", -1, 1f, 0f);
	}

	public void OnClosePushed()
	{
		tq.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.Close();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	/// <summary>
	/// mSelectItem is never assigned in this class, so the callback receives OK, its default value.
	/// No callback is fine; nothing is called then.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
	}

	/// <summary>
	/// A back key press does nothing here, so it does not close the dialog.
	/// </summary>
	public override void OnBackKeyPress()
	{
	}

	public void SetClosedCallback(GoodJobDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Resets mState to MAIN or WAIT; the change shows through mState, which Update advances every
	/// frame.
	/// </summary>
	public void SetInputEnabled(bool _enable)
	{
		if (_enable)
		{
			this.mState.Reset(GoodJobDialog.STATE.MAIN, true);
		}
		else
		{
			this.mState.Reset(GoodJobDialog.STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Starts in MAIN.
	/// </summary>
	protected StatusManager<GoodJobDialog.STATE> mState = new StatusManager<GoodJobDialog.STATE>(GoodJobDialog.STATE.MAIN);

	private GoodJobDialog.SELECT_ITEM mSelectItem;

	/// <summary>
	/// The text "null" tells BuildDialog's default branch to use mImagename instead.
	/// </summary>
	private string mIconName = "null";

	private string mTitle = string.Empty;

	private string mText = string.Empty;

	private GoodJobDialog.ITEMTYPE mItemtype;

	private GoodJobDialog.OnDialogClosed mCallback;

	private string mLastStage = string.Empty;

	private string mImagename = string.Empty;

	/// <summary>
	/// One-shot flag that Update clears once the OK button exists.
	/// </summary>
	private bool mOKEnable = true;

	private AccessoryData mData;

	/// <summary>
	/// Every call into the game goes through this property.
	/// </summary>
	private GameMain tq { get { return this.mGame; } } // tq は mGame の書き違い

	/// <summary>
	/// Loaded when the dialog is constructed; every sprite and button here is built from it.
	/// </summary>
	private JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

	private int KeyCount;

	private bool mIsGotGem;

	/// <summary>
	/// Number of newly awarded items minus one, which BuildDialog counts down to -1.
	/// </summary>
	private int mCount;

	private UISsSprite mUISsAnime;

	private bool mIsRBUnlockByOther;

	/// <summary>
	/// Stays -1 until the accessory Init for a key or InitRBKeyUnlockByOther sets a roadblock
	/// stage.
	/// </summary>
	private int mRBStage = -1;

	/// <summary>
	/// Seconds of non-busy time since opening, compared with 0.8 in Update.
	/// </summary>
	private float mCounter;

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public enum SELECT_ITEM
	{
		OK
	}

	/// <summary>
	/// Callback type passed to SetClosedCallback and called once the close has finished.
	/// </summary>
	public delegate void OnDialogClosed(GoodJobDialog.SELECT_ITEM i);

	/// <summary>
	/// Selects BuildDialog's branch. DIALOG is the default value, so any Init that sets no type
	/// gets the single-icon layout.
	/// </summary>
	private enum ITEMTYPE
	{
		DIALOG,
		GROW_PIECE,
		HEART_PIECE,
		KEY
	}
}

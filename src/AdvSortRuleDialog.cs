/*
 * A modal dialog that lets the player pick one sort criterion from a grid of image buttons and
 * reports the pick through a callback once the dialog has closed. Make attaches the component to a
 * new child object, and BuildDialog lays out ten sort buttons in two columns of five, plus a
 * return button. Update moves the state from INIT to MAIN on the first frame the base dialog is
 * not busy. From then on, each button handler records a SELECT_ITEM, plays a sound and calls
 * Close. OnCloseFinished passes the recorded item to the callback set by SetClosedCallback, then
 * destroys the dialog object.
 */
using System;
using UnityEngine;

public class AdvSortRuleDialog : DialogBase
{
	/// <summary>
	/// Result handed to the callback; CANCEL is reported for the back key and the return button.
	/// </summary>
	public enum SELECT_ITEM
	{
		LV,
		SKILLLV,
		HP,
		ATK,
		DEF,
		RARE,
		NEW,
		ELEMENT,
		SERIES,
		CHARACTER,
		CANCEL
	}

	/// <summary>
	/// INIT lasts until the first non-busy Update and then becomes MAIN. Button handlers only act
	/// while the state is MAIN.
	/// </summary>
	public enum STATE
	{
		INIT,
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	public const int STAGESKIP_SHOP_IDX_BOTTOM = 24;

	public const int STAGESKIP_SHOP_IDX_NUM = 10;

	/// <summary>
	/// Set by the button handlers just before Close. If nothing sets it, it keeps the enum default,
	/// LV.
	/// </summary>
	private AdvSortRuleDialog.SELECT_ITEM mSelectItem;

	/// <summary>
	/// Optional. When it is null, closing still destroys the dialog but reports nothing.
	/// </summary>
	private AdvSortRuleDialog.OnDialogClosed mCallback;

	/// <summary>
	/// Copy of mState's status, refreshed on each non-busy Update.
	/// </summary>
	public AdvSortRuleDialog.STATE StateStatus;

	protected StatusManager<AdvSortRuleDialog.STATE> mState = new StatusManager<AdvSortRuleDialog.STATE>(AdvSortRuleDialog.STATE.INIT);

	public AdvSortRuleDialog.STATE OverwriteState = AdvSortRuleDialog.STATE.WAIT;

	private AdvSortRuleDialog.STATE mPrevStateError = AdvSortRuleDialog.STATE.MAIN;

	/// <summary>
	/// Creates a child object named _objname under _parent and adds this component to it. _depth
	/// becomes the base depth, and every button is drawn at that depth plus 4.
	/// </summary>
	public static AdvSortRuleDialog Make(GameObject _parent, string _objname, int _depth)
	{
		GameObject gameObject = Util.CreateGameObject(_objname, _parent);
		AdvSortRuleDialog advSortRuleDialog = gameObject.AddComponent<AdvSortRuleDialog>();
		advSortRuleDialog.mBaseDepth = _depth;
		return advSortRuleDialog;
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// While the base dialog is busy, only the state manager is advanced. The switch is skipped, so
	/// the change from INIT to MAIN waits until the dialog is idle.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		this.StateStatus = this.mState.GetStatus();
		switch (this.StateStatus)
		{
		case AdvSortRuleDialog.STATE.INIT:
			// Entering MAIN is what lets the button handlers respond.
			this.mState.Change(AdvSortRuleDialog.STATE.MAIN);
			break;
		case AdvSortRuleDialog.STATE.MAIN:
			break;
		case AdvSortRuleDialog.STATE.WAIT:
			break;
		}
		this.mState.Update();
	}

	/// <summary>
	/// The open/close speeds and flags are set before base.Awake, so they are already in place when
	/// the base class initializes.
	/// </summary>
	public override void Awake()
	{
		this.mJellyflg = Def.DIALOG_PRODUCT.NONE;
		this.mJellyDialogOpenSpeed = 0.3f;
		this.mJellyDialogCloseSpeed = 0.25f;
		this.mParticleFeather = true;
		base.Awake();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage advHudImage = ResourceManager.LoadImage("ADVHUD").Image;
		JALTAROImage advMenuTeamImage = ResourceManager.LoadImage("ADVMENUTEAM").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string message = Localization.Get("AdvSortRule_Title");
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		this.InitDialogTitle(message, null, null, 0, 0);
		// Left column at x = -150. Rows start at y = 175 and step by -95, giving 175, 80, -15,
		// -110 and -205 for the five buttons.
		float posX = -150f;
		float topY = 175f;
		float stepY = -95f;
		float posY = topY;
		// The sprite key comes from SortUtil for this sort kind, and the same key is passed for
		// all three image arguments.
		string levelBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.LEVEL);
		UIButton uIButton = Util.CreateJellyImageButton("LEVELButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, levelBtnKey, levelBtnKey, levelBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		// The handler is bound by its method name as a string, so renaming an On*Pushed method
		// silently unhooks its button.
		Util.AddImageButtonMessage(uIButton, this, "OnLEVELPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string hpBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.HP);
		uIButton = Util.CreateJellyImageButton("HPButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, hpBtnKey, hpBtnKey, hpBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnHPPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string atkBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.ATK);
		uIButton = Util.CreateJellyImageButton("ATKButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, atkBtnKey, atkBtnKey, atkBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnATKPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string defBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.DEF);
		uIButton = Util.CreateJellyImageButton("DEFButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, defBtnKey, defBtnKey, defBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnDEFPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string seriesBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.SERIES);
		uIButton = Util.CreateJellyImageButton("SERIESButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, seriesBtnKey, seriesBtnKey, seriesBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnSERIESPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		// Switches to the right column at x = 150 and restarts at the top row, so SKILLLEVEL lines
		// up beside LEVEL, RARE beside HP, and so on.
		posX = 150f;
		posY = topY;
		string skillLevelBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.SKILLLEVEL);
		uIButton = Util.CreateJellyImageButton("SKILLLEVELButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, skillLevelBtnKey, skillLevelBtnKey, skillLevelBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnSKILLLEVELPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string rareBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.RARE);
		uIButton = Util.CreateJellyImageButton("RAREButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, rareBtnKey, rareBtnKey, rareBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnRAREPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string newerBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.NEWER);
		uIButton = Util.CreateJellyImageButton("NEWERButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, newerBtnKey, newerBtnKey, newerBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnNEWERPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string elementBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.ELEMENT);
		uIButton = Util.CreateJellyImageButton("ELEMENTButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, elementBtnKey, elementBtnKey, elementBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnELEMENTPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		string characterBtnKey = SortUtil.GetBtnKey(SortUtil.SORTKIND.CHARACTER);
		uIButton = Util.CreateJellyImageButton("CHARACTERButton", base.gameObject, advMenuTeamImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uIButton, characterBtnKey, characterBtnKey, characterBtnKey, this.mBaseDepth + 4, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnCHARACTERPushed", UIButtonMessage.Trigger.OnClick);
		posY += stepY;
		// Sprite taken from the ADVHUD atlas rather than the team-menu atlas used by the sort
		// buttons.
		string closeImageName = "button_return";
		uIButton = Util.CreateJellyImageButton("CLOSEButton", base.gameObject, advHudImage, Util.BUTTON_TYPE.NORMAL);
		// Places the return button near the frame's top-right corner, measured from its centre.
		// For a frame 600 wide and 500 high it lands at (279, 230).
		Util.SetImageButtonInfo(uIButton, closeImageName, closeImageName, closeImageName, this.mBaseDepth + 4, new Vector3((float)(this.mDialogFrame.width / 2 - 21), (float)(this.mDialogFrame.height / 2 - 20), 0f), Vector3.one);
		// Routed through OnBackKeyPress, so the return button and the device back key share the
		// cancel path.
		Util.AddImageButtonMessage(uIButton, this, "OnBackKeyPress", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpening()
	{
		base.OnOpening();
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
	/// Runs after the close finishes. The callback is invoked before Destroy, so the dialog object
	/// still exists while the callback runs.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback.Invoke(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Passes a null sender; OnCancelPushed never reads it.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Each sort handler follows the same pattern. It ignores presses while the base is busy or the
	/// state is not MAIN, which blocks input during INIT, and otherwise records its item and
	/// closes.
	/// </summary>
	public void OnLEVELPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		// Every sort choice plays the positive sound; only cancel plays the negative one.
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.LV;
		this.Close();
	}

	/// <summary>
	/// Maps the HP button to SELECT_ITEM.HP.
	/// </summary>
	public void OnHPPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.HP;
		this.Close();
	}

	/// <summary>
	/// Maps the ATK button to SELECT_ITEM.ATK.
	/// </summary>
	public void OnATKPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.ATK;
		this.Close();
	}

	/// <summary>
	/// Maps the DEF button to SELECT_ITEM.DEF.
	/// </summary>
	public void OnDEFPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.DEF;
		this.Close();
	}

	/// <summary>
	/// Maps the SERIES button to SELECT_ITEM.SERIES.
	/// </summary>
	public void OnSERIESPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.SERIES;
		this.Close();
	}

	public void OnSKILLLEVELPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		// The SKILLLEVEL button maps to SKILLLV; the button names and enum names differ.
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.SKILLLV;
		this.Close();
	}

	/// <summary>
	/// Maps the RARE button to SELECT_ITEM.RARE.
	/// </summary>
	public void OnRAREPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.RARE;
		this.Close();
	}

	public void OnNEWERPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		// The NEWER button maps to NEW.
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.NEW;
		this.Close();
	}

	/// <summary>
	/// Maps the ELEMENT button to SELECT_ITEM.ELEMENT.
	/// </summary>
	public void OnELEMENTPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.ELEMENT;
		this.Close();
	}

	/// <summary>
	/// Maps the CHARACTER button to SELECT_ITEM.CHARACTER.
	/// </summary>
	public void OnCHARACTERPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.CHARACTER;
		this.Close();
	}

	/// <summary>
	/// Reached from the back key and the return button, and subject to the same busy and MAIN
	/// checks. A back press during INIT is therefore ignored.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != AdvSortRuleDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		// CANCEL is what the callback receives, so a caller can tell that no sort kind was chosen.
		this.mSelectItem = AdvSortRuleDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	/// <summary>
	/// Replaces any earlier callback. It must be set before the close finishes for the result to be
	/// delivered.
	/// </summary>
	public void SetClosedCallback(AdvSortRuleDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}

/*
 * Shows the details of a partner-type accessory from the trophy exchange list: an animated Live2D
 * model, the character name and skill text, and an exchange button that works only when the
 * player's trophies cover the price. Init supplies the list item and resolves the companion data
 * that BuildResource, BuildDialog and Update read. BuildDialog creates the Live2D render,
 * OnOpening shows it through a texture, and Close destroys both. The exchange button, the cancel
 * button or the back key records a SELECT_ITEM and closes. When closing finishes, unused assets
 * are unloaded and only then does the callback receive that choice.
 */
using System.Collections;
using UnityEngine;


public class TrophyDetailPartnerDialog : DialogBase
{
	/// <summary>
	/// The choice passed to the closed callback: BUY comes from the exchange button, and CANCEL
	/// comes from the cancel button or the back key.
	/// </summary>
	public enum SELECT_ITEM
	{
		CANCEL,
		BUY
	}

	/// <summary>
	/// In MAIN the button handlers act; WAIT is set once a choice is made, or through
	/// SetInputEnabled(false), so later presses are ignored.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	private TrophyDetailPartnerDialog.SELECT_ITEM mSelectItem;

	private TrophyDetailPartnerDialog.OnDialogClosed mCallback;

	/// <summary>
	/// Starts in MAIN so the buttons respond as soon as the base dialog stops being busy.
	/// </summary>
	protected StatusManager<TrophyDetailPartnerDialog.STATE> mState = new StatusManager<TrophyDetailPartnerDialog.STATE>(TrophyDetailPartnerDialog.STATE.MAIN);

	private Live2DRender mL2DRender;

	private UITexture mTexture;

	private CompanionData mCompanionData;

	private UISprite mShadow;

	private JALTAROImage atlas;

	/// <summary>
	/// Index into mGame.mCompanionData taken from GetGotIDByNum; -1 means no index was found.
	/// </summary>
	private int mChara_index;

	private AccessoryData mData;

	public AccessoryData Data
	{
		get
		{
			return this.mData;
		}
	}

	/// <summary>
	/// Trophy list entry that supplies the localized name key and the trophy price UseTrophy.
	/// </summary>
	private TrophyItemListItem mItemData;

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
		// While the base dialog is busy, any existing foot shadow is made fully transparent and
		// only the local state machine advances.
		if (base.GetBusy())
		{
			if (this.mShadow != null)
			{
				this.mShadow.color = Color.clear;
			}
			this.mState.Update();
			return;
		}
		// IsChanged limits shadow creation to the frame on which the base state has just become
		// MAIN, so only one shadow sprite is made per change.
		if (base.mBaseState.GetStatus() == DialogBase.BASE_STATE.MAIN && base.mBaseState.IsChanged())
		{
			// Companion index 10 gets no foot shadow; no shadow is made either when Init left
			// mCompanionData null for a bad index.
			if (this.mCompanionData != null && this.mCompanionData.index != 10)
			{
				this.mShadow = Util.CreateSprite("Shadow", base.gameObject, this.atlas);
				Util.SetSpriteInfo(this.mShadow, "character_foot2", this.mBaseDepth + 3, new Vector3(0f, -34f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			}
		}
		// Neither state runs any per-frame work; the state only gates the button handlers.
		switch (this.mState.GetStatus())
		{
		case TrophyDetailPartnerDialog.STATE.MAIN:
			break;
		case TrophyDetailPartnerDialog.STATE.WAIT:
			break;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Starts an asynchronous load of the companion's model key 0 and yields every frame until it
	/// reports DONE. BuildDialog later initialises its Live2D instance with the same key. Without
	/// companion data the coroutine ends at once.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		if (this.mCompanionData == null)
		{
			yield break;
		}
		ResLive2DAnimation anim = ResourceManager.LoadLive2DAnimationAsync(mCompanionData.GetModelKey(0));
		while (anim.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		yield break;
	}

	/// <summary>
	/// Looks up companion data only when the accessory is of PARTNER type and its index is not -1
	/// and below the list count. With 12 companions, for example, index 12 is rejected. Otherwise
	/// the field stays null and an error is logged.
	/// </summary>
	public void Init(AccessoryData a_data, TrophyItemListItem a_item)
	{
		this.mItemData = a_item;
		this.mData = a_data;
		// Cleared first so that a repeated Init with a non-partner accessory does not keep the
		// companion from an earlier call.
		this.mCompanionData = null;
		if (this.mData != null && this.mData.AccessoryType == AccessoryData.ACCESSORY_TYPE.PARTNER)
		{
			this.mChara_index = this.mData.GetGotIDByNum();
			if (this.mChara_index != -1 && this.mChara_index < this.mGame.mCompanionData.Count)
			{
				this.mCompanionData = this.mGame.mCompanionData[this.mChara_index];
			}
		}
		if (this.mCompanionData == null)
		{
			JALTAROLog.E("Companion Data is NULL !!!");
		}
	}

	public override void BuildDialog()
	{
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, this.mBaseZ);
		// The HUD atlas is kept in a field because Update builds the foot shadow sprite from it.
		this.atlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage image = ResourceManager.LoadImage("TROPHY").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string text = Localization.Get("TrophyPrizeInfo_CharaInfo");
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		this.InitDialogTitle(text, null, null, 0, 0);
		if (this.mCompanionData != null)
		{
			// Renders into a 568x568 target, which OnOpening displays at 450x450 scaled by 0.66.
			this.mL2DRender = this.mGame.CreateLive2DRender(568, 568);
			Live2DInstance live2DInstance = Util.CreateGameObject("DummyPartner", this.mL2DRender.gameObject).AddComponent<Live2DInstance>();
			live2DInstance.Init(this.mCompanionData.GetModelKey(0), Vector3.zero, 1f, Live2DInstance.PIVOT.CENTER);
			// The wait motion loops, so the model stays animated while the dialog is open.
			live2DInstance.StartMotion("motions/wait00.mtn", true, -1);
			live2DInstance.Position = Vector3.zero;
			this.mL2DRender.ResisterInstance(live2DInstance);
		}
		UILabel uiLabel = Util.CreateLabel("CharacterName", base.gameObject, atlasFont);
		// The entry's Name is a localization key, and the localized text is passed through
		// string.Format with no arguments.
		text = string.Format(Localization.Get(this.mItemData.data.Name), new object[0]);
		Util.SetLabelInfo(uiLabel, text, this.mBaseDepth + 6, new Vector3(0f, 212f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		uiLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		UISprite uisprite = Util.CreateSprite("MessageFrame", base.gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite, "instruction_panel15", this.mBaseDepth + 2, new Vector3(0f, -125f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(515, 101);
		GameObject gameObject = uisprite.gameObject;
		uisprite = Util.CreateSprite("MessageFrameTitle", gameObject, this.atlas);
		Util.SetSpriteInfo(uisprite, "instruction_accessory10", this.mBaseDepth + 3, new Vector3(0f, 52f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(499, 42);
		uiLabel = Util.CreateLabel("SkillName", uisprite.gameObject, atlasFont);
		// Skill text reads the companion data found in Init, and is empty when none was found.
		text = (this.mCompanionData != null) ? this.mCompanionData.GetSkillName(1) : string.Empty;
		// Line breaks are removed so the skill name fits the single title bar.
		text = text.Replace("\n", string.Empty);
		Util.SetLabelInfo(uiLabel, text, this.mBaseDepth + 6, new Vector3(0f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uiLabel.effectStyle = UILabel.Effect.Shadow;
		// Parented to the message frame rather than the title bar, so its offset is measured from
		// the frame.
		uiLabel = Util.CreateLabel("SkillDesc", gameObject.gameObject, atlasFont);
		text = (this.mCompanionData != null) ? (this.mCompanionData.GetSkillDesc(1) + this.mCompanionData.GetSkillSubDesc(1)) : string.Empty;
		Util.SetLabelInfo(uiLabel, text, this.mBaseDepth + 6, new Vector3(0f, -8f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		uiLabel.color = new Color(0.2509804f, 0.20784314f, 0.07058824f);
		uiLabel.spacingY = 7;
		// The button is clickable only when the price is at most the player's trophies. At a price
		// of 300, having 300 trophies shows the active button; having 299 shows a grayed sprite
		// with no click handler.
		if (this.mItemData.data.UseTrophy <= this.mGame.mPlayer.GetTrophy())
		{
			UIButton uibutton = Util.CreateJellyImageButton("ButtonClose", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uibutton, "LC_button_exchange", "LC_button_exchange", "LC_button_exchange", this.mBaseDepth + 3, new Vector3(0f, -227f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uibutton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
			uiLabel = Util.CreateLabel("Price", uibutton.gameObject, atlasFont);
			// Concatenating with string.Empty turns the integer price into label text.
			Util.SetLabelInfo(uiLabel, string.Empty + this.mItemData.data.UseTrophy, this.mBaseDepth + 4, new Vector3(46f, -2f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(uiLabel);
		}
		else
		{
			uisprite = Util.CreateSprite("ButtonClose", base.gameObject, image);
			Util.SetSpriteInfo(uisprite, "LC_button_exchange", this.mBaseDepth + 3, new Vector3(0f, -227f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uiLabel = Util.CreateLabel("Price", uisprite.gameObject, atlasFont);
			Util.SetLabelInfo(uiLabel, string.Empty + this.mItemData.data.UseTrophy, this.mBaseDepth + 4, new Vector3(46f, -2f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(uiLabel);
			uisprite.color = Color.gray;
			uiLabel.color = new Color(0.3764706f, 0.32941177f, 0.12941177f, 1f);
		}
		// In either branch uiLabel is now the price label, so its size 30 set above is reduced to
		// 24.
		uiLabel.fontSize = 24;
		this.CreateCancelButton("OnCancelPushed");
	}

	/// <summary>
	/// Handler for the exchange button. It is ignored while busy or after a choice has been made,
	/// and records BUY.
	/// </summary>
	public void OnClosePushed()
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != TrophyDetailPartnerDialog.STATE.MAIN)
		{
			return;
		}
		// WAIT is set before Close so that a second click during closing is ignored.
		this.mState.Reset(TrophyDetailPartnerDialog.STATE.WAIT, true);
		this.mSelectItem = TrophyDetailPartnerDialog.SELECT_ITEM.BUY;
		this.Close();
	}

	/// <summary>
	/// go is not read; the back key passes null.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != TrophyDetailPartnerDialog.STATE.MAIN)
		{
			return;
		}
		this.mState.Reset(TrophyDetailPartnerDialog.STATE.WAIT, true);
		this.mSelectItem = TrophyDetailPartnerDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	/// <summary>
	/// Destroys the texture and the Live2D render objects before the base close, and plays the
	/// sound on every close path.
	/// </summary>
	public override void Close()
	{
		if (this.mTexture != null)
		{
			UnityEngine.Object.Destroy(this.mTexture.gameObject);
		}
		if (this.mL2DRender != null)
		{
			UnityEngine.Object.Destroy(this.mL2DRender.gameObject);
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		base.Close();
	}

	public override void OnOpening()
	{
		base.OnOpening();
		this.mTexture = Util.CreateGameObject("Texture", base.gameObject).AddComponent<UITexture>();
		// Uses the mL2DRender made by BuildDialog; it is null when no companion data was
		// found, and the texture is then left empty.
		if (this.mL2DRender != null)
		{
			this.mTexture.mainTexture = this.mL2DRender.RenderTexture;
		}
		this.mTexture.SetDimensions(450, 450);
		this.mTexture.transform.localPosition = new Vector3(0f, 105f, -50f);
		this.mTexture.depth = this.mBaseDepth + 10;
		this.mTexture.transform.localScale = new Vector3(0.66f, 0.66f, 1f);
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	/// <summary>
	/// Does not call the base version; the result is delivered by CloseProcess instead.
	/// </summary>
	public override void OnCloseFinished()
	{
		base.StartCoroutine(this.CloseProcess());
	}

	public IEnumerator CloseProcess()
	{
		// The callback runs only after the asset unload coroutine has finished.
		yield return base.StartCoroutine(this.UnloadUnusedAssets());
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		yield break;
	}

	/// <summary>
	/// The back key behaves like cancel, with the same busy and state guards.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void SetClosedCallback(TrophyDetailPartnerDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Lets the caller block or allow the button handlers. Enabling resets the state to MAIN, so a
	/// new choice is accepted even after an earlier one.
	/// </summary>
	public void SetInputEnabled(bool _enable)
	{
		if (_enable)
		{
			this.mState.Reset(TrophyDetailPartnerDialog.STATE.MAIN, true);
		}
		else
		{
			this.mState.Reset(TrophyDetailPartnerDialog.STATE.WAIT, true);
		}
	}
}

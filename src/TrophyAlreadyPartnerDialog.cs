/*
 * Shows a partner character the player already owns as an animated Live2D model, with an exchange
 * button priced in trophies and a cancel button. Init resolves the companion from the accessory
 * data. BuildResource waits for its model to load, BuildDialog creates the render and widgets, and
 * OnOpening puts the render texture on screen. Either push handler moves mState to WAIT, records
 * BUY or CANCEL and closes. Close frees the render objects, and CloseProcess unloads unused assets
 * before handing the choice to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrophyAlreadyPartnerDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		CANCEL,
		BUY
	}

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(TrophyAlreadyPartnerDialog.SELECT_ITEM i);

	/// <summary>
	/// Starts as CANCEL and is replaced only by the two push handlers before they call Close.
	/// </summary>
	private TrophyAlreadyPartnerDialog.SELECT_ITEM mSelectItem = TrophyAlreadyPartnerDialog.SELECT_ITEM.CANCEL;

	private TrophyAlreadyPartnerDialog.OnDialogClosed mCallback;

	private Live2DRender mL2DRender;

	private UITexture mTexture;

	private CompanionData mCompanionData;

	private UISprite mShadow;

	private JALTAROImage atlas;

	/// <summary>
	/// Index into mGame.mCompanionData returned by GetGotIDByNum; -1 means no companion was found.
	/// </summary>
	private int mChara_index;

	private AccessoryData mData;

	private TrophyItemListItem mItemData;

	/// <summary>
	/// MAIN lets the push handlers act, while WAIT makes both of them return at once.
	/// </summary>
	protected StatusManager<TrophyAlreadyPartnerDialog.STATE> mState = new StatusManager<TrophyAlreadyPartnerDialog.STATE>(TrophyAlreadyPartnerDialog.STATE.MAIN);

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
	/// Must run before BuildResource and BuildDialog, because both read mCompanionData and
	/// BuildDialog reads a_item's limit and price without a null check. If the accessory is not a
	/// partner, or the index is -1 or past the end of mCompanionData, the companion stays null.
	/// That case is logged and yields a dialog with no model and no shadow.
	/// </summary>
	public void Init(AccessoryData a_data, TrophyItemListItem a_item)
	{
		this.mItemData = a_item;
		this.mData = a_data;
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

	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			// While the dialog is busy, the shadow, once created, is made fully transparent.
			if (this.mShadow != null)
			{
				this.mShadow.color = Color.clear;
			}
			this.mState.Update();
			return;
		}
		// IsChanged is true only on the first frame in MAIN, so the shadow is created once.
		// Companion index 10 gets no shadow, nor does a dialog whose Init found no companion.
		if (this.mBaseState.GetStatus() == DialogBase.BASE_STATE.MAIN && this.mBaseState.IsChanged() && this.mCompanionData != null && this.mCompanionData.index != 10)
		{
			this.mShadow = Util.CreateSprite("Shadow", base.gameObject, this.atlas);
			Util.SetSpriteInfo(this.mShadow, "character_foot2", this.mBaseDepth + 3, new Vector3(0f, -34f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}
		switch (this.mState.GetStatus())
		{
		case TrophyAlreadyPartnerDialog.STATE.MAIN:
			break;
		case TrophyAlreadyPartnerDialog.STATE.WAIT:
			break;
		}
		this.mState.Update();
	}

	public override IEnumerator BuildResource()
	{
		if (this.mCompanionData == null)
		{
			yield break;
		}
		// Yields one frame at a time until the model for key 0 reports DONE; with no companion,
		// the coroutine ends at once.
		ResLive2DAnimation anim = ResourceManager.LoadLive2DAnimationAsync(this.mCompanionData.GetModelKey(0));
		while (anim.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		yield break;
	}

	public override void BuildDialog()
	{
		// The HUD atlas is kept in a field because Update uses it later to create the shadow
		// sprite.
		this.atlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage image = ResourceManager.LoadImage("TROPHY").Image;
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, this.mBaseZ);
		UIFont atlasFont = GameMain.LoadFont();
		string text = Localization.Get("TrophyPrizeInfo_CharaInfo");
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		base.InitDialogTitle(text, null, null, 0, 0);
		if (this.mCompanionData != null)
		{
			// A 568 x 568 render holds one model at the origin looping wait00. OnOpening shows its
			// RenderTexture, and Close destroys it.
			this.mL2DRender = this.mGame.CreateLive2DRender(568, 568);
			Live2DInstance live2DInstance = Util.CreateGameObject("DummyPartner", this.mL2DRender.gameObject).AddComponent<Live2DInstance>();
			live2DInstance.Init(this.mCompanionData.GetModelKey(0), Vector3.zero, 1f, Live2DInstance.PIVOT.CENTER);
			live2DInstance.StartMotion("motions/wait00.mtn", true, -1);
			live2DInstance.Position = Vector3.zero;
			this.mL2DRender.ResisterInstance(live2DInstance);
		}
		UILabel uilabel = Util.CreateLabel("CharacterName", base.gameObject, atlasFont);
		text = string.Format(Localization.Get("chara_same_Desc00"), new object[0]);
		Util.SetLabelInfo(uilabel, text, this.mBaseDepth + 6, new Vector3(0f, 197f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		UISprite sprite = Util.CreateSprite("MessageFrameTitle", base.gameObject, this.atlas);
		Util.SetSpriteInfo(sprite, "icon_level", this.mBaseDepth + 12, new Vector3(-41f, -129f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uilabel = Util.CreateLabel("SkillDesc", base.gameObject, atlasFont);
		text = string.Format(Localization.Get("chara_same_Desc01"), new object[0]);
		Util.SetLabelInfo(uilabel, text, this.mBaseDepth + 12, new Vector3(-164f, -143f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel = Util.CreateLabel("SkillDesc", base.gameObject, atlasFont);
		text = string.Format(Localization.Get("chara_same_Desc02"), new object[0]);
		Util.SetLabelInfo(uilabel, text, this.mBaseDepth + 12, new Vector3(128f, -143f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		UIButton uibutton;
		// Three cases, chosen by stock and trophies. A limit of 0 or less shows a sold-out image
		// with no click message. A price at or below the player's trophies gives an exchange
		// button that calls OnClosePushed. Otherwise the exchange button shows its price in red
		// and has no click message. For example, a price of 50 with 40 trophies takes the third
		// case.
		if (this.mItemData.limit <= 0)
		{
			uibutton = Util.CreateJellyImageButton("BuyButton", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uibutton, "LC_soldout", "LC_soldout", "LC_soldout", this.mBaseDepth + 3, new Vector3(0f, -233f, 0f), Vector3.one);
		}
		else if (this.mItemData.data.UseTrophy <= this.mGame.mPlayer.GetTrophy())
		{
			uibutton = Util.CreateJellyImageButton("ButtonClose", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uibutton, "LC_button_exchange", "LC_button_exchange", "LC_button_exchange", this.mBaseDepth + 3, new Vector3(0f, -227f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uibutton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
			uilabel = Util.CreateLabel("Price", uibutton.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, string.Empty + this.mItemData.data.UseTrophy, this.mBaseDepth + 4, new Vector3(46f, -2f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(uilabel);
			uilabel.fontSize = 24;
		}
		else
		{
			uibutton = Util.CreateJellyImageButton("ButtonClose", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uibutton, "LC_button_exchange", "LC_button_exchange", "LC_button_exchange", this.mBaseDepth + 3, new Vector3(0f, -227f, 0f), Vector3.one);
			uilabel = Util.CreateLabel("Price", uibutton.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, string.Empty + this.mItemData.data.UseTrophy, this.mBaseDepth + 4, new Vector3(46f, -2f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(uilabel);
			uilabel.color = Color.red;
			uilabel.fontSize = 24;
		}
		this.CreateCancelButton("OnCancelPushed");
	}

	/// <summary>
	/// Click handler of the exchange button; it records BUY. Switching to WAIT before Close makes
	/// any later press of either button return early.
	/// </summary>
	public void OnClosePushed()
	{
		if (this.GetBusy())
		{
			return;
		}
		TrophyAlreadyPartnerDialog.STATE status = (TrophyAlreadyPartnerDialog.STATE)this.mState.GetStatus();
		if (status != TrophyAlreadyPartnerDialog.STATE.MAIN)
		{
			return;
		}
		this.mState.Reset(TrophyAlreadyPartnerDialog.STATE.WAIT, true);
		this.mSelectItem = TrophyAlreadyPartnerDialog.SELECT_ITEM.BUY;
		this.Close();
	}

	/// <summary>
	/// Also reached from OnBackKeyPress with a null go, which this method does not use.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		TrophyAlreadyPartnerDialog.STATE status = (TrophyAlreadyPartnerDialog.STATE)this.mState.GetStatus();
		if (status != TrophyAlreadyPartnerDialog.STATE.MAIN)
		{
			return;
		}
		this.mState.Reset(TrophyAlreadyPartnerDialog.STATE.WAIT, true);
		this.mSelectItem = TrophyAlreadyPartnerDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	public override void Close()
	{
		// Both objects are destroyed before base.Close. The null checks cover a dialog that never
		// reached OnOpening or had no companion.
		if (this.mTexture != null)
		{
			UnityEngine.Object.Destroy(this.mTexture.gameObject);
		}
		if (this.mL2DRender != null)
		{
			UnityEngine.Object.Destroy(this.mL2DRender.gameObject);
		}
		// Every close through this override plays SE_POSITIVE, including a cancel.
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		base.Close();
	}

	public override void OnOpening()
	{
		base.OnOpening();
		// The texture is 500 x 500 at scale 0.66, so it covers about 330 x 330 units, centered 66
		// units up and drawn at mBaseDepth + 10.
		this.mTexture = Util.CreateGameObject("Texture", base.gameObject).AddComponent<UITexture>();
		// Uses the mL2DRender made by BuildDialog; with no companion it is null and the texture
		// is left empty.
		if (this.mL2DRender != null)
		{
			this.mTexture.mainTexture = this.mL2DRender.RenderTexture;
		}
		this.mTexture.SetDimensions(500, 500);
		this.mTexture.transform.localPosition = new Vector3(0f, 66f, -50f);
		this.mTexture.depth = this.mBaseDepth + 10;
		this.mTexture.transform.localScale = new Vector3(0.66f, 0.66f, 1f);
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		// Defers to CloseProcess so the callback runs only after UnloadUnusedAssets finishes.
		base.StartCoroutine(this.CloseProcess());
	}

	public IEnumerator CloseProcess()
	{
		yield return base.StartCoroutine(this.UnloadUnusedAssets());
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		yield break;
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void SetClosedCallback(TrophyAlreadyPartnerDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// False puts mState in WAIT, so both push handlers return early; true restores MAIN.
	/// </summary>
	public void SetInputEnabled(bool _enable)
	{
		if (_enable)
		{
			this.mState.Reset(TrophyAlreadyPartnerDialog.STATE.MAIN, true);
		}
		else
		{
			this.mState.Reset(TrophyAlreadyPartnerDialog.STATE.WAIT, true);
		}
	}
}

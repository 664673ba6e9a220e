/*
 * Shows a prompt with three stacked description lines and a login button, in either a medium
 * SIMPLE layout or a large LUXURY layout that adds an extra image. Init stores the layout type and
 * two callbacks, and BuildDialog reads that type to pick the layout, then adds a cancel button.
 * The login button hands control to the login callback and leaves the dialog open. Cancel and the
 * back key close the dialog, and the close callback runs once closing has finished, just before
 * the object is destroyed. SetInputRejection switches a WAIT state on and off, and WAIT makes both
 * buttons ignore input.
 */
using System;
using UnityEngine;

public class RankingInductionDialog : DialogBase
{
	public delegate void OnDialogClosed();

	public delegate void OnLoginPushed();

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public enum TYPE
	{
		SIMPLE,
		LUXURY
	}

	protected RankingInductionDialog.TYPE mType;

	/// <summary>
	/// Starts in MAIN, and only MAIN lets the buttons act. SetInputRejection is the only method
	/// here that moves it.
	/// </summary>
	protected StatusManager<RankingInductionDialog.STATE> mState = new StatusManager<RankingInductionDialog.STATE>(RankingInductionDialog.STATE.MAIN, false);

	private JALTAROImage atlas;

	private UIFont font = GameMain.LoadFont();

	private RankingInductionDialog.OnDialogClosed mCloseDialogCallback;

	private RankingInductionDialog.OnLoginPushed mLoginCallback;

	/// <summary>
	/// BuildDialog reads mType, so a type passed here after the dialog is built does not change the
	/// layout. Either callback may be null, because each call site checks before invoking.
	/// </summary>
	public void Init(RankingInductionDialog.OnLoginPushed login_callback, RankingInductionDialog.OnDialogClosed close_callback, RankingInductionDialog.TYPE type = RankingInductionDialog.TYPE.SIMPLE)
	{
		this.mType = type;
		this.mLoginCallback = login_callback;
		this.mCloseDialogCallback = close_callback;
	}

	public override void Start()
	{
		base.Start();
		// Ticks the state manager once at start. Update does not tick it.
		this.mState.Update();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void BuildDialog()
	{
		this.atlas = ResourceManager.LoadImage("HUD").Image;
		RankingInductionDialog.TYPE type = this.mType;
		// A TYPE value other than SIMPLE or LUXURY builds neither layout, which leaves only the
		// cancel button.
		if (type != RankingInductionDialog.TYPE.SIMPLE)
		{
			if (type == RankingInductionDialog.TYPE.LUXURY)
			{
				this.BuildDialog_Luxury();
			}
		}
		else
		{
			this.BuildDialog_Simple();
		}
		// The cancel button calls OnCancelPushed by name, the same handler the back key uses.
		base.CreateCancelButton("OnCancelPushed");
	}

	private void BuildDialog_Simple()
	{
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(Localization.Get("RankingInduction_Title"), null, null, 0, 0);
		// The three description lines start at y = -140 and step down 45 each, ending at -230,
		// above the button at -285.
		this.CreateFacebookDesc(new Vector3(0f, -140f, 0f), 45f);
		this.CreateFacebookButton(new Vector3(0f, -285f, 0f));
	}

	private void BuildDialog_Luxury()
	{
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		base.InitDialogTitle(Localization.Get("RankingInduction_Title"), null, null, 0, 0);
		// The larger frame moves the text up to y = -95 and the button down to -510. This leaves
		// room for the image placed at -340 between them.
		this.CreateFacebookDesc(new Vector3(0f, -95f, 0f), 45f);
		this.CreateFacebookButton(new Vector3(0f, -510f, 0f));
		UISprite filenameSprtie = Util.CreateSprite("FriendsImage", base.gameObject, this.atlas);
		Util.SetSpriteInfo(filenameSprtie, "313", this.mBaseDepth + 1, new Vector3(0f, -340f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
	}

	/// <summary>
	/// Places labels Desc1, Desc2 and Desc3 at pos, pos - pitch and pos - 2*pitch. For example,
	/// with pos.y = -140 and pitch 45 they land at -140, -185 and -230. Each label shrinks its text
	/// to fit 480x35.
	/// </summary>
	private void CreateFacebookDesc(Vector3 pos, float pitch = 45f)
	{
		Vector3 localPosition = pos;
		UILabel uilabel = Util.CreateLabel("Desc", base.gameObject, this.font);
		Util.SetLabelInfo(uilabel, Localization.Get("RankingInduction_Desc1"), this.mBaseDepth + 3, localPosition, 22, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uilabel);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(480, 35);
		localPosition.y -= pitch;
		uilabel = Util.CreateLabel("Desc", base.gameObject, this.font);
		Util.SetLabelInfo(uilabel, Localization.Get("RankingInduction_Desc2"), this.mBaseDepth + 3, localPosition, 22, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uilabel);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(480, 35);
		localPosition.y -= pitch;
		uilabel = Util.CreateLabel("Desc", base.gameObject, this.font);
		Util.SetLabelInfo(uilabel, Localization.Get("RankingInduction_Desc3"), this.mBaseDepth + 3, localPosition, 22, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uilabel);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(480, 35);
	}

	private void CreateFacebookButton(Vector3 pos)
	{
		UIButton uibutton = Util.CreateJellyImageButton("FacebookButton", base.gameObject, this.atlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uibutton, "146", "146", "146", this.mBaseDepth + 3, pos, Vector3.one);
		global::JellyImageButton component = uibutton.gameObject.GetComponent<global::JellyImageButton>();
		// Clicks reach OnFacebookButtonPushed by its name string, so renaming that method detaches
		// the button.
		Util.AddImageButtonMessage(uibutton, this, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);
		UILabel uilabel = Util.CreateLabel("FacebookName", uibutton.gameObject, this.font);
		string text = Localization.Get("RankingInduction_Button");
		// The caption sits 20 units right of the button centre and shrinks to fit 155x50.
		Util.SetLabelInfo(uilabel, text, this.mBaseDepth + 4, new Vector3(20f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(155, 50);
	}

	public override void OnCloseFinished()
	{
		if (this.mCloseDialogCallback != null)
		{
			// The caller's callback runs before the game object is destroyed.
			this.mCloseDialogCallback.Invoke();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Ignored while the base dialog is busy or while SetInputRejection holds the state in
		// WAIT.
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != RankingInductionDialog.STATE.MAIN)
		{
			return;
		}
		this.PlaySE("SE_NEGATIVE", Res.SE_CHANNEL.AUTO, 1f);
		this.Close();
	}

	private void PlaySE(string key, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1f)
	{
		this.mGame.PlaySe(key, (int)cannel, vol, 0f);
	}

	private void OnFacebookButtonPushed(GameObject go)
	{
		// Unlike cancel, this checks only the state and not GetBusy. It also does not close the
		// dialog, so what follows the login is left to the callback.
		if (this.mState.GetStatus() != RankingInductionDialog.STATE.MAIN)
		{
			return;
		}
		if (this.mLoginCallback != null)
		{
			this.mLoginCallback.Invoke();
		}
	}

	public void SetInputRejection(bool flag)
	{
		// true moves to WAIT, so the login button, cancel and the back key all do nothing. false
		// returns to MAIN.
		if (flag)
		{
			this.mState.Reset(RankingInductionDialog.STATE.WAIT, true);
		}
		else
		{
			this.mState.Reset(RankingInductionDialog.STATE.MAIN, true);
		}
	}
}

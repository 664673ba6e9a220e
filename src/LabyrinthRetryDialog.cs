/*
 * Builds a Labyrinth retry confirmation dialog on top of ConfirmImageDialog: a description board
 * with an icon, an optional red second line, a caution image, a jewel-count panel and buttons laid
 * out by the confirm style. Init stores the jewel count and forwards the texts to the base Init.
 * BuildResource loads the two atlases listed in LOAD_ATLAS through AtlasInfo wrappers and waits
 * for all of them. BuildDialog reads those atlases from mAtlas, so it needs BuildResource to have
 * finished first. CloseProcess releases the atlases and drops the dictionary, which BuildResource
 * recreates if the dialog is built again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LabyrinthRetryDialog : ConfirmImageDialog
{
	private Transform mJewelFrame;
	
	/// <summary>
	/// Jewel amount set by Init and shown as red text in the jewel panel that BuildDialog creates.
	/// </summary>
	private int mAcquireJewel;
	
	/// <summary>
	/// Atlases keyed by LOAD_ATLAS, filled by BuildResource and emptied and set to null by
	/// CloseProcess; the indexer lookups in BuildDialog throw KeyNotFoundException if an entry is
	/// missing.
	/// </summary>
	private Dictionary<LOAD_ATLAS, AtlasInfo> mAtlas = new Dictionary<LOAD_ATLAS, AtlasInfo>();
	
	public override void BuildDialog()
	{
		UIFont font = GameMain.LoadFont();
		
		// Shared vertical position of the bottom buttons, -205 in dialog space.
		float Y_POS = -172.5f - 32.5f;
		
		GameObject parent = base.gameObject;
		Vector3 vector = ((Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight) ? mGemFramePositionOffsetL : mGemFramePositionOffsetP);
		
		base.InitDialogFrame(mDialogSize, null, null);
		InitDialogTitle(mTitle, null, null);
		
		// The description board; the TROPHY and CONSUME cases below move it after creation, so
		// this position is only the default.
		mBoardSprite = Util.CreateSprite("BoosterBoard", parent, mAtlas[LOAD_ATLAS.HUD].Image);
		Util.SetSpriteInfo(mBoardSprite, "instruction_panel2", mBaseDepth + 2, new Vector3(0f, 132f, 0f), Vector3.one, false);
		mBoardSprite.SetDimensions(510, 104);
		mBoardSprite.type = UIBasicSprite.Type.Sliced;
		
		LabelTop = Util.CreateLabel("Desc", parent, font);
		
		Util.SetLabelInfo(LabelTop, mDescriptionA, mBaseDepth + 4, new Vector3(0f, 196f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(LabelTop);
		// Width follows the dialog frame minus 30 and ResizeHeight lets the label grow in height
		// for long text; the CONSUME case replaces both settings.
		LabelTop.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);
		LabelTop.overflowMethod = UILabel.Overflow.ResizeHeight;
		LabelTop.spacingY = mSpecing;
		
		
		// The icon comes from the image atlas key set by the base Init, not from mAtlas, and is
		// parented to the board so it moves with it.
		JALTAROImage image = ResourceManager.LoadImage(mImageAtlasKey).Image;
		
		mImagesprite = Util.CreateSprite("IconImage", mBoardSprite.gameObject, image);
		Util.SetSpriteInfo(mImagesprite, mImage, mBaseDepth + 2, new Vector3(0f, 1f, 0f), Vector3.one, false);
		
		// LabelBot is created only when mDescBoff is false, and is drawn in red to set the second
		// description apart.
		if (!mDescBoff)
		{
			LabelBot = Util.CreateLabel("Desc", parent, font);
			Util.SetLabelInfo(LabelBot, mDescriptionB, mBaseDepth + 4, new Vector3(0f, 48f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(LabelBot);
			LabelBot.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);
			LabelBot.overflowMethod = UILabel.Overflow.ResizeHeight;
			LabelBot.spacingY = mSpecing;
			LabelBot.color = new Color(1f, 0.1f, 0.1f);
		}
		// The only element drawn from the labyrinth atlas; every other sprite uses the HUD atlas
		// or the image key.
		UISprite ucp = Util.CreateSprite("Image", parent, mAtlas[LOAD_ATLAS.PUZZLE_CONTINUE_HUD_LABYRINTH].Image);
		Util.SetSpriteInfo(ucp, "LC_continue_caution", mBaseDepth + 5, new Vector3(0f, -30f, 0f), Vector3.one, false);
		
		
		// Jewel panel: a sliced frame at (-15, -130) that holds the count label and the jewel icon
		// as children.
		UISprite sprite2 = Util.CreateSprite("Frame", parent, mAtlas[LOAD_ATLAS.HUD].Image);
		Util.SetSpriteInfo(sprite2, "instruction_panel2", mBaseDepth + 6, new Vector3(-15, -130f, 0f), Vector3.one, false);
		sprite2.type = UIBasicSprite.Type.Sliced;
		sprite2.SetDimensions(240, 44);
		UILabel label = Util.CreateLabel("Label", sprite2.gameObject, font);
		// The right pivot at x=100 with a 150-wide box keeps the number right-aligned, and the
		// shrink call scales large counts down to fit the box.
		Util.SetLabelInfo(label, mAcquireJewel.ToString(), mBaseDepth + 7, new Vector3(100f, 0f), 23, 150, 0, UIWidget.Pivot.Right);
		Util.SetLabelColor(label, Color.red);
		Util.SetLabeShrinkContent(label, 150, 23);
		
		
		// The variable is reused for the icon, which is parented to the frame so it sits 90 units
		// left of the panel centre.
		sprite2 = Util.CreateSprite("Icon", sprite2.gameObject, mAtlas[LOAD_ATLAS.HUD].Image);
		Util.SetSpriteInfo(sprite2, "icon_currency_jewel", mBaseDepth + 7, new Vector3(-90f, 0f), Vector3.one, false);
		UIButton uIButton;
		
		// Every style gets a positive button at Y_POS wired to OnPositivePushed; only the default
		// case adds a second, negative button.
		switch (mConfirmStyle)
		{
		case CONFIRM_IMAGE_DIALOG_STYLE.OK_ONLY: 
		case CONFIRM_IMAGE_DIALOG_STYLE.CLOSE_ONLY:
		{
			uIButton = Util.CreateJellyImageButton("ButtonPositive", parent, mAtlas[LOAD_ATLAS.HUD].Image);
			string s1 = "LC_button_yes";
			// CLOSE_ONLY swaps in the close image; OK_ONLY keeps the yes image.
			if (mConfirmStyle == CONFIRM_IMAGE_DIALOG_STYLE.CLOSE_ONLY)
			{
				s1 = "LC_button_close";
			}
			Util.SetImageButtonInfo(uIButton, s1, s1, s1, mBaseDepth + 4, new Vector3(0f, Y_POS, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		case CONFIRM_IMAGE_DIALOG_STYLE.TROPHY:
		{
			uIButton = Util.CreateJellyImageButton("ButtonPositive", parent, mAtlas[LOAD_ATLAS.HUD].Image);
			string s2 = "LC_button_yes";
			// TROPHY keeps the default button layout but lowers the board to y=70 and places both
			// labels under it.
			mBoardSprite.transform.localPosition = new Vector3(0f, 70f, 0f);
			LabelTop.transform.localPosition = new Vector3(0f, -16f, 0f);
			LabelBot.transform.localPosition = new Vector3(0f, -55f, 0f);
			Util.SetImageButtonInfo(uIButton, s2, s2, s2, mBaseDepth + 4, new Vector3(0f, Y_POS, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		case CONFIRM_IMAGE_DIALOG_STYLE.CONSUME:
		{
			
			// CONSUME turns the top label into a fixed 510x215 box that shrinks its text to fit,
			// moves it below the board, and puts a 510x220 sliced panel behind it as a child so
			// the panel follows the label.
			LabelTop.overflowMethod = UILabel.Overflow.ShrinkContent;
			LabelTop.SetDimensions(510, 215);
			uIButton = Util.CreateJellyImageButton("ButtonPositive", parent, mAtlas[LOAD_ATLAS.HUD].Image);
			string s3 = "LC_button_close";
			mBoardSprite.transform.localPosition = new Vector3(0f, 145f, 0f);
			LabelTop.transform.localPosition = new Vector3(0f, -47f, 0f);
			UISprite boardSubSprite = Util.CreateSprite("BoardSubSprite", LabelTop.gameObject, mAtlas[LOAD_ATLAS.HUD].Image);
			Util.SetSpriteInfo(boardSubSprite, "instruction_panel2", mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false);
			boardSubSprite.SetDimensions(510, 220);
			boardSubSprite.type = UIBasicSprite.Type.Sliced;
			
			Util.SetImageButtonInfo(uIButton, s3, s3, s3, mBaseDepth + 4, new Vector3(0f, Y_POS, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		default:
			// The yes and no buttons sit symmetrically at x=-130 and x=130 on the same row.
			uIButton = Util.CreateJellyImageButton("ButtonPositive", parent, mAtlas[LOAD_ATLAS.HUD].Image);
			Util.SetImageButtonInfo(uIButton, "LC_button_yes", "LC_button_yes", "LC_button_yes", mBaseDepth + 4, new Vector3(-130f, Y_POS, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			uIButton = Util.CreateJellyImageButton("ButtonNegative", parent, mAtlas[LOAD_ATLAS.HUD].Image);
			Util.SetImageButtonInfo(uIButton, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 4, new Vector3(130f, Y_POS, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
	}
	
	/// <summary>
	/// Stores the jewel count, then forwards the texts, image and style to the base Init with the
	/// size fixed to DIALOG_SIZE.LARGE, and sets whether the opening sound plays.
	/// </summary>
	public void Init(int acquire_jewel, string title, string descA, string descB, string image, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE style, bool openSeEnable = true)
	{
		mAcquireJewel = acquire_jewel;
		Init(title, descA, descB, image, style, DialogBase.DIALOG_SIZE.LARGE);
		SetOpenSeEnable(openSeEnable);
	}
	
	/// <summary>
	/// Each member's name is also the resource key its atlas is loaded under, through ToString in
	/// BuildResource, so renaming a member changes which atlas is loaded.
	/// </summary>
	private enum LOAD_ATLAS
	{
		HUD,
		PUZZLE_CONTINUE_HUD_LABYRINTH,
	}
	
	/// <summary>
	/// Releases any atlases from a previous build and creates one AtlasInfo per LOAD_ATLAS member.
	/// It starts all loads as parallel coroutines, then yields frame by frame until every one
	/// reports IsDone.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		if (mAtlas == null)
		{
			mAtlas = new Dictionary<LOAD_ATLAS, AtlasInfo>();
		}
		// Without this release and the Clear below, a second build would keep the old entries, and
		// the Add calls would throw on duplicate keys.
		foreach (AtlasInfo value in mAtlas.Values)
		{
			value.UnLoad();
		}
		mAtlas.Clear();
		Array enums = Enum.GetValues(typeof(LOAD_ATLAS));
		foreach (LOAD_ATLAS i in enums)
		{
			AtlasInfo ai = new AtlasInfo(i.ToString());
			mAtlas.Add(i, ai);
			StartCoroutine(ai.Load());
		}
		// Waiting on each in turn is enough because every load is already running; the loop ends
		// once the slowest finishes.
		foreach (AtlasInfo info in mAtlas.Values)
		{
			while (!info.IsDone())
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Releases every atlas this dialog loaded and sets mAtlas to null before handing over to the
	/// base close process.
	/// </summary>
	public override IEnumerator CloseProcess()
	{
		if (mAtlas != null)
		{
			foreach (AtlasInfo value in mAtlas.Values)
			{
				if (value != null)
				{
					value.UnLoad();
				}
			}
			mAtlas.Clear();
		}
		mAtlas = null;
		return base.CloseProcess();
	}
	
	public override void OnScreenChanged(ScreenOrientation o)
	{
		base.OnScreenChanged(o);
		switch (o)
		{
		case ScreenOrientation.Portrait:
		case ScreenOrientation.PortraitUpsideDown:
			// The Unity object bool conversion is false for an unset or destroyed Transform, so in
			// that case rotation changes nothing here.
			if ((bool)mJewelFrame)
			{
				// Portrait: x is -194 plus the portrait offset and y sits 30 below the frame
				// bottom; for a frame 600 high with a zero offset that gives (-194, -330).
				mJewelFrame.SetLocalPosition(-130f - 64f+ mGemFramePositionOffsetP.x, (0f - mDialogFrame.localSize.y) / 2f - 30f + mGemFramePositionOffsetP.y);
			}
			break;
		case ScreenOrientation.LandscapeLeft:
		case ScreenOrientation.LandscapeRight:
			if ((bool)mJewelFrame)
			{
				// Landscape: the frame moves past the right edge; for a 600x600 frame with a zero
				// offset, x = 300 + 95 = 395 and y = -300 + 50 = -250.
				mJewelFrame.SetLocalPosition(mDialogFrame.localSize.x / 2f + 95f + mGemFramePositionOffsetL.x, (0f - mDialogFrame.localSize.y) / 2f + 50f + mGemFramePositionOffsetL.y);
			}
			break;
		}
	}
	
	/// <summary>
	/// Wraps one image atlas load keyed by name and records whether this wrapper started the load,
	/// so that only such loads are released.
	/// </summary>
	public sealed class AtlasInfo : IDisposable
	{
		private string mKey;
		
		private bool mInit;
		
		private bool mForceNotUnload;
		
		private bool mDisposed;
		
		/// <summary>
		/// Set by Load and not cleared by UnLoad; Image returns null until Load has assigned it.
		/// </summary>
		public ResImage Resource { get; private set; }
		
		public JALTAROImage Image
		{
			get
			{
				return (Resource != null) ? Resource.Image : null;
			}
		}
		
		public AtlasInfo(string key)
		{
			mKey = key;
		}
		
		~AtlasInfo()
		{
			Dispose(false);
		}
		
		/// <summary>
		/// Reuses an image that is already loaded without taking ownership, so IsDone is true at
		/// once and UnLoad leaves it alone; otherwise it starts an async load.
		/// </summary>
		public IEnumerator Load(bool not_unload = false)
		{
			if (Resource != null)
			{
				UnLoad();
			}
			if (Resource == null)
			{
				if (Res.ResImageDict.ContainsKey(mKey) && ResourceManager.IsLoaded(mKey))
				{
					Resource = ResourceManager.LoadImage(mKey);
					if (Resource != null)
					{
						yield break;
					}
				}
				Resource = ResourceManager.LoadImageAsync(mKey);
				// A load this call started marks the atlas as owned, so IsDone waits for it and
				// UnLoad releases it.
				if (Resource.LoadState == ResourceInstance.LOADSTATE.NONE)
				{
					mInit = true;
					mForceNotUnload = not_unload;
					yield break;
				}
			}
		}
		
		/// <summary>
		/// Releases the image only when this wrapper started the load, then clears the flag so
		/// later calls, for example from CloseProcess after BuildResource, do nothing.
		/// </summary>
		public void UnLoad()
		{
			if (mInit)
			{
				ResourceManager.UnloadImage(mKey);
			}
			mInit = false;
		}
		
		/// <summary>
		/// True when this wrapper owns no pending load, or when the load it owns has reached DONE;
		/// BuildResource polls this every frame.
		/// </summary>
		public bool IsDone()
		{
			return !mInit || (mInit && Resource != null && Resource.LoadState == ResourceInstance.LOADSTATE.DONE);
		}
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Shared by Dispose and the finalizer; both paths just call UnLoad, and mDisposed makes
		/// repeat calls return early.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (mDisposed)
			{
				return;
			}
			if (disposing)
			{
			}
			UnLoad();
			mDisposed = true;
		}
	}
}

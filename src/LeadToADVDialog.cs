/*
 * Shows a large dialog with an optional banner texture, a button that leads to ADV and a cancel
 * button. Either button acts only when the dialog is idle and in MAIN. It then bumps and saves
 * GuideDialogDispCount, reports a GuidanceDialog event to ServerCram whose eighth argument is 1
 * for go and 0 for cancel, plays a sound and closes. After closing, CloseProcess waits for unused
 * assets to unload, passes the chosen item to the callback and destroys the dialog.
 */
using System.Collections;
using UnityEngine;

public class LeadToADVDialog : DialogBase
{
	public delegate void OnDialogClosed(SELECT_ITEM i);
	
	public enum SELECT_ITEM
	{
		OK,
		CLOSE,
	}
	
	public enum STATE
	{
		MAIN,
		WAIT,
	}
	
	public STATE StateStatus;

	private SELECT_ITEM mSelectItem;

	private OnDialogClosed mCallback;

	private Texture2D mBanner;

	/// <summary>
	/// Starts in WAIT; BuildDialog switches it to MAIN, which both button handlers require before
	/// they act.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);

	public override void Start()
	{
		base.Start();
	}
	
	
	public override IEnumerator BuildResource()
	{
		yield break;
	}

	public override void Update()
	{
		base.Update();
		if (!GetBusy())
		{
			STATE status = mState.GetStatus();
			switch (status)
			{
			case STATE.MAIN:
				break;
			case STATE.WAIT:
				break;
			}
		}
		else
		{
			mState.Update();
			return;
		}
		mState.Update();
	}

	/// <summary>
	/// The banner is read in BuildDialog, so Init must come first for it to appear; a null banner
	/// is simply left out.
	/// </summary>
	public void Init(Texture2D _banner)
	{
		mBanner = _banner;
	}
	
	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		mState.Change(STATE.MAIN);
		
		string key = Localization.Get("Heart0_GameCenter_Induction_Title");
		
		InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE);
		InitDialogTitle(key, null, null);
		if (mBanner != null)
		{
			UITexture uITexture = Util.CreateGameObject("banner", base.gameObject).AddComponent<UITexture>();
			uITexture.transform.localPosition = new Vector3(0f,30f, 0f);
			uITexture.mainTexture = mBanner;
			// The widget takes the texture's own pixel size, so a larger banner covers more of the
			// dialog.
			uITexture.width = mBanner.width;
			uITexture.height = mBanner.height;
			uITexture.depth = mBaseDepth + 1;
		}
		
		float NEXT_POS = -210.0f;
		
		UIButton gomain_btn = Util.CreateJellyImageButton("GoMainMap", base.gameObject, image);
		// NEXT_POS plus -15 places the button at y=-225.
		Util.SetImageButtonInfo(gomain_btn, "LC_button_gesen_go", "LC_button_gesen_go", "LC_button_gesen_go", mBaseDepth + 4, new Vector3(0f, NEXT_POS + (-15), 0f), Vector3.one);
		Util.AddImageButtonMessage(gomain_btn, this, "OnGoAdvPushed", UIButtonMessage.Trigger.OnClick);
		
		CreateCancelButton("OnCancelPushed");
	}
	
	public override void OnOpening()
	{
		base.OnOpening();
	}

	public override void OnOpenFinished()
	{
		
	}
	
	public override void OnCloseFinished()
	{
		StartCoroutine(CloseProcess());
	}

	/// <summary>
	/// The callback runs only after the unload coroutine completes, and the dialog is destroyed
	/// right after it.
	/// </summary>
	public IEnumerator CloseProcess()
	{
		yield return StartCoroutine(UnloadUnusedAssets());
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// The back key takes the same path as cancel, including its busy and state checks.
	/// </summary>
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		int lpsg = (int)mGame.mPlayer.Data.LastPlaySeries;
		int lpl = mGame.mPlayer.Data.LastPlayLevel;
		
		int lpsg2 = (int)mGame.mPlayer.AdvSaveData.LastPlaySeries;
		int lpl2 = mGame.mPlayer.AdvSaveData.LastPlayLevel;
		
		int adv_last = mGame.mPlayer.AdvLastStage;
		int adv_max = mGame.mPlayer.AdvMaxStamina;
		
		// The count is incremented and saved before it is sent, so the server receives the new
		// value.
		mGame.mPlayer.AdvSaveData.GuideDialogDispCount++;
		
		int gdc = mGame.mPlayer.AdvSaveData.GuideDialogDispCount;
		
		mGame.SaveAdvData();
		
		ServerCram.GuidanceDialog(lpsg, lpl, lpsg2, lpl2, 0, 9999, 2, 0, gdc);

		mGame.PlaySe("SE_NEGATIVE", -1);

		mSelectItem = SELECT_ITEM.CLOSE;
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
	
	private void OnGoAdvPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		int lpsg = (int)mGame.mPlayer.Data.LastPlaySeries;
		int lpl = mGame.mPlayer.Data.LastPlayLevel;

		int lpsg2 = (int)mGame.mPlayer.AdvSaveData.LastPlaySeries;
		int lpl2 = mGame.mPlayer.AdvSaveData.LastPlayLevel;

		int adv_last = mGame.mPlayer.AdvLastStage;
		int adv_max = mGame.mPlayer.AdvMaxStamina;

		mGame.mPlayer.AdvSaveData.GuideDialogDispCount++;

		int gdc = mGame.mPlayer.AdvSaveData.GuideDialogDispCount;

		mGame.SaveAdvData();

		ServerCram.GuidanceDialog(lpsg, lpl, lpsg2, lpl2, 0, 9999, 2, 1, gdc);
		
		mGame.PlaySe("SE_POSITIVE", -1);

		mSelectItem = SELECT_ITEM.OK;

		Close();
	}
}

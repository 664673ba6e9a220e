/*
 * Shows a medium notice dialog with a localized title and description, two character and key
 * sprites, and a single close button. The close button and the back key both go through
 * OnCancelPushed, which ignores input while busy or outside MAIN, plays a positive sound and
 * closes. OnCloseFinished then calls the stored callback and destroys the object. The MAIN/WAIT
 * state only gates input here.
 */
using UnityEngine;

public class RoadBlockNoKeyDialog : DialogBase
{
	public enum STATE
	{
		MAIN,
		WAIT
	}
	
	public delegate void OnDialogClosed();

	/// <summary>
	/// コールバック.
	/// </summary>
	private OnDialogClosed mCallback = null;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		// While busy, only the state manager updates; neither state has per-frame work.
		if (GetBusy() == true)
		{
			mState.Update();
			return;
		}
		
		switch (mState.GetStatus())
		{
		case RoadBlockNoKeyDialog.STATE.MAIN:
			break;
			
		case RoadBlockNoKeyDialog.STATE.WAIT:
			break;
		}
		
		mState.Update();
	}
	
	/// <summary>
	/// ダイアログを構築.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

		UIFont font = GameMain.LoadFont();

		string titleText = Localization.Get("RoadBlockStar_NgTitle");

		// ダイアログフレームを作る
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		// タイトル
		InitDialogTitle(titleText);
		{
			UILabel label = Util.CreateLabel("Desc", gameObject, font);
			Util.SetLabelInfo(label,
			                  Localization.Get("RoadBlockStar_NgDesc"),
			                  mBaseDepth + 4,
			                  new Vector3(0f, 77.0f, 0.0f),
			                  26,
			                  0,
			                  0,
			                  UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		
		UISprite spr;
		{
			spr = Util.CreateSprite("chara_tibiusa", gameObject, atlas);
			Util.SetSpriteInfo(spr,
			                   "chara_key00",
			                   mBaseDepth + 8,
			                   new Vector3(159, -48, 0),
			                   Vector3.one,
			                   false);
		}

		{
			spr = Util.CreateSprite("key", gameObject, atlas);
			Util.SetSpriteInfo(spr,
			                   "chara_key01",
			                   mBaseDepth + 8,
			                   new Vector3(20, 27, 0),
			                   Vector3.one,
			                   false);

		}
		// ボタン
		UIButton btn = Util.CreateJellyImageButton(
				"closebutton",
				gameObject,
				atlas,
				Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(btn,
		                        "LC_button_close",
		                        "LC_button_close",
		                        "LC_button_close",
		                        mBaseDepth + 3,
		                        new Vector3(0, -112),
		                        Vector3.one);
		// The close button reuses OnCancelPushed, so it is gated the same way as the back key.
		Util.AddImageButtonMessage(btn, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}
	
	/// <summary>
	/// Returns the state to MAIN, which OnCancelPushed requires before it will close.
	/// </summary>
	public void Dialogclosed()
	{
		mState.Change(STATE.MAIN);
	}
	
	public override void OnOpenFinished()
	{
	}
	
	public override void OnCloseFinished()
	{
		// The callback runs before the object is destroyed; with no callback set, the dialog just
		// destroys itself.
		if (mCallback != null)
		{
			mCallback();
		}
		
		Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}
		
		if (mState.GetStatus() != STATE.MAIN)
		{
			// 処理中はキャンセル不可
			return;
		}
		
		mGame.PlaySe("SE_POSITIVE", -1);
		
		Close();
	}
	
	/// <summary>
	/// コールバック設定.
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

/*
 * Shows the continue offer after a lost stage and reports the player's choice through a callback.
 * Init stores the continue count, lose reason and skip mode. BuildResource waits for the continue
 * HUD atlas. JudgeContinueChance fills mData from the segment profile and shop data, and
 * CreateButtons shows mData.price, so JudgeContinueChance must run first. Button handlers work
 * only when the dialog is not busy and mState is MAIN. Close moves to WAIT, and CloseProcess
 * unloads the atlas, calls the callback with mSelectItem and destroys the dialog.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LoseDialog.cs
	@brief	ステージに負けた時のコンティニューの案内。ジェムで手数(時間)を足して続けるか、あきらめるかを選ぶ。
			続けた回数でコンティニューの商品(SegmentProfile.ContinueItemList)を引き、その中身をおまけの道具として吹き出しに出す。
			選んだものは閉じ終えた後にコールバックで伝える(ジェムの支払いと手数の追加は呼び出し側がする)
*/
//------------------------------------------------------------------------------
public class LoseDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		NONE = 0,		// あきらめる
		CONTINUE,		// コンティニューする
		STAGESKIP,		// ステージをスキップする
	}

	/// <summary>
	/// MAIN accepts button presses; WAIT ignores them while a gem warning is open or the dialog is
	/// closing.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	//--- コンティニューの中身 ---
	public class ContinueData
	{
		public Def.CONTINUE_ADDITIONALITEM item = Def.CONTINUE_ADDITIONALITEM.NONE;	// おまけの道具
		public int num;				// おまけの道具の数
		public int addMove;			// 足す手数
		public float addTime;		// 足す時間(秒)
		public int price;			// 値段(ジェム)
	}

	// 1回のコンティニューで足す手数と時間
	public const int CONTINUE_ADD_MOVES = 5;
	public const float CONTINUE_ADD_TIME = 15.0f;

	/// <summary>
	/// Until JudgeContinueChance runs, price is 0 and there is no extra item.
	/// </summary>
	protected ContinueData mData = new ContinueData();
	protected SELECT_ITEM mSelectItem = SELECT_ITEM.NONE;
	protected OnDialogClosed mCallback;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	/// <summary>
	/// Used as an index into the profile's ContinueItemList.
	/// </summary>
	protected int mContinueCount;
	protected Def.STAGE_LOSE_REASON mLoseReason;
	/// <summary>
	/// Adds the skip button in CreateButtons when true.
	/// </summary>
	protected bool mStageSkipMode;

	// 敗北ダイアログの開き方にする
	public override void Awake()
	{
		mJellyflg = Def.DIALOG_PRODUCT.LOSE_DIALOG;
		base.Awake();
	}

	// 予約した状態(ジェム不足の案内を閉じた後の MAIN など)を確定する
	public override void Update()
	{
		base.Update();
		mState.Update();
	}

	public void Init(int continueCount, Def.STAGE_LOSE_REASON reason, bool tuxedoSkipMode, bool stageskipmode = false, int stageskipPriceIndex = 0, bool chance_announced = false)
	{
		mContinueCount = continueCount;
		mLoseReason = reason;
		mStageSkipMode = stageskipmode;
	}

	public override IEnumerator BuildResource()
	{
		ResImage image = ResourceManager.LoadImageAsync("PUZZLE_CONTINUE_HUD", false);
		// Yields one frame at a time until the atlas reports DONE.
		while (image.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return null;
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	続けた回数からコンティニューの中身を決める。回数がリストを超えたら最後のもの
	*/
	//------------------------------------------------------------------------------
	protected void JudgeContinueChance()
	{
		// A fresh object clears any item left from an earlier call; moves and time are always the
		// fixed 5 and 15 seconds, whatever the profile holds.
		mData = new ContinueData();
		mData.addMove = CONTINUE_ADD_MOVES;
		mData.addTime = CONTINUE_ADD_TIME;
		// With no profile or an empty list, the continue is free and has no extra item.
		if (mGame.mSegmentProfile == null || mGame.mSegmentProfile.ContinueItemList.Count == 0)
		{
			return;
		}
		// For example, with a three-entry list, count 0 uses entry 0 and count 5 uses entry 2.
		int idx = mContinueCount;
		if (idx >= mGame.mSegmentProfile.ContinueItemList.Count)
		{
			idx = mGame.mSegmentProfile.ContinueItemList.Count - 1;
		}
		ShopItemData item;
		// An id with no shop entry keeps price 0 and no extra item.
		if (!mGame.mShopItemData.TryGetValue(mGame.mSegmentProfile.ContinueItemList[idx], out item))
		{
			return;
		}
		mData.price = item.GemAmount;
		// Only the first bundle entry, in enumeration order, that maps to an extra item and has a
		// positive count is used.
		foreach (var bundle in item.ItemDetail.BundleItems)
		{
			Def.CONTINUE_ADDITIONALITEM add = ToAdditionalItem(bundle.Key);
			if (add != Def.CONTINUE_ADDITIONALITEM.NONE && bundle.Value > 0)
			{
				mData.item = add;
				mData.num = bundle.Value;
				break;
			}
		}
	}

	// 商品の道具をコンティニューのおまけの道具にする(おまけにならない物は NONE)
	private static Def.CONTINUE_ADDITIONALITEM ToAdditionalItem(ShopItemDetail.ItemKind a_kind)
	{
		switch (a_kind)
		{
		case ShopItemDetail.ItemKind.SKILL_CHARGE:	return Def.CONTINUE_ADDITIONALITEM.SKILL_CHARGE;
		case ShopItemDetail.ItemKind.SELECT_ONE:	return Def.CONTINUE_ADDITIONALITEM.SELECT_ONE;
		case ShopItemDetail.ItemKind.WAVE_BOMB:		return Def.CONTINUE_ADDITIONALITEM.WAVE_BOMB;
		case ShopItemDetail.ItemKind.RAINBOW:		return Def.CONTINUE_ADDITIONALITEM.RAINBOW;
		// TAP_BOMB2 is the shop kind that becomes the TAP_BOMB extra item.
		case ShopItemDetail.ItemKind.TAP_BOMB2:		return Def.CONTINUE_ADDITIONALITEM.TAP_BOMB;
		case ShopItemDetail.ItemKind.COLOR_CRUSH:	return Def.CONTINUE_ADDITIONALITEM.COLOR_CRUSH;
		}
		return Def.CONTINUE_ADDITIONALITEM.NONE;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	おまけの道具の吹き出し(手数・時間の文、道具の絵と文)を a_parent の下に作る
	*/
	//------------------------------------------------------------------------------
	protected void MakeContinueAdditionalBalloon(GameObject a_parent, Vector3 a_pos, Vector3 a_scale, string a_addText, string a_iconName, string a_itemText)
	{
		JALTAROImage atlas = ResourceManager.LoadImage("PUZZLE_CONTINUE_HUD").Image;
		UISprite balloon = Util.CreateSprite("Balloon", a_parent, atlas);
		// The balloon uses depth +2 and its children +3, so the text and icon draw over it.
		Util.SetSpriteInfo(balloon, "continue_balloon", mBaseDepth + 2, a_pos, a_scale, false, UIWidget.Pivot.Center);
		UISprite sprite;
		// An empty addText leaves out the top line; the icon is centred and the item text sits 60
		// units below it.
		if (a_addText != string.Empty)
		{
			sprite = Util.CreateSprite("AddText", balloon.gameObject, atlas);
			Util.SetSpriteInfo(sprite, a_addText, mBaseDepth + 3, new Vector3(0f, 60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}
		sprite = Util.CreateSprite("Icon", balloon.gameObject, atlas);
		Util.SetSpriteInfo(sprite, a_iconName, mBaseDepth + 3, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		sprite = Util.CreateSprite("ItemText", balloon.gameObject, atlas);
		Util.SetSpriteInfo(sprite, a_itemText, mBaseDepth + 3, new Vector3(0f, -60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	コンティニュー(値段付き)とあきらめるのボタン。スキップできる時はスキップのボタンも
	*/
	//------------------------------------------------------------------------------
	protected void CreateButtons()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		UIButton button = Util.CreateJellyImageButton("ButtonContinue", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		// Continue and give up sit side by side at x = ±115, y = -224; the skip button goes below
		// them at the centre, y = -320.
		Util.SetImageButtonInfo(button, "LC_button_continue", "LC_button_continue", "LC_button_continue", mBaseDepth + 4, new Vector3(-115f, -224f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnContinuePushed", UIButtonMessage.Trigger.OnClick);
		UILabel label = Util.CreateLabel("Price", button.gameObject, font);
		Util.SetLabelInfo(label, mData.price.ToString(), mBaseDepth + 5, new Vector3(0f, -50f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
		button = Util.CreateJellyImageButton("ButtonGiveUp", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "LC_button_giveup", "LC_button_giveup", "LC_button_giveup", mBaseDepth + 4, new Vector3(115f, -224f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnGiveUpPushed", UIButtonMessage.Trigger.OnClick);
		if (mStageSkipMode)
		{
			button = Util.CreateJellyImageButton("ButtonSkip", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_skip", "LC_button_skip", "LC_button_skip", mBaseDepth + 4, new Vector3(0f, -320f, 0f), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnStageSkipPushed", UIButtonMessage.Trigger.OnClick);
		}
	}

	// ジェムが足りなければ足りないことを伝え、足りればコンティニューで閉じる
	public void OnContinuePushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		// An equal amount is enough; for example, a price of 10 with 10 in Dollar proceeds. No
		// gems are taken here.
		if (mData.price > mGame.mPlayer.Dollar)
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", ParentGameObject).AddComponent<ConfirmDialog>();
			dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			dialog.SetClosedCallback(OnNoGemClosed);
			// WAIT blocks all three buttons until OnNoGemClosed sets MAIN again.
			mState.Reset(STATE.WAIT, true);
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		mSelectItem = SELECT_ITEM.CONTINUE;
		Close();
	}

	public void OnNoGemClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Change takes effect through mState.Update in this dialog's Update.
		mState.Change(STATE.MAIN);
	}

	public void OnGiveUpPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		mGame.PlaySe("SE_NEGATIVE", -1);
		mSelectItem = SELECT_ITEM.NONE;
		Close();
	}

	public void OnStageSkipPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		mSelectItem = SELECT_ITEM.STAGESKIP;
		Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key follows the give up path, including its busy and state checks.
		OnGiveUpPushed(null);
	}

	public override void Close()
	{
		// Setting WAIT before the base close ignores presses made during the closing animation.
		mState.Reset(STATE.WAIT, true);
		base.Close();
	}

	public override void OnCloseFinished()
	{
		StartCoroutine(CloseProcess());
	}

	// 選んだものを伝えて消える
	public virtual IEnumerator CloseProcess()
	{
		// The atlas is unloaded before the callback runs, and the object is destroyed after it.
		ResourceManager.UnloadImage("PUZZLE_CONTINUE_HUD", false);
		if (mCallback != null)
		{
			// Without a callback the choice is dropped.
			mCallback(mSelectItem);
		}
		Object.Destroy(base.gameObject);
		yield return null;
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

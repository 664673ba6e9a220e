/*
 * Asks the user to confirm a birth date by showing it in the title with yes and no buttons, then
 * reports the answer to a callback after closing and destroys itself. Init and SetSortOrder must
 * be called before BuildDialog runs, because it reads both the date and the reserved order. Yes
 * and no each play a sound, record POSITIVE or NEGATIVE and close, and the back key counts as no.
 */
using UnityEngine;

public class AgeReConfirmationDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE,
	}

	public enum CONFIRM_DIALOG_STYLE
	{
		OK_ONLY,                // OK only
		YES_NO,                 // YES or NO
		CLOSEBUTTON,            // CLOSE only
		OK_CANCEL,              // OK or CANCEL
		CLOSE_ONLY,             // OK only (close only Title) == Used in DialogFrame
		RETRY_CLOSE,            // RETRY or CLOSE
		CONFIRM_CLOSE,          // OK buttonのみ and closeボタンあり
		CONFIRM_ONLY,           // OK buttonのみ
		TIMER,					// 自動で消える確認ダイアログ
		IMAGE_CHOICE,			//イメージを見せた上の確認
	}

	private SELECT_ITEM mSelectItem;

	private CONFIRM_DIALOG_STYLE mConfirmStyle;

	private DIALOG_SIZE mDialogSize;

	/// <summary>
	/// This is applied to the panel's sorting order and depth only when above zero; the default 0
	/// leaves the panel unchanged.
	/// </summary>
	private int ReservedSortingOrder;

	/// <summary>
	/// Seconds left before a TIMER-style dialog closes itself; SetCloseTimer replaces the default
	/// of one second.
	/// </summary>
	private float mCloseTimer = 1.0f;

	public int mYearInt;

	public int mMonthInt;

	public int mDayint;

	private string mImagePOSIData = string.Empty;
	private string mImageNEGAData = string.Empty;

	private OnDialogClosed mCallback;

	public delegate void OnDialogClosed(SELECT_ITEM i);

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// Only the TIMER style has per-frame work. It subtracts each frame's time and closes at
		// zero or when the back key trigger is set, so 1.0 second at 60 frames per second closes
		// after about 60 frames.
		if (!GetBusy())
		{
			switch (mConfirmStyle)
			{
			case CONFIRM_DIALOG_STYLE.TIMER:
				mCloseTimer -= Time.deltaTime;
				if (mCloseTimer <= 0.0f || mGame.mBackKeyTrg)
				{
					Close();
				}
				break;
			}
		}
	}

	public override void BuildDialog()
	{
		if (ReservedSortingOrder > 0)
		{
			mPanel.sortingOrder = ReservedSortingOrder;
			mPanel.depth = ReservedSortingOrder;
		}

		// Sprite data
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

		// Load Font
		UIFont atlasFont = GameMain.LoadFont();

		//	タイトルと説明文.
		string desc0 = string.Format(Localization.Get("Purchase_ReconfirmDesc1"), mYearInt, mMonthInt, mDayint);


		// Frame
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		// Title
		InitDialogTitle(desc0);

		UILabel label = null;
		UIButton ybutton = null;

		{
			//  ------------------------------------------メッセージ-------------------------------------------------
			desc0 = string.Format(Localization.Get("Purchase_ReconfirmDesc2"));
			label = Util.CreateLabel("Desc2", gameObject, atlasFont);
			Util.SetLabelInfo(label, desc0, mBaseDepth + 4, new Vector3(0, 67, 0), 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(label);  // エフェクト追加
			label.fontSize = 28;

			desc0 = string.Format(Localization.Get("Purchase_ReconfirmDesc3"));
			label = Util.CreateLabel("Desc3", gameObject, atlasFont);
			Util.SetLabelInfo(label, desc0, mBaseDepth + 4, new Vector3(0, -26, 0), 24, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(label);  // エフェクト追加
			// The second message is drawn in red below the first, with the yes and no buttons
			// mirrored at x -113 and 113 beneath it.
			label.color = Color.red;

			// [YES] Button
			ybutton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);

			string yes_image = "LC_button_yes";
			Util.SetImageButtonInfo(ybutton, yes_image, yes_image, yes_image,
									mBaseDepth + 4, new Vector3(-113, -113, 0), Vector3.one);
			Util.AddImageButtonMessage(ybutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			// [NO] Button
			ybutton = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(ybutton, "LC_button_no", "LC_button_no", "LC_button_no",
									mBaseDepth + 4, new Vector3(113, -113, 0), Vector3.one);
			Util.AddImageButtonMessage(ybutton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
		}
	}

public void Init(int YearInt, int MonthInt, int Dayint)
	{
		mYearInt = YearInt;
		mMonthInt = MonthInt;
		mDayint = Dayint;
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		// mSelectItem starts as POSITIVE, the enum's first value, so a close not caused by either
		// button reports POSITIVE.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_ITEM.POSITIVE;
			Close();
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetCloseTimer(float timer)
	{
		mCloseTimer = timer;
	}

	public void SetSortOrder(int a_order)
	{
		ReservedSortingOrder = a_order;
	}
}

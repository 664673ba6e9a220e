/*
 * Collects a birth date through three integer-only inputs for year, month and day, and passes it
 * as text to a registered callback. OK fills blank fields with defaults, parses them, and checks
 * that the date exists, is later than 1900 and is not in the future. A failed check opens an error
 * ConfirmDialog; a passed one opens an AgeReConfirmationDialog. While either child dialog is open,
 * the state stays in WAIT so OK and cancel are ignored, and the child's close callback returns it
 * to MAIN.
 */
using UnityEngine;

public class AgeConfirmationDialog : DialogBase
{
	private const int INPUT_COUNT = 3;

	private OnDialogClosed mCallback;

	private ConfirmDialog mConfirmDialog;

	private AgeReConfirmationDialog mAgeReConfirmationDialog;

	[SerializeField]
	private UIInput[] mInputs = new UIInput[INPUT_COUNT];

	/// <summary>
	/// These hold the text of the date parts. OnCloseFinished concatenates them, and they are
	/// emptied whenever an entry is rejected or the user steps back from the reconfirmation.
	/// </summary>
	private string mYeardata;

	private string mMonthdata;

	private string mDaydata;

	public int mYearInt;

	public int mMonthInt;

	public int mDayint;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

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
		// The state manager is advanced every frame, busy or not, and the switch adds no work for
		// either state.
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}

		mState.Update();
	}

	public override void BuildDialog()
	{
		// Sprite data
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

		// Load Font
		UIFont atlasFont = GameMain.LoadFont();

		UILabel label = null;

		// タイトル
		string localize = Localization.Get("AgeConfimation_Title");
		InitDialogFrame(DIALOG_SIZE.LARGE);
		InitDialogTitle(localize);

		// 説明文
		localize = string.Format(Localization.Get("AgeConfimation_Desc00"));
		label = Util.CreateLabel("Desc0", gameObject, atlasFont);
		Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(0.0f, 174.0f, 0.0f), 30, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingY = 10;

		// 説明文
		localize = string.Format(Localization.Get("AgeConfimation_Desc01"));
		label = Util.CreateLabel("Desc1", gameObject, atlasFont);
		Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(0.0f, 96.0f, 0.0f), 17, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingY = 8;

		{
			// Each input takes integers from a number pad, and its caption label is parented to
			// the input so it stays at a fixed offset beside it.
			int id = 0;

			// 年 入力
			mInputs[id] = Util.CreateInput("Input_" + id, gameObject);
			Util.SetInputInfo(mInputs[id], atlasFont, 24, 4,
				atlas, "instruction_panel2", mBaseDepth + 1, new Vector3(-161f, 29.0f, 0),
				Vector3.one, 120, 60, UIWidget.Pivot.Center, 0, "1900"
			);
			Util.SetInputType(mInputs[id], UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer);

			localize = string.Format(Localization.Get("AgeYearDesc"));
			label = Util.CreateLabel("yesrDesc", mInputs[id].gameObject, atlasFont);
			Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(88.0f, 0, 0), 32, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;

			id++;

			mInputs[id] = Util.CreateInput("Input_" + id, gameObject);
			Util.SetInputInfo(mInputs[id], atlasFont, 24, 2,
				atlas, "instruction_panel2", mBaseDepth + 1, new Vector3(0, 29.0f, 0),
				Vector3.one, 70, 60, UIWidget.Pivot.Center, 0, "1"
			);
			Util.SetInputType(mInputs[id], UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer);

			localize = string.Format(Localization.Get("AgeMonthDesc"));
			label = Util.CreateLabel("MonthDesc", mInputs[id].gameObject, atlasFont);
			Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(64.0f, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;

			id++;

			mInputs[id] = Util.CreateInput("Input_" + id, gameObject);
			Util.SetInputInfo(mInputs[id], atlasFont, 24, 2,
				atlas, "instruction_panel2", mBaseDepth + 1, new Vector3(130.0f, 29.0f, 0),
				Vector3.one, 70, 60, UIWidget.Pivot.Center, 0, "1"
			);
			Util.SetInputType(mInputs[id], UIInput.InputType.Standard, UIInput.KeyboardType.NumberPad, UIInput.Validation.Integer);

			localize = string.Format(Localization.Get("AgeDayDesc"));
			label = Util.CreateLabel("DayDesc", mInputs[id].gameObject, atlasFont);
			Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(64.0f, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		//注意書き
		localize = string.Format(Localization.Get("AgeConfimation_Desc03"));
		label = Util.CreateLabel("Desc3", gameObject, atlasFont);
		Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(-212.0f, -39.0f, 0.0f), 22, 0, 0, UIWidget.Pivot.Left);
		label.color = Color.red;

		localize = string.Format(Localization.Get("AgeConfimation_Desc04"));
		label = Util.CreateLabel("Desc4", gameObject, atlasFont);
		Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(-174.0f, -90.0f, 0.0f), 21, 0, 0, UIWidget.Pivot.Left);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		localize = string.Format(Localization.Get("AgeConfimation_Desc05"));
		label = Util.CreateLabel("Desc5", gameObject, atlasFont);
		Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(-174.0f, -122.0f, 0.0f), 21, 0, 0, UIWidget.Pivot.Left);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		localize = string.Format(Localization.Get("AgeConfimation_Desc06"));
		label = Util.CreateLabel("Desc6", gameObject, atlasFont);
		Util.SetLabelInfo(label, localize, mBaseDepth + 4, new Vector3(-174.0f, -154.0f, 0.0f), 21, 0, 0, UIWidget.Pivot.Left);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		// 次へボタン
		UIButton ageButton = Util.CreateJellyImageButton("AgeButton", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(ageButton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2",
							   mBaseDepth + 3, new Vector3(0, -226.0f, 0), Vector3.one);
		Util.AddImageButtonMessage(ageButton, this, "OnOkPushed", UIButtonMessage.Trigger.OnClick);

		// 戻るボタン
		CreateCancelButton("OnCancelPushed");
	}

	private void OnOkPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (GetBusy())
		{
			return;
		}

		mYeardata = GetInputAge(0);
		mMonthdata = GetInputAge(1);
		mDaydata = GetInputAge(2);

		try
		{
			// Blank fields default to 1900, 1 and 1, so a blank year always ends in the error
			// dialog, because OnInputComp rejects years up to 1900.
			if (mYeardata == string.Empty)
			{
				mYeardata = "1900";
			}

			if (mMonthdata == string.Empty)
			{
				mMonthdata = "1";
			}

			if (mDaydata == string.Empty)
			{
				mDaydata = "1";
			}

			// StringToInt only does digit arithmetic, so the DateTime constructor is what checks
			// the combination. A month of 13, a day of 0, a 31st in a 30-day month, or a year over
			// 9999 throws and lands in the catch.
			mYearInt = StringToInt(mYeardata);
			mMonthInt = StringToInt(mMonthdata);
			mDayint = StringToInt(mDaydata);
			System.DateTime day = new System.DateTime(mYearInt, mMonthInt, mDayint, 0, 0, 0, System.DateTimeKind.Local);
			// Month and day are zero-padded to two digits, so 3 and 5 become "03" and "05".
			mMonthdata = string.Format("{0:00}", mMonthInt);
			mDaydata = string.Format("{0:00}", mDayint);
		}
		catch
		{
			ErrorDialog();
			return;
		}

		OnInputComp();
	}

	private void OnMapDestroyClosed(ConfirmDialog.SELECT_ITEM i)
	{
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Gives a digit's value as its code distance from '0', so '7' gives 7.
	/// </summary>
	private static int CharToInt(char c)
	{
		return c - '0';
	}
	/// <summary>
	/// Accumulates digits left to right, times ten each step: "1987" goes 1, 19, 198, 1987, and an
	/// empty string gives 0.
	/// </summary>
	private static int StringToInt(string st)
	{
		int ri = 0;
		foreach (char c in st)
		{
			int x = CharToInt(c);
			ri = (ri * 10 + x);
		}
		return ri;
	}

	//InputLabelから文字を受け取る
	private string GetInputAge(int age)
	{
		// Copies the text value of input 0, 1 or 2 into a new string.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		sb.Append(mInputs[age].value);

		return sb.ToString();
	}

	public void OnIdResultDialogClosed()
	{
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// The callback gets the year text followed by the padded month and day, so "1987",
			// "03" and "05" give "19870305". If cancel closes the dialog before a date is
			// confirmed, the fields are null or emptied, and string concatenation treats null as
			// empty, so the result is an empty string.
			mCallback(mYeardata + mMonthdata + mDaydata);
		}
		Destroy(gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Cancel is ignored while a child dialog holds the state in WAIT or the dialog is busy,
		// and the back key takes this same path.
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void ErrorDialog()
	{
		// WAIT blocks OK and cancel until OnMapDestroyClosed, the error dialog's close callback,
		// returns the state to MAIN.
		mState.Reset(STATE.WAIT);

		// エラーダイアログの生成
		ConfirmDialog dialog = Util.CreateGameObject("Map_destroy_Dialog", gameObject).AddComponent<ConfirmDialog>();
		dialog.SetClosedCallback(OnMapDestroyClosed);
		dialog.Init(Localization.Get("AgeConfimationNG_Title"), Localization.Get("AgeConfimationNG_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);

		mYeardata = string.Empty;
		mMonthdata = string.Empty;
		mDaydata = string.Empty;
	}

	//生年月日確定時ダイアログ
	private void OnInputComp()
	{
		// Rejects 1900 and earlier, which includes a blank year field defaulted to 1900.
		if (mYearInt <= 1900)
		{
			ErrorDialog();
			return;
		}

		//今日

		System.DateTime dt = System.DateTime.Now;	//現在の日付を取得

		//指定した年より大きい場合
		if (mYearInt > dt.Year)
		{
			ErrorDialog();
			return;
		}

		// Future dates are rejected by comparing year, then month, then day with the local current
		// date. Month is checked only in the current year and day only in the current month, so
		// any earlier year passes here.
		if (mYearInt == dt.Year)
		{
			//指定した月より大きい場合
			if (mMonthInt > dt.Month)
			{
				ErrorDialog();
				return;
			}

			if (mMonthInt == dt.Month)
			{
				//指定した日より大きい場合
				if (mDayint > dt.Day)
				{
					ErrorDialog();
					return;
				}
			}
		}

		//再確認ダイアログの生成
		mState.Reset(STATE.WAIT);

		// The child dialog is given the parsed date, and its answer returns through
		// OnAgeConfirmationClosed while this dialog waits.
		mAgeReConfirmationDialog = Util.CreateGameObject("Age2_Dialog", gameObject).AddComponent<AgeReConfirmationDialog>();
		mAgeReConfirmationDialog.Init(mYearInt, mMonthInt, mDayint);
		mAgeReConfirmationDialog.SetClosedCallback(OnAgeConfirmationClosed);
	}

	//再確認ダイアログのコールバック
	private void OnAgeConfirmationClosed(AgeReConfirmationDialog.SELECT_ITEM item)
	{
		// POSITIVE restores MAIN and closes, so OnCloseFinished sends the confirmed date. NEGATIVE
		// returns to input with the fields cleared and leaves the typed text in the inputs.
		switch (item)
		{
		//年齢確認ダイアログを閉じる場合
		case AgeReConfirmationDialog.SELECT_ITEM.POSITIVE:
			mState.Reset(STATE.MAIN);
			Close();
			break;
		//年齢入力画面に戻る場合
		case AgeReConfirmationDialog.SELECT_ITEM.NEGATIVE:
			mState.Change(STATE.MAIN);
			mYeardata = string.Empty;
			mMonthdata = string.Empty;
			mDaydata = string.Empty;
			break;
		}
	}

	public enum STATE
	{
		MAIN,
		WAIT,
	}

	public delegate void OnDialogClosed(string birthday);
}

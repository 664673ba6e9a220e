/*
 * Shows a large dialog with two notice labels, an optional banner, a toggleable checkbox and an OK
 * button, and reports the player's choice to the server along with how long the dialog was open.
 * Init stores the event ID, dungeon ID and banner texture, BuildDialog lays out the widgets, and
 * OnOpenFinished starts a real-time counter that SendMalta converts to milliseconds. A banner or
 * OK click sends the report, then runs the callbacks registered for that click type, and closes
 * the dialog only if they return true.
 */
using UnityEngine;

public class AdvPointTryDialog : DialogBase
{
	#region DEFINITIONS
	/// <summary>
	/// Indexes the mCallback array, so each value needs its own slot; the array length comes from
	/// the number of names here.
	/// </summary>
	public enum CALLBACK_TYPE
	{
		Opened,
		Closed,

		ClickBanner,
		ClickCheckbox,
		ClickOkButton
	}

	/// <summary>
	/// ExecType of a CallBackInfo; its default is ALL because that is the first value.
	/// </summary>
	public enum CALLBACK_INVOKE
	{
		ALL,
		STOP_FROM_FALSE,
	}

	/// <summary>
	/// Values double as indexes into CHECK_IMAGE_NAME: ON is 0 and OFF is 1.
	/// </summary>
	private enum CHECK_STATE : byte
	{
		ON,
		OFF
	}

	/// <summary>
	/// Cast to int and sent as the state argument of SendMalta, so the order of these values sets
	/// the numbers sent.
	/// </summary>
	private enum MALTA_STATE
	{
		CLICK_OK,
		CLICK_BANNER,
		CLICK_OK_WITH_CHECK,
		CLICK_BANNER_WITH_CHECK
	}
	#endregion

	private readonly string[] CHECK_IMAGE_NAME = new string[] { "notice_check", "null", };
	private GameObject mGameObject;
	#region Member(Inner)
	/// <summary>
	/// Caches the component's gameObject on first access.
	/// </summary>
	private GameObject GameObject { get { if (!mGameObject) { mGameObject = gameObject; } return mGameObject; } }
	private BoxCollider mCheckboxCollider;
	#endregion
	#region Member(Timer)
	/// <summary>
	/// Seconds since the open animation finished, built up by Routine_CountRealTime from
	/// RealTime.deltaTime.
	/// </summary>
	private float mCurrentOpenedTimer;
	private Coroutine mTimerRoutine;
	#endregion

	#region Member(Controller)
	public bool IsCheckState { get; private set; }
	#endregion

	#region Member(Resource)
	private Texture2D mTexLotBanner;
	#endregion

	#region Member(Malta)
	private short mEventID;
	private int mDungeonID;
	#endregion

	#region Member(Method)
	/// <summary>
	/// Ordered list of Func&lt;bool&gt; handlers for one CALLBACK_TYPE, created on demand by
	/// GetCallback.
	/// </summary>
	private class CallBackInfo
	{
		private System.Collections.Generic.List<System.Func<bool>> mCallback = new System.Collections.Generic.List<System.Func<bool>>();

		public CallBackInfo() { }

		public CALLBACK_INVOKE ExecType { get; set; }

		/// <summary>
		/// With ALL every handler runs and the result is true even if some return false; with
		/// STOP_FROM_FALSE, handlers [true, false, true] run only the first two and return false.
		/// </summary>
		public bool InvokeCallback()
		{
			if (mCallback == null)
			{
				return false;
			}

			foreach (var item in mCallback)
			{
				if (!item() && (ExecType == CALLBACK_INVOKE.STOP_FROM_FALSE))
				{
					return false;
				}
			}
			
			return true;
		}
		public void AddCallback(params System.Func<bool>[] calls)
		{
			if (calls == null)
			{
				return;
			}

			if (mCallback == null)
			{
				mCallback = new System.Collections.Generic.List<System.Func<bool>>();
			}

			foreach (var call in calls)
			{
				mCallback.Add(call);
			}
		}
		public void RemoveCallback(params System.Func<bool>[] calls)
		{
			if (mCallback == null || calls == null)
			{
				return;
			}

			foreach (var item in calls)
			{
				mCallback.Remove(item);
			}
		}
		public void ClearCallback()
		{
			if (mCallback != null)
			{
				mCallback.Clear();
			}
		}
		/// <summary>
		/// Replaces the whole list: clears it, then adds the given handlers.
		/// </summary>
		public void SetCallback(params System.Func<bool>[] calls)
		{
			ClearCallback();
			AddCallback(calls);
		}
	}
	/// <summary>
	/// One slot per CALLBACK_TYPE (five); slots stay null until GetCallback is asked to create
	/// them.
	/// </summary>
	private CallBackInfo[] mCallback = new CallBackInfo[System.Enum.GetNames(typeof(CALLBACK_TYPE)).Length];
	#endregion

	public override void BuildDialog()
	{
		//--------------------------------------------------
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		//--------------------------------------------------
		string key = string.Empty;
		//--------------------------------------
		InitDialogFrame(DIALOG_SIZE.LARGE);
		InitDialogTitle(Localization.Get("AdvEvPointTitle00"));
		//--------------------------------------
		UILabel label = Util.CreateLabel("Desc0", GameObject, font);
		Util.SetLabelInfo(label, Localization.Get("AdvEvPointAttention02"), mBaseDepth + 2, new Vector3(0f, 200f), 24, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(label, Def.DEFAULT_ADV_MESSAGE_COLOR);

		UILabel second_label = Util.CreateLabel("Desc0", GameObject, font);
		Util.SetLabelInfo(second_label, Localization.Get("AdvEvPointAttention03"), mBaseDepth + 2, new Vector3(0f, 120f), 24, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(second_label, Def.DEFAULT_ADV_MESSAGE_COLOR);

		// The banner appears only if Init supplied a texture before BuildDialog ran.
		if (mTexLotBanner)
		{
			var tb = Util.CreateJellyTextureButton("Banner", GameObject, mTexLotBanner);
			Util.SetTextureButtonCallback(tb, this, "OnBanner_Clicked", UIButtonMessage.Trigger.OnClick);
			//Set to transform data
			var t = tb.transform;
			t.SetLocalPosition(0f, -20f, 0f);
			t.SetLocalScale(0.7f);
			tb.depth = mBaseDepth + 2;
			//Resize Button(ScaleRatio)
			var jb = tb.GetComponent<JellyTextureButton>();
			if (jb)
			{
				// Sets the jelly button's base scale to the same 0.7 as the transform.
				jb.SetBaseScale(0.7f);
			}
		}
		//--------------------------------------
		{// List: "チェックを押す"
			var panel_checkbox = Util.CreateGameObject("Check", GameObject);
			panel_checkbox.transform.localPosition = new Vector3(-115f, -150f);

			// The checkbox always starts unchecked, showing the OFF image.
			IsCheckState = false;
			key = CHECK_IMAGE_NAME[(int)CHECK_STATE.OFF];
			var button = Util.CreateJellyImageButton("ButtonCheck", panel_checkbox, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, key, key, key, mBaseDepth + 3, new Vector3(0f, 0f), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnButtonCheck_Clicked", UIButtonMessage.Trigger.OnClick);
			mCheckboxCollider = button.GetComponent<BoxCollider>();
			if (!mCheckboxCollider)
			{
				mCheckboxCollider = button.gameObject.AddComponent<BoxCollider>();
			}
			else
			{
				// Widens the hit area so it spans x -50 to 280 around the button (115 ± 165),
				// which also covers the label placed at x 40.
				mCheckboxCollider.center = new Vector3(115f, 0f);
				mCheckboxCollider.size = new Vector3(330f, 62f, 1f);
			}

			var check_label = Util.CreateLabel("Checkbox_Desc", button.gameObject, font);
			Util.SetLabelInfo(check_label, Localization.Get("Webview_Checkbox_Desc"), mBaseDepth + 2, new Vector3(40f, 0f), 26, 0, 0, UIWidget.Pivot.Left);
			Util.SetLabelColor(check_label, Def.DEFAULT_MESSAGE_COLOR);
			
			var sprite = Util.CreateSprite("Check", panel_checkbox, atlas);
			Util.SetSpriteInfo(sprite, "notice_check_panel", mBaseDepth + 2, new Vector3(0f, 0f), Vector3.one);
		}
		//--------------------------------------
		{// Button

			key = "LC_button_ok2";
			var button = Util.CreateJellyImageButton("Button", GameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, key, key, key, mBaseDepth + 2, new Vector3(0, -230), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnButtonOK_Clicked", UIButtonMessage.Trigger.OnClick);
		}
	}
	/// <summary>
	/// Sends the event and dungeon IDs, the player's last series, level and stage, max stamina, the
	/// chosen state and the open time; 2.5 seconds open is sent as 2500.
	/// </summary>
	private void SendMalta(MALTA_STATE state)
	{
		ServerCram.ArcadeEventChallengeDialogPoint(mEventID,
			mDungeonID,
			(int)mGame.mPlayer.AdvSaveData.LastPlaySeries,
			mGame.mPlayer.AdvSaveData.LastPlayLevel,
			(int)state,
			(int)(mCurrentOpenedTimer * 1000), // convert sec to msec
			mGame.mPlayer.AdvLastStage,
			mGame.mPlayer.AdvMaxStamina);
	}
	public void Init(short event_id, int dungeon_id, Texture2D texture_banner)
	{
		mEventID = event_id;
		mDungeonID = dungeon_id;
		mTexLotBanner = texture_banner;
	}

	#region Callbacks

	#region Monobehaviour
	/// <summary>
	/// Restarts the counter only if one was started earlier; the routine resets the elapsed time to
	/// zero when it starts.
	/// </summary>
	private void OnEnable()
	{
		if (mTimerRoutine != null)
		{
			mTimerRoutine = StartCoroutine(Routine_CountRealTime());
		}
	}
	private void OnDisable()
	{
		if (mTimerRoutine != null)
		{
			StopCoroutine(mTimerRoutine);
		}
	}

	/// <summary>
	/// Skips one frame before counting, then adds unscaled real time each frame until stopped.
	/// </summary>
	private System.Collections.IEnumerator Routine_CountRealTime()
	{
		mCurrentOpenedTimer = 0f;

		yield return null;

		while (true)
		{
			mCurrentOpenedTimer += RealTime.deltaTime;

			yield return null;
		}
	}
	#endregion

	/// <summary>
	/// Stops any earlier counter so only one routine adds to the timer at a time.
	/// </summary>
	public override void OnOpenFinished()
	{
		if (mTimerRoutine != null)
		{
			StopCoroutine(mTimerRoutine);
		}

		mTimerRoutine = StartCoroutine(Routine_CountRealTime());

		// On open callback
		InvokeCallback(CALLBACK_TYPE.Opened);
	}
	public override void OnCloseFinished()
	{
		// On close callback
		InvokeCallback(CALLBACK_TYPE.Closed);

		// The dialog object is destroyed after the Closed callbacks run.
		Destroy(GameObject);
	}

	private void OnBanner_Clicked()
	{
		if (GetBusy())
		{
			return;
		}

		mGame.PlaySe("SE_POSITIVE", -1);

		// The report is sent before the callbacks run, so it goes out even when a callback keeps
		// the dialog open.
		SendMalta(IsCheckState ? MALTA_STATE.CLICK_BANNER_WITH_CHECK : MALTA_STATE.CLICK_BANNER);

		// With no handlers registered for this type InvokeCallback returns true, so the dialog
		// closes.
		if (!InvokeCallback(CALLBACK_TYPE.ClickBanner))
		{
			return;
		}

		Close();
	}
	private void OnButtonCheck_Clicked(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		// Toggles the flag and swaps the button graphic to the matching image.
		IsCheckState = !IsCheckState;
		string key = IsCheckState ? CHECK_IMAGE_NAME[(int)CHECK_STATE.ON] : CHECK_IMAGE_NAME[(int)CHECK_STATE.OFF];
		Util.SetImageButtonGraphic(go.GetComponent<UIButton>(), key, key ,key);
		//Reset collider
		if (mCheckboxCollider != null)
		{
			// Reapplies the same center and size set in BuildDialog after the graphic is replaced.
			mCheckboxCollider.center = new Vector3(115,0,0);
			mCheckboxCollider.size = new Vector3(330, 62, 1);
		}
		InvokeCallback(CALLBACK_TYPE.ClickCheckbox);
	}
	private void OnButtonOK_Clicked(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		mGame.PlaySe("SE_POSITIVE", -1);

		SendMalta(IsCheckState ? MALTA_STATE.CLICK_OK_WITH_CHECK : MALTA_STATE.CLICK_OK);

		if (!InvokeCallback(CALLBACK_TYPE.ClickOkButton))
		{
			return;
		}

		Close();
	}
	#endregion

	#region callback method

	#region Interface
	/// <summary>
	/// With force_create false, returns null for a type that has no handlers yet; with true, builds
	/// the array and the slot as needed.
	/// </summary>
	private CallBackInfo GetCallback(CALLBACK_TYPE type, bool force_create)
	{
		if (mCallback == null && force_create)
		{
			mCallback = new CallBackInfo[System.Enum.GetNames(typeof(CALLBACK_TYPE)).Length];
		}

		if (mCallback != null &&
			mCallback[(int)type] == null && force_create)
		{
			mCallback[(int)type] = new CallBackInfo();
		}
		return (mCallback != null) ? mCallback[(int)type] : null;
	}
	public void AddCallback(CALLBACK_TYPE type, params System.Func<bool>[] call)
	{
		if (call == null)
		{
			return;
		}

		CallBackInfo find = GetCallback(type, true);
		if (find == null)
		{
			return;
		}

		find.AddCallback(call);
	}
	public void RemoveCallback(CALLBACK_TYPE type, params System.Func<bool>[] call)
	{
		if (call == null)
		{
			return;
		}

		CallBackInfo find = GetCallback(type, true);
		if (find == null)
		{
			return;
		}

		find.RemoveCallback(call);
	}
	public void ClearCallback(CALLBACK_TYPE type)
	{
		CallBackInfo find = GetCallback(type, false);
		if (find == null)
		{
			return;
		}

		find.ClearCallback();
	}
	public void ClearCallback()
	{
		foreach (CALLBACK_TYPE item in System.Enum.GetValues(typeof(CALLBACK_TYPE)))
		{
			ClearCallback(item);
		}
	}
	public void SetCallback(CALLBACK_TYPE type, params System.Func<bool>[] call)
	{
		ClearCallback(type);
		AddCallback(type, call);
	}
	/// <summary>
	/// Returns true when nothing is registered, so callers treat a missing handler as permission to
	/// continue.
	/// </summary>
	public bool InvokeCallback(CALLBACK_TYPE type)
	{
		CallBackInfo find = GetCallback(type, false);
		if (find == null)
		{
			return true;
		}

		return find.InvokeCallback();
	}
	/// <summary>
	/// Setting the mode creates the slot if needed, so it can be set before any handler is added.
	/// </summary>
	public void SetCallbackExecType(CALLBACK_TYPE type, CALLBACK_INVOKE exec_type)
	{
		CallBackInfo find = GetCallback(type, true);
		if (find == null)
		{
			return;
		}

		find.ExecType = exec_type;
	}
	#endregion
	#endregion // callback method
}

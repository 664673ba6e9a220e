/*
 * A dialog that shows a character's skill name and description and lets the player either use the
 * skill or cancel. Make creates the object and stores the character, position, depth and optional
 * decide callback that BuildDialog and OnOpenFinished later read. BuildDialog makes the use button
 * clickable only when the skill is ready, and otherwise shows it greyed out. Update moves the
 * state from INIT to MAIN once the dialog is not busy, and both button handlers act only in MAIN.
 * The choice is recorded, the dialog closes, and OnCloseFinished passes the choice to the callback
 * from SetClosedCallback before destroying the object.
 */
using System;
using UnityEngine;

public class AdvSkillGoDialog : DialogBase
{
	//-----------------------------------------------------------------
	// 内部定義
	//-----------------------------------------------------------------
	public enum SELECT_ITEM
	{
		GO,				// オートプレイ開始
		CANCEL,			// キャンセル
	}
	public enum STATE
	{ 
		INIT,
		MAIN,
		WAIT
	}
	/// <summary>
	/// Receives the choice recorded by the button handlers once the close finishes.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i);

	//変数宣言
	public const int STAGESKIP_SHOP_IDX_BOTTOM = 24;
	public const int STAGESKIP_SHOP_IDX_NUM = 10;

	//-----------------------------------------------------------------
	// メンバー変数
	//-----------------------------------------------------------------
	private AdvPuzzleManager mManager = null;
	private AdvCharacterInstance mAdvCharacterInstance = null;
	/// <summary>
	/// Holds the enum's first member, GO, until a handler assigns it, so a close that bypasses both
	/// handlers reports GO.
	/// </summary>
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback = null;

	/// <summary>
	/// Copy of mState's status, refreshed only on frames when the dialog is not busy.
	/// </summary>
	public STATE StateStatus = STATE.INIT;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	public STATE OverwriteState = STATE.WAIT;
	private STATE mPrevStateError = STATE.MAIN; //エラー発生時に前の状態に復帰するための記憶
	private bool mStageSkipMode = false;
	/// <summary>
	/// Applied as the dialog's localPosition in BuildDialog.
	/// </summary>
	public Vector3 mTgPosition;

	/// <summary>
	/// Assigned only when the clickable use button is built; it stays null otherwise, and
	/// OnOpenFinished then skips the tutorial.
	/// </summary>
	private UIButton mGoButton;

	//スキル発動可否を判定するためのコールバック（nullなら発動可）
	private Func<bool> mCustomDecideEvent = null;

	/// <summary>
	/// When the skill cannot be used, this decides whether the remaining-turn message is shown.
	/// </summary>
	private bool mDispNonInvokeMessage = true;

	/// <summary>
	/// スキル発動選択ダイアログを生成 通常パズル中に使います
	/// </summary>
	public static AdvSkillGoDialog Make(GameObject _parent,string _objname,AdvCharacterInstance _ci,Vector3 _pos,int _depth,AdvPuzzleManager _pmanager, bool disp_non_invoke_message, Func<bool> custom_decide_callback = null)
	{
		// The fields assigned below are stored on the new component and read only later, when the
		// dialog is built and opened.
		GameObject go = Util.CreateGameObject(_objname, _parent);
		var markDialog = go.AddComponent<AdvSkillGoDialog>();
		markDialog.mManager = _pmanager;
		markDialog.mAdvCharacterInstance = _ci;
		markDialog.mTgPosition = _pos;
		markDialog.mBaseDepth = _depth;
		markDialog.mCustomDecideEvent = custom_decide_callback;
		markDialog.mDispNonInvokeMessage = disp_non_invoke_message;
		return markDialog;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();


		// While a popup keeps the dialog busy, only the state manager ticks, so INIT does not
		// advance and button presses are still rejected.
		if (GetBusy())
		{
			// ポップアップ表示中
			mState.Update();
			return;
		}
		
		StateStatus = mState.GetStatus();

		switch (StateStatus)
		{
		case STATE.INIT:
			// INIT moves to MAIN on the first frame the dialog is not busy; MAIN and WAIT stay as
			// they are here.
			mState.Change(STATE.MAIN);
			break;

		case STATE.MAIN:
			break;

		case STATE.WAIT:
			break;
		}
		mState.Update();
	}
	
	//-----------------------------------------------------------------
	// 生成
	//-----------------------------------------------------------------
	public override void Awake()
	{
		mJellyflg = Def.DIALOG_PRODUCT.NONE;
		mJellyDialogOpenSpeed = 0.3f;
		mJellyDialogCloseSpeed = 0.25f;
		// 羽ヒラヒラ
		mParticleFeather = false;
		base.Awake();
	}
	public override void BuildDialog()
	{
		JALTAROImage atlasH = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage atlasIA = ResourceManager.LoadImage("ADVHUD").Image;
		JALTAROImage atlasAP = ResourceManager.LoadImage("ADVPUZZLEHUD").Image;
		UIFont atlasF = GameMain.LoadFont();
		UISprite sprite;
		UILabel label;

		// Each underscore in the skill name becomes a line break in the title, so "A_B" is shown
		// on two lines.
		string title_text = mAdvCharacterInstance.character.skillData.Name.Replace("_","\n");
		InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		InitDialogTitle(title_text, null, null, 0, 0);


		gameObject.transform.localPosition = mTgPosition;

		UIButton button;

		//--------------------------------------------------------
		// COLLIDER
		//--------------------------------------------------------
		UnityEngine.BoxCollider BC = gameObject.GetComponent<BoxCollider>();
		// The collider is enlarged far beyond the frame, so touches around the dialog land on it.
		BC.size = new Vector3(3000, 3000, 1);

		// title_text is reused to hold the formatted skill description for the upper label.
		title_text = mAdvCharacterInstance.character.skillData.GetFormatDescription(mAdvCharacterInstance.character, true);
		label = Util.CreateLabel("desc", gameObject, atlasF);
		Util.SetLabelInfo(label, title_text, mBaseDepth + 4, new Vector3(0, 100, 0), 28, 0, 0, UIWidget.Pivot.Top);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.SetDimensions(mDialogFrameWidth - 50, 100);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;

		float btn_pos_y = -130;

		bool disp_go_btn = false;

		// The skill can be used only when its turn count has reached zero or below. The custom
		// callback is asked only in that case, and a null callback counts as yes. For example,
		// skillTurnNum 3 leaves the button disabled without calling the callback.
		if (mAdvCharacterInstance.character.skillTurnNum <= 0)
		{
			if (mCustomDecideEvent == null || mCustomDecideEvent() == true)
			{
				disp_go_btn = true;
			}
		}

		// This debug setting forces the use button to be enabled whatever the turn count.
		if (GameMain.USE_DEBUG_DIALOG && mGame.mDebugAdvSkillAlwaysUse)
		{
			disp_go_btn = true;
		}

		// In the usable layout, a confirm label sits between two buttons: use at x -120, wired to
		// OnSkillGoPushed, and cancel at x +120.
		if (disp_go_btn == true)
		{
			title_text = Localization.Get("AdvPzl_SkillDg_OK00");
			label = Util.CreateLabel("lastTurn", gameObject, atlasF);
			Util.SetLabelInfo(label, title_text, mBaseDepth + 4, new Vector3(0, 0, 0), 28, 0, 0, UIWidget.Pivot.Top);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			label.SetDimensions(mDialogFrameWidth - 50, 100);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;

			// スキル発動
			button = Util.CreateJellyImageButton("SkillGoButton", gameObject, atlasAP, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_skilluse", "LC_button_skilluse", "LC_button_skilluse", mBaseDepth + 4, new Vector3(-120, btn_pos_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnSkillGoPushed", UIButtonMessage.Trigger.OnClick);
			mGoButton = button;

			// キャンセル
			button = Util.CreateJellyImageButton("ButtonCancel", gameObject, atlasIA, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(120, btn_pos_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
			// In the unusable layout, the use button is drawn but gets no click message, so cancel
			// or the back key is the only way out.
			if (mDispNonInvokeMessage == true)
			{
				// Fills the localized text with the number of turns left before the skill can be
				// used.
				title_text = string.Format(Localization.Get("AdvPzl_SkillDg_LastTurn00"), mAdvCharacterInstance.character.skillTurnNum);
				label = Util.CreateLabel("lastTurn", gameObject, atlasF);
				Util.SetLabelInfo(label, title_text, mBaseDepth + 4, new Vector3(0, 0, 0), 28, 0, 0, UIWidget.Pivot.Top);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				label.SetDimensions(mDialogFrameWidth - 50, 100);
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
			}

			// スキル発動
			button = Util.CreateJellyImageButton("SkillGoButton", gameObject, atlasAP, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_skilluse", "LC_button_skilluse", "LC_button_skilluse", mBaseDepth + 4, new Vector3(-120, btn_pos_y, 0), Vector3.one);
			// Grey disabled tint with isEnabled off, so the button is visibly inactive.
			button.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			button.isEnabled = false;

			// キャンセル
			button = Util.CreateJellyImageButton("ButtonCancel", gameObject, atlasIA, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(120, btn_pos_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		}
	}

	public override void OnOpening()
	{
		base.OnOpening();
	}

	public override void Close()
	{
		base.Close();
	}
	public override void OnOpenFinished()
	{
		base.OnOpenFinished();

		// The skill tutorial runs only while it is not yet completed and the clickable use button
		// exists, pointing the finger at it and marking it as allowed.
		if (!mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_2, false))
		{
			if (mGoButton != null)
			{
				mGame.mTutorialManager.TutorialStart(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_2, ParentGameObject);

				mGame.mTutorialManager.SetTutorialFinger(mGoButton.gameObject, mGoButton.gameObject, Def.DIR.NONE, 80 );
				mGame.mTutorialManager.AddAllowedButton(mGoButton.gameObject);
			}
		}

	}
	/// <summary>
	/// Runs after closing; it reports the stored choice, if a callback is set, and then destroys
	/// the whole object, so each dialog is used once.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Destroy(this.gameObject);
	}
	public override void OnBackKeyPress()
	{
		//レベル7-2の宝石画面を開くチュートリアルの時だけは戻るを禁止する
		if( mGame.mTutorialManager.IsTutorialPlaying()
			&& mGame.mTutorialManager.GetCurrentTutorial() == Def.TUTORIAL_INDEX.LEVEL7_2)
		{
			return;
		}

		//戻るキーではキャンセル
		OnCancelPushed(null);
	}
	public void OnSkillGoPushed(GameObject go)
	{
		// Presses are ignored while busy or before the state reaches MAIN, which also blocks
		// double presses once Close has started.
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		// While the skill tutorial is unfinished, a press counts only if the tutorial manager
		// allows the pressed object.
		if (!mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_2, false))
		{
			if (!mGame.mTutorialManager.IsAllowed(go))
			{
				return;
			}
		}


		mGame.PlaySe("SE_POSITIVE", -1);
		mSelectItem = SELECT_ITEM.GO;

		Close();
	}

	/// <summary>
	/// Cancel has no tutorial check, only the busy and MAIN guards.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		mGame.PlaySe("SE_NEGATIVE", -1);
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}



	/// <summary>
	/// With no callback set, the dialog closes and is destroyed without reporting the choice.
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

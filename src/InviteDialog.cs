/*
 * Builds an invite dialog with one button per service that is enabled for invites, and sends an
 * invite through the pressed one. A press runs DoSNS, which either posts the data from GetPostData
 * or, when a login is needed, hands off to the STATE machine that Update steps each frame: log in,
 * fetch account info, reload friends for Facebook, then call DoSNS again. mSNSCallCount allows one
 * login round per press. Errors open a ConfirmDialog that holds WAIT until it closes; buttons and
 * cancel act only in MAIN.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/** 招待ダイアログ */
public class InviteDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_FRIENDS_RELOAD00,
		NETWORK_FRIENDS_RELOAD01,
		NETWORK_FRIENDS_RELOAD02,
		NETWORK_FRIENDS_RELOAD03,
	}

	public delegate void OnDialogClosed();

	/// <summary>
	/// MAIN means input is accepted; WAIT means an async call or the error dialog is pending, and
	/// the NETWORK_* values are the steps Update executes.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private OnDialogClosed mCallback = null;
	/// <summary>
	/// Filled in BuildDialog with each button's GameObject and its SNS kind, read by
	/// OnSNSButtonPushed to find the pressed service, and cleared on every build.
	/// </summary>
	private Dictionary<GameObject, SNS> mButtons = new Dictionary<GameObject, SNS>();
	private BIJSNS mSNS = null;
	private ConfirmDialog mConfirmDialog = null;
	/// <summary>
	/// Counts DoSNS calls since the last press: the first try sees 1, and the call made after the
	/// login steps sees 2.
	/// </summary>
	int mSNSCallCount = 0;
	private SNSFriendManager mFriendManager;

	public void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		// Prepare
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// While busy only mState.Update() runs, so no network step starts until GetBusy() turns
		// false.
		if (GetBusy())
		{
			// Now Loading...
			mState.Update();
			return;
		}

		switch ((STATE)mState.GetStatus())
		{
		case STATE.MAIN:
			// Main
			break;

		case STATE.WAIT:
			// 駄々待ち
			break;

		// Switching to WAIT before calling Login keeps this case from starting a second Login on
		// the next frame while the callback is pending.
		case STATE.NETWORK_LOGIN00:
			// ログインが必要
			mState.Change(STATE.WAIT);
			{
				// 引数に取ったSNS情報はリレー通信などで使われるSNS情報とは別物
				BIJSNS thisSns = mSNS;

				thisSns.Login(delegate(BIJSNS.Response res, object userdata)
				{
					if (res != null && res.result == 0)
					{
						mState.Change(STATE.NETWORK_LOGIN01);
					}
					else
					{
						// On failure the stored account id and name are replaced with empty
						// strings, and options are saved only when UpdateOptions reports a change.
						if (GameMain.UpdateOptions(thisSns, string.Empty, string.Empty))
							mGame.SaveOptions();

						// ダイアログ表示
						SNSError(thisSns);
					}
				});
			}
			break;

		case STATE.NETWORK_LOGIN01:
			// アカウント情報取得
			mState.Change(STATE.WAIT);
			{
				// 引数に取ったSNS情報はリレー通信などで使われるSNS情報とは別物
				BIJSNS thisSns = mSNS;

				thisSns.GetUserInfo(
					null,
					delegate(BIJSNS.Response res, object userdata)
					{
						// Any exception while reading the user info is swallowed, so the routing
						// below still runs.
						try
						{
							if (res != null && res.result == 0)
							{
								IBIJSNSUser user = (IBIJSNSUser)res.detail;

								if (GameMain.UpdateOptions(
										thisSns,
										user.ID,
										user.Name))
									mGame.SaveOptions();
								
								// Both times are set only after a successful fetch.
								mGame.mPlayer.Data.LastGetSocialTime =
									DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetFriendTime =
									DateTimeUtil.UnitLocalTimeEpoch;
							}
						}
						catch (Exception)
						{

						}
						
						// Runs whether or not the fetch succeeded: Facebook goes through the
						// friend reload steps first, and any other service goes straight back into
						// DoSNS with mSNSCallCount now 2.
						if (mSNS.Kind == SNS.Facebook)
						{
							mState.Reset(STATE.NETWORK_FRIENDS_RELOAD00, true);
						}
						else
						{
							DoSNS(thisSns);
						}
					});
			}
			break;

		case STATE.NETWORK_FRIENDS_RELOAD00:
			// ManualConnecting is put back to false in NETWORK_FRIENDS_RELOAD02, which every path
			// out of the reload passes through.
			Server.ManualConnecting = true;
			mFriendManager = new SNSFriendManager(mGame, SNSFriendManager.MODE.LITE);
			// If Start returns false, the polling step is skipped and the flow goes directly to
			// the save-and-finish step.
			if (!mFriendManager.Start())
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD02);
			else
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD01);

			break;
		case STATE.NETWORK_FRIENDS_RELOAD01:
			// Polls the friend manager once per frame until IsFinished; a null manager counts as
			// finished.
			if (mFriendManager == null || mFriendManager.IsFinished())
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD02);
			else
				mFriendManager.Update();

			break;

		case STATE.NETWORK_FRIENDS_RELOAD02:
			// Saves the game only when the reload changed data.
			if (mFriendManager != null && mFriendManager.IsDataModified)
				mGame.Save();

			Server.ManualConnecting = false;

			mState.Change(STATE.NETWORK_FRIENDS_RELOAD03);
			break;


		case STATE.NETWORK_FRIENDS_RELOAD03:
			// DoSNS resets the state to WAIT, so this case runs only once.
			DoSNS(mSNS);
			break;
		}

		mState.Update();
	}

	/** サイズ調整をする場合はオーバーライドしてください */
	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();

		string title = Localization.Get("Invite_Title");
		
		//ダイアログフレーム、タイトル
		this.InitDialogFrame(DIALOG_SIZE.MEDIUM);
		this.InitDialogTitle(title);
		
		//説明文
		string desc = string.Format(Localization.Get("Invite_Desc"));
		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(
			label,
			desc,
			mBaseDepth + 3,
			new Vector3(0, -70, 0),
			28,
			0,
			0,
			UIWidget.Pivot.Center);

		DialogBase.SetDialogLabelEffect(label);

		//ボタン
		mButtons.Clear();

		UIButton buttonModel;

		int buttonCounter = 0;
		Vector3 currentPos = Vector3.zero;

		// Candidate services in a fixed list; each one is shown only if the invite flag, IsEnabled
		// and IsOpEnabled for INVITE all pass.
		SNS[] snsList = {
			SNS.Facebook,
			SNS.GooglePlus,
			SNS.GameCenter,
			SNS.LINE,
			SNS.Twitter,
			SNS.Instagram,
			SNS.Mail
		};

		Dictionary<SNS, bool> snsFlags = new Dictionary<SNS, bool>();

		int allActiveSnsCount = 0;
		foreach (SNS current in snsList)
		{
			bool snsShareActive
				= GameMain.IsSNSFunctionEnabled(SNS_FLAG.Invite, current)
				&& SocialManager.Instance[current].IsEnabled()
				&& SocialManager.Instance[current].IsOpEnabled((int)SNS_FUNC.INVITE);

			switch (current)
			{
			case SNS.Facebook:	snsShareActive = (true && snsShareActive);	break;
			case SNS.GooglePlus:snsShareActive = (true && snsShareActive);	break;
			case SNS.Twitter:	snsShareActive = (true && snsShareActive);	break;
			case SNS.Instagram:	snsShareActive = (true && snsShareActive);	break;
			}

			snsFlags[current] = snsShareActive;
			
			if (snsShareActive)
			{
				// Counts every active kind, including GameCenter, which gets no button below.
				allActiveSnsCount++;
			}
		}

		const float buttonStartOffsetY = 70.0f;
		const float labelOffsetY = -130.0f;
		const float buttonOffsetY = -70.0f;
		const int lineNum = 3;
		const float buttonOffsetX = -166.0f;
		const float buttonOffsetXInterval = 166.0f;
		const float posY = 0.0f;

		foreach (KeyValuePair<SNS, bool> current in snsFlags)
		{
			SNS snsKind = current.Key;

			if (!current.Value)
			{
				continue;
			}

			string iconKey = "";

			switch (snsKind)
			{
			case SNS.Facebook:		iconKey = "icon_sns00";		break;
			case SNS.GooglePlus:	iconKey = "icon_sns05";		break;
			case SNS.LINE:			iconKey = "icon_sns02";		break;
			case SNS.Twitter:		iconKey = "icon_sns03";		break;
			case SNS.Instagram:		iconKey = "icon_sns01";		break;
			case SNS.Mail:			iconKey = "icon_sns04";		break;
			// Kinds without an icon, GameCenter here, are skipped before buttonCounter advances,
			// so they leave no gap in the grid.
			default:
				continue;
			}

			int line = buttonCounter % lineNum;
			int col = buttonCounter / lineNum;
			currentPos.x = buttonOffsetX + (line) * buttonOffsetXInterval + (col == allActiveSnsCount / lineNum ? posY : 0);
			currentPos.y = buttonStartOffsetY + (col) * labelOffsetY;

			buttonCounter++;
			
			buttonModel = Util.CreateJellyImageButton(snsKind + "Button", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			
			Util.SetImageButtonInfo(buttonModel, iconKey, iconKey, iconKey,
			                        mBaseDepth + 3, currentPos, Vector3.one);
			Util.AddImageButtonMessage(buttonModel, this, "OnSNSButtonPushed",
			                           UIButtonMessage.Trigger.OnClick);

			GameObject obj = buttonModel.gameObject;
			this.mButtons[obj] = snsKind;

			currentPos.y += buttonOffsetY;
			
			// The key is built from the enum name, e.g. "Invite_By_LINE"; the label is a child of
			// the button, placed 62 units below its center.
			desc = string.Format(Localization.Get("Invite_By_" + snsKind));
			label = Util.CreateLabel(snsKind + "Label", buttonModel.gameObject, font);
			Util.SetLabelInfo(label,
			                  desc,
			                  mBaseDepth + 3,
			                  new Vector3(0, -62, 0), 20, 0, 0,
			                  UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			label.MakePixelPerfect();
		}

		// 閉じるボタン
		CreateCancelButton("OnCancelPushed");
	}

	/** 各SNSボタンを押したとき */
	public void OnSNSButtonPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		// Ignored unless idle in MAIN, so a second service cannot start while one is in progress.
		if ((STATE)mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		SNS sns = SNS.None;
		if (!mButtons.TryGetValue(go, out sns))
		{
			return;
		}

		// The service object comes from SocialManager; the dictionary only supplies the kind.
		BIJSNS _sns = SocialManager.Instance[sns];
		if (_sns == null)
		{
			return;
		}

		// A fresh count gives this press one login round.
		mSNSCallCount = 0;

		DoSNS(_sns);
	}

	private IBIJSNSPostData GetPostData(BIJSNS _sns)
	{
		IBIJSNSPostData pd = null;
		BIJSNSPostData _pd;

		pd = _pd = new BIJSNSPostData();

		// Example: an empty INVITE_URL gives an empty postURL; otherwise the URL is prefixed with
		// a newline so it starts its own line inside a message.
		string postURL = string.IsNullOrEmpty(Constants.INVITE_URL) ?
			string.Empty : ("\n" + Constants.INVITE_URL);

		string InviteCode = Constants.INVITE_CODE;
		string imageURL = string.Empty;
		string SendImageFileName = "SnoopyDrops.png";
		List<string> excludeIds = GameMain.GetInviteExcludeIds(_sns);

		switch (_sns.Kind)
		{
		case SNS.Facebook:
			_pd.ImageURL = imageURL;
			_pd.Title = string.Format(Localization.Get("Invite_Contents_Title"));
			// Facebook links the raw INVITE_URL and leaves the message's first placeholder empty;
			// GooglePlus and Twitter do the same but link postURL.
			_pd.Message = string.Format(Localization.Get("Invite_Contents_Desc"), string.Empty, InviteCode);
			_pd.LinkURL = Constants.INVITE_URL;
			_pd.FileName = SendImageFileName;
			_pd.ExcludeIds = excludeIds;
			break;
		case SNS.GooglePlus:
			_pd.ImageURL = imageURL;
			_pd.Title = string.Format(Localization.Get("Invite_Contents_Title"));
			_pd.Message = string.Format(Localization.Get("Invite_Contents_Desc"), string.Empty, InviteCode);
			_pd.LinkURL = postURL;
			_pd.FileName = SendImageFileName;
			_pd.ExcludeIds = excludeIds;
			break;
		case SNS.Twitter:
			_pd.ImageURL = imageURL;
			_pd.Title = string.Format(Localization.Get("Invite_Contents_Title"));
			_pd.Message = string.Format(Localization.Get("Invite_Contents_Desc"), string.Empty, InviteCode);
			_pd.LinkURL = postURL;
			_pd.FileName = SendImageFileName;
			_pd.ExcludeIds = excludeIds;
			break;
		default:
			_pd.ImageURL = imageURL;
			_pd.Title = string.Format(Localization.Get("Invite_Contents_Title"));
			// Every other service, such as LINE or Mail, gets the URL inside the message through
			// the first placeholder, with the invite code as the second.
			_pd.Message = string.Format(Localization.Get("Invite_Contents_Desc"), postURL, InviteCode);
			_pd.LinkURL = postURL;
			_pd.FileName = SendImageFileName;
			_pd.ExcludeIds = excludeIds;
			break;
		}

		return pd;
	}

	private void DoSNS(BIJSNS _sns)
	{
		mSNSCallCount++;

		// Any exception while starting the call is caught below and returns the dialog to MAIN, so
		// it does not stay in WAIT.
		try
		{
			// WAIT keeps the buttons and cancel inert until the callback or the login steps
			// finish.
			mState.Reset(STATE.WAIT, true);
			mSNS = _sns;

			if (GameMain.IsSNSNeedLogin(_sns))
			{
				// On the second call, a login that is still required shows the error dialog
				// instead of starting another login round.
				if (mSNSCallCount > 1)
				{
					SNSError(_sns);
					return;
				}
				mState.Change(STATE.NETWORK_LOGIN00);

				return;
			}

			// 引数に取ったSNS情報はリレー通信などで使われるSNS情報とは別物
			IBIJSNSPostData postData = GetPostData(_sns);


			_sns.Invite(postData, delegate(BIJSNS.Response _res, object _userdata)
			            {
				if (_res != null && _res.result == 0)
				{
					// A positive count from ProcessInviteResult reports the invite achievement.
					if (GameMain.ProcessInviteResult(_sns, _res.detail as IBIJSNSPostData) > 0)
						mGame.AchievementFriendInvite();

					// SNSSuccess returns false, so a successful invite falls through to MAIN,
					// while a failed one returns here and stays in WAIT until the error dialog
					// closes.
					if (SNSSuccess(_sns))
						return;
				}
				else if (SNSError(_sns))
					return;

				// エラーにはならないので状態を変える
				mState.Change(STATE.MAIN);
			});
		}
		catch (Exception)
		{
			// SNS状態をMAINに変える
			mState.Change(STATE.MAIN);
		}
	}

	private bool SNSSuccess(BIJSNS _sns)
	{
		return false;
	}

	private void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Clears the reference before Close, so the Close override does not try to close this
		// confirm dialog again.
		mConfirmDialog = null;

		Close();
	}

	private bool SNSError(BIJSNS _sns)
	{
		// Holding WAIT blocks input on this dialog while the error dialog is up;
		// OnSNSErrorDialogClosed restores MAIN.
		mState.Reset(STATE.WAIT, true);

		// エラーの理由は、いったん成功失敗のみ
		GameObject parent = transform.parent.gameObject;
		// Created under this dialog's parent, as a sibling, with a base depth 70 higher so it
		// sorts above this dialog.
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();

		string desc = string.Format(Localization.Get("Invite_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(
			Localization.Get("Invite_Error_Title"),	//タイトル
			desc,									//メッセージ
			ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,		//ポジネガ押しのタイプ
			true, true
		);
		mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);

		// Always true, which tells the invite callback to leave the state to the error dialog.
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;

		mState.Change(STATE.MAIN);
	}

	/** 開いた後のフローチェイン処理が必要な場合はオーバーライドしてください */
	public override void OnOpenFinished()
	{
		
	}
	
	/** 閉じた後のフローチェイン処理が必要な場合はオーバーライドしてください */
	public override void OnCloseFinished()
	{
		// Any error dialog still open is closed before the caller's callback runs.
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}

		if (mCallback != null)
		{
			mCallback();
		}
	}

	/*たまったコールバックを消化させながら閉じる*/
	public override void Close()
	{
		// Any open error dialog is closed together with this one.
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}

		base.Close();
	}

	/// <summary>
	/// Routed through OnCancelPushed, so the back key obeys the same busy and MAIN checks.
	/// </summary>
	public override void OnBackKeyPress()
	{
		// 閉じるボタンを押された時のコールバック
		OnCancelPushed(null);
	}

	// ----------------------------------------------------------------
	// Event procedure on UI.
	// ----------------------------------------------------------------

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if ((STATE)mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.PlaySe("SE_NEGATIVE", -1);
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}

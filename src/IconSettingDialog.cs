/*
 * Lets the player choose between the Facebook icon and the in-game character icon, and closes with
 * a flag telling whether a login happened here. Picking the character icon restores LastUsedIcon.
 * Picking Facebook sets the icon to -1 right away when already logged in; otherwise it starts a
 * login that Update runs in two network states, Login and then GetUserInfo. Each state moves to
 * WAIT before sending its request, so the request goes out once, and its callback moves the state
 * on. On failure an error dialog opens, and closing it returns to MAIN.
 */
using UnityEngine;

public class IconSettingDialog : DialogBase
{
	public enum SELECT_ITEM {
		POSITIVE = 0,
		NEGATIVE = 1,
	}
	
	public enum STATE {
		INIT = 0,
		MAIN,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_LOGOUT,
	}
	
	public delegate void OnDialogClosed(bool mHereLogin);
	/// <summary>
	/// Starts directly in MAIN, so both icon buttons respond from the first frame.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;
	
	private BIJSNS mSNS = null;
	private ConfirmDialog mConfirmDialog = null;

	public bool Modified { get; private set; }
	/// <summary>
	/// Set only after a successful GetUserInfo and passed to the closed callback.
	/// </summary>
	public bool mHereLogin = false;
	private ConfirmDialog mErrorDialog = null;
	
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
		if (GetBusy())
		{
			// ダイアログ操作不能時は更新しない
			mState.Update();
			return;
		}
		
		switch (mState.GetStatus())
		{
		case STATE.INIT:
			break;
			
		case STATE.MAIN:
			break;
			
		// Moving to WAIT first keeps the next frame from logging in again. On a null or failed
		// response, UpdateOptions gets an empty ID and name, options are saved only if it reports
		// a change, and the error dialog is shown.
		case STATE.NETWORK_LOGIN00:
			mState.Change(STATE.WAIT);
			{
				BIJSNS _sns = mSNS;
				_sns.Login((BIJSNS.Response res, object userdata) => {
					if (res != null && res.result == BIJSNS.RESULT.OK) {
						mState.Change(STATE.NETWORK_LOGIN01);
					} else {
						if (GameMain.UpdateOptions(_sns, "", "")) {
							Modified = false;
							mGame.SaveOptions();
						}
						SNSError(_sns);
					}
				}, null);
			}
			break;

		case STATE.NETWORK_LOGIN01:
			mState.Change(STATE.WAIT);
			{
				BIJSNS _sns = mSNS;
				// On success this stores the account ID and name, sets the last social and friend
				// fetch times to UnitLocalTimeEpoch, sets mHereLogin, and sets PlayerIcon to -1.
				// Exceptions inside are swallowed. The outcome is then judged by IsSNSLogined
				// rather than by the response: on success it returns to MAIN with the dialog still
				// open, otherwise it shows the error.
				_sns.GetUserInfo(null, (BIJSNS.Response res, object userdata) => {
					try {
						if (res != null && res.result == BIJSNS.RESULT.OK) {
							IBIJSNSUser userinfo = res.detail as IBIJSNSUser;
							if (GameMain.UpdateOptions(_sns, userinfo.ID, userinfo.Name)) {
								Modified = false;
								mGame.SaveOptions();
							}
							
							mGame.mPlayer.Data.LastGetSocialTime = DateTimeUtil.UnitLocalTimeEpoch;
							mGame.mPlayer.Data.LastGetFriendTime = DateTimeUtil.UnitLocalTimeEpoch;
							mHereLogin = true;
							
							mGame.mPlayer.Data.PlayerIcon = -1;
						}
					} catch (System.Exception) {
					}

					if (!GameMain.IsSNSLogined(_sns)) {
						if (GameMain.UpdateOptions(_sns, "", "")) {
							Modified = false;
							mGame.SaveOptions();
						}
						SNSError(_sns);
					} else {
						mState.Change(STATE.MAIN);
					}
				}, null);
			}
			break;
			
		case STATE.WAIT:
			break;
		}
		mState.Update();
	}
	
	/// <summary>
	/// Two image buttons sit at x -110 and 110, with captions 100 units below them. Their click
	/// messages name OnFaceBookIconPushed and OnCharaIconPushed.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("ICON").Image;
		UIFont atlasFont = GameMain.LoadFont();
		
		string title = Localization.Get("SetPickIconTitle");
		
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(title);
		
		string message = string.Format(Localization.Get("SetPickIcon"));
		UILabel label = Util.CreateLabel("Top_Desk", gameObject, atlasFont);
		Util.SetLabelInfo(label, message, mBaseDepth + 4, new Vector3(0.0f, 74.0f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingY = 10;
		
		// 画像1
		UIButton button = Util.CreateJellyImageButton("FaceBookButton", gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "icon_facebook", "icon_facebook", "icon_facebook", mBaseDepth + 3,
								new Vector3(-110.0f, -22.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnFaceBookIconPushed", UIButtonMessage.Trigger.OnClick);


		message = string.Format(Localization.Get("SelectedIconFB"));
		label = Util.CreateLabel("Top_Desk", gameObject, atlasFont);
		Util.SetLabelInfo(label, message, mBaseDepth + 4, new Vector3(-110.0f, -122.0f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		
		// 画像2
		button = Util.CreateJellyImageButton("NameChangeButton", gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "icon_chara_unknown", "icon_chara_unknown", "icon_chara_unknown", mBaseDepth + 3,
								new Vector3(110.0f, -22.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnCharaIconPushed", UIButtonMessage.Trigger.OnClick);
		
		
		message = string.Format(Localization.Get("SelectedIconInGame"));
		label = Util.CreateLabel("Top_Desk", gameObject, atlasFont);
		Util.SetLabelInfo(label, message, mBaseDepth + 4, new Vector3(110.0f, -122.0f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		CreateCancelButton("OnCancelPushed");
	}
	
	bool IsFacebookLogined() {
		BIJSNS ins = SocialManager.Instance[SNS.Facebook];
		return GameMain.IsSNSLogined(ins);
	}
	
	/// <summary>
	/// Restores the last used icon and closes; mHereLogin keeps whatever a login set earlier.
	/// </summary>
	void OnCharaIconPushed() {
		if (GetBusy()) {
			// ダイアログ操作不能
			return;
		}
		if (mState.GetStatus() != STATE.MAIN) {
			// このパスは来ないはず
			return;
		}
		
		mGame.mPlayer.Data.PlayerIcon = mGame.mPlayer.Data.LastUsedIcon;
		Close();
	}

	void OnFaceBookIconPushed() {
		if (GetBusy()) {
			// ダイアログ操作不能
			return;
		}
		if (mState.GetStatus() != STATE.MAIN) {
			// このパスは来ないはず
			return;
		}

		// Stored here because the NETWORK_LOGIN states read mSNS.
		mSNS = SocialManager.Instance[SNS.Facebook];
		if (IsFacebookLogined()) {
			mGame.mPlayer.Data.PlayerIcon = -1;
			Close();
		} else {
			// 未ログインの場合はログインを行う
			mState.Reset(STATE.NETWORK_LOGIN00, true);
		}
	}
	
	/// <summary>
	/// Parks the dialog in WAIT and opens a close-only confirm dialog as a child, 70 depth levels
	/// above this one. The message inserts the localized "SNS_" + Kind name. Always returns true.
	/// </summary>
	bool SNSError(BIJSNS _sns)
	{
		mState.Change(STATE.WAIT);
		GameObject dlg = this.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dlg).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("SNS_Login_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(
			Localization.Get("SNS_Login_Error_Title"),
			message,
			ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
			true, true);
		mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}
	
	/// <summary>
	/// Returning to MAIN re-enables both icon buttons.
	/// </summary>
	void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}
	
	
	public override void OnOpenFinished()
	{
	}
	
	/// <summary>
	/// The callback gets mHereLogin before the game object is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if(mCallback != null) {
			mCallback(this.mHereLogin);
		}
		Destroy(gameObject);
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed (null);
	}
	
	/// <summary>
	/// Has no state check, so it also closes while a login is waiting.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			// ダイアログ操作不能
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

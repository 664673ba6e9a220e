/*
 * Runs a road-block dialog that offers several ways to unlock the next map block: gems, a
 * road-block ticket, keys for the current series, or enough friend help gifts. BuildDialog lays
 * out either that unlock screen or, when the block is at or past the map's last level, a screen
 * with two Live2D characters and no unlock buttons. Update then drives one state machine (mState)
 * through maintenance checks, user auth, gem-count refresh and the gem purchase, pausing while the
 * dialog is busy. Button handlers and sub-dialog callbacks move the machine between MAIN and WAIT.
 * On close, CloseProcess frees resources and then reports the chosen SELECT_ITEM to the caller's
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

//---------------------------------------------------

public class RoadBlockDialog : DialogBase
{
    /// <summary>
    /// States of the Update loop, in four groups: idle states (INIT, MAIN, WAIT); a first
    /// maintenance check followed by auth (NETWORK_00*) and gem-count refresh (NETWORK_01*) when
    /// the dialog opens; a second maintenance check followed by the gem purchase (NETWORK_02*); and
    /// AUTHERROR_WAIT. The numeric order matters because OnGemUseConfirmClosed casts an int
    /// straight to this enum.
    /// </summary>
    public enum STATE
    {
        INIT = 0,
        MAIN,
        WAIT,
        MAINTENANCE_CHECK_START,
        MAINTENANCE_CHECK_WAIT,
        NETWORK_00,
        NETWORK_00_1,
        NETWORK_00_2,
        NETWORK_01,
        NETWORK_01_1,
        NETWORK_01_2,
		MAINTENANCE_CHECK_START02,
        MAINTENANCE_CHECK_WAIT02,
		NETWORK_02,
		NETWORK_02_1,
		NETWORK_02_2,							//  レスポンス後、ステートの切り替え処理
		AUTHERROR_WAIT,
    };

    /// <summary>
    /// Result handed to the closed callback from CloseProcess; each unlock path sets its own
    /// UNLOCK_* value just before Close, and cancel or the back key sets CANCEL.
    /// </summary>
    public enum SELECT_ITEM
    {
        CLEAR = 0,
        UNLOCK_SD,
        UNLOCK_KEY,
        UNLOCK_FRIEND,
        UNLOCK_TICKET,
        CANCEL
    };

    public STATE StateStatus = STATE.INIT;

    public delegate void OnDialogClosed(SELECT_ITEM i);

    /// <summary>
    /// Starts in WAIT so Update does nothing until BuildDialog picks the real first state (MAIN for
    /// the max-level screen, MAINTENANCE_CHECK_START otherwise).
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);
    /// <summary>
    /// State that OnNetworkErrorDialogClosed resumes, set by ShowNetworkErrorDialog; for example
    /// NETWORK_00 retries auth, while MAIN gives up and returns to the idle screen.
    /// </summary>
    private STATE mStateAfterNetworkError = STATE.MAIN;
    /// <summary>
    /// Written by the unlock and cancel paths before Close, and read only in CloseProcess when the
    /// callback runs.
    /// </summary>
    private SELECT_ITEM mSelectItem;
    private SMRoadBlockSetting mRoadBlockSetting = null;

    /// <summary>
    /// Count of friend help gift units shown for this block, capped at the number of icon slots;
    /// OnFriendUnlockPushed compares it with UnlockFriends.
    /// </summary>
    private int mFriendNum = 0;
    /// <summary>
    /// Key count for the road block's series, cached in BuildDialog and compared with UnlockStars
    /// in OnKeyUnlockPushed.
    /// </summary>
    private int mKeyNum = 0;

    /// <summary>
    /// Caller's closed handler, invoked once from CloseProcess; the AUTHERROR_WAIT state clears it
    /// so an auth failure produces no selection result.
    /// </summary>
    private OnDialogClosed mCallback = null;
	/// <summary>
	/// Invoked from AUTHERROR_WAIT when auth reports a transferred user or a purchase dialog
	/// reports an auth error.
	/// </summary>
	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

    private BIJSNS mSNS = null;
	private ConfirmDialog mConfirmDialog = null;
    private int mSNSCallCount = 0;

    private RoadBlockHelpDialog  mRoadBlockHelpDialog = null;
    /// <summary>
    /// Exposes the setting passed to Init, so a caller can tell which block this dialog serves.
    /// </summary>
    public SMRoadBlockSetting CurrentRoadBlockSetting
    {
        get { return mRoadBlockSetting; }
    }
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}

    private SNSFriendManager mFriendManager = null;

    // DialogBase Interfaces
    public override IEnumerator BuildResource()
    {
        // Starts both Live2D animation loads before waiting on either, and records their keys so
        // CloseProcess can unload exactly what was loaded here.
        ResLive2DAnimation anim = ResourceManager.LoadLive2DAnimationAsync("LUNA");
        ResLive2DAnimation anim2 = ResourceManager.LoadLive2DAnimationAsync("ARTEMIS");
        mPreLoadAnimationKeys.Add("LUNA");
        mPreLoadAnimationKeys.Add("ARTEMIS");

        // Yields one frame per check until each load reaches DONE; there is no timeout, so a load
        // that never finishes keeps the dialog from building.
        while (anim.LoadState != ResourceInstance.LOADSTATE.DONE)
            yield return 0;
        while (anim2.LoadState != ResourceInstance.LOADSTATE.DONE)
            yield return 0;

        yield return 0;
    }

    private Live2DRender mL2DRender = null;
    private UITexture mL2DTexture = null;
    private Live2DInstance mL2DInstLuna = null;
    private Live2DInstance mL2DInstArtemis = null;

	/// <summary>
	/// Shop item being bought with gems; set in OnSDUnlockPushed, read in NETWORK_02 for its Index,
	/// and cleared on cancel or after a successful purchase.
	/// </summary>
	private ShopItemData mBoughtItem = null;

	/// <summary>
	/// Kept in a field only so the last network error dialog stays referenced; its close callback
	/// drives the state change.
	/// </summary>
	private ConfirmDialog mErrorDialog = null;

    /// <summary>
    /// Animation keys filled by BuildResource and unloaded one by one in CloseProcess.
    /// </summary>
    private List<string> mPreLoadAnimationKeys = new List<string>();

    /// <summary>
    /// Advances the state machine once per frame. Each case either starts work and moves to a
    /// polling state, polls a static GameMain flag, or hands off to a dialog and parks in WAIT
    /// until that dialog's callback changes the state.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // While the dialog is busy, only the status manager is updated and no case runs; this is
        // why network steps cannot begin while the dialog is still animating.
        if (GetBusy() == true)
        {
            mState.Update();
            return;
        }

        switch (mState.GetStatus())
        {
            // Reached after the gem count has been refreshed (NETWORK_01 or NETWORK_01_2), so the
            // gem window is built from current data before the buttons become usable in MAIN.
            case STATE.INIT:
				//すでに持っているジェムを取得
				CreateGemWindow (false);
                mState.Change(STATE.MAIN);
                break;

            case STATE.MAIN:
                break;

            case STATE.WAIT:
                break;

			// 一度目のメンテナンスチェック(宣言)
			case STATE.MAINTENANCE_CHECK_START:
				// The first check runs as the dialog opens, with CLOSE and RETRY styles; the
				// second check further down uses CLOSE for both.
				MaintenanceCheck(ConnectCommonErrorDialog.STYLE.CLOSE, ConnectCommonErrorDialog.STYLE.RETRY);
				mState.Change (STATE.MAINTENANCE_CHECK_WAIT);
				break;

			// 一度目のメンテナンスチェック(こたえあわせ)
			case STATE.MAINTENANCE_CHECK_WAIT:
				// Only an OK result advances; any other result leaves the machine in this state,
				// where OnCancelPushed still lets the player close the dialog.
				if (MaintenanceCheckResult () == MAINTENANCE_RESULT.OK) {
					mState.Change (STATE.NETWORK_00);
				}
				break;


            case STATE.NETWORK_00:
                // When the auth call returns true, it has started a request and NETWORK_00_1 polls
                // for the result. When it returns false, mUserAuthSucceed decides: true skips
                // straight to the gem count, false shows the error dialog, which retries from
                // NETWORK_00.
                if (mGame.Network_UserAuth() == false)
                {
                    if (GameMain.mUserAuthSucceed == true)
                    {
                        mState.Change(STATE.NETWORK_01);
                    }
                    else
                    {
                        ShowNetworkErrorDialog(STATE.NETWORK_00);
                    }
                }
                else
                {
                    mState.Change(STATE.NETWORK_00_1);
                }
                break;

            case STATE.NETWORK_00_1:
                // Waits until auth is done. A transferred user goes to AUTHERROR_WAIT instead of
                // continuing, and a failed auth loops back to NETWORK_00 through the error dialog.
                if (GameMain.mUserAuthCheckDone == true)
                {
                    if (GameMain.mUserAuthSucceed == true)
                    {
                        if (GameMain.mUserAuthTransfered == false)
                        {
                            // 同期処理後にジェム数を取得する
                            mState.Change(STATE.NETWORK_00_2);
                        }
                        else
                        {
                            mState.Change(STATE.AUTHERROR_WAIT);
                        }
                    }
                    else
                    {
                        ShowNetworkErrorDialog(STATE.NETWORK_00);
                    }
                }
                break;

            case STATE.NETWORK_00_2:
                {
                    mState.Change(STATE.NETWORK_01);
                    break;
                }

            // Same pattern as NETWORK_00: a return of false with mGetGemCountSucceed already true
            // goes straight to INIT, and a return of true polls in NETWORK_01_1.
            case STATE.NETWORK_01:
                if (mGame.Network_GetGemCount() == false)
                {
                    if (GameMain.mGetGemCountSucceed == true)
                    {
                        mState.Change(STATE.INIT);
                    }
                    else
                    {
                        ShowNetworkErrorDialog(STATE.NETWORK_01);
                    }
                }
                else
                {
                    mState.Change(STATE.NETWORK_01_1);
                }
                break;

            case STATE.NETWORK_01_1:
                if (GameMain.mGetGemCountCheckDone == true)
                {
                    if (GameMain.mGetGemCountSucceed == true)
                    {
                        mState.Change(STATE.NETWORK_01_2);
                    }
                    else
                    {
                        ShowNetworkErrorDialog(STATE.NETWORK_01);
                    }
                }
                break;

            case STATE.NETWORK_01_2:
                mState.Change(STATE.INIT);
                break;

            
            	 // 二度目のメンテナンスチェック(宣言)
			case STATE.MAINTENANCE_CHECK_START02:
				// Entered from the gem-use confirmation; the third argument and the CLOSE/CLOSE
				// styles differ from the first check.
				MaintenanceCheck(ConnectCommonErrorDialog.STYLE.CLOSE, ConnectCommonErrorDialog.STYLE.CLOSE, false);
				mState.Change (STATE.MAINTENANCE_CHECK_WAIT02);
				break;

			// 二度目のメンテナンスチェック(こたえあわせ)
	        case STATE.MAINTENANCE_CHECK_WAIT02:
				switch (MaintenanceCheckResult ())
				{
					case MAINTENANCE_RESULT.OK:
						mState.Change (STATE.NETWORK_02);
						break;
					case MAINTENANCE_RESULT.ERROR:
					case MAINTENANCE_RESULT.IN_MAINTENANCE:
						// On error or maintenance, the machine waits here until the dialog is no
						// longer busy before returning to MAIN, so the player cannot press buttons
						// while the maintenance result is still on screen.
						if(GetBusy() == false)
						{
							mState.Change(STATE.MAIN);
						}

						break;
				}
				break;

			case STATE.NETWORK_02:
				{
					// Needs mBoughtItem from OnSDUnlockPushed; a false return means the purchase
					// did not start, and the error dialog returns to MAIN rather than retrying.
					bool Result = mGame.Network_BuyItem(mBoughtItem.Index);
					mGame.ConnectRetryFlg = false;
					if(Result == false ) 
					{
						ShowNetworkErrorDialog(STATE.MAIN);
					} 
					else 
					{
						mState.Change(STATE.NETWORK_02_1);
					}
					break;
				}
			case STATE.NETWORK_02_1:
				if(GameMain.mBuyItemCheckDone == true ) 
				{
					if(GameMain.mBuyItemSucceed == true ) 
					{
						mState.Change(STATE.NETWORK_02_2);
					} 
					else 
					{
						Server.ErrorCode code = GameMain.mBuyItemErrorCode;
						// DUPLICATE_DATA gets its own dialog whose close callback re-runs auth and
						// the gem refresh (NETWORK_00) rather than going to MAIN, so the shown gem
						// count is refreshed after the duplicate result.
						if(code == Server.ErrorCode.DUPLICATE_DATA) 
						{
                            ConfirmDialog dialogDuplicate = Util.CreateGameObject("DuplicateDataErrorDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
                    		dialogDuplicate.Init(Localization.Get("Network_Error_Title") ,Localization.Get("Network_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
                    		dialogDuplicate.SetClosedCallback(OnDuplicateDataErrorDialogClosed);
							mState.Change (STATE.WAIT);
						} 
						else 
						{
							ShowNetworkErrorDialog(STATE.MAIN);
						}
					}
				}
				break;

			case STATE.NETWORK_02_2:							//  レスポンス後、ステートの切り替え処理
				{
					mBoughtItem = null;
					// Purchase confirmed: the unlock is reported with method 0, the same call
					// shape the ticket, friend and key paths use with methods 3, 1 and 2.
					int nextLevelIndex = mRoadBlockSetting.RoadBlockLevel;
					int method = 0;
					int timeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
					int reachTimeStamp = 0;
					// The reach time is sent only when the player's recorded reach level is this
					// block; otherwise 0 is sent.
					if(mGame.mPlayer.RoadBlockReachLevel ==  mRoadBlockSetting.RoadBlockLevel) {
						reachTimeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(mGame.mPlayer.RoadBlockReachTime);
					}
					int series = (int)mGame.mPlayer.Data.CurrentSeries;
                    ServerCram.UnlockRoadblock(nextLevelIndex, method, timeStamp, reachTimeStamp, series);
                    // The gem-unlock counter is saved right away with the options, before Close.
                    mGame.mOptions.BuyUnlockRBCount++;
                    mGame.SaveOptions();
					mSelectItem = SELECT_ITEM.UNLOCK_SD;
                    Close();
                    mState.Change(STATE.WAIT);
                    break;
				}

			case STATE.AUTHERROR_WAIT:
				// Clears mCallback through this class's SetClosedCallback, so CloseProcess reports
				// nothing and the auth error callback is the only notice the caller gets.
				SetClosedCallback(null);
				if(mAuthErrorCallback != null ) {
					mAuthErrorCallback();
				}
                Close();
                mState.Change(STATE.WAIT);
				break;
        }
        // Runs every frame after the switch, so a Change made in a case is applied on the frame it
        // was requested.
        mState.Update();
    }
    
    /// <summary>
    /// Stores the road-block setting; it must be called before BuildDialog, which reads
    /// mRoadBlockSetting without a null check.
    /// </summary>
    public void Init(SMRoadBlockSetting data)
    {
        mRoadBlockSetting = data;

        // 現在のレベル
        int currentLevelIndex = mGame.mPlayer.Level;

        int series;
        int levelIndex;
        Def.SplitStageNo(currentLevelIndex, out series, out levelIndex);
    }

    /// <summary>
    /// Builds one of two layouts and sets the first state. Each unlock row is a button with an icon
    /// at x -169, a left-aligned text at -130 and a framed count at 154; a count is tinted red when
    /// the requirement is not met.
    /// </summary>
    public override void BuildDialog()
    {
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage itemAtlas = ResourceManager.LoadImage("ICON").Image;
        UIFont font = GameMain.LoadFont();
        // Red channel for unmet-requirement labels, giving the colour (0.776, 0.1, 0.1).
        float UNLOCK_REQUIRE_COLOR = 0.7764706f;

        PlayerMapData mapData = mGame.mPlayer.CurrentMapData;
        int nextLevelIndex = mRoadBlockSetting.RoadBlockLevel;
        // At or past the map's last level there is nothing to unlock, so the dialog goes straight
        // to MAIN with only a message, the two characters and the cancel button.
        if (nextLevelIndex >= mapData.MaxLevel)
        {
            mState.Change(STATE.MAIN);

            // Render target of 568 by 568 pixels; OnOpening shows it through a UITexture only when
            // this render exists.
            mL2DRender = mGame.CreateLive2DRender(512 + 56, 512 + 56);

            mL2DInstLuna = Util.CreateGameObject("DummyPartner", mL2DRender.gameObject).AddComponent<Live2DInstance>();
            mL2DInstLuna.Init("LUNA", Vector3.zero, 1f, Live2DInstance.PIVOT.CENTER);
            mL2DInstLuna.StartMotion("motions/talk00.mtn", true);
            mL2DInstLuna.SetExpression("expressions/F00.exp.json");
            mL2DInstLuna.Position = new Vector3(-180, 0, -50f);
            mL2DRender.ResisterInstance(mL2DInstLuna);

            mL2DInstArtemis = Util.CreateGameObject("DummyPartner", mL2DRender.gameObject).AddComponent<Live2DInstance>();
            mL2DInstArtemis.Init("ARTEMIS", Vector3.zero, 1f, Live2DInstance.PIVOT.CENTER);
            mL2DInstArtemis.StartMotion("motions/talk00.mtn", true);
            mL2DInstArtemis.SetExpression("expressions/F01.exp.json");
            mL2DInstArtemis.Position = new Vector3(180, 0, -50f);
            mL2DRender.ResisterInstance(mL2DInstArtemis);

            string title = Localization.Get("RoadBlock_TitleMax");

            InitDialogFrame(DIALOG_SIZE.LARGE);
            InitDialogTitle(title);
            
            UILabel label = Util.CreateLabel("Desc", gameObject, font);
            Util.SetLabelInfo(label, Localization.Get("RoadBlock_MaxDesc"), mBaseDepth + 4, new Vector3(0f, 144, 0f), 28, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect2(label);

            //	おさきボイス
            mGame.PlaySe("VOICE_009", -1);
        }
        else
        {
            // The unlock screen first runs the maintenance, auth and gem-count states, which end
            // in INIT and then MAIN before the buttons respond.
            mState.Change(STATE.MAINTENANCE_CHECK_START);

            // Holding any ticket at all swaps the gem button for the ticket button, even when the
            // count is below UnlockTicket; OnRBTUnlockPushed then shows the shortage dialog.
            bool ticket_unlock = (mGame.mPlayer.RoadBlockTicket > 0);

            string title = Localization.Get("RoadBlock_Title");

            InitDialogFrame(DIALOG_SIZE.LARGE);
            InitDialogTitle(title);

            title = Util.MakeLText("RoadBlock_Desc", mRoadBlockSetting.UnlockFriends);
            UILabel label = Util.CreateLabel("Desc", gameObject, font);
            Util.SetLabelInfo(label, title, mBaseDepth + 3, new Vector3(0f, 200f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
            label.color = Def.DEFAULT_MESSAGE_COLOR;

            // Rows sit at y 97 (gem or ticket), -32 (key), -133 (friend), and the friend icon
            // slots at -220.
            float y = 97;

			if (ticket_unlock == false) {
				UIButton sdButton = Util.CreateJellyImageButton("SDUnlock", gameObject, atlas);
				Util.SetImageButtonInfo(sdButton, "button_roadblock", "button_roadblock", "button_roadblock", mBaseDepth + 3, new Vector3(0, y, 0), Vector3.one);
				Util.AddImageButtonMessage(sdButton, this, "OnSDUnlockPushed", UIButtonMessage.Trigger.OnClick);

				UISprite sprGemImageSD = Util.CreateSprite("GemImage", sdButton.gameObject, atlas);
				Util.SetSpriteInfo(sprGemImageSD, "icon_currency_jem", mBaseDepth + 4, new Vector3(-169, 0, 0), Vector3.one, false);

				title = Util.MakeLText("RoadBlock_UseSD");
				label = Util.CreateLabel("UseSDText", sdButton.gameObject, font);
				Util.SetLabelInfo(label, title, mBaseDepth + 5, new Vector3(-130, 0, 0), 28, 0, 0, UIWidget.Pivot.Left);
                UISprite sprFrameSD = Util.CreateSprite("LabelFrame", sdButton.gameObject, atlas);
                Util.SetSpriteInfo(sprFrameSD, "button02", mBaseDepth + 4, new Vector3(154, 0, 0), Vector3.one, false);

                label = Util.CreateLabel("Price", sprFrameSD.gameObject, font);
                Util.SetLabelInfo(label, "" + mRoadBlockSetting.UnlockSD, mBaseDepth + 5, new Vector3(0, -2, 0), 26, 0, 0, UIWidget.Pivot.Center);

                // Example: UnlockSD 30 with 20 gems gives a red price label; 30 or more gems keep
                // the default colour.
                if (mRoadBlockSetting.UnlockSD > mGame.mPlayer.Dollar)
                {
                    label.color = new Color(UNLOCK_REQUIRE_COLOR, 0.1f, 0.1f);
                }
                else
                {
                    label.color = Def.DEFAULT_MESSAGE_COLOR;
                }
            }
            else {
                UIButton CoolDownButton = Util.CreateJellyImageButton("LoadBlockTicketUnlock", gameObject, atlas);
                Util.SetImageButtonInfo(CoolDownButton, "button_roadblock", "button_roadblock", "button_roadblock", mBaseDepth + 3, new Vector3(0, y, 0), Vector3.one);
                Util.AddImageButtonMessage(CoolDownButton, this, "OnRBTUnlockPushed", UIButtonMessage.Trigger.OnClick);
                UISprite sprite_ticket = Util.CreateSprite("GemImage", CoolDownButton.gameObject, atlas);
                Util.SetSpriteInfo(sprite_ticket, "icon_ticket", mBaseDepth + 4, new Vector3(-169, 0, 0), Vector3.one, false);
                sprite_ticket.SetDimensions(54, 54);
                title = Util.MakeLText("RoadBlock_UseRBTicket");
                label = Util.CreateLabel("UseRBText", CoolDownButton.gameObject, font);
                Util.SetLabelInfo(label, title, mBaseDepth + 5, new Vector3(-130, 0, 0), 28, 0, 0, UIWidget.Pivot.Left);
                UISprite sprite_ticket_frame = Util.CreateSprite("LabelFrame", CoolDownButton.gameObject, atlas);
                Util.SetSpriteInfo(sprite_ticket_frame, "button02", mBaseDepth + 4, new Vector3(154, 0, 0), Vector3.one, false);

                label = Util.CreateLabel("Price", sprite_ticket_frame.gameObject, font);
                Util.SetLabelInfo(label, "" + mGame.mPlayer.RoadBlockTicket, mBaseDepth + 5, new Vector3(0, -2, 0), 26, 0, 0, UIWidget.Pivot.Center);

                if (mRoadBlockSetting.UnlockTicket > mGame.mPlayer.RoadBlockTicket)
                {
                    label.color = new Color(UNLOCK_REQUIRE_COLOR, 0.1f, 0.1f);
                }
                else
                {
                    label.color = Def.DEFAULT_MESSAGE_COLOR;
                }
                label.color = Def.DEFAULT_MESSAGE_COLOR;
            }
            y = -32;
			UIButton kagiButton = Util.CreateJellyImageButton("KeyUnlock", gameObject, atlas);
			Util.SetImageButtonInfo(kagiButton, "button00", "button00", "button00", mBaseDepth + 3, new Vector3(0, y, 0), Vector3.one);
			Util.AddImageButtonMessage(kagiButton, this, "OnKeyUnlockPushed", UIButtonMessage.Trigger.OnClick);

            UISprite sprKeyImage = Util.CreateSprite("KEYImage", kagiButton.gameObject, atlas);
            Util.SetSpriteInfo(sprKeyImage, mGame.GetRBKeyImageName(mRoadBlockSetting.Series), mBaseDepth + 4, new Vector3(-169, 0, 0), Vector3.one, false);
            sprKeyImage.SetDimensions(54, 54);

            title = Util.MakeLText("RoadBlock_UseKey");
            label = Util.CreateLabel("UseRBText", kagiButton.gameObject, font);
            Util.SetLabelInfo(label, title, mBaseDepth + 5, new Vector3(-130, 0, 0), 28, 0, 0, UIWidget.Pivot.Left);
            UISprite sprKeyFrame = Util.CreateSprite("LabelFrame", kagiButton.gameObject, atlas);
            Util.SetSpriteInfo(sprKeyFrame, "button02", mBaseDepth + 4, new Vector3(154, 0, 0), Vector3.one, false);

            // The label reads keys/needed; for example 2 keys against UnlockStars 3 shows "2/3" in
            // red and makes OnKeyUnlockPushed open the no-key dialog.
            mKeyNum = 0;
            mKeyNum = mGame.mPlayer.GetRoadBlockKey(mRoadBlockSetting.Series);
            label = Util.CreateLabel("KeyNum", sprKeyFrame.gameObject, font);
            Util.SetLabelInfo(label, "" + mKeyNum + "/" + mRoadBlockSetting.UnlockStars, mBaseDepth + 5, new Vector3(0, -2, 0), 26, 0, 0, UIWidget.Pivot.Center);

            if (mRoadBlockSetting.UnlockStars > mKeyNum)
            {
                label.color = new Color(UNLOCK_REQUIRE_COLOR, 0.1f, 0.1f);
            }
            else
            {
                label.color = Def.DEFAULT_MESSAGE_COLOR;
            }


            // ソーシャルフレンド数解除ボタン
            y = -133;
			UIButton karaButton = Util.CreateJellyImageButton("FriendUnlock", gameObject, atlas);
			Util.SetImageButtonInfo(karaButton, "button00", "button00", "button00", mBaseDepth + 3, new Vector3(0, y, 0), Vector3.one);
			Util.AddImageButtonMessage(karaButton, this, "OnFriendUnlockPushed", UIButtonMessage.Trigger.OnClick);

            UISprite sprFriendImage = Util.CreateSprite("FriendImage", karaButton.gameObject, atlas);
            Util.SetSpriteInfo(sprFriendImage, "icon_friend", mBaseDepth + 4, new Vector3(-169, 0, 0), Vector3.one, false);

            title = Util.MakeLText("RoadBlock_UseFriend");
            label = Util.CreateLabel("UseRBText", karaButton.gameObject, font);
            Util.SetLabelInfo(label, title, mBaseDepth + 5, new Vector3(-130, 0, 0), 28, 0, 0, UIWidget.Pivot.Left);
            UISprite sprFriendFrame = Util.CreateSprite("LabelFrame", karaButton.gameObject, atlas);
            Util.SetSpriteInfo(sprFriendFrame, "button02", mBaseDepth + 4, new Vector3(154, 0, 0), Vector3.one, false);

            // もらったチケットの数を集計
            mFriendNum = 0;
            Vector3 spriteScale = new Vector3(1, 1, 1);
            // At most six slots are drawn, and when UnlockFriends is 0 none are, mFriendNum stays
            // 0 and the label reads "0/0".
            int size = Mathf.Min(mRoadBlockSetting.UnlockFriends, 6);
            if (size > 0)
            {
                Vector3[] position = new Vector3[size];
                int width = size * 80;
                float planeWidth = 80f;
                float planeHeight = 80f;
                float basePosX = 0;
                // Centres the row of slots around x 0; for size 3, basePosX = -80*3/2 + 40 = -80,
                // giving slots at -80, 0 and 80.
                basePosX = -planeWidth * size / 2f + planeWidth / 2f;
                y = -220;
                int numX = 3;
                int numY = 1;

                for (int x = 0; x < numX; ++x)
                {
                    for (int y2 = 0; y2 < numY; ++y2)
                    {
                        int index = numX * y2 + x;
                        if (index >= position.Length)
                        {
                            continue;
                        }
                        // With numY 1 the vertical term is 0, so every slot sits on y -220.
                        position[index] = new Vector3(basePosX + planeWidth * x, y + planeHeight * ((float)(numY - 1) * 0.5f - (float)y2), 0.0f);
                    }
                }
                for (int i = 0; i < size; ++i)
                {
                    // FrameSprite
                    UISprite spr = Util.CreateSprite("FriendFrame" + i, gameObject, atlas);
                    Util.SetSpriteInfo(spr, "icon_panel", mBaseDepth + 5, position[i], spriteScale, false);
                }

                // Counts help gifts sent for this exact block: the gift category must be
                // ROADBLOCK_RES, ItemKind must equal the current series and ItemID must equal
                // RoadBlockLevel.
                if (mGame.mPlayer.Gifts.Count > 0)
                {
                    mFriendNum = 0;
                    foreach (KeyValuePair<string, GiftItem> item in mGame.mPlayer.Gifts)
                    {
                        GiftItem gift = item.Value;
                        if (gift == null )
                        {
                            continue;
                        }
                        if (gift.GiftItemCategory == Def.ITEM_CATEGORY.ROADBLOCK_RES )
                        {
                            int giftSeries = gift.Data.ItemKind;
                            int giftLevel = gift.Data.ItemID;
                            if (giftSeries == (int)mGame.mPlayer.Data.CurrentSeries && giftLevel == mRoadBlockSetting.RoadBlockLevel )
                            {

                                MyFriend friend;
                                // Gifts whose sender is not in the player's friend list are
                                // skipped entirely and add nothing to mFriendNum.
                                mGame.mPlayer.Friends.TryGetValue(gift.Data.FromID, out friend);
                                if (friend != null)
                                {
                                    // Each unit of a gift's Quantity fills one slot, so one gift
                                    // of quantity 2 shows two icons and adds 2.
                                    for (int i = 0; i < gift.Data.Quantity; ++i)
                                    {
                                        int iconId = 0;
                                        UISprite spr = Util.CreateSprite("Icon", gameObject, itemAtlas);

                                        // SUPPORT gifts use a fixed mailbox icon; other gifts show
                                        // the sender's companion icon.
                                        if (gift.Data.GiftSource == GiftMailType.SUPPORT)
                                        {
                                            Util.SetSpriteInfo(spr, "icon_mailbox_acceptance00", mBaseDepth + 6, position[mFriendNum], spriteScale, false);
                                        }
                                        else
                                        {
                                            iconId = friend.Data.IconID;
                                              string iconName = "icon_chara_facebook";
                                              // The icon ID is mapped into the companion table:
                                              // for example 10003 becomes 3, and any result not
                                              // below mCompanionData.Count falls back to entry 0.
                                              if (iconId >= 10000)
                                              {
                                                  iconId -= 10000;
                                              }
                                              if (iconId >= mGame.mCompanionData.Count)
                                              {
                                                  iconId = 0;
                                              }
                                              CompanionData companionData = mGame.mCompanionData[iconId];
                                              iconName = companionData.iconName;
                                              Util.SetSpriteInfo(spr, iconName, mBaseDepth + 6, position[mFriendNum], spriteScale, false);
                                        }
                                        // Icons are 66 by 66 so they sit inside the 80-pixel
                                        // panels.
                                        spr.SetDimensions((int)planeWidth - 14, (int)planeHeight - 14);
                                        ++mFriendNum;
                                        // Stops filling once every slot is used; the matching
                                        // check after the inner loop also leaves the gift loop.
                                        if (mFriendNum >= size)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (mFriendNum >= size)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Written after the gift scan so it shows the final count, for example "2/3" in red.
            label = Util.CreateLabel("FriendNum", sprFriendFrame.gameObject, font);
            Util.SetLabelInfo(label, "" + mFriendNum + "/" + mRoadBlockSetting.UnlockFriends, mBaseDepth + 5, new Vector3(0, -2, 0), 26, 0, 0, UIWidget.Pivot.Center);
            if (mRoadBlockSetting.UnlockFriends > mFriendNum)
            {
                label.color = new Color(UNLOCK_REQUIRE_COLOR, 0.1f, 0.1f);
            }
            else
            {
                label.color = Def.DEFAULT_MESSAGE_COLOR;
            }
            //	わくつみボイス
            mGame.PlaySe("VOICE_006", -1);
        }

        // Both layouts get the cancel button; OnBackKeyPress routes to the same handler.
        CreateCancelButton("OnCancelPushed");
    }

    private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
    {
    }

    public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
    }

    /// <summary>
    /// Creates the UITexture showing the Live2D render only on the max-level screen, scaled by 1.18
    /// and placed above the message.
    /// </summary>
    public override void OnOpening()
    {
        base.OnOpening();

        if (mL2DRender != null)
        {
            mL2DTexture = Util.CreateGameObject("Texture", gameObject).AddComponent<UITexture>();
            mL2DTexture.mainTexture = mL2DRender.RenderTexture;
            mL2DTexture.SetDimensions(512 + 56, 512 + 56);
            mL2DTexture.transform.localPosition = new Vector3(0, 166);
            mL2DTexture.depth = mBaseDepth + 5;
            mL2DTexture.transform.localScale = new Vector3(1.18f, 1.18f, 1);
        }
    }

    /// <summary>
    /// On the unlock screen only, starts the road-block tutorial chain from MAP_LEVEL31_0 unless
    /// MAP_LEVEL31_2 is already completed.
    /// </summary>
    public override void OnOpenFinished()
    {
        PlayerMapData mapData = mGame.mPlayer.CurrentMapData;
        int nextLevelIndex = mRoadBlockSetting.RoadBlockLevel;
        if (nextLevelIndex < mapData.MaxLevel && !mGame.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL31_2))
        {
            mGame.mTutorialManager.TutorialStart(Def.TUTORIAL_INDEX.MAP_LEVEL31_0, ParentGameObject, OnTutorialMessageFinished, OnTutorialMessageClosed);
        }
    }

    // チュートリアルメッセージ終了と終了時にうまく干渉して終わる
    public void OnTutorialMessageFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        // Marks the step complete and gets the next index; it continues the chain unless the chain
        // has ended or the player chose SKIP, in which case the pointer arrow is removed and the
        // tutorial is skipped.
        Def.TUTORIAL_INDEX indexNo = mGame.mTutorialManager.TutorialComplete(index);
        if (indexNo != Def.TUTORIAL_INDEX.NONE && selectItem != TutorialMessageDialog.SELECT_ITEM.SKIP)
        {
            TutorialStart(indexNo);
        }
        else
        {
            mGame.mTutorialManager.DeleteTutorialPointArrow();
            mGame.mTutorialManager.TutorialSkip(index);
        }
    }

    // ロードブロックのTutorial再生
    private void TutorialStart(Def.TUTORIAL_INDEX index)
    {
        // 再生
        mGame.mTutorialManager.TutorialStart(index, mGame.mAnchor.gameObject, OnTutorialMessageClosed, OnTutorialMessageFinished);
    }

    // チュートリアルメッセージ スキップ時
    public void OnTutorialMessageClosed(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        // Completes the step and starts any next step; a SKIP choice also marks the tutorial
        // skipped.
        Def.TUTORIAL_INDEX indexNo = mGame.mTutorialManager.TutorialComplete(index);
        if (indexNo != Def.TUTORIAL_INDEX.NONE)
        {
            TutorialStart(indexNo);
        }
        if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
        {
            mGame.mTutorialManager.TutorialSkip(index);
        }
    }

    public override void OnCloseFinished()
    {
        // Cleanup runs as a coroutine because it waits for unused assets to unload before
        // reporting the result.
        StartCoroutine(CloseProcess());
    }

    public IEnumerator CloseProcess()
    {
        // Live2D objects are destroyed before their animations are unloaded, and the texture is
        // destroyed together with its render.
        if (mL2DInstLuna != null)
        {
            Destroy(mL2DInstLuna.gameObject);
            mL2DInstLuna = null;
        }
        if (mL2DInstArtemis != null)
        {
            Destroy(mL2DInstArtemis.gameObject);
            mL2DInstArtemis = null;
        }
        if (mL2DRender != null)
        {
            Destroy(mL2DTexture.gameObject);
            Destroy(mL2DRender.gameObject);
            mL2DTexture = null;
            mL2DRender = null;
        }
        // Releases exactly the keys BuildResource loaded.
        for (int i = 0; i < mPreLoadAnimationKeys.Count; i++)
        {
            ResourceManager.UnloadLive2DAnimation(mPreLoadAnimationKeys[i]);
        }
        // The callback runs only after this unload completes, so the caller sees the result once
        // resources are freed.
        yield return StartCoroutine(UnloadUnusedAssets());

        // Reports mSelectItem unless AUTHERROR_WAIT has cleared the callback, then destroys the
        // dialog object.
        if (mCallback != null)
            mCallback(mSelectItem);
        Destroy(this.gameObject);
        yield return null;
    }

    public override void OnBackKeyPress()
    {
        // Goes through the same busy and state guards as the cancel button, so the back key is
        // ignored during network steps.
        OnCancelPushed(null);
    }

    //記録した値から、色の情報入れ直し
    public void OnPurchaseDialogClosed()
    {
        // After a gem purchase, re-colours the price label found by the object name "Price"
        // against the new gem count; this uses a full red of 1 rather than UNLOCK_REQUIRE_COLOR.
        UILabel label = GameObject.Find("Price").GetComponent<UILabel>();
        if (mRoadBlockSetting.UnlockSD > mGame.mPlayer.Dollar)
        {
            label.color = new Color(1f, 0.1f, 0.1f);
        }
        else
        {
            label.color = Def.DEFAULT_MESSAGE_COLOR;
        }

        // Returns to MAIN whatever the purchase outcome, ending the WAIT set in OnSDUnlockPushed.
        mState.Change(STATE.MAIN);
    }

	private void PurchaseAuthError() {
        // Hands the purchase dialog's auth error to the same path used when auth reports a
        // transferred user.
        mState.Change(STATE.AUTHERROR_WAIT);
	}

    public void OnSDUnlockPushed()
    {
        // Like every unlock handler, this ignores presses while busy or outside MAIN, so a second
        // press during a pending dialog or network step does nothing.
        if (GetBusy() == true)
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN )
        {
            return;
        }

        // Too few gems opens a yes/no prompt that leads to the purchase dialog; otherwise the
        // gem-use confirmation opens with the unlock price.
        if (mRoadBlockSetting.UnlockSD > mGame.mPlayer.Dollar)
        {
            ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
            dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
            dialog.SetClosedCallback(OnSDConfirmClosed);
            mState.Reset(STATE.WAIT, true);
        }
        else
        {       
			// The item to buy comes from the segment profile's road-block entry and is remembered
			// for the NETWORK_02 purchase call.
			mBoughtItem = mGame.mShopItemData[mGame.mSegmentProfile.RoadBlockItem];
			GemUseConfirmDialog dialog = Util.CreateGameObject("GemUseConfirmDialog", transform.parent.gameObject).AddComponent<GemUseConfirmDialog>();
			// Passes the price and 11; the close callback casts the value it gets back to STATE.
			dialog.Init(mRoadBlockSetting.UnlockSD ,11 ,true);
			dialog.SetClosedCallback(OnGemUseConfirmClosed);
			mState.Reset(STATE.WAIT,true);
        }
    }

	public void OnGemUseConfirmClosed(GemUseConfirmDialog.SELECT_ITEM item, int aValue )
	{
		if(item == GemUseConfirmDialog.SELECT_ITEM.POSITIVE) 
			{
			// The int is cast straight to STATE; because STATE counts from INIT = 0, a value of 11
			// is MAINTENANCE_CHECK_START02, which begins the purchase path.
			mState.Change((STATE)aValue);
			}
			else {
			mBoughtItem = null;
			mState.Change(STATE.MAIN);
		}
	}

    public void OnSDConfirmClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if (item == ConfirmDialog.SELECT_ITEM.YES)
        {
            // Records where the gem purchase started, then opens the purchase dialog above this
            // one; the state stays WAIT until OnPurchaseDialogClosed or PurchaseAuthError runs.
            GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.RB_MAP;
            PurchaseDialog dialog = PurchaseDialog.CreatePurchaseDialog(transform.parent.gameObject);
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.SetClosedCallback(OnPurchaseDialogClosed);
			dialog.SetAuthErrorClosedCallback(PurchaseAuthError);
        }
        else
        {
            mState.Change(STATE.MAIN);
        }
    }

    public void OnRBTUnlockPushed()
    {
        if (GetBusy() == true)
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN )
        {
            return;
        }

        // Too few tickets shows a close-only notice. Otherwise the tickets are subtracted locally
        // and the unlock is reported with method 3 at once, with no purchase round trip.
        if (mRoadBlockSetting.UnlockTicket > mGame.mPlayer.RoadBlockTicket)
        {
            ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
            dialog.Init(Localization.Get("NoMoreRBT_Title"), Localization.Get("NoMoreRBT_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
            dialog.SetClosedCallback(OnRBTConfirmClosed);
            dialog.SetBaseDepth(mBaseDepth + 10);
            mState.Reset(STATE.WAIT, true);
        }
        else
        {
            mGame.mPlayer.SubRoadBlockTicket(mRoadBlockSetting.UnlockTicket);
            
            int nextLevelIndex = mRoadBlockSetting.RoadBlockLevel;
            int method = 3;
            int timeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
            int reachTimeStamp = 0;
            if (mGame.mPlayer.RoadBlockReachLevel == mRoadBlockSetting.RoadBlockLevel)
            {
                reachTimeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(mGame.mPlayer.RoadBlockReachTime);
            }
            int series = (int)mGame.mPlayer.Data.CurrentSeries;
            ServerCram.UnlockRoadblock(nextLevelIndex, method, timeStamp, reachTimeStamp, series);
            mSelectItem = SELECT_ITEM.UNLOCK_TICKET;
            Close();
        }
    }

    public void OnRBTConfirmClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mState.Change(STATE.MAIN);
    }

    public void OnFriendUnlockPushed()
    {
        if (GetBusy() == true)
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        
        // Too few friend gifts opens help or shortage guidance; enough gifts reports the unlock
        // with method 1 and closes.
        if (mRoadBlockSetting.UnlockFriends > mFriendNum)
        {
            ShowRoadBlockHelpDialog();
        }
        else
        {
            int nextLevelIndex = mRoadBlockSetting.RoadBlockLevel;
            int method = 1;
            int timeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
            int reachTimeStamp = 0;
            if (mGame.mPlayer.RoadBlockReachLevel == mRoadBlockSetting.RoadBlockLevel)
            {
                reachTimeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(mGame.mPlayer.RoadBlockReachTime);
            }
            int series = (int)mGame.mPlayer.Data.CurrentSeries;
            ServerCram.UnlockRoadblock(nextLevelIndex, method, timeStamp, reachTimeStamp, series);
            mSelectItem = SELECT_ITEM.UNLOCK_FRIEND;
            Close();
        }
    }

    public void ShowRoadBlockHelpDialog()
    {
        // Only one help dialog is kept; any earlier one is destroyed before a new choice is made.
        if (mRoadBlockHelpDialog != null)
        {
            Destroy(mRoadBlockHelpDialog.gameObject);
            mRoadBlockHelpDialog = null;
        }

        // ソーシャルフレンド数
        int socialFriendSize = mGame.mPlayer.Friends.Count;
        // The number of friends is checked first: with fewer friends than UnlockFriends, asking
        // for help cannot reach the target, so a shortage notice naming the required count is
        // shown instead of the help dialog.
        if (socialFriendSize < mRoadBlockSetting.UnlockFriends )
        {
            // ソーシャルゲームに接続を促すダイアログを表示
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("RB_FriendShortageError_Title"),
			                   string.Format(Localization.Get("RB_FriendShortageError_Desc"), 
			              mRoadBlockSetting.UnlockFriends),
			              ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
			mConfirmDialog.SetClosedCallback(OnConfirmDialogClosed);
        }
        else
        {
            mRoadBlockHelpDialog = Util.CreateGameObject("HelpDialog", ParentGameObject).AddComponent<RoadBlockHelpDialog>();
            mRoadBlockHelpDialog.Init(mRoadBlockSetting);
            mRoadBlockHelpDialog.SetClosedCallback(OnRoadBlockHelpDialogClosed);
        }
        // Both branches park in WAIT; each dialog's close callback returns the machine to MAIN.
        mState.Reset(STATE.WAIT, true);
    }

    public void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
        mState.Change(STATE.MAIN);
    }

    public void OnRoadBlockHelpDialogClosed()
    {
        mState.Change(STATE.MAIN);
    }

    public void OnNoKeyDialogClosed()
    {
        mState.Change(STATE.MAIN);
    }

    public void OnKeyUnlockPushed()
    {
        if (GetBusy() == true)
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN )
        {
            return;
        }
        // Compares against the key count cached in BuildDialog; enough keys reports the unlock
        // with method 2.
        if (mRoadBlockSetting.UnlockStars > mKeyNum)
        {
            RoadBlockNoKeyDialog dialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<RoadBlockNoKeyDialog>();
            dialog.SetClosedCallback(OnNoKeyDialogClosed);
            mState.Reset(STATE.WAIT, true);
        }
        else
        {
            int nextLevelIndex = mRoadBlockSetting.RoadBlockLevel;
            int method = 2;
            int timeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
            int reachTimeStamp = 0;
            if (mGame.mPlayer.RoadBlockReachLevel == mRoadBlockSetting.RoadBlockLevel)
            {
                reachTimeStamp = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(mGame.mPlayer.RoadBlockReachTime);
            }
            int series = (int)mGame.mPlayer.Data.CurrentSeries;
            ServerCram.UnlockRoadblock(nextLevelIndex, method, timeStamp, reachTimeStamp, series);
            mSelectItem = SELECT_ITEM.UNLOCK_KEY;
            Close();
        }
    }

    public void OnStarConfirmClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mState.Change(STATE.MAIN);
    }

    public void OnCancelPushed(GameObject go)
    {
        if (GetBusy() == true)
        {
            return;
        }

        // Cancel is also accepted in MAINTENANCE_CHECK_WAIT, so the player can leave while the
        // first maintenance check has not returned OK.
        if (mState.GetStatus() != STATE.MAIN && mState.GetStatus() != STATE.MAINTENANCE_CHECK_WAIT)
        {
            return;
        }

        mGame.PlaySe("SE_NEGATIVE", -1);

        mSelectItem = SELECT_ITEM.CANCEL;
        Close();
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }

    private void ShowNetworkErrorDialog(STATE aNextState)
    {
        // Stores where to resume and parks in WAIT; only the OK button's close callback restarts
        // the machine.
        mStateAfterNetworkError = aNextState;
        mState.Reset(STATE.WAIT, true);
        mErrorDialog = Util.CreateGameObject("StoreError", ParentGameObject).AddComponent<ConfirmDialog>();
        string desc = Localization.Get("Network_Error_Desc01") + Localization.Get("Network_ErrorTwo_Desc");
        mErrorDialog.Init(Localization.Get("Network_Error_Title") ,desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
        mErrorDialog.SetClosedCallback(OnNetworkErrorDialogClosed);
    }

    private void OnNetworkErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
        // Resumes at the stored state, so NETWORK_00 and NETWORK_01 failures retry while purchase
        // failures return to MAIN.
        mState.Change(mStateAfterNetworkError);
    }

	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		mAuthErrorCallback = callback;
	}

    private void OnDuplicateDataErrorDialogClosed(ConfirmDialog.SELECT_ITEM item) {
        // Clears the gem-count frequency flag before re-running auth and the gem refresh after a
        // duplicate-purchase response.
        mGame.GetGemCountFreqFlag = false;
        mState.Change (STATE.NETWORK_00);
    }
};

/*
 * Declares the adventure menu's nested types (a gacha image holder and the enums for screen modes,
 * screen states, network steps and return targets) and handles link banners and deep links. A
 * tapped deep link is acted on only while the state machine is in WAIT: its banner info is
 * dispatched through OnLinkBannerAction, reported to ServerCram, then cleared. Outside the OTHER
 * mode, most banner actions start a network prologue with a chosen NetworkProcessMode and store
 * the state to enter next. Inside OTHER mode they only change the screen to return to. Most
 * branches then ask the current sub game state to end.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameStateAdvMenuParent : GameState
{
    /// <summary>
    /// Groups one banner texture and a list of info textures under the gacha index mIndex.
    /// </summary>
    public class GashaImageInfo
    {
        public int mIndex;
        public Texture2D mBanner;
        public List<Texture2D> mInfoList;

        /// <summary>
        /// Only the index and an empty info list are set here, so mBanner starts as null.
        /// </summary>
        public GashaImageInfo(int _index)
        {
            mIndex = _index;
            mInfoList = new List<Texture2D>();
        }
    }

    public enum GetGashaInfoState
    {
        GASHAINFO_GET,
        GASHAINFO_GET_WAIT,
        GASHAINFO_WAIT
    }

    /// <summary>
    /// Each mode has an INIT, FADE_WAIT, MAIN and NEXT group in STATE.
    /// </summary>
    public enum MODE
    {
        HOME = 0,
        TEAM,
        DUNGEON,
        GACHA_MENU,
        GACHA,
        OTHER,
    }

    /// <summary>
    /// OnLinkBannerAction picks MAINTENANCE_GASHAINFO for gacha targets and MAINTENANCE_REWARDINFO
    /// for dungeon targets before it moves the network state to NETWORK_PROLOGUE.
    /// </summary>
    private enum NetworkProcessMode
    {
        INIT = 0,
        MAINTENANCE,
        MAINTENANCE_GASHAINFO,
        MAINTENANCE_REWARDINFO,
        MAINTENANCE_GETALLITEM,
        MAINTENANCE_REWARDINFO_GETMAIL,
        MAINTENANCE_GETALLITEM_GETMAIL,
        INIT_MASTERTABLE
    }

    /// <summary>
    /// Most request steps are paired with a _WAIT step that follows them.
    /// </summary>
    private enum NetworkState
    {
        NETWORK_WAIT = 0,
        NETWORK_PROLOGUE,
        NETWORK_MAINTENANCE,
        NETWORK_MAINTENANCE_WAIT,
        NETWORK_CAMPAIGN,
        NETWORK_CAMPAIGN_WAIT,
        NETWORK_AUTH,
        NETWORK_AUTH_WAIT,
        NETWORK_GAMEINFO,
        NETWORK_GAMEINFO_WAIT,
        NETWORK_GETLOGINBONUS,
        NETWORK_GETLOGINBONUS_WAIT,
        NETWORK_SEGMENTINFO,
        NETWORK_SEGMENTINFO_WAIT,
        NETWORK_GETALLITEM,
        NETWORK_GETALLITEM_WAIT,
        NETWORK_CHECKMASTERTABLE,
        NETWORK_CHECKMASTERTABLE_WAIT,
        NETWORK_GETMASTERTABLE,
        NETWORK_GETMASTERTABLE_WAIT,
        NETWORK_GETGASHAINFO,
        NETWORK_GETGASHAINFO_WAIT,
        NETWORK_GETREWARDINFO,
        NETWORK_GETREWARDINFO_WAIT,
        NETWORK_SET_REWARD,
        NETWORK_SET_REWARD_WAIT,
        NETWORK_SUPPORT_GIFT_CHECK,
        NETWORK_SUPPORT_GIFT_CHECK_WAIT,
        NETWORK_GIFTCHECK,
        NETWORK_GIFTCHECK_WAIT,
        NETWORK_SUPPORT_PURCHASE_CHECK,
        NETWORK_SUPPORT_PURCHASE_CHECK_WAIT,
        NETWORK_GEMCHECK,
        NETWORK_GEMCHECK_WAIT,
        NETWORK_ADV_GET_MAIL,
        NETWORK_ADV_GET_MAIL_WAIT,
        NETWORK_GETEVENTPOINT,
        NETWORK_GETEVENTPOINT_WAIT,
        NETWORK_GET_PGEVENTBANNER,
        NETWORK_GET_PGEVENTBANNER_WAIT,
        GETGASHAINFO_COROUTINE,
        MAINTENANCE_RETURN_TITLE,
        AUTHERROR_RETURN_TITLE,
        ADV_MAINTENANCE_RETURN_MAP,
        RETURN_TITLE_WAIT,
        RETURN_MAP_WAIT,
    }

    public enum OTHER_MODE
    {
        NONE = 0,
        MAIL,
        OTHER
    }

    /// <summary>
    /// Held in mBeforeState while in OTHER mode to record which screen to go back to.
    /// </summary>
    public enum OTHER_RETURN_STATE
    {
        HOME,
        TEAM,
        DUNGEON,
        GASHAMENU,
        GASHA,
        MAIL
    }

    public delegate void OnDialogClosed();

    public enum STATE
    {
        HOME_INTRO = 0,
        HOME_INIT,
        HOME_FADE_WAIT,
        HOME_MAIN,
        HOME_NEXT,

        TEAM_INIT,
        TEAM_FADE_WAIT,
        TEAM_MAIN,
        TEAM_NEXT,

        DUNGEON_INIT,
        DUNGEON_FADE_WAIT,
        DUNGEON_MAIN,
        DUNGEON_NEXT,

        GACHA_MENU_INIT,
        GACHA_MENU_FADE_WAIT,
        GACHA_MENU_MAIN,
        GACHA_MENU_NEXT,

        GACHA_INIT,
        GACHA_FADE_WAIT,
        GACHA_MAIN,
        GACHA_NEXT,

        OTHER_INIT,
        OTHER_FADE_WAIT,
        OTHER_MAIN,
        OTHER_NEXT,

        FORCE_NEXT,

        HELP,
        GACHA_WEBVIEW,
        EVENTPLAY_WEBVIEW,
        LOAD_WAIT,
        UNLOAD_WAIT,
        WAIT,
        PLAY,
        TIPS_END,
        TIPS_END_WAIT,
        ADVLB_INIT,
        ADVLB_GASHA_INIT,
        EVENTSPBONUS_WEBVIEW,
        INFORMATION,
        INFORMATION_WAIT,

        NONE
    }

    public void CreateSpecialBonusWebViewDialog()
    {
        // The flag is set before the dialog object is created.
        mIsCreateWebView = true;

        GameObject web_view_dialog = Util.CreateGameObject("HowToPlayWebViewDialog", mRoot);
        mWebViewDialog = web_view_dialog.AddComponent<WebViewDialog>();
        mWebViewDialog.Title = mSpBonusWebViewTitle;
        // Closing the dialog and moving to another page are both routed back to this state.
        mWebViewDialog.SetClosedCallback(new WebViewDialog.OnDialogClosed(this.OnWebViewDialogClosed));
        mWebViewDialog.SetPageMovedCallback(new WebViewDialog.OnPageMoved(this.OnWebViewDialogPageMoved));

        mState.Reset(STATE.EVENTSPBONUS_WEBVIEW, true);
    }

    /// <summary>
    /// Clears parentState.moving when OnTweenEnd runs, so parentState must be assigned by then or a
    /// NullReferenceException is thrown.
    /// </summary>
    private class TweenFinish : MonoBehaviour
    {
        public GameStateAdvMenuParent parentState;

        private void OnTweenEnd()
        {
            parentState.moving = false;
        }
    }

    public void OnDeepLinkPushed()
    {
        // A deep link that arrives outside WAIT is dropped, not deferred, and the stored tap is
        // still cleared.
        if (mGame.TappedDeepLink == null || mState.GetStatus() != STATE.WAIT)
        {
            mGame.ClearTappedDeepLink();

            return;
        }

        LinkBannerInfo lb = mGame.TappedDeepLink.GetLinkBannerInfo();

        OnLinkBannerAction(lb);

        // Sends the action as an int together with the link's page, place, banner id and param,
        // plus a constant 1.
        ServerCram.TapDeepLink((int)lb.action, mGame.TappedDeepLink.PageNo, mGame.TappedDeepLink.InfoPlace, mGame.TappedDeepLink.BannerID, lb.param, 1);

        // Clearing after the report means the same tap cannot be handled twice.
        mGame.ClearTappedDeepLink();
    }

    /// <summary>
    /// Runs the destination for a banner action, either by queuing a network prologue and next
    /// state or, in OTHER mode, by setting the return target.
    /// </summary>
    public void OnLinkBannerAction(LinkBannerInfo linkBanner)
    {
        switch (linkBanner.action)
        {
            case LinkBannerInfo.ACTION.ADV_PLAY:
                if (mMode != MODE.OTHER)
                {
                    mNetworkMode = NetworkProcessMode.MAINTENANCE_REWARDINFO;
                    mNetworkProcessComplete = false;
                    mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);

                    mNextState = STATE.DUNGEON_INIT;
                }
                else
                {
                    // In OTHER mode no network work starts, and only the screen to return to
                    // changes.
                    mBeforeState = OTHER_RETURN_STATE.DUNGEON;
                }

                mSubGameState.EndRequest();
                break;

            case LinkBannerInfo.ACTION.ADV_GASHAMENU:
                // Before the team adventure tutorial is done the action is ignored and EndRequest
                // is not called, so the current sub state keeps running.
                if (!mGame.mTutorialManager.IsTeamAdvTutorialCompleted())
                {
                    break;
                }

                if (mMode != MODE.OTHER)
                {
                    mNetworkMode = NetworkProcessMode.MAINTENANCE_GASHAINFO;
                    mNetworkProcessComplete = false;
                    mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);

                    mNextState = STATE.GACHA_MENU_INIT;
                }
                else
                {
                    mBeforeState = OTHER_RETURN_STATE.GASHAMENU;
                }

                mSubGameState.EndRequest();
                break;

            case LinkBannerInfo.ACTION.ADV_GASHA:
                if (!mGame.mTutorialManager.IsTeamAdvTutorialCompleted())
                {
                    break;
                }

                // The gacha index is stored before the mode check, so both branches use the
                // banner's param.
                mGashaIndex = linkBanner.param;
                if (mMode != MODE.OTHER)
                {
                    mNetworkMode = NetworkProcessMode.MAINTENANCE_GASHAINFO;
                    mNetworkProcessComplete = false;
                    mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);

                    mNextState = STATE.ADVLB_GASHA_INIT;
                }
                else
                {
                    mBeforeState = OTHER_RETURN_STATE.GASHA;
                }

                mSubGameState.EndRequest();
                break;

            case LinkBannerInfo.ACTION.ADV_EVENT:
                // The event id is taken only while an event dungeon is playable; the cast to short
                // would wrap any param above 32767.
                if (mGame.IsPlayEventDungeon())
                {
                    mEventId = (short)linkBanner.param;
                }

                if (mMode != MODE.OTHER)
                {
                    mNetworkMode = NetworkProcessMode.MAINTENANCE_REWARDINFO;
                    mNetworkProcessComplete = false;
                    mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);

                    mNextState = STATE.DUNGEON_INIT;
                }
                else
                {
                    mBeforeState = OTHER_RETURN_STATE.DUNGEON;
                }

                mSubGameState.EndRequest();
                break;

            case LinkBannerInfo.ACTION.MAIL:
                if (mMode != MODE.OTHER)
                {
                    mGame.CheckMailDeadLine();

                    mOtherMode = OTHER_MODE.MAIL;
                    // GetBeforeState records the current screen before mail opens inside OTHER.
                    mBeforeState = GetBeforeState();
                    mNextState = STATE.OTHER_INIT;
                }
                else
                {
                    // The previous return target is saved so mail can lead back to it, for example
                    // GASHA stays in mBeforeMailState while mBeforeState becomes MAIL.
                    mBeforeMailState = mBeforeState;

                    mBeforeState = OTHER_RETURN_STATE.MAIL;
                }

                mSubGameState.EndRequest();
                break;

            case LinkBannerInfo.ACTION.PURCHASE:
                // Purchase does not end the sub state: it grays out the screen, sets the buy
                // place, opens the dialog under the global menu panel and parks the state in WAIT.
                StartCoroutine(GrayOut());
                GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.ADV_COKPIT;
                PurchaseDialog pd = PurchaseDialog.CreatePurchaseDialog(mGlobalMenuPanel.gameObject);
                mState.Reset(STATE.WAIT, false);
                pd.SetClosedCallback(new PurchaseDialog.OnDialogClosed(this.OnPurchaseDialogClosed));
                break;
        }
    }

    /// <summary>
    /// Debug entry that stores the given stage as the selection and starts it at once.
    /// </summary>
    public void SMDDebug_EnterStage(AdvStageData _data)
    {
        mSelectStageData = _data;
        StartAdvStage(mSelectStageData);
    }
}

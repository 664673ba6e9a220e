/*
 * Keeps the player's friend list in step with the server through a small state machine that the
 * owner starts with Start and then advances by calling Update once per frame until IsFinished
 * reports true. Each run moves through a prologue, a friend-list fetch, a friend-icon hand-off, an
 * own-icon request and an epilogue. The fetch is asynchronous: Network_SyncGetFriends parks the
 * machine in WAIT, and Server_OnGetFriends merges the server's JSON into mGame.mPlayer.Friends and
 * moves the machine on. Each network step is throttled by a per-step timestamp on the player data,
 * and MODE.LITE skips both icon steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameFriendManager
{
    /// <summary>
    /// NONE keeps the stored fetch timestamps. FORCE and LITE clear them in the constructor so the
    /// next run fetches regardless of throttling. LITE also skips both icon steps.
    /// </summary>
    public enum MODE
    {
        NONE = 0,
        FORCE = 1,
        LITE = 2,
    };
    private GameMain mGame = null;
    private SNS mSNSKind = SNS.Facebook;

    private MODE mMode = MODE.NONE;
    private bool mNetworkDataModified = false;

    /// <summary>
    /// Scratch map keyed by UUID that merges the local and server friend lists during one sync. It
    /// is created in the prologue and cleared at the end of each sync and in the epilogue.
    /// </summary>
    private Dictionary<int, MyFriend> mGameFriendsWork = null;

    /// <summary>
    /// Net change in friend count from the last sync. It is not a count of genuinely new UUIDs, so
    /// it can be zero or negative when friends were also removed.
    /// </summary>
    private int mNewAddedGameFriendCount = 0;
    private Queue<MyFriend> mFriendIconsWork = null;

    private string mErrorMessage = null;

    // ------------------------------------------------

    public GameFriendManager(GameMain game)
        : this(game, MODE.NONE, SNS.Facebook)
    {
    }

    public GameFriendManager(GameMain game, MODE mode)
        : this(game, mode, SNS.Facebook)
    {
    }

    public GameFriendManager(GameMain game, MODE mode, SNS kind)
    {
        mGame = game;
        mSNSKind = kind;
        mMode = mode;

        // Resetting both timestamps to the epoch makes the elapsed-minutes value huge, so the
        // throttle checks in the network steps cannot skip the next run.
        if (mGame != null)
        {
            if (mMode == MODE.FORCE
            || mMode == MODE.LITE)
            {
                mGame.mPlayer.Data.LastGetSocialTime = DateTimeUtil.UnitLocalTimeEpoch;
                mGame.mPlayer.Data.LastGetFriendTime = DateTimeUtil.UnitLocalTimeEpoch;
            }
        }
    }

    // ------------------------------------------------

    private static readonly DateTime _BASE_TIME = new DateTime(2014, 1, 1);
    // system_millis_time を取得
    private static long time() { return (long)((System.DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5); }
    // ログメソッド
    private static void log(string msg) { try { var time = GameFriendManager.time(); } catch (Exception e) { } }
    private static void dbg(string msg) { try { var time = GameFriendManager.time(); } catch (Exception e) { } }

    // ------------------------------------------------

    public bool IsDataModified { get { return mNetworkDataModified; } }
    public int NewAddedGameFriendCount { get { return mNewAddedGameFriendCount; } }

    public bool HasError { get { return !string.IsNullOrEmpty(mErrorMessage); } }

    // ------------------------------------------------

    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.NONE);

    private enum STATE
    {
        NONE = 0,
        
        WAIT,

        NETWORK_PROLOGUE,
        NETWORK_03,
        NETWORK_04,
        NETWORK_04_00,
        NETWORK_05,
        NETWORK_EPILOGUE,
    }

    // ------------------------------------------------

    public bool Start()
    {
        // A run already in progress rejects a second Start, so the event handler is never
        // subscribed twice.
        if (mState.GetStatus() != STATE.NONE) return false;

        if (GameMain.NO_NETWORK) return false;

        if (mSNSKind != SNS.Facebook) return false;

        mGame.AddedNewFriend = false;

        // The first Update after this performs the prologue.
        mState.Reset(STATE.NETWORK_PROLOGUE, true);

        return true;
    }

    public bool IsFinished()
    {
        return mState.GetStatus() == STATE.NONE;
    }

    public void Update()
    {
        switch (mState.GetStatus())
        {
            case STATE.NONE:
                break;

            case STATE.WAIT:
                break;

            case STATE.NETWORK_PROLOGUE:
                {
                    // Subscribed on every run and removed in the epilogue. Without that pairing, a
                    // later run would deliver each server response to the handler more than once.
                    Server.GetFriendsEvent += Server_OnGetFriends;

                    mErrorMessage = null;
                    mNetworkDataModified = false;

                    mNewAddedGameFriendCount = 0;
                    mGameFriendsWork = new Dictionary<int, MyFriend>();

                    mFriendIconsWork = new Queue<MyFriend>();

                    mState.Change(STATE.NETWORK_03);
                    break;
                }

            // Leaves the machine in WAIT while the server request is outstanding. The event
            // handler moves it to NETWORK_04.
            case STATE.NETWORK_03:
                Network_SyncGetFriends();
                break;

            case STATE.NETWORK_04:
                Network_GetFriendIcons();
                break;

            case STATE.NETWORK_05:
                Network_GetMyIcon();
                break;

            case STATE.NETWORK_EPILOGUE:
                Server.GetFriendsEvent -= Server_OnGetFriends;

                mGameFriendsWork.Clear();

                mFriendIconsWork.Clear();

                mState.Change(STATE.NONE);
                break;
        }

        // Runs after the switch so that any state change made in this frame is taken up by the
        // status manager.
        mState.Update();
    }

    /// <summary>
    /// このプレイヤーのIDにプレフィックスを付加、文字列化したものを返す
    /// </summary>
    /// <returns></returns>
    private string GetSNSID(MyFriend mf)
    {
        return GetSNSID(mf, string.Empty);
    }

    /// <summary>
    /// このプレイヤーのIDにプレフィックスを付加、文字列化したものを返す
    /// </summary>
    /// <returns></returns>
    private string GetSNSID(MyFriend mf, string prefix)
    {
        // Any empty prefix becomes an empty string before concatenation. For example, with
        // Facebook and prefix "fb_", the result is "fb_" followed by Fbid.
        if (string.IsNullOrEmpty(prefix))
            prefix = string.Empty;

        string id = null;

        switch (mSNSKind)
        {
            case SNS.Facebook:
                id = prefix + mf.Data.Fbid;
                break;

            case SNS.GameCenter:
                id = prefix + mf.Data.Gcid;
                break;


            case SNS.GooglePlus:
                id = prefix + mf.Data.Gpid;
                break;

            // Unsupported SNS kinds yield null instead of an ID.
            default:
                id = null;
                break;
        }

        return id;
    }

    private bool SetSNSID(ref MyFriend mf, string id)
    {
        // An empty ID is rejected before any field is written. The method returns false both in
        // that case and for an unsupported SNS kind.
        if (string.IsNullOrEmpty(id))
            return false;

        bool result = true;

        switch (mSNSKind)
        {
            case SNS.Facebook:
                mf.Data.Fbid = id;
                break;

            case SNS.GameCenter:
                mf.Data.Gcid = id;
                break;

            case SNS.GooglePlus:
                mf.Data.Gpid = id;
                break;

            default:
                result = false;
                break;
        }

        return result;
    }

    private bool SetSNSName(ref MyFriend mf, string name)
    {
        // Mirrors SetSNSID, but writes the display-name field for the current SNS kind.
        if (string.IsNullOrEmpty(name))
            return false;

        bool result = true;

        switch (mSNSKind)
        {
            case SNS.Facebook:
                mf.Data.FbName = name;
                break;

            case SNS.GameCenter:
                mf.Data.GcName = name;
                break;

            case SNS.GooglePlus:
                mf.Data.GpName = name;
                break;

            default:
                result = false;
                break;
        }

        return result;
    }

    // ------------------------------------------------
    // ネットワーク：友達情報取得

    void Network_SyncGetFriends()
    {
        var nextState = STATE.NETWORK_04;

        // Throttle check. If GET_FRIEND_FREQ were 30 and the last fetch was 10 minutes ago, the
        // fetch is skipped and the machine goes straight to icons. A threshold of 0 or less
        // disables throttling.
        var lastTime = DateTimeUtil.BetweenMinutes(mGame.mPlayer.Data.LastGetFriendTime, System.DateTime.Now);
        var threshold = GameMain.GET_FRIEND_FREQ;

        log(string.Format("Network_OnSyncGetFriends : {0}/{1}", lastTime, threshold));

        if (threshold > 0 && lastTime < threshold)
        {
            log("Network_OnSyncGetFriends skip.");
            mState.Change(nextState);
            return;
        }

        var manager = SocialManager.Instance[mSNSKind];

        // Seeds the scratch map with the current friends so SynchronizeFriendData can update them
        // in place. Entries with UUID 0 are left out.
        if (mGame.mPlayer.Friends.Count > 0)
        {
            // 既存のフレンドを作業領域に複製する
            List<MyFriend> antecedents = new List<MyFriend>(mGame.mPlayer.Friends.Values);
            var iter = antecedents.GetEnumerator();

            while (iter.MoveNext())
            {
                MyFriend mf = iter.Current;

                if (mf.Data.UUID == 0)
                {
                    continue;
                }

                mGameFriendsWork[mf.Data.UUID] = mf;
            }
        }

        // WAIT is set before the request, so the state that Server_OnGetFriends sets afterwards is
        // the one that remains. If the request cannot be sent, the machine moves on to icons.
        mState.Change(STATE.WAIT);
        bool ret = Server.GetFriends();
        if (ret == false)
        {
            log("Network_OnSyncGetFriends: Server.GetFriends failed to request. skip.");
            mState.Change(nextState);
            return;
        }
    }

    private void Server_OnGetFriends(int result, int code, string json)
    {
        // The machine always continues to the icon step, whether the fetch succeeded or failed.
        var status = STATE.NETWORK_04;

        log("Server_OnGetFriends: " + GameMain.Server_Result(result));

        // On success the fetch time is stamped only after the merge returns. On a server error the
        // timestamp goes back to the epoch so the next run is not throttled.
        if (result == 0)
        {
            try
            {
                SynchronizeFriendData(json);

                // 最終取得時刻更新
                mGame.mPlayer.Data.LastGetFriendTime = System.DateTime.Now;

            }
            catch (Exception e)
            {
            }
        }
        else
        {
            //次回すぐ実行されるために描き換える
            mGame.mPlayer.Data.LastGetFriendTime = DateTimeUtil.UnitLocalTimeEpoch;
        }

        mState.Change(status);
    }

    /// <summary>
    /// Shape of the server response that MiniJSONSerializer fills in: a single results list of
    /// friend records.
    /// </summary>
    private class _GetFriendsData
    {
        public List<MyFriendData> results { get; set; }
    }

    private void SynchronizeFriendData(string json)
    {
        log("SynchronizeFriendData json=" + json);
        _GetFriendsData data = new _GetFriendsData();

        var serializer = new MiniJSONSerializer(null);
        serializer.Populate<_GetFriendsData>(ref data, json);

        if (data.results != null && data.results.Count >= 0)
        {
            int serial = 0;

            System.Text.StringBuilder debuglog = new System.Text.StringBuilder();

            foreach (var it in data.results)
            {
                serial++;

                MyFriend mf = null;

                // A known UUID keeps its existing MyFriend object, which also keeps its loaded
                // Icon, and has its data fields overwritten. A null PlayStage is replaced by an
                // empty list.
                if (mGameFriendsWork.TryGetValue(it.UUID, out mf))
                {
                    // 既存プレイヤー
                    mf.Data.UUID = it.UUID;

                    mf.Data.HiveId = it.HiveId;
                    mf.Data.Fbid = it.Fbid;
                    mf.Data.Gcid = it.Gcid;
                    mf.Data.Gpid = it.Gpid;

                    mf.Data.Level = it.Level;
                    mf.Data.Experience = it.Experience;
                    mf.Data.UpdateTimeEpoch = it.UpdateTimeEpoch;
                    mf.Data.TotalScore = it.TotalScore;
                    mf.Data.TotalStars = it.TotalStars;
                    mf.Data.TotalTrophy = it.TotalTrophy;
                    mf.Data.Name = it.Name;
                    mf.Data.Series = it.Series;
                    mf.Data.IconID = it.IconID;
                    mf.Data.IconLevel = it.IconLevel;
					
                    mf.Data.PlayStage = it.PlayStage;
                    if(mf.Data.PlayStage == null)
                    {
                        mf.Data.PlayStage = new List<PlayStageParam>();
                    }
                    
                    mGameFriendsWork[it.UUID] = mf;

                    debuglog.AppendLine(string.Format("#{0} update: {1}", serial, mf));
                }
                else
                {
                    // 新規プレイヤー
                    mf = new MyFriend();
                    // A UUID seen for the first time gets a fresh MyFriend and is added to
                    // NotificationNewFriends with value 1, unless it is already listed there.
                    mf.SetData(it);
                    mGameFriendsWork.Add(mf.Data.UUID, mf);

                    //続けて遊ぶプレイヤー
                    if (!mGame.mPlayer.Data.NotificationNewFriends.ContainsKey(mf.Data.UUID))
                    {
                        mGame.mPlayer.Data.NotificationNewFriends.Add(mf.Data.UUID, 1);
                    }

                    debuglog.AppendLine(string.Format("#{0} new: {1}", serial, mf));
                }
            }

            log(string.Format("@@@ GetFriends : {0}\n{1}", serial, debuglog.ToString()));

            // サーバ上で削除されたらローカルの情報も削除する
            List<int> inherits = new List<int>(mGameFriendsWork.Keys);
            List<int> removers = new List<int>();

            for (int ii = 0; ii < inherits.Count; ii++)
            {
                bool found = false;

                foreach (var it in data.results)
                {
                    if (it.UUID == inherits[ii])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    removers.Add(inherits[ii]);
                }
            }

            for (int ii = 0; ii < removers.Count; ii++)
            {
                mGameFriendsWork.Remove(removers[ii]);
            }
        }

        // Computed before Friends is cleared, so it compares against the previous list. With 3 old
        // friends and 5 merged entries, it yields 2.
        mNewAddedGameFriendCount = mGameFriendsWork.Count - mGame.mPlayer.Friends.Count;

        mGame.mPlayer.Friends.Clear();
        if (mGameFriendsWork.Count > 0)
        {
            foreach (var it in mGameFriendsWork.Values)
            {
                // Server entries with UUID 0 are logged and not added to the friend list.
                if (it.Data.UUID == 0)
                {
                    log("Not play the game: " + it.Data.Name);
                    continue;
                }

                mGame.mPlayer.Friends[it.Data.UUID] = it;

                // これからフレンド判定
                if (mGame.mPlayer.ApplyFriends.ContainsKey(it.Data.UUID))
                {
                    mGame.mPlayer.ApplyFriends.Remove(it.Data.UUID);
                }

            }
        }

        // 今取得できたフレンドの数が最大フレンド数
        mGame.mPlayer.Data.GotFriends = System.Math.Max(mGame.mPlayer.Data.GotFriends, mGame.mPlayer.Friends.Count);

        // The merged result now lives in mGame.mPlayer.Friends, so the scratch map can be emptied.
        mNetworkDataModified = true;
        mGameFriendsWork.Clear();
    }


    // ------------------------------------------------
    // - フレンドアイコン情報取得

    private void Network_GetFriendIcons()
    {
        var nextState = STATE.NETWORK_05;

        // LITE runs skip the icon step entirely and do not update its timestamp.
        if (mMode == MODE.LITE)
        {
            log("Network_OnGetFriendIcons none as litemode.");
            mState.Change(nextState);
            return;
        }

        var lastTime = DateTimeUtil.BetweenMinutes(mGame.mPlayer.Data.LastGetFriendIconTime, System.DateTime.Now);
        var threshold = GameMain.GET_FRIEND_ICON_FREQ;

        log(string.Format("Network_OnGetFriendIcons : {0}/{1}", lastTime, threshold));

        if (threshold > 0 && lastTime < threshold)
        {
            log("Network_OnGetFriendIcons skip.");
            mState.Change(nextState);
            return;
        }

        if (mGame.mFbUserMngFriend == null)
        {
            // The FBUserManager is created lazily and kept on GameMain, so it persists across runs
            // of this class.
            mGame.mFbUserMngFriend = FBUserManager.CreateInstance();
        }
        mGame.mFbUserMngFriend.SetIconGetSpan(GameMain.GET_ONE_ICON_FREQ);
        // The manager receives a copy of the friend list. Icons arrive later through
        // OnIconGetCallback, independently of this state machine.
        mGame.mFbUserMngFriend.SetFBUserList(new List<MyFriend>(mGame.mPlayer.Friends.Values), OnIconGetCallback);
        // The icon timestamp is stamped only when the manager reports that not all icons are
        // complete after the new list is handed over.
        if (!mGame.mFbUserMngFriend.IsAllIconComplete())
        {
            mGame.mPlayer.Data.LastGetFriendIconTime = System.DateTime.Now;
        }

        mState.Change(nextState);
    }

    /// <summary>
    /// Static because the manager calls it after this object may already be finished, so it reaches
    /// the player through the GameMain singleton. The icon is applied only if the friend still
    /// exists and still has the Fbid the icon was requested for.
    /// </summary>
    public static void OnIconGetCallback(bool ret, int uuid, string fbid, Texture2D icon)
    {
        if (!ret) return;

        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        if (game.mPlayer.Friends.ContainsKey(uuid))
        {
            MyFriend mf = game.mPlayer.Friends[uuid];
            if (icon != null && mf.Data.Fbid == fbid)
            {
                mf.Icon = icon;
            }
        }
    }

    // ------------------------------------------------
    // - プレイヤーアイコン情報取得

    private void Network_GetMyIcon()
    {
        var nextState = STATE.NETWORK_EPILOGUE;

        if (mMode == MODE.LITE)
        {
            log("Network_OnGetFriendIcons none as litemode.");
            mState.Change(nextState);
            return;
        }

        var mng = SingletonMonoBehaviour<FBIconManager>.Instance;
        // The icon cache delete request is issued on every non-LITE run, before any of the checks
        // below can skip the step.
        mng.DeleteIconCashRequest();

        // The own icon is fetched only when Facebook icons are enabled and PlayerIcon is at least
        // 10000.
        if (!GameMain.IsFacebookIconEnable() || mGame.mPlayer.Data.PlayerIcon < 10000)
        {
            log("Network_OnGetFriendIcons no use SNS icon.");
            mState.Change(nextState);
            return;
        }

        var lastTime = DateTimeUtil.BetweenMinutes(mGame.mPlayer.Data.LastGetMyIconTime, System.DateTime.Now);
        var threshold = GameMain.GET_ONE_ICON_FREQ;
        log(string.Format("Network_OnGetMyIcon : {0}/{1}", lastTime, threshold));
        // Throttling applies only when an icon is already loaded. A missing icon is always
        // requested, whatever the elapsed time.
        if (mGame.mPlayer.Icon != null && threshold > 0 && lastTime < threshold)
        {
            log("Network_OnGetMyIcon skip.");
            mState.Change(nextState);
            return;
        }

        var manager = SocialManager.Instance[mSNSKind];
        // A request is made only while logged in to the SNS for this manager's kind.
        if(!GameMain.IsSNSLogined(manager))
        {
            log("Network_OnGetMyIcon: Not logged in. skip.");
            mState.Change(nextState);
            return;
        }

        // The request is asynchronous. The machine moves to the epilogue without waiting for
        // OnPlayerIconGetCallback.
        mng.GetPlayerIconRequest(mGame.mOptions.Fbid, OnPlayerIconGetCallback);

        mState.Change(nextState);
    }

    /// <summary>
    /// Static for the same reason as OnIconGetCallback. The result is written to the GameMain
    /// singleton's player.
    /// </summary>
    public static void OnPlayerIconGetCallback(bool ret, string fbid, Texture2D icon)
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        // The icon is assigned even when null, but LastGetMyIconTime is stamped only for a
        // non-null icon. A failed fetch is therefore retried on the next run.
        game.mPlayer.Icon = icon;
        game.mPlayer.Data.IconModified = DateTime.Now;

        if (game.mPlayer.Icon != null)
        {
            game.mPlayer.Data.LastGetMyIconTime = System.DateTime.Now;
        }

        // Saves the player data and the new timestamps before refreshing the UI.
        game.Save();

        GameStateManager.GAME_STATE current_state = game.mGameStateManager.CurrentState;

        // Only the map and event-rally states show the map avatar. In those states the current
        // game state is cast to GameStateSMMapBase so its avatar can redraw with the new icon.
        if (current_state == GameStateManager.GAME_STATE.MAP
            || current_state == GameStateManager.GAME_STATE.EVENT_RALLY)
        {
            GameStateSMMapBase state = game.mGameStateManager.mGameState as GameStateSMMapBase;
            MapAvater avater = state.MapPage.mAvater;
            avater.SetIcon();
        }
    }
}

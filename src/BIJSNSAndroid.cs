/*
 * Routes social-network requests from the game to native plugins: a Google+ adapter for mobile, an
 * Android variant of it, and a LINE adapter. Most operations follow one path: reject early if not
 * allowed, queue the request with PushReq to get a sequence number, optionally mark the app as
 * switching away, then call the plugin. A plugin call that returns false is settled by a
 * half-second-delayed coroutine that writes a failure response and moves the step to COMM_RESULT.
 * Profile picture fetching does not queue a request; it answers its handler directly from a
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// BIJSNSGooglePlusMobile Android/iOS Google+
/// </summary>
public class BIJSNSGooglePlusMobile : BIJSNSGooglePlus
{
    /// <summary>
    /// Upload image filename in temporary cache directory
    /// </summary>
    const string ATTACHEMENT_FILE = "attachment.png";
    /// <summary>
    /// Resize scale for posting image
    /// </summary>
    const float ATTACHEMENT_RESIZE_SCALE = 0.5f;

    /// <summary>
    /// Constructor
    /// </summary>
    public BIJSNSGooglePlusMobile()
    {
    }

    /// <summary>
    /// Judege SNS function
    /// </summary>
    /// <param name="type">BIJSNS.OP_TYPE value</param>
    /// <returns>enabled or not</returns>
    public override bool IsOpEnabled(int type)
    {
        // A disabled service reports every operation as unavailable, whatever the type value.
        if (!IsEnabled())
        {
            return false;
        }

        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.NONE;
        try
        {
            // Converts the raw int to the operation enum; any exception from the conversion is
            // reported as unavailable rather than thrown to the caller.
            kind = (BIJSNS.OP_TYPE)(Enum.ToObject(typeof(BIJSNS.OP_TYPE), type));
        }
        catch (Exception)
        {
            return false;
        }

        // Only the listed operations are reported as available; UPLOADIMAGE and every other value
        // fall to default and return false.
        switch (kind)
        {
            case BIJSNS.OP_TYPE.LOGIN:
            case BIJSNS.OP_TYPE.LOGOUT:
            case BIJSNS.OP_TYPE.GETUSERINFO:
            case BIJSNS.OP_TYPE.GETFRIENDS:
            case BIJSNS.OP_TYPE.FETCHUSERIMAGE:
            case BIJSNS.OP_TYPE.POSTMESSAGE:
            case BIJSNS.OP_TYPE.INVITE:
                return true;
            default:
                return false;
        }
    }

    // Judge logined or not
    public override bool IsLogined()
    {
        // Sign-in state is read from the plugin on each call, so every login check below reflects
        // the plugin's current state.
        return GooglePlusPlugin.PluginIF.isSignedIn();
    }

    /// <summary>
    /// Login
    /// </summary>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void Login(BIJSNS.Handler handler, object userdata)
    {
        // Already signed in counts as success (code 0) and returns before PushReq, so no request
        // is queued or left pending.
        if (IsLogined())
        {
            CallCallback(handler, new BIJSNS.Response(0, "Google+ already logged in", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.LOGIN;
        // PushReq returns 0 when it does not accept the request; the handler is then told directly
        // with code 1, since no queued request exists to report through.
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }

        // When switching is enabled, the request is marked as one that leaves the game: spawn is
        // set, backtogame cleared, and the sequence number recorded so the return can be matched
        // to it.
        if (IsEnableSwitching())
        {
            this.spawn = true;
            this.backtogame = false;
            this.spawnSeqNo = seqno;
        }

        // Only starts authentication and returns; the queued login request is not settled by this
        // method.
        GooglePlusPlugin.PluginIF.authenticate();
    }

    /// <summary>
    /// Logout
    /// </summary>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void Logout(BIJSNS.Handler handler, object userdata)
    {
        // Signing out when not signed in is reported as success, with no plugin call.
        if (!IsLogined())
        {
            CallCallback(handler, new BIJSNS.Response(0, "Google+ already logged out", null), userdata);
            return;
        }

        // Logout is synchronous: no request is queued, and the handler gets code 0 with an empty
        // message right after signOut.
        GooglePlusPlugin.PluginIF.signOut();
        CallCallback(handler, new BIJSNS.Response(0, string.Empty, null), userdata);
    }

    /// <summary>
    /// True when the plugin reports no signed-in user; the operations that need a session use it to
    /// refuse early.
    /// </summary>
    private bool CheckNoLogined()
    {
        return !IsLogined();
    }

    /// <summary>
    /// Reports a plugin call that returned false, half a second later in scaled game time, through
    /// the same response step as other results.
    /// </summary>
    private IEnumerator BIJSNSGooglePlusMobile_PluginFailed(int seqno, string message, object result)
    {
        yield return new WaitForSeconds(0.5f);
        // Only settles the request if it is still the current one; for example, if request 5 fails
        // after request 6 became current, this does nothing.
        if (CurrentSeqNo == seqno)
        {
            // Code 1 marks failure; the message and result given by the caller are stored for the
            // response step.
            CurrentRes = new BIJSNS.Response(1, message, result);
            ChangeStep(BIJSNS.STEP.COMM_RESULT);
        }
    }

    /// <summary>
    /// Get user information
    /// </summary>
    /// <param name="userId">Target user ID</param>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void GetUserInfo(string userId, BIJSNS.Handler handler, object userdata)
    {
        // A session is required; without one the handler is told directly and nothing is queued.
        if (CheckNoLogined())
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ must logged in", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.GETUSERINFO;
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }

        // A false return means the plugin did not start the lookup, so the queued request is
        // failed through the delayed coroutine.
        bool ret = GooglePlusPlugin.PluginIF.loadPerson(userId);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ load person failed: " + userId, null));
        }
    }

    /// <summary>
    /// Get friends's information
    /// </summary>
    /// <param name="userId">Target friends of user ID</param>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void GetFriends(string userId, int limit, BIJSNS.Handler handler, object userdata)
    {
        if (CheckNoLogined())
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ must logged in", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.GETFRIENDS;
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }

        // Only the user ID is passed to the plugin; the request is failed the same way if it is
        // not started.
        bool ret = GooglePlusPlugin.PluginIF.loadVisiblePeople(userId);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ load visible people failed: " + userId, null));
        }
    }

    /// <summary>
    /// Fetch profile picture of user
    /// </summary>
    /// <param name="userId">Target user ID</param>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void FetchUserImage(string userId, BIJSNS.Handler handler, object userdata)
    {
        // Needs a session like the other profile operations.
        if (CheckNoLogined())
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ must logged in", null), userdata);
            return;
        }
        // The fetch runs as a coroutine, which needs a MonoBehaviour to host it; without one the
        // handler is told at once.
        if (surrogateMonoBehaviour == null)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ has no surrogate MonoBehaviour", null), userdata);
            return;
        }

        // Any exception while starting the coroutine is reported to the handler as not requested.
        try
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlus_FetchUserImage_Coroutine(userId, handler, userdata));
        }
        catch (Exception)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }
    }

    /// <summary>
    /// Asks the plugin for the picture URL, waits for it, downloads the image and answers the
    /// handler itself; no request is queued, so the failure coroutine and response step play no
    /// part here.
    /// </summary>
    private IEnumerator BIJSNSGooglePlus_FetchUserImage_Coroutine(string userId, BIJSNS.Handler handler, object userdata)
    {
        // The normalized ID is used both for the plugin request and for the lookup below, so the
        // two use the same key.
        userId = BIJSNS.ToSS(userId);
        // A false return means the URL request did not start; the handler gets code 1 at once.
        bool ret = GooglePlusPlugin.PluginIF.getUserImageURL(userId);
        if (!ret)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            yield break;
        }

        // wait for callback
        float check = Time.realtimeSinceStartup;
        string url = string.Empty;
        // Polls once per frame until GetUserImageURL reports the URL for this ID has arrived; url
        // is only meaningful once that returns true.
        while (!GetUserImageURL(userId, out url))
        {
            // Timeout uses real time, so pausing or scaling game time does not stretch it: a
            // request started at 10.0 s gives up on the first frame after 15.0 s.
            if ((Time.realtimeSinceStartup - check) > 5f)
            {
                CallCallback(handler, new BIJSNS.Response(1, "Google+ user image url request is timeout: " + userId, null), userdata);
                yield break;
            }
            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
        // An arrived but empty or null URL is treated as a failed lookup, not as a timeout.
        if (string.IsNullOrEmpty(url))
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ could not get user image url: " + userId, null), userdata);
            yield break;
        }

        // dl picture
        WWW www = new WWW(url);
        // Suspends until the download finishes, successfully or not.
        yield return www;

        Texture2D tex = www.texture;
        // IsValidTexture takes the texture by ref and may replace it; only a texture it accepts is
        // passed on.
        bool valid = IsValidTexture(ref tex);
        if (valid)
        {
            // On success the message field carries the user ID and the result carries the texture.
            CallCallback(handler, new BIJSNS.Response(0, userId, tex), userdata);
        }
        else
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ picure download failed: " + url, null), userdata);
        }
    }

    private IEnumerator BIJSNSGooglePlusAndroid_PostMessage_Coroutine(int seqno, string title, string message, string imageurl, BIJSNS.Handler handler, object userdata, float scale)
    {
        // need dl it
        bool needDownload = false;
        string url = imageurl;
        if (string.IsNullOrEmpty(url))
        {
            // no attachment
            needDownload = false;
        }
        else
        {
            // has attachment, check url tail for protocol
            if (!url.Contains("://"))
            {
                // add protocol(maybe local path)
                url = "file://" + url;
            }
            if (url.StartsWith("file:"))
            {
                // local file
                needDownload = false;
            }
            else
            {
                // remote file
                needDownload = true;
            }
        }

        if (needDownload)
        {
            string localPath = Application.temporaryCachePath + "/" + ATTACHEMENT_FILE;
            if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }

            // dl picture
            WWW www = new WWW(url);
            yield return www;

            Texture2D tex = www.texture;
            if (!IsValidTexture(ref tex))
            {
                url = string.Empty;
            }
            else
            {
                // resize
                if (scale > 0)
                {
                    int nw = Mathf.FloorToInt(tex.width * scale);
                    int nh = Mathf.FloorToInt(tex.height * scale);
                    JALTAROTextureScale.Bilinear(tex, nw, nh);
                }
                // save to local file
                File.WriteAllBytes(localPath, tex.EncodeToPNG());
                url = ("file://" + localPath).Replace('\\', '/');
            }
        }

        // invoke share dialog
        bool ret = GooglePlusPlugin.PluginIF.interactivePost(
            title, message, string.Empty, url, "application/image", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlusMobile_PluginFailed(seqno,
                "Google+ failed to invoke share dialog.", null));
        }
    }

    /// <summary>
    /// Post message
    /// </summary>
    /// <param name="postdata">Post data</param>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void PostMessage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
    {
        if (CheckNoLogined())
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ must logged in", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.POSTMESSAGE;
        // Same session check, queueing and switching marks as the other share operations.
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }

        if (IsEnableSwitching())
        {
            this.spawn = true;
            this.backtogame = false;
            this.spawnSeqNo = seqno;
        }

        // Each field is normalized with ToSS before being handed to the plugin.
        string title = BIJSNS.ToSS(postdata.Title);
        string message = BIJSNS.ToSS(postdata.Message);
        string imageurl = BIJSNS.ToSS(postdata.ImageURL);
        string linkurl = BIJSNS.ToSS(postdata.LinkURL);
        // invoke share dialog
        bool ret = GooglePlusPlugin.PluginIF.interactivePost(
            title, message, linkurl, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        // PostMessage sends title, message and link URL to the share dialog; every other plugin
        // argument is an empty string.
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlusMobile_PluginFailed(seqno,
                "Google+ failed to invoke share dialog.", null));
        }
    }

    /// <summary>
    /// Upload image
    /// </summary>
    /// <param name="postdata">Post data</param>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void UploadImage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
    {
        if (CheckNoLogined())
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ must logged in", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.UPLOADIMAGE;
        // Queued as UPLOADIMAGE, even though IsOpEnabled above reports that type as unavailable.
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }

        if (IsEnableSwitching())
        {
            this.spawn = true;
            this.backtogame = false;
            this.spawnSeqNo = seqno;
        }

        // Unlike PostMessage, the image URL goes in the fourth plugin argument and the link slot
        // stays empty.
        string title = BIJSNS.ToSS(postdata.Title);
        string message = BIJSNS.ToSS(postdata.Message);
        string imageurl = BIJSNS.ToSS(postdata.ImageURL);
        string linkurl = BIJSNS.ToSS(postdata.LinkURL);
        // invoke share dialog
        bool ret = GooglePlusPlugin.PluginIF.interactivePost(
            title, message, string.Empty, imageurl, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlusMobile_PluginFailed(seqno,
                "Google+ failed to invoke share dialog.", null));
        }
    }

    /// <summary>
    /// Invite friend
    /// </summary>
    /// <param name="postdata">Invitation info</param>
    /// <param name="handler">Result handler</param>
    /// <param name="userdata">User data</param>
    public override void Invite(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
    {
        if (CheckNoLogined())
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ must logged in", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.INVITE;
        // Invite opens the same share dialog with the same argument layout as PostMessage; only
        // the queued operation type differs.
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            CallCallback(handler, new BIJSNS.Response(1, "Google+ not requested", null), userdata);
            return;
        }

        if (IsEnableSwitching())
        {
            this.spawn = true;
            this.backtogame = false;
            this.spawnSeqNo = seqno;
        }

        string title = BIJSNS.ToSS(postdata.Title);
        string message = BIJSNS.ToSS(postdata.Message);
        string imageurl = BIJSNS.ToSS(postdata.ImageURL);
        string linkurl = BIJSNS.ToSS(postdata.LinkURL);
        // invoke share dialog
        bool ret = GooglePlusPlugin.PluginIF.interactivePost(
            title, message, linkurl, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(BIJSNSGooglePlusMobile_PluginFailed(seqno,
                "Google+ failed to invoke share dialog.", null));
        }
    }
}

/// <summary>
/// BIJSNSGooglePlusAndroid Google+ using native android API
/// </summary>
public class BIJSNSGooglePlusAndroid : BIJSNSGooglePlusMobile
{
    /// <summary>
    /// Constructor
    /// </summary>
    public BIJSNSGooglePlusAndroid()
    {
    }

    /// <summary>
    /// Whether enable switching to invoke google share dialog or not.
    /// </summary>
    /// <returns>true to enable switching</returns>
    protected override bool IsEnableSwitching()
    {
        // Returning false means the Android variant never sets spawn, backtogame or spawnSeqNo in
        // Login or the share operations.
        return false;
    }
}

/// <summary>
/// BIJSNSLINE Native interface for posting message to LINE
/// </summary>
public class BIJSNSLINE : BIJSNSAppSwitcher
{
    // Constructor
    public BIJSNSLINE()
    {
    }

    // Get SNS kind
    public override SNS Kind
    {
        get
        {
            // Identifies this adapter as LINE.
            return SNS.LINE;
        }
    }

    // Judge enabled or not
    public override bool IsEnabled()
    {
        // always available
        return true;
    }

    // Judge enabled or not about SNS function
    public override bool IsOpEnabled(int type)
    {
        // IsEnabled always returns true here, so the result depends only on the switch below.
        if (!IsEnabled())
        {
            return false;
        }

        // A plain cast: an int outside the enum does not throw and falls through to return false.
        BIJSNS.OP_TYPE kind = (BIJSNS.OP_TYPE)type;
        switch (kind)
        {
            case BIJSNS.OP_TYPE.POSTMESSAGE:
            case BIJSNS.OP_TYPE.INVITE:
            case BIJSNS.OP_TYPE.UPLOADIMAGE:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Failure path for LINE calls: after half a second it clears the spawn mark first, so the next
    /// LINE call is not rejected as already invoked, then logs and settles the request only if it
    /// is still current.
    /// </summary>
    private IEnumerator BIJSNSLINE_PluginFailed(int seqno, string message, object result)
    {
        yield return new WaitForSeconds(0.5f);
        SetSpawn(0);
        BIJSNS.dbg("@@@ SNS @@@ BIJSNSLINE.PluginFailed failed: seqno=" + seqno
            + " current=" + CurrentSeqNo + " message=" + message);
        if (CurrentSeqNo == seqno)
        {
            CurrentRes = new BIJSNS.Response(1, message, result);
            ChangeStep(BIJSNS.STEP.COMM_RESULT);
        }
    }

    // Post
    public override void PostMessage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
    {
        BIJSNS.dbg("@@@ SNS @@@ BIJSNSLINE.PostMessage");
        // While a previous LINE hand-off is marked as spawned, new posts are refused with code 1
        // rather than queued.
        if (spawn)
        {
            CallCallback(handler, new BIJSNS.Response(1, "LINE already invoked.", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.POSTMESSAGE;
        int seqno = PushReq((int)kind, handler, userdata);
        // A rejected push also clears the spawn mark before the handler is told, so state is reset
        // even though nothing was queued.
        if (seqno == 0)
        {
            // === SPAWN ===
            SetSpawn(0);
            CallCallback(handler, new BIJSNS.Response(1, "LINE not requested", null), userdata);
            return;
        }

        // Marks the hand-off with this sequence number so the return from LINE can be matched to
        // the queued request.
        if (IsEnableSwitching())
        {
            SetSpawn(seqno);
        }

        string title = BIJSNS.ToSS(postdata.Title);
        string message = BIJSNS.ToSS(postdata.Message);
        string imageurl = BIJSNS.ToSS(postdata.ImageURL);
        BIJSNS.dbg("@@@ SNS @@@ " + message);
        // Hands title, message and image URL to the native LINE call; only its boolean result is
        // checked here.
        bool ret = JALTAROUnity.invokeLINEWithMessage(title, message, imageurl);
        BIJSNS.log("SNSInvokeLINEWithMessage: " + ret);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(
              BIJSNSLINE_PluginFailed(seqno, "LINE invoke failed at posting", null));
        }
    }

    // Upload image
    public override void UploadImage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
    {
        BIJSNS.dbg("@@@ SNS @@@ BIJSNSLINE.UploadImage");
        // Same guard as PostMessage: one LINE hand-off at a time.
        if (spawn)
        {
            CallCallback(handler, new BIJSNS.Response(1, "LINE already invoked.", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.UPLOADIMAGE;
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            // === SPAWN ===
            SetSpawn(0);
            CallCallback(handler, new BIJSNS.Response(1, "LINE not requested", null), userdata);
            return;
        }

        if (IsEnableSwitching())
        {
            SetSpawn(seqno);
        }

        string title = BIJSNS.ToSS(postdata.Title);
        string message = BIJSNS.ToSS(postdata.Message);
        string imageurl = BIJSNS.ToSS(postdata.ImageURL);
        BIJSNS.dbg("@@@ SNS @@@ " + message);
        // The image variant of the native call; the flow around it matches PostMessage.
        bool ret = JALTAROUnity.invokeLINEWithImage(title, message, imageurl);
        BIJSNS.log("SNSInvokeLINEWithMessage: " + ret);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(
              BIJSNSLINE_PluginFailed(seqno, "LINE invoke failed at posting", null));
        }
    }

    // Invite
    public override void Invite(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
    {
        BIJSNS.dbg("@@@ SNS @@@ BIJSNSSMS.Invite");
        // Invite shares the busy guard, queueing and spawn marking of the other LINE operations.
        if (spawn)
        {
            CallCallback(handler, new BIJSNS.Response(1, "LINE already invoked.", null), userdata);
            return;
        }

        // push stack
        BIJSNS.OP_TYPE kind = BIJSNS.OP_TYPE.INVITE;
        int seqno = PushReq((int)kind, handler, userdata);
        if (seqno == 0)
        {
            // === SPAWN ===
            SetSpawn(0);
            CallCallback(handler, new BIJSNS.Response(1, "LINE not requested", null), userdata);
            return;
        }

        if (IsEnableSwitching())
        {
            SetSpawn(seqno);
        }

        string title = BIJSNS.ToSS(postdata.Title);
        string message = BIJSNS.ToSS(postdata.Message);
        string imageurl = BIJSNS.ToSS(postdata.ImageURL);
        BIJSNS.dbg("@@@ SNS @@@ " + message);
        // Invitations go through the same message call as PostMessage; only the queued type and
        // the failure text differ.
        bool ret = JALTAROUnity.invokeLINEWithMessage(title, message, imageurl);
        BIJSNS.log("SNSInvokeLINEWithMessage: " + ret);
        if (!ret)
        {
            surrogateMonoBehaviour.StartCoroutine(
              BIJSNSLINE_PluginFailed(seqno, "LINE invoke failed at inviting", null));
        }
    }
}

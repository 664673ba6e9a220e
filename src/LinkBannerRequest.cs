/*
 * Works through a list of banner images, one per Update call, as a state machine: it loads each
 * banner from an encrypted copy saved on disk, or downloads it from the server base URL when there
 * is no usable copy. New settings and clear requests come in through public fields and are applied
 * by UpdateBannerList, both in IDLE and after each banner finishes. GoToNext ends each banner,
 * invokes the per-banner event and moves to the next unfinished entry. When none is left,
 * CompleteCallback hands back the entries without errors. Downloads wait in WAIT_COMMUNICATION
 * whenever LinkBannerManager does not allow them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class LinkBannerRequest
{
    /// <summary>
    /// Starting in INIT makes the first Update set up the save folder before any banner is looked
    /// up.
    /// </summary>
    private STATE mState = STATE.INIT;
    /// <summary>
    /// Static, so every request shares one folder. It is built only once and ends with "/" so that
    /// a file name can be appended directly.
    /// </summary>
    private static string mSavePath;
    public LinkBannerManager.OnGetCompleteCallback mCompleteCallback = null;
    public OnReceiveEveryTimeCallback mReceiveEveryTimeCallback = null;
    /// <summary>
    /// Pending setting. UpdateBannerList applies it and sets it back to null, so it only takes
    /// effect in IDLE or between two banners, never while a banner is being loaded.
    /// </summary>
    public LinkBannerSetting mNewSetting = null;
    /// <summary>
    /// Applied to mDLOnly together with mNewSetting. Setting it alone has no effect.
    /// </summary>
    public bool mNewDLOnly = false;
    /// <summary>
    /// Clear request. It is applied, then reset, at the start of the next UpdateBannerList.
    /// </summary>
    public bool mClear = false;

    private string mServerBaseURL = string.Empty;
    private List<LinkBannerInfo> mInfoList = new List<LinkBannerInfo>();
    private LinkBannerInfo mCurrentInfo = null;
    /// <summary>
    /// Index in mInfoList of the banner being worked on. It is valid only while the state is
    /// GET_BANNER or one of the wait states.
    /// </summary>
    private int mIndex = 0;
    /// <summary>
    /// When true, banners are only saved to disk. Their textures are destroyed and, after
    /// completion, the list is emptied.
    /// </summary>
    private bool mDLOnly = false;
    /// <summary>
    /// When true, the GET_BANNER step ignores the background-process check of the game state
    /// manager.
    /// </summary>
    private bool mHighPriority = false;

    /// <summary>
    /// Holds at most one load or download in flight. Each path disposes it before replacing it or
    /// moving on.
    /// </summary>
    private WWW mWww;
    
    public sealed class OnReceiveEveryTimeCallback : UnityEngine.Events.UnityEvent<LinkBannerInfo>
    {
    }

    private enum STATE
    {
        INIT = 0,
        IDLE,

        GET_BANNER,
        WAIT_LOAD_BANNER,
        WAIT_DL_BANNER,

        WAIT_COMMUNICATION,
    }

    public LinkBannerRequest()
    {
        mWww = null;
    }
    
    static GameMain mGame = null;

    ~LinkBannerRequest()
    {
        Clear();
        mInfoList = null;

        if (mWww != null)
        {
            mWww.Dispose();
            mWww = null;
        }
    }

    public void SetHighPriority( bool aPriority )
    {
        mHighPriority = aPriority;
    }


    public void Update()
    {
        switch (mState)
        {
            case STATE.INIT:
                // Cached in a static field, so the lookup happens once across all instances.
                if (mGame == null)
                {
                    mGame = SingletonMonoBehaviour<GameMain>.Instance;
                }
                
                // 保存場所の設定
                if (string.IsNullOrEmpty(mSavePath) == true)
                {
                    mSavePath = Path.Combine(JALTAROUnity.getTempPath(), "linkbanner");
                    if (Directory.Exists(mSavePath) == false)
                    {
                        Directory.CreateDirectory(mSavePath);
                    }
                    // The slash is added only after the directory checks, so those checks get the
                    // path without it.
                    mSavePath += "/";
                }

                mState = STATE.IDLE;
                break;

            case STATE.IDLE:
                // Passing true lets a new setting whose entries are all reused report completion
                // at once, because no banner would be loaded to trigger it.
                UpdateBannerList(true);
                
                // バナーリストの中から未実行のものを探す
                for (int i = 0; i < mInfoList.Count; ++i)
                {
                    // Only the first unfinished entry is picked. If every entry is done, the
                    // request stays IDLE and checks again on the next Update.
                    if (mInfoList[i].isDone == false)
                    {
                        mIndex = i;
                        mState = STATE.GET_BANNER;
                        break;
                    }
                }
                break;

            case STATE.WAIT_COMMUNICATION:
                // Nothing is fetched here. Going back to GET_BANNER checks the disk copy again
                // before any download starts.
                if( LinkBannerManager.Instance.EnableDownloadBanner() == true )
                {
                    mState = STATE.GET_BANNER;
                }
                break;

            case STATE.GET_BANNER:
                // バックグラウンド実行出来ない時は処理を待つ
                if ( mHighPriority == false && mGame.mGameStateManager.EnableBackgroundProcess() == false)
                {
                    break;
                }

                {
                    // mIndex was set by IDLE or GoToNext, so it always points to an unfinished
                    // entry.
                    mCurrentInfo = mInfoList[mIndex];
                    string localPath = mSavePath + mCurrentInfo.fileName;
                    string url = string.Empty;
                    // A disk copy exists. In download-only mode there is nothing to load, so the
                    // entry is marked done without opening the file.
                    if (File.Exists(localPath) == true)
                    {
                        // 保存されているバナーを開いておく
                        if (mDLOnly == true)
                        {
                            GoToNext();
                            break;
                        }
                        url = "file:///" + localPath;
                        mState = STATE.WAIT_LOAD_BANNER;
                    }
                    else
                    {
                        // No file and no permission to download: wait instead of starting the
                        // request.
                        if( LinkBannerManager.Instance.EnableDownloadBanner() == false )
                        {
                            mState = STATE.WAIT_COMMUNICATION;
                            break;
                        }
                        
                        // バナーをネットから取得しに行く
                        url = mServerBaseURL + mCurrentInfo.fileName;
                        mState = STATE.WAIT_DL_BANNER;
                    }
                    
                    mWww = new WWW(url);
                }
                break;

            
            case STATE.WAIT_LOAD_BANNER:
                // Keep polling until the request finishes or reports an error.
                if (mWww.isDone == false && mWww.error == null)
                {
                    break;
                }
                
                {
                    bool isError = true;
                    
                    // The saved bytes are encrypted. They are decrypted with
                    // CryptUtils.DecryptRJ128 and decoded by LoadImage. An exception, a failed
                    // decode or a zero width or height all leave isError true.
                    if (mWww.error == null && mWww.bytes != null && mWww.bytes.Length > 0)
                    {
                        try
                        {   
                            byte[] data = mWww.bytes;
                            byte[] textureBin = CryptUtils.DecryptRJ128( data );
                            
                            mCurrentInfo.banner = new Texture2D(0, 0);
                            if (mCurrentInfo.banner.LoadImage(textureBin) == true && mCurrentInfo.banner.height > 0 && mCurrentInfo.banner.width > 0)
                            {
                                isError = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // A bad disk copy is deleted and downloaded again, so the next run does not
                    // read the same broken file.
                    if (isError == true)
                    {
                        mWww.Dispose();
                        mWww = null;
                        
                        // 一旦消す
                        File.Delete(mSavePath + mCurrentInfo.fileName);
                        
                        // バナーをネットから取得しに行く
                        string url = mServerBaseURL + mCurrentInfo.fileName;
                        mWww = new WWW(url);
                        mState = STATE.WAIT_DL_BANNER;
                    }
                    else
                    {
                        GoToNext();
                    }
                }
                break;
            
            case STATE.WAIT_DL_BANNER:
                {
                    // When downloads are switched off during a transfer, the transfer is dropped
                    // and retried later. A transfer that has already finished without error is
                    // kept and stored below.
                    if( LinkBannerManager.Instance.EnableDownloadBanner() == false && CancelDownloadBanner() == true )
                    {
                        mState = STATE.WAIT_COMMUNICATION;
                        break;
                    }
                    
                    if (mWww.isDone == false && mWww.error == null)
                    {
                        break;
                    }
                    
                    // A failed download is not retried. The entry still counts as done, and
                    // isError leaves it out of the list passed to the completion callback.
                    if (mWww.error != null)
                    {
                        mCurrentInfo.isError = true;
                        // エラー処理
                    }
                    else
                    {
                        // The texture is saved as PNG through the encrypting writer, so the
                        // WAIT_LOAD_BANNER path can decrypt it later. If the write fails, the
                        // texture is still used for this session.
                        mCurrentInfo.banner = mWww.texture;
                        try
                        {
                            using (JALTAROEncryptDataWriter writer = new JALTAROEncryptDataWriter(mSavePath + mCurrentInfo.fileName, System.Text.Encoding.UTF8, true))
                            {
                                writer.WriteAll(mCurrentInfo.banner.EncodeToPNG());
                            }
                        }
                        catch (Exception)
                        {
                        }

                        if (mDLOnly == true)
                        {
                            UnityEngine.Object.Destroy(mCurrentInfo.banner);
                            mCurrentInfo.banner = null;
                        }
                    }
                    GoToNext();
                }
                break;
        }
    }
    
    /// <summary>
    /// Ends the current banner and picks the next state. It must run while mCurrentInfo and mIndex
    /// still point to the same entry.
    /// </summary>
    private void GoToNext()
    {
        if (mWww != null)
        {
            mWww.Dispose();
            mWww = null;
        }
        
        if (mCurrentInfo != null && mCurrentInfo.banner != null)
        {
            mCurrentInfo.banner.wrapMode = TextureWrapMode.Clamp;
        }

        if (mReceiveEveryTimeCallback != null)
        {
            // At this point mInfoList[mIndex] is still mCurrentInfo, because UpdateBannerList has
            // not yet rebuilt the list.
            mReceiveEveryTimeCallback.Invoke(mInfoList[mIndex]);
        }
        
        // 今の奴を終了する
        mCurrentInfo.isDone = true;
        mCurrentInfo = null;
        
        // 次のやつステータスを変更する
        mIndex++;

        // 新しい設定があったら
        UpdateBannerList();
        
        // 未実行のやつを探す
        while (mIndex < mInfoList.Count)
        {
            // UpdateBannerList may have rebuilt the list and reset mIndex to 0. Reused entries are
            // already done and are skipped, so only new ones get loaded.
            if (mInfoList[mIndex].isDone == false)
            {
                // 未実行発見
                break;
            }
            mIndex++;
        }
        // Example: with 3 entries, finishing index 2 makes mIndex 3. That equals Count, so the
        // completion callback runs and the state returns to IDLE.
        if (mIndex >= mInfoList.Count)
        {
            CompleteCallback();
            mState = STATE.IDLE;
        }
        else
        {
            mState = STATE.GET_BANNER;
        }
    }

    /// <summary>
    /// Returns false when there is no request or when it finished without error, so that result is
    /// kept. Otherwise it disposes the request and returns true.
    /// </summary>
    bool CancelDownloadBanner()
    {
        if( mWww != null )
        {
            if( mWww.isDone == true && mWww.error == null )
            {
                return false;
            }
        
            mWww.Dispose();
            mWww = null;
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// The callback gets a new list that holds only entries whose isError is false. In
    /// download-only mode, the list is then cleared and the mode is turned off.
    /// </summary>
    private void CompleteCallback()
    {
        if (mCompleteCallback != null)
        {
            List<LinkBannerInfo> newList = new List<LinkBannerInfo>();
            for (int i = 0; i < mInfoList.Count; ++i)
            {
                LinkBannerInfo info = mInfoList[i];
                if (info.isError == false)
                {
                    newList.Add(info);
                }
            }
            mCompleteCallback(newList);
        }
        
        if (mDLOnly == true)
        {
            Clear();
            mDLOnly = false;
        }
    }

    /// <summary>
    /// Applies mClear first, then merges mNewSetting into the list. An old entry is reused only if
    /// its file name, action text and parameter match and it finished without error and still has a
    /// texture. Any other entry is created fresh and sets execFlag. Old textures that are not
    /// reused are destroyed, and mIndex goes back to 0.
    /// </summary>
    void UpdateBannerList(bool aNeedCallback = false)
    {
        if (mClear == true)
        {
            Clear();
            mClear = false;
        }

        if (mNewSetting != null)
        {
            mServerBaseURL = mNewSetting.BaseURL;

            // Leaving download-only mode empties the list before merging, so every banner in the
            // new setting is loaded again.
            if (mDLOnly == true && mNewDLOnly == false)
            {
                Clear();
            }
            mDLOnly = mNewDLOnly;
            
            List<LinkBannerInfo> oldList = mInfoList;
            mInfoList = new List<LinkBannerInfo>();
            bool execFlag = false;
            foreach (LinkBannerDetail detail in mNewSetting.BannerList)
            {
                LinkBannerInfo srcInfo = null;

                for (int i = 0; i < oldList.Count; ++i)
                {
                    LinkBannerInfo info = oldList[i];
                    if (detail.FileName == info.fileName &&
                        detail.Action == info.action.ToString() &&
                        detail.Param == info.param &&
                        info.isDone == true &&
                        info.isError == false &&
                        info.banner != null)
                    {
                        srcInfo = info;
                        // The matched entry is removed, so two identical details never share one
                        // entry. The second one gets a new entry that is loaded again.
                        oldList.RemoveAt(i);
                        break;
                    }
                }
                if (srcInfo == null)
                {
                    srcInfo = new LinkBannerInfo();
                    srcInfo.fileName = detail.FileName;
                    srcInfo.SetAction(detail.Action);
                    srcInfo.param = detail.Param;
                    execFlag = true;
                }
                
                mInfoList.Add(srcInfo);
            }
            for (int i = 0; i < oldList.Count; ++i)
            {
                LinkBannerInfo info = oldList[i];
                if (info.banner != null)
                {
                    UnityEngine.Object.Destroy(info.banner);
                    info.banner = null;
                }
            }
            oldList.Clear();
            mIndex = 0;
            mNewSetting = null;
            
            // Nothing new to load. When the caller asked for it, report completion now, since no
            // GoToNext call would do it.
            if (aNeedCallback == true && execFlag == false)
            {
                CompleteCallback();
            }
        }
    }

    /// <summary>
    /// Destroys all textures held by the list and empties it. The list object itself stays in
    /// place.
    /// </summary>
    void Clear()
    {
        if ( mInfoList != null )
        {
            for (int i = 0; i < mInfoList.Count; ++i)
            {
                LinkBannerInfo info = mInfoList[i];
                if (info.banner != null)
                {
                    UnityEngine.Object.Destroy(info.banner);
                    info.banner = null;
                }
            }
            mInfoList.Clear();
        }
        mIndex = 0;
    }

    /// <summary>
    /// Drops any pending setting. The list itself is cleared on the next UpdateBannerList, not
    /// here.
    /// </summary>
    public void ClearLinkBanner()
    {
        mClear = true;
        if (mNewSetting != null)
        {
            mNewSetting = null;
            mNewDLOnly = false;
        }
    }

    public void Pause()
    {
        // Only a download is cancelled; the request goes back to GET_BANNER, so the download
        // starts again once Resume allows downloads.
        if( mState == STATE.WAIT_DL_BANNER )
        {
            // Returns false when the download has already finished. The state then stays
            // WAIT_DL_BANNER, and the next Update stores the result.
            if( CancelDownloadBanner() == true )
            {
                mState = STATE.GET_BANNER;
            }
        }
    }
    public void Resume()
    {
    }
}

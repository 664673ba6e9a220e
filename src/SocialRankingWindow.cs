/*
 * Builds a ranking panel for one stage from a list of StageRankingData, slides it onto the screen,
 * holds it, then slides it off and destroys its own GameObject. A caller adds the component and
 * calls Init, which lays out the header and hands the entries to an SMVerticalList. That list
 * calls OnCreateItem back for each row, and Update then runs the STATE machine from START to END.
 * OnCreateItem records the player's row and the top row so the OPEN step can scroll to one of
 * them. Close starts the slide-out, and the OnClosed event fires once the panel is fully hidden,
 * reaching listeners registered through the Callback methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SocialRankingWindow : MonoBehaviour
{
	
	/// <summary>
	/// Plain holder that implements IStageInfo with settable score, time and metadata; GetMetaData
	/// returns the same array stored in Metadata.
	/// </summary>
	private class _StageWonInfo : IStageInfo
	{
		public int ClearScore
		{
			get;
			set;
		}

		public int ClearTime
		{
			get;
			set;
		}

		public byte[] Metadata
		{
			get;
			set;
		}

		public _StageWonInfo ()
		{
		}

		public byte[] GetMetaData ()
		{
			return Metadata;
		}
	}
	
    public delegate void OnLoginPushed();

    public enum CALLBACK
    {
        OnClosed,     //管理画面自体が閉じられた
    }

    public enum STATE
    {
        START,
        PREOPEN,
        OPEN,
        INIT,
        MAIN,
        WAIT,
        CLOSE,
        END,
    }

    private GameMain mGame;
    private UIPanel mSelfPanel;
    /// <summary>
    /// Starts in START; Update advances it and calls mState.Update after each frame's switch.
    /// </summary>
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.START);
    /// <summary>
    /// Slide angle in degrees: 0 when hidden, 90 when fully shown; the panel's offset is 240 * (1 -
    /// sin(angle)).
    /// </summary>
    private float mProgression = 0.0f; //Window内 進捗
    private int mBaseDepth = 50;
    private Dictionary<CALLBACK, UnityEvent> mCallback = null;
    private bool mDestroyFlg = false;
    private UISprite mTitleSprite = null;
    private UISprite mWindowSprite = null;
    private int mSeries = -1;
    private int mStageNo = -1;
    /// <summary>
    /// True lays the panel out as a horizontal strip at the bottom that slides up; false lays it
    /// out as a vertical strip on the right that slides in from the side.
    /// </summary>
    private bool mScreen = true;
    private bool mWinLose = true;
    private OnLoginPushed mLoginCallback;
    private SMVerticalListInfo mStageRankingListInfo;
    private SMVerticalList mStageRankingList;
    private List<SMVerticalListItem> list = new List<SMVerticalListItem>();
    /// <summary>
    /// Index of the local player's entry in the ranking passed to Init, or -1 if it is absent.
    /// </summary>
    private int mMyItemIndex = -1;
    /// <summary>
    /// Row GameObjects recorded by OnCreateItem for the player's entry and for rank 1; OPEN centres
    /// the list on the player's row if it was set, else on the first row.
    /// </summary>
    private GameObject mMyObject;
    private GameObject mFriendObject;
    private RandomFriendDialog mRandomDialog = null;
    private UIButton mAddButton;
    /// <summary>
    /// Seconds spent in PREOPEN.
    /// </summary>
    private float mStateTime;


    void Awake()
    {
        mGame = SingletonMonoBehaviour<GameMain>.Instance;
        // Widgets created in Init are parented under this panel, and the list is given a sorting
        // order one above it.
        mSelfPanel = this.gameObject.AddComponent<UIPanel>();
    }

    // Use this for initialization
    void Start()
    {
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        UIFont ifont = GameMain.LoadFont();
        // Places the panel fully hidden, matching mProgression 0: 240 units below in the bottom
        // layout, 240 units to the right in the side layout.
        if (mScreen == true)
        {
            gameObject.transform.localPosition = new Vector3(0, -240, 0);
        }
        else if (mScreen == false)
        {
            gameObject.transform.localPosition = new Vector3(240, 0, 0);
        }
        mProgression = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        switch (mState.GetStatus())
        {
            case STATE.START:
                // Waits until Init has built the list and the list reports its items created; if
                // Init returned early for an empty ranking, the list stays null and the state does
                // not advance.
                if (mStageRankingList != null && mStageRankingList.IsContentsCreated == true)
                {
                    if (mScreen == true)
                        mStageRankingList.SetScrollBarPosition(new Vector3(0, -80, 0));
                    else
                        mStageRankingList.SetScrollBarPosition(new Vector3(81, 0, 0));
                    mStateTime = 0.0f;
                    mState.Change(STATE.PREOPEN);
                }
                break;

            case STATE.PREOPEN:
                {
                    mStateTime += Time.deltaTime;
                    // Short 0.3 second pause before the slide starts; the clamp only holds the
                    // timer at the limit.
                    if (mStateTime > 0.3f)
                    {
                        mStateTime = 0.3f;
                        mState.Change(STATE.OPEN);
                    }
                }
                break;

            case STATE.OPEN:
                // Centres only when there are more than four entries, so short lists keep their
                // default scroll; the call repeats on every frame of the slide.
                if (mMyObject != null)
                {
                    if (list.Count>4)
                    {
                        mStageRankingList.CenterOn(mMyObject);
                    }
                }
                else
                {
                    if (list.Count>4)
                    {
                        mStageRankingList.CenterOn(mFriendObject);
                    }
                }
                // At 360 degrees per second the angle reaches 90 in 0.25 seconds. For example, at
                // angle 30 sin is 0.5, so the bottom layout sits at y = -240 * 0.5 = -120; at 90
                // it reaches y = 0.
                mProgression += Time.deltaTime * 360.0f;
                if (mProgression >= 90.0f)
                {
                    mProgression = 90.0f;
                    mState.Change(STATE.INIT);
                }
                if (mScreen == true)
                {
                    gameObject.transform.localPosition = new Vector3(0, -240 * (1.0f - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0);
                }
                else if (mScreen == false)
                {
                    gameObject.transform.localPosition = new Vector3(240 * (1.0f - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0, 0);
                }
                break;

            // INIT passes straight to WAIT, where the panel stays until it is closed.
            case STATE.INIT:
                mState.Change(STATE.WAIT);
                break;

            // Entered only when the friend-limit notice closes; nothing happens here, and only
            // Close moves the panel on.
            case STATE.MAIN:
                break;

            case STATE.WAIT:
                // Leaves WAIT once Close has set mDestroyFlg.
                if (mDestroyFlg == true)
                {
                    mState.Change(STATE.CLOSE);
                }
                break;

            case STATE.CLOSE:
                // Runs the slide backwards from the angle Close set, at the same speed; OnClosed
                // fires in the same frame the panel reaches the hidden position.
                mProgression -= Time.deltaTime * 360.0f;
                if (mProgression <= 0.0f)
                {
                    mProgression = 0.0f;
                    mState.Change(STATE.END);

                    //閉じられたコールバック通知
                    InvokeCallback(CALLBACK.OnClosed);
                }
                if (mScreen == true)
                {
                    gameObject.transform.localPosition = new Vector3(0, -240 * (1.0f - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0);
                }
                else if (mScreen == false)
                {
                    gameObject.transform.localPosition = new Vector3(240 * (1.0f - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0, 0);
                }
                break;

            // Returns before mState.Update because the GameObject is being destroyed.
            case STATE.END:
                Destroy(gameObject);
                return;
        }

        mState.Update();
    }

    /// <summary>
    /// Stores the layout and stage, reads the player's best score for the stage, finds the player's
    /// rank, then builds the title bar and the scrolling list in the chosen orientation. It must
    /// run before Update can leave START.
    /// </summary>
    public void Init(int a_series, int a_stage, List<StageRankingData> ranking, bool a_add, bool screen = true, bool winlose = true)
    {
        mScreen = screen;
        mSeries = a_series;
        mStageNo = a_stage;
        mWinLose = winlose;
        
        Vector2 screensize = Util.LogScreenSize();
        // The bottom strip's width is capped at 950 units; the side strip spans the full logical
        // height.
        float sw = Mathf.Min(screensize.x, 950.0f);
        float sh = screensize.y;
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        UIFont ifont = GameMain.LoadFont();
        UISprite sp;
        UILabel l;
        int ap = 0;
        int stars = 0;
        PlayerClearData stageData;
        // In event mode the stage number is split into a course and two parts, recombined with
        // Def.GetStageNo, and looked up by event and course; otherwise the lookup is by series and
        // stage. If no clear data is found, the displayed high score stays 0.
        if (mGame.mEventMode) {
			PlayerEventData eventData;
			mGame.mPlayer.Data.GetMapData(mGame.mCurrentStage.Series, mGame.mCurrentStage.EventID, out eventData);
			short courseid = eventData.CourseID;
			int m;
			int n;
			Def.SplitEventStageNo(mStageNo, out courseid, out m, out n);
			int snum = Def.GetStageNo(m, n);
			if (mGame.mPlayer.GetStageClearData(mGame.mCurrentStage.Series, mGame.mCurrentStage.EventID, courseid, snum, out stageData)) {
				ap = stageData.HightScore;
				stars = stageData.GotStars;
			}
		} else if (mGame.mPlayer.GetStageClearData((Def.SERIES)mSeries, mStageNo, out stageData)) {
			ap = stageData.HightScore;
			stars = stageData.GotStars;
		}
        // Compares every entry, so if an id appears twice the last match wins.
        for (int i = 0; i < ranking.Count; i++)
        {
            if (ranking[i].uuid == mGame.mPlayer.UUID)
            {
                mMyItemIndex = i;
            }
        }
        if (mScreen == true)
        {
			FinishDialog finish;
            
            finish = (FinishDialog)FindObjectOfType(typeof(FinishDialog));

            // Copies the entries into the item type SMVerticalList takes; an empty ranking returns
            // before any widget is created.
            list = new List<SMVerticalListItem>();

            for (int i = 0; i < ranking.Count; i++)
            {
                list.Add(ranking[i]);
            }

            if (list.Count == 0)
            {
                return;
            }

            mWindowSprite = Util.CreateSprite("Window", this.gameObject, atlas);
            Util.SetSpriteInfo(mWindowSprite, "bg00", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            // The window pivots at its bottom, so the 180-high frame grows upward from the panel's
            // origin.
            mWindowSprite.pivot = UIWidget.Pivot.Bottom;
            mWindowSprite.type = UIBasicSprite.Type.Tiled;
            mWindowSprite.gameObject.transform.localPosition = Vector3.zero;
            mWindowSprite.SetDimensions((int)sw + 1, 180);

            mTitleSprite = Util.CreateSprite("SociaplTitle", mWindowSprite.gameObject, atlas);
            Util.SetSpriteInfo(mTitleSprite, "ranking_line", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            mTitleSprite.pivot = UIWidget.Pivot.Center;
            mTitleSprite.type = UIBasicSprite.Type.Sliced;
            mTitleSprite.gameObject.transform.localPosition = new Vector3(0, 200, 0);
            mTitleSprite.SetDimensions((int)sw + 1, 40);

            float scrolly = 0.0f;

            if(a_add == true)
            {
            }

            //ランキングタイトル
            l = Util.CreateLabel("RankingTitle", mTitleSprite.gameObject, ifont);
            Util.SetLabelInfo(l, Localization.Get("Ranking_Title"), mBaseDepth + 3, new Vector3(-240, -1, 0), 26, 0, 0, UIWidget.Pivot.Center);
			l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			// The top three places show a place-specific crown whose sprite name uses the
			// one-based rank, for example index 0 gives ranking1_00; lower ranks show a generic
			// crown with the rank number on it.
			if (mMyItemIndex < 3)
			{
            	sp = Util.CreateSprite("Crown",mTitleSprite.gameObject,atlas);
            	Util.SetSpriteInfo(sp, "ranking" + (mMyItemIndex + 1) +"_00", mBaseDepth + 2, new Vector3(-85,0,0), Vector3.one, false, UIWidget.Pivot.Center);
			}
			else
			{
				//ランキング
	            sp = Util.CreateSprite("Crown",mTitleSprite.gameObject,atlas);
	            Util.SetSpriteInfo(sp, "ranking_crown", mBaseDepth + 2, new Vector3(-85,0,0), Vector3.one, false, UIWidget.Pivot.Center);
				l = Util.CreateLabel("RankingNum", sp.gameObject, ifont);
	            Util.SetLabelInfo(l,"" + (mMyItemIndex + 1), mBaseDepth + 4, new Vector3(0,0,0), 20, 0, 0, UIWidget.Pivot.Center); 
				l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			}

            //自分のハイスコアを表示
			l = Util.CreateLabel("Hiscore", mTitleSprite.gameObject,ifont);
            Util.SetLabelInfo(l,Localization.Get("MyHiScore"), mBaseDepth + 4, new Vector3(50, -1, 0), 22, 0, 0,UIWidget.Pivot.Center);
			l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			l = Util.CreateLabel("HiscoreNum", mTitleSprite.gameObject,ifont);
            Util.SetLabelInfo(l, "" + ap, mBaseDepth + 4, new Vector3(300, -2, 0), 26, 0, 0,UIWidget.Pivot.Right);
			l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			
            mStageRankingListInfo = new SMVerticalListInfo(1, sw, 170, 1, sw, 170, 1, 170, 0);

            // The list is parented to the window sprite, scrolls horizontally, and calls
            // OnCreateItem for each entry as it builds rows.
            mStageRankingList = SMVerticalList.Make(mWindowSprite.gameObject, this, mStageRankingListInfo, list, scrolly, 90, mSelfPanel.sortingOrder + 1, false, UIScrollView.Movement.Horizontal, false, false, UIWidget.Pivot.Top);
            mStageRankingList.OnCreateItem = OnCreateItem;
        }
        else
        {
			FinishDialog finish;

            list = new List<SMVerticalListItem>();
            finish = (FinishDialog)FindObjectOfType(typeof(FinishDialog));

            for (int i = 0; i < ranking.Count; i++)
            {
                list.Add(ranking[i]);
            }

            if (list.Count == 0)
            {
                return;
            }

            mWindowSprite = Util.CreateSprite("Window", this.gameObject, atlas);
            Util.SetSpriteInfo(mWindowSprite, "bg00", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            // Side layout: a 205-wide, full-height window pivoted on its right edge, with a
            // 40-wide title bar running down its left side at x = -166.
            mWindowSprite.pivot = UIWidget.Pivot.Right;
            mWindowSprite.type = UIBasicSprite.Type.Tiled;
            mWindowSprite.SetDimensions(205, (int)sh + 1);
            mWindowSprite.gameObject.transform.localPosition = new Vector3(0, 0, 0);

            mTitleSprite = Util.CreateSprite("SociaplTitle", mWindowSprite.gameObject, atlas);
            Util.SetSpriteInfo(mTitleSprite, "ranking_line", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            mTitleSprite.pivot = UIWidget.Pivot.Right;
            mTitleSprite.type = UIBasicSprite.Type.Tiled;
            mTitleSprite.SetDimensions(40, (int)sh + 1);
            mTitleSprite.gameObject.transform.localPosition = new Vector3(-166, 0, 0);
            float scrolly = 0.0f;

            if(a_add == true)
            {
            }

            //ランキングタイトル
            l = Util.CreateLabel("RankingTitle", mTitleSprite.gameObject, ifont);
            Util.SetLabelInfo(l, Localization.Get("Ranking_Title"), mBaseDepth + 3, new Vector3(-20,230,0), 26, 0, 0, UIWidget.Pivot.Center);
			// Labels in the narrow title bar resize their height, so text wraps down the 40-unit
			// column.
			l.overflowMethod = UILabel.Overflow.ResizeHeight;
			l.SetDimensions(40,130);
			l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			if (mMyItemIndex < 3)
			{
            	sp = Util.CreateSprite("Crown",mTitleSprite.gameObject,atlas);
            	Util.SetSpriteInfo(sp, "ranking" + (mMyItemIndex + 1) +"_00", mBaseDepth + 2, new Vector3(-20,112,0), Vector3.one, false, UIWidget.Pivot.Center);              
			}
			else
			{
				//ランキング
	            sp = Util.CreateSprite("Crown", mTitleSprite.gameObject, atlas);
	            Util.SetSpriteInfo(sp, "ranking_crown", mBaseDepth + 2, new Vector3(-20,112,0), Vector3.one, false, UIWidget.Pivot.Center);
				l = Util.CreateLabel("RankingNum", sp.gameObject, ifont);
	            Util.SetLabelInfo(l,"" + (mMyItemIndex + 1), mBaseDepth + 4, new Vector3(0,0,0), 20, 0, 0, UIWidget.Pivot.Center);
				l.color = Color.white;
				l.overflowMethod = UILabel.Overflow.ResizeHeight;
			}

            //自分のハイスコアを表示
			l = Util.CreateLabel("Hiscore",mTitleSprite.gameObject,ifont);
            Util.SetLabelInfo(l, Localization.Get("MyHiScore"), mBaseDepth + 4, new Vector3(-20,-6, 0), 22,0,0,UIWidget.Pivot.Center);
			l.overflowMethod = UILabel.Overflow.ResizeHeight;
			l.SetDimensions(30,130);
			l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			l = Util.CreateLabel("HiscoreNum", mTitleSprite.gameObject,ifont);
            Util.SetLabelInfo(l, "" + ap, mBaseDepth + 4, new Vector3(-20, -127, 0), 26, 0, 0,UIWidget.Pivot.Top);
			l.overflowMethod = UILabel.Overflow.ResizeHeight;
			l.SetDimensions(30,130);
			l.color = new Color(63.0f/255.0f,46.0f/255.0f,102.0f/255.0f);
			
            mStageRankingListInfo = new SMVerticalListInfo(1,170, sh, 1, 170, sh, 1, 170, 0);

            // Same list setup as the bottom layout, but scrolling vertically inside the 170-wide
            // column.
            mStageRankingList = SMVerticalList.Make(mWindowSprite.gameObject, this, mStageRankingListInfo, list, -89, scrolly, mSelfPanel.sortingOrder + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
            mStageRankingList.OnCreateItem = OnCreateItem;
        }
    }

    /// <summary>
    /// Sets the angle to 90 so the slide-out starts from the fully shown position even if Close is
    /// called mid-slide, then goes straight to CLOSE.
    /// </summary>
    public void Close()
    {
        mProgression = 90.0f;
        mDestroyFlg = true;
        mState.Change(STATE.CLOSE);
    }

    /// <summary>
    /// Reacts only in WAIT. When the player's random-friend request count has reached
    /// GameMain.APPLY_RANDOM_USER_MAX, it shows an OK-only notice; below the limit nothing further
    /// happens here.
    /// </summary>
    public void OnAddFriend(GameObject go)
    {
        if (mState.GetStatus() != STATE.WAIT)
        {
            return;
        }
        if (mGame.mPlayer.Data.ApplyRandomUserNum >= GameMain.APPLY_RANDOM_USER_MAX)
        {
            ConfirmDialog dialog = Util.CreateGameObject("LimitApplyDialog", mGame.mAnchor.gameObject).AddComponent<ConfirmDialog>();
            dialog.Init(Localization.Get("Friend_Request_Close_Title"), Localization.Get("Friend_Request_Close_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
			dialog.SetClosedCallback(OnConfirmDialogClosed);
            mState.Change(STATE.WAIT);
            return;
        }
    }
    
    /// <summary>
    /// Moves to MAIN once the notice is dismissed, so later OnAddFriend calls, which require WAIT,
    /// return at once.
    /// </summary>
    private void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
		mState.Change(STATE.MAIN);
    }

    public void SetSortingOder(int order)
    {
        mSelfPanel.sortingOrder = order;
    }
    
    private bool IsFacebookLogined()
    {
        BIJSNS sns = SocialManager.Instance[SNS.Facebook];
        return GameMain.IsSNSLogined(sns);
    }
    
    /// <summary>
    /// Called by the list for each row. It builds the touch area, the avatar, the rank crown, the
    /// nickname and the clear score from one StageRankingData, and records the player's row and the
    /// first row for centring in OPEN.
    /// </summary>
    private void OnCreateItem(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
    {
        int depth = mBaseDepth + 5;

        JALTAROImage icon_atlas = ResourceManager.LoadImage("ICON").Image;
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        UIFont ifont = GameMain.LoadFont();
        if (index == mMyItemIndex)
        {
            mMyObject = itemGO;
        }
        if (index == 0)
        {
            mFriendObject = itemGO;
        }
        UILabel l;
        List<MyFriend> friends = null;

        friends = mGame.AllFriends();
        // The cast relies on every list item being a StageRankingData, as Init supplies.
        StageRankingData data = item as StageRankingData;
        float w = mStageRankingList.mList.cellWidth;
        float h = mStageRankingList.mList.cellHeight;

        UISprite sp;

        //タッチ判定用バー
        sp = Util.CreateSprite("Back", itemGO, atlas);
        // An invisible sprite sized to the whole cell gives the row a touch target.
        Util.SetSpriteInfo(sp, "null", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        sp.width = (int)w;
        sp.height = (int)h;


        // A negative icon id draws no avatar.
        if (data.iconid < 0)
        {
            if (friends != null && friends.Count > 0)
            {
                foreach (MyFriend f in friends)
                {
                    if (f.Data.UUID == data.uuid)
                    {
                    }
                }
            }
        }
        else
        {
            int iconID = 0;
            // The player's own row always uses the current icon, and the entry is updated in
            // place.
            if (data.uuid == mGame.mPlayer.UUID)
            {
                data.iconid = mGame.mPlayer.Data.PlayerIcon;
            }
            iconID = data.iconid;

            // Ids from 10000 up mean a profile picture plus a companion badge, with the companion
            // id in the remainder. With Facebook icons disabled the offset is dropped, so for
            // example 10003 becomes 3 and the row shows companion 3 as a standard icon.
            if (!GameMain.IsFacebookIconEnable())
			{
				if (data.iconid >= 10000){
					iconID -= 10000;
				}
			}
            if (iconID < 10000)
            {
                #region 標準アイコン
                // Companion ids beyond the table fall back to entry 0.
                if (iconID >= mGame.mCompanionData.Count)
                {
                    iconID = 0;
                }

                CompanionData icondata = mGame.mCompanionData[iconID];

                sp = Util.CreateSprite("Icon", itemGO, icon_atlas);
                Util.SetSpriteInfo(sp, icondata.iconName, mBaseDepth + 1, new Vector3(0, 17, 0), Vector3.one, false, UIWidget.Pivot.Center);
                sp.SetDimensions(80, 80);

                // Marks the player's row when the player is logged in to Facebook, and any
                // friend's row whose friend record has a Facebook id.
                if (GameMain.IsFacebookMiniIconEnable() == true)
                {
                    if (data.uuid == mGame.mPlayer.UUID)
                    {
                        if (IsFacebookLogined() == true)
                        {
                            string spriteName = "icon_sns00_mini";
                            UISprite snsIcon = Util.CreateSprite("FacebookIcon", sp.gameObject, icon_atlas);
                            Util.SetSpriteInfo(snsIcon, spriteName, mBaseDepth + 2, new Vector3(25, 25, 0), Vector3.one, false, UIWidget.Pivot.Center);
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<int, MyFriend> kvp in mGame.mPlayer.Friends)
                        {
                            if (string.IsNullOrEmpty(kvp.Value.Data.Fbid) == false && kvp.Key == data.uuid)//Facebookと友達
                            {
                                string spriteName = "icon_sns00_mini";
                                UISprite snsIcon = Util.CreateSprite("FacebookIcon", sp.gameObject, icon_atlas);
                                Util.SetSpriteInfo(snsIcon, spriteName, mBaseDepth + 2, new Vector3(25, 25, 0), Vector3.one, false, UIWidget.Pivot.Center);
                            }
                        }
                    }
                }
    

                #endregion
            }
            else
            {
                
                // The player's profile picture is the loaded texture, or a placeholder sprite if
                // none is loaded; the companion from id - 10000 is drawn small at the top right
                // above it.
                if (data.uuid == mGame.mPlayer.UUID)
                {
					#region プロフィール画像を貼る
	                if (mGame.mPlayer.Icon != null) {
	                    UITexture t = Util.CreateGameObject("Icon", itemGO).AddComponent<UITexture>();
	                    t.depth = mBaseDepth + 1;
	                    t.transform.localPosition = new Vector3(0, 17, 0);
	                    t.mainTexture = mGame.mPlayer.Icon;
	                    t.SetDimensions(65, 65);
	                }
	                else {
	                    UISprite image = Util.CreateSprite("FriendIcon", itemGO, icon_atlas);
	                    Util.SetSpriteInfo(image, "icon_chara_facebook", mBaseDepth + 1, new Vector3(0, 17, 0), Vector3.one, false, UIWidget.Pivot.Center);
	                    image.SetDimensions(65, 65);
	                }
					#endregion
					#region コンパニオン画像
                    iconID = data.iconid - 10000;
                    if (iconID >= mGame.mCompanionData.Count)
                    {
                        iconID = 0;
                    }
    
                    CompanionData idata = mGame.mCompanionData[iconID];
    
                    sp = Util.CreateSprite("Icon", itemGO, icon_atlas);
                    Util.SetSpriteInfo(sp, idata.iconName, mBaseDepth + 2, new Vector3(30, 50, 0), Vector3.one, false, UIWidget.Pivot.Center);
                    sp.SetDimensions(40, 40);
					#endregion
                }
                else
                {
                    // Other players get a profile picture only if they are in the friend map; a
                    // non-friend with an id from 10000 up gets no avatar.
                    foreach (KeyValuePair<int, MyFriend> kvp in mGame.mPlayer.Friends)
                    {
                        if (kvp.Key == data.uuid)
                        {

#region 相手のプロフィール画像を表示
                            if (kvp.Value.Icon != null)
                            {
                                UITexture t = Util.CreateGameObject("Icon", itemGO).AddComponent<UITexture>();
                                t.depth = mBaseDepth + 1;
                                t.transform.localPosition = new Vector3(0, 17, 0);
                                t.mainTexture = kvp.Value.Icon;
                                t.SetDimensions(65, 65);
                            }
                            else
                            {
                                UISprite image = Util.CreateSprite("FriendIcon", itemGO, icon_atlas);
                                Util.SetSpriteInfo(image, "icon_chara_facebook", mBaseDepth + 1, new Vector3(0, 17, 0), Vector3.one, false, UIWidget.Pivot.Center);
                                image.SetDimensions(65, 65);
                            }
#endregion
                            iconID = data.iconid - 10000;
                            if (iconID >= mGame.mCompanionData.Count)
                            {
                                iconID = 0;
                            }

                            CompanionData idata = mGame.mCompanionData[iconID];

                            sp = Util.CreateSprite("Icon", itemGO, icon_atlas);
                            Util.SetSpriteInfo(sp, idata.iconName, mBaseDepth + 2, new Vector3(30, 50, 0), Vector3.one, false, UIWidget.Pivot.Center);
                            sp.SetDimensions(40, 40);
                        }
                    }
                }
            }
        }
        // Same crown rule as the title bar, using this row's zero-based index; the top three also
        // get a matching frame sprite.
        if (index < 3)
        {
            sp = Util.CreateSprite("Crown",itemGO.gameObject,atlas);
            Util.SetSpriteInfo(sp, "ranking" + (index + 1) +"_00", mBaseDepth + 2, new Vector3(-37,56,0), Vector3.one, false, UIWidget.Pivot.Center);
            sp = Util.CreateSprite("IconFrame",itemGO.gameObject,atlas);
            Util.SetSpriteInfo(sp, "ranking" + (index + 1) +"_01", mBaseDepth + 2, new Vector3(0,0,0), Vector3.one, false, UIWidget.Pivot.Center);
        }
        else
        {
			//ランキング
            sp = Util.CreateSprite("Crown",itemGO.gameObject,atlas);
            Util.SetSpriteInfo(sp, "ranking_crown", mBaseDepth + 2, new Vector3(-37,56,0), Vector3.one, false, UIWidget.Pivot.Center);
			l = Util.CreateLabel("RankingNum", sp.gameObject, ifont);
            Util.SetLabelInfo(l,"" + (index + 1), mBaseDepth +3, new Vector3(0,0,0), 26, 0, 0, UIWidget.Pivot.Center); 
			l.color = Color.white;
		}

		//ネーム
        l = Util.CreateLabel("Nickname", itemGO.gameObject,ifont);
        Util.SetLabelInfo(l,data.nickname, mBaseDepth + 4, new Vector3(0,-40,0), 20, 0, 0, UIWidget.Pivot.Center);
		l.color = Color.white;
		// Long nicknames shrink to fit the 155 by 20 box instead of overflowing.
		l.overflowMethod = UILabel.Overflow.ShrinkContent;
		l.SetDimensions(155,20);
		//クリアスコア
        l = Util.CreateLabel("HiscoreNum", itemGO.gameObject,ifont);
        Util.SetLabelInfo(l, "" + data.clr_score, mBaseDepth + 4, new Vector3(0,-65,0), 20, 0, 0, UIWidget.Pivot.Center);
		l.color = Color.white;
    }

    #region Callback

    /// <summary>
    /// Applies AddListener or RemoveListener to each non-null action; a null method or a null array
    /// does nothing.
    /// </summary>
    private void ExecCallbackMethod(UnityAction<UnityAction> method, params UnityAction[] acts)
    {
        if (method == null || acts == null)
        {
            return;
        }

        foreach (UnityAction act in acts)
        {
            if (act != null)
            {
                method(act);
            }
        }
    }

    /// <summary>
    /// Creates the dictionary and the event only when force_create is true; otherwise it returns
    /// null for any type never added, so invoking or removing allocates nothing.
    /// </summary>
    private UnityEvent GetCallback(CALLBACK type, bool force_create)
    {
        if (force_create == true && mCallback == null)
        {
            mCallback = new Dictionary<CALLBACK, UnityEvent>();
        }

        if (force_create == true && mCallback.ContainsKey(type) == false)
        {
            mCallback.Add(type, new UnityEvent());
        }

        return mCallback != null && mCallback.ContainsKey(type) ? mCallback[type] : null;
    }

    /// <summary>
    /// Does nothing if no listener was ever added for the type.
    /// </summary>
    private void InvokeCallback(CALLBACK type)
    {
        UnityEvent e = GetCallback(type, false);
        if (e != null)
        {
            e.Invoke();
        }
    }

    public void AddCallback(CALLBACK type, params UnityAction[] acts)
    {
        if (acts == null)
        {
            return;
        }

        UnityEvent e = GetCallback(type, true);
        if (e != null)
        {
            ExecCallbackMethod(e.AddListener, acts);
        }
    }

    public void RemoveCallback(CALLBACK type, params UnityAction[] acts)
    {
        if (acts == null)
        {
            return;
        }

        UnityEvent e = GetCallback(type, false);
        if (e != null)
        {
            ExecCallbackMethod(e.RemoveListener, acts);
        }
    }

    /// <summary>
    /// Removes the listeners but keeps the events in the dictionary.
    /// </summary>
    public void ClearCallback(params CALLBACK[] types)
    {
        if (types == null)
        {
            return;
        }

        foreach (CALLBACK type in types)
        {
            UnityEvent e = GetCallback(type, false);
            if (e != null)
            {
                e.RemoveAllListeners();
            }
        }
    }

    /// <summary>
    /// Clears every CALLBACK value in turn.
    /// </summary>
    public void ClearCallback()
    {
        foreach (CALLBACK type in Enum.GetValues(typeof(CALLBACK)))
        {
            ClearCallback(type);
        }
    }

    /// <summary>
    /// Replaces the listeners for one type instead of adding to them.
    /// </summary>
    public void SetCallback(CALLBACK type, params UnityAction[] acts)
    {
        ClearCallback(type);
        AddCallback(type, acts);
    }
    #endregion
}

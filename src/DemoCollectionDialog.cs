/*
 * Shows a scrolling list of an event's story demos, lets the player replay any demo they have
 * completed, and slides the list in and out around each replay. Init supplies the game state and
 * the event page, and BuildDialog turns the event's demo ids into list items. OnOpenFinished
 * creates the list parked below view, and its OnCreateFinish callback adds the header and
 * background film, then starts APPEAR. Update drives a state machine that slides the list: APPEAR
 * and AFTER_DEMO move it up to -35 and enter MAIN, while DISAPPEAR moves it down to -1222. Once
 * the list is down, the dialog either closes or starts a StoryDemoManager, depending on mClosing.
 * OnStoryDemoFinished restores music and starts AFTER_DEMO.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DemoCollectionDialog : DialogBase
{
    /// <summary>
    /// index is the item's position in mEpisodeList and is encoded in its button name; enable is
    /// true when the player has completed that story.
    /// </summary>
    public class EpisodeSelectListItem : SMVerticalListItem
    {
        public int index;

        public bool enable;

        public StoryDemoData data;
    }

    public enum STATE
    {
        INIT,
        APPEAR,
        AFTER_DEMO,
        MAIN,
        WAIT,
        DISAPPEAR
    }

    public delegate void OnDialogClosed();

    private const int itemWidth = 332;

    private const int itemHeight = 220;

    private const float itemLNum = 2.6f;

    private const float itemPNum = 4.85f;

    /// <summary>
    /// Resting y of the list once slid in; Update uses the same value as a literal.
    /// </summary>
    private const float appearPosY = -35f;

    /// <summary>
    /// Parked y of the list before it appears and after it slides out; also used as a literal in
    /// Update and OnOpenFinished.
    /// </summary>
    private const float disappearPosY = -1222f;

    private GameObject mAnchorTop;

    private GameObject mAnchorLeft;

    private UIButton mExitButton;

    private DemoCollectionDialog.OnDialogClosed mCallback;

    /// <summary>
    /// Chosen when DISAPPEAR starts: true closes the dialog once the list is down, false plays the
    /// selected demo instead.
    /// </summary>
    private bool mClosing;

    /// <summary>
    /// Holds the panel's sorting order while a demo plays, so AFTER_DEMO can put it back.
    /// </summary>
    private int mSortOrder;

    private GameState mGameState;

    private SMEventPageData mEventPageData;

    /// <summary>
    /// Story demo indices taken from the event page; BuildDialog includes only the entries of
    /// mGame.mStoryDemoData at these indices.
    /// </summary>
    private List<int> mIdList;

    private SMVerticalList mEpisodeSelectList;

    private List<SMVerticalListItem> mEpisodeList = new List<SMVerticalListItem>();

    /// <summary>
    /// Set in OnCreateFinish; SetLayout does nothing past the header until it is true.
    /// </summary>
    private bool mListCreated;

    private StatusManager<DemoCollectionDialog.STATE> mState = new StatusManager<DemoCollectionDialog.STATE>(DemoCollectionDialog.STATE.INIT);

    /// <summary>
    /// Index into the story demo data, not into mEpisodeList; it is what ChangeStoryDemo receives.
    /// </summary>
    private int mSelectedStoryDemoIndex;

    private StoryDemoManager mStoryDemo;

    private UISprite mTitleBarL;

    private UISprite mTitleBarR;

    private static SMVerticalListInfo mEpisodeListInfo = new SMVerticalListInfo(1, 332f, 572f, 1, 332f, 1067f, 1, 220, 0);

    public void Init(GameState aGameState, SMEventPageData aEventPageData)
    {
        this.mGameState = aGameState;
        this.mEventPageData = aEventPageData;
        this.mIdList = aEventPageData.GetDemoList();
    }

    /// <summary>
    /// Open and close are set to immediate before base.Awake runs, because this dialog handles its
    /// own entry and exit with the list slide.
    /// </summary>
    public override void Awake()
    {
        this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
        this.mParticleFeather = false;
        this.SetOpenImmediate(true);
        this.SetCloseImmediate(true);
        base.Awake();
    }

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
        // While busy, only the state timer advances; movement and transitions wait until the
        // dialog is idle.
        if (this.GetBusy())
        {
            this.mState.Update();
        }
        else
        {
            switch (this.mState.GetStatus())
            {
                case DemoCollectionDialog.STATE.INIT:
                    break;
                case DemoCollectionDialog.STATE.APPEAR:
                case DemoCollectionDialog.STATE.AFTER_DEMO:
                {
                    Vector3 localPosition = this.mEpisodeSelectList.gameObject.transform.localPosition;
                    // Moves 120 units per 1/30 s, so 3600 units a second whatever the frame rate;
                    // from -1222 it reaches -35 in about a third of a second.
                    localPosition.y += 120f * (Time.deltaTime * 30f);
                    if (localPosition.y >= -35f)
                    {
                        // Only after a demo is the panel's sorting order restored, undoing the
                        // change made in OnEpisodePushed.
                        if (this.mState.GetStatus() == DemoCollectionDialog.STATE.AFTER_DEMO)
                        {
                            this.mPanel.sortingOrder = this.mSortOrder;
                        }
                        localPosition.y = -35f;
                        this.mState.Change(DemoCollectionDialog.STATE.MAIN);
                        // The exit button is shown only once MAIN is reached, so cancel cannot
                        // start during a slide.
                        NGUITools.SetActive(this.mExitButton.gameObject, true);
                    }
                    this.mEpisodeSelectList.gameObject.transform.localPosition = localPosition;
                    this.mEpisodeSelectList.gameObject.SetActive(false);
                    this.mEpisodeSelectList.gameObject.SetActive(true);
                    break;
                }
                case DemoCollectionDialog.STATE.DISAPPEAR:
                {
                    Vector3 localPosition2 = this.mEpisodeSelectList.gameObject.transform.localPosition;
                    localPosition2.y -= 120f * (Time.deltaTime * 30f);
                    if (localPosition2.y <= -1222f)
                    {
                        localPosition2.y = -1222f;
                        // WAIT has no case here, so the list stays still until Close finishes or
                        // the demo's callback starts AFTER_DEMO.
                        this.mState.Reset(DemoCollectionDialog.STATE.WAIT, true);
                        if (this.mClosing)
                        {
                            this.Close();
                        }
                        else
                        {
                            this.mGame.StopMusic(0, 0.2f, true);
                            this.mStoryDemo = Util.CreateGameObject("StoryDemo", base.gameObject).AddComponent<StoryDemoManager>();
                            this.mStoryDemo.ChangeStoryDemo(this.mSelectedStoryDemoIndex, new StoryDemoManager.OnDemoFinished(this.OnStoryDemoFinished), true, true);
                        }
                    }
                    this.mEpisodeSelectList.gameObject.transform.localPosition = localPosition2;
                    break;
                }
            }
            this.mState.Update();
        }
    }

    public override void BuildDialog()
    {
        // Rebuilt from scratch, so calling this again does not duplicate items.
        this.mEpisodeList.Clear();
        int num = 0;
        // Item indices are dense: with mIdList {2, 5}, data entries 2 and 5 become items 0 and 1.
        for (int i = 0; i < this.mGame.mStoryDemoData.Count; i++)
        {
            if (this.mIdList.Contains(i))
            {
                DemoCollectionDialog.EpisodeSelectListItem episodeSelectListItem = new DemoCollectionDialog.EpisodeSelectListItem();
                if (this.mGame.mPlayer.IsStoryCompleted(this.mGame.mStoryDemoData[i].index))
                {
                    episodeSelectListItem.enable = true;
                }
                else
                {
                    episodeSelectListItem.enable = false;
                }
                episodeSelectListItem.index = num;
                episodeSelectListItem.data = this.mGame.mStoryDemoData[i];
                this.mEpisodeList.Add(episodeSelectListItem);
                num++;
            }
        }
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        Camera component = GameObject.Find("Camera").GetComponent<Camera>();
        this.mAnchorTop = Util.CreateAnchorWithChild("AnchorTop", base.gameObject, UIAnchor.Side.Top, component).gameObject;
        this.mAnchorLeft = Util.CreateAnchorWithChild("AnchorLeft", base.gameObject, UIAnchor.Side.Left, component).gameObject;
        base.SetJellyTargetScale(1f);
        this.SetHeaderLayout();
        base.UpdateBaseDepth();
    }

    /// <summary>
    /// Called by the list for each item; builds the background, the clickable icon, the two frames
    /// and the title from the item's data.
    /// </summary>
    private void OnCreateItem_Episode(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
    {
        string path = "EVENT_EPISODE_" + this.mEventPageData.EventID;
        ResImage resImage = ResourceManager.LoadImage(path);
        UIFont uIFont = GameMain.LoadFont();
        UISprite uISprite = null;
        DemoCollectionDialog.EpisodeSelectListItem episodeSelectListItem = (DemoCollectionDialog.EpisodeSelectListItem)item;
        uISprite = Util.CreateSprite("Back", itemGO, resImage.Image);
        Util.SetSpriteInfo(uISprite, "null", this.mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        uISprite.width = (int)this.mEpisodeSelectList.mList.cellWidth;
        uISprite.height = (int)this.mEpisodeSelectList.mList.cellHeight;
        string normalSprite = episodeSelectListItem.data.iconName;
        string spriteName = episodeSelectListItem.data.chapterImage;
        string title = Localization.Get(episodeSelectListItem.data.title);
        // Stories not yet completed show question-mark art and an unknown title instead of their
        // real content.
        if (!episodeSelectListItem.enable)
        {
            normalSprite = "icon_question";
            spriteName = "chapter_question";
            title = Localization.Get("StoryDemo_TitleUnknown");
        }
        // The name ends in the item's list index, which OnEpisodePushed parses back out of it.
        UIButton uIButton = Util.CreateJellyImageButton("Episode_" + episodeSelectListItem.index, itemGO, resImage.Image, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(uIButton, normalSprite, normalSprite, normalSprite, this.mBaseDepth + 3, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(uIButton, this, "OnEpisodePushed", UIButtonMessage.Trigger.OnClick);
        // Lets drags that start on the button scroll the list instead of being taken by the
        // button.
        UIDragScrollView uIDragScrollView = uIButton.gameObject.AddComponent<UIDragScrollView>();
        uIDragScrollView.scrollView = this.mEpisodeSelectList.mListScrollView;
        uISprite = Util.CreateSprite("Frame", itemGO, resImage.Image);
        Util.SetSpriteInfo(uISprite, "collection_iconframe", this.mBaseDepth + 2, new Vector3(-0.5f, 9f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        uISprite = Util.CreateSprite("Frame2", itemGO, resImage.Image);
        Util.SetSpriteInfo(uISprite, "collection_iconframe2", this.mBaseDepth + 2, new Vector3(0f, -78f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        UISprite frame = uISprite;
        UILabel uILabel = Util.CreateLabel("Title", itemGO, uIFont);
        Util.SetLabelInfo(uILabel, title, this.mBaseDepth + 3, new Vector3(0f, -78f, 0f), 18, 0, 0, UIWidget.Pivot.Center);
        // Shrinks the title to fit 52 units narrower than the lower frame.
        Util.SetLabeShrinkContent(uILabel, frame.width - 52, 18);
    }

    public void OnEpisodePushed(GameObject go)
    {
        // Presses are ignored unless the list is resting in MAIN, so clicks during slides or demos
        // do nothing.
        if (this.mState.GetStatus() != DemoCollectionDialog.STATE.MAIN)
        {
            return;
        }
        string[] array = go.name.Split(new char[]
        {
            '_'
        });
        // Reads the part after the first underscore, turning "Episode_3" into 3, the index into
        // mEpisodeList.
        int index = int.Parse(array[1]);
        this.mSelectedStoryDemoIndex = ((DemoCollectionDialog.EpisodeSelectListItem)this.mEpisodeList[index]).data.index;
        if (((DemoCollectionDialog.EpisodeSelectListItem)this.mEpisodeList[index]).enable)
        {
            this.mGame.PlaySe("SE_POSITIVE", -1);
            this.mSortOrder = this.mPanel.sortingOrder;
            // Drops the panel just below the gray screen so the gray-out covers the list during
            // the demo.
            this.mPanel.sortingOrder = this.mGameState.GrayScreenSortOrder - 1;
            base.StartCoroutine(this.mGameState.GrayOut(0.8f, Color.black, 1f));
            this.mState.Reset(DemoCollectionDialog.STATE.DISAPPEAR, true);
            this.mClosing = false;
            NGUITools.SetActive(this.mExitButton.gameObject, false);
        }
        else
        {
            this.mGame.PlaySe("SE_NEGATIVE", -1);
        }
    }

    private void OnStoryDemoFinished(int storyDemoIndex)
    {
        this.mStoryDemo = null;
        // Assumes the owning state is a GameStateEventRally2, whose event BGM is restarted after
        // the demo stops the music.
        GameStateEventRally2 gameStateEventRally = (GameStateEventRally2)this.mGameState;
        this.mGame.PlayMusic(gameStateEventRally.EventBGM, 0, true, false, false);
        base.StartCoroutine(this.mGameState.GrayOut());
        this.mState.Change(DemoCollectionDialog.STATE.AFTER_DEMO);
    }

    /// <summary>
    /// Skipped while busy; a rotation during a slide is not applied until SetLayout is next called.
    /// </summary>
    public override void OnScreenChanged(ScreenOrientation o)
    {
        if (!this.GetBusy())
        {
            this.SetLayout(o);
        }
    }

    private void SetLayout(ScreenOrientation o)
    {
        this.SetHeaderLayout();
        if (!this.mListCreated)
        {
            return;
        }
        bool flag = false;
        float y = 0f;
        // Portrait puts the exit button at y 444 and landscape at 200, both at x 340 under the
        // left anchor.
        if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
        {
            flag = true;
            y = 444f;
        }
        else
        {
            y = 200f;
        }
        this.mEpisodeSelectList.OnScreenChanged(flag);
        Vector3 localPosition = new Vector3(340f, y, 0f);
        // The first call (from OnCreateFinish) creates the exit button hidden; later calls only
        // move it.
        if (this.mExitButton == null)
        {
            string path = "EVENT_EPISODE_" + this.mEventPageData.EventID;
            ResImage resImage = ResourceManager.LoadImage(path);
            this.mExitButton = Util.CreateJellyImageButton("ButtonCancel", this.mAnchorLeft, resImage.Image, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(this.mExitButton, "button_return", "button_return", "button_return", this.mBaseDepth + 5, localPosition, Vector3.one);
            Util.AddImageButtonMessage(this.mExitButton, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
            NGUITools.SetActive(this.mExitButton.gameObject, false);
        }
        else
        {
            this.mExitButton.gameObject.transform.localPosition = localPosition;
        }
    }

    private void SetHeaderLayout()
    {
    }

    public override void OnOpenFinished()
    {
        // Runs after the open finishes, which BuildDialog does not wait for; the list is parked at
        // -1222 until APPEAR slides it in.
        this.mEpisodeSelectList = SMVerticalList.Make(this.mAnchorLeft, this, DemoCollectionDialog.mEpisodeListInfo, this.mEpisodeList, 140f, 0f, this.mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
        this.mEpisodeSelectList.OnCreateItem = new SMVerticalList.OnCreateItemDelegate(this.OnCreateItem_Episode);
        this.mEpisodeSelectList.OnCreateFinish = new SMVerticalList.OnCreateFinishDelegate(this.OnCreateFinish);
        this.mEpisodeSelectList.HideScrollBar();
        Vector3 localPosition = this.mEpisodeSelectList.gameObject.transform.localPosition;
        localPosition.y = -1222f;
        this.mEpisodeSelectList.gameObject.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Runs once the list has built its items, then sets up the header and film and starts APPEAR.
    /// </summary>
    private void OnCreateFinish()
    {
        this.mListCreated = true;
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        this.mTitleBarR = Util.CreateSprite("StatusR", this.mAnchorTop, image);
        // Both bars use the same sprite; the x scale of -1 on the left one mirrors it so the two
        // meet at the centre.
        Util.SetSpriteInfo(this.mTitleBarR, "menubar_frame", this.mBaseDepth + 2, new Vector3(-2f, 173f, 0f), new Vector3(1f, -1f, 1f), false, UIWidget.Pivot.BottomLeft);
        this.mTitleBarL = Util.CreateSprite("StatusL", this.mAnchorTop, image);
        Util.SetSpriteInfo(this.mTitleBarL, "menubar_frame", this.mBaseDepth + 2, new Vector3(2f, 173f, 0f), new Vector3(-1f, -1f, 1f), false, UIWidget.Pivot.BottomLeft);
        string path = "EVENT_EPISODE_" + this.mEventPageData.EventID;
        ResImage resImage = ResourceManager.LoadImage(path);
        UISprite uISprite = Util.CreateSprite("episode", this.mAnchorTop, resImage.Image);
        Util.SetSpriteInfo(uISprite, "episode", this.mBaseDepth + 3, new Vector3(-2f, -26f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        this.SetLayout(Util.ScreenOrientation);
        base.StartCoroutine(this.mGameState.GrayOut());
        this.mState.Change(DemoCollectionDialog.STATE.APPEAR);
        UIPanel listPanel = this.mEpisodeSelectList.ListPanel;
        // The film is one 220-unit cell tall per demo id, so 3 ids give a 660-unit strip.
        int num = this.mIdList.Count * 220;
        // Lines the film's top edge up with the top of the clip area, less the softness: with the
        // clip centred at 0, height 600 and no softness, 3 ids give y = -30, so the top sits at
        // 300.
        float y = listPanel.finalClipRegion.y - listPanel.clipSoftness.y - ((float)num - listPanel.finalClipRegion.w) / 2f;
        uISprite = Util.CreateSprite("Film", listPanel.gameObject, resImage.Image);
        // Depth is one below the list panel's sorting order.
        Util.SetSpriteInfo(uISprite, "collection_film", listPanel.sortingOrder - 1, new Vector3(0f, y, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        uISprite.type = UIBasicSprite.Type.Tiled;
        uISprite.width = 332;
        uISprite.height = num;
    }

    public override void OnCloseFinished()
    {
        if (this.mCallback != null)
        {
            this.mCallback();
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// The back key follows the cancel path, with the same busy and MAIN checks.
    /// </summary>
    public override void OnBackKeyPress()
    {
        this.OnCancelPushed(null);
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Cancel slides the list out with mClosing set, so Update calls Close once the list reaches
    /// -1222.
    /// </summary>
    public void OnCancelPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != DemoCollectionDialog.STATE.MAIN)
        {
            return;
        }
        this.mGame.PlaySe("SE_NEGATIVE", -1);
        base.StartCoroutine(this.mGameState.GrayIn());
        this.mState.Reset(DemoCollectionDialog.STATE.DISAPPEAR, true);
        this.mClosing = true;
        NGUITools.SetActive(this.mExitButton.gameObject, false);
    }

    public void SetClosedCallback(DemoCollectionDialog.OnDialogClosed callback)
    {
        this.mCallback = callback;
    }
}

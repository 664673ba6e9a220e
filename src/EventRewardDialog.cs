/*
 * Shows an event page's star reward tiers in a scrolling list and marks the tiers the player's
 * star count already meets. Init must supply the page data and star count before the dialog opens.
 * BuildDialog draws the frame, title, description, backing board and cancel button, and prepares
 * the list layout. OnOpenFinished then fills the list from the page's star reward settings, and
 * OnRewardBuild draws each row. Cancel and the back key both close the dialog, after which the
 * stored callback runs and the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventRewardDialog : DialogBase
{
    public delegate void OnDialogClosed();

    public class RewardListItem : SMVerticalListItem
    {
        public int gem;
        public int star;
    }

    private DIALOG_SIZE mDialogSize;
    private string mDescription;
    private string mTitle = "DemoEvStarRemuneration_Title";
    /// <summary>
    /// OnCloseFinished calls this with no null check, so SetClosedCallback must be called before
    /// the dialog can close.
    /// </summary>
    private OnDialogClosed mCallback;
    private SMVerticalListInfo mRewardListInfo;
    private SMVerticalList mRewardList;
    private SMEventPageData mSMEventPageData;
    private GameObject mDialogCenter;
    /// <summary>
    /// The player's current star count, set by Init; each row compares its tier threshold against
    /// it.
    /// </summary>
    private int mNumStar;

    public override void Start()
    {
        base.Start();
    }

    private void ListOpen()
    {
        List<SMVerticalListItem> lst = new List<SMVerticalListItem>();
        // Each reward setting becomes one row, in the order its Values collection enumerates.
        List<SMEventStarRewardSetting> tmp = new List<SMEventStarRewardSetting>(mSMEventPageData.MapStarRewardList.Values);
        AccessoryData ad = null;
        for (int i = 0; i < tmp.Count; i++)
        {
            ad = mGame.GetAccessoryData(tmp[i].Reward);
            RewardListItem item = new RewardListItem();
            // The row's gem amount is whatever the accessory's GetGotIDByNum returns for the
            // setting's Reward.
            item.gem = ad.GetGotIDByNum();
            item.star = tmp[i].StarNum;
            lst.Add(item);
        }

        mDialogCenter = Util.CreateGameObject("GridRoot", gameObject);
        mDialogCenter.transform.localPosition = (new Vector3(0f, -105f));
        // Uses mRewardListInfo, which is assigned only in BuildDialog, so this must run after the
        // dialog is built.
        mRewardList = SMVerticalList.Make(mDialogCenter, this, mRewardListInfo, lst, 0, 0, mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
        mRewardList.OnCreateItem = OnRewardBuild;
    }

    private void OnRewardBuild(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
    {
		// Runs only while the first row is built, so the scroll bar is hidden once per list build.
		if (index == 0) {
			mRewardList.SetScrollBarDisplay(false);
		}

        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage atlasEvent = ResourceManager.LoadImage("EVENTHUD").Image;

        UISprite sprite = null;
        UILabel label;
        UIFont font = GameMain.LoadFont();

        float _cellWidth = mRewardList.mList.cellWidth;
        float _cellHeight = mRewardList.mList.cellHeight;
        //main background
        sprite = Util.CreateSprite("Back", itemGO, atlas);
        Util.SetSpriteInfo(sprite, "null", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
        sprite.width = (int)_cellWidth;
        sprite.height = (int)_cellHeight;

        // The cast holds because ListOpen puts only RewardListItem objects into the list.
        RewardListItem rItem = (RewardListItem)item;

        sprite = Util.CreateSprite("LastIcon", itemGO, atlas);
        Util.SetSpriteInfo(sprite, "icon_84jem", mBaseDepth + 3, new Vector3(-161f, 0, 0), Vector3.one, false);
        sprite.SetDimensions(66, 66);
        // A tier counts as reached when the star count equals or exceeds it. With 12 stars, a
        // 10-star tier gets a grey icon and the yellow "got" label, while a 15-star tier keeps a
        // normal icon.
        if (mNumStar >= rItem.star)
        {
            sprite.color = Color.gray;
            label = Util.CreateLabel("kakutoku", itemGO.gameObject, font);
            Util.SetLabelInfo(label, Localization.Get("DemoEvStarRemuneration_Got"), mBaseDepth + 4, new Vector3(-161f, 0, 0), 24, 0, 0, UIWidget.Pivot.Center);
            label.color = Color.yellow;
        }
        sprite = Util.CreateSprite("star", itemGO, atlas);
        Util.SetSpriteInfo(sprite, "star_gold", mBaseDepth + 2, new Vector3(-83, 0, 0), Vector3.one, false);
        sprite.SetDimensions(37, 37);
        // This label is parented to the star sprite, so its offset is relative to the star. It
        // reads the Xtext prefix, the tier's star count, a space, and the norma text.
        label = Util.CreateLabel("leftDesc", sprite.gameObject, font);
        Util.SetLabelInfo(label, Localization.Get("Xtext") + rItem.star + " " + Localization.Get("DemoEvStarRemuneration_StarNorma"), mBaseDepth + 4, new Vector3(17, -2, 0), 24, 0, 0, UIWidget.Pivot.Left);
        label.color = Color.white;

        label = Util.CreateLabel("RDesc", itemGO.gameObject, font);
        var itentxt = Localization.Get("Gift_ItemNameSD");
        // Shows the gem amount followed by the localized item name.
        Util.SetLabelInfo(label, rItem.gem + " " + itentxt, mBaseDepth + 4, new Vector3(33 + 16, -2, 0), 28, 0, 0, UIWidget.Pivot.Left);
        label.color = Color.white;
    }

    /// <summary>
    /// Only stores the values. The list itself is built later in ListOpen.
    /// </summary>
    public void Init(SMEventPageData rewardData, int star)
    {
        mNumStar = star;
        mSMEventPageData = rewardData;
    }

    public override void BuildDialog()
    {
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

        UISprite sprite = null;

        UILabel label;
        UIFont font = GameMain.LoadFont();

        InitDialogFrame(DIALOG_SIZE.LARGE);
        InitDialogTitle("");

        //Name
        label = Util.CreateLabel("Title", gameObject, font);
        Util.SetLabelInfo(label, "", mBaseDepth + 135, new Vector3(0f, 288f, 0f), 38, 0, 0, UIWidget.Pivot.Center);
        label.color = (new Color(0.2627451f, 0.007843138f, 0.32941177f));

        string tstr = Util.MakeLText(mTitle);
        Util.SetLabelText(label, tstr);

        label = Util.CreateLabel("eventdesc", gameObject, font);
        Util.SetLabelInfo(label, "", mBaseDepth + 135, new Vector3(0f, 173f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
        label.color = Color.white;

        string stxt = Util.MakeLText("DemoEvStarRemuneration_Desc00");
        Util.SetLabelText(label, stxt);

        //List
        mRewardListInfo = new SMVerticalListInfo(1, 652f, 695f, 1, 440f, 510f, 1, 75, 0);

        sprite = Util.CreateSprite("BoosterSelectBoard", gameObject, atlas);
        Util.SetSpriteInfo(sprite, "instruction_panel2", mBaseDepth + 1, new Vector3(0f, -21f, 0f), Vector3.one, false);
        sprite.SetDimensions(490, 487);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.color = new Color(0.2627451f, 0.007843138f, 0.32941177f);

        CreateCancelButton("OnCancelPushed");
    }

    public override void OnBackKeyPress()
    {
        // Sends the back key through the same handler, so the busy check and sound also apply to
        // it.
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        // While the dialog reports busy, the press is ignored, so Close is not started again.
        if (GetBusy())
        {
            return;
        }

        mGame.PlaySe("SE_NEGATIVE", -1);
        Close();
    }

    public override void OnOpenFinished()
    {
        // The list is built here, before the base handler runs, so it appears only once the
        // opening has completed.
        ListOpen();

        base.OnOpenFinished();
    }

    public override void OnCloseFinished()
    {
        mCallback();
        // The callback runs before the dialog's GameObject is destroyed.
        Destroy(gameObject);
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }
}

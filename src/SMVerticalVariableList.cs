/*
 * Builds and runs a vertically scrolling NGUI list. Each entry stacks an optional header label, an
 * image taken from an atlas or a downloaded banner, an optional inner label over the image and an
 * optional footer label. Make creates the panel, the scroll view, a full-size dragger sprite and
 * one sprite or button per item, then starts a loader coroutine per item that registers an
 * ItemInfo in mInfo. Update runs a state machine that requests banners one base URL at a time
 * through NETWORK_00 and reaches MAIN once every registered entry is loaded. LateUpdate re-stacks
 * the entries whenever MightUpdateCollider is set, scaling fonts, images, spacings and colliders
 * by a per-orientation ratio, and reuses cached heights for entries not marked changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Component added by Make. Update and LateUpdate drive loading and layout every frame after Make
/// returns, and they share their state through the instance fields below.
/// </summary>
public class SMVerticalVariableList : MonoBehaviour
{
    /// <summary>
    /// Caller-side description of one list entry. Header and Footer become labels above and below
    /// the image, and Inner becomes a label laid over it. DescSpacing is the unscaled gap between
    /// the image and the header or footer. ID names the entry's GameObject and is matched against
    /// banner results. A non-null ClickEvent turns the entry into a button.
    /// </summary>
    public abstract class ItemBase
    {
        /// <summary>
        /// Text style for a header, footer or inner label. Every constructor overload forwards to
        /// the five-argument one and fills each omitted value with size 16, black, a centre pivot
        /// or a zero position.
        /// </summary>
        public class DescInfo
        {
            static readonly Color   DEFAULT_COLOR = Color.black;
            static readonly UIWidget.Pivot DEFAULT_PIVOT = UIWidget.Pivot.Center;
            static readonly Vector3 DEFAULT_POSITION = Vector3.zero;
            const           int     DEFAULT_SIZE = 16;

            public DescInfo(string text): this(text, DEFAULT_SIZE, DEFAULT_COLOR, DEFAULT_PIVOT, DEFAULT_POSITION)   {}
            public DescInfo(string text, int size): this(text, size, DEFAULT_COLOR, DEFAULT_PIVOT, DEFAULT_POSITION){}
            public DescInfo(string text, Color color): this(text, DEFAULT_SIZE, color, DEFAULT_PIVOT, DEFAULT_POSITION){}
            public DescInfo(string text, UIWidget.Pivot pivot): this(text, DEFAULT_SIZE, DEFAULT_COLOR, pivot, DEFAULT_POSITION){}
            public DescInfo(string text, Vector3 position): this(text, DEFAULT_SIZE, DEFAULT_COLOR, DEFAULT_PIVOT, position){}
            public DescInfo(string text, int size, Color color): this(text, size, color, DEFAULT_PIVOT, DEFAULT_POSITION){}
            public DescInfo(string text, int size, UIWidget.Pivot pivot): this(text, size, DEFAULT_COLOR, pivot, DEFAULT_POSITION){}
            public DescInfo(string text, int size, Vector3 position): this(text, size, DEFAULT_COLOR, DEFAULT_PIVOT, position){}
            public DescInfo(string text, Color color, UIWidget.Pivot pivot): this(text, DEFAULT_SIZE, color, pivot, DEFAULT_POSITION){}
            public DescInfo(string text, Color color, Vector3 position): this(text, DEFAULT_SIZE, color, DEFAULT_PIVOT, position){}
            public DescInfo(string text, UIWidget.Pivot pivot, Vector3 position): this(text, DEFAULT_SIZE, DEFAULT_COLOR, pivot, position){}
            public DescInfo(string text, int size, Color color, UIWidget.Pivot pivot): this(text, size, color, pivot, DEFAULT_POSITION){}
            public DescInfo(string text, int size, Color color, Vector3 position): this(text, size, color, DEFAULT_PIVOT, position){}
            public DescInfo(string text, int size, UIWidget.Pivot pivot, Vector3 position): this(text, size, DEFAULT_COLOR, pivot, position){}
            public DescInfo(string text, Color color, UIWidget.Pivot pivot, Vector3 position): this(text, DEFAULT_SIZE, color, pivot, position){}
            /// <summary>
            /// Size is an unscaled font size; Make and LateUpdate multiply it by GetItemScaleRatio
            /// before applying it to a label.
            /// </summary>
            public DescInfo(string text, int size, Color color, UIWidget.Pivot pivot, Vector3 position)
            {
                Text     = text;
                Size     = size;
                Color    = color;
                Pivot    = pivot;
                Position = position;
            }

            public string       Text     { get; set; }
            public int          Size     { get; set; }
            public Color        Color    { get; set; }
            public UIWidget.Pivot Pivot    { get; set; }
            public Vector3      Position { get; set; }
        }

        /// <summary>
        /// リストの画像に対する拡大縮小モード
        /// </summary>
        public enum ScaleMode
        {
            /// <summary>
            /// リスト画像のサイズは容量を無視して同じサイズ
            /// DirectScaling参照
            /// </summary>
            SameSize,
            /// <summary>
            /// 縦横比を無視して拡大縮小
            /// </summary>
            HorizontalRatio,
            /// <summary>
            /// 等倍で拡大縮小
            /// </summary>
            DirectScaling,
        }

        protected ItemBase()
        {
        }

        // セールなどの細かな設定を行う場合
        public DescInfo Header { get; set; }
        public DescInfo Footer { get; set; }
        public DescInfo Inner  { get; set; }

        /// <summary>
        /// Besides naming the entry's GameObject, ID is sent as Param in each banner request, so
        /// LoadBannerAsync finds this entry's banner by comparing LinkBannerInfo.param with it.
        /// </summary>
        public int             ID          { get; set; }
        /// <summary>
        /// Unscaled width and height used for the entry until an asynchronously loaded sprite or a
        /// banner arrives; a null value is treated as 0 x 0 by both loaders.
        /// </summary>
        public IntVector2      ImageSize   { get; set; }
        /// <summary>
        /// Gap placed after the header and before the footer, multiplied by the orientation's scale
        /// ratio wherever it is applied.
        /// </summary>
        public float           DescSpacing { get; set; }
        /// <summary>
        /// For an AtlasItem this is the sprite name inside the atlas; for a BannerItem it is the
        /// file name sent in the banner request. A banner entry with an empty FileName is never
        /// picked by NETWORK_00.
        /// </summary>
        public string          FileName    { get; set; }
        /// <summary>
        /// When true, no list spacing is inserted between this entry and the next, both while Make
        /// positions entries and in every LateUpdate relayout.
        /// </summary>
        public bool            IgnoreNextSpacing { get; set; }
        public ScaleMode       ScalingMode { get; set; }

        /// <summary>
        /// When non-null, Make builds the entry as an image button that sends OnItemClick and adds
        /// this listener; ClickEventParam is what the listener receives on each click.
        /// </summary>
        public UnityEngine.Events.UnityAction<object[]> ClickEvent      { get; set; }

        public object[]     ClickEventParam { get; set; }
    }

    /// <summary>
    /// Entry whose image is a sliced sprite named FileName inside the atlas AtlasName.
    /// LoadImageAsync builds it at once when the atlas is already loaded, otherwise after an
    /// asynchronous load.
    /// </summary>
    public sealed class AtlasItem : ItemBase
    {
        public AtlasItem()
        {
        }

        public string           AtlasName   { get; set; }
        public bool             AutoUnload  { get; set; }
    }

    /// <summary>
    /// Entry whose image is a banner texture fetched through LinkBannerManager from BannerURL and
    /// placed by LoadBannerAsync once the request delivers it.
    /// </summary>
    public class BannerItem : ItemBase
    {
        public BannerItem()
        {
        }

        public string           BannerURL { get; set; }
    }

    /// <summary>
    /// Per-entry load and layout state kept in mInfo. IsLoaded gates the switch to MAIN. IsChanged
    /// makes LateUpdate remeasure the entry instead of reusing CachedHeight, whose x holds the
    /// portrait height and whose y holds the landscape height.
    /// </summary>
    private class ItemInfo
    {
        public ItemInfo()
        {
            // A new entry starts as changed, so the first layout pass in LateUpdate measures it
            // instead of trusting CachedHeight.
            IsChanged = true;
        }

        public string           BannerURL       { get; set; }
        public string           BannerFileName  { get; set; }
        public bool             IsLoaded        { get; set; }
        public bool             IsChanged       { get; set; }
        public Vector2          CachedHeight    { get; set; }

        public ItemBase         Config          { get; set; }
        public GameObject       Item            { get; set; }
        public Transform        Image           { get; set; }
        /// <summary>
        /// Unscaled image size. LateUpdate multiplies it by the scale ratio and, for atlas sprites,
        /// adds ATLAS_HEIGHT_OFFSET to the height.
        /// </summary>
        public IntVector2       CachedImageSize { get; set; }

        public bool             IgnoreNextSpacing { get; set; }

        /// <summary>
        /// The original DescInfo sizes are kept so that each relayout scales from them instead of
        /// compounding an already scaled fontSize.
        /// </summary>
        public int              HeaderDefaultFontSize { get; set; }
        public int              FooterDefaultFontSize { get; set; }

        /// <summary>
        /// Set only by LoadImageAsync. When LateUpdate builds the inner label itself, this makes
        /// the image take the label's height.
        /// </summary>
        public bool             FlexibleImageSizeByInnerText { get; set; }

        /// <summary>
        /// Both landscape orientations map to y; every other orientation, including portrait upside
        /// down, maps to x.
        /// </summary>
        public float GetCachedHeight(ScreenOrientation o)
        {
            switch (o)
            {
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    return CachedHeight.y;
                default:
                    return CachedHeight.x;
            }
        }
    }

    /// <summary>
    /// Per-entry event created in Make. Entries without a ClickEvent still get one, with no
    /// listeners.
    /// </summary>
    private sealed class ClickEvent : UnityEngine.Events.UnityEvent<object[]> {}
    private sealed class ClickEventArgs
    {
        public ClickEvent   Event { get; set; }
        public object[]     Param { get; set; }
    }

    /// <summary>
    /// Pairs one widget or panel with its depth relative to the list's base depth, so SetDepth can
    /// shift every registered element together.
    /// </summary>
    private struct DepthInfo
    {
        public UIWidget Widget;
        public UIPanel  Panel;
        public int      Offset;
    }

    public enum MakeAnchor
    {
        /// <summary>
        /// 基本このモードで、特定の画面比に依存する。
        /// </summary>
        Scaling = 0,
        /// <summary>
        /// Scaling モードの計算に依存しないフラグ。（特殊な状況・領域用）
        /// </summary>
        Stretch = 1,
    }

    /// <summary>
    /// Input to Make. StretchLRTB holds absolute anchor insets as left, right, top, bottom in x, y,
    /// z, w for Stretch mode. The ScalingXYWH fields are NGUI clip regions (centre x, centre y,
    /// width, height) for Scaling mode, and the result of FuncGetRealtimeScaleOffset is added to
    /// their width and height. TextureMaxWidth is the unscaled width that GetItemScaleRatio maps
    /// onto the view width.
    /// </summary>
    public struct MakeConfig
    {
        public GameObject   Parent;
        public int          Depth;
        public int          SortingOrder;
        public float        Spacing;
        public ItemBase[]   Item;
        public MakeAnchor   Anchor;
        public Vector4      StretchLRTB;
        public Vector4      ScalingXYWH_Portrait, ScalingXYWH_Landscape;
        public bool         HideScrollBar;
        public ScreenOrientation InitOrientation;
        public float        InitScrollValue;

        public Func<Vector2> FuncGetRealtimeScaleOffset;

        public int TextureMaxWidth;
        public bool IsClip;
    }

    /// <summary>
    /// Child GameObject names. LateUpdate finds the header, footer and inner objects by these
    /// names, so Make and the loaders must create them with the same names.
    /// </summary>
    const string GO_NAME_HEADER = "Header";
    const string GO_NAME_FOOTER = "Footer";
    const string GO_NAME_INNER = "Inner";
    const string GO_NAME_IMAGE = "Image";

    // 15=ページマーカーと文字の間に空くスペースの差
    // 5=atlasから切り出した場合の画像のずれ修正
    // 20=5+15
    const int ATLAS_HEIGHT_OFFSET = 20;

    /// <summary>
    /// The list starts in NETWORK_00, so the first Update issues a banner request for the entries
    /// registered during Make before any INIT check runs.
    /// </summary>
    StatusManager<STATE>            mState = new StatusManager<STATE>(STATE.NETWORK_00); // ネットワーク状態管理
    int                             mLoadCount;                 // Item読み込みカウンター
    /// <summary>
    /// Entries in registration order, which LateUpdate stacks from top to bottom. Each loader adds
    /// its entry before its first yield, so this order follows config.Item for every entry that
    /// registers.
    /// </summary>
    List<ItemInfo>                  mInfo = new List<ItemInfo>();
    /// <summary>
    /// Every element whose depth SetDepth rewrites: the panel, the dragger, the entry sprites or
    /// buttons, the labels and the images.
    /// </summary>
    List<DepthInfo>                 mDepthOffset = new List<DepthInfo>();

    /// <summary>
    /// One banner request per base URL; it is reused if NETWORK_00 handles that URL again.
    /// </summary>
    Dictionary<string, LinkBannerRequest>       mLinkBannerReq      = new Dictionary<string, LinkBannerRequest>();
    /// <summary>
    /// Banners received so far for the URL currently being fetched. The request's per-banner
    /// listener fills it, and LoadBannerAsync polls it.
    /// </summary>
    Dictionary<string, List<LinkBannerInfo>>    mLinkBanner         = new Dictionary<string, List<LinkBannerInfo>>();

    List<string>                                mReserveUnloadAtlasName = new List<string>();
    /// <summary>
    /// Maps each entry GameObject to its event and parameters; OnItemClick looks the clicked object
    /// up here.
    /// </summary>
    Dictionary<GameObject, ClickEventArgs>      mClickEventTarget = new Dictionary<GameObject, ClickEventArgs>();

    /// <summary>
    /// Invisible sprite anchored to the panel that carries the drag collider. LateUpdate sizes it
    /// to at least the content height, so the whole list can be dragged.
    /// </summary>
    UISprite            mDragger;
    UIScrollView        mScrollView;
    UIPanel             mScrollViewPanel;
    UIScrollBar         mScrollBar;

    /// <summary>
    /// Unscaled gap between entries; LateUpdate multiplies it by GetItemScaleRatio.
    /// </summary>
    float               mItemSpacing;

    /// <summary>
    /// Number of banners still pending for the current request. INIT starts another request only
    /// once this has dropped to zero or below.
    /// </summary>
    int                 mLoadingBannerCount;

    // ネットワーク接続中で状態遷移隠す用
    List<string>        mConnectedBannerBaseURL     = new List<string>();
    /// <summary>
    /// Last panel view size seen in Stretch mode; a change triggers a relayout.
    /// </summary>
    Vector2             mCachedScrollViewPanelSize  = Vector2.zero;
    MakeAnchor          mAnchorMode;

    /// <summary>
    /// True until the state machine reaches MAIN, which requires every registered entry to be
    /// loaded. Clicks are ignored until then.
    /// </summary>
    public bool IsBusy
    {
        get { return mState.GetStatus() != STATE.MAIN; }
    }
    /// <summary>
    /// Relayout request flag. The loaders and outside callers set it, and only LateUpdate reads and
    /// clears it.
    /// </summary>
    public bool MightUpdateCollider { private get; set; }

    ScreenOrientation   mOrientation;
    /// <summary>
    /// Set on rotation. Only the Scaling branch of LateUpdate clears it, and only after SetLayout
    /// has also been called.
    /// </summary>
    bool                mIsUpdateOrientation;
    /// <summary>
    /// Last scroll position seen for each orientation family, written every Update.
    /// </summary>
    Dictionary<SimpleOrientation, float> mOrientationScrollValue = new Dictionary<SimpleOrientation, float>()
    {
        {SimpleOrientation.Portrait, 0f},
        {SimpleOrientation.Landscape, 0f},
    };
    Vector4             mScalingXYWH_Portrait = Vector4.zero; // BaseClippingのPanelサイズ・ローカル位置
    Vector4             mScalingXYWH_Landscape = Vector4.zero; // BaseClippingのPanelサイズ・ローカル位置
    Func<Vector2>       mFuncGetRealtimeScaleOffset;
    
    /// <summary>
    /// Proxies the scroll bar value. Until Make has created the bar, it reads as 0 and ignores
    /// writes.
    /// </summary>
    public float ScrollValue
    {
        get { return mScrollBar != null ? mScrollBar.value : 0f; }
        set { if (mScrollBar != null) mScrollBar.value = value; }
    }

    /// <summary>
    /// Runs the load state machine, then tracks rotation and records the scroll position.
    /// LateUpdate depends on the flags and scroll slots set here.
    /// </summary>
    void Update()
    {
        // On the first frame in MAIN, the dragger is refreshed and every item collider is enabled,
        // including the button colliders Make switched off, so entries become clickable only after
        // loading.
        if (mState.IsChanged())
        {
            var state = mState.GetStatus();
            if (state == STATE.MAIN)
            {
                if (mDragger)
                {
                    // The dragger's anchors update only on enable, so they are refreshed by hand
                    // here. Its height is saved and restored because LateUpdate sets it to the
                    // content height, which re-anchoring would replace with the panel height.
                    var height = mDragger.height;

                    mDragger.UpdateAnchors();
                    mDragger.SetDimensions(mDragger.width, height);

                    if (!mDragger.GetComponent<BoxCollider>())
                        mDragger.gameObject.AddComponent<BoxCollider>();
                    mDragger.ResizeCollider();
                }

                var colliders = mInfo.Where(n => n.Item).Select(n => n.Item.GetComponent<BoxCollider>()).Where(n => n).ToArray();
                if (colliders != null)
                {
                    foreach (var col in colliders)
                        col.enabled = true;
                }
            }
        }

        switch (mState.GetStatus())
        {
            case STATE.INIT:
                // mLoadCount counts the non-null entries passed to Make, while mInfo only grows as
                // the image and banner coroutines register entries. An entry without an ItemInfo
                // therefore keeps the list in INIT, so IsBusy stays true and clicks are ignored.
                if (mLoadCount == mInfo.Count && mInfo.All(n => n.IsLoaded))
                    mState.Change(STATE.MAIN);
                else
                {
                    // 全部の各画像がロードし終わったタイミングでバナーのリストをロード
                    if (mLoadingBannerCount <= 0 && mInfo.Any(n => !mConnectedBannerBaseURL.Contains(n.BannerURL)))
                        mState.Change(STATE.NETWORK_00);
                }
                break;
            // Picks the first entry that has a banner file name and a base URL not yet requested,
            // puts every entry sharing that URL into one request, and then always returns to INIT.
            // An AtlasItem entry leaves BannerURL null, so INIT can keep coming here while atlases
            // load; when no banner entry is left to request, the state goes straight back.
            case STATE.NETWORK_00:
                // ベースとなるURLの決定
                if (mInfo != null)
                {
                    var baseInfo = mInfo.FirstOrDefault(n => !string.IsNullOrEmpty(n.BannerFileName) && !mConnectedBannerBaseURL.Contains(n.BannerURL));
                    if (baseInfo != null)
                    {
                        if (mLinkBannerReq == null)
                            mLinkBannerReq = new Dictionary<string, LinkBannerRequest>();

                        if (!mLinkBannerReq.ContainsKey(baseInfo.BannerURL))
                        {
                            mLinkBannerReq.Add(baseInfo.BannerURL, new LinkBannerRequest());
                        }

                        // Resetting mLinkBanner drops the banners of the previous URL. INIT only
                        // comes here once mLoadingBannerCount has reached zero, after the waiting
                        // coroutines for that URL have each taken or given up on their banner.
                        mLinkBanner = null;
                        LinkBannerManager.Instance.ClearLinkBanner(mLinkBannerReq[baseInfo.BannerURL]);
                        mLinkBannerReq[baseInfo.BannerURL].SetHighPriority(true);

                        // Each detail carries Config.ID as Param, which LoadBannerAsync later
                        // matches against the received banners.
                        var binfo = mInfo.Where(n => !string.IsNullOrEmpty(n.BannerFileName) && n.BannerURL == baseInfo.BannerURL).ToArray();
                        if (binfo != null)
                        {
                            var setting = new LinkBannerSetting();
                            setting.BannerList = new List<LinkBannerDetail>();

                            StringUtils.ForEach(binfo.Where(n => n.Config != null), n =>
                                {
                                    setting.BannerList.Add(new LinkBannerDetail()
                                    {
                                        Action      = LinkBannerInfo.ACTION.NOP.ToString(),
                                        Param       = n.Config.ID,
                                        FileName    = n.BannerFileName
                                    });
                                }
                            );

                            if (setting.BannerList.Count > 0)
                            {
                                // LoadBannerAsync decrements this counter once for each banner it
                                // places or finds failed.
                                mLoadingBannerCount = setting.BannerList.Count;

                                // The listener is attached only once per request object, because
                                // the request is reused if the same URL comes up again. Each
                                // received banner is appended under the base URL, and the
                                // dictionary is recreated after the reset above.
                                if (mLinkBannerReq[baseInfo.BannerURL].mReceiveEveryTimeCallback == null)
                                {
                                    mLinkBannerReq[baseInfo.BannerURL].mReceiveEveryTimeCallback = new LinkBannerRequest.OnReceiveEveryTimeCallback();
                                    mLinkBannerReq[baseInfo.BannerURL].mReceiveEveryTimeCallback.AddListener((LinkBannerInfo _info) => {
                                        if (mLinkBanner == null)
                                            mLinkBanner = new Dictionary<string, List<LinkBannerInfo>>();

                                        if (!mLinkBanner.ContainsKey(setting.BaseURL))
                                        {
                                            mLinkBanner.Add(baseInfo.BannerURL, new List<LinkBannerInfo>());
                                        }

                                        mLinkBanner[baseInfo.BannerURL].Add(_info);
                                    });
                                }

                                setting.BaseURL = baseInfo.BannerURL;
                                // Results arrive through the per-banner listener, so the
                                // completion callback is empty. Recording the URL as requested
                                // makes later passes skip its entries.
                                LinkBannerManager.Instance.GetLinkBannerRequest(mLinkBannerReq[baseInfo.BannerURL], setting, (List<LinkBannerInfo> _info) => {});
                                mConnectedBannerBaseURL.Add(baseInfo.BannerURL);
                            }
                        }
                    }
                }
                mState.Change(STATE.INIT);
                break;
        }

        // 状態遷移
        mState.Update();
        // On rotation, the scroll bar is zeroed and every entry is marked changed, so LateUpdate
        // remeasures all of them with the new orientation's ratio.
        if (Util.ScreenOrientation != mOrientation)
        {
            mOrientation = Util.ScreenOrientation;
            mIsUpdateOrientation = true;

            if (mScrollBar != null)
            {
                mScrollBar.value = 0f;
            }

            if (mInfo != null)
            {
                foreach (var n in mInfo)
                {
                    if (n != null)
                        n.IsChanged = true;
                }
            }
        }

        // Because this runs after the rotation check, the new orientation's slot receives the zero
        // set above, while the other slot keeps the position held before rotating. LateUpdate's
        // Stretch branch reads that other slot.
        switch (mOrientation)
        {
            case ScreenOrientation.Portrait: case ScreenOrientation.PortraitUpsideDown:
                mOrientationScrollValue[SimpleOrientation.Portrait] = ScrollValue;
                break;
            case ScreenOrientation.LandscapeLeft: case ScreenOrientation.LandscapeRight:
                mOrientationScrollValue[SimpleOrientation.Landscape] = ScrollValue;
                break;
        }
    }

    /// <summary>
    /// In MAIN, adapts the panel to the current size or orientation. Then, when MightUpdateCollider
    /// is set, it stacks all entries downward from y = 0, scales fonts, images, spacings and
    /// colliders by the orientation's ratio, and sizes the dragger to cover the content.
    /// </summary>
    private void LateUpdate()
    {
        if (mScrollViewPanel == null)
            mScrollViewPanel = mScrollView.GetComponent<UIPanel>();
        if (mScrollViewPanel != null)
        {
            if (mState.GetStatus() == STATE.MAIN)
            {
                switch (mAnchorMode)
                {
                    // A change in the anchored panel size, such as after rotation, triggers a
                    // relayout and restores the scroll position from the opposite orientation's
                    // slot, which Update left holding the value from before the rotation.
                    case MakeAnchor.Stretch:
                        {
                            if (mCachedScrollViewPanelSize != mScrollViewPanel.GetViewSize())
                            {
                                MightUpdateCollider = true;
                                mCachedScrollViewPanelSize = mScrollViewPanel.GetViewSize();

                                switch (mOrientation)
                                {
                                    case ScreenOrientation.Portrait: case ScreenOrientation.PortraitUpsideDown:
                                        ScrollValue = mOrientationScrollValue[SimpleOrientation.Landscape];
                                        break;
                                    case ScreenOrientation.LandscapeLeft: case ScreenOrientation.LandscapeRight:
                                        ScrollValue = mOrientationScrollValue[SimpleOrientation.Portrait];
                                        break;
                                }
                            }
                        }
                        break;
                    // Waits until Update has seen a rotation and SetLayout has been called, then
                    // applies that orientation's clip region. The live offset is added to its
                    // width and height, as Make does at creation.
                    case MakeAnchor.Scaling:
                        {
                            if (mIsUpdateOrientation && mIsLayoutChanged)
                            {
                                mIsUpdateOrientation = false;
                                mIsLayoutChanged = false;
                                MightUpdateCollider = true;

                                switch (mOrientation)
                                {
                                    case ScreenOrientation.Portrait:    case ScreenOrientation.PortraitUpsideDown:
                                        {
                                            var clipXYWH  = mScalingXYWH_Portrait;
                                            var offset    = (mFuncGetRealtimeScaleOffset != null) ? mFuncGetRealtimeScaleOffset() : Vector2.zero;

                                            clipXYWH.z   += offset.x;
                                            clipXYWH.w   += offset.y;

                                            mScrollViewPanel.baseClipRegion = clipXYWH;
                                        }
                                        break;
                                    case ScreenOrientation.LandscapeLeft:   case ScreenOrientation.LandscapeRight:
                                        {
                                            var clipXYWH  = mScalingXYWH_Landscape;
                                            var offset      = (mFuncGetRealtimeScaleOffset != null) ? mFuncGetRealtimeScaleOffset() : Vector2.zero;

                                            clipXYWH.z += offset.x;
                                            clipXYWH.w += offset.y;

                                            mScrollViewPanel.baseClipRegion = clipXYWH;
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
        }

        if (!MightUpdateCollider)
            return;

        MightUpdateCollider = false;

        // Running offset from the top of the list. Each entry is placed at -pos_y, then its height
        // is added, plus the scaled item spacing unless it is the last entry or has
        // IgnoreNextSpacing set.
        var pos_y = 0.0f;
        if (mInfo != null)
        {
            for (int i = 0; i < mInfo.Count; i++)
            {
                if (mInfo[i] == null || !mInfo[i].Item)
                    continue;

                var t = mInfo[i].Item.transform;
                if (t == null)
                    continue;

                t.SetLocalPositionY(-pos_y);

                if (mInfo[i].IsChanged == false)
                {
                    // 更新しなくてもいい
                    pos_y += mInfo[i].GetCachedHeight(mOrientation);
                }
                else
                {
                    // Worked example with ratio 1.2, HeaderDefaultFontSize 20, DescSpacing 10, an
                    // atlas image cached at 500 x 100 and FooterDefaultFontSize 20: the header
                    // adds 24 + 12 = 36, the image 600 x (120 + 20) adds 140, and the footer adds
                    // spacing 12 and font 24, for a total_height of 212. cachedHeight collects the
                    // same sums with both orientations' ratios.
                    var total_height        = 0.0f;
                    var total_width         = .0f;
                    var box_offset          = .0f;
                    var cachedHeight        = Vector2.zero;

                    // タイトル
                    var tmp = t.Find(GO_NAME_HEADER);
                    if (tmp)
                    {
                        var label = tmp.GetComponent<UILabel>();
                        if (label)
                        {
                            // Scales from the stored default size, not the current fontSize, so
                            // repeated relayouts do not compound.
                            label.fontSize      = (int)(mInfo[i].HeaderDefaultFontSize * GetItemScaleRatio(mOrientation));
                            total_height       += label.fontSize;
                            cachedHeight.x     += (int)(mInfo[i].HeaderDefaultFontSize * GetItemScaleRatio(ScreenOrientation.Portrait));
                            cachedHeight.y     += (int)(mInfo[i].HeaderDefaultFontSize * GetItemScaleRatio(ScreenOrientation.LandscapeLeft));
                            
                            if (mInfo[i].Config != null)
                            {
                                total_height   += mInfo[i].Config.DescSpacing * GetItemScaleRatio(mOrientation);
                                cachedHeight.x += (int)(mInfo[i].Config.DescSpacing * GetItemScaleRatio(ScreenOrientation.Portrait));
                                cachedHeight.y += (int)(mInfo[i].Config.DescSpacing * GetItemScaleRatio(ScreenOrientation.LandscapeLeft));
                            }

                            // box_offset now lies below the header. Subtracting half the image
                            // height later puts it at the image centre, which becomes the collider
                            // centre.
                            box_offset      -= total_height;
                        }
                    }

                    // 画像
                    if (mInfo[i].Image)
                    {
                        // Images use a top pivot, so placing them at -total_height puts them
                        // directly under the header and its spacing.
                        mInfo[i].Image.SetLocalPositionY(-total_height);

                        var img = mInfo[i].Image.GetComponent<UIBasicSprite>();
                        if (img)
                        {
                            // Atlas sprites (UISprite) get ATLAS_HEIGHT_OFFSET added to their
                            // height; banner textures do not.
                            var is_Atlas    = img as UISprite;
                            var atlasCorrectPos = is_Atlas ? ATLAS_HEIGHT_OFFSET : 0;
                            img.SetDimensions((int)(mInfo[i].CachedImageSize.x * GetItemScaleRatio(mOrientation)),
                                              (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(mOrientation) + atlasCorrectPos));
                            total_height    += img.height;
                            total_width     = img.width;
                            box_offset      -= (img.height / 2.0f);
                            cachedHeight.x += (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(ScreenOrientation.Portrait) + atlasCorrectPos);
                            cachedHeight.y += (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(ScreenOrientation.LandscapeLeft) + atlasCorrectPos);
                        }

                        // 中身
                        tmp = mInfo[i].Image.Find(GO_NAME_INNER);
                        // Every loader that sets Image also sets Config, so Config is read
                        // directly here.
                        if (mInfo[i].Config.Inner != null &&
                            tmp && img)
                        {
                            var inner   = mInfo[i].Config.Inner;

                            var label   = tmp.GetComponent<UILabel>();
                            // A missing label means a loader created the Inner child empty, after
                            // an asynchronous atlas load or a banner load. The label is built once
                            // here and anchored inside the image with 20-pixel side insets and
                            // 10-pixel top and bottom insets.
                            if (!label)
                            {
                                var size = (int)(inner.Size * GetItemScaleRatio(mOrientation));
                                var pos  = inner.Position;

                                label = tmp.gameObject.AddComponent<UILabel>();
                                label.bitmapFont = GameMain.LoadFont();
                                
                                Util.SetLabelInfo(label, inner.Text, img.depth + 1, inner.Position, size, 0, 0, inner.Pivot);
                                Util.SetLabelColor(label, inner.Color);

                                // Measured before anchoring; it becomes the new unscaled image
                                // height when the image follows the text.
                                var heightInner = label.height;

                                label.SetAnchor(mInfo[i].Image.gameObject);
                                label.leftAnchor.relative       = 0.0f;
                                label.rightAnchor.relative      = 1.0f;
                                label.bottomAnchor.relative     = 0.0f;
                                label.topAnchor.relative        = 1.0f;
                                label.leftAnchor.absolute       = ATLAS_HEIGHT_OFFSET;
                                label.rightAnchor.absolute      = -20;
                                label.bottomAnchor.absolute     = 10;
                                label.topAnchor.absolute        = -10;
                                label.UpdateAnchors();
                                
                                // On atlas sprites the label is lowered by 10 plus half its
                                // anchored height.
                                if ((img as UISprite) != null)
                                {
                                    pos -= new Vector3(0, 10 + (label.height / 2.0f));
                                }

                                label.transform.SetLocalPositionY(pos.y);

                                label.fontSize = (int)(inner.Size * GetItemScaleRatio(mOrientation));

                                // The image height is swapped for the text height. The old image
                                // contribution is removed from total_height, box_offset and both
                                // cached heights, CachedImageSize becomes (mTextureMaxWidth, label
                                // height), and the resized image is added back. For example, a
                                // 60-pixel label at ratio 1.2 gives an atlas sprite height of 72 +
                                // 20 = 92.
                                if (mInfo[i].FlexibleImageSizeByInnerText)
                                {
                                    var atlasCorrectPos2 = (img as UISprite) != null ? ATLAS_HEIGHT_OFFSET : 0;
                                    total_height -= img.height;
                                    box_offset += (img.height / 2.0f);

                                    cachedHeight.x -= (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(ScreenOrientation.Portrait) + atlasCorrectPos2);
                                    cachedHeight.y -= (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(ScreenOrientation.LandscapeLeft) + atlasCorrectPos2);

                                    mInfo[i].CachedImageSize = new IntVector2(mTextureMaxWidth, heightInner);

                                    img.SetDimensions((int)(mInfo[i].CachedImageSize.x * GetItemScaleRatio(mOrientation)),
                                                      (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(mOrientation) + atlasCorrectPos2));
                                    total_height    += img.height;
                                    box_offset      -= (img.height / 2.0f);

                                    cachedHeight.x  += (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(ScreenOrientation.Portrait) + atlasCorrectPos2);
                                    cachedHeight.y  += (int)(mInfo[i].CachedImageSize.y * GetItemScaleRatio(ScreenOrientation.LandscapeLeft) + atlasCorrectPos2);
                                }
                            }
                            else
                            {
                                // The label already exists, so only its font size and vertical
                                // offset are refreshed for the current ratio.
                                label.fontSize = (int)(inner.Size * GetItemScaleRatio(mOrientation));
                                var pos = inner.Position;

                                if ((img as UISprite) != null)
                                {
                                    pos -= new Vector3(0, 10 + (label.height / 2.0f));
                                }

                                label.transform.SetLocalPositionY(pos.y);
                            }
                        }
                    }

                    // フッター
                    tmp = t.Find(GO_NAME_FOOTER);
                    // The footer sits one scaled DescSpacing below the image. Its label is moved
                    // to the running total before its own font height is added.
                    if (tmp)
                    {
                        var label = tmp.GetComponent<UILabel>();
                        if (label)
                        {
                            if (mInfo[i].Config != null)
                            {
                                total_height += mInfo[i].Config.DescSpacing * GetItemScaleRatio(mOrientation);
                                cachedHeight.x += (int)(mInfo[i].Config.DescSpacing * GetItemScaleRatio(ScreenOrientation.Portrait));
                                cachedHeight.y += (int)(mInfo[i].Config.DescSpacing * GetItemScaleRatio(ScreenOrientation.LandscapeLeft));
                            }

                            label.transform.SetLocalPositionY(-total_height);

                            label.fontSize      = (int)(mInfo[i].FooterDefaultFontSize * GetItemScaleRatio(mOrientation));
                            total_height        += label.fontSize;
                            cachedHeight.x += (int)(mInfo[i].FooterDefaultFontSize * GetItemScaleRatio(ScreenOrientation.Portrait));
                            cachedHeight.y += (int)(mInfo[i].FooterDefaultFontSize * GetItemScaleRatio(ScreenOrientation.LandscapeLeft));
                        }
                    }

                    // The collider is centred on the image, at the header height plus half the
                    // image height down, and spans the whole entry including the header and
                    // footer.
                    if (mInfo != null &&
                        mInfo[i] != null &&
                        mInfo[i].Item != null)
                    {
                        var col = mInfo[i].Item.GetComponent<BoxCollider>();
                        if (col)
                        {
                            col.center  = new Vector3(0.0f, box_offset, 0.0f);
                            col.size    = new Vector3(total_width, total_height, 1);
                        }
                    }
                    // Caching both orientations lets later passes reuse this height while
                    // IsChanged stays false, even across rotation.
                    mInfo[i].CachedHeight = cachedHeight;
                    mInfo[i].IsChanged = false;
                    pos_y += total_height;
                }

                // No spacing is added after the last entry.
                if (i + 1 < mInfo.Count)
                {
                    if (mInfo[i].IgnoreNextSpacing == false)
                    {
                        pos_y += mItemSpacing * GetItemScaleRatio(mOrientation);
                    }
                }
            }
        }

        // The anchors are reset first, so the width and height read below reflect the current
        // layout before the dragger is sized.
        var _size = Vector2.zero;
        if (mScrollViewPanel)
        {
            mScrollViewPanel.ResetAndUpdateAnchors();
            _size.x = mScrollViewPanel.width;
            _size.y = mScrollViewPanel.height;
        }

        // The dragger spans the panel width and the larger of the panel height and the content
        // height, so a short list still fills the view and a long one can be dragged end to end.
        if (mDragger)
        {
            if (_size.y > pos_y)
            {
                mDragger.SetDimensions((int)_size.x, (int)_size.y);
            }
            else
            {
                mDragger.SetDimensions((int)_size.x, (int)pos_y);
            }
            mDragger.ResizeCollider();
        }
    }

    /// <summary>
    /// Moves the whole list to a new base depth while keeping each element's offset. With depth
    /// 100, the panel and the header and footer labels get 100, the dragger 101, entry sprites or
    /// buttons 102, images 103, and inner labels built by LoadImageAsync 104.
    /// </summary>
    public void SetDepth(int depth)
    {
        if (mDepthOffset != null)
        {
            foreach (var t in mDepthOffset)
            {
                if (t.Widget != null)
                    t.Widget.depth = depth + t.Offset;
                if (t.Panel != null)
                    t.Panel.depth = depth + t.Offset;
            }
        }
    }

    /// <summary>
    /// Only the Scaling branch of LateUpdate consumes this flag, and only together with a rotation
    /// noticed by Update.
    /// </summary>
    public void SetLayout()
    {
        mIsLayoutChanged = true;
    }

    //--------------------------------------------------------------------

    /// <summary>
    /// List作成。
    /// </summary>
    /// <param name="config">作成設定</param>
    public static SMVerticalVariableList Make(MakeConfig config)
    {
        //---------------------------------------------
        //素材
        var img_lib     = ResourceManager.LoadImage("HUD").Image;
        //font
        var res_font    = GameMain.LoadFont();

        //---------------------------------------------
        //
        UIButton        i_button  = null;
        UISprite        i_sprite  = null;
        UILabel         i_label   = null;

        //"SmVerticalVariableList"リストの本体
        //GameObjectを作成（引数の親の下に作成）
        var go = Util.CreateGameObject("SmVerticalVariableList", config.Parent);

        //MonoBehaviourをアタッチ
        var obj = go.AddComponent<SMVerticalVariableList>();
        // TextureMaxWidth must be copied before the first GetItemScaleRatio call below, because
        // the ratio is cached per orientation on first use.
        obj.mItemSpacing = config.Spacing;
        obj.mAnchorMode = config.Anchor;
        obj.mOrientation = config.InitOrientation;
        obj.mScalingXYWH_Portrait = config.ScalingXYWH_Portrait;
        obj.mScalingXYWH_Landscape = config.ScalingXYWH_Landscape;
        obj.mFuncGetRealtimeScaleOffset = config.FuncGetRealtimeScaleOffset;
        obj.mTextureMaxWidth = config.TextureMaxWidth;

        //---------------------------------------------
        //panelを追加
        var panel = go.AddComponent<UIPanel>();

        panel.depth = config.Depth;
        panel.sortingOrder = config.SortingOrder;

        // With IsClip the panel clips with zero softness, giving hard edges; otherwise content is
        // constrained but not clipped.
        if (config.IsClip)
        {
            panel.clipping       =  UIDrawCall.Clipping.SoftClip;
            panel.clipSoftness   =  new Vector2(0, 0);
        }
        else
        {
            panel.clipping       = UIDrawCall.Clipping.ConstrainButDontClip;
        }

        // Stretch anchors the panel to the UIRoot with the configured insets. Scaling detaches it
        // and sets a fixed clip region for the initial orientation; any orientation other than the
        // two portrait ones takes the landscape region.
        switch (config.Anchor)
        {
            case MakeAnchor.Stretch:    // アンカー適用
                {
                    panel.SetAnchor(go.GetComponentInParent<UIRoot>().transform);
                    panel.leftAnchor.relative    = 0.0f;
                    panel.rightAnchor.relative   = 1.0f;
                    panel.bottomAnchor.relative  = 0.0f;
                    panel.topAnchor.relative     = 1.0f;
                    panel.leftAnchor.absolute    = (int)config.StretchLRTB.x;
                    panel.rightAnchor.absolute   = (int)config.StretchLRTB.y;
                    panel.bottomAnchor.absolute  = (int)config.StretchLRTB.w;
                    panel.topAnchor.absolute     = (int)config.StretchLRTB.z;
                }
                break;
            case MakeAnchor.Scaling: // 環境寄せ
            default:
                {
                    //オブジェクトの場所、倍率
                    Transform SetTransform = null;
                    panel.SetAnchor(SetTransform);

                    Vector4 xywh = Vector4.zero;
                    var offset = (config.FuncGetRealtimeScaleOffset != null) ? config.FuncGetRealtimeScaleOffset() : Vector2.zero;
                    switch (config.InitOrientation)
                    {
                        case ScreenOrientation.Portrait:
                        case ScreenOrientation.PortraitUpsideDown:
                            xywh = config.ScalingXYWH_Portrait;
                            break;
                        default:
                            xywh = config.ScalingXYWH_Landscape;
                            break;
                    }
                    xywh.z += offset.x;
                    xywh.w += offset.y;

                    panel.baseClipRegion = xywh; // 基底サイズ・位置
                }
                break;
        }
        panel.ResetAndUpdateAnchors();

        // The panel is registered at offset 0 so SetDepth moves it too.
        var dw = obj.mDepthOffset;
        dw.Add(new DepthInfo
            {
                Panel = panel,
                Offset = 0
            }
        );

        //scroll view
        obj.mScrollView = go.AddComponent<UIScrollView>() as UIScrollView;
        // A top content pivot with vertical movement keeps the first entry at the top of the view.
        obj.mScrollView.contentPivot = UIWidget.Pivot.Top;
        obj.mScrollView.movement     = UIScrollView.Movement.Vertical;

        //コリジョン用のスプライト
        //ImageAtlasをもとに作成
        i_sprite = Util.CreateSprite("Dragger", go, img_lib);
        // The dragger is an empty sprite anchored to all four panel edges. Its anchors update only
        // on enable, so Update and LateUpdate resize it by hand.
        Util.SetSpriteInfo(i_sprite, "null", config.Depth + 1, new Vector3(0.0f, 0.0f), new Vector3(1.0f, 1.0f),false, UIWidget.Pivot.Top);
        i_sprite.SetDimensions(0, 0);
        i_sprite.SetAnchor(go);
        i_sprite.leftAnchor.relative        = 0.0f;
        i_sprite.rightAnchor.relative       = 1.0f;
        i_sprite.bottomAnchor.relative      = 0.0f;
        i_sprite.topAnchor.relative         = 1.0f;
        i_sprite.leftAnchor.absolute        = 0;
        i_sprite.rightAnchor.absolute       = 0;
        i_sprite.bottomAnchor.absolute      = 0;
        i_sprite.topAnchor.absolute         = 0;
        i_sprite.ResetAndUpdateAnchors();
        i_sprite.updateAnchors = UIRect.AnchorUpdate.OnEnable;

        // From here on, go is the dragger, so every entry object is created as its child.
        go = i_sprite.gameObject;
        obj.mDragger = i_sprite;
        obj.mDepthOffset.Add(new DepthInfo {Widget = i_sprite, Offset = 1});

        var drag = go.AddComponent<UIDragScrollView>() as UIDragScrollView;
        drag.scrollView = obj.mScrollView;

        //---------------------------------------------
        //config.Itemの分だけ処理を行う。
        if (config.Item != null)
        {
            // Counts every non-null element. INIT compares this count with the number of
            // entries registered.
            obj.mLoadCount = config.Item.Count(n => n != null);
            //offsetを下に下げて行くために0からスタート
            var pos_y = 0.0f;
            foreach (var item in config.Item)
            {
                if (item == null)
                    continue;

                // 関連付くゲームオブジェクト
                GameObject i_go = null;

                // クリックイベント
                var evt = new ClickEvent();

                // Entries without a ClickEvent are plain sprites; entries with one become image
                // buttons that message OnItemClick. Button colliders start disabled until Update
                // reaches MAIN, and each button gets its own UIDragScrollView so that dragging on
                // it still scrolls the list.
                if (item.ClickEvent == null)
                {
                    i_sprite        = Util.CreateSprite(item.ID.ToString(), go, img_lib);
                    Util.SetSpriteInfo(i_sprite, "null", config.Depth + 2, new Vector3(0, -pos_y), new Vector3(1, 1), false, UIWidget.Pivot.Top);
                    i_go            = i_sprite.gameObject;
                    obj.mDepthOffset.Add(new DepthInfo {Widget = i_sprite, Offset = 2});
                }
                else
                {
                    i_button        = Util.CreateImageButton(item.ID.ToString(), go, img_lib);
                    Util.SetImageButtonInfo(i_button, "null", "null", "null", config.Depth  + 2, new Vector3(0, -pos_y), new Vector3(1, 1));
                    Util.SetImageButtonMessage(i_button, obj, "OnItemClick", UIButtonMessage.Trigger.OnClick);
                    i_go            = i_button.gameObject;
                    evt.AddListener(item.ClickEvent);
                    obj.mDepthOffset.Add(new DepthInfo {Widget = i_button.GetComponent<UIWidget>(), Offset = 2});

                    var col = i_go.GetComponent<BoxCollider>() as BoxCollider;
                    col.enabled = false;

                    var dsv = i_go.AddComponent<UIDragScrollView>() as UIDragScrollView;
                    dsv.scrollView = obj.mScrollView;
                }

                // size accumulates this entry's height for the initial orientation and becomes its
                // collider size; cachedHeight gathers the per-orientation heights stored on the
                // ItemInfo.
                var size = Vector2.zero;
                var cachedHeight = Vector2.zero;

                ItemInfo info = null;
                // A header creates the ItemInfo here, so the loader coroutine fills and registers
                // this same instance.
                if (item.Header != null)
                {
                    var font_size   = (int)(item.Header.Size * obj.GetItemScaleRatio(config.InitOrientation));
                    var space_size  = item.DescSpacing * obj.GetItemScaleRatio(config.InitOrientation);

                    i_label         = Util.CreateLabel(GO_NAME_HEADER, i_go, res_font);

                    Util.SetLabelInfo(i_label, item.Header.Text, config.Depth, Vector3.zero, font_size, 0, 0, item.Header.Pivot);
                    Util.SetLabelColor(i_label, item.Header.Color);

                    size.y += font_size + space_size;
                    obj.mDepthOffset.Add(new DepthInfo {Widget = i_label, Offset = 0});
                    if (info == null)
                        info = new ItemInfo();

                    info.HeaderDefaultFontSize = item.Header.Size;
                    cachedHeight.x += (int)(item.Header.Size * obj.GetItemScaleRatio(ScreenOrientation.Portrait)) + item.DescSpacing * obj.GetItemScaleRatio(ScreenOrientation.Portrait);
                    cachedHeight.y += (int)(item.Header.Size * obj.GetItemScaleRatio(ScreenOrientation.LandscapeLeft)) + item.DescSpacing * obj.GetItemScaleRatio(ScreenOrientation.LandscapeLeft);
                }

                //add バナー事始め
                if (item is AtlasItem)
                {
                    var atlasItem = item as AtlasItem;
                    if (atlasItem != null)
                    {
                        // Images use depth offset 3, one above the entry sprite or button.
                        obj.StartCoroutine(obj.LoadImageAsync(i_go, atlasItem, info, -size.y, config.Depth, 3,
                            (_size, _info) =>
                            {
                                size += _size;
                                info = _info;
                                //ずれてたので修正
                                cachedHeight.x += _size.x * obj.GetItemScaleRatio(ScreenOrientation.Portrait);
                                cachedHeight.y += _size.y * obj.GetItemScaleRatio(ScreenOrientation.LandscapeLeft);
                            }));
                    }
                }
                else if (item is BannerItem)
                {
                    var bannerItem = item as BannerItem;
                    if (bannerItem != null)
                    {
                        obj.StartCoroutine(obj.LoadBannerAsync(i_go, bannerItem, info, -size.y, config.Depth, 3,
                            (_size, _info) =>
                            {
                                size += _size;
                                info = _info;
                                //ずれてたので修正
                                cachedHeight.x += _size.x * obj.GetItemScaleRatio(ScreenOrientation.Portrait);
                                cachedHeight.y += _size.y * obj.GetItemScaleRatio(ScreenOrientation.LandscapeLeft);
                            }));
                    }
                }
                
                // The footer label is placed below the accumulated height plus one scaled
                // DescSpacing.
                if (item.Footer != null)
                {
                    size.y          += item.DescSpacing * obj.GetItemScaleRatio(config.InitOrientation);

                    var font_size    = (int)(item.Footer.Size * obj.GetItemScaleRatio(config.InitOrientation));

                    i_label          = Util.CreateLabel(GO_NAME_FOOTER, i_go, res_font);
                    Util.SetLabelInfo(i_label, item.Footer.Text, config.Depth, new Vector3(0, -size.y), font_size, 0, 0, item.Footer.Pivot);
                    Util.SetLabelColor(i_label, item.Footer.Color);

                    size.y += font_size;
                    obj.mDepthOffset.Add(new DepthInfo {Widget = i_label, Offset = 0});
                    if (info == null)
                        info = new ItemInfo();

                    info.FooterDefaultFontSize = item.Footer.Size;
                    cachedHeight.x += (int)(item.Footer.Size * obj.GetItemScaleRatio(ScreenOrientation.Portrait)) + item.DescSpacing * obj.GetItemScaleRatio(ScreenOrientation.Portrait);
                    cachedHeight.y += (int)(item.Footer.Size * obj.GetItemScaleRatio(ScreenOrientation.LandscapeLeft)) + item.DescSpacing * obj.GetItemScaleRatio(ScreenOrientation.LandscapeLeft);
                }
                pos_y += size.y;

                // IndexOf skips entries the loader never registered; for registered entries, the
                // combined cached heights and the spacing flag are written onto the entry
                // LateUpdate will use.
                if (info != null && obj.mInfo != null)
                {
                    var nIndex = obj.mInfo.IndexOf(info);
                    if (0 <= nIndex && nIndex < obj.mInfo.Count)
                    {
                        // 縦だけ
                        obj.mInfo[nIndex].CachedHeight          = cachedHeight;
                        obj.mInfo[nIndex].IgnoreNextSpacing     = item.IgnoreNextSpacing;
                    }
                }

                // This initial collider size is replaced when LateUpdate next remeasures the
                // entry.
                var collider    = i_go.GetComponent<BoxCollider>();
                if (collider)
                    collider.size = size;

                // Every entry is recorded, including plain sprites whose event has no listeners;
                // only buttons send OnItemClick.
                obj.mClickEventTarget.Add(i_go, new ClickEventArgs {Event = evt, Param = item.ClickEventParam});

                // Spacing here is unscaled, while LateUpdate scales it by the orientation's ratio.
                if (item.IgnoreNextSpacing == false)
                    pos_y += config.Spacing;
            }
        }

        //スクロールバー
        obj.mScrollBar = Util.CreateGameObject("Scroll", config.Parent).AddComponent<UIScrollBar>() as UIScrollBar;
        obj.ScrollValue = config.InitScrollValue;
        obj.mScrollView.verticalScrollBar = obj.mScrollBar;

        return obj;
    }

    /// <summary>
    /// Returns, and caches per orientation, the usable width for laying out entries in orientation
    /// o. Portrait keeps 95% of the base width and landscape keeps 75% of 95%. Only the four
    /// portrait and landscape values get an entry, and mOrientation at the first call for each o
    /// fixes which screen axis is used.
    /// </summary>
    private float GetViewWidth(ScreenOrientation o)
    {
        if (mViewWidth == null)
            mViewWidth = new Dictionary<ScreenOrientation, float>();

        if (!mViewWidth.ContainsKey(o))
        {
            var screenSize = Util.LogScreenSize();
            var viewWidth = screenSize.x;

            // On non-wide screens the logical screen width is used when o is in the same
            // orientation family as mOrientation, and the screen height otherwise.
            if (!Util.IsWideScreen())
            {
                switch (o)
                {
                    case ScreenOrientation.Portrait:
                    case ScreenOrientation.PortraitUpsideDown:
                        {
                            switch (mOrientation)
                            {
                                case ScreenOrientation.Portrait:
                                case ScreenOrientation.PortraitUpsideDown:
                                    {
                                        viewWidth = screenSize.x;
                                    }
                                    break;
                                case ScreenOrientation.LandscapeLeft:
                                case ScreenOrientation.LandscapeRight:
                                    {
                                        viewWidth = screenSize.y;
                                    }
                                    break;
                            }
                        }
                        break;
                    case ScreenOrientation.LandscapeLeft:
                    case ScreenOrientation.LandscapeRight:
                        {
                            switch (mOrientation)
                            {
                                case ScreenOrientation.Portrait:
                                case ScreenOrientation.PortraitUpsideDown:
                                    {
                                        viewWidth = screenSize.y;
                                    }
                                    break;
                                case ScreenOrientation.LandscapeLeft:
                                case ScreenOrientation.LandscapeRight:
                                    {
                                        viewWidth = screenSize.x;
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            else
            {
                // On wide screens the width is the distance between the top-left and bottom-right
                // anchor positions computed from the root's manual size, measured along x when o
                // matches the current family and along y otherwise.
                var leftBottom = UIChildAnchor.CalculateLocalPos(SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualHeight, SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualWidth, UIAnchor.Side.TopLeft, mOrientation);
                var rightTop = UIChildAnchor.CalculateLocalPos(SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualHeight, SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualWidth, UIAnchor.Side.BottomRight, mOrientation);

                switch (o)
                {
                    case ScreenOrientation.Portrait:
                    case ScreenOrientation.PortraitUpsideDown:
                        {
                            switch (mOrientation)
                            {
                                case ScreenOrientation.Portrait:
                                case ScreenOrientation.PortraitUpsideDown:
                                    {
                                        viewWidth = Mathf.Abs(leftBottom.x) + Mathf.Abs(rightTop.x);
                                    }
                                    break;
                                case ScreenOrientation.LandscapeLeft:
                                case ScreenOrientation.LandscapeRight:
                                    {
                                        viewWidth = Mathf.Abs(leftBottom.y) + Mathf.Abs(rightTop.y);
                                    }
                                    break;
                            }
                        }
                        break;
                    case ScreenOrientation.LandscapeLeft:
                    case ScreenOrientation.LandscapeRight:
                        {
                            switch (mOrientation)
                            {
                                case ScreenOrientation.Portrait:
                                case ScreenOrientation.PortraitUpsideDown:
                                    {
                                        viewWidth = Mathf.Abs(leftBottom.y) + Mathf.Abs(rightTop.y);
                                    }
                                    break;
                                case ScreenOrientation.LandscapeLeft:
                                case ScreenOrientation.LandscapeRight:
                                    {
                                        viewWidth = Mathf.Abs(leftBottom.x) + Mathf.Abs(rightTop.x);
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }

            // For a base width of 1000, portrait stores 950 and landscape stores (500 + 250) ×
            // 0.95 = 712.5.
            switch (o)
            {
                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    {
                        mViewWidth.Add(o, viewWidth * 0.95f);
                    }
                    break;
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    {
                        mViewWidth.Add(o, (viewWidth * 0.5f + viewWidth * 0.25f) * 0.95f);
                    }
                    break;
            }
        }

        return mViewWidth[o];
    }

    /// <summary>
    /// Ratio from unscaled item sizes to screen units: the view width divided by mTextureMaxWidth,
    /// cached per orientation. A 950 portrait width with mTextureMaxWidth 500 gives 1.9.
    /// mTextureMaxWidth must be positive for a finite ratio, and must be set before the first call
    /// since the cache is never cleared.
    /// </summary>
    private float GetItemScaleRatio(ScreenOrientation o)
    {
        if (mItemScaleRatio == null)
            mItemScaleRatio = new Dictionary<ScreenOrientation, float>();

        if (!mItemScaleRatio.ContainsKey(o))
        {
            var viewWidth = GetViewWidth(o);
            mItemScaleRatio.Add(o, (viewWidth / mTextureMaxWidth));
        }

        return mItemScaleRatio[o];
    }

    /// <summary>
    /// Registers the entry in mInfo at once, reports its configured size to Make through
    /// on_finished, then polls each frame for this entry's banner under its URL in mLinkBanner. A
    /// delivered texture becomes a top-pivoted UITexture at pos_y and marks the entry loaded and
    /// changed; a null texture marks it loaded without an image. Both outcomes decrement
    /// mLoadingBannerCount.
    /// </summary>
    IEnumerator LoadBannerAsync(GameObject parent, BannerItem info, ItemInfo item, float pos_y, int depth, int depth_offset, UnityEngine.Events.UnityAction<Vector2, ItemInfo> on_finished)
    {
        // Without a parent or config nothing is placed. Make receives the configured size with a
        // null info, and no entry is registered for this item.
        if (!parent || info == null)
        {
            if (on_finished != null)
                on_finished(info != null && info.ImageSize != null ? new Vector2(info.ImageSize.x, info.ImageSize.y) : Vector2.zero, null);
            yield break;
        }

        if (item == null)
            item = new ItemInfo();

        item.IsLoaded               = false;
        item.Config                 = info;
        item.BannerURL              = info.BannerURL;
        item.BannerFileName         = info.FileName;
        item.Item                   = parent;
        item.CachedImageSize        = info.ImageSize != null ? info.ImageSize : new IntVector2(0, 0);

        mInfo.Add(item);

        var size = info.ImageSize != null ? info.ImageSize : new IntVector2(0, 0);
        var isFirstLoop = true;

        // Wraps on_finished so it fires at most once, on the first pass through the loop, whether
        // the banner has already arrived or is still pending.
        Action fnFirstLoopEvent = () =>
        {
            if (isFirstLoop)
            {
                isFirstLoop = false;
                if (on_finished != null)
                {
                    on_finished(new Vector2(size.x, size.y), item);
                }
            }
        };

        while (true)
        {
            // Waits until the request listener has stored at least one banner for this URL.
            for (; mLinkBanner == null || !mLinkBanner.ContainsKey(info.BannerURL); )
            {
                fnFirstLoopEvent();
                yield return null;
            }

            // Banners are matched by param, which NETWORK_00 filled with Config.ID. While no match
            // exists, the loop yields and retries.
            var bnrInfo = mLinkBanner[info.BannerURL].FirstOrDefault(n => n.param == info.ID);

            if (bnrInfo != null && bnrInfo.banner != null)
            {
                var scale = GetItemScaleRatio(mOrientation);
                var bannerSize = new IntVector2(bnrInfo.banner.width, bnrInfo.banner.height);
                var texture = Util.CreateGameObject(GO_NAME_IMAGE, parent).AddComponent<UITexture>();
                texture.depth = depth + depth_offset;
                texture.mainTexture = bnrInfo.banner;
                // Shown at the current orientation's scale; LateUpdate later resizes it from the
                // unscaled CachedImageSize.
                texture.SetDimensions((int)(bannerSize.x * scale), (int)(bannerSize.y * scale));
                texture.pivot = UIWidget.Pivot.Top;

                texture.transform.SetLocalPositionY(pos_y);

                mDepthOffset.Add(new DepthInfo { Widget = texture, Offset = depth_offset });

                var idx = mInfo.IndexOf(item);
                if (0 <= idx && idx < mInfo.Count)
                {
                    var pScale = GetItemScaleRatio(ScreenOrientation.Portrait);
                    var lScale = GetItemScaleRatio(ScreenOrientation.LandscapeRight);

                    mInfo[idx].IsLoaded = true;
                    mInfo[idx].IsChanged = true;
                    // Cached heights use the portrait and landscape ratios. Both landscape
                    // orientations share one ratio because GetViewWidth computes them alike.
                    mInfo[idx].CachedHeight = new Vector2(bnrInfo.banner.height * pScale, bnrInfo.banner.height * lScale);
                    mInfo[idx].CachedImageSize = new IntVector2(bannerSize.x, bannerSize.y);
                    mInfo[idx].Image = texture.transform;

                    if (mInfo[idx].Config != null &&
                        mInfo[idx].Config.Inner != null)
                    {
                        // Only an empty Inner child is made here. Since IsChanged is set,
                        // LateUpdate adds the label on its next pass.
                        Util.CreateGameObject(GO_NAME_INNER, texture.gameObject);
                    }
                }

                MightUpdateCollider = true;
                mLoadingBannerCount--;
                fnFirstLoopEvent();

                break;
            }

            // When a banner failed to load, the entry is marked loaded without an image and the
            // counter is decremented, so the list can still reach MAIN.
            if (bnrInfo != null && bnrInfo.banner == null)
            {
                // 画像のロードに失敗したっぽい
                item.IsLoaded = true;
                mLoadingBannerCount--;
                break;
            }

            fnFirstLoopEvent();
            yield return null;
        }
    }

    /// <summary>
    /// Places an atlas sprite for the entry. If the atlas is already loaded, the sliced sprite and
    /// any inner label are built immediately and the entry registers as loaded. Otherwise loading
    /// starts, the entry registers unloaded with the configured ImageSize, and the coroutine polls
    /// until the load is done before creating the sprite. In both cases on_finished runs before the
    /// first yield.
    /// </summary>
    IEnumerator LoadImageAsync(GameObject parent, AtlasItem info, ItemInfo item, float pos_y, int depth, int depth_offset, UnityEngine.Events.UnityAction<Vector2, ItemInfo> on_finished)
    {
        bool is_async     = false;
        var  height       = 0;
        var  width        = 0;
        ResImage img      = null;

        if (parent && info != null)
        {
            var is_loaded_sync = false;
            if (ResourceManager.IsLoaded(info.AtlasName))
            {
                img = ResourceManager.LoadImage(info.AtlasName);
                if (img != null &&
                    img.Image != null)
                {
                    var sprite = Util.CreateSprite(GO_NAME_IMAGE, parent, img.Image);
                    Util.SetSpriteInfo(sprite, info.FileName, depth + depth_offset, new Vector3(0.0f, pos_y), new Vector3(1, 1), false, UIWidget.Pivot.Top);
                    // The sliced type lets the sprite stretch to the sizes LateUpdate sets while
                    // keeping its borders intact.
                    sprite.type = UIBasicSprite.Type.Sliced;

                    mDepthOffset.Add(new DepthInfo {Widget = sprite, Offset = depth_offset});

                    if (item == null)
                        item = new ItemInfo();
                    item.IsLoaded               = true;
                    item.Item                   = parent;
                    item.Config                 = info;
                    item.CachedImageSize        = new IntVector2(sprite.width, sprite.height);
                    item.Image                  = sprite.transform;
                    // For atlas entries, the inner text decides the image height during layout.
                    item.FlexibleImageSizeByInnerText = true;

                    var childTransform = sprite.transform.Find(GO_NAME_INNER);
                    if (childTransform == null)
                    {
                        childTransform = Util.CreateGameObject(GO_NAME_INNER, sprite.transform.gameObject).transform;
                    }

                    if (info.Inner != null &&
                        childTransform &&
                        sprite)
                    {
                        var inner   = info.Inner;

                        var label   = childTransform.GetComponent<UILabel>();
                        if (!label)
                        {
                            label = childTransform.gameObject.AddComponent<UILabel>();
                            label.bitmapFont = GameMain.LoadFont();
                            // The label starts 10 plus half the font size below its configured
                            // position, then is anchored inside the sprite with the same insets
                            // LateUpdate uses.
                            Util.SetLabelInfo(label, inner.Text, sprite.depth + 1, inner.Position - new Vector3(0,10 + (inner.Size *0.5f)), inner.Size, 0, 0, inner.Pivot);
                            Util.SetLabelColor(label, inner.Color);

                            var h = label.height;

                            label.SetAnchor(item.Image.gameObject);
                            label.leftAnchor.relative = 0.0f;
                            label.rightAnchor.relative = 1.0f;
                            label.bottomAnchor.relative = 0.0f;
                            label.topAnchor.relative = 1.0f;
                            label.leftAnchor.absolute = ATLAS_HEIGHT_OFFSET;
                            label.rightAnchor.absolute = -20;
                            label.bottomAnchor.absolute = 10;
                            label.topAnchor.absolute = -10;
                            label.UpdateAnchors();

                            mDepthOffset.Add(new DepthInfo { Widget = label, Offset = depth_offset + 1});
                            // The unscaled image size becomes the maximum texture width by the
                            // label height, so the sprite is sized around the text.
                            item.CachedImageSize = new IntVector2(mTextureMaxWidth, h);
                        }
                    }

                    MightUpdateCollider = true;
                    height = sprite.height;
                    width = sprite.width;
                    is_loaded_sync = true;
                }
            }

            // On the asynchronous path, the configured ImageSize is used for layout until the real
            // sprite exists.
            if (!is_loaded_sync)
            {
                img = ResourceManager.LoadImageAsync(info.AtlasName, false);
                height = info.ImageSize != null ? info.ImageSize.y : 0;
                width = info.ImageSize != null ? info.ImageSize.x : 0;
                is_async = true;

                if (item == null)
                    item = new ItemInfo();
                item.IsLoaded               = false;
                item.Item                   = parent;
                item.Config                 = info;
                item.CachedImageSize        = new IntVector2(width, height);
                item.FlexibleImageSizeByInnerText = true;
            }
        }

        // item is null only when parent or info is missing and no ItemInfo was passed in; such an
        // entry is not registered.
        if (item != null)
            mInfo.Add(item);

        if (on_finished != null)
            on_finished(new Vector2(width, height), item);

        if (is_async)
        {
            // Polls once per frame. If the load never reaches DONE, the entry stays unloaded and
            // the list stays busy.
            while (img.LoadState != ResourceInstance.LOADSTATE.DONE)
                yield return null;

            var sprite = Util.CreateSprite(GO_NAME_IMAGE, parent, img.Image);
            Util.SetSpriteInfo(sprite, info.FileName, depth, new Vector3(0.0f, pos_y), new Vector3(1, 1), false, UIWidget.Pivot.Top);
            sprite.type = UIBasicSprite.Type.Sliced;

            mDepthOffset.Add(new DepthInfo {Widget = sprite, Offset = depth_offset});
            // Marking the registered entry changed and setting MightUpdateCollider makes
            // LateUpdate resize the sprite and add any inner label to the new Inner child.
            var idx = mInfo.IndexOf(item);
            if (0 <= idx && idx < mInfo.Count)
            {
                mInfo[idx].IsLoaded = true;
                mInfo[idx].IsChanged = true;
                mInfo[idx].CachedImageSize = new IntVector2(sprite.width, sprite.height);
                mInfo[idx].Image = sprite.transform;

                if (mInfo[idx].Config != null &&
                    mInfo[idx].Config.Inner != null)
                {
                    Util.CreateGameObject(GO_NAME_INNER, sprite.gameObject);
                }
            }
            MightUpdateCollider = true;
        }
    }

    /// <summary>
    /// Unloads any atlases reserved for unloading, drops all per-entry bookkeeping, and clears each
    /// banner request through LinkBannerManager before discarding it.
    /// </summary>
    private void OnDestroy()
    {
        if (mReserveUnloadAtlasName != null)
        {
            foreach (var n in mReserveUnloadAtlasName)
            {
                ResourceManager.UnloadImage(n);
            }
            mReserveUnloadAtlasName.Clear();
            mReserveUnloadAtlasName = null;
        }

        if (mInfo != null)
        {
            mInfo.Clear();
        }
        mInfo = null;

        if (mDepthOffset != null)
        {
            mDepthOffset.Clear();
        }
        mDepthOffset = null;

        if (mClickEventTarget != null)
        {
            mClickEventTarget.Clear();
        }
        mClickEventTarget = null;

        if (mConnectedBannerBaseURL != null)
        {
            mConnectedBannerBaseURL.Clear();
        }
        mConnectedBannerBaseURL = null;
        
        mDragger = null;
        mScrollView = null;

        if (mLinkBanner != null)
        {
            var keys = mLinkBanner.Keys.ToArray();
            foreach (var key in keys)
            {
                mLinkBanner[key] = null;
            }

            mLinkBanner.Clear();
        }
        mLinkBanner = null;

        if (mLinkBannerReq != null)
        {
            var keys = mLinkBannerReq.Keys.ToArray();
            foreach (var key in keys)
            {
                LinkBannerManager.Instance.ClearLinkBanner(mLinkBannerReq[key]);
                mLinkBannerReq[key] = null;
            }

            mLinkBannerReq.Clear();
        }
        mLinkBannerReq = null;
    }

    /// <summary>
    /// Receives the clicked button's GameObject through the button message set up in Make. Nothing
    /// happens while the list is still loading or if the object was not registered by Make.
    /// </summary>
    private void OnItemClick(GameObject go)
    {
        if (IsBusy)
            return;

        if (mClickEventTarget == null || !mClickEventTarget.ContainsKey(go))
            return;
        if (mClickEventTarget.ContainsKey(go) &&
            mClickEventTarget[go] != null &&
            mClickEventTarget[go].Event != null)
        {
            mClickEventTarget[go].Event.Invoke(mClickEventTarget[go].Param);
        }
    }

    /// <summary>
    /// INIT waits for loads, NETWORK_00 issues one banner request and returns to INIT, and MAIN is
    /// the idle state in which clicks are accepted.
    /// </summary>
    enum STATE
    {
        INIT = 0,
        MAIN,
        NETWORK_00,
    }
    /// <summary>
    /// Orientation family used to key the saved scroll positions.
    /// </summary>
    enum SimpleOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    private bool                        mIsLayoutChanged;
    /// <summary>
    /// Per-orientation caches filled on first use and never cleared, so a later change in screen
    /// size does not alter values already computed.
    /// </summary>
    private Dictionary<ScreenOrientation,float> mViewWidth = new Dictionary<ScreenOrientation, float>();
    private Dictionary<ScreenOrientation, float> mItemScaleRatio = new Dictionary<ScreenOrientation, float>();
    /// <summary>
    /// Make always overwrites this from the config, so the value 500 applies only to instances not
    /// created through Make.
    /// </summary>
    int mTextureMaxWidth = 500;
}

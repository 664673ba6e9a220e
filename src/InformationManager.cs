using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public sealed class InformationManager: MonoBehaviour
{
    // 取得するJSONタグ名定義
    public sealed class Info
    {
        public Info()
        {
            Data = new List<DataInfo>();
        }

        public bool IsAdjusted
        {
            get;
            private set;
        }

        [MiniJSONAlias("data")]
        public List<DataInfo> Data
        {
            get;
            set;
        }

        [MiniJSONAlias("auto_notice")]
        public NoticeConstruct NoticeConstructParam
        {
            get;
            set;
        }

        public void AdjustData()
        {
            if (IsAdjusted || Data == null)
            {
                return;
            }

            long unixTime = (long)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTimeUtil.Now());
            long latestTime = 0;

            if (Data.Any(n => n != null && unixTime >= n.StartTime))
            {
                latestTime = Data.Where(n => n != null && unixTime >= n.StartTime).Max(n => n.StartTime);
            }

            if (latestTime == 0)
            {
                IsAdjusted = true;
                return;
            }

            DataInfo value = Data.FirstOrDefault(n => n.StartTime == latestTime);

            if (value == null)
            {
                IsAdjusted = true;
                return;
            }

            // 値の修正処理
            System.DateTime defaultTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
            System.DateTime latestDate = defaultTime.AddSeconds(value.StartTime).ToLocalTime();
            Queue<DataInfo> dataQueue = new Queue<DataInfo>();
            DataInfo old = Data.Where(n => n.StartTime < latestTime)
                               .OrderBy(n => n.StartTime)
                               .FirstOrDefault();

            if (old != null)
            while (old != value)
            {
                dataQueue.Enqueue(old.Clone());
                old = Data.Where(n => n.StartTime > old.StartTime)
                          .OrderBy(n => n.StartTime)
                          .FirstOrDefault();
            }
            dataQueue.Enqueue(value.Clone());

            System.DateTime tomorrowDate = DateTimeUtil.Now();

            tomorrowDate = new System.DateTime(tomorrowDate.Year, tomorrowDate.Month, tomorrowDate.Day, 0, 0, 0);

            double startTimeTomorrow = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(tomorrowDate);

            //　カウント切り替え補正
            if (latestTime < startTimeTomorrow)
            {
                DataInfo dataCopy = value.Clone();

                latestDate = defaultTime.AddSeconds(startTimeTomorrow).ToLocalTime();

                dataCopy.StartTime = (long)startTimeTomorrow;
                dataCopy.Android.Main.Count = 0;
                dataCopy.iOS.Main.Count = 0;

                dataQueue.Enqueue(dataCopy.Clone());
                value = dataCopy;
            }

            DataInfo last = Data.OrderBy(n => n.StartTime).LastOrDefault();

            while (value.StartTime < last.StartTime)
            {
                DataInfo next = Data.Where(n => n.StartTime > value.StartTime)
                                    .OrderBy(n => n.StartTime)
                                    .FirstOrDefault();
                System.DateTime nextDate = defaultTime.AddSeconds(next.StartTime).ToLocalTime();

                if (nextDate.Day == latestDate.Day || nextDate.Hour == 0 && nextDate.Minute == 0 && nextDate.Second == 0)
                {
                    latestDate = nextDate;
                    dataQueue.Enqueue(next.Clone());
                    value = next;
                }
                else
                {
                    DataInfo dataCopy = value.Clone();

                    latestDate = defaultTime.AddSeconds(value.StartTime).ToLocalTime().AddDays(1);
                    latestDate = new System.DateTime(latestDate.Year, latestDate.Month, latestDate.Day, 0, 0, 0);

                    dataCopy.StartTime = (long)(latestDate.ToUniversalTime() - defaultTime).TotalSeconds;
                    dataCopy.Android.Main.Count = 0;
                    dataCopy.iOS.Main.Count = 0;

                    dataQueue.Enqueue(dataCopy.Clone());
                    value = dataCopy;
                }
            }

            Data = dataQueue.ToList();

            IsAdjusted = true;
        }

        public sealed class DataInfo: ICloneable
        {
            public DataInfo()
            {
                Android = iOS = new Os();
            }

            // ICloneableの実装
            object ICloneable.Clone()
            {
                return this.Clone();
            }

            [MiniJSONAlias("start")]
            public long StartTime
            {
                get;
                set;
            }

            [MiniJSONAlias("ad")]
            public Os Android
            {
                get;
                set;
            }

            [MiniJSONAlias("ios")]
            public Os iOS
            {
                get;
                set;
            }

            // ここは実行端末のOSによって変動する
            Os OS
            {
                get
                {
                    #if UNITY_EDITOR
                    return Android;
                    #else
                    #if UNITY_ANDROID
                    return Android;
                    #elif UNITY_IPHONE
                    return iOS;
                    #else
                    return Android;
                    #endif
                    #endif
                }
            }

            public Os.MainInfo Main
            {
                get { return OS == null ? null : OS.Main; }
            }

            public Os.AdvInfo Adv
            {
                get { return OS == null ? null : OS.Adv; }
            }

            public bool IsOptimized
            {
                get;
                private set;
            }

            public DataInfo Clone()
            {
                DataInfo copy = this.MemberwiseClone() as DataInfo;

                copy.Android = Android.Clone();
                copy.iOS = iOS.Clone();
                return copy;
            }

            // カウント詐称対応
            public void Optimize()
            {
                if (IsOptimized || Main == null)
                {
                    return;
                }

                var dt = DateTimeUtil.UnixTimeStampToDateTime(StartTime, true);
                var dtsb = new System.Text.StringBuilder(dt.Year.ToString("0000"));
                dtsb.Append(dt.Month.ToString("00"));
                dtsb.Append(dt.Day.ToString("00"));
                dtsb.Append(Main.Count);
                var opt_str = dtsb.ToString();
                var opt_id = 0;

                Main.Count = int.TryParse(opt_str, out opt_id) ? opt_id : 0;

                IsOptimized = true;
            }

            public sealed class Os: ICloneable
            {
                public Os()
                {
                    Main = new MainInfo();
                    Adv = new AdvInfo();
                }

                // ICloneableの実装
                object ICloneable.Clone()
                {
                    return this.Clone();
                }

                [MiniJSONAlias("main_info")]
                public MainInfo Main
                {
                    get;
                    set;
                }

                [MiniJSONAlias("adv_info")]
                public AdvInfo Adv
                {
                    get;
                    set;
                }

                public Os Clone()
                {
                    Os copy = this.MemberwiseClone() as Os;

                    copy.Main = Main.Clone();
                    copy.Adv = Adv.Clone();
                    return copy;
                }

                public class MainInfo: ICloneable
                {
                    public MainInfo()
                    {
                        URL = new List<string>();
                    }

                    // ICloneableの実装
                    object ICloneable.Clone()
                    {
                        return this.Clone();
                    }

                    [MiniJSONAlias("info_cnt")]
                    public int Count
                    {
                        get;
                        set;
                    }

                    [MiniJSONAlias("info_url")]
                    public List<string> URL
                    {
                        get;
                        set;
                    }

                    public MainInfo Clone()
                    {
                        MainInfo copy = this.MemberwiseClone() as MainInfo;
                        string[] wk = new string[this.URL.Count];

                        this.URL.CopyTo(wk);
                        copy.URL = wk.ToList();
                        return copy;
                    }
                }

                public sealed class AdvInfo: MainInfo, ICloneable
                {
                    public AdvInfo()
                    {
                    }

                    // ICloneableの実装
                    object ICloneable.Clone()
                    {
                        return this.Clone();
                    }

                    [MiniJSONAlias("info_hide")]
                    public int Hide
                    {
                        get;
                        set;
                    }

                    public bool IsHide
                    {
                        get { return Hide == 1; }
                    }

                    public new AdvInfo Clone()
                    {
                        AdvInfo copy = this.MemberwiseClone() as AdvInfo;
                        string[] wk = new string[this.URL.Count];

                        this.URL.CopyTo(wk);
                        copy.URL = wk.ToList();
                        return copy;
                    }
                }
            }
        }

        // 自動通知テクスチャアトラス群構成データ
        public sealed class NoticeConstruct
        {
            // テクスチャ情報
            public sealed class ForceGashaLBInfo
            {
                [MiniJSONAlias("group")]
                public int GroupID
                {
                    get;
                    set;
                }

                [MiniJSONAlias("atlas")]
                public string Atlas
                {
                    get;
                    set;
                }

                [MiniJSONAlias("filename")]
                public string FileName
                {
                    get;
                    set;
                }
            }

            [MiniJSONAlias("base_url")]
            public string BaseURL
            {
                get;
                set;
            }

            [MiniJSONAlias("tex_max_width")]
            public int TextureMaxWidth
            {
                get;
                set;
            }

            [MiniJSONAlias("page_separate")]
            public int PageSeparate
            {
                get;
                set;
            }

            [MiniJSONAlias("max_page")]
            public int MaxPage
            {
                get;
                set;
            }

            // アップデート情報
            [MiniJSONAlias("update")]
            public BannerInfo Update
            {
                get;
                set;
            }

            // 本家開催イベント開催中
            [MiniJSONAlias("open_ev")]
            public BannerInfo OpenMainEvent
            {
                get;
                set;
            }

            // 期間限定ガシャ販売中
            [MiniJSONAlias("gasha")]
            public BannerInfo SaleSpecialGasha
            {
                get;
                set;
            }

            // ポイント交換開催中
            [MiniJSONAlias("open_point")]
            public BannerInfo OpenAdvPoint
            {
                get;
                set;
            }

            // 本家開催イベント募集開始
            [MiniJSONAlias("event_notice")]
            public BannerInfo NoticeMainEvent
            {
                get;
                set;
            }

            // ポイント交換募集開始
            [MiniJSONAlias("point_notice")]
            public BannerInfo NoticeAdvPoint
            {
                get;
                set;
            }

            // 新マップ解放
            [MiniJSONAlias("new_map")]
            public BannerInfo OpenNewMainMap
            {
                get;
                set;
            }

            // セットアイテム販売（特価）
            [MiniJSONAlias("sale_rcmd")]
            public BannerInfo SaleRecommendSet
            {
                get;
                set;
            }

            // セットアイテム販売
            [MiniJSONAlias("sale_no_rcmd")]
            public BannerInfo SaleNonRecommendSet
            {
                get;
                set;
            }

            // シリーズキャンペーン開催中
            [MiniJSONAlias("open_sc")]
            public BannerInfo OpenSeriesCampaign
            {
                get;
                set;
            }

            // デイリーチャレンジ解放
            [MiniJSONAlias("open_dc")]
            public BannerInfo OpenDailyChallenge
            {
                get;
                set;
            }

            // メッセージカードリクエスト
            [MiniJSONAlias("message_card")]
            public BannerInfo TakeMessageCard
            {
                get;
                set;
            }

            // ゲリラライブ
            [MiniJSONAlias("guerrilla")]
            public BannerInfo Guerrilla
            {
                get;
                set;
            }

            // トロフィー交換中
            [MiniJSONAlias("trophyexchange")]
            public BannerInfo TrophyExchange
            {
                get;
                set;
            }

            // 無限の心
            [MiniJSONAlias("mugen_heart")]
            public BannerInfo MugenHeart
            {
                get;
                set;
            }

            // 過去イベント
            [MiniJSONAlias("old_event")]
            public BannerInfo OldEvent
            {
                get;
                set;
            }

            // 特殊通知列
            [MiniJSONAlias("Unique")]
            public List<UniqueBannerInfo> Unique
            {
                get;
                set;
            }

            [MiniJSONAlias("gacha_lb")]
            public List<ForceGashaLBInfo> GashaLinkBanner
            {
                get;
                set;
            }

            public int EnableInfoCount
            {
                get
                {
                    List<BannerInfo> chk = new List<BannerInfo>();

                    foreach (InfoType value in Enum.GetValues(typeof(InfoType)))
                    {
                        chk.Add(GetBannerInfo(value));
                    }
                    return chk == null || chk.Count == 0 ? 0 : chk.Count(n => n != null);
                }
            }

            public enum InfoType
            {
                Update,
                OpenMainEvent,
                SaleSpecialGasha,
                OpenAdvPoint,
                NoticeMainEvent,
                NoticeAdvPoint,
                OpenNewMainMap,
                SaleRecommendSet,
                SaleNonRecommendSet,
                OpenSeriesCampaign,
                OpenDailyChallenge,
                TakeMessageCard,
                Guerrilla,
                TrophyExchange,
                MugenHeart,
                OldEvent
            }

            public BannerInfo GetBannerInfo(InfoType type)
            {
                switch (type)
                {
                    case InfoType.Update:
                        return Update;

                    case InfoType.OpenMainEvent:
                        return OpenMainEvent;

                    case InfoType.SaleSpecialGasha:
                        return SaleSpecialGasha;

                    case InfoType.OpenAdvPoint:
                        return OpenAdvPoint;

                    case InfoType.NoticeMainEvent:
                        return NoticeMainEvent;

                    case InfoType.NoticeAdvPoint:
                        return NoticeAdvPoint;

                    case InfoType.OpenNewMainMap:
                        return OpenNewMainMap;

                    case InfoType.SaleRecommendSet:
                        return SaleRecommendSet;

                    case InfoType.SaleNonRecommendSet:
                        return SaleNonRecommendSet;

                    case InfoType.OpenSeriesCampaign:
                        return OpenSeriesCampaign;

                    case InfoType.OpenDailyChallenge:
                        return OpenDailyChallenge;

                    case InfoType.TakeMessageCard:
                        return TakeMessageCard;

                    case InfoType.Guerrilla:
                        return Guerrilla;

                    case InfoType.TrophyExchange:
                        return TrophyExchange;

                    case InfoType.MugenHeart:
                        return MugenHeart;

                    case InfoType.OldEvent:
                        return OldEvent;

                    default:
                        return null;
                }
            }

            public class BannerInfo
            {
                /* 数値の意味はサーバー側の定義による
                 * "0" は常にhiddenにするので実質使わないかもしれないが
                 * "2と1"の差は作成途中で使用する場合があるので必要
                */
                [MiniJSONAlias("show")]
                public int ShowFlag
                {
                    get;
                    set;
                }

                [MiniJSONAlias("group")]
                public int Group
                {
                    get;
                    set;
                }

                [MiniJSONAlias("priority")]
                public int Priority
                {
                    get;
                    set;
                }

                [MiniJSONAlias("body")]
                public ImageInfo Body
                {
                    get;
                    set;
                }

                [MiniJSONAlias("header")]
                public ImageInfo Header
                {
                    get;
                    set;
                }

                [MiniJSONAlias("footer")]
                public ImageInfo Footer
                {
                    get;
                    set;
                }

                [MiniJSONAlias("spawn")]
                public int WebViewSpawn
                {
                    get;
                    set;
                }

                [MiniJSONAlias("ex_url")]
                public string WebViewURL
                {
                    get;
                    set;
                }

                [MiniJSONAlias("exclude")]
                public List<int> Exclude
                {
                    get;
                    set;
                }

                // 常時表示処理
                public bool IsForceShow
                {
                    get { return ShowFlag >= 2; }
                }

                // 常時非表示処理
                public bool IsForceHide
                {
                    get { return ShowFlag <= 0; }
                }

                public bool IsExternalSpawnURL
                {
                    get { return WebViewSpawn != 0; }
                }

                public bool ContainsExclude(int value)
                {
                    return Exclude == null ? false : Exclude.Contains(value);
                }

                // テクスチャ情報
                public sealed class ImageInfo
                {
                    [MiniJSONAlias("atlas")]
                    public string Atlas
                    {
                        get;
                        set;
                    }

                    [MiniJSONAlias("filename")]
                    public string FileName
                    {
                        get;
                        set;
                    }

                    // LocalizationFile用キー
                    [MiniJSONAlias("text_key")]
                    public string TextKey
                    {
                        get;
                        set;
                    }
                }
            }

            // 固有通知情報(サーバから取得)
            public sealed class UniqueBannerInfo: BannerInfo
            {
                [MiniJSONAlias("start")]
                public long StartUnixTime
                {
                    get;
                    set;
                }

                [MiniJSONAlias("end")]
                public long EndUnixTime
                {
                    get;
                    set;
                }

                [MiniJSONAlias("force")]
                public ForceInfo Force
                {
                    get;
                    set;
                }

                public bool UseTime
                {
                    get { return StartUnixTime == 0 && EndUnixTime == 0; }
                }

                public DateTime StartTime
                {
                    get { return DateTimeUtil.UnixTimeStampToDateTime(StartUnixTime, false).ToLocalTime(); }
                }

                public DateTime EndTime
                {
                    get { return DateTimeUtil.UnixTimeStampToDateTime(EndUnixTime, false).ToLocalTime(); }
                }

                public bool InTime
                {
                    get
                    {
                        DateTime now = DateTimeUtil.Now();

                        return StartTime <= now && now < EndTime;
                    }
                }

                public sealed class ForceInfo
                {
                    [MiniJSONAlias("page")]
                    public int Page
                    {
                        get;
                        set;
                    }

                    [MiniJSONAlias("location")]
                    public int Location
                    {
                        get;
                        set;
                    }

                    public bool IsFirstPage
                    {
                        get { return Page == -1; }
                    }

                    public bool IsLastPage
                    {
                        get { return Page == -2; }
                    }

                    public LocationType LocationValue
                    {
                        get { return Location == 0 ? LocationType.Header : LocationType.Footer; }
                    }


                    public enum LocationType
                    {
                        Header,
                        Footer,
                    }
                }
            }
        }
    }

    // 自動通知表示管理用アイテム
    public sealed class AutoNoticeQueueItem: SMVerticalVariableList.ItemBase
    {
        public enum LoadModeType
        {
            Banner, // バナー(テクスチャデータ直接指定)の場合
            Atlas,  // アトラス上に作成されたテクスチャ指定の場合
        }

        public enum LocationType : byte
        {
            Header,
            Body,
            Footer
        }

        public string ImageName
        {
            get;
            set;
        }

        public long StartTime
        {
            get;
            set;
        }

        public int Group
        {
            get;
            set;
        }

        public int Priority
        {
            get;
            set;
        }

        public int ParentID
        {
            get;
            set;
        }

        public LocationType Location
        {
            get;
            set;
        }

        public LoadModeType LoadMode
        {
            get;
            set;
        }
    }

    // 得られた通知情報群データ
    // 整形後
    // 整形前はInfoクラスで定義
    public const int INFO_DEFAULT_PAGE = 0;
    Info mInfo;

    Coroutine mConnectRoutine;
    DateTime mLastUpdateTime = new DateTime(0);

    // 表示通知情報バッファ
    List<AutoNoticeQueueItem> mAutoNoticeQueue = new List<AutoNoticeQueueItem>();

    // 繋ぎのためのNullチェック実装
    Info.DataInfo mCurrentData;

    public void EnqueueAutoNoticeWithoutForce(AutoNoticeQueueItem[] array)
    {
        mAutoNoticeQueue.Clear();

        // 固有通知はグループ単体対象
        var queue1 = array.Where(a => a != null && a.Group < 0)
                          .OrderBy(a => a.ID)
                          .ThenBy(a => a.Priority)
                          .ThenBy(a => a.Group)
                          .ThenBy(a => (byte)a.Location)
                          .ToArray();

        if (queue1 != null)
        foreach (AutoNoticeQueueItem queue in queue1)
        {
            mAutoNoticeQueue.Add(queue);
        }

        // 一般通知はグループ対象外
        var queue2 = array.Where(a => a != null && !(a.Group < 0))
                          .OrderByDescending(a => a.StartTime)
                          .ThenBy(a => a.ID)
                          .ThenBy(a => a.Priority)
                          .ThenBy(a => a.Group)
                          .ThenBy(a => (byte)a.Location)
                          .ToArray();

        if (queue2 != null)
        foreach (AutoNoticeQueueItem queue in queue2)
        {
            mAutoNoticeQueue.Add(queue);
        }
    }

    Info.DataInfo LatestData
    {
        get
        {
            if (mCurrentData != null)
            {
                return mCurrentData;
            }

            Info.DataInfo data = null;
            long unixTime = (long)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTimeUtil.Now());

            // 日時補正済みの場合
            if (mInfo != null && mInfo.Data != null)
                for (int i = 0; i < mInfo.Data.Count; i++)
                {
                    if (unixTime >= mInfo.Data[i].StartTime)
                    {
                        if (data == null || mInfo.Data[i].StartTime >= data.StartTime)
                        {
                            data = mInfo.Data[i];
                        }
                    }
                }

            // サーバより取得できなかった場合はGameProfileから取得する
            if (data == null)
            {
                data = new Info.DataInfo()
                {
                    // バナー表示は0で固定
                    StartTime = 0,
                    Android = new Info.DataInfo.Os()
                    {
                        // GameProfileから取得
                        Main = new Info.DataInfo.Os.MainInfo()
                        {
                            Count = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoCount : 0,
                            URL = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoURL : new List<string>(),
                        },

                        // GameProfileから取得
                        Adv = new Info.DataInfo.Os.AdvInfo()
                        {
                            Count = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoCount : 0,
                            URL = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoURL : new List<string>(),
                            Hide = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoHide : 0,
                        },
                    }
                };
            }

            mCurrentData = data;
            return data;
        }
    }

    public int Count
    {
        get
        {
            Info.DataInfo data = LatestData;
            return data != null && data.Main != null ? data.Main.Count : 0;
        }
    }

    public string[] URL
    {
        get
        {
            Info.DataInfo data = LatestData;
            return data != null && data.Main != null ? data.Main.URL.ToArray() : new string [0];
        }
    }

    public int Adv_Count
    {
        get
        {
            Info.DataInfo data = LatestData;
            return data != null && data.Adv != null ? data.Adv.Count : 0;
        }
    }

    public string[] Adv_URL
    {
        get
        {
            Info.DataInfo data = LatestData;
            return data != null && data.Adv != null ? data.Adv.URL.ToArray() : new string [0];
        }
    }

    public bool Adv_Hide
    {
        get
        {
            Info.DataInfo data = LatestData;
            return data != null && data.Adv != null ? data.Adv.IsHide : false;
        }
    }

    public string NoticeConstruct_BaseURL
    {
        get
        {
            return mInfo != null && mInfo.NoticeConstructParam != null ? mInfo.NoticeConstructParam.BaseURL : string.Empty;
        }
    }

    public int NoticeConstruct_TextureMaxWidth
    {
        get
        {
            return mInfo != null && mInfo.NoticeConstructParam != null && mInfo.NoticeConstructParam.TextureMaxWidth > 0 ? mInfo.NoticeConstructParam.TextureMaxWidth : 500;
        }
    }

    public int NoticeConstruct_PageSeparate
    {
        get
        {
            return mInfo != null && mInfo.NoticeConstructParam != null && mInfo.NoticeConstructParam.PageSeparate > 0 ? mInfo.NoticeConstructParam.PageSeparate : 4;
        }
    }

    public int NoticeConstruct_MaxPage
    {
        get
        {
            return mInfo != null && mInfo.NoticeConstructParam != null && mInfo.NoticeConstructParam.MaxPage > 0 ? mInfo.NoticeConstructParam.MaxPage : 4;
        }
    }

    public bool IsConnectSuccessed { private set; get; }
    public bool IsConnectDone { private set; get; }

    public Info.NoticeConstruct.BannerInfo GetNoticeConstructInfo(Info.NoticeConstruct.InfoType type)
    {
        return mInfo != null && mInfo.NoticeConstructParam != null ? mInfo.NoticeConstructParam.GetBannerInfo(type) : null;
    }

    public Info.NoticeConstruct.UniqueBannerInfo[] GetNoticeConstructUniqueInfo()
    {
        return mInfo != null && mInfo.NoticeConstructParam != null && mInfo.NoticeConstructParam.Unique != null ? mInfo.NoticeConstructParam.Unique.ToArray() : null;
    }

    // ここより下が実際のインスタンス実装

    public static InformationManager Instance
    {
        get { return mInstance; }
    }

    static InformationManager mInstance = null;

    public static void CreateInstance()
    {
        if (mInstance == null)
        {
            mInstance = Util.CreateGameObject("InformationManager", null).AddComponent<InformationManager>();
        }
    }

    public int EnabledInfoCount
    {
        get { return mInfo != null && mInfo.NoticeConstructParam != null ? mInfo.NoticeConstructParam.EnableInfoCount : 0; }
    }

    public int AutoNoticeQueueCount
    {
        get { return mAutoNoticeQueue == null ? 0 : mAutoNoticeQueue.Count; }
    }

    public AutoNoticeQueueItem[] DequeueAutoNoticeWithoutForce(bool influence_page_separate = true)
    {
        List<AutoNoticeQueueItem> queue = new List<AutoNoticeQueueItem>();

        if (mAutoNoticeQueue != null)
        {
            int count = 0;

            // デキューの実装はここ
            while (mAutoNoticeQueue.Count > 0)
            {
                bool dequeue_break = false;
                AutoNoticeQueueItem item = mAutoNoticeQueue[0];

                    // エンキュー済み
                    if (item != null)
                    {
                        // ボディ追加したら数えておく
                        if (item.Location == AutoNoticeQueueItem.LocationType.Body)
                        {
                            count = count + 1;
                        }

                        // 設定したページスペースに達した場合、デキューを抜ける
                        if (influence_page_separate && count >= NoticeConstruct_PageSeparate)
                        {
                            switch (item.Location)
                            {
                                case AutoNoticeQueueItem.LocationType.Body:
                                    if (mAutoNoticeQueue.Count > 1)
                                    {
                                        // 次のアイテムがフッターだった場合
                                        if (mAutoNoticeQueue[1].Location == AutoNoticeQueueItem.LocationType.Footer)
                                        {
                                            // フッターを消化し終わったらデキューを抜ける
                                        }
                                        else
                                        {
                                            // そのままデキューを抜ける
                                            dequeue_break = true;
                                        }
                                    }
                                    break;

                                // bodyが存在しないままFooterが来る場合もあるので注意
                                case AutoNoticeQueueItem.LocationType.Footer:
                                        dequeue_break = true;
                                    break;
                            }
                        }

                        queue.Add(item);
                    }

                    mAutoNoticeQueue.RemoveAt(0);

                    if (dequeue_break)
                    {
                        break;
                    }
            }
        }

        return queue.ToArray();
    }

    // 休止用のアトラスファイル名指定
    public void GetGashaLinkBannerOrElse(int group_id, ref string result_atlas, ref string result_filename)
    {
        if (mInfo != null && mInfo.NoticeConstructParam != null && mInfo.NoticeConstructParam.GashaLinkBanner != null)
        {
            if (mInfo.NoticeConstructParam.GashaLinkBanner.Any(a => a != null && a.GroupID == group_id))
            {
                Info.NoticeConstruct.ForceGashaLBInfo gashalb = mInfo.NoticeConstructParam.GashaLinkBanner.FirstOrDefault(a => a != null && a.GroupID == group_id);

                if (gashalb != null)
                {
                    result_atlas = gashalb.Atlas;
                    result_filename = gashalb.FileName;
                }
            }
        }
    }

    void LateUpdate()
    {
        // めくりタイミングが非同期ではない場合はexpireで確認しても差がないかと思われる。
        mCurrentData = null;
    }

    // サーバー側の処理がうまくいっていない(時刻にズレがある)かもしれないので第二引数でめくりタイミングに影響されないような初期化を実施
    public void MightUpdateInfo(bool compare_info_time = true)
    {
        if (SingletonMonoBehaviour<GameMain>.Instance.GameProfile == null)
        {
            IsConnectDone = true;
            IsConnectSuccessed = false;

            return;
        }

        // 最終受信記録日時で鮮度チェック
        // 取得済みの情報(mInfo)が受信日時(mLastUpdateTime)以降のものだった場合、データ取得は行わない。
        if (mInfo != null && mInfo.Data != null &&
            mLastUpdateTime >= SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data.LastGetGameInfoTime && compare_info_time)
        {
            IsConnectDone = true;
            IsConnectSuccessed = true;

            return;
        }

        if (!InternetReachability.IsEnable)
        {
            IsConnectDone = true;
            IsConnectSuccessed = false;

            return;
        }

        if (mConnectRoutine != null)
        {
            StopCoroutine(mConnectRoutine);
        }

        mInfo = null;
        IsConnectDone = false;
        IsConnectSuccessed = false;
        mConnectRoutine = StartCoroutine(ConnectAsync());
    }

    IEnumerator ConnectAsync()
    {
        if (!string.IsNullOrEmpty(SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoDataURL))
        {
            if (InternetReachability.IsEnable)
            {
                WWW www = new WWW(SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoDataURL);

                while (www != null)
                {
                    if (www.isDone || !InternetReachability.IsEnable)
                    {
                        break;
                    }

                    yield return null;
                }

                if (!InternetReachability.IsEnable)
                {
                    www.Dispose();
                    www = null;
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
                    if (SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null)
                    {
                    mInfo = new Info()
                    {
                        Data = new List<Info.DataInfo>()
                        {
                            new Info.DataInfo()
                            {
                                // IMPORTANT!!
                                // サーバー側通知情報読み込みに失敗した場合に表示する、掲示板用デフォルト情報
                                // もともと固定値で0が入っている。UnixTimeで0を設定した場合
                                // 1970/01/01 0:00:00(UTC) に読み込まれる
                                StartTime = 0,
                                Android = new Info.DataInfo.Os()
                                {
                                    // GameProfileから取得
                                    Main = new Info.DataInfo.Os.MainInfo()
                                    {
                                        Count = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoCount : 0,
                                        URL = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoURL : new List<string>(),
                                    },

                                    // GameProfileから取得
                                    Adv = new Info.DataInfo.Os.AdvInfo()
                                    {
                                        Count = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoCount : 0,
                                        URL = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoURL : new List<string>(),
                                        Hide = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoHide : 0
                                    }
                                }
                            }
                        }
                    };

                    mLastUpdateTime = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data.LastGetGameInfoTime;
                    IsConnectSuccessed = true;
                    }

                    www.Dispose();
                    www = null;
                }
                else
                {
                    MiniJSONSerializer serializer = new MiniJSONSerializer();

                    mInfo = new Info();
                    serializer.Populate(ref mInfo, www.text);

                    // 画像日替わり情報の実装
                    if (mInfo != null && mInfo.Data != null)
                    {
                        mInfo.AdjustData();

                        for (int i = 0; i < mInfo.Data.Count; i++)
                        {
                            if (mInfo.Data[i] != null)
                            {
                                mInfo.Data[i].Optimize();
                            }
                        }
                    }

                    mLastUpdateTime = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data.LastGetGameInfoTime;

                    IsConnectSuccessed = true;
                    www.Dispose();
                    www = null;
                }
            }
        }
        else
        {
            if (SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null)
            {
            mInfo = new Info()
            {
                Data = new List<Info.DataInfo>()
                {
                    new Info.DataInfo()
                    {
                        // IMPORTANT!!
                        // サーバー側通知情報読み込みに失敗した場合に表示する、掲示板用デフォルト情報
                        // もともと固定値で0が入っている。UnixTimeで0を設定した場合
                        // 1970/01/01 0:00:00(UTC) に読み込まれる
                        StartTime = 0,
                        Android = new Info.DataInfo.Os()
                        {
                            // GameProfileから取得
                            Main = new Info.DataInfo.Os.MainInfo()
                            {
                                Count = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoCount : 0,
                                URL = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.InfoURL : new List<string>(),
                            },

                            // GameProfileから取得
                            Adv = new Info.DataInfo.Os.AdvInfo()
                            {
                                Count = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoCount : 0,
                                URL = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoURL : new List<string>(),
                                Hide = SingletonMonoBehaviour<GameMain>.Instance.GameProfile != null && SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings != null ? SingletonMonoBehaviour<GameMain>.Instance.GameProfile.AdvSettings.InfoHide : 0
                            }
                        }
                    }
                }
            };

            mLastUpdateTime = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data.LastGetGameInfoTime;
            IsConnectSuccessed = true;
            }
        }

        IsConnectDone = true;
    }
}

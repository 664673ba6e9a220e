/*
 * Keeps a saved log of purchases, gem spending, item and booster use and play results, and answers
 * time-window queries over that log. One instance is created lazily through Instance or Load. It
 * is read from Constants.USERBEHAVIOR_FILE through JALTAROEncryptDataReader, and if reading fails
 * an empty, freshly initialized object is used instead; data is written back only when Save is
 * called. Public actions such as BuyHeart or Play stamp the current time, most of them charge the
 * gem totals through _useGem, and each appends a record through a private _add method that trims
 * most lists to 200 entries. Deserialize replays stored records through those same _add methods,
 * so it must read fields in exactly the order Serialize writes them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザ行動データ
/// </summary>
public class UserBehavior
{
	/// <summary>
	/// パーラージェム使用記録最大数
	/// </summary>
	private const int mUseGemListMax = 200;
	/// <summary>
	/// 連続チャレンジ購入記録最大数
	/// </summary>
	private const int mBuyContinueListMax = 200;
	/// <summary>
	/// ハート購入記録最大数
	/// </summary>
	private const int mBuyHeartListMax = 200;
	/// <summary>
	/// 無限ハート購入記録最大数
	/// </summary>
	private const int mBuyMHeartListMax = 200;
	/// <summary>
	/// スキップ購入記録最大数
	/// </summary>
	private const int mBuySkipListMax = 200;
	/// <summary>
	/// スペシャル商品購入記録最大数
	/// </summary>
	private const int mBuyChanceListMax = 200;
	/// <summary>
	/// 特別ガシャ購入記録最大数
	/// </summary>
	private const int mBuyAdvGasyaListMax = 200;
	/// <summary>
	/// 特別ガシャメダル購入記録最大数
	/// </summary>
	private const int mBuyAdvMedalListMax = 200;
	/// <summary>
	/// 特別ガシャチャレンジ購入記録最大数
	/// </summary>
	private const int mBuyAdvContinueListMax = 200;
	/// <summary>
	/// ブースター使用記録最大数
	/// </summary>
	private const int mUseBoosterListMax = 200;
	/// <summary>
	/// プレイ記録最大数
	/// </summary>
	private const int mPlayListMax = 200;

	/// <summary>
    /// バージョン
    /// </summary>
    public short mVersion;
	/// <summary>
    /// 課金記録
    /// </summary>
    public List<PurchaseRecord> mPurchaseList;

	/// <summary>
    /// パーラージェム使用回数
    /// </summary>
    public int mUseGemCnt;
	/// <summary>
    /// パーラージェムトータル使用数
    /// </summary>
	public int mUseGemAmount;
	/// <summary>
    /// パーラージェム最大使用数
    /// </summary>
	public short mUseGemMax;
    /// <summary>
    /// パーラージェム使用記録
    /// </summary>
    public List<UseGemRecord> mUseGemList;
    
	/// <summary>
    /// ブースター購入記録
    /// </summary>
    public List<BuyBoosterRecord> mBuyBoosterList;
    
    /// <summary>
    /// 連続チャレンジ購入記録
    /// </summary>
    public List<BuyContinueRecord> mBuyContinueList;
    
    /// <summary>
    /// ハート購入記録
    /// </summary>
    public List<BuyHeartRecord> mBuyHeartList;
    
    /// <summary>
    /// 無限ハート購入記録
    /// </summary>
    public List<BuyMugenHeartRecord> mBuyMHeartList;
    
    /// <summary>
    /// スキップ購入記録
    /// </summary>
    public List<BuySkipRecord> mBuySkipList;
    
    /// <summary>
    /// スペシャル商品購入記録
    /// </summary>
    public Dictionary<short, ChanceRecord> mChanceDict;
    
    /// <summary>
    /// 特別ガシャ購入記録
    /// </summary>
    public List<BuyAdvGasyaRecord> mBuyAdvGasyaList;
    
    /// <summary>
    /// 特別ガシャメダル購入記録
    /// </summary>
    public List<BuyAdvMedalRecord> mBuyAdvMedalList;
    
    /// <summary>
    /// 特別ガシャチャレンジ購入記録
    /// </summary>
    public List<BuyAdvContinueRecord> mBuyAdvContinueList;
    
    /// <summary>
    /// ブースター使用記録
    /// </summary>
    public List<UseBoosterRecord> mUseBoosterList;
    
    /// <summary>
    /// プレイ記録
    /// </summary>
    public List<PlayRecord> mPlayList;
    
    /// <summary>
    /// プレイ履歴（チェック用）
    /// </summary>
    public List<int> mStripeCountHistory;
    
	/// <summary>
	/// コンテニュー最大
	/// </summary>
	private int _ContinueMax;
	
    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected UserBehavior()
    {
    }

    /// <summary>
    /// Price table indexed by IAP id. AddPurchase reads the entry at a given id, and
    /// ConvertOptionPurchaseHistory searches it the other way, from a price back to an id. Prices
    /// repeat: 120 appears at indices 0, 9 and 10, and 600 at indices 1 and 14, so a price alone
    /// does not always identify one id. The table holds 24 entries, so ids from 24 upward are
    /// recorded with price 0. Entries are shorts, so any price added here must stay at or below
    /// 32767.
    /// </summary>
    private short[] mPriceList = new short[]
    {
	 	120,	//   120:SD0
		600,	//   600:SD1        
		1200,	//  1200:SD2        
		2400,	//  2,400:SD3       
		4800,	//  4,800:SD4       
		8800,	//  8,800:SD5       
		1800,	//  1,800:SD6       
		360,	//    360:P0       
		1800,	//  1,800:P1       
		120 ,	//    120:F0       
		120 ,	//    120:F1       
		240 ,	//    240:F2       
		360 ,	//    360:F3       
		480 ,	//    480:F4       
		600 ,	//    600:F5       
		960 ,	//    960:F6       
		1200,	//  1,200:F7       
		2400,	//  2,400:F8      
		3000,	//  3,000:F9      
		3600,	//  3,600:F10      
		4000,	//  4,000:F11      
		4500,	//  4,500:F12      
		4800,	//  4,800:F13      
		5000,	//  5,000:F14      
    };

    /// <summary>
    /// UserBehaviorインスタンス
    /// </summary>
    public static UserBehavior Instance
    {
        // The first read loads the data, or builds empty data, and every later read returns that
        // same object. mInstance is assigned nowhere else in this class, so Reset is the in-class
        // way to empty the data without replacing the object.
        get
        {
            // mInstance is null only before the first access. LoadUserBehavior never returns null,
            // so this branch runs at most once.
            if (mInstance == null)
            {
				// Loading happens inside the getter, so the first property read in a session pays
				// for the file read and parse.
				mInstance = LoadUserBehavior();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// データ保存
    /// </summary>
    public static void Save()
    {
        // A Save before any access to Instance or Load writes nothing, because there is no data in
        // memory to write and Save does not trigger a load.
        if (mInstance == null)
        {
            return;
        }
        // SaveUserBehavior always serializes the singleton, so the file reflects whatever the
        // shared instance holds at this moment.
        mInstance.SaveUserBehavior();
    }

    /// <summary>
    /// データ保存
    /// </summary>
    private void SaveUserBehavior()
    {
		// Any exception from opening or writing the file is swallowed. A failed save is therefore
		// silent, and the data in memory is left unchanged.
		try
		{
			// The using block disposes the writer even if Serialize throws. On the normal path the
			// explicit Close runs first; on an exception only Dispose runs.
			using (JALTAROEncryptDataWriter aWriter = new JALTAROEncryptDataWriter(Constants.USERBEHAVIOR_FILE))
			{
                // Save calls this method only on mInstance, so mInstance is the same object as
                // this here.
                mInstance.Serialize(aWriter);
	            aWriter.Close();
	        }
		}
		catch (System.Exception)
		{
		}
    }

    /// <summary>
    /// データ読み込み
    /// </summary>
    public static void Load()
    {
    	// Reading Instance is the whole effect: it forces the one-time load if it has not happened
    	// yet. The local variable is not used.
    	UserBehavior aUserBehavior = Instance;
    }

	/// <summary>
    /// インスタンス
    /// </summary>
    private static UserBehavior mInstance = null;

    /// <summary>
    /// データ読み込み
    /// </summary>
    /// <returns>ユーザ行動データ</returns>
    private static UserBehavior LoadUserBehavior()
    {
    	// Stays null if opening or parsing fails at any point, which sends control to the
    	// empty-data fallback below.
    	UserBehavior aUserBehavior = null;
		// Failures while reading are swallowed, for example a missing file, a truncated stream, or
		// a repeated key added to one of the dictionaries. A partly built object is never kept,
		// because the assignment happens only after Deserialize returns normally.
		try
		{
			using (JALTAROEncryptDataReader aReader = new JALTAROEncryptDataReader(Constants.USERBEHAVIOR_FILE))
			{
		        // Deserialize builds a complete new object. Nothing from the stream reaches the
		        // caller unless every section reads without an exception.
		        aUserBehavior = Deserialize(aReader);
	            aReader.Close();
		    }
		}
		catch (System.Exception)
		{
		}
		// Fallback path: the caller still receives a fully initialized object whose collections
		// are all non-null. The empty data is not written to disk until Save runs.
		if (aUserBehavior == null)
		{
			aUserBehavior = CreateUserBehavior();
		}

		return aUserBehavior;
    }
    
    /// <summary>
    /// ユーザ行動データ作成
    /// </summary>
    /// <returns>ユーザ行動データ</returns>
    private static UserBehavior CreateUserBehavior()
    {
        // The constructor is empty and none of the collection fields has an initializer. Every
        // list and dictionary is null until Initialize or Deserialize fills it, and the record
        // methods would throw NullReferenceException on such an object.
        UserBehavior aUserBehavior = new UserBehavior();
        aUserBehavior.Initialize();
        return aUserBehavior;        
    }
    
    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
    	// Clears all recorded history and counters in place on this object. The saved file keeps
    	// the old data until the next Save.
    	Initialize();
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
    	// Serialize writes this same literal as the version. Deserialize copies whatever short it
    	// reads into mVersion.
    	mVersion = 1290;

        // Every collection below follows one pattern: allocate it when null, otherwise Clear it in
        // place. Existing list and dictionary objects therefore stay the same objects, now empty.
        if (mPurchaseList == null)
        {
            mPurchaseList = new List<PurchaseRecord>();
        }
        else
        {
        	mPurchaseList.Clear();
        }
        
    	// These running totals for gem spending are reset only here. They cover every use since
    	// the last reset, including uses whose records were later trimmed from mUseGemList.
    	mUseGemCnt = 0;
    	mUseGemAmount = 0;
    	mUseGemMax = 0;
        if (mUseGemList == null)
        {
            mUseGemList = new List<UseGemRecord>();
        }
        else
        {
        	mUseGemList.Clear();
        }
        
        if (mBuyBoosterList == null)
        {
            mBuyBoosterList = new List<BuyBoosterRecord>();
        }
        else
        {
        	mBuyBoosterList.Clear();
        }

        if (mBuyContinueList == null)
        {
            mBuyContinueList = new List<BuyContinueRecord>();
        }
        else
        {
        	mBuyContinueList.Clear();
        }

        if (mBuyHeartList == null)
        {
            mBuyHeartList = new List<BuyHeartRecord>();
        }
        else
        {
        	mBuyHeartList.Clear();
        }

        if (mBuyMHeartList == null)
        {
            mBuyMHeartList = new List<BuyMugenHeartRecord>();
        }
        else
        {
        	mBuyMHeartList.Clear();
        }

        if (mBuySkipList == null)
        {
            mBuySkipList = new List<BuySkipRecord>();
        }
        else
        {
        	mBuySkipList.Clear();
        }
        
        if (mChanceDict == null)
        {
            mChanceDict = new Dictionary<short, ChanceRecord>();
        }
        else
        {
            // Each ChanceRecord's inner purchase list is emptied before the dictionary drops the
            // records. Any other holder of a ChanceRecord therefore sees an empty list, not stale
            // timestamps.
            foreach (ChanceRecord aRecord in mChanceDict.Values)
            {
                aRecord.mList.Clear();
            }
        	mChanceDict.Clear();
        }

        if (mBuyAdvGasyaList == null)
        {
            mBuyAdvGasyaList = new List<BuyAdvGasyaRecord>();
        }
        else
        {
        	mBuyAdvGasyaList.Clear();
        }

        if (mBuyAdvMedalList == null)
        {
            mBuyAdvMedalList = new List<BuyAdvMedalRecord>();
        }
        else
        {
        	mBuyAdvMedalList.Clear();
        }

        if (mBuyAdvContinueList == null)
        {
            mBuyAdvContinueList = new List<BuyAdvContinueRecord>();
        }
        else
        {
        	mBuyAdvContinueList.Clear();
        }

        if (mUseBoosterList == null)
        {
            mUseBoosterList = new List<UseBoosterRecord>();
        }
        else
        {
        	mUseBoosterList.Clear();
        }

        if (mPlayList == null)
        {
            mPlayList = new List<PlayRecord>();
        }
        else
        {
        	mPlayList.Clear();
        }
        
        if (mStripeCountHistory == null)
        {
            mStripeCountHistory = new List<int>();
        }
        else
        {
            mStripeCountHistory.Clear();
        }
        
		// The three Mode7 dictionaries are keyed by series and hold boxed values. Serialize
		// expects int values in the first two and DateTime values in the last.
		if (mMode7Id == null)
		{
            mMode7Id = new Dictionary<Def.SERIES, System.Object>();
		}
		else
		{
			mMode7Id.Clear();
		}

		if (mMode7RemainCount == null)
		{
            mMode7RemainCount = new Dictionary<Def.SERIES, System.Object>();
		}
		else
		{
			mMode7RemainCount.Clear();
		}

		if (mMode7LastTime == null)
		{
            mMode7LastTime = new Dictionary<Def.SERIES, System.Object>();
		}
		else
		{
			mMode7LastTime.Clear();
		}
    }
    
    /// <summary>
    /// デシリアライズ
    /// </summary>
    /// <param name="aReader">JALTAROBinaryReaderインスタンス</param>
    /// <returns>ユーザ行動データ</returns>
    private static UserBehavior Deserialize(JALTAROBinaryReader aReader)
    {
        // Starts from a bare object whose fields are all null and fills every field from the
        // stream. Initialize is not called, so every collection must be created in this method
        // before records are added to it.
        UserBehavior aUserBehavior = new UserBehavior();

        // The stream layout is fixed: a version short, then each section as an int count followed
        // by that many records, in the same order Serialize writes them. A new field must be added
        // at the same position in both methods, or every later section is read at the wrong
        // offsets.
        aUserBehavior.mVersion = aReader.ReadShort();
        
        aUserBehavior.mPurchaseList = new List<PurchaseRecord>();
        // A count of zero or a negative count reads no records and leaves the list empty.
        int aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            short aIpaId = aReader.ReadShort();
            short aCampaignId = aReader.ReadShort();
            short aCampaignGid = aReader.ReadShort();
            short aPrice = aReader.ReadShort();
            // Purchase records have no cap, so every stored purchase comes back.
            aUserBehavior._addPurchaseRecord(aTime, aIpaId, aCampaignId, aCampaignGid, aPrice);
        }
        
        // The cumulative gem totals are read as stored, not recomputed from the records, because
        // the saved list may already have been trimmed to 200 entries.
        aUserBehavior.mUseGemCnt = aReader.ReadInt();
        aUserBehavior.mUseGemAmount = aReader.ReadInt();
        aUserBehavior.mUseGemMax = aReader.ReadShort();
        aUserBehavior.mUseGemList = new List<UseGemRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            short aGem = aReader.ReadShort();
            // _addUseGem trims to 200, so a stream holding more records keeps only the last 200
            // read. _useGem is not called, so the totals just read are not counted a second time.
            aUserBehavior._addUseGem(aTime, aGem);
        }

        aUserBehavior.mBuyBoosterList = new List<BuyBoosterRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
           	short aShopId = aReader.ReadShort();
            short aGem = aReader.ReadShort();
            // Booster purchase records are restored without trimming and without charging gems
            // again.
            aUserBehavior._addBuyBoosterRecord(aTime, aShopId, aGem);
        }

        aUserBehavior.mBuyContinueList = new List<BuyContinueRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            short aNum = aReader.ReadShort();
            short aSeriese = aReader.ReadShort();
            short aCondition = aReader.ReadShort();
            // Passing true turns off the merge with the previous record, so each stored continue
            // record comes back as its own entry. _ContinueMax is still raised from each loaded
            // count.
            aUserBehavior._addBuyContinueRecord(aTime, aNum, aSeriese, aCondition, true);
        }

        aUserBehavior.mBuyHeartList = new List<BuyHeartRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            // Heart, unlimited-heart and skip sections store only a time per record and go through
            // the capped _add methods.
            aUserBehavior._addBuyHeartRecord(aTime);
        }

        aUserBehavior.mBuyMHeartList = new List<BuyMugenHeartRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            aUserBehavior._addBuyMugenHeartRecord(aTime);
        }
        
        aUserBehavior.mBuySkipList = new List<BuySkipRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            aUserBehavior._addBuySkipRecord(aTime);
        }
        
        aUserBehavior.mChanceDict = new Dictionary<short, ChanceRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
            // Each ChanceRecord is rebuilt with its stored offer and buy counters. Those counters
            // are kept as read, even when the inner time list is trimmed to 200 while it is
            // replayed.
            ChanceRecord aRecord = new ChanceRecord();
            aRecord.mType = aReader.ReadShort();
            aRecord.mOfferCnt = aReader.ReadInt();
            aRecord.mBuyCnt = aReader.ReadInt();
            aRecord.mList = new List<BuyChanceRecord>();
            int aSubCnt = aReader.ReadInt();
            for (int j = 0; j < aSubCnt; ++j)
            {
				Int64 aTime = aReader.ReadLong();
                aUserBehavior._addSpecialChanceRecord(aRecord, aTime);
            }
            // Add throws on a repeated type key. The exception reaches LoadUserBehavior's catch,
            // and the whole load falls back to empty data.
            aUserBehavior.mChanceDict.Add(aRecord.mType, aRecord);
        }
        
        aUserBehavior.mBuyAdvGasyaList = new List<BuyAdvGasyaRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            short aNum = aReader.ReadShort();
            short aSale = aReader.ReadShort();
            short aGem = aReader.ReadShort();
            // The sale value is restored as stored; the gem queries later split records on whether
            // it is zero or above zero.
            aUserBehavior._addBuyAdvGasyaRecord(aTime, aNum, aSale, aGem);
        }
        
        aUserBehavior.mBuyAdvMedalList = new List<BuyAdvMedalRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            aUserBehavior._addBuyAdvMedalRecord(aTime);
        }
        
        aUserBehavior.mBuyAdvContinueList = new List<BuyAdvContinueRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            aUserBehavior._addBuyAdvContinueRecord(aTime);
        }
        
        aUserBehavior.mUseBoosterList = new List<UseBoosterRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
            short aKind = aReader.ReadShort();
            short aNum = aReader.ReadShort();
            short aSeriese = aReader.ReadShort();
            short aCondition = aReader.ReadShort();
            // Booster use records keep kind, quantity, series and win condition. Loading them
            // spends no gems.
            aUserBehavior._addUseBoosterRecord(aTime, aKind, aNum, aSeriese, aCondition);
        }
        
        aUserBehavior.mPlayList = new List<PlayRecord>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			Int64 aTime = aReader.ReadLong();
           	short aSeriese = aReader.ReadShort();
            short aCondition = aReader.ReadShort();
            bool aWin = aReader.ReadBool();
            short aStar = aReader.ReadShort();
            short aMakeSpecial = aReader.ReadShort();
            short aSwapSpecial = aReader.ReadShort();
            // Play records hold seven fields in this exact order, including one bool, and
            // Serialize must write them in the same order.
            aUserBehavior._addPlayRecord(aTime, aSeriese, aCondition, aWin, aStar, aMakeSpecial, aSwapSpecial);
        }
        
        aUserBehavior.mStripeCountHistory = new List<int>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			// The stripe history is a plain int list with no cap and no timestamps.
			int aStripeCount = aReader.ReadInt();
            aUserBehavior.mStripeCountHistory.Add(aStripeCount);
        }
        
		// Keys are read as shorts and cast to Def.SERIES; the cast accepts any short, including
		// values the enum does not name. Values are stored boxed as int, which is the exact type
		// Serialize later unboxes.
		aUserBehavior.mMode7Id = new Dictionary<Def.SERIES, System.Object>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			short aKey = aReader.ReadShort();
			int aData = aReader.ReadInt();
			// A repeated key throws from Add and sends the whole load to the fallback.
			aUserBehavior.mMode7Id.Add((Def.SERIES)aKey, aData);
        }

		aUserBehavior.mMode7RemainCount = new Dictionary<Def.SERIES, System.Object>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			short aKey = aReader.ReadShort();
			int aData = aReader.ReadInt();
			aUserBehavior.mMode7RemainCount.Add((Def.SERIES)aKey, aData);
        }

		aUserBehavior.mMode7LastTime = new Dictionary<Def.SERIES, System.Object>();
        aCnt = aReader.ReadInt();
        for (int i = 0; i < aCnt; ++i)
        {
			short aKey = aReader.ReadShort();
			// The stored long goes through DateTimeUtil.UnixTimeStampToDateTime and then
			// ToLocalTime. This is the reverse of the ToUniversalTime step Serialize applies
			// before writing.
			long aTime = aReader.ReadLong();
			DateTime aDate;
			try
			{
				aDate = DateTimeUtil.UnixTimeStampToDateTime(aTime, false).ToLocalTime();
			}
			catch (System.Exception)
			{
				// If the conversion throws, the entry is kept with default(DateTime), the minimum
				// DateTime value, so one bad timestamp does not discard the whole file.
				aDate = new DateTime();
			}
			aUserBehavior.mMode7LastTime.Add((Def.SERIES)aKey, aDate);
        }

        return aUserBehavior;
    }

    /// <summary>
    /// シリアライズ
    /// </summary>
    /// <param name="aWriter">JALTAROBinaryWriterインスタンス</param>
    private void Serialize(JALTAROBinaryWriter aWriter)
    {
        // Writes the literal rather than mVersion, so saved data always carries this value even
        // when a different version was loaded into mVersion.
        aWriter.WriteShort(1290);
        
        // Each section is its count followed by its records. The field widths here (long, short,
        // int, bool) must match the reads in Deserialize one to one.
        aWriter.WriteInt(mPurchaseList.Count);
        for (int i = 0; i < mPurchaseList.Count; ++i)
        {
            aWriter.WriteLong(mPurchaseList[i].mTime);        
            aWriter.WriteShort(mPurchaseList[i].mIpaID);				
            aWriter.WriteShort(mPurchaseList[i].mCampaignId);				
            aWriter.WriteShort(mPurchaseList[i].mCampaignGid);				
            aWriter.WriteShort(mPurchaseList[i].mPrice);				
        }
        
        aWriter.WriteInt(mUseGemCnt);
        aWriter.WriteInt(mUseGemAmount);
        aWriter.WriteShort(mUseGemMax);
        aWriter.WriteInt(mUseGemList.Count);
        for (int i = 0; i < mUseGemList.Count; ++i)
        {
            aWriter.WriteLong(mUseGemList[i].mTime);        
			aWriter.WriteShort(mUseGemList[i].mGem);
        }
        
        aWriter.WriteInt(mBuyBoosterList.Count);
        for (int i = 0; i < mBuyBoosterList.Count; ++i)
        {
            aWriter.WriteLong(mBuyBoosterList[i].mTime);        
            aWriter.WriteShort(mBuyBoosterList[i].mShopID);				
            aWriter.WriteShort(mBuyBoosterList[i].mGem);				
        }

        aWriter.WriteInt(mBuyContinueList.Count);
        for (int i = 0; i < mBuyContinueList.Count; ++i)
        {
            aWriter.WriteLong(mBuyContinueList[i].mTime);        
            aWriter.WriteShort(mBuyContinueList[i].mNum);				
            aWriter.WriteShort(mBuyContinueList[i].mSeriese);				
            aWriter.WriteShort(mBuyContinueList[i].mStageCondition);				
        }

        aWriter.WriteInt(mBuyHeartList.Count);
        for (int i = 0; i < mBuyHeartList.Count; ++i)
        {
            aWriter.WriteLong(mBuyHeartList[i].mTime);        
        }

        aWriter.WriteInt(mBuyMHeartList.Count);
        for (int i = 0; i < mBuyMHeartList.Count; ++i)
        {
            aWriter.WriteLong(mBuyMHeartList[i].mTime);        
        }

        aWriter.WriteInt(mBuySkipList.Count);
        for (int i = 0; i < mBuySkipList.Count; ++i)
        {
            aWriter.WriteLong(mBuySkipList[i].mTime);        
        }

		// Chance records are written in dictionary enumeration order. Deserialize keys them again
		// by mType, so that order has no effect after reloading.
		aWriter.WriteInt(mChanceDict.Count);
		foreach (ChanceRecord aRecord in mChanceDict.Values)
		{
            aWriter.WriteShort(aRecord.mType);				
            aWriter.WriteInt(aRecord.mOfferCnt);				
            aWriter.WriteInt(aRecord.mBuyCnt);				
			aWriter.WriteInt(aRecord.mList.Count);
		    for (int i = 0; i < aRecord.mList.Count; ++i)
		    {
                aWriter.WriteLong(aRecord.mList[i].mTime);        
		    }
		}
		
        aWriter.WriteInt(mBuyAdvGasyaList.Count);
        for (int i = 0; i < mBuyAdvGasyaList.Count; ++i)
        {
            aWriter.WriteLong(mBuyAdvGasyaList[i].mTime);        
            aWriter.WriteShort(mBuyAdvGasyaList[i].mNum);				
            aWriter.WriteShort(mBuyAdvGasyaList[i].mSale);				
            aWriter.WriteShort(mBuyAdvGasyaList[i].mGem);				
        }
        
        aWriter.WriteInt(mBuyAdvMedalList.Count);
        for (int i = 0; i < mBuyAdvMedalList.Count; ++i)
        {
            aWriter.WriteLong(mBuyAdvMedalList[i].mTime);        
        }

        aWriter.WriteInt(mBuyAdvContinueList.Count);
        for (int i = 0; i < mBuyAdvContinueList.Count; ++i)
        {
            aWriter.WriteLong(mBuyAdvContinueList[i].mTime);        
        }

        aWriter.WriteInt(mUseBoosterList.Count);
        for (int i = 0; i < mUseBoosterList.Count; ++i)
        {
            aWriter.WriteLong(mUseBoosterList[i].mTime);        
            aWriter.WriteShort(mUseBoosterList[i].mKind);				
            aWriter.WriteShort(mUseBoosterList[i].mNum);				
            aWriter.WriteShort(mUseBoosterList[i].mSeriese);				
            aWriter.WriteShort(mUseBoosterList[i].mStageCondition);				
        }
        
        aWriter.WriteInt(mPlayList.Count);
        for (int i = 0; i < mPlayList.Count; ++i)
        {
            aWriter.WriteLong(mPlayList[i].mTime);        
            aWriter.WriteShort(mPlayList[i].mSeriese);				
            aWriter.WriteShort(mPlayList[i].mStageCondition);				
            aWriter.WriteBool(mPlayList[i].mWin);				
            aWriter.WriteShort(mPlayList[i].mStar);				
            aWriter.WriteShort(mPlayList[i].mMakeSpecial);				
            aWriter.WriteShort(mPlayList[i].mSwapSpecial);				
        }
        
        aWriter.WriteInt(mStripeCountHistory.Count);
        for (int i = 0; i < mStripeCountHistory.Count; ++i)
        {
            aWriter.WriteInt(mStripeCountHistory[i]);
        }
        
        aWriter.WriteInt(mMode7Id.Count);
        // Each value is unboxed with a direct int cast, so a value boxed as any other type, even
        // short or long, throws InvalidCastException. SaveUserBehavior swallows that exception,
        // and the save stops partway.
        foreach (KeyValuePair<Def.SERIES, object> aData in mMode7Id)
        {
            aWriter.WriteShort((short)aData.Key);
            aWriter.WriteInt((int)aData.Value);
        }

        aWriter.WriteInt(mMode7RemainCount.Count);
        foreach (KeyValuePair<Def.SERIES, object> aData in mMode7RemainCount)
        {
            aWriter.WriteShort((short)aData.Key);
            // Same unboxing rule as above: remaining counts must be stored as boxed int.
            aWriter.WriteInt((int)aData.Value);
        }

        aWriter.WriteInt(mMode7LastTime.Count);
        foreach (KeyValuePair<Def.SERIES, object> aData in mMode7LastTime)
        {
            aWriter.WriteShort((short)aData.Key);
			// Values must be boxed DateTime. They are converted to universal time before the Unix
			// conversion, mirroring the ToLocalTime step on load.
			long aTime = DateTimeUtil.DateTimeToUnixTimeStamp(((DateTime)aData.Value).ToUniversalTime(), false);
            aWriter.WriteLong(aTime);
        }
	}
	
    /// <summary>
    /// 課金記録追加
    /// </summary>
    /// <param name="aIapID">IAP ID</param>
    /// <param name="aCampaignId">キャンペーンID</param>
    /// <param name="aCampaignGid">キャンペーンGID</param>
    public void AddPurchase(short aIapID, short aCampaignId = -1, short aCampaignGid = -1)
    {
		// Each recording method takes its timestamp from DateTime.Now through the same
		// local-to-Unix conversion. All records therefore share one time base with the range
		// queries, which convert their DateTime bounds the same way.
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		
		short aPrice = 0;
		// Ids at or beyond the table length are recorded with price 0. For example, id 2 records
		// 1200 and id 30 records 0.
		if (aIapID < mPriceList.Length)
		{
			aPrice = mPriceList[aIapID];
		}
		
		// Appended with no cap. The range queries below count a trailing run of records, so they
		// rely on records being appended in time order.
		_addPurchaseRecord(aTime, aIapID, aCampaignId, aCampaignGid, aPrice);
    }
    
    /// <summary>
    /// 課金記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    /// <param name="aIapID">IAP ID</param>
    /// <param name="aCampaignId">キャンペーンID</param>
    /// <param name="aCampaignGid">キャンペーンGID</param>
    /// <param name="aPrice">価格</param>
    private void _addPurchaseRecord(Int64 aUniversalTime, short aIapID, short aCampaignId, short aCampaignGid, short aPrice)
    {
        PurchaseRecord aRecord = new PurchaseRecord();
        aRecord.mTime = aUniversalTime;
        aRecord.mIpaID = aIapID;
        aRecord.mCampaignId = aCampaignId;
        aRecord.mCampaignGid = aCampaignGid;
        aRecord.mPrice = aPrice;
        
        mPurchaseList.Add(aRecord);
    }
    
    /// <summary>
    /// 指定期間の課金値段の合計を算出する
    /// </summary>
    /// <param name="aAll">通常/キャンペーンの合計</param>
    /// <param name="aCampaign">通常はfalse、キャンペーンならtrue</param>
    /// <returns>課金値段の合計</returns>
    public int GetPurchaseAmount(bool aAll = true, bool aCampaign = false)
    {
		// The overloads chain from DateTime bounds to Int64 bounds. The no-argument form spans
		// from DateTimeUtil.UnitLocalTimeEpoch to now, and the DateTime form converts both ends
		// with the same conversion used when recording.
		return GetPurchaseAmount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aAll, aCampaign);
    }
    
    /// <summary>
    /// 指定期間の課金値段の合計を算出する
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aAll">通常/キャンペーンの合計</param>
    /// <param name="aCampaign">通常はfalse、キャンペーンならtrue</param>
    /// <returns>課金値段の合計</returns>
    public int GetPurchaseAmount(DateTime aStartTime, DateTime aEndTime, bool aAll = true, bool aCampaign = false)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetPurchaseAmount(aStart, aEnd, aAll, aCampaign);
    }
    
    /// <summary>
    /// 指定期間の課金値段の合計を算出する
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aAll">通常/キャンペーンの合計</param>
    /// <param name="aCampaign">通常はfalse、キャンペーンならtrue</param>
    /// <returns>課金値段の合計</returns>
    public int GetPurchaseAmount(Int64 aStartTime, Int64 aEndTime, bool aAll = true, bool aCampaign = false)
    {
        // Scans from the newest record backward and stops at the first record outside [start,
        // end], with both ends inclusive. Only the unbroken run of newest records inside the
        // window counts. With record times 10, 20 and 30 and a window of 15..25, the scan meets 30
        // first, stops, and returns 0.
        int aPurchaseAmount = 0;
        
    	for (int i = mPurchaseList.Count - 1; i >= 0; --i)
    	{
    		PurchaseRecord aRecord = mPurchaseList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			// aAll sums every record in the window. Otherwise aCampaign false sums the
    			// IsNormal records and aCampaign true sums the IsCampaign records. Example: prices
    			// 120 (campaign id -1), 600 (campaign id 5) and 360 (IAP id -99) give 1080 with
    			// aAll, 120 for normal and 600 for campaign. The -99 record counts only under
    			// aAll.
    			if (aAll)
    			{
					aPurchaseAmount += aRecord.mPrice;
	    		}
	    		else if (!aCampaign)
	    		{
	    			if (aRecord.IsNormal())
	    			{
						aPurchaseAmount += aRecord.mPrice;
					}
	    		}
	    		else
	    		{
	    			if (aRecord.IsCampaign())
	    			{
						aPurchaseAmount += aRecord.mPrice;
					}
	    		}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aPurchaseAmount;
    }
    
    /// <summary>
    /// 指定期間の課金値段の最大値を算出する
    /// </summary>
    /// <param name="aAll">通常/キャンペーンの合計</param>
    /// <param name="aCampaign">通常はfalse、キャンペーンならtrue</param>
    /// <returns>課金値段の最大値</returns>
    public short GetPurchaseMax(bool aAll = true, bool aCampaign = false)
    {
		return GetPurchaseMax(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aAll, aCampaign);
    }
    
    /// <summary>
    /// 指定期間の課金値段の最大値を算出する
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aAll">通常/キャンペーンの合計</param>
    /// <param name="aCampaign">通常はfalse、キャンペーンならtrue</param>
    /// <returns>課金値段の最大値</returns>
    public short GetPurchaseMax(DateTime aStartTime, DateTime aEndTime, bool aAll = true, bool aCampaign = false)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetPurchaseMax(aStart, aEnd, aAll, aCampaign);
    }
    
    /// <summary>
    /// 指定期間の課金値段の最大値を算出する
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aAll">通常/キャンペーンの合計</param>
    /// <param name="aCampaign">通常はfalse、キャンペーンならtrue</param>
    /// <returns>課金値段の最大値</returns>
    public short GetPurchaseMax(Int64 aStartTime, Int64 aEndTime, bool aAll = true, bool aCampaign = false)
    {
        // Starts at 0, so an empty window, or one with no record passing the filter, returns 0.
        short aPurchaseAmount = 0;
        
    	for (int i = mPurchaseList.Count - 1; i >= 0; --i)
    	{
    		PurchaseRecord aRecord = mPurchaseList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			// The price is compared before the filter is applied. A larger record that fails
    			// the filter leaves the current maximum unchanged, and the scan goes on to older
    			// records.
    			if (aRecord.mPrice > aPurchaseAmount)
	    		{
	    			if (aAll)
	    			{
						aPurchaseAmount = aRecord.mPrice;
		    		}
		    		else if (!aCampaign)
		    		{
		    			if (aRecord.IsNormal())
		    			{
							aPurchaseAmount = aRecord.mPrice;
						}
		    		}
		    		else
		    		{
		    			if (aRecord.IsCampaign())
		    			{
							aPurchaseAmount = aRecord.mPrice;
						}
		    		}
				}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aPurchaseAmount;
    }

    /// <summary>
    /// 指定期間の課金レコードの回数を算出する
    /// </summary>
    /// <param name="aAll">指定期間に関わらずか</param>
    /// <param name="aCampaign">GA/空は通常/Campaign</param>
    /// <returns>課金回数</returns>
    public int GetPurchaseCount(bool aAll = true, bool aCampaign = false)
    {
    	// With aAll, the count ignores both the time window and the filters and returns the whole
    	// list size. Otherwise the filtered count over epoch..now runs, with aAll passed as false.
    	if (aAll)
    	{
    		return mPurchaseList.Count;
    	}
    	return GetPurchaseCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, false, aCampaign);
    }
    
    /// <summary>
    /// 指定期間の課金レコードの回数を算出する
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
   	/// <param name="aAll">通常/キャンペーンの合計</param>
	/// <param name="aCampaign">GA/空は通常/Campaign</param>
    /// <returns>課金回数</returns>
    public int GetPurchaseCount(DateTime aStartTime, DateTime aEndTime, bool aAll = true, bool aCampaign = false)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetPurchaseCount(aStart, aEnd, aAll, aCampaign);
    }
    
    /// <summary>
    /// 指定期間の課金レコードの回数を算出する
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
   	/// <param name="aAll">通常/キャンペーンの合計</param>
	/// <param name="aCampaign">GA/空は通常/Campaign</param>
    /// <returns>課金回数</returns>
    public int GetPurchaseCount(Int64 aStartTime, Int64 aEndTime, bool aAll = true, bool aCampaign = false)
    {
    	// Uses the same backward scan and early stop as GetPurchaseAmount, and the same three-way
    	// filter, counting records instead of summing prices.
    	int aCnt = 0;
    	
    	for (int i = mPurchaseList.Count - 1; i >= 0; --i)
    	{
    		PurchaseRecord aRecord = mPurchaseList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			if (aAll)
    			{
	    			++aCnt;
	    		}
	    		else if (!aCampaign)
	    		{
	    			if (aRecord.IsNormal())
	    			{
	    				++aCnt;
					}
	    		}
	    		else
	    		{
	    			if (aRecord.IsCampaign())
	    			{
	    				++aCnt;
					}
	    		}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// オプションデータから課金履歴データを変換
    /// </summary>
    /// <param name="aOption">オプションデータ</param>
    public void ConvertOptionPurchaseHistory(Options aOption)
    {
        // Imports purchase history from Options, inferring an IAP id from the price alone. Each
        // entry keeps its original time and is appended after any records already in the list.
        for (int i = 0; i < aOption.PurchaseList.Count; ++i)
        {
            Options.PurchaseHistory aHistory = aOption.PurchaseList[i];
            // The price is narrowed to short before it is matched against the table.
            short aPrice = (short)aHistory.Price;
            
            //値段からIAP IDを探す
            short aIapID = -1;
            short aPriceIapID = -1;
            bool aSd = false;
            bool aNotSd = false;
            // Checks every table index for a price match. The first match is remembered as the id,
            // and the loop notes whether the matches include SD kinds, non-SD kinds, or both.
            for (short j = 0; j < mPriceList.Length; ++j)
            {
            	// Index 9 is never treated as a match, even though its price equals other entries.
            	if (j == 9)
            	{
                	continue;
				}
                if (aPrice == mPriceList[j])
                {
                    // Only the lowest matching index is kept. For a price of 600 the matches are
                    // indices 1 and 14, so the candidate id is 1.
                    if (aPriceIapID == -1)
                    {
                        aPriceIapID = j;
                    }
                    // The index is cast to PItem.KIND and classified: the seven SD kinds listed
                    // set aSd, and any other kind sets aNotSd.
                    switch ((PItem.KIND)j)
                    {
                    case PItem.KIND.SD0:
                    case PItem.KIND.SD1:
                    case PItem.KIND.SD2:
                    case PItem.KIND.SD3:
                    case PItem.KIND.SD4:
                    case PItem.KIND.SD5:
                    case PItem.KIND.SD6:
                    	aSd = true;
                        break;
                    default:
                    	aNotSd = true;
                        break;
                    }
                }
            }
            // A price found nowhere in the table, for example 100, produces no record at all.
            if (aPriceIapID == -1)
            {
                continue;
            }
            aIapID = aPriceIapID;
            
            //通常かキャンペーンかSDかを決めておく
            short aCampaignId = -1;
            short aCampaignGid = -1;
            // There are three outcomes. Matches of both classes store id -99 with campaign ids -1,
            // and both IsNormal and IsCampaign reject that record. Only non-SD matches keep the
            // found id and set campaign ids to -99, which IsCampaign accepts. Only SD matches keep
            // the found id with campaign ids -1, which IsNormal accepts.
            if (aSd && aNotSd)
            {
            	//SDと非SDのどちらか判別できないので -99でとりあえず記録
                aIapID = (short)-99;
            }
            else if (aNotSd)
            {
            	//SDじゃないということはキャンペーン分で間違いない
                aCampaignId = -99;
                aCampaignGid = -99;
            }
            
            //記録追加
			_addPurchaseRecord(aHistory.Time, aIapID, aCampaignId, aCampaignGid, aPrice);
        }
    }

    /// <summary>
    /// パーラージェム記録追加
    /// </summary>
    /// <param name="aTime">UniversalTime</param>
    /// <param name="aGem">パーラージェム使用数</param>
    private void _addUseGem(Int64 aTime, short aGem)
    {
        UseGemRecord aRecord = new UseGemRecord();
        aRecord.mTime = aTime;
        aRecord.mGem = aGem;
        
        mUseGemList.Add(aRecord);
        // Keeps at most the 200 newest records by removing the oldest, at index 0, after each
        // append. The check runs after every single append, so the list never holds more than 201
        // entries at any moment.
        if (mUseGemList.Count > mUseGemListMax)
        {
        	mUseGemList.RemoveAt(0);
        }
    }

    /// <summary>
    /// パーラージェム使用
    /// </summary>
    /// <param name="aTime">UniversalTime</param>
    /// <param name="aGem">パーラージェム使用数</param>
    private void _useGem(Int64 aTime, short aGem)
    {
        // Updates cumulative totals that survive trimming, then stores the timed record. Example:
        // after 250 uses of 3 gems each, mUseGemCnt is 250 and mUseGemAmount is 750. The list
        // holds only 200 records, so a range query over all time sums to 600.
        ++mUseGemCnt;
        mUseGemAmount += aGem;
        // mUseGemMax only grows; only Initialize sets it back to 0.
        if (aGem > mUseGemMax)
        {
        	mUseGemMax = aGem;
        }
        _addUseGem(aTime, aGem);
    }
    
    /// <summary>
    /// トータル使用パーラージェム数
    /// </summary>
    /// <returns>トータル使用パーラージェム数</returns>
    public int GetUseGemAmount()
    {
    	// Returns the cumulative total, which can exceed any range query because it also counts
    	// trimmed records.
    	return mUseGemAmount;
    }
    
    /// <summary>
    /// トータル使用パーラージェム数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>トータル使用パーラージェム数</returns>
    public int GetUseGemAmount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetUseGemAmount(aStart, aEnd);
    }
    
    /// <summary>
    /// トータル使用パーラージェム数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>トータル使用パーラージェム数</returns>
    public int GetUseGemAmount(Int64 aStartTime, Int64 aEndTime)
    {
        // Sums only the records still in the list, using the same backward scan and early stop as
        // the purchase queries.
        int aAmount = 0;
        
    	for (int i = mUseGemList.Count - 1; i >= 0; --i)
    	{
    		UseGemRecord aRecord = mUseGemList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				aAmount += aRecord.mGem;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aAmount;
    }
    
    /// <summary>
    /// パーラージェム最大使用数
    /// </summary>
    /// <returns>パーラージェム最大使用数</returns>
    public short GetUseGemMax()
    {
    	// All-time maximum, kept even after the record that set it has been trimmed.
    	return mUseGemMax;
    }
	
    /// <summary>
    /// パーラージェム最大使用数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>パーラージェム最大使用数</returns>
    public short GetUseGemMax(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetUseGemMax(aStart, aEnd);
    }
    
    /// <summary>
    /// パーラージェム最大使用数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>パーラージェム最大使用数</returns>
    public short GetUseGemMax(Int64 aStartTime, Int64 aEndTime)
    {
        // Range maximum over the retained records; returns 0 when the window matches nothing.
        short aMax = 0;
        
    	for (int i = mUseGemList.Count - 1; i >= 0; --i)
    	{
    		UseGemRecord aRecord = mUseGemList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			if (aRecord.mGem > aMax)
    			{
					aMax = aRecord.mGem;
				}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aMax;
    }
    
    /// <summary>
    /// パーラージェム使用回数
    /// </summary>
    /// <returns>パーラージェム使用回数</returns>
    public int GetUseGemCount()
    {
    	// Cumulative count of every gem use since the last reset, not limited to the 200 retained
    	// records.
    	return mUseGemCnt;
    }
    
    /// <summary>
    /// パーラージェム使用回数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>パーラージェム使用回数</returns>
    public int GetUseGemCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetUseGemCount(aStart, aEnd);
    }
    
    /// <summary>
    /// パーラージェム使用回数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>パーラージェム使用回数</returns>
    public int GetUseGemCount(Int64 aStartTime, Int64 aEndTime)
    {
        // Counts the records in the trailing run inside the window, with at most 200 available.
        int aCnt = 0;
        
    	for (int i = mUseGemList.Count - 1; i >= 0; --i)
    	{
    		UseGemRecord aRecord = mUseGemList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// ブースター購入
    /// </summary>
    /// <param name="aShopID">ショップID</param>
    /// <param name="aGem">パーラージェム</param>
    public void BuyBooster(short aShopID, short aGem)
    {
		// One timestamp is shared by the gem record and the booster record, so both land in the
		// same query windows.
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		_useGem(aTime, aGem);
		_addBuyBoosterRecord(aTime, aShopID, aGem);
    }
    
    /// <summary>
    /// ブースター購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    /// <param name="aShopID">ショップID</param>
    /// <param name="aGem">パーラージェム</param>
    private void _addBuyBoosterRecord(Int64 aUniversalTime, short aShopID, short aGem)
    {
        BuyBoosterRecord aRecord = new BuyBoosterRecord();
        aRecord.mTime = aUniversalTime;
        aRecord.mShopID = aShopID;
        aRecord.mGem = aGem;
        
        // Booster purchase records have no trimming step, unlike most lists here.
        mBuyBoosterList.Add(aRecord);
    }
    
    /// <summary>
    /// ブースター購入回数取得
    /// </summary>
    /// <returns>ブースター購入回数</returns>
    public int GetBuyBoostCount()
    {
        // Whole list size with no time filter.
        return mBuyBoosterList.Count;
    }

    /// <summary>
    /// ブースター購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ブースター購入回数</returns>
    public int GetBuyBoostCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyBoostCount(aStart, aEnd);
    }
    
    /// <summary>
    /// ブースター購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ブースター購入回数</returns>
    public int GetBuyBoostCount(Int64 aStartTime, Int64 aEndTime)
    {
        // Counts the trailing run of purchases inside the window, scanning newest first.
        int aCnt = 0;
        
    	for (int i = mBuyBoosterList.Count - 1; i >= 0; --i)
    	{
    		BuyBoosterRecord aRecord = mBuyBoosterList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// ブースター購入時最大パーラージェム
    /// </summary>
    /// <returns>ブースター購入時最大パーラージェム</returns>
    public short GetBuyBoosterGemMax()
    {
		return GetBuyBoosterGemMax(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// ブースター購入時最大パーラージェム
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ブースター購入時最大パーラージェム</returns>
    public short GetBuyBoosterGemMax(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyBoosterGemMax(aStart, aEnd);
    }
    
    /// <summary>
    /// ブースター購入時最大パーラージェム
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ブースター購入時最大パーラージェム</returns>
    public short GetBuyBoosterGemMax(Int64 aStartTime, Int64 aEndTime)
    {
        // Starts at 0 and keeps the largest gem cost found among in-window records, scanning
        // newest first.
        short aMax = 0;
        
    	for (int i = mBuyBoosterList.Count - 1; i >= 0; --i)
    	{
    		BuyBoosterRecord aRecord = mBuyBoosterList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			if (aRecord.mGem > aMax)
    			{
					aMax = aRecord.mGem;
				}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aMax;
    }

    /// <summary>
    /// ブースター使用
    /// </summary>
    /// <param name="aBoosterKind">ブースター種類</param>
    /// <param name="aNum">使用数</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <param name="aCondition">ステージゴール種類</param>
    public void UseBooster(Def.BOOSTER_KIND aBoosterKind, short aNum, Def.SERIES aSeriese, Def.STAGE_WIN_CONDITION aCondition)
    {
		// Booster use records the kind and quantity but spends no gems.
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		_addUseBoosterRecord(aTime, (short)aBoosterKind, aNum, (short)aSeriese, (short)aCondition);
    }
    
    /// <summary>
    /// ブースター使用記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    /// <param name="aBoosterKind">ブースター種類</param>
    /// <param name="aNum">使用数</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <param name="aCondition">ステージゴール種類</param>
    private void _addUseBoosterRecord(Int64 aUniversalTime, short aBoosterKind, short aNum, short aSeriese, short aCondition)
    {
        UseBoosterRecord aRecord = new UseBoosterRecord();
        aRecord.mTime = aUniversalTime;
        aRecord.mKind = aBoosterKind;
        aRecord.mNum = aNum;
        aRecord.mSeriese = aSeriese;
        aRecord.mStageCondition = aCondition;
        
        mUseBoosterList.Add(aRecord);
        // Capped at 200 records, oldest removed first.
        if (mUseBoosterList.Count > mUseBoosterListMax)
        {
        	mUseBoosterList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// ブースター使用回数取得
    /// </summary>
    /// <param name="aBoosterKind">ブースター種類</param>
    /// <returns>ブースター使用回数</returns>
    public int GetBoosterUseCount(short aBoosterKind)
    {
        // The no-argument form covers epoch..now but still sees only the 200 retained records.
        return GetBoosterUseCount(aBoosterKind, DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }

    /// <summary>
    /// ブースター使用回数取得
    /// </summary>
    /// <param name="aBoosterKind">ブースター種類</param>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ブースター使用回数</returns>
    public int GetBoosterUseCount(short aBoosterKind, DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBoosterUseCount(aBoosterKind, aStart, aEnd);
    }
    
    /// <summary>
    /// ブースター使用回数取得
    /// </summary>
    /// <param name="aBoosterKind">ブースター種類</param>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ブースター使用回数</returns>
    public int GetBoosterUseCount(short aBoosterKind, Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	for (int i = mUseBoosterList.Count - 1; i >= 0; --i)
    	{
    		UseBoosterRecord aRecord = mUseBoosterList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			// Sums mNum, the quantity used, rather than counting records. Two records of kind
    			// 2 with mNum 1 and 3 give 4.
    			if (aBoosterKind == aRecord.mKind)
    			{
					aCnt += aRecord.mNum;
				}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }
    
    /// <summary>
    /// 使用ブースター種類配列取得
    /// </summary>
    /// <returns>使用ブースター種類配列（使用回数降順）</returns>
    public int[] GetUseBoosterKindArray()
    {
        return GetUseBoosterKindArray(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// 使用ブースター種類配列取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>使用ブースター種類配列（使用回数降順）</returns>
    public int[] GetUseBoosterKindArray(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetUseBoosterKindArray(aStart, aEnd);
    }
    
    /// <summary>
    /// 使用ブースター種類配列取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>使用ブースター種類配列（使用回数降順）</returns>
    public int[] GetUseBoosterKindArray(Int64 aStartTime, Int64 aEndTime)
    {
        // One slot for each booster kind, so every recorded kind must lie within 0..14. Any other
        // kind throws IndexOutOfRangeException during the scan.
        int[] aCntArray = new int[15];
    	for (int i = mUseBoosterList.Count - 1; i >= 0; --i)
    	{
    		UseBoosterRecord aRecord = mUseBoosterList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			// Accumulates quantities per kind over the trailing run of in-window records.
    			aCntArray[(int)aRecord.mKind] += aRecord.mNum;
    		}
    		else
    		{
    			break;
    		}
    	}
    	List<_UseBooster> aList = new List<_UseBooster>();
    	// The loop starts at 1, so kind 0 never appears in the result. Kinds with a zero total are
    	// also left out.
    	for (int i = 1; i < aCntArray.Length; ++i)
    	{
            if (aCntArray[i] > 0)
            {
			    _UseBooster aUB = new _UseBooster();
			    aUB.mKind = i;
			    aUB.mCnt = aCntArray[i];
			    aList.Add(aUB);
            }
    	}
        // Orders by total, highest first. List.Sort is not stable, so kinds with equal totals can
        // come out in either order. Example: totals kind 3 = 5, kind 1 = 2 and kind 7 = 5 give 3
        // and 7 in some order, then 1.
        aList.Sort((_UseBooster a, _UseBooster b) => 
        {
            return b.mCnt - a.mCnt;
		});
        
        // The result holds only kind numbers, without their totals. A window with no uses returns
        // an empty array.
        int[] aResultArray = new int[aList.Count];
        for (int i = 0; i < aList.Count; ++i)
        {
        	aResultArray[i] = aList[i].mKind;
        }
    	
    	return aResultArray;
    }
    
    /// <summary>
    /// 使用ブースター使用数
    /// </summary>
    private class _UseBooster
    {
    	/// <summary>
    	/// Pairs a booster kind with its summed quantity so the two stay together while sorting.
    	/// </summary>
    	public int mKind;
    	public int mCnt;
	}

    /// <summary>
    /// 連続チャレンジ購入
    /// </summary>
    /// <param name="aNum">コンティニュー回数</param>
    /// <param name="aGem">消費パーラージェム</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <param name="aCondition">ステージゴール種類</param>
    public void BuyContinue(short aNum, short aGem, Def.SERIES aSeriese, Def.STAGE_WIN_CONDITION aCondition)
    {
		// The gem charge is recorded as its own use even when the continue record below replaces
		// the previous one.
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		_useGem(aTime, aGem);

		_addBuyContinueRecord(aTime, aNum, (short)aSeriese, (short)aCondition);
    }
    
    /// <summary>
    /// コンティニュー購入追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    /// <param name="aNum">コンティニュー回数</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <param name="aCondition">ステージゴール種類</param>
    private void _addBuyContinueRecord(Int64 aUniversalTime, short aNum, short aSeriese, short aCondition, bool aAdd = false)
    {
        BuyContinueRecord aRecord = new BuyContinueRecord();
        aRecord.mTime = aUniversalTime;
        aRecord.mNum = aNum;
        aRecord.mSeriese = aSeriese;
        aRecord.mStageCondition = aCondition;

		// aAdd is true only when replaying records from the file. Live calls may merge with the
		// last record.
		BuyContinueRecord aLast = null;
		if (!aAdd && mBuyContinueList.Count > 0)
		{
			aLast = mBuyContinueList[mBuyContinueList.Count - 1];
		}
		// A live continue with aNum above 1, on the same series and win condition as the last
		// record, overwrites that record, so a run of continues keeps only the latest count.
		// Example: counts 1 then 2 on the same stage leave one record with mNum 2, and
		// GetBuyContinueCount returns 2, not 3. A count of 1 always appends.
		if (aLast != null && aNum > 1 && aSeriese == aLast.mSeriese && aCondition == aLast.mStageCondition)
		{
			//同条件の一個前は消しておく
			mBuyContinueList[mBuyContinueList.Count - 1] = aRecord;
		}
		else
		{
			mBuyContinueList.Add(aRecord);
		}

        // _ContinueMax lives only in memory. Serialize does not write it, and it is rebuilt during
        // loading from the counts replayed here.
        if (aNum > _ContinueMax)
        {
        	_ContinueMax = aNum;
        }
        
        // Trimming follows both paths, but only an append can push the list past 200.
        if (mBuyContinueList.Count > mBuyContinueListMax)
        {
        	mBuyContinueList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// ヘルプ購入回数取得
    /// </summary>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <returns>ヘルプ購入回数</returns>
    public int GetBuyContinueCount(Def.SERIES aSeriese = Def.SERIES.SM_ALL)
    {
        return GetBuyContinueCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aSeriese);
    }

    /// <summary>
    /// ヘルプ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <returns>ヘルプ購入回数</returns>
    public int GetBuyContinueCount(DateTime aStartTime, DateTime aEndTime, Def.SERIES aSeriese = Def.SERIES.SM_ALL)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyContinueCount(aStart, aEnd, aSeriese);
    }
    
    /// <summary>
    /// ヘルプ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <returns>ヘルプ購入回数</returns>
    public int GetBuyContinueCount(Int64 aStartTime, Int64 aEndTime, Def.SERIES aSeriese = Def.SERIES.SM_ALL)
    {
        int aCnt = 0;
        
    	for (int i = mBuyContinueList.Count - 1; i >= 0; --i)
    	{
    		BuyContinueRecord aRecord = mBuyContinueList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			// SM_ALL sums every in-window record. Any other series sums only records whose
    			// stored series equals it. The result is a total of continue counts, not a number
    			// of purchases.
    			if (aSeriese == Def.SERIES.SM_ALL)
    			{
	    			aCnt += aRecord.mNum;
	    		}
	    		else
	    		{
	    			if (aRecord.mSeriese == (short)aSeriese)
	    			{
    					aCnt += aRecord.mNum;
    				}
	    		}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// ヘルプ購入時最大回数
    /// </summary>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <returns>ヘルプ購入時最大回数</returns>
    public short GetBuyContinueMax(Def.SERIES aSeriese = Def.SERIES.SM_ALL)
    {
		return GetBuyContinueMax(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aSeriese);
    }
    
    /// <summary>
    /// ヘルプ購入時最大回数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <returns>ヘルプ購入時最大回数</returns>
    public short GetBuyContinueMax(DateTime aStartTime, DateTime aEndTime, Def.SERIES aSeriese = Def.SERIES.SM_ALL)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyContinueMax(aStart, aEnd, aSeriese);
    }
    
    /// <summary>
    /// ヘルプ購入時最大回数
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <param name="aSeriese">シリーズ種類</param>
    /// <returns>ヘルプ購入時最大回数</returns>
    public short GetBuyContinueMax(Int64 aStartTime, Int64 aEndTime, Def.SERIES aSeriese = Def.SERIES.SM_ALL)
    {
        short aMax = 0;
        
    	for (int i = mBuyContinueList.Count - 1; i >= 0; --i)
    	{
    		BuyContinueRecord aRecord = mBuyContinueList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			// The count is compared before the series filter is applied, as in GetPurchaseMax.
    			if (aRecord.mNum > aMax)
    			{
	    			if (aSeriese == Def.SERIES.SM_ALL)
	    			{
		    			aMax = aRecord.mNum;
		    		}
		    		else
		    		{
		    			if (aRecord.mSeriese == (short)aSeriese)
		    			{
	    					aMax = aRecord.mNum;
	    				}
		    		}
				}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aMax;
    }

    /// <summary>
    /// ハート購入
    /// </summary>
    /// <param name="aGem">消費パーラージェム</param>
    public void BuyHeart(short aGem)
    {
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		// The gem charge and the heart record share one timestamp.
		_useGem(aTime, aGem);
		_addBuyHeartRecord(aTime);
    }
    
    /// <summary>
    /// ハート購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    private void _addBuyHeartRecord(Int64 aUniversalTime)
    {
        BuyHeartRecord aRecord = new BuyHeartRecord();
        aRecord.mTime = aUniversalTime;
        
        mBuyHeartList.Add(aRecord);
        if (mBuyHeartList.Count > mBuyHeartListMax)
        {
        	mBuyHeartList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// ハート購入回数取得
    /// </summary>
    /// <returns>ハート購入回数</returns>
    public int GetBuyHeartCount()
    {
		return GetBuyHeartCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// ハート購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ハート購入回数</returns>
    public int GetBuyHeartCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyHeartCount(aStart, aEnd);
    }
    
    /// <summary>
    /// ハート購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>ハート購入回数</returns>
    public int GetBuyHeartCount(Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	// Counts the trailing run of in-window heart purchases, newest first.
    	for (int i = mBuyHeartList.Count - 1; i >= 0; --i)
    	{
    		BuyHeartRecord aRecord = mBuyHeartList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// 無限ハート購入
    /// </summary>
    /// <param name="aGem">消費パーラージェム</param>
    public void BuyMugenHeart(short aGem)
    {
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		// Unlimited-heart purchases charge gems and store only the time.
		_useGem(aTime, aGem);
		_addBuyMugenHeartRecord(aTime);
    }
    
    /// <summary>
    /// 無限ハート購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    private void _addBuyMugenHeartRecord(Int64 aUniversalTime)
    {
        BuyMugenHeartRecord aRecord = new BuyMugenHeartRecord();
        aRecord.mTime = aUniversalTime;
        
        mBuyMHeartList.Add(aRecord);
        if (mBuyMHeartList.Count > mBuyMHeartListMax)
        {
        	mBuyMHeartList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// 無限ハート購入回数取得
    /// </summary>
    /// <returns>無限ハート購入回数</returns>
    public int GetBuyMugenHeartCount()
    {
		return GetBuyMugenHeartCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// 無限ハート購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>無限ハート購入回数</returns>
    public int GetBuyMugenHeartCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyMugenHeartCount(aStart, aEnd);
    }
    
    /// <summary>
    /// 無限ハート購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>無限ハート購入回数</returns>
    public int GetBuyMugenHeartCount(Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	for (int i = mBuyMHeartList.Count - 1; i >= 0; --i)
    	{
    		BuyMugenHeartRecord aRecord = mBuyMHeartList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// スキップ購入
    /// </summary>
    /// <param name="aGem">消費パーラージェム</param>
    public void BuySkip(short aGem)
    {
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		// Skip purchases charge gems and store only the time.
		_useGem(aTime, aGem);
		_addBuySkipRecord(aTime);
    }
    
    /// <summary>
    /// スキップ購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    private void _addBuySkipRecord(Int64 aUniversalTime)
    {
        BuySkipRecord aRecord = new BuySkipRecord();
        aRecord.mTime = aUniversalTime;
        
        mBuySkipList.Add(aRecord);
        if (mBuySkipList.Count > mBuySkipListMax)
        {
        	mBuySkipList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// スキップ購入回数取得
    /// </summary>
    /// <returns>スキップ購入回数</returns>
    public int GetBuySkipCount()
    {
		return GetBuySkipCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// スキップ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>スキップ購入回数</returns>
    public int GetBuySkipCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuySkipCount(aStart, aEnd);
    }
    
    /// <summary>
    /// スキップ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>スキップ購入回数</returns>
    public int GetBuySkipCount(Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	for (int i = mBuySkipList.Count - 1; i >= 0; --i)
    	{
    		BuySkipRecord aRecord = mBuySkipList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// スペシャル商品描画数・購入数を1increment
    /// </summary>
    /// <param name="aChanceType">商品種類</param>
    /// <param name="aBuy">購入ならtrue</param>
    /// <param name="aGem">消費パーラージェム</param>
    public void CountSpecialChance(short aChanceType, bool aBuy, short aGem)
    {
    	// Looks up the record for the type, or creates one with zeroed counters and an empty list.
    	// The first call for a type therefore leaves it in the dictionary, where later saves
    	// include it.
    	ChanceRecord aRecord = null;
    	if (mChanceDict.ContainsKey(aChanceType))
    	{
    		aRecord = mChanceDict[aChanceType];
    	}
    	else
    	{
    		aRecord = new ChanceRecord();
    		aRecord.mType = aChanceType;
    		aRecord.mOfferCnt = 0;
    		aRecord.mBuyCnt = 0;
		    aRecord.mList = new List<BuyChanceRecord>();
    		mChanceDict.Add(aChanceType, aRecord);
    	}

        // Every call counts one offer. A purchase also increments the buy counter, appends a
        // timestamp and charges gems. Example: an item shown three times and bought once gives
        // mOfferCnt 3 and mBuyCnt 1.
        ++aRecord.mOfferCnt;
    	if (aBuy)
    	{
			Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
			++aRecord.mBuyCnt;
			_addSpecialChanceRecord(aRecord, aTime);
			_useGem(aTime, aGem);
		}
    }
    
    /// <summary>
    /// スペシャル商品購入記録追加
    /// </summary>
    /// <param name="aRecord">記録</param>
    /// <param name="aUniversalTime">UniversalTime</param>
    private void _addSpecialChanceRecord(ChanceRecord aRecord, Int64 aUniversalTime)
    {
        BuyChanceRecord aSubRecord = new BuyChanceRecord();
        aSubRecord.mTime = aUniversalTime;
        
        aRecord.mList.Add(aSubRecord);
        // The per-type timestamp list is trimmed to 200 entries, while mBuyCnt keeps the full
        // count.
        if (aRecord.mList.Count > mBuyChanceListMax)
        {
        	aRecord.mList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// スペシャル商品購入回数取得
    /// </summary>
    /// <param name="aChanceType">商品種類</param>
    /// <returns>スペシャル商品購入回数</returns>
    public int GetBuySpecialChanceCount(short aChanceType)
    {
    	// All-time buy counter for the type. Returns 0 when the type has never been offered.
    	if (mChanceDict.ContainsKey(aChanceType))
    	{
    		return mChanceDict[aChanceType].mBuyCnt;
		}
        return 0;
    }
    
    /// <summary>
    /// スペシャル商品購入回数取得
    /// </summary>
    /// <param name="aChanceType">商品種類</param>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>スペシャル商品購入回数</returns>
    public int GetBuySpecialChanceCount(short aChanceType, DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuySpecialChanceCount(aChanceType, aStart, aEnd);
    }
    
    /// <summary>
    /// スペシャル商品購入回数取得
    /// </summary>
    /// <param name="aChanceType">商品種類</param>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>スペシャル商品購入回数</returns>
    public int GetBuySpecialChanceCount(short aChanceType, Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	if (mChanceDict.ContainsKey(aChanceType))
    	{
			// Scans the type's own timestamp list newest first and stops at the first time outside
			// the window. An unknown type returns 0.
			for (int i = mChanceDict[aChanceType].mList.Count - 1; i >= 0; --i)
			{
				BuyChanceRecord aRecord = mChanceDict[aChanceType].mList[i];
				if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
				{
					++aCnt;
				}
	    		else
	    		{
	    			break;
	    		}
	    	}
		}
    	
    	return aCnt;
    }
    
    /// <summary>
    /// 特別ガシャ購入
    /// </summary>
    /// <param name="aNum">Num</param>
    /// <param name="aSale">Sale</param>
    /// <param name="aGem">パーラージェム</param>
    public void BuyAdvGasya(short aNum, short aSale, short aGem)
    {
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		// The gem cost is charged to the general totals and also kept on the gacha record for the
		// split queries below.
		_useGem(aTime, aGem);
		_addBuyAdvGasyaRecord(aTime, aNum, aSale, aGem);
    }
    
    /// <summary>
    /// 特別ガシャ購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    /// <param name="aNum">Num</param>
    /// <param name="aSale">Sale</param>
    /// <param name="aGem">パーラージェム</param>
    private void _addBuyAdvGasyaRecord(Int64 aUniversalTime, short aNum, short aSale, short aGem)
    {
        BuyAdvGasyaRecord aRecord = new BuyAdvGasyaRecord();
        aRecord.mTime = aUniversalTime;
        aRecord.mNum = aNum;
        aRecord.mSale = aSale;
        aRecord.mGem = aGem;
        
        mBuyAdvGasyaList.Add(aRecord);
        // Capped at 200 records, oldest removed first.
        if (mBuyAdvGasyaList.Count > mBuyAdvGasyaListMax)
        {
        	mBuyAdvGasyaList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 特別ガシャ課金額取得
    /// </summary>
    /// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>課金AdvGasyaパーラージェムの合計</returns>
    public int GetAdvGasyaGemAmount(bool aAll = true, bool aSale = false)
    {
		return GetAdvGasyaGemAmount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aAll, aSale);
    }
    
    /// <summary>
    /// 特別ガシャ課金額取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
	/// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>課金AdvGasyaパーラージェムの合計</returns>
    public int GetAdvGasyaGemAmount(DateTime aStartTime, DateTime aEndTime, bool aAll = true, bool aSale = false)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetAdvGasyaGemAmount(aStart, aEnd, aAll, aSale);
    }
    
    /// <summary>
    /// 特別ガシャ課金額取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
	/// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>課金AdvGasyaパーラージェムの合計</returns>
    public int GetAdvGasyaGemAmount(Int64 aStartTime, Int64 aEndTime, bool aAll = true, bool aSale = false)
    {
        // mSale 0 counts as normal and mSale above 0 counts as a sale. A negative mSale is
        // included only when aAll is true. Example: gems 100 with sale 0 and 80 with sale 1 sum to
        // 180 with aAll, 100 for normal and 80 for sale.
        int aPurchaseAmount = 0;
        
    	for (int i = mBuyAdvGasyaList.Count - 1; i >= 0; --i)
    	{
    		BuyAdvGasyaRecord aRecord = mBuyAdvGasyaList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			if (aAll)
    			{
					aPurchaseAmount += aRecord.mGem;
	    		}
	    		else if (!aSale)
	    		{
	    			if (aRecord.mSale == (short)0)
	    			{
						aPurchaseAmount += aRecord.mGem;
					}
	    		}
	    		else
	    		{
	    			if (aRecord.mSale > (short)0)
	    			{
						aPurchaseAmount += aRecord.mGem;
					}
	    		}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aPurchaseAmount;
    }
    
    /// <summary>
    /// 特別ガシャ購入回数取得
    /// </summary>
    /// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>特別ガシャ購入回数</returns>
    public int GetBuyAdvGasyaCount(bool aAll = true, bool aSale = false)
    {
		return GetBuyAdvGasyaCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aAll, aSale);
    }

    /// <summary>
    /// 特別ガシャ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
	/// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>特別ガシャ購入回数</returns>
    public int GetBuyAdvGasyaCount(DateTime aStartTime, DateTime aEndTime, bool aAll = true, bool aSale = false)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyAdvGasyaCount(aStart, aEnd, aAll, aSale);
    }

    /// <summary>
    /// 特別ガシャ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
	/// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>特別ガシャ購入回数</returns>
    public int GetBuyAdvGasyaCount(Int64 aStartTime, Int64 aEndTime, bool aAll = true, bool aSale = false)
    {
        // Counts in-window records with the same three-way sale filter as GetAdvGasyaGemAmount.
        int aCnt = 0;
        
    	for (int i = mBuyAdvGasyaList.Count - 1; i >= 0; --i)
    	{
    		BuyAdvGasyaRecord aRecord = mBuyAdvGasyaList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			if (aAll)
    			{
					++aCnt;
	    		}
	    		else if (!aSale)
	    		{
	    			if (aRecord.mSale == (short)0)
	    			{
						++aCnt;
					}
	    		}
	    		else
	    		{
	    			if (aRecord.mSale > (short)0)
	    			{
						++aCnt;
					}
	    		}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// 特別ガシャ購入時最大パーラージェム
    /// </summary>
    /// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>特別ガシャ購入時最大パーラージェム</returns>
    public int GetBuyAdvGasyaGemMax(bool aAll = true, bool aSale = false)
    {
		return GetBuyAdvGasyaGemMax(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now, aAll, aSale);
    }
    
    /// <summary>
    /// 特別ガシャ購入時最大パーラージェム
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
	/// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>特別ガシャ購入時最大パーラージェム</returns>
    public int GetBuyAdvGasyaGemMax(DateTime aStartTime, DateTime aEndTime, bool aAll = true, bool aSale = false)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyAdvGasyaGemMax(aStart, aEnd, aAll, aSale);
    }
    
    /// <summary>
    /// 特別ガシャ購入時最大パーラージェム
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
	/// <param name="aAll">通常/Saleの合計</param>
    /// <param name="aSale">通常はfalse、Saleならtrue</param>
    /// <returns>特別ガシャ購入時最大パーラージェム</returns>
    public int GetBuyAdvGasyaGemMax(Int64 aStartTime, Int64 aEndTime, bool aAll = true, bool aSale = false)
    {
        // Starts at 0. The gem value is compared before the sale filter, so a larger record that
        // fails the filter leaves the maximum unchanged.
        int aMax = 0;
        
    	for (int i = mBuyAdvGasyaList.Count - 1; i >= 0; --i)
    	{
    		BuyAdvGasyaRecord aRecord = mBuyAdvGasyaList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
    			if (aRecord.mGem > aMax)
    			{
	    			if (aAll)
	    			{
						aMax = aRecord.mGem;
		    		}
		    		else if (!aSale)
		    		{
		    			if (aRecord.mSale == (short)0)
		    			{
							aMax = aRecord.mGem;
						}
		    		}
		    		else
		    		{
		    			if (aRecord.mSale > (short)0)
		    			{
							aMax = aRecord.mGem;
						}
		    		}
				}
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aMax;
    }

    /// <summary>
    /// 特別ガシャメダル購入
    /// </summary>
    /// <param name="aGem">消費パーラージェム</param>
    public void BuyAdvMedal(short aGem)
    {
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		// Medal purchases charge gems and store only the time, capped at 200 records.
		_useGem(aTime, aGem);
		_addBuyAdvMedalRecord(aTime);
    }
    
    /// <summary>
    /// 特別ガシャメダル購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    private void _addBuyAdvMedalRecord(Int64 aUniversalTime)
    {
        BuyAdvMedalRecord aRecord = new BuyAdvMedalRecord();
        aRecord.mTime = aUniversalTime;
        
        mBuyAdvMedalList.Add(aRecord);
        if (mBuyAdvMedalList.Count > mBuyAdvMedalListMax)
        {
        	mBuyAdvMedalList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// 特別ガシャメダル購入回数取得
    /// </summary>
    /// <returns>特別ガシャメダル購入回数</returns>
    public int GetBuyAdvMedalCount()
    {
		return GetBuyAdvMedalCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// 特別ガシャメダル購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>特別ガシャメダル購入回数</returns>
    public int GetBuyAdvMedalCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyAdvMedalCount(aStart, aEnd);
    }
    
    /// <summary>
    /// 特別ガシャメダル購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>特別ガシャメダル購入回数</returns>
    public int GetBuyAdvMedalCount(Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	for (int i = mBuyAdvMedalList.Count - 1; i >= 0; --i)
    	{
    		BuyAdvMedalRecord aRecord = mBuyAdvMedalList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// 特別ガシャチャレンジ購入
    /// </summary>
    /// <param name="aGem">消費パーラージェム</param>
    public void BuyAdvContinue(short aGem)
    {
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		// Challenge purchases charge gems and store only the time, capped at 200 records.
		_useGem(aTime, aGem);
		_addBuyAdvContinueRecord(aTime);
    }
    
    /// <summary>
    /// 特別ガシャチャレンジ購入記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    private void _addBuyAdvContinueRecord(Int64 aUniversalTime)
    {
        BuyAdvContinueRecord aRecord = new BuyAdvContinueRecord();
        aRecord.mTime = aUniversalTime;
        
        mBuyAdvContinueList.Add(aRecord);
        if (mBuyAdvContinueList.Count > mBuyAdvContinueListMax)
        {
        	mBuyAdvContinueList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// 特別ガシャチャレンジ購入回数取得
    /// </summary>
    /// <returns>特別ガシャチャレンジ購入回数</returns>
    public int GetBuyAdvContinueCount()
    {
		return GetBuyAdvContinueCount(DateTimeUtil.UnitLocalTimeEpoch, DateTime.Now);
    }
    
    /// <summary>
    /// 特別ガシャチャレンジ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>特別ガシャチャレンジ購入回数</returns>
    public int GetBuyAdvContinueCount(DateTime aStartTime, DateTime aEndTime)
    {
		Int64 aStart = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aStartTime);
		Int64 aEnd = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(aEndTime);
		return GetBuyAdvContinueCount(aStart, aEnd);
    }
    
    /// <summary>
    /// 特別ガシャチャレンジ購入回数取得
    /// </summary>
    /// <param name="aStartTime">学習開始時間</param>
    /// <param name="aEndTime">学習終了時間</param>
    /// <returns>特別ガシャチャレンジ購入回数</returns>
    public int GetBuyAdvContinueCount(Int64 aStartTime, Int64 aEndTime)
    {
        int aCnt = 0;
        
    	for (int i = mBuyAdvContinueList.Count - 1; i >= 0; --i)
    	{
    		BuyAdvContinueRecord aRecord = mBuyAdvContinueList[i];
    		if (aRecord.mTime >= aStartTime && aRecord.mTime <= aEndTime)
    		{
				++aCnt;
    		}
    		else
    		{
    			break;
    		}
    	}
    	
    	return aCnt;
    }

    /// <summary>
    /// プレイ
    /// </summary>
    /// <param name="aSeriese">シリーズ</param>
    /// <param name="aCondition">ステージゴール種類</param>
    /// <param name="aWin">勝利ならtrue</param>
    /// <param name="aStar">Star</param>
    /// <param name="aMakeSpecial">生成したスペシャル数</param>
    /// <param name="aSwapSpecial">コンボさせたスペシャル数</param>
    public void Play(Def.SERIES aSeriese, Def.STAGE_WIN_CONDITION aCondition, bool aWin, short aStar, short aMakeSpecial, short aSwapSpecial)
    {
		// Play results are recorded without touching any gem totals.
		Int64 aTime = DateTimeUtil.LoacalDateTimeToUnixTimeStamp(DateTime.Now);
		_addPlayRecord(aTime, (short)aSeriese, (short)aCondition, aWin, aStar, aMakeSpecial, aSwapSpecial);
    }
    
    /// <summary>
    /// プレイ記録追加
    /// </summary>
    /// <param name="aUniversalTime">UniversalTime</param>
    /// <param name="aSeriese">シリーズ</param>
    /// <param name="aCondition">ステージゴール種類</param>
    /// <param name="aWin">勝利ならtrue</param>
    /// <param name="aStar">Star</param>
    /// <param name="aMakeSpecial">生成したスペシャル数</param>
    /// <param name="aSwapSpecial">コンボさせたスペシャル数</param>
    private void _addPlayRecord(Int64 aUniversalTime, short aSeriese, short aCondition, bool aWin, short aStar, short aMakeSpecial, short aSwapSpecial)
    {
        PlayRecord aRecord = new PlayRecord();
        aRecord.mTime = aUniversalTime;
        aRecord.mSeriese = aSeriese;
        aRecord.mStageCondition = aCondition;
        aRecord.mWin = aWin;
        aRecord.mStar = aStar;
        aRecord.mMakeSpecial = aMakeSpecial;
        aRecord.mSwapSpecial = aSwapSpecial;
        
        mPlayList.Add(aRecord);
        // Capped at 200 records, oldest removed first.
        if (mPlayList.Count > mPlayListMax)
        {
        	mPlayList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 課金記録
    /// </summary>
    public class PurchaseRecord
    {
        /// <summary>
        /// 課金時間
        /// </summary>
        public Int64 mTime;
        
        /// <summary>
        /// IAP ID
        /// </summary>
        public short mIpaID;
        
        /// <summary>
        /// キャンペーンID 無ければ-1
        /// </summary>
        public short mCampaignId;
        
        /// <summary>
        /// キャンペーンGID 無ければ-1
        /// </summary>
        public short mCampaignGid;
        
        /// <summary>
        /// 日本円（税込み）
        /// </summary>
        public short mPrice;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PurchaseRecord()
        {
        }
        
        /// <summary>
        /// 非SD通常ものか
        /// </summary>
        /// <returns>非SD通常ものならtrue</returns>
        public bool IsNormal()
        {
        	//何を買ったか不明
            if (mIpaID == (short)-99)
            {
            	// Records imported with IAP id -99 are neither normal nor campaign.
            	return false;
			}

        	//キャンペーン記録なし
            if (mCampaignId == -1)
            {
            	// Any record with a known id and campaign id -1 counts as normal, whatever kind
            	// the id is. A campaign id of -99 from the import counts as a campaign, not as
            	// normal.
            	return true;
			}
			return false;
        }
        
        /// <summary>
        /// 非SDキャンペーンものか
        /// </summary>
        /// <returns>非SDキャンペーンものならtrue</returns>
        public bool IsCampaign()
        {
        	//何を買ったか不明
            if (mIpaID == (short)-99)
            {
            	return false;
			}

        	//キャンペーン記録あり
            if (mCampaignId == -1)
            {
				return false;
			}
			// For every id other than -99 this returns the opposite of IsNormal, so together the
			// two split the remaining records with no overlap.
			return true;
        }
    }

    /// <summary>
    /// パーラージェム使用記録
    /// </summary>
    public class UseGemRecord
    {
        /// <summary>
        /// 使用時間
        /// </summary>
        public Int64 mTime;
        
        /// <summary>
        /// パーラージェム使用数
        /// </summary>
        public short mGem;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UseGemRecord()
        {
        }
    }

    /// <summary>
    /// ブースター購入
    /// </summary>
    public class BuyBoosterRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// ショップID
        /// </summary>
        public short mShopID;

        /// <summary>
        /// パーラージェム
        /// </summary>
        public short mGem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyBoosterRecord()
        {
        }
    }

    /// <summary>
    /// ブースター使用記録
    /// </summary>
    public class UseBoosterRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// ブースター種類
        /// </summary>
        public short mKind;

        /// <summary>
        /// 使用数
        /// </summary>
        public short mNum;

        /// <summary>
        /// シリーズ
        /// </summary>
        public short mSeriese;

        /// <summary>
        /// ステージゴール条件
        /// </summary>
        public short mStageCondition;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UseBoosterRecord()
        {
        }
    }
    
    /// <summary>
    /// コンティニュー購入
    /// </summary>
    public class BuyContinueRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// 数
        /// </summary>
        public short mNum;

        /// <summary>
        /// シリーズ
        /// </summary>
        public short mSeriese;

        /// <summary>
        /// ステージゴール条件
        /// </summary>
        public short mStageCondition;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyContinueRecord()
        {
        }
    }

    /// <summary>
    /// ハート購入
    /// </summary>
    public class BuyHeartRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyHeartRecord()
        {
        }
    }

    /// <summary>
    /// 無限ハート購入
    /// </summary>
    public class BuyMugenHeartRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyMugenHeartRecord()
        {
        }
    }

    /// <summary>
    /// スキップ購入
    /// </summary>
    public class BuySkipRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuySkipRecord()
        {
        }
    }
    
    /// <summary>
    /// スペシャル商品購入
    /// </summary>
    public class BuyChanceRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyChanceRecord()
        {
        }
    }
    
    /// <summary>
    /// スペシャル描画購入記録
    /// </summary>
    public class ChanceRecord
    {
        /// <summary>
        /// 商品種類
        /// </summary>
        public short mType;
        
        /// <summary>
        /// 描画回数
        /// </summary>
        public int mOfferCnt;
        
        /// <summary>
        /// 購入回数
        /// </summary>
        public int mBuyCnt;
        
        /// <summary>
        /// 購入記録
        /// </summary>
        public List<BuyChanceRecord> mList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChanceRecord()
        {
        }
    }
    

    /// <summary>
    /// 特別ガシャ購入
    /// </summary>
    public class BuyAdvGasyaRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

		/// <summary>
        /// Num
        /// </summary>
        public short mNum;

		/// <summary>
        /// Sale
        /// </summary>
        public short mSale;

        /// <summary>
        /// パーラージェム
        /// </summary>
        public short mGem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyAdvGasyaRecord()
        {
        }
    }

    /// <summary>
    /// 特別ガシャメダル購入
    /// </summary>
    public class BuyAdvMedalRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyAdvMedalRecord()
        {
        }
    }
    
    /// <summary>
    /// 特別ガシャチャレンジ購入
    /// </summary>
    public class BuyAdvContinueRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuyAdvContinueRecord()
        {
        }
    }
        
    /// <summary>
    /// プレイ記録
    /// </summary>
    public class PlayRecord
    {
        /// <summary>
        /// 時間
        /// </summary>
        public Int64 mTime;

        /// <summary>
        /// シリーズ
        /// </summary>
        public short mSeriese;

        /// <summary>
        /// ステージゴール条件
        /// </summary>
        public short mStageCondition;

        /// <summary>
        /// 勝利ならtrue
        /// </summary>
        public bool mWin;

        /// <summary>
        /// Star
        /// </summary>
        public short mStar;

        /// <summary>
        /// 生成したスペシャル数
        /// </summary>
        public short mMakeSpecial;

        /// <summary>
        /// コンボさせたスペシャル数
        /// </summary>
        public short mSwapSpecial;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PlayRecord()
        {
        }
    }

	/// <summary>
	/// Per-series state held as object values. Callers must store a boxed int here, because
	/// Serialize unboxes it with a direct int cast.
	/// </summary>
	public Dictionary<Def.SERIES, System.Object> mMode7Id;
	/// <summary>
	/// Must also hold boxed int values, for the same reason as mMode7Id.
	/// </summary>
	public Dictionary<Def.SERIES, System.Object> mMode7RemainCount;
	/// <summary>
	/// Must hold boxed DateTime values. They are saved as Unix timestamps in universal time and
	/// come back from Deserialize converted to local time.
	/// </summary>
	public Dictionary<Def.SERIES, System.Object> mMode7LastTime;
}

/*
 * Keeps Facebook profile icons for a set of users keyed by uuid, taking a fresh cached icon from
 * disk where one exists and otherwise fetching icons one at a time. Each SetFBUserList overload
 * resets the table and seeds it from a game list, and FBUserData.status records each icon's
 * progress. Update steps a small state machine, IDLE to GET_ICON to WAIT_ICON, and keeps only one
 * FBIconRequest open at a time. mUnloadedNum counts the entries still waiting to load. Callers
 * poll GetIcon, GetIconStatus and IsIconCanged, or receive the callback set by the MyFriend
 * overload.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Holds one user's icon and load progress; changed becomes true once a fetch finishes, whether it
/// succeeds or fails.
/// </summary>
public class FBUserData
{
	public enum STATE : int {
		DEFAULT = 0,
		LOADING,
		SUCCESS,
		FAILURE
	}

	public FBUserData()
	{
		this.uuid	= 0;
		this.fbid 	= string.Empty;
		this.icon	= null;
		this.status = STATE.DEFAULT;
		this.changed= false;
	}

	public FBUserData(int aUuid, string aFbid, Texture2D aIcon)
	{
		this.uuid	= aUuid;
		this.fbid 	= aFbid;
		this.icon	= aIcon;
		this.status = STATE.DEFAULT;
		this.changed= false;
	}

	public int uuid {
		get; set;
	}
	public string fbid {
		get; set;
	}
	public Texture2D icon {
		get; set;
	}
	public STATE status {
		get; set;
	}
	public bool changed {
		get; set;
	}
}

public class FBUserManager
{
	
	public delegate void OnIconGetCallback(bool ret, int uuid, string fbid, Texture2D icon);
	private OnIconGetCallback mCallback;

	private enum STATE : int {
		IDLE = 0,
		GET_ICON,
		WAIT_ICON,
	}

	private STATE	mState;
	private	int 	mUnloadedNum;

	private FBIconManager	mIconMng;
	private FBIconRequest	mIconRequest;
	private FBUserData		mCurrentData;

    private bool mPriority;
	/// <summary>
	/// Maximum age, in minutes, of a cached icon file that AddDictionary will reuse instead of
	/// fetching again.
	/// </summary>
	private long mIconGetSpan = 10080L;

	private Dictionary<int, FBUserData> mDict = new Dictionary<int, FBUserData>();

	public FBUserManager()
	{
	}

	public static FBUserManager CreateInstance()
	{
		var mng = new FBUserManager();
		mng.Awake();
		SingletonMonoBehaviour<FBIconManager>.Instance.AddFBUserManager(mng);

		return mng;
	}
	
	public void SetPriority( bool aPriority )
	{
    	mPriority = aPriority;
	}
	
	public void SetIconGetSpan( long aIconGetSpan )
	{
		mIconGetSpan = aIconGetSpan;
	}
	
	/// <summary>
	/// Also true when no entry ever needed loading, for example when the user is not logged in and
	/// every entry starts as DEFAULT.
	/// </summary>
	public bool IsAllIconComplete()
	{
		if( mUnloadedNum == 0 ) {
			return true;
		}
		
		return false;
	}
	
	public Texture2D GetIcon( int uuid )
	{
		FBUserData data;
		if( mDict.TryGetValue( uuid, out data ) ) {
			return data.icon;
		}
		
		return null;
	}
	
	public FBUserData.STATE GetIconStatus( int uuid )
	{
		FBUserData data;
		if( mDict.TryGetValue( uuid, out data ) ) {
			return data.status;
		}
		
		// A uuid that is not in the table reports FAILURE, not DEFAULT.
		return FBUserData.STATE.FAILURE;
	}
	
	public bool IsIconCanged( int uuid )
	{
		FBUserData data;
		if( mDict.TryGetValue( uuid, out data ) ) {
			return data.changed;
		}
		
		return false;
	}

	public void SetFBUserList( List<SearchUserData> aList )
	{
		if( GameMain.IsFacebookIconEnable() == false ) return;

        // Init discards the previous table and any pending request, so each call replaces the
        // earlier list rather than adding to it.
        Init();

		FBUserData.STATE aInitState = FBUserData.STATE.DEFAULT;
        BIJSNS sns = SocialManager.Instance[ SNS.Facebook ];
		if( GameMain.IsSNSLogined( sns ) == true ) {
			aInitState = FBUserData.STATE.LOADING;
		}

		for( int i = 0; i < aList.Count; ++i ) {

			SearchUserData data = aList[i];
			// Entries with an icon id below 10000 or with no fbid are not tracked, so GetIcon
			// returns null for them.
			if( data.iconid < 10000 ) continue;
			if( string.IsNullOrEmpty( data.fbid ) ) continue;

			AddDictionary( data.uuid, data.fbid, aInitState );
		}	
	}
		

	public void SetFBUserList( List<GiftItemData> aList )
	{
		if( GameMain.IsFacebookIconEnable() == false ) return;
		
		Init();
		
		FBUserData.STATE aInitState = FBUserData.STATE.DEFAULT;
        BIJSNS sns = SocialManager.Instance[ SNS.Facebook ];
		if( GameMain.IsSNSLogined( sns ) == true ) {
			aInitState = FBUserData.STATE.LOADING;
		}
		
		for( int i = 0; i < aList.Count; ++i ) {
			
			GiftItemData data = aList[i];
			if( data.IconID < 10000 ) continue;
			if( string.IsNullOrEmpty( data.Fbid ) ) continue;
			
			AddDictionary( data.FromID, data.Fbid, aInitState );
		}	
	}

	public void SetFBUserList( List<MyFaceBookFriend> aList )
	{
		if( GameMain.IsFacebookIconEnable() == false ) return;
		
		Init();
		
		FBUserData.STATE aInitState = FBUserData.STATE.DEFAULT;
        BIJSNS sns = SocialManager.Instance[ SNS.Facebook ];
		if( GameMain.IsSNSLogined( sns ) == true ) {
			aInitState = FBUserData.STATE.LOADING;
		}
		
		for( int i = 0; i < aList.Count; ++i ) {
			
			MyFaceBookFriend data = aList[i];
			if( data.IconID < 10000 ) continue;
			if( string.IsNullOrEmpty( data.Fbid ) ) continue;
			
			AddDictionary( data.UUID, data.Fbid, aInitState );
		}	
	}

	public void SetFBUserList( List<MyFriend> aList, OnIconGetCallback aCallback )
	{
		if( GameMain.IsFacebookIconEnable() == false ) return;
		
		Init();

		// Only this overload sets mCallback, and Init does not clear it, so a callback set earlier
		// stays active after the other overloads are called.
		mCallback = aCallback;
			
		FBUserData.STATE aInitState = FBUserData.STATE.DEFAULT;
        BIJSNS sns = SocialManager.Instance[ SNS.Facebook ];
		if( GameMain.IsSNSLogined( sns ) == true )  {
			aInitState = FBUserData.STATE.LOADING;
		}
	
		for( int i = 0; i < aList.Count; ++i ) {
			
			MyFriend data = aList[i];
			if( data.Data.IconID < 10000 ) continue;
			if( string.IsNullOrEmpty( data.Data.Fbid ) ) continue;
			
			AddDictionary( data.Data.UUID, data.Data.Fbid, aInitState );
		}	
	}

	/// <summary>
	/// Prefers a cached icon: if its file is younger than mIconGetSpan (for example 60 minutes old
	/// against 10080) and loads, the entry becomes SUCCESS whatever the login state. For a
	/// duplicate uuid the first entry is kept, and only newly added LOADING entries raise
	/// mUnloadedNum.
	/// </summary>
	private void AddDictionary( int uuid, string fbid, FBUserData.STATE dataState ) 
	{
		Texture2D tex = null;
		FileInfo info = mIconMng.GetIconFileInfo( uuid );
		if( info != null ) {
			System.DateTime time = info.LastWriteTime;
			long span = DateTimeUtil.BetweenMinutes( time, System.DateTime.Now );
			if( span < mIconGetSpan ) {
				tex = mIconMng.GetIcon( uuid );
				if( tex != null ) {
					dataState = FBUserData.STATE.SUCCESS;
				}
			}
		}

		FBUserData data = new FBUserData( uuid, fbid, tex );

		data.status = dataState;

		if( !mDict.ContainsKey( uuid ) ) {
			mDict.Add( uuid, data );
			if( dataState == FBUserData.STATE.LOADING ) {
				mUnloadedNum++;
			}
		}
	}



	/// <summary>
	/// Resets all per-list state but keeps mPriority, mIconGetSpan and mCallback.
	/// </summary>
	private void Init()
	{
		mState = STATE.IDLE;

		mIconMng = SingletonMonoBehaviour<FBIconManager>.Instance;

		mUnloadedNum = 0;
		mDict.Clear();

		mIconRequest = null;
		mCurrentData = null;
	}

	private void Awake()
	{
		Init();
	}


	public void Update()
	{
		switch( mState )
		{
		case STATE.IDLE :
			// Starts a fetch only while some entries are still unloaded.
			if( mUnloadedNum > 0 ) {
				mState = STATE.GET_ICON;
			}
			break;

		case STATE.GET_ICON :
		{
			// Takes the first LOADING entry in dictionary order; the break leaves only the
			// foreach, and the new state takes effect on the next Update.
			foreach( var data in mDict.Values ) {
				if( data.status == FBUserData.STATE.LOADING ) {
					mIconRequest = mIconMng.GetIconRequest( data.uuid, data.fbid, mPriority );		
					mCurrentData = data;
					mState = STATE.WAIT_ICON;
					break;
				}
			}
		}
			break;

		case STATE.WAIT_ICON :
		{
			// Polled on each Update until the request reports done; the entry's status stays
			// LOADING until then.
			if( mIconRequest.isDone == true ) {
				bool retDone = false;
				if( mIconRequest.icon != null ) {
					mCurrentData.icon = mIconRequest.icon;
					mCurrentData.status = FBUserData.STATE.SUCCESS;
					retDone = true;
				} else {
					mCurrentData.status = FBUserData.STATE.FAILURE;
				}
				
				// Set on both outcomes, so IsIconCanged reports a finished attempt, not only a new
				// texture.
				mCurrentData.changed = true;

				if( mCallback != null ) {
					mCallback( retDone, mCurrentData.uuid, mCurrentData.fbid, mCurrentData.icon );
				}

				// When this reaches zero, IDLE starts no new request and IsAllIconComplete returns
				// true.
				mUnloadedNum -= 1;

				mIconRequest = null;
				mState = STATE.IDLE;
			}
		}
			break;
		}
	}
}

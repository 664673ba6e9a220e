/*
 * Fetches the player's friends from a social network, then asks the game server which of them are
 * known there. The work runs as a state machine that the owner advances by calling Update every
 * frame after Start. PROLOGUE subscribes to the server's friend-data event and resets the work
 * buffers. NETWORK_01 requests the friend list from the SNS and parks the machine in WAIT; the SNS
 * reply sends the collected IDs to the server. The server handler fills mGame.FaceBookUserList and
 * moves to EPILOGUE, which unsubscribes and clears the buffers before NETWORK_NONE, the state
 * IsFinished checks.
 */
using System.Collections;
using System.Collections.Generic;

using System;

using UnityEngine;


/// <summary>
/// Social & Friend 取得マネージャー
/// デバイスの人脈を見に行くだけの処理
/// その他の情報を取りに行くのに一回ごとに time 消費が必要なため、利用頻度は抑える
/// プレイヤーが自覚的に情報交換したい時のみの利用を想定
/// </summary>
/// <remarks>
/// シングルページだけの利用となるので MonoBehaviour には載せない
/// </remarks>
public class SNSFriendManager
{
	/* --------------------------------
	 * Constant & Static
	 * --------------------------------*/

	private static readonly System.DateTime _BASE_TIME = new System.DateTime(2014, 1, 1);
	/// <summary>
	/// Milliseconds elapsed since the base time, rounded to the nearest value by adding 0.5 before
	/// the cast truncates.
	/// </summary>
	private static long time()
	{
		return (long)((System.DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}
	private static void log(string msg)
	{
	}
	private static void dbg(string msg)
	{
	}

	private class _GetFriendsData
	{
		public List<MyFaceBookFriend> results { get; set; }
	}

	public enum MODE : int
	{
		NONE	= 0,
		FORCE	= 1,
		LITE	= 2,
	}

	/* --------------------------------
	 * Enum & Sub Class
	 * --------------------------------*/

	public delegate void OnGetSNSFriendData(List<MyFaceBookFriend> list);

	//--------------------------------
	// Network 関連
	private enum STATE : int
	{
		NONE = 0,
		WAIT,
		NETWORK_PROLOGUE,
		NETWORK_01,
		NETWORK_02,
		NETWORK_EPILOGUE,
		NETWORK_NONE,
	}

	// 状態管理のインスタンス
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.NONE);


	/* --------------------------------
	 * Public Property
	 * --------------------------------*/
	public GameMain mGame;
	private SNS mSNSKind;


	/* --------------------------------
	 * Private Property
	 * --------------------------------*/

	//--------------------------------
	// Network 関連
	private MODE mMode;
	private OnGetSNSFriendData mCallback;
	private bool mNetworkDataModified;
	/// <summary>
	/// Keyed by SNS user ID, so a later friend with the same ID replaces the earlier one.
	/// </summary>
	private Dictionary<string, MyFaceBookFriend> mSNSFriendsWork;
	private Dictionary<string, MyFaceBookFriend> mGameFriendsWork;
	private int mNewAddedGameFriendCount;
	private Queue<MyFaceBookFriend> mFriendIconsWork;
	private string mErrorMessage;

	/* --------------------------------
	 * Global Property
	 * --------------------------------*/
	public bool mSucceed;
	public bool mInNetwork;
	public bool mFBfriend;
	
	/* --------------------------------
	 * Public Method
	 * --------------------------------*/

	public SNSFriendManager(GameMain game) : this( game, MODE.NONE, SNS.Facebook )
	{
	}

	public SNSFriendManager(GameMain game, MODE mode) : this( game, mode, SNS.Facebook )
	{
	}

	public SNSFriendManager(GameMain game, MODE mode, SNS kind)
	{
		mGame = game;
		mSNSKind = kind;
		mMode = mode;

		if ( mGame != null ) {
			// FORCE and LITE behave the same here, overwriting both last-fetch times; NONE leaves
			// the stored times untouched.
			if ( mMode == MODE.FORCE || mMode == MODE.LITE ) {
				mGame.mPlayer.Data.LastGetSocialTime = DateTimeUtil.UnitLocalTimeEpoch;		// 実行を予約
				mGame.mPlayer.Data.LastGetFriendTime = DateTimeUtil.UnitLocalTimeEpoch;		// 実行を予約
			}
		}
	}


	/// <summary>
	/// ネットワークで相手の更新があったかどうか
	/// </summary>
	public bool IsDataModified
	{
		get { return mNetworkDataModified; }
	}

	/// <summary>
	/// 新たに追加されたゲーム内フレンド情報
	/// </summary>
	public int NewAddedGameFriendCount
	{
		get { return mNewAddedGameFriendCount; }
	}

	/// <summary>
	/// エラーが起こったか
	/// </summary>
	public bool HasError
	{
		get { return !string.IsNullOrEmpty( mErrorMessage ); }
	}

	/// <summary>
	/// 開始
	/// </summary>
	public bool Start()
	{
		// Only the NONE state may start a run. The shown transitions never lead back to NONE, so a
		// second Start on the same manager returns false.
		if ( mState.GetStatus() != STATE.NONE ) {
			return false;
		}

		// Any network kind other than Facebook is refused before any state or list is touched.
		if ( mSNSKind != SNS.Facebook ) {
			return false;
		}

		//--------------------------------
		// フレンド一覧を取得
		mGame.FaceBookUserList = new List<MyFaceBookFriend>();
		// The friend list is emptied before fetching, so a failed or empty fetch leaves an empty
		// list rather than the previous results.
		mState.Reset( STATE.NETWORK_PROLOGUE, true );

		return true;
	}

	/// <summary>
	/// 終了しているか
	/// </summary>
	public bool IsFinished()
	{
		return mState.GetStatus() == STATE.NETWORK_NONE;
	}

	public void Update() {
		switch( mState.GetStatus() ) {
		case STATE.NONE:
			break;
		case STATE.WAIT:
			break;
		case STATE.NETWORK_PROLOGUE:
			{
				// The server handler stays subscribed only from here until EPILOGUE removes it.
				Server.GetSNSFriendDataEvent += Server_OnSNSGetFriends;

				mErrorMessage = null;
				mNetworkDataModified = false;
				mNewAddedGameFriendCount = 0;

				mSNSFriendsWork = new Dictionary<string, MyFaceBookFriend>();
				mGameFriendsWork = new Dictionary<string, MyFaceBookFriend>();
				mFriendIconsWork = new Queue<MyFaceBookFriend>();

				mState.Change( STATE.NETWORK_01 );
			}
			break;
		case STATE.NETWORK_01:
			// Issues the SNS request; the method itself moves the machine on to WAIT or EPILOGUE.
			Network_OnSNSGetFriends();
			break;
		case STATE.NETWORK_02:
			break;
		case STATE.NETWORK_EPILOGUE:
			{
				Server.GetSNSFriendDataEvent -= Server_OnSNSGetFriends;

				mSNSFriendsWork.Clear();
				mGameFriendsWork.Clear();
				mFriendIconsWork.Clear();

				mState.Change( STATE.NETWORK_NONE );
			}
			break;
		}

		mState.Update();
	}
	/* --------------------------------
	 * Private Method
	 * --------------------------------*/

	private string GetSNSID(MyFaceBookFriend mf)
	{
		return GetSNSID(mf, string.Empty);
	}

	private string GetSNSID(MyFriendData mf)
	{
		return GetSNSID(mf, string.Empty);
	}

	private string GetSNSID(MyFaceBookFriend mf, string prefix)
	{
		return GetSNSID(mf.Data, prefix);
	}

	private string GetSNSID(MyFriendData mf, string prefix)
	{
		// A null prefix becomes empty, so with no prefix the raw ID field for the current network
		// kind is returned. An unsupported kind yields null.
		if ( string.IsNullOrEmpty( prefix ) ) {
			prefix = string.Empty;
		}

		string id = null;
		switch ( mSNSKind ) {
		case SNS.Facebook:
			id = prefix + mf.Fbid;
			break;
		case SNS.GameCenter:
			id = prefix + mf.Gcid;
			break;
		case SNS.GooglePlus:
			id = prefix + mf.Gpid;
			break;
		default:
			id = null;
			break;
		}
		return id;
	}

	private bool SetSNSID(ref MyFaceBookFriend mf, string id)
	{
		// A null or empty ID returns false and leaves mf unchanged; an unsupported network kind
		// also returns false.
		if ( string.IsNullOrEmpty( id ) ) {
			return false;
		}

		bool res = true;
		switch ( mSNSKind ) {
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
			res = false;
			break;
		}
		return res;
	}

	private bool SetSNSName(ref MyFaceBookFriend mf, string name)
	{
		if ( string.IsNullOrEmpty( name ) ) {
			return false;
		}

		bool res = true;
		switch ( mSNSKind ) {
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
			res = false;
			break;
		}
		return res;
	}

	/// <summary>
	/// デバイスに登録されている人脈 SNS.GetFriends
	/// FB からは API INVITABLE FRIENDS を利用するので注意
	/// </summary>
	private void Network_OnSNSGetFriends()
	{
		// EPILOGUE is the fallback whenever the user is not logged in or the SNS reply does not
		// lead to an accepted server request.
		STATE _NextState = STATE.NETWORK_EPILOGUE;

		BIJSNS usingSNS = SocialManager.Instance[mSNSKind];
		if (!GameMain.IsSNSLogined(usingSNS))
		{
			log("Network_OnSNSGetFriends: Not logged in. skip.");
			mState.Change( _NextState );
			return;
		}

		// Update does nothing in WAIT, so the machine idles until the SNS callback or the server
		// event moves it on.
		mState.Change( STATE.WAIT );

		// Asks for up to SNS_FRIEND_MAX friends in one request, with no paging cursor.
		int count = Constants.SNS_FRIEND_MAX;
		usingSNS.GetFriends(
			null, // ページング指定は無し
			count,
			delegate(BIJSNS.Response res, object userdata)
			{
				// Both flags are reset on every reply; mSucceed turns true only when the server
				// request call returns true.
				mSucceed = false;
				mInNetwork = false;

				if ( res != null && res.detail != null ) {
					// .net 3.0 じゃないから dynamic 使えないし困った
					try {
						// If detail is not a List<IBIJSNSUser>, friends is null and neither branch
						// runs. mSucceed then stays false, and the machine goes to EPILOGUE below.
						List<IBIJSNSUser> friends = res.detail as List<IBIJSNSUser>;
						log("Network_OnSNSGetFriends: friends=" + (friends == null ? -1 : friends.Count));
						if (friends != null && friends.Count > 0) {
							//--------------------------------
							// NGUI名前取得用の辞書
							mGame.FBNameData.Clear();
							foreach ( IBIJSNSUser user in friends ) {
								dbg("friend = " + user);
								MyFaceBookFriend mf = new MyFaceBookFriend();
								SetSNSID( ref mf, user.ID );
								mf.Data.Name = user.Name;
								mf.Gender = user.Gender;
								mGame.FBNameData.Add( user.ID, user.Name );

								mSNSFriendsWork[user.ID] = mf;
							}
							
							List<string> SNSIDs = new List<string>();
							if ( mSNSFriendsWork.Count > 0 ) {
								SNSIDs = new List<string>( mSNSFriendsWork.Keys );
							}
							// When this returns true, the machine stays in WAIT until
							// Server_OnSNSGetFriends fires; false sends it to EPILOGUE at the
							// check below.
							mSucceed = Server.GetSNSFriendData( SNSIDs, mSNSKind );
							mInNetwork = true;

						} else if ( friends != null && friends.Count == 0 ) {
							//--------------------------------
							// 友達がいない
							mInNetwork = true;
						}
					} catch ( Exception e ) {
					}
					// The fetch time is recorded for any reply that has a detail, even if
					// processing it threw.
					mGame.mPlayer.Data.LastGetSocialTime = DateTime.Now;
				}

				if ( !mSucceed ) {
					mState.Change( _NextState );
				}
			},
			null
		);
	}


	/**
	 * @breif		フレンドのチェック
	 */
	private void Server_OnSNSGetFriends(int result, int code, string json) {
		// Whatever the result, this handler ends by moving the machine to EPILOGUE.
		STATE _NextState = STATE.NETWORK_EPILOGUE;

		log("Server_OnGetFriends: " + GameMain.Server_Result(result));

		// A result of 0 is handled as success; any other result sets the last social fetch time to
		// DateTimeUtil.UnitLocalTimeEpoch.
		if ( result == 0 ) {
			try {
				_GetFriendsData response = new _GetFriendsData();
				new MiniJSONSerializer( (Dictionary<Type, IMiniJSONConverter>)null ).Populate( ref response, json );

				if ( response != null && response.results != null && response.results.Count > 0 ) {
					mFBfriend = true;

					mGame.FaceBookUserList = new List<MyFaceBookFriend>();
					// Server results are mapped through the player data, and each entry is added
					// to a fresh list as its Clone(). With no results, mFBfriend is false and the
					// list stays as Start left it.
					List<MyFaceBookFriend> FBlist = mGame.mPlayer.GetFacebookUserList(response.results);
					foreach( MyFaceBookFriend data in FBlist) {
						mGame.FaceBookUserList.Add(data.Clone());
					}

				}else {
					mFBfriend = false;
				}

				// Success callback
				mGame.mPlayer.Data.LastGetSocialTime = DateTime.Now;
				if ( mCallback != null ) {
					mCallback( new List<MyFaceBookFriend>( mGameFriendsWork.Values ) );
				}

			} catch ( Exception e ) {
			}
		}else{
			 mGame.mPlayer.Data.LastGetSocialTime = DateTimeUtil.UnitLocalTimeEpoch;
		}

		// The work dictionary is cleared on both success and failure paths before finishing.
		mGameFriendsWork.Clear();
		mState.Change( _NextState );
	}
}

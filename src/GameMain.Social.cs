/*
 * Holds friend and SNS state, with small helpers for SNS login checks, invite exclusion lists and
 * Play Games achievements. GetInviteExcludeIds gathers the SNS IDs of current friends for the
 * given SNS kind. For Facebook only, it also adds SNS friends already playing, skipping empty and
 * duplicate IDs. The friend manager and its sync time are driven by GameMain.Update, which starts
 * a sync after sign-in.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.Social.cs
	@brief	GameMain のソーシャルの部分(フレンド、SNS のログインと招待、アイコン)
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	// 通信をしない版か(フレンドの取得をしない)
	public static bool NO_NETWORK = false;
	// フレンド / フレンドのアイコン / 1人のアイコンを取り直す間隔(分)
	public static int GET_FRIEND_FREQ = 60;
	public static int GET_FRIEND_ICON_FREQ = 60;
	public static int GET_ONE_ICON_FREQ = 1440;
	// おすすめのプレイヤーに出せるフレンド申請の数
	public static int APPLY_RANDOM_USER_MAX = 10;

	// SNS でできること(SNS_FLAG の組み合わせ)
	public static SNS_FLAG SNS_FUNCTION_FLAGS = SNS_FLAG.Post | SNS_FLAG.Invite | SNS_FLAG.Screenshot;

	// 実績の ID(Play ゲームサービス)
	private const string ACHIEVEMENT_FRIEND_INVITE = "FRIEND_INVITE";
	private const string ACHIEVEMENT_FRIEND_POST = "FRIEND_POST";
	private const string ACHIEVEMENT_SCREENSHOT_POST = "SCREENSHOT_POST";

	// フレンドのアイコンを取る係(GameFriendManager が作る)
	public FBUserManager mFbUserMngFriend = null;
	// フレンドを同期する係(サインインの後に Update が作って回す)と、次に始めてよい時刻
	private GameFriendManager mFriendManager = null;
	/// <summary>
	/// Measured in Time.time seconds. Update moves it one minute ahead each time it starts a sync.
	/// </summary>
	private float mFriendSyncTime = 0f;
	// 新しいフレンドが増えたか
	public bool AddedNewFriend = false;
	// ゲームを遊んでいる SNS の友達(SNSFriendManager が入れる)
	public List<MyFaceBookFriend> FaceBookUserList = new List<MyFaceBookFriend>();
	// SNS の友達の名前(SNS の ID → 名前)
	public Dictionary<string, string> FBNameData = new Dictionary<string, string>();

	// 通信の結果の名前(ログ用)
	public static string Server_Result(int a_result)
	{
		switch (a_result)
		{
		// Any code not listed is shown with its number, e.g. 7 gives "ERROR(7)".
		case Network.RESULT_SUCCESS:	return "SUCCESS";
		case Network.RESULT_TIMEOUT:	return "TIMEOUT";
		case Network.RESULT_CANCELED:	return "CANCELED";
		default:						return "ERROR(" + a_result + ")";
		}
	}

	// フレンドのアイコンに SNS のプロフィール画像を使うか
	public static bool IsFacebookIconEnable()
	{
		return true;
	}

	// SNS の友達に小さな SNS の印を付けるか
	public static bool IsFacebookMiniIconEnable()
	{
		return true;
	}

	// SNS にログインしているか
	public static bool IsSNSLogined(BIJSNS a_sns)
	{
		// A null SNS reads as not logged in.
		return a_sns != null && a_sns.IsLogined();
	}

	// 使う前にログインが要るか(ログインのある SNS で、まだログインしていない)
	public static bool IsSNSNeedLogin(BIJSNS a_sns)
	{
		// An SNS with no LOGIN operation never needs login, whatever its login state.
		return a_sns != null && a_sns.IsOpEnabled((int)BIJSNS.OP_TYPE.LOGIN) && !a_sns.IsLogined();
	}

	// その SNS でその機能(投稿、招待、スクリーンショット)を使えるか
	public static bool IsSNSFunctionEnabled(SNS_FLAG a_flag, SNS a_sns)
	{
		// SNS.None never qualifies. For any other SNS, only the global feature flags decide.
		return a_sns != SNS.None && IsSNSFunctionEnabled(a_flag);
	}

	// 招待から外す相手(もうフレンドか、もう遊んでいる SNS の友達)の SNS の ID
	public static List<string> GetInviteExcludeIds(BIJSNS a_sns)
	{
		GameMain game = Instance;
		List<string> ids = new List<string>();
		foreach (MyFriend friend in game.mPlayer.Friends.Values)
		{
			string id = null;
			// Kinds other than these three leave the ID null, so no friend is added for them.
			switch (a_sns.Kind)
			{
			case SNS.Facebook:		id = friend.Data.Fbid;	break;
			case SNS.GameCenter:	id = friend.Data.Gcid;	break;
			case SNS.GooglePlus:	id = friend.Data.Gpid;	break;
			}
			// Skips empty IDs and duplicates, so two friends sharing an ID add it once.
			if (!string.IsNullOrEmpty(id) && !ids.Contains(id))
			{
				ids.Add(id);
			}
		}
		if (a_sns.Kind == SNS.Facebook)
		{
			foreach (MyFaceBookFriend friend in game.FaceBookUserList)
			{
				if (!string.IsNullOrEmpty(friend.Fbid) && !ids.Contains(friend.Fbid))
				{
					ids.Add(friend.Fbid);
				}
			}
		}
		return ids;
	}

	// 招待の結果から招待した数を返す(答えの投稿データがあれば 1 件送れた)
	public static int ProcessInviteResult(BIJSNS a_sns, IBIJSNSPostData a_result)
	{
		// Counts at most one invite per result, whatever the post data holds.
		return (a_sns != null && a_result != null) ? 1 : 0;
	}

	// 実績: フレンドを招待した
	public void AchievementFriendInvite()
	{
		// Always goes to the Google Play Games entry, with no callbacks.
		SocialManager.Instance[SNS.GooglePlayGameServices].UnlockAchievement(ACHIEVEMENT_FRIEND_INVITE, null, null);
	}

	// 実績: SNS に投稿した(a_screenShot ならスクリーンショットの投稿)
	public void AchievementFriendPost(bool a_screenShot)
	{
		SocialManager.Instance[SNS.GooglePlayGameServices].UnlockAchievement(a_screenShot ? ACHIEVEMENT_SCREENSHOT_POST : ACHIEVEMENT_FRIEND_POST, null, null);
	}

	// フレンドの一覧
	public List<MyFriend> AllFriends()
	{
		// A new list is returned, so changing it does not touch the player's friend dictionary.
		return new List<MyFriend>(mPlayer.Friends.Values);
	}
}

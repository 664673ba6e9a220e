using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapStageButton.cs
	@brief	マップ上のステージボタン。ロック・解放・クリアの表示と星の数を持ち、押す間は小さくなり、タップでステージ番号を伝える
*/
//------------------------------------------------------------------------------
public class MapStageButton : MapEntity
{
	public delegate void OnPushed(int a_stageNo);

	public float DEFAULT_SCALE = 1.0f;
	// 押している間の大きさ
	protected const float PRESSED_SCALE = 0.9f;

	protected OnPushed mPushedCallback;
	protected GameStateSMMapBase mGameState;
	protected int mStageNo;
	protected byte mStarNum;
	public Player.STAGE_STATUS mMode = Player.STAGE_STATUS.NONE;
	protected float mBaseScale = 1.0f;
	protected bool mHasItem;
	protected bool mUseColliderReciprocal;
	protected bool mUseCurrentAnime = true;
	protected bool mFirstInitialized;
	protected Vector3 mColliderCenter = Vector3.zero;
	protected float mColliderSize = 100.0f;
	protected Dictionary<string, string> mChangeImageDict = new Dictionary<string, string>();
	protected BoxCollider mBoxCollider;
	protected UIEventTrigger mEventTrigger;

	public int DisplayNumber = -1;

	public int StageNo
	{
		get { return mStageNo; }
	}

	public byte StarNum
	{
		get { return mStarNum; }
	}

	public Player.STAGE_STATUS Mode
	{
		get { return mMode; }
	}

	/**	今のアニメを使い続けるか(SetUseCurrentAnime)	*/
	public bool UseCurrentAnime
	{
		get { return mUseCurrentAnime; }
	}

	public override void Awake()
	{
		base.Awake();
		mBoxCollider = gameObject.AddComponent<BoxCollider>();
		mEventTrigger = gameObject.AddComponent<UIEventTrigger>();
	}

	/// <summary>
	/// ボタンを作る。状態(ロック・解放・クリア)でアニメを選び、星の数を部品の差し替えで出す
	/// </summary>
	public virtual void Init(Vector3 pos, float scale, int stageNo, byte starNum, Player.STAGE_STATUS mode,
		JALTAROImage atlas, string a_animeKey, bool a_partnerZ = false, int displayNo = -1)
	{
		mAtlas = atlas;
		mBaseScale = scale;
		mStageNo = stageNo;
		mStarNum = starNum;
		mHasItem = a_partnerZ;
		mMode = mode;
		DefaultAnimeKey = a_animeKey;
		DisplayNumber = displayNo;

		string anime = a_animeKey + GetModeSuffix(mode);
		mChangeImageDict = new Dictionary<string, string>();
		if (mode == Player.STAGE_STATUS.CLEAR)
		{
			mChangeImageDict["change_star"] = "star_" + starNum;
		}
		if (displayNo >= 0)
		{
			mChangeImageDict["change_num"] = "num_" + displayNo;
		}
		mChangeParts = mChangeImageDict;
		mScale = new Vector3(scale, scale, 1.0f);
		AnimeKey = anime;
		ChangeAnime(anime, mChangeImageDict, true, 0);
		_pos = pos;

		mBoxCollider.center = mColliderCenter;
		mBoxCollider.size = new Vector3(mColliderSize, mColliderSize, 0.0f);
		if (!mFirstInitialized)
		{
			AddButtonEvents();
		}
		mFirstInitialized = true;
	}

	// 押す・離す・タップを受ける(初めての Init で一度だけ呼ぶ)
	protected void AddButtonEvents()
	{
		mEventTrigger.onPress.Add(new EventDelegate(this, "OnButtonPushed"));
		mEventTrigger.onRelease.Add(new EventDelegate(this, "OnButtonReleased"));
		mEventTrigger.onClick.Add(new EventDelegate(this, "OnButtonClicked"));
	}

	protected static string GetModeSuffix(Player.STAGE_STATUS a_mode)
	{
		switch (a_mode)
		{
		case Player.STAGE_STATUS.UNLOCK:
			return "_UNLOCK";
		case Player.STAGE_STATUS.CLEAR:
			return "_CLEAR";
		case Player.STAGE_STATUS.NOOPEN:
			return "_NOOPEN";
		default:
			return "_LOCK";
		}
	}

	public void SetUseCurrentAnime(bool a_flg)
	{
		mUseCurrentAnime = a_flg;
	}

	public void SetGameState(GameStateSMMapBase a_gameState)
	{
		mGameState = a_gameState;
	}

	public void SetPushedCallback(OnPushed a_callback)
	{
		mPushedCallback = a_callback;
	}

	public virtual void SetDebugInfo(SMMapStageSetting a_setting)
	{
	}

	/// <summary>
	/// 状態が変わった後の表示にする(ロック→解放)
	/// </summary>
	public virtual void ChangeMode()
	{
		if (mMode == Player.STAGE_STATUS.LOCK)
		{
			mMode = Player.STAGE_STATUS.UNLOCK;
		}
		AnimeKey = DefaultAnimeKey + GetModeSuffix(mMode);
		ChangeAnime(AnimeKey, mChangeImageDict, true, 0);
	}

	/// <summary>
	/// 押された: 押した絵(少し小さく)にする
	/// </summary>
	public void OnButtonPushed()
	{
		transform.localScale = new Vector3(PRESSED_SCALE, PRESSED_SCALE, 1.0f);
	}

	/// <summary>
	/// 離された: 元の大きさに戻す
	/// </summary>
	public void OnButtonReleased()
	{
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// タップされた。ロック中でなければステージ番号を伝える
	/// </summary>
	public void OnButtonClicked()
	{
		if (mMode == Player.STAGE_STATUS.LOCK || mMode == Player.STAGE_STATUS.NOOPEN)
		{
			return;
		}
		if (mPushedCallback != null)
		{
			mPushedCallback(mStageNo);
		}
	}
}

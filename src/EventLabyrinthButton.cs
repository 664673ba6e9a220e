/*
 * Drives one map stage button: Init picks its images and resting animation frame from its status
 * and any reserved status change, and adds a reward box, partner icon or goal jewel as child
 * animations. A change reserved through SetStatusTypeReserved before Init makes Init hold the
 * pre-change frame; ClearProcess or UnlockProcess then play the change and reset the reservation.
 * DisappearBox and DisappearGoal shrink and destroy the box or jewel. Stage numbers 10000 and
 * 20000 take a non-stage path with their own images and collider rules.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventLabyrinthButton : MapStageButton
{
	// ここから今回の処理--
	public const int FRAME_LOCK		= 10;
	public const int FRAME_CLEAR	= 0;
	public const int FRAME_CLEAR_STOP = 9;
	public const int FRAME_UNLOCK	= 10;
	public const int FRAME_UNLOCK_LOOP	= 44;

	private bool mIsStage = true;

	private UnityEngine.Color mColor;

	public enum StatusChangeType
	{
		NONE = 0,
		TO_UNLOCK,
		TO_CLEAR,
	}
	/// <summary>
	/// Read by Init and reset to NONE by ClearProcess and UnlockProcess; while TO_UNLOCK or
	/// TO_CLEAR is set, Init shows the state before the change so the process can play it.
	/// </summary>
	private StatusChangeType mButtonChangeType;

	// 宝箱
	public const int FRAME_JEWEL_LOCK	= 0;
	public const int FRAME_JEWEL_UNLOCK	= 0;
	public const int FRAME_JEWEL_UNLOCK_LOOP	= 50;
	private OneShotAnime mBox;		// 宝箱のアニメ
	private OneShotAnime mChara;		// パートナーのアニメ
	/// <summary>
	/// Scale is 1 - sin(angle), with the angle growing 540 degrees per second; once it passes 90
	/// the scale is forced to 0 and the loop ends, after about a sixth of a second (about 11 frames
	/// at 60 fps). Each frame adds sin(angle)*30 to the current y, so the lift accumulates. Does
	/// nothing when there is no jewel.
	/// </summary>
	public System.Collections.IEnumerator DisappearGoal()
	{
		if (mGoalJewel == null) { yield break; }

		float scale = 1.0f;
		float time = 0.0f;

		while (scale > 0.0f)
		{
			time += Time.deltaTime * 360.0f * 1.5f;

			scale = 1.0f - Mathf.Sin(time * Mathf.Deg2Rad);
			float y = Mathf.Sin(time * Mathf.Deg2Rad) * 30f;

			if (time > 90f)
			{
				scale = 0f;
				NGUITools.SetActive(mGoalJewel.gameObject, false);
			}

			mGoalJewel.transform.localScale    = new Vector3(scale, mGoalJewel.transform.localScale.y, mGoalJewel.transform.localScale.z);
			mGoalJewel.transform.localPosition = new Vector3(mGoalJewel.transform.localPosition.x, mGoalJewel.transform.localPosition.y + y, mGoalJewel.transform.localPosition.z);

			yield return null;
		}

		Destroy(mGoalJewel.gameObject);
		mGoalJewel = null;
		yield break;
	}

	private OneShotAnime mGoalJewel;

	protected short mCourseID;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}

	/// <summary>
	/// Call this before Init; Init reads the value when it chooses frames.
	/// </summary>
	public void SetStatusTypeReserved(StatusChangeType a_flg)
	{
		mButtonChangeType = a_flg;
	}

	// 初期化
	public override void Init (Vector3 pos, float scale,int stageNo, byte starNum, Player.STAGE_STATUS mode,
	                           JALTAROImage atlas, string a_animeKey, bool a_partnerZ = false, int displayNo = -1)
	{
		mUseColliderReciprocal = true;			// マップのボタンは当たり判定の反転機能を使う
		
		DEFAULT_SCALE = 1f;
		
		mAtlas = atlas;
		mBaseScale = scale;
		
		mStarNum = starNum;
		mStageNo = stageNo;
		mHasItem = a_partnerZ;

		DefaultAnimeKey	= a_animeKey;
		DisplayNumber	= displayNo;

		if( stageNo == 10000 ||
			stageNo == 20000)
		{
			mIsStage = false;
		}

		//クリアステージの場合はアニメ再設定
		bool reAnime = false;
		//状態が違う場合は必ずリアニメ
		if (mMode	!= mode) reAnime = true;
		// reAnime was set by comparing against the mode stored by the previous Init, so a status
		// change forces ChangeAnime to reload.
		mMode = mode;
		
		//バウンディング内に描画位置を持ってくる
		mColliderCenter = new Vector3(0f, 60f, 0f);
		mColliderSize = 120;
		
		string anim = DefaultAnimeKey;

		PlayerEventData playerEventData;

		mGame.mPlayer.Data.GetMapData(mGame.mPlayer.Data.CurrentSeries,mGame.mPlayer.Data.CurrentEventID, out playerEventData);

		SMMapPageData pageData = GameMain.GetCurrentEventPageData();
		SMEventPageData eventPageData = pageData as SMEventPageData;

		mColor = Color.gray;

		// 宝箱の座標
		Vector3 itemPos = new Vector3(0f, -25f, -5f);

		int animFrame	= -1;
		int animFrame_Goal	= -1;

		if( mIsStage )
		{
			// 一旦リセット
			mChangeImageDict["change_gate"]		= "null";
			// Every key is reset so images from an earlier Init, such as the clear door, do not
			// carry over into a new status.
			mChangeImageDict["change_door"]		= "null";
			mChangeImageDict["change_level"]	= "null";
			mChangeImageDict["change_level_v2"]	= "null";
			mChangeImageDict["change_num"]		= "null";
			mChangeImageDict["change_num_v2"]	= "null";
			mChangeImageDict["change_star1"]	= "null";
			mChangeImageDict["change_star2"]	= "null";
			mChangeImageDict["change_star3"]	= "null";

			int courseNumber;
			int stageNumber;
			Def.SplitStageNo( mStageNo, out courseNumber, out stageNumber );

			SMEventLabyrinthStageSetting stageSetting = eventPageData.GetLabyrinthStageSetting( courseNumber, stageNumber, mCourseID );
			SMMapStageSetting episodeStageSetting = eventPageData.GetMapStage( courseNumber, stageNumber, mCourseID );

			if( UseCurrentAnime )
			{
				reAnime = true;
				anim = DefaultAnimeKey;
			}

			bool modeChanged    = false;
			bool drawBox        = false;

			mChangeImageDict[ "change_num" ] = "event_btn_num" + courseNumber;
			mChangeImageDict[ "change_num_v2" ] = String.Format( "event_btn_num{0}_v2",courseNumber );
			// Difficulty is padded to two digits, e.g. difficulty 3 gives LC_event_btn_lv03 and
			// event_btn03.
			mChangeImageDict[ "change_level" ] = String.Format( "LC_event_btn_lv{0:00}",stageSetting.Difficulty );
			mChangeImageDict[ "change_level_v2" ] = String.Format( "LC_event_btn_lv{0:00}_v2",stageSetting.Difficulty );
			mChangeImageDict[ "change_gate" ] = String.Format( "event_btn{0:00}",stageSetting.Difficulty );

			// LOCK and UNLOCK flag both the box and the partner icon, CLEAR flags only the box,
			// and other statuses add neither. A reserved TO_UNLOCK keeps the locked frame, and a
			// reserved TO_CLEAR keeps frame 0, until the matching process plays them.
			switch(mMode)
			{
			case Player.STAGE_STATUS.LOCK:
				modeChanged    = true;
				drawBox        = true;

				animFrame	= FRAME_LOCK;

				break;
			case Player.STAGE_STATUS.UNLOCK:
				//普通に光だけ
				modeChanged    = true;
				drawBox        = true;

				if (mButtonChangeType == StatusChangeType.TO_UNLOCK)
				{
					animFrame = FRAME_LOCK;
				}
				else
				{
					animFrame = FRAME_UNLOCK_LOOP;
				}

				break;
			case Player.STAGE_STATUS.CLEAR:
				//普通に光だけ
				modeChanged    = true;

				if (mButtonChangeType == StatusChangeType.TO_CLEAR)
				{
					animFrame = FRAME_CLEAR;
				}
				else
				{
					animFrame = FRAME_CLEAR_STOP;
				}

				mChangeImageDict["change_door"]		= String.Format( "event_btn{0:00}_clear",stageSetting.Difficulty );
				break;
			default:
				break;
			}

			// Stars fill in order, e.g. starNum 2 fills the first two slots and leaves the third
			// on the back image.
			mChangeImageDict[ "change_star1" ] = "scorestar_back";
			mChangeImageDict[ "change_star2" ] = "scorestar_back";
			mChangeImageDict[ "change_star3" ] = "scorestar_back";

			if( starNum >= 1 ) { mChangeImageDict[ "change_star1" ] = "scorestar"; }
			if( starNum >= 2 ) { mChangeImageDict[ "change_star2" ] = "scorestar"; }
			if( starNum >= 3 ) { mChangeImageDict[ "change_star3" ] = "scorestar"; }

			// The box is made once per button; later Init calls keep the existing box even after
			// the reward is collected.
			if (modeChanged && mBox == null)
			{
				short itemScale = stageSetting.BoxKind;

				JALTAROImage atlasBox = ResourceManager.LoadImage("EVENTLABYRINTH_REWARD").Image;
				string animationBox = string.Empty;
				CHANGE_PART_INFO[] changePartListBox = new CHANGE_PART_INFO[1];
				Vector3   positionBox;

				// 獲得済みか判定
				bool isGet = false;
				// A reward counts as collected when this stage number is in the cleared list for
				// mCourseID; a course with no list counts as not collected.
				if (playerEventData.LabyrinthData.ClearedStages.ContainsKey(mCourseID))
				{
					isGet	= playerEventData.LabyrinthData.ClearedStages[mCourseID].Contains((short)mStageNo);
				}

				// Uncollected boxes play the getA sprite from frame 0 (e.g. BoxKind 2 gives
				// adv_TBox2_getA); collected ones show a paused getB sprite at a different offset.
				if (!isGet)
				{
					animationBox		= GameStateEventLabyrinth.RewardBoxAnimationFormat;
					
					changePartListBox[0] = new CHANGE_PART_INFO()
					{
						partName	= "change_000",
						spriteName	= string.Format("adv_TBox{0}_getA", itemScale),
					};
					
					positionBox	= new Vector3(50f, 10f, -5f);

					mBox = Util.CreateOneShotAnime(
						"Box" + mStageNo, 
						animationBox, 
						gameObject, 
						positionBox, 
						new Vector3(0.75f,0.75f,1.0f), 
						0f, 
						0f, 
						changePartListBox, 
						atlasBox, 
						false,
						sprite => {
							sprite.AnimFrame = 0f;
							sprite.Play();
						});

					mBox.Play();
				}
				else
				{
					animationBox		= GameStateEventLabyrinth.RewardFixedSpriteAnimationFormat;
					
					changePartListBox[0] = new CHANGE_PART_INFO()
					{
						partName	= "change000",
						spriteName	= string.Format("adv_TBox{0}_getB", itemScale),
					};
					
					positionBox	= new Vector3(53f, 24f, -5f);

					mBox = Util.CreateOneShotAnime(
						"Box" + mStageNo, 
						animationBox, 
						gameObject, 
						positionBox, 
						new Vector3(0.75f,0.75f,1.0f), 
						0f, 
						0f, 
						changePartListBox, 
						atlasBox, 
						false,
						sprite => {});
					
					mBox.Pause();
				}
			}

			// Needs a_partnerZ and a LOCK or UNLOCK status. The icon is built once from the first
			// EnterPartners entry, which indexes GameMain's companion table for the icon name.
			if (drawBox && mChara == null && mHasItem)
			{
				JALTAROImage atlasMap = ResourceManager.LoadImage("ICON").Image;

				string animation     = "EFFECT_ICON_FIXEDSPRITE";
				int    comapnionTabel = episodeStageSetting.EnterPartners[0];

				CompanionData data = SingletonMonoBehaviour<GameMain>.Instance.mCompanionData[comapnionTabel];
				string  spriteName = data.iconName;

				CHANGE_PART_INFO[] changePartListMap = new CHANGE_PART_INFO[]
				{
					new CHANGE_PART_INFO()
					{
						partName	= "change000",
						spriteName	= spriteName,
					}
				};

				mChara = Util.CreateOneShotAnime(
					"Partner" + mStageNo, 
					animation, 
					gameObject, 
					new Vector3(-53f, 16f, -5f), 
					new Vector3(0.4f,0.4f,1.0f), 
					changePartListMap, atlasMap, false);

				mChara.Pause();
			}
		}
		else
		{
			// 今回画像が出てきてほしいので計算
			if (mStageNo == 10000)
			{
				mChangeImageDict["change000"]	= "event_btn_start";
			}
			else if (mStageNo == 20000)
			{
				mChangeImageDict["change000"]	= "event_btn_goal00";

				// 宝箱のゴールの座標
				itemPos = itemPos + new Vector3(0f, 0f, 0f);

				if (mGoalJewel == null)
				{
					mGoalJewel = Util.CreateOneShotAnime(
						"JewelCup", 
						GameStateEventLabyrinth.GoalAnimationNameFormat, 
						gameObject, 
						new Vector3(0f, 60f, -1f), 
						Vector3.one, 
						0f, 
						0f,
						false,
						sprite => {}
						);
				}

				// The jewel rests on frame 0 while locked or while an unlock is reserved, so
				// UnlockProcess can play it; otherwise it loops from 50.
				if (mMode == Player.STAGE_STATUS.LOCK
				    || (mMode == Player.STAGE_STATUS.UNLOCK && mButtonChangeType == StatusChangeType.TO_UNLOCK))
				{
					animFrame_Goal	= FRAME_JEWEL_UNLOCK;
				}
				else
				{
					animFrame_Goal	= FRAME_JEWEL_UNLOCK_LOOP;
				}
			}
		}
		
		// アニメ設定	
		ChangeAnime(anim, mChangeImageDict, reAnime, 1);
		
		_sprite.transform.localScale = new Vector3(mBaseScale, mBaseScale, 1.0f);
		_sprite.transform.localPosition = pos;
		if( mIsStage )
		{
			// フレーム設定
			_sprite.AnimFrame = animFrame;
			_sprite.PlayAtStart = false;
		}
		else
		{
			animFrame = FRAME_CLEAR;

			// 今度はフレーム物がある
			if( mGoalJewel != null )
			{
				mGoalJewel._sprite.AnimFrame = animFrame_Goal;

				// Only an idle unlocked goal plays. Its finish callback jumps back to frame 50 and
				// replays, so the tail of the animation loops.
				if (mMode == Player.STAGE_STATUS.UNLOCK &&
				    mButtonChangeType == StatusChangeType.NONE)
				{
					mGoalJewel._sprite.AnimationFinished = (sprite) => {
						sprite.AnimFrame	= FRAME_JEWEL_UNLOCK_LOOP;
						sprite.Play();
					};

					mGoalJewel.Play();
				}
				else
				{
					mGoalJewel.Pause();
				}

			}
		}
		
		// アニメーションの終了時コールバックを設定
		if (mIsStage
			&& mMode == Player.STAGE_STATUS.UNLOCK &&
		    mButtonChangeType == StatusChangeType.NONE)
		{
			// An idle unlocked stage button loops from frame 44. Every other case, including all
			// non-stage buttons, clears the callback and pauses on the frame chosen above.
			_sprite.AnimationFinished = (sprite) => {
				sprite.AnimFrame = FRAME_UNLOCK_LOOP;
				sprite.Play();
			};
			_sprite.Play();
		}
		else
		{
			_sprite.AnimationFinished = null;
			_sprite.Pause();
		}
		
		// ボタンの当たり判定追加		
		if (mIsStage || mStageNo == 20000)
		{
			// Stage buttons and 20000 get a 120x120 hit box; 10000 gets a zero-size box and cannot
			// be tapped.
			mBoxCollider.center = mColliderCenter;
			mBoxCollider.size = new Vector3(mColliderSize, mColliderSize, 0.0f);
	
			// Handlers are added only on the first Init, so calling Init again does not register
			// them twice.
			if (!mFirstInitialized)
			{
				// イベント発行	
				EventDelegate dgPressEvent = new EventDelegate(this, "OnButtonPushed");
				mEventTrigger.onPress.Add(dgPressEvent);

				EventDelegate dgReleaseEvent = new EventDelegate(this, "OnButtonReleased");
				mEventTrigger.onRelease.Add(dgReleaseEvent);
				
				EventDelegate dgClickEvent = new EventDelegate(this, "OnButtonClicked");
				mEventTrigger.onClick.Add(dgClickEvent);
			}
		}
		else
		{
			mBoxCollider.size = new Vector3(0f, 0f, 0f);
		}
		
		mFirstInitialized = true;
	}


	/**
	 * 宝箱フェードアウト
	 */
	public System.Collections.IEnumerator DisappearBox()
	{
		// Applies the same shrink-and-lift as DisappearGoal to the reward box. mBox ends null, so
		// a later Init builds a new box.
		if (mBox == null) { yield break; }
		
		float scale = 1.0f;
		float time = 0.0f;
		
		while (scale > 0.0f)
		{
			time += Time.deltaTime * 360.0f * 1.5f;
			
			scale = 1.0f - Mathf.Sin(time * Mathf.Deg2Rad);
			float y = Mathf.Sin(time * Mathf.Deg2Rad) * 30f;
			
			if (time > 90f)
			{
				scale = 0f;
				NGUITools.SetActive(mBox.gameObject, false);
			}
			
			mBox.transform.localScale    = new Vector3(scale, mBox.transform.localScale.y, mBox.transform.localScale.z);
			mBox.transform.localPosition = new Vector3(mBox.transform.localPosition.x, mBox.transform.localPosition.y + y, mBox.transform.localPosition.z);
			
			yield return null;
		}
		
		Destroy(mBox.gameObject);
		mBox = null;
		yield break;
	}

	// 設定全体にかかる後に付けるデバッグ情報（ステージボタン以外はオーバーライドして何もしない）
	public override void SetDebugInfo(SMMapStageSetting a_setting)
	{
		if( a_setting != null )
		{
		}
	}

	// 設定全体にかかる後に付けるタップ判定色（ステージボタン以外はオーバーライドして何もしない）
	public override void SetColor(Color col)
	{
	}

	//===================================================================
	//
	// クリア演出作成
	//
	//===================================================================
	
	public IEnumerator ClearProcess()
	{
		// The reservation is reset first so that a later Init shows the stopped clear frame
		// instead of frame 0.
		SetStatusTypeReserved(StatusChangeType.NONE);

		_sprite.AnimFrame = FRAME_CLEAR;
		_sprite.Pause();

		yield return null;

		// The end of the clear is signalled by a CLEAR_FINISH user-data key on this part; without
		// the part, the button stays paused on frame 0.
		SsPart clearPart = _sprite.GetPart( "change_btnXX_Mroot" );

		if( clearPart == null )
		{
			yield break;
		}

		bool  isClearFinished = false;
		SsPart.KeyframeCallback clearHandler = null;

		clearHandler = ( SsPart a_part , SsAttrValueInterface a_val ) =>
		{
			SsUserDataKeyValue userData;
			userData = a_val as SsUserDataKeyValue;

			if( userData.String.CompareTo( "CLEAR_FINISH" ) == 0 )
			{
				a_part.OnUserDataKey -= clearHandler;
				isClearFinished = true;
			}
		};

		clearPart.OnUserDataKey += clearHandler;

		_sprite.Play();

		mGame.PlaySe("SE_DAILY_PRESS_STAMP", 2 );

		float _start = Time.realtimeSinceStartup;
		// Gives up after 3 seconds of real time, which keeps counting when Time.timeScale is 0,
		// and then removes the handler itself.
		while ( !isClearFinished )
		{
			float timeSpan = Time.realtimeSinceStartup;
			if( timeSpan - _start > 3f ){
				clearPart.OnUserDataKey -= clearHandler;
				isClearFinished = true;
			}
			yield return null;
		}

		_sprite.AnimFrame = FRAME_CLEAR_STOP;
		_sprite.Pause();
	}

	
	//===================================================================
	//
	// ロック演出作成
	//
	//===================================================================
	
	public IEnumerator UnlockProcess()
	{
		SetStatusTypeReserved(StatusChangeType.NONE);

		bool isAnimeFinished = false;

		// Stage 20000 plays the jewel from frame 0, while every other button, 10000 included,
		// plays itself from frame 10. Both finish callbacks switch to the idle loop and set the
		// done flag.
		if (mStageNo == 20000)
		{
			if (mGoalJewel != null)
			{
				mGoalJewel._sprite.AnimFrame = FRAME_JEWEL_UNLOCK;
				mGoalJewel._sprite.AnimationFinished = (sprite) => {
					sprite.AnimFrame	= FRAME_JEWEL_UNLOCK_LOOP;
					sprite.Play();

					isAnimeFinished = true;
				};

				mGame.PlaySe("SE_BOMB_BOMB", 2 );

				mGoalJewel.Play();
			}
		}
		else
		{
			_sprite.AnimFrame = FRAME_UNLOCK;
			_sprite.AnimationFinished = (sprite) => {
				sprite.AnimFrame = FRAME_UNLOCK_LOOP;
				sprite.Play();

				isAnimeFinished = true;
			};
			_sprite.Play();
		}

		// Returns when the animation finishes or after 3 real seconds. For 20000 without a jewel
		// nothing sets the flag, so it waits the full 3 seconds.
		float _start = Time.realtimeSinceStartup;
		while (!isAnimeFinished)
		{
			float timeSpan = Time.realtimeSinceStartup;
			if( timeSpan - _start > 3f ){
				isAnimeFinished = true;
			}

			yield return null;
		}
	}
}

/*
 * Moves a character along the stage's DianaWayPosList toward a goal tile, one waypoint for each
 * step it has been granted. Init starts an async load, and when it finishes Update builds the
 * body, the step balloon and the goal sprites, then enters STAY. Move starts CoMove, which spends
 * mStepCount one jump at a time, asks the puzzle to shift the tile, and ends in STAY, STOP or
 * GOAL. GOAL turns into AFTER_GOAL when its one-shot animation ends. The balloon shows mStepCount
 * and opens or closes as the count leaves or reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DianaGimmick : MonoBehaviour
{
	public enum STATE
	{
		LOAD,
		CREATE,
		STAY,
		STOP,
		MOVE,
		GOAL,
		AFTER_GOAL,
	};
	protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.LOAD );

	/// <summary>
	/// Keeps the count within the two digits UpdateBalloon can draw.
	/// </summary>
	private const int STEP_MAX = 99; // 初期とゴール時を考慮して0-99の範囲としておく

	SsSprite mSprite;
	PartsChangedSprite mBalloonSprite;
	SsSprite mGoalSprite;

	/// <summary>
	/// Half a tile down; it is added to every body and balloon position.
	/// </summary>
	Vector3 mOffsetPos = new Vector3( 0, -Def.TILE_PITCH_V / 2, 0 );
	Vector3 mLocalPos;

	GameMain mGame;
	PuzzleManager mPuzzle;
	IntVector2 mTilePos;
	Def.DIR mHDir = Def.DIR.RIGHT;
	int mWayPosIndex = 0;
	PuzzleTile mPuzzleTile;

	int mStepCount = 0;
	bool mBalloonOpen = false;
	/// <summary>
	/// The balloon's y offset moves between the Min and Max bounds below. mBalloonOfsY holds the
	/// current value and starts at the upper bound.
	/// </summary>
	float mBalloonBaseScale = 0.55f * Def.TILE_SCALE;
	float mBalloonOfsYMax = 96 * Def.TILE_SCALE;
	float mBalloonOfsYMin = 46 * Def.TILE_SCALE;
	float mBalloonOfsY = 96 * Def.TILE_SCALE;


	void Start()
	{
		mGame = GameMain.Instance;
	}
	
	void Update()
	{
		switch ( mState.GetStatus() )
		{
		case STATE.LOAD: break;
		case STATE.CREATE: CreateSprites(); break;
			case STATE.GOAL:
				{
					if ( !mSprite.IsPlaying() )
					{
						AfterGoal();
					}
				}
				break;
		}

		// The body position is reapplied every frame, so CoMove only needs to change mLocalPos.
		if ( mSprite != null )
		{
			mSprite.transform.localPosition = mLocalPos + mOffsetPos;

			if ( mBalloonSprite != null )
			{
				var ip = mGame.mCurrentStage.DianaWayPosList[mWayPosIndex];
				// While the current waypoint's row is 9 or higher, the balloon slides down 10
				// scaled units per frame to the lower bound; otherwise it slides back up to the
				// upper bound. For example, it goes from 96 to 46 in five frames.
				if ( ip.y >= 9 )
				{
					mBalloonOfsY -= 10 * Def.TILE_SCALE;
					if ( mBalloonOfsY < mBalloonOfsYMin )
					{
						mBalloonOfsY = mBalloonOfsYMin;
					}
				}
				else
				{
					mBalloonOfsY += 10 * Def.TILE_SCALE;
					if ( mBalloonOfsY > mBalloonOfsYMax )
					{
						mBalloonOfsY = mBalloonOfsYMax;
					}
				}

				// The x offset depends on facing, so the balloon follows the mirrored body.
				if ( mHDir == Def.DIR.RIGHT )
				{
					mBalloonSprite.transform.localPosition = mLocalPos + mOffsetPos + new Vector3( -4 * Def.TILE_SCALE, mBalloonOfsY * Def.TILE_SCALE, -0.5f );
				}
				else
				{
					mBalloonSprite.transform.localPosition = mLocalPos + mOffsetPos + new Vector3( 36 * Def.TILE_SCALE, mBalloonOfsY * Def.TILE_SCALE, -0.5f );
				}
			}
		}

		mState.Update();
	}

	/// <summary>
	/// Resets progress to the first waypoint before loading. CoMove later advances mTilePos and
	/// mWayPosIndex together.
	/// </summary>
	public void Init( IntVector2 tilePos, PuzzleManager puzzle, PuzzleTile puzzleTile )
	{
		mPuzzle = puzzle;
		mPuzzleTile = puzzleTile;
		mTilePos = tilePos;
		mStepCount = 0;
		mWayPosIndex = 0;
		StartCoroutine( LoadAnimation() );
	}

	/// <summary>
	/// Digit sprite names, indexed by the digit's value.
	/// </summary>
	static string[] NumSpriteName = {
			"footstamp_num0",
			"footstamp_num1",
			"footstamp_num2",
			"footstamp_num3",
			"footstamp_num4",
			"footstamp_num5",
			"footstamp_num6",
			"footstamp_num7",
			"footstamp_num8",
			"footstamp_num9",
		};

	/// <summary>
	/// Polls every frame until the idle animation reports DONE, then switches to CREATE so Update
	/// builds the sprites.
	/// </summary>
	IEnumerator LoadAnimation()
	{
		List<ResourceInstance> resList = new List<ResourceInstance>();
		resList.Add( ResourceManager.LoadSsAnimationAsync( "GIMMICK_DIANA_IDLE", false ) );

		for ( ; ; )
		{
			bool wait = false;
			foreach ( var res in resList )
			{
				if ( res.LoadState != ResourceInstance.LOADSTATE.DONE )
				{
					wait = true;
					break;
				}
			}
			if ( !wait ) break;
			yield return 0;
		}

		mState.Reset( STATE.CREATE, true );
	}

	/// <summary>
	/// Runs once from Update in CREATE. It reads waypoints [0] and [1], so the list needs at least
	/// two entries.
	/// </summary>
	void CreateSprites()
	{
		ResImage resImage = ResourceManager.LoadImage( "PUZZLE_TILE" );

		mSprite = Util.CreateGameObject( "Body", gameObject ).AddComponent<SsSprite>();
		Vector2 pos = mPuzzle.GetDefaultCoords( mTilePos );
		mLocalPos = new Vector3( pos.x, pos.y, 5.0f );
		mSprite.transform.localPosition = mLocalPos + mOffsetPos;

		mBalloonSprite = Util.CreateGameObject( "Balloon", gameObject ).AddComponent<PartsChangedSprite>();
		mBalloonSprite.Atlas = resImage.Image;
		mBalloonSprite.transform.localScale = new Vector3( mBalloonBaseScale, mBalloonBaseScale, 1 );
		// Marking the balloon open and setting facing to NONE forces SetHDir to apply the flip and
		// call UpdateBalloon. With mStepCount at 0, that starts CoBalloonClose, which shrinks the
		// balloon from full scale to hidden.
		mBalloonOpen = true;

		mHDir = Def.DIR.NONE;
		if ( mGame.mCurrentStage.DianaWayPosList[0].x > mGame.mCurrentStage.DianaWayPosList[1].x )
		{
			SetHDir( Def.DIR.LEFT );
		}
		else
		{
			SetHDir( Def.DIR.RIGHT );
		}


		// The last waypoint is the goal tile. Its house sprite is shifted half a tile right for
		// DIANA_GOAL_L and half a tile left for DIANA_GOAL_R, and it stays paused until Goal plays
		// it.
		int lastIndex = mGame.mCurrentStage.DianaWayPosList.Count - 1;
		IntVector2 ip = mGame.mCurrentStage.DianaWayPosList[lastIndex];
		PuzzleTile goal = mPuzzle.GetAttribute( ip );
		if ( goal != null )
		{
			Vector2 ofs = Vector2.zero;
			if ( goal.Kind == Def.TILE_KIND.DIANA_GOAL_L ) ofs = new Vector2( Def.TILE_PITCH_H / 2, 0 );
			else if ( goal.Kind == Def.TILE_KIND.DIANA_GOAL_R ) ofs = new Vector2( -Def.TILE_PITCH_H / 2, 0 );

			pos = mPuzzle.GetDefaultCoords( ip );
			mGoalSprite = Util.CreateGameObject( "Goal", gameObject ).AddComponent<SsSprite>();
			mGoalSprite.transform.localPosition = new Vector3( pos.x + ofs.x, pos.y + ofs.y, 10.5f );
			mGoalSprite.transform.localScale = new Vector3( Def.TILE_SCALE, Def.TILE_SCALE, 1.0f );
			ChangeAnime( mGoalSprite, "GIMMICK_DIANA_HOUSE", 0 );
			mGoalSprite.PlayAtStart = false;
			mGoalSprite.Pause();
		}

		Stay();

		// The first and last entries are not counted as steps; for example, a list of 7 reports 5
		// remaining.
		mPuzzle.OnDianaStepRemainChanged( mGame.mCurrentStage.DianaWayPosList.Count - 2 );
	}

	void Stay()
	{
		ChangeAnime( mSprite, "GIMMICK_DIANA_IDLE", 0 );
		mState.Reset( STATE.STAY, true );
	}

	void Stop()
	{
		if ( mState.GetStatus() == STATE.STOP )
		{
			// 既にSTOPになっていた場合何もしない
			return;
		}

		ChangeAnime( mSprite, "GIMMICK_DIANA_STOP", 0 );

		mGame.PlaySe( "SE_DIANA_STOP", 2 );

		mState.Reset( STATE.STOP, true );
	}

	/// <summary>
	/// A play count of 1 lets the animation finish, so Update can move on to AfterGoal. The house
	/// sprite, paused since CreateSprites, starts here.
	/// </summary>
	void Goal()
	{
		ChangeAnime( mSprite, "GIMMICK_DIANA_GOAL", 1 );
		
		mGame.PlaySe( "SE_DIANA_GOAL", 2 );

		mState.Reset( STATE.GOAL, true );

		mGoalSprite.Play();
	}

	void AfterGoal()
	{
		ChangeAnime( mSprite, "GIMMICK_DIANA_GOAL_LOOP", 0 );
		mState.Reset( STATE.AFTER_GOAL, true );
	}

	/// <summary>
	/// Loads the animation synchronously, restarts the sprite and sets the play count after Play.
	/// Callers pass 1 when they wait for the animation's end and 0 otherwise.
	/// </summary>
	void ChangeAnime( SsSprite sprite, string key, int playCount )
	{
		var res = ResourceManager.LoadSsAnimation( key );
		SsAnimation anime = res.SsAnime;
		sprite.Animation = anime;
		sprite.ResetAnimationStatus();
		sprite.Play();
		sprite.PlayCount = playCount;
	}

	/// <summary>
	/// Rebuilds the balloon's five parts. All parts start as "null"; a one-digit count fills part
	/// 0, and a two-digit count fills parts 2 and 3 (23 gives num2 and num3). Part 4 picks its
	/// arrow by facing.
	/// </summary>
	void UpdateBalloon()
	{
		var info = new CHANGE_PART_INFO[5];
		info[0].partName = "change_000";
		info[0].spriteName = "null";
		info[1].partName = "change_001";
		info[1].spriteName = "null";
		info[2].partName = "change_002";
		info[2].spriteName = "null";
		info[3].partName = "change_003";
		info[3].spriteName = "null";
		info[4].partName = "change_004";
		info[4].spriteName = "null";

		int count = mStepCount;
		if ( count > STEP_MAX ) count = STEP_MAX;

		if ( count < 10 )
		{
			info[0].spriteName = NumSpriteName[count];
		}
		else
		{
			info[2].spriteName = NumSpriteName[count / 10];
			info[3].spriteName = NumSpriteName[count % 10];
		}

		if ( mHDir == Def.DIR.RIGHT )
		{
			info[4].spriteName = "efc_footstamp_dsbL";
		}
		else
		{
			info[4].spriteName = "efc_footstamp_dsbR";
		}

		mBalloonSprite.ChangeAnime( "GIMMICK_DIANA_BALLOON", info, true );

		// Opening and closing run only when the count crosses between zero and non-zero, so
		// repeated calls on the same side don't restart the scale animation.
		if ( !mBalloonOpen && mStepCount > 0 )
		{
			mBalloonOpen = true;

			StartCoroutine( CoBalloonOpen() );
		}

		if ( mBalloonOpen && mStepCount == 0 )
		{
			mBalloonOpen = false;

			StartCoroutine( CoBalloonClose() );
		}
	}

	/// <summary>
	/// Any direction other than RIGHT mirrors the body through a negative x scale. The balloon is
	/// redrawn because its arrow part depends on facing.
	/// </summary>
	void SetHDir( Def.DIR dir )
	{
		if ( dir != mHDir )
		{
			mHDir = dir;

			if ( mHDir == Def.DIR.RIGHT )
			{
				mSprite.Scale = new Vector3( 0.55f * Def.TILE_SCALE, 0.55f * Def.TILE_SCALE, 1 );
			}
			else
			{
				mSprite.Scale = new Vector3( -0.55f * Def.TILE_SCALE, 0.55f * Def.TILE_SCALE, 1 );
			}

			UpdateBalloon();
		}
	}

	/// <summary>
	/// Returns true only when the next waypoint is blocked, and then sets moveDir to NONE. NONE
	/// with false means there is nothing to do: no steps, goal reached, or no next waypoint.
	/// Otherwise moveDir points from mTilePos to the next waypoint, with horizontal difference
	/// taking precedence over vertical.
	/// </summary>
	public bool MoveCheck( out Def.DIR moveDir )
	{
		bool ret = false;
		moveDir = Def.DIR.NONE;

		if ( mStepCount <= 0 )
		{
			return false;
		}
		if ( IsGoal() )
		{
			return false;
		}
		if ( mWayPosIndex + 1 >= mGame.mCurrentStage.DianaWayPosList.Count )
		{
			return false;
		}

		IntVector2 diff = mGame.mCurrentStage.DianaWayPosList[mWayPosIndex + 1] - mTilePos;
		if ( diff.x > 0 ) moveDir = Def.DIR.RIGHT;
		else if ( diff.x < 0 ) moveDir = Def.DIR.LEFT;
		else if ( diff.y < 0 ) moveDir = Def.DIR.DOWN;
		else if ( diff.y > 0 ) moveDir = Def.DIR.UP;

		var nextPos = mGame.mCurrentStage.DianaWayPosList[mWayPosIndex + 1];
		var nextTileAttr = mPuzzle.GetAttribute( nextPos );
		var nextTile = mPuzzle.GetTile( nextPos, true );

		if ( nextTileAttr != null )
		{
			// The attribute layer blocks when it can't move or can't be passed through. The
			// regular tile blocks only when it can't move.
			if ( nextTileAttr.isMovable() == false || nextTileAttr.isThrough() == false )
			{
				moveDir = Def.DIR.NONE;
				ret =true;
				return ret;
			}
		}

		if ( nextTile != null && nextTile.isMovable() == false )
		{
			moveDir = Def.DIR.NONE;
			ret = true;
		}

		return ret;
	}

	/// <summary>
	/// Returns true only when a walk started; a blocked path plays Stop instead.
	/// </summary>
	public bool Move()
	{
		Def.DIR dir;
		bool stop = MoveCheck( out dir );
		if ( dir == Def.DIR.NONE )
		{
			if ( stop )
			{
				Stop();
			}
			return false;
		}

		mState.Reset( STATE.MOVE, true );

		StartCoroutine( CoMove() );

		return true;
	}

	IEnumerator CoMove()
	{
		bool stop = false;

		// Each iteration makes one jump and spends one step. It repeats while steps remain and the
		// path stays open.
		while ( mStepCount > 0 )
		{
			Def.DIR dir;
			stop = MoveCheck( out dir ); // ConditionとEffectを切り離すのは微妙か
			if ( dir == Def.DIR.NONE )
			{
				break;
			}

			// TileがDianaで埋まるまで待って移動開始
			for ( ; ; )
			{
				// Waits frame by frame until the tile at the current waypoint is of kind DIANA
				// before asking the puzzle to move it.
				var tile = mPuzzle.GetTile( mGame.mCurrentStage.DianaWayPosList[mWayPosIndex], false );
				if ( tile == null || tile.Kind != Def.TILE_KIND.DIANA )
				{
					yield return 0;
					continue;
				}
				break;
			}

			mPuzzle.BeginMoveDiana( mPuzzleTile, dir );

			// ジャンプ移動
			IntVector2 toTilePos = mGame.mCurrentStage.DianaWayPosList[mWayPosIndex + 1];
			Vector2 fromPos = mPuzzle.GetDefaultCoords( mTilePos );
			Vector2 toPos = mPuzzle.GetDefaultCoords( toTilePos );
			Vector2 distance = toPos - fromPos;

			// Facing changes only when the jump has horizontal motion; vertical jumps keep the
			// current side.
			Def.DIR hdir = mHDir;
			if ( distance.x < 0 ) hdir = Def.DIR.LEFT;
			if ( distance.x > 0 ) hdir = Def.DIR.RIGHT;
			if ( mHDir != hdir ) SetHDir( hdir );

			ChangeAnime( mSprite, "GIMMICK_DIANA_JUMP", 1 );

			// Four frames at the target rate pass before the body starts to move.
			yield return new WaitForSeconds( 1.0f / Def.TARGET_FRAMERATE * 4 );

			float angle = 0.0f;
			// Sine easing at 270 degrees per second reaches 90 degrees, and so the destination, in
			// one third of a second.
			while ( angle < 90.0f )
			{
				angle += Time.deltaTime * 270;
				if ( angle > 90.0f ) angle = 90.0f;
				float ratio = Mathf.Sin( angle * Mathf.Deg2Rad );
				mLocalPos = fromPos + distance * ratio;
				yield return 0;
			}

			yield return new WaitForSeconds( 1.0f / Def.TARGET_FRAMERATE * 1 );

			// After landing, the tile, index and step count advance together. The remaining count
			// sent to the puzzle drops by one; for example, 7 waypoints at index 3 report 2.
			mTilePos = toTilePos;
			++mWayPosIndex;
			AddStepCount( -1 );
			mPuzzle.OnDianaStepRemainChanged( mGame.mCurrentStage.DianaWayPosList.Count - 2 - mWayPosIndex );

			// Index Count-2 is the last waypoint before the goal tile. The count is emptied before
			// Goal because AddStepCount is ignored once IsGoal is true. The -99 clamps to 0, which
			// closes the balloon.
			if ( mWayPosIndex >= mGame.mCurrentStage.DianaWayPosList.Count - 2 )
			{
				yield return new WaitForSeconds( 1.0f / Def.TARGET_FRAMERATE * 10 ); // 到着のpoonさせて10cut後にGOAL

				AddStepCount( -99 );

				Goal();

				yield break;
			}
		}

		// stop holds the last MoveCheck result. A blocked path therefore ends in STOP, and running
		// out of steps ends in STAY.
		if ( stop )
		{
			Stop();
		}
		else
		{
			Stay();
		}
	}

	/// <summary>
	/// Grows the balloon to base scale with the same one-third-second sine easing the jump uses.
	/// </summary>
	IEnumerator CoBalloonOpen()
	{
		if ( mBalloonSprite != null )
		{
			float angle = 0.0f;
			while ( angle < 90.0f )
			{
				angle += Time.deltaTime * 270;
				if ( angle > 90.0f ) angle = 90.0f;
				float ratio = Mathf.Sin( angle * Mathf.Deg2Rad );
				mBalloonSprite.transform.localScale = new Vector3( mBalloonBaseScale * ratio, mBalloonBaseScale * ratio, 1 );
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Reverse of CoBalloonOpen: shrinks the balloon from base scale to zero.
	/// </summary>
	IEnumerator CoBalloonClose()
	{
		if ( mBalloonSprite != null )
		{
			float angle = 0.0f;
			while ( angle < 90.0f )
			{
				angle += Time.deltaTime * 270;
				if ( angle > 90.0f ) angle = 90.0f;
				float ratio = 1 - Mathf.Sin( angle * Mathf.Deg2Rad );
				mBalloonSprite.transform.localScale = new Vector3( mBalloonBaseScale * ratio, mBalloonBaseScale * ratio, 1 );
				yield return 0;
			}
		}
	}

	public bool IsMoving()
	{
		if ( mState.GetStatus() == STATE.MOVE ) return true;
		return false;
	}

	public bool IsGoal()
	{
		if ( mState.GetStatus() == STATE.AFTER_GOAL || mState.GetStatus() == STATE.GOAL ) return true;
		return false;
	}

	/// <summary>
	/// True once Diana has left the start and at most five entries remain from the current one. For
	/// example, with 10 waypoints this holds from index 5 onward.
	/// </summary>
	public bool IsChance()
	{
		if ( mWayPosIndex < 1 ) return false;
		if ( mGame.mCurrentStage.DianaWayPosList.Count - mWayPosIndex <= 5 ) return true; // ゴールまで5マスはChance
		return false;
	}

	/// <summary>
	/// Ignored after the goal. Otherwise the result is clamped to 0–99 and the balloon is redrawn,
	/// which may open or close it.
	/// </summary>
	public void AddStepCount( int amount )
	{
		if ( IsGoal() ) return;

		mStepCount += amount;
		if ( mStepCount < 0 ) mStepCount = 0;
		if ( mStepCount > STEP_MAX ) mStepCount = STEP_MAX;

		UpdateBalloon();
	}

	public Vector3 GetCenterPos()
	{
		return mSprite.transform.position;
	}

	public STATE GetStatus()
	{
		return mState.GetStatus();
	}
}

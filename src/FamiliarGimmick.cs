/*
 * Runs a familiar that sits on a tile and spreads smoke sprites over tiles at fixed offsets from
 * it, taking damage when a crushed tile falls inside that area. Init picks a FamiliarSetting entry
 * and loads its animations; Update then creates the sprites and reaches STAY through ENTER.
 * OnCrush lowers life and plays the hit. The next Move after a hit jumps the familiar to a new
 * tile and redeploys smoke; Move without a hit only deploys smoke if it is not already out. At
 * zero life the familiar plays its dead animation and settles in DEAD_FINISHED.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FamiliarGimmick : MonoBehaviour
{
	public enum STATE
	{
		LOAD,
		CREATE,
		ENTER,
		DEPLOY,
		STAY,
		MOVE,
		DAMAGE,
		DEAD,
		DEAD_FINISHED,
	};
	protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.LOAD );

	public delegate void MoveFinishedDelegate( int listIndex );

	/// <summary>
	/// One familiar pattern: animation keys chosen by remaining life, the starting life, and the
	/// tile offsets its smoke covers.
	/// </summary>
	public struct FAMILIAR_SETTING
	{
		public string idle0;
		public string idle1;
		public string hit0;
		public string hit1;
		public string dead;
		public string smoke;
		public short life;
		public IntVector2[] smokeArea;
		public FAMILIAR_SETTING( string _idle0, string _idle1, string _hit0, string _hit1, string _dead, string _smoke, short _life, IntVector2[] _smokeArea ) { idle0 = _idle0; idle1 = _idle1; hit0 = _hit0; hit1 = _hit1; dead = _dead; smoke = _smoke; life = _life; smokeArea = _smokeArea; }
	};

	/// <summary>
	/// Indexed by the familiarIndex passed to Init. The single entry covers the familiar's own tile
	/// and one tile to each side horizontally.
	/// </summary>
	public static FAMILIAR_SETTING[] FamiliarSetting = {
		new FAMILIAR_SETTING(
			"GIMMICK_FAMILIAR_IDLE0", "GIMMICK_FAMILIAR_IDLE1",
			"GIMMICK_FAMILIAR_HIT0", "GIMMICK_FAMILIAR_HIT1",
			"GIMMICK_FAMILIAR_DEAD",
			"GIMMICK_FAMILIAR_SMOKE",
			2, // 使い魔の体力
			new IntVector2[]{
				new IntVector2( -1, 0 ), // 発生エリア
				new IntVector2( 0, 0 ),
				new IntVector2( 1, 0 ),
			}
		),
	};

	GameMain mGame;
	PuzzleManager mPuzzle;
	SsSprite mSprite;
	List<SsSprite> mSmokeList = new List<SsSprite>();

	int mIndex; // 使い魔パターン番号

	int mLifeMax;
	int mLife;
	IntVector2 mTilePos;
	/// <summary>
	/// Set by a hit and cleared by the next Move, which then relocates the familiar. While it is
	/// set, non-forced crushes are ignored.
	/// </summary>
	bool mDamaged;
	/// <summary>
	/// Tells Move whether smoke is already out, so it isn't deployed again.
	/// </summary>
	bool mSmokeDeploy;

	// Use this for initialization
	void Start()
	{
		mGame = GameMain.Instance;
	}

	// Update is called once per frame
	void Update()
	{
		switch ( mState.GetStatus() )
		{
		case STATE.LOAD: break;
		// Enter runs after CreateSprites, so the STAY set there is replaced by ENTER until CoEnter
		// calls Stay a frame later.
		case STATE.CREATE: CreateSprites(); Enter(); break;
		case STATE.ENTER: break;
		case STATE.DEPLOY: break;
		case STATE.STAY: break;
		case STATE.MOVE: break;
		// Returns to STAY once the hit animation stops playing. A finished dead animation likewise
		// moves on to DEAD_FINISHED.
		case STATE.DAMAGE:
			{
				if ( !mSprite.IsPlaying() ) Stay();
			}
			break;
		case STATE.DEAD:
			{
				if ( !mSprite.IsPlaying() ) mState.Change( STATE.DEAD_FINISHED );
			}
			break;
		case STATE.DEAD_FINISHED: break;
		}

		mState.Update();
	}

	/// <summary>
	/// Life is reset from the chosen setting; familiarIndex must be a valid FamiliarSetting index.
	/// </summary>
	public void Init( int familiarIndex, IntVector2 tilePos, PuzzleManager puzzle )
	{
		mPuzzle = puzzle;
		mIndex = familiarIndex;
		mLifeMax = FamiliarSetting[mIndex].life;
		mLife = mLifeMax;
		mTilePos = tilePos;
		mDamaged = false;
		mSmokeDeploy = false;

		StartCoroutine( LoadAnimation() );
	}

	/// <summary>
	/// Polls every frame until all six animations of the setting report DONE, then hands over to
	/// CREATE.
	/// </summary>
	IEnumerator LoadAnimation()
	{
		List<ResourceInstance> resList = new List<ResourceInstance>();
		resList.Add( ResourceManager.LoadSsAnimationAsync( FamiliarSetting[mIndex].idle0, false ) );
		resList.Add( ResourceManager.LoadSsAnimationAsync( FamiliarSetting[mIndex].idle1, false ) );
		resList.Add( ResourceManager.LoadSsAnimationAsync( FamiliarSetting[mIndex].hit0, false ) );
		resList.Add( ResourceManager.LoadSsAnimationAsync( FamiliarSetting[mIndex].hit1, false ) );
		resList.Add( ResourceManager.LoadSsAnimationAsync( FamiliarSetting[mIndex].dead, false ) );
		resList.Add( ResourceManager.LoadSsAnimationAsync( FamiliarSetting[mIndex].smoke, false ) );
		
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

		mState.Change( STATE.CREATE );
	}

	/// <summary>
	/// Creates one hidden smoke sprite per smokeArea offset, in the same order, so mSmokeList[i]
	/// belongs to smokeArea[i]. Each sits one unit behind the body on z.
	/// </summary>
	void CreateSprites()
	{
		mSprite = Util.CreateGameObject( "Body", gameObject ).AddComponent<SsSprite>();
		Vector2 pos = mPuzzle.GetDefaultCoords( mTilePos );
		mSprite.transform.localPosition = new Vector3( pos.x, pos.y, 5.0f );
		mSprite.Scale = new Vector3( 0.8f, 0.8f, 1.0f );
		Vector3 bodyPos = mSprite.transform.localPosition;

		for ( int i = 0; i < FamiliarSetting[mIndex].smokeArea.Length; ++i )
		{
			var s = Util.CreateGameObject( "Smoke", gameObject ).AddComponent<SsSprite>();
			ChangeAnime( s, FamiliarSetting[mIndex].smoke, 0 );
			pos = mPuzzle.GetDefaultCoords( mTilePos + FamiliarSetting[mIndex].smokeArea[i] );
			s.transform.localPosition = new Vector3( pos.x, pos.y, bodyPos.z + 1.0f );
			s.gameObject.SetActive( false );
			mSmokeList.Add( s );
		}

		Stay();
	}

	/// <summary>
	/// Life 2 uses idle0 and life 1 uses idle1. Any other life leaves the current animation
	/// playing.
	/// </summary>
	void Stay()
	{
		switch ( mLife )
		{
		case 1: ChangeAnime( mSprite, FamiliarSetting[mIndex].idle1, 0 ); break;
		case 2: ChangeAnime( mSprite, FamiliarSetting[mIndex].idle0, 0 ); break;
		}

		mState.Change( STATE.STAY );
	}

	void Enter()
	{
		StartCoroutine( CoEnter() );

		mState.Change( STATE.ENTER );
	}

	IEnumerator CoEnter()
	{
		yield return 0;
		Stay();
	}

	/// <summary>
	/// Moves every smoke sprite to the current tile's offsets, but opens only those whose tile
	/// GetBackground reports; the others stay hidden.
	/// </summary>
	void Deploy()
	{
		Vector3 bodyPos = mSprite.transform.localPosition;

		for ( int i = 0; i < mSmokeList.Count; ++i )
		{
			var pos = mPuzzle.GetDefaultCoords( mTilePos + FamiliarSetting[mIndex].smokeArea[i] );
			mSmokeList[i].transform.localPosition = new Vector3( pos.x, pos.y, bodyPos.z + 1.0f );

			bool hit = mPuzzle.GetBackground( mTilePos + FamiliarSetting[mIndex].smokeArea[i] );
			if ( hit )
			{
				StartCoroutine( CoSmokeOpen( mSmokeList[i] ) );
			}
		}

		mSmokeDeploy = true;
	}

	/// <summary>
	/// After a random delay of up to 0.2 s, the smoke grows to scale 0.8 over one second (90
	/// degrees per second).
	/// </summary>
	IEnumerator CoSmokeOpen( SsSprite sprite )
	{
		yield return new WaitForSeconds( Random.Range( 0.0f, 0.2f ) );

		sprite.gameObject.SetActive( true );

		float angle = 0.0f;
		while ( angle < 90.0f )
		{
			angle += Time.deltaTime * 90;
			if ( angle > 90.0f ) angle = 90.0f;
			float scale = Mathf.Sin( Mathf.Deg2Rad * angle ) * 0.8f;
			sprite.transform.localScale = new Vector3( scale, scale, 1.0f );
			yield return 0;
		}
	}

	/// <summary>
	/// Smoke that was never opened is skipped; otherwise it shrinks over one second and is then
	/// hidden.
	/// </summary>
	IEnumerator CoSmokeClose( SsSprite sprite )
	{
		if ( !sprite.gameObject.activeSelf ) yield break;

		yield return new WaitForSeconds(Random.Range( 0.0f, 0.2f ) );

		float angle = 90.0f;
		while ( angle > 0.0f )
		{
			angle -= Time.deltaTime * 90;
			if ( angle < 0.0f ) angle = 0.0f;
			float scale = Mathf.Sin( Mathf.Deg2Rad * angle ) * 0.8f;
			sprite.transform.localScale = new Vector3( scale, scale, 1.0f );
			yield return 0;
		}

		sprite.gameObject.SetActive( false );
	}

	/// <summary>
	/// Returns true only when a hit since the last call makes the familiar relocate.
	/// </summary>
	public bool Move()
	{
		if ( mDamaged )
		{
			mDamaged = false;
			StartCoroutine( CoMove() );
			mState.Reset( STATE.MOVE, false );
			return true;
		}
		else
		{
			if ( !mSmokeDeploy )
			{
				Deploy();
			}
		}

		return false;
	}

	/// <summary>
	/// After one second, picks the first candidate tile in an obstacle area for which
	/// AllFamiliarHitCheck is false at every smoke offset. It jumps there over half a second (180
	/// degrees per second), then deploys smoke and rests another second before STAY. With no
	/// candidate, or the same tile, smoke is redeployed in place.
	/// </summary>
	IEnumerator CoMove()
	{
		yield return new WaitForSeconds( 1.0f );

		IntVector2 targetTilePos = null;

		// ブロックが生成される位置候補をスクリーンに映りこんでいる順にソートして取得
		PuzzleTile[] tiles = mPuzzle.GetRandomColorTiles( true );
		foreach ( var targetTile in tiles )
		{
			// 一番上の死亡エリア以外にするため、障害物IDを持ったブロックだけ対象にする
			ISMTileInfo info = mGame.mCurrentStage.GetTileInfo( targetTile.TilePos.x, targetTile.TilePos.y );
			if ( info != null && info.MakeObstacleArea == true )
			{
				// FFが重ならない場所を取得
				bool hit = false;
				for ( int i = 0; i < mSmokeList.Count; ++i )
				{
					if ( mPuzzle.AllFamiliarHitCheck( targetTile.TilePos + FamiliarSetting[mIndex].smokeArea[i] ) )
					{
						hit = true;
						break;
					}
				}

				if ( hit == false )
				{
					targetTilePos = targetTile.TilePos;

					break; // FF重なりなし
				}
			}
		}

		// 移動
		if ( targetTilePos != null && mTilePos != targetTilePos )
		{
			// mTilePos changes before the jump, so HitCheck already uses the new area while the
			// body is still moving.
			mTilePos = targetTilePos;

			// ジャンプ移動
			Vector3 fromPos = mSprite.transform.localPosition;
			Vector2 targetPos = mPuzzle.GetDefaultCoords( targetTilePos );
			Vector3 distance = new Vector3( targetPos.x, targetPos.y, fromPos.z ) - fromPos;

			mGame.PlaySe( "SE_FAMILIAR_MOVE" );

			float angle = 0.0f;
			while ( angle < 90.0f )
			{
				angle += Time.deltaTime * 180;
				if ( angle > 90.0f ) angle = 90.0f;
				Vector3 v = distance * Mathf.Sin( Mathf.Deg2Rad * angle );
				mSprite.transform.localPosition = fromPos + v;
				yield return 0;
			}
		}

		Deploy();

		yield return new WaitForSeconds( 1.0f );
		Stay();
	}

	void Damage()
	{
		StartCoroutine( CoDamage() );

		mGame.PlaySe( "SE_FAMILIAR_DAMAGE" );

		mState.Change( STATE.DAMAGE );
	}

	IEnumerator CoDamage()
	{
		for ( int i = 0; i < mSmokeList.Count; ++i )
		{
			StartCoroutine( CoSmokeClose( mSmokeList[i] ) );
		}
		mSmokeDeploy = false;

		// mLife + 1 is the life before this hit: from 2 the familiar plays hit0, and from 1 or any
		// other value it plays hit1.
		switch ( mLife + 1 )
		{
		case 2: ChangeAnime( mSprite, FamiliarSetting[mIndex].hit0, 1 ); break;
		case 1:
		default: ChangeAnime( mSprite, FamiliarSetting[mIndex].hit1, 1 ); break;
		}

		while ( mSprite.IsAnimationFinished() == false )
		{
			yield return 0;
		}

		// Runs after the hit animation finishes; life at 0 or below leads to Dead.
		if ( mLife <= 0 )
		{
			Dead();
		}
		else
		{
			Stay();
		}
	}

	void Dead()
	{
		mGame.PlaySe( "SE_FAMILIAR_DEAD" );
		ChangeAnime( mSprite, FamiliarSetting[mIndex].dead, 1 );
		mState.Reset( STATE.DEAD, true );
	}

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
	/// Unless forced, a familiar that has already been hit ignores crushes until its next Move.
	/// Returns true only for the crush that brings life to zero or below. With life 2, the first
	/// hit returns false and, after a Move, the second returns true.
	/// </summary>
	public bool OnCrush( IntVector2 tilePos, bool force=false )
	{
		if ( mDamaged && !force ) return false;

		if ( HitCheck( tilePos ) )
		{
			mDamaged = true;
			--mLife;
			Damage();

			if ( mLife <= 0 ) return true;
		}

		return false;
	}

	/// <summary>
	/// True when tilePos equals the familiar's tile plus any smokeArea offset. For example, a
	/// familiar at (4,6) covers (3,6), (4,6) and (5,6) with the single setting.
	/// </summary>
	public bool HitCheck( IntVector2 tilePos )
	{
		for ( int i = 0; i < FamiliarSetting[mIndex].smokeArea.Length; ++i )
		{
			var p = mTilePos + FamiliarSetting[mIndex].smokeArea[i];
			if ( p.x == tilePos.x && p.y == tilePos.y )
			{
				return true;
			}
		}

		return false;
	}

	public bool IsStay()
	{
		if ( mState.GetStatus() == STATE.STAY ) return true;
		return false;
	}
}

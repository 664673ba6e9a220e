/*
 * CollectPresent.cs v100
 * 
 * タイル回収した時のエフェクト等の挙動
 * 
 */

using UnityEngine;

public class CollectPresent : MonoBehaviour {
	
	/// <summary>
	/// Receives the kind after Init has folded the talisman variants, once the flight ends.
	/// </summary>
	public delegate void OnCollectFinished(Def.TILE_KIND kind);
	
	public enum STATE{
		ENTER,		// エフェクト出現時
		MOVE,		// 移動中アニメ
		STOP,		// 移動後静止状態
		STAY,		// 常に状態を保ちアニメする状態
		KILL,		// 非アクティブ　


	};
	
	private UISprite						mSprite;
	private Def.TILE_KIND					mKind;
	private Def.TILE_FORM					mForm;
	private Vector3							mBasePos;
	private Vector3							mTargetPos;
	private bool							mEffectFlip;
	private	bool							mRoll;
	private float							mAngle = 0;
	private float							mDistanceCount = 0;			// 時間
	private float							mMoveTime=0;				// 硬直時間
	private float							mTimer;						// 凝視時間
	private float							mParticleKillTimer = 0;		// パーティクル消去タイマー
	private	ParticleSystem					mParticle;					// パーティクル格納変数
	private bool							mParticleEnable;
	/// <summary>
	/// Starts as an empty delegate so Update can invoke it without a null check.
	/// </summary>
	private OnCollectFinished				mCollectFinishedCallback = delegate(Def.TILE_KIND kind) {};
	private float							mDelayTime = 0;
	private string							mOverWriteImage = null;
	private GameObject						mStayParent = null;
	private GameMain 						mGame;

	protected StatusManager<STATE>			mState = new StatusManager<STATE>(STATE.ENTER);
	
	// Use this for initialization
	void Awake(){
		// Length of the circling phase in ENTER when roll is set. STOP later reuses this field as
		// its 0.2s wait.
		mTimer = 1.5f;
		mAngle = 0;
		 mGame = GameMain.Instance;
    }
	
	// Use this for initialization
	void Start () {
		mParticle = null;
		// mParticleEnable comes from Init's trail argument, so Init must run before Start for the
		// trail to be created.
		if (mParticleEnable) {
			GameObject particle = GameMain.GetParticle("Particles/HappinessParticle",null);
			particle.transform.parent = this.transform;
			particle.layer = gameObject.layer;
			particle.transform.localScale = Vector3.one;
			particle.transform.localPosition = new Vector3(0,0,5);
			mParticle = particle.GetComponent<ParticleSystem>();
			mParticle.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch (mState.GetStatus()) {
		case STATE.ENTER:			// エフェクト出現
			// A positive delay holds the tile invisible at its base position. The sprite is
			// created only once the delay has run out.
			if (mDelayTime > 0) {
				mDelayTime -= Time.deltaTime;
			} else if (mRoll) {
				if (mSprite == null) {
					CreateSprite();
				}
				// Circles the base position at radius 20 and 480 degrees per second, so the 1.5s
				// timer gives exactly two turns before MOVE.
				mAngle -= Time.deltaTime*480;
				float x = Mathf.Cos( mAngle*Mathf.Deg2Rad ) * 20.0f;
				float y = Mathf.Sin( mAngle*Mathf.Deg2Rad ) * 20.0f;

				gameObject.transform.localPosition = new Vector3(mBasePos.x+x , mBasePos.y+y ,-2);
				mTimer -= Time.deltaTime;
				if (mTimer <= 0) {
					mState.Change(STATE.MOVE);
					mDistanceCount = 0;
				}
			} else {
				CreateSprite();
				mState.Change(STATE.MOVE);
				mDistanceCount = 0;
			}

			break;
		case STATE.MOVE:			// 移動中アニメ
			// 角度から位置を決定する
			Vector3 relativePos = mTargetPos - mBasePos;
			// Counts from 0 to 90 degrees over mMoveTime seconds, and its sine eases the motion
			// out. With 0.7s, after 0.35s the count is 45 and progress is about 0.71 of the
			// distance.
			mDistanceCount += Time.deltaTime * (90.0f / mMoveTime);
			if (mDistanceCount > 90) mDistanceCount = 90;
			// 0〜90度のサインで補間
			float progress = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
			float X = relativePos.x * progress;
			float Y = relativePos.y * progress;
			// パーティクルが付く奴は不規則に動かす
			if (mParticleEnable) {
				if (mEffectFlip) {
					// Sideways swerve that peaks at 200 when the count is 45 and returns to zero
					// on arrival. mEffectFlip picks the side.
					X += Mathf.Sin(mDistanceCount*2 * Mathf.Deg2Rad) * 200;
				} else {
					X -= Mathf.Sin(mDistanceCount*2 * Mathf.Deg2Rad) * 200;
				}
			}
			// Shrinks the sprite to 0.8 of its size as it arrives.
			mSprite.transform.localScale = new Vector3(1-(progress * 0.2f),1-(progress * 0.2f),1);

			if (mDistanceCount >= 90) {
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				mParticleKillTimer = 2.0f;
				if (mParticle != null) {
					mParticle.Stop();
				}
				X = Y = 0;
				// Present boxes and keys stay visible and go to STOP. Every other kind hides its
				// sprite and waits in KILL for the particle cleanup.
				if ( mKind == Def.TILE_KIND.PRESENTBOX0
				||   mKind == Def.TILE_KIND.PRESENTBOX1
				||   mKind == Def.TILE_KIND.PRESENTBOX2
				||   mKind == Def.TILE_KIND.PRESENTBOX3
				||   mKind == Def.TILE_KIND.PRESENTBOX4
				||   mKind == Def.TILE_KIND.PRESENTBOX5
				||   mKind == Def.TILE_KIND.PRESENTBOX6
				||   mKind == Def.TILE_KIND.PRESENTBOX7
				||   mKind == Def.TILE_KIND.PRESENTBOX8
				||   mKind == Def.TILE_KIND.PRESENTBOX9
				||   mKind == Def.TILE_KIND.PRESENTBOX10
				||   mKind == Def.TILE_KIND.PRESENTBOX11
				||   mKind == Def.TILE_KIND.PRESENTBOX12
				||   mKind == Def.TILE_KIND.PRESENTBOX13
				||   mKind == Def.TILE_KIND.PRESENTBOX14
				||   mKind == Def.TILE_KIND.PRESENTBOX15
				||   mKind == Def.TILE_KIND.PRESENTBOX16
				||   mKind == Def.TILE_KIND.PRESENTBOX17
				||   mKind == Def.TILE_KIND.PRESENTBOX18
				||   mKind == Def.TILE_KIND.PRESENTBOX19
				||   mKind == Def.TILE_KIND.PRESENTBOX20
				||   mKind == Def.TILE_KIND.PRESENTBOX21
				||   mKind == Def.TILE_KIND.PRESENTBOX22
				||   mKind == Def.TILE_KIND.PRESENTBOX23
				||   mKind == Def.TILE_KIND.KEY0
				||   mKind == Def.TILE_KIND.KEY1
				||   mKind == Def.TILE_KIND.KEY2
				||   mKind == Def.TILE_KIND.KEY3
				||   mKind == Def.TILE_KIND.KEY4
				||   mKind == Def.TILE_KIND.KEY5
				||   mKind == Def.TILE_KIND.KEY6
				||   mKind == Def.TILE_KIND.KEY7
				||   mKind == Def.TILE_KIND.KEY8){
					mState.Change(STATE.STOP);
				} else {
					mSprite.enabled = false;
					mState.Change(STATE.KILL);
				}
				// Fires once, since the state has already left MOVE.
				mCollectFinishedCallback(mKind);
			}
			// Offsets from mBasePos, which was set to the target on arrival, so the final frame
			// lands exactly on the target.
			gameObject.transform.localPosition = new Vector3(mBasePos.x+X , mBasePos.y+Y ,-2);
			break;

		case STATE.STOP:				// 停止状態
			mTimer -= Time.deltaTime;
			if (mTimer <= 0) {
				mAngle = 0;
				mState.Change(STATE.STAY);
			}
			break;
		case STATE.STAY:
			// On the first STAY frame the object is moved under mStayParent. From then on its
			// position is local to that parent, bobbing 6 units around the parent's origin.
			if (mState.IsChanged() ) {
				transform.parent = mStayParent.transform;
			}
			mAngle -= Time.deltaTime*240;
			float stayY = Mathf.Sin( mAngle*Mathf.Deg2Rad ) * 6.0f;
			gameObject.transform.localPosition = new Vector3(0,stayY,0);
			break;
		case STATE.KILL:				// キル予定
			// パーティクル効果が終わり次第破棄
			if (mParticle == null) {
				Destroy( gameObject );
			}
			// Breaking lets the particle timer below run so the particle is released.
			break;				// 一応抜けとく
		default:
			break;

		}
		mState.Update();

		//パーティクルの消滅
		if (mParticleKillTimer > 0.0f) {
			mParticleKillTimer -= Time.deltaTime;
			if (mParticleKillTimer <= 0.0f) {
				if (mParticle != null) {
					Destroy (mParticle.gameObject);
					mParticle = null;
				}
			}
		}

	}
	
	public void Init(Vector3 basePos, Vector3 targetPos, PuzzleTile tile , bool effectFlip , bool trail , float delayTime , GameObject stayParent, string overWriteImage = "" , bool roll = false){
		
		mKind = tile.Kind;
		// The _1 and _2 talisman variants are folded into their _0 kind, which both the image
		// lookup and the finished callback then use.
		switch (mKind) {
		case Def.TILE_KIND.TALISMAN0_1:
		case Def.TILE_KIND.TALISMAN0_2:
			mKind = Def.TILE_KIND.TALISMAN0_0;
			break;
		case Def.TILE_KIND.TALISMAN1_1:
		case Def.TILE_KIND.TALISMAN1_2:
			mKind = Def.TILE_KIND.TALISMAN1_0;
			break;
		case Def.TILE_KIND.TALISMAN2_1:
		case Def.TILE_KIND.TALISMAN2_2:
			mKind = Def.TILE_KIND.TALISMAN2_0;
			break;
		default:
			break;
		}
		mForm = tile.Form;
		
		mBasePos	=  basePos;
		mTargetPos	= targetPos;
		mEffectFlip = effectFlip;
		mStayParent = stayParent;
		mOverWriteImage = overWriteImage;
		
		mParticleEnable = trail;
		// Trailed flights take 1.0s and plain ones 0.7s. Calling SetMoveTime after Init overrides
		// this.
		mMoveTime = 1.0f;
		if (trail == false) {
			mMoveTime = 0.7f;
		}
		
		mDelayTime = delayTime;
		
		mRoll = roll;
		
		gameObject.transform.localPosition = new Vector3(mBasePos.x , mBasePos.y ,-2);
		// With no delay, one Update runs at once, so the sprite appears or the roll begins in the
		// same frame as Init rather than the next one.
		if (mDelayTime == 0) {
			mDistanceCount = 0;
			Update ();
		}

	}
	
	private void CreateSprite(){
		JALTAROImage atlas = ResourceManager.LoadImage("PUZZLE_TILE").Image;
		mSprite = Util.CreateSprite("Sprite" , gameObject , atlas );
		
		string name;
		// A non-empty overwrite name replaces the image from the tile data.
		if ( string.IsNullOrEmpty(mOverWriteImage) ){
			int form = 0;
			// FOOT_STAMP tiles use drop-image set 18 and all others use set 0. The first name in
			// the chosen set is used.
			if (mForm == Def.TILE_FORM.FOOT_STAMP ) {
				form = 18;
			}
			name = mGame.mTileData[(int)mKind].DropImageNames[form][0];
		} else {
			name = mOverWriteImage;
		}
		Util.SetSpriteInfo( mSprite , name , 50 , Vector3.zero, Vector3.one , false, UIWidget.Pivot.Center);
	}
	
	/// <summary>
	/// Read on every MOVE frame as the divisor of the step, so a change takes effect on the next
	/// frame.
	/// </summary>
	public void SetMoveTime(float time) {
		mMoveTime = time;
	}
	
	public void SetFinishedCallback(OnCollectFinished callBack) {
		mCollectFinishedCallback = callBack;
	}
}

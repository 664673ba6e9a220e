/*
 * Animates a dialog's scale as the cosine of an angle, stepping a private state machine once per
 * frame in Update. Open, Close, Reduce and ResetReduce set the next state and clear mMoveFinished.
 * Update then moves mAngle toward 90 or 0 at 640 degrees per second by default. It sets the
 * target's scale to mDefaultScale + cos(angle) * ADD_SCALE_MAX, or passes the cosine to a custom
 * open or close callback instead. mMoveFinished turns true when a move completes, and
 * IsMoveFinished exposes it.
 */
using UnityEngine;

/// <summary>
/// dialog animation behavior.
/// </summary>
public class JellyDialog : MonoBehaviour {

	private enum STATE
	{
		INIT,
		OPEN,
		CLOSE_WAIT,
		CLOSE,
		REDUCE,
		RESET_REDUCE,
		WAIT,
	}
	/// <summary>
	/// Resting scale; ResetReduce returns to it.
	/// </summary>
	public static readonly float DIALOG_SCALE = 0.9f;
	/// <summary>
	/// Extra scale added to mDefaultScale at angle 0, where the cosine is 1.
	/// </summary>
	protected static float ADD_SCALE_MAX = 0.3f;

	// Unity standard function
	protected virtual void Awake()
	{
		// The scaled object defaults to this component's own GameObject; SetTarget can redirect
		// it.
		mTarget		= transform.gameObject;
		mDelay = 0.0f;
	}
	protected virtual void Start()
	{
		Reset();
	}
	protected virtual void Update()
	{
		// While a delay is pending, Update returns before both the state step and the scale write,
		// so the target keeps its scale.
		if(mDelay > 0.0f)
		{
			mDelay -= Time.deltaTime;
			return;
		}



		float scale;
		System.Action<float> customEvt = null;
		float cosSpeed =640.0f;

		switch(mState)
		{
		case STATE.INIT:
			mAngle = 0.0f;
			mTarget.transform.localScale = new Vector3(1.0f+ADD_SCALE_MAX,1.0f+ADD_SCALE_MAX,1.0f);
			mMoveFinished = false;
			mState = STATE.WAIT;
			break;
			
		case STATE.OPEN:
			// An immediate open jumps to 90 degrees and finishes this frame; otherwise 640 degrees
			// per second applies unless a custom open speed other than -1 was set.
			if(mOpenImmediate)	mAngle = 90.0f;
			else if(mCustomOpenSpeed != -1)	cosSpeed = mCustomOpenSpeed;

			mAngle += Time.deltaTime * cosSpeed;
			// Example at 640 degrees per second: reaching 90 takes about 0.14 s, and with
			// mDefaultScale 0.9 the scale eases from 1.2 down to 0.9.
			if(mAngle >= 90.0f)
			{
				mAngle = 90.0f;
				mState = STATE.WAIT;
				mMoveFinished = true;
			}
			customEvt = mCustomOpenEvent;
			break;
			
		case STATE.CLOSE_WAIT:
			// A close first waits 0.1 s, even when immediate.
			mCloseDelay -= Time.deltaTime;
			if(mCloseDelay <= 0.0f)
			{
				mAngle = 90.0f;
				mState = STATE.CLOSE;
			}
			break;
			
		case STATE.CLOSE:
			if(mCloseImmediate)	mAngle = 0.0f;
			else if(mCustomCloseSpeed != -1)	cosSpeed = mCustomCloseSpeed;

			// Going from 90 back to 0 degrees grows the scale to mDefaultScale + ADD_SCALE_MAX,
			// e.g. 1.2.
			mAngle -= Time.deltaTime * cosSpeed;
			if(mAngle <= 0.0f)
			{
				mAngle = 0.0f;
				mState = STATE.WAIT;
				mMoveFinished = true;
			}
			customEvt = mCustomCloseEvent;
			break;
			
		case STATE.REDUCE:
			// The counters are locals rebuilt each frame; clamped values keep passing their
			// checks, so the move ends on the first frame where both the angle and the scale have
			// arrived.
			int reduceokCount = 0;

			// The angle falls at half speed, 320 degrees per second, while mDefaultScale shrinks
			// by 640 / 180, about 3.56 per second, toward mTargetScale; neither uses a custom
			// speed.
			mAngle -= Time.deltaTime * cosSpeed / 2.0f;
			if(mAngle <= 0.0f)
			{
				mAngle = 0.0f;
				++reduceokCount;
			}
			
			mDefaultScale -= Time.deltaTime / (2.0f / cosSpeed) / 90.0f;
			if(mDefaultScale <= mTargetScale)
			{
				mDefaultScale = mTargetScale;
				++reduceokCount;
			}


			if (reduceokCount >= 2)
			{
				mState = STATE.WAIT;
				mMoveFinished = true;
			}
			break;
			
		case STATE.RESET_REDUCE:
			int resetokCount = 0;
			mAngle += Time.deltaTime * cosSpeed;
			if(mAngle >= 90.0f)
			{
				mAngle = 90.0f;
				++resetokCount;
			}
			
			// The scale grows at 640 / 90, about 7.1 per second, back to DIALOG_SCALE while the
			// angle climbs to 90 at full speed.
			mDefaultScale += Time.deltaTime / (1.0f / cosSpeed) / 90.0f;
			if(mDefaultScale >= mTargetScale)
			{
				mDefaultScale = mTargetScale;
				++resetokCount;
			}

			if (resetokCount >= 2)
			{
				mState = STATE.WAIT;
				mMoveFinished = true;
			}
			break;

		case STATE.WAIT://nothing to do
			break;
		}


		scale = Mathf.Cos((float)(mAngle * Mathf.Deg2Rad));

		// A custom callback replaces the scale write and receives the raw cosine, going from 1 to
		// 0 on open and from 0 to 1 on close; it is set only on OPEN and CLOSE frames.
		if (customEvt != null)
		{
			customEvt(scale);
		}
		else
		{
			float currentScale = mDefaultScale + scale * ADD_SCALE_MAX;
			mTarget.transform.localScale = new Vector3(currentScale,currentScale,1.0f);
		}
	}
	
	// animation control function
	public virtual void Reset()
	{
		mState = STATE.INIT;
	}
	public virtual void Open(bool immediate = false)
	{
		mOpenImmediate = immediate;
		// Open restarts from 0 degrees, the largest scale.
		mAngle = 0.0f;
		mMoveFinished = false;
		mState = STATE.OPEN;
	}
	public virtual void Close(bool immediate = false)
	{
		mCloseImmediate = immediate;
		mCloseDelay = 0.1f;
		mMoveFinished = false;
		mState = STATE.CLOSE_WAIT;
	}
	public virtual void Reduce(float aReduceScale)
	{
		mTargetScale = aReduceScale;
		mMoveFinished = false;
		mState = STATE.REDUCE;
	}
	public virtual void ResetReduce()
	{
		mTargetScale = DIALOG_SCALE;
		mMoveFinished = false;
		mState = STATE.RESET_REDUCE;
	}
	
	public virtual bool IsMoveFinished()
	{
		return mMoveFinished;
	}
	public virtual void SetMoveFinished(bool flag)
	{
		mMoveFinished = flag;
	}
	public virtual void SetTarget(GameObject target)
	{
		mTarget = target;
	}
	public virtual void SetDelay(float delayTime)
	{
		mDelay = delayTime;
	}
	/// <summary>
	/// Setting both values places the dialog at this scale without starting a reduce animation.
	/// </summary>
	public void SetTargetScale(float scale)
	{
		mDefaultScale = scale;
		mTargetScale = scale;
	}
	public float GetDefaultScale()
	{
		return mDefaultScale;
	}

	public void SetCustomOpenEvent(System.Action<float> callback, float speed = -1)
	{
		mCustomOpenEvent = callback;
		mCustomOpenSpeed = speed;
	}
	/// <summary>
	/// The default speed here is -1, so unless a speed is given a custom close moves at the
	/// standard close speed.
	/// </summary>
	public void SetCustomCloseEvent(System.Action<float> callback, float speed = -1)
	{
		mCustomCloseEvent = callback;
		mCustomCloseSpeed = speed;
	}
	
	STATE mState;	// current state
	protected GameObject mTarget;	// parent object

	private float mOpenSpeed = 1.0f;
	private float mCloseSpeed = 1.0f;
	
	private float mDefaultScale = DIALOG_SCALE;
	protected float mTargetScale = DIALOG_SCALE;
	protected float mDelay;
	protected float mAngle;
	protected float mCloseDelay;
	protected bool mMoveFinished;
	protected bool mOpenImmediate;
	protected bool mCloseImmediate;

	private System.Action<float> mCustomOpenEvent;
	private System.Action<float> mCustomCloseEvent;
	/// <summary>
	/// -1 means no custom speed, so the state uses the default 640 degrees per second.
	/// </summary>
	private float mCustomOpenSpeed = -1;
	private float mCustomCloseSpeed = -1;
}

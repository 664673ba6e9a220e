/*
 * Tracks whether the attached SsSprite's bounds overlap a clipping rectangle, and calls the
 * sprite's DoBecameVisible or DoBecameInvisible only when that overlap changes. Rectangles arrive
 * through JALTAROZoomCamera.UpdateClippingEvent from Start until OnDestroy. In DYNAMIC state, the
 * last rectangle is rechecked every frame so a moving sprite stays current. FIXED rechecks only
 * when a new rectangle arrives, and NONE ignores rectangles.
 */
using UnityEngine;

[RequireComponent(typeof(SsSprite))]
public class ScSpriteState : MonoBehaviour {
	public SsSprite _sprite;
	protected ClippingState _clippingState;
	/// <summary>
	/// Starts as true, so the first change reported is a sprite found outside the rectangle.
	/// </summary>
	protected bool _clippingIntersects = true;
	private Vector4 _clippingRect = Vector4.zero;

	public enum ClippingState {
		NONE,
		FIXED,
		DYNAMIC
	};
	
	/**
	 * _clippingState アクセサ
	 */
	public ClippingState clippingState {
		get { return this._clippingState; }
		set { this._clippingState = value; }
	}

	public virtual void Awake() {
		this._sprite = this.GetComponent<SsSprite>();
	}
	
	public virtual void Start() {
		JALTAROZoomCamera.UpdateClippingEvent += this.UpdateClippingRect;
	}

	public virtual void OnDestroy() {
		JALTAROZoomCamera.UpdateClippingEvent -= this.UpdateClippingRect;
	}

	public virtual void Update() {
		if ( this.clippingState == ClippingState.DYNAMIC ) {
			DoUpdateClippingRect(_clippingRect);
		}
	}
	
	private bool IntersectsRect( Vector4 r2 ) {
		// The rectangle is (left, bottom, right, top), and touching edges count as overlap. With
		// rect (0,0,10,10) and bounds spanning x 12 to 14, r2.z is 10, which is less than 12, so
		// the result is false.
		return !( r2.x > this._sprite.bounds.max.x ||
		         r2.z < this._sprite.bounds.min.x || 
		         r2.y > this._sprite.bounds.max.y || 
		         r2.w < this._sprite.bounds.min.y );
	}

	public virtual void UpdateClippingRect( Camera camera, Vector4 rect ) {
		if ( this._clippingState == ClippingState.NONE ) return;
		if ( this._sprite == null ) return;
		this._clippingRect = rect;
		DoUpdateClippingRect(rect);
	}

	protected void DoUpdateClippingRect( Vector4 rect ) {
		// An all-zero rectangle is treated as not yet received, which covers DYNAMIC updates
		// before any event has arrived.
		if( rect.x == 0 && rect.y == 0 && rect.z == 0 && rect.w == 0 ) return;
		bool b = IntersectsRect( rect );
		// Returns early when the overlap is unchanged, so visibility calls happen only on
		// transitions.
		if( b == this._clippingIntersects ) return;
		this._clippingIntersects = b;
		if( this._clippingIntersects ) {
			this.DoBecameVisible();
		}
		else {
			this.DoBecameInvisible();
		}
	}

	protected virtual void DoBecameVisible() {
		if ( this._clippingState == ClippingState.NONE ) return;
		this._sprite.DoBecameVisible();
	}

	protected virtual void DoBecameInvisible() {
		if ( this._clippingState == ClippingState.NONE ) return;
		this._sprite.DoBecameInvisible();
	}

}

/*
 * Computes the camera's visible world-space rectangle on request and publishes it to the "_Clip"
 * global shader vector and to UpdateClippingEvent subscribers. UpdateClippingRect only sets a
 * flag; the calculation runs in the next OnPreCull, using the camera's transform and screen size
 * at that moment. The component also inverts backface culling around each of its renders.
 */
using System;
using UnityEngine;
public class ScClippingCamera : MonoBehaviour {

	public static event Action<Camera, Vector4> UpdateClippingEvent;
	private Camera mCamera;
	private Vector3 mPosition;
	private Vector4 mClipping = new Vector4( 0,0,0,0 );
	private bool mClippingUpdate;

	/**
	 * Instance
	 */
	public static ScClippingCamera Instance {
		get {
			// Searches the loaded objects on every access and returns null when no
			// ScClippingCamera exists.
			return FindObjectOfType( typeof(ScClippingCamera) ) as ScClippingCamera;
		}
	}

	/**
	 * クリッピング範囲のアクセサ
	 */
	public Vector4 ClippingRect {
		get {
			return mClipping;
		}
	}

	void Start () {
		mCamera = gameObject.GetComponent<Camera>();
		mPosition = gameObject.transform.position;
	}
	
	/**
	 * クリッピング範囲の更新
	 */
	public void UpdateClippingRect() {
		mClippingUpdate = true;
	}

	/**
	 * クリッピング範囲の更新の呼び出し
	 */
	public void CallUpdateClippingRect() {
		if ( UpdateClippingEvent != null ) {
			UpdateClippingEvent( mCamera, mClipping );
		}
	}

	/**
	 * カリング前にクリッピング範囲の更新の呼び出し
	 */
	void OnPreCull() {
		try {
			if (mClippingUpdate) {
				// The screen's bottom-left and top-right corners are mapped to world space and
				// stored as (left x, bottom y, right x, top y).
				Vector3 p0 = mCamera.ScreenToWorldPoint( new Vector3( 0, 0, 0 ) );
				Vector3 p1 = mCamera.ScreenToWorldPoint( new Vector3( Screen.width, Screen.height, 0 ) );
				mClipping.x = p0.x;
				mClipping.y = p0.y;
				mClipping.z = p1.x;
				mClipping.w = p1.y;
				Shader.SetGlobalVector( "_Clip", mClipping );
				CallUpdateClippingRect();
				// The flag is cleared only after the update succeeds, so if an exception is thrown
				// the recalculation is retried at the next pre-cull.
				mClippingUpdate = false;
			}
		} catch ( Exception ) {
		}
	}


	void OnPreRender()
	{
		// Inverts backface culling while this camera renders; OnPostRender turns it off again so
		// later rendering is unaffected.
		GL.SetRevertBackfacing( true );
	}

	void OnPostRender()
	{
		GL.SetRevertBackfacing( false );
	}
}

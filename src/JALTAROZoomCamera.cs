using System;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	JALTAROZoomCamera.cs
	@brief	ズームするカメラ。画面の見える範囲(ワールド座標の矩形 x,y 左下 z,w 右上)が
			変わった時に UpdateClippingEvent で知らせる
*/
//------------------------------------------------------------------------------
public class JALTAROZoomCamera : MonoBehaviour
{
	public static event Action<Camera, Vector4> UpdateClippingEvent;

	private Camera	mCamera;
	private Vector4	mClipping = Vector4.zero;

	void Start()
	{
		// The Camera must be on the same object. Without one, LateUpdate does nothing.
		mCamera = GetComponent<Camera>();
	}

	void LateUpdate()
	{
		if (mCamera == null)
		{
			return;
		}
		// 画面の左下と右上のワールド座標
		Vector3 p0 = mCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 p1 = mCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		Vector4 clip = new Vector4(p0.x, p0.y, p1.x, p1.y);
		// Unity's Vector4 == compares with a small tolerance, so tiny changes do not raise the
		// event. It fires only when the visible rectangle moves.
		if (clip == mClipping)
		{
			return;
		}
		mClipping = clip;
		if (UpdateClippingEvent != null)
		{
			UpdateClippingEvent(mCamera, mClipping);
		}
	}
}

/*
 * Holds the four points of a cubic Bezier curve and evaluates it in Bernstein form. For example, t
 * = 0.5 weights start and end by 0.125 and each control point by 0.375. t is not clamped.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	BezierCurve.cs
	@brief	始点・終点と2つの制御点で決まる3次ベジェ曲線
*/
//------------------------------------------------------------------------------
public class BezierCurve
{
	private Vector2 mStart;
	private Vector2 mEnd;
	private Vector2 mControl1;
	private Vector2 mControl2;

	public BezierCurve(Vector2 a_start, Vector2 a_end, Vector2 a_control1, Vector2 a_control2)
	{
		mStart = a_start;
		mEnd = a_end;
		mControl1 = a_control1;
		mControl2 = a_control2;
	}

	/**	a_t(0 で始点、1 で終点)の位置	*/
	public Vector2 GetPosition(float a_t)
	{
		float u = 1f - a_t;
		return mStart * (u * u * u) + mControl1 * (3f * u * u * a_t) + mControl2 * (3f * u * a_t * a_t) + mEnd * (a_t * a_t * a_t);
	}
}

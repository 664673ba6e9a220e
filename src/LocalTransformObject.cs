/*
 * Gives subclasses shorthand properties for local position, Euler rotation and scale; each one
 * reads and writes the transform directly, so it never holds a copy that could go stale.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LocalTransformObject.cs
	@brief	ローカル座標・回転・スケールのアクセサ(_pos, _rot, _scl)を持つオブジェクトの基底
*/
//------------------------------------------------------------------------------
public class LocalTransformObject : MonoBehaviour
{
	public Vector3 _pos
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}
	public Vector3 _rot
	{
		get { return transform.localEulerAngles; }
		set { transform.localEulerAngles = value; }
	}
	public Vector3 _scl
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}
}

/*
 * Moves its GameObject in local space by v_pos each Update, scaled by GameMain.frameDeltaMul. It
 * also offers shortcuts to the transform's local and world position and its Z rotation.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SpeedTransformCompo.cs
	@brief	毎フレーム速度(v_pos)の分だけ GameObject を動かす部品。
			_pos はローカル位置、_wpos はワールド位置、_rotz は Z 回転(度)
*/
//------------------------------------------------------------------------------
public class SpeedTransformCompo : MonoBehaviour
{
	// 1フレーム(TARGET_FRAMERATE 基準)あたりの移動量
	public Vector3 v_pos = Vector3.zero;

	public float v_posy
	{
		get { return v_pos.y; }
	}

	public Vector3 _pos
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public Vector3 _wpos
	{
		get { return transform.position; }
		set { transform.position = value; }
	}

	public float _rotz
	{
		get { return transform.localEulerAngles.z; }
		// Setting this replaces the whole local rotation, so any X or Y rotation becomes zero.
		set { transform.localEulerAngles = new Vector3(0f, 0f, value); }
	}

	void Update()
	{
		// The step is added in local space, so the parent's rotation and scale shape the actual
		// motion in the world.
		transform.localPosition += v_pos * GameMain.frameDeltaMul;
	}
}

using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	TransformExtension.cs
	@brief	Transform のローカル座標・スケールを一部だけ変える拡張メソッド
*/
//------------------------------------------------------------------------------
public static class TransformExtension
{
	/// <summary>
	/// x と y を同じ値にする(z はそのまま)
	/// </summary>
	public static void SetLocalScale(this Transform a_transform, float a_scale)
	{
		Vector3 scl = a_transform.localScale;
		a_transform.localScale = new Vector3(a_scale, a_scale, scl.z);
	}

	public static void SetLocalScale(this Transform a_transform, float a_x, float a_y, float a_z)
	{
		a_transform.localScale = new Vector3(a_x, a_y, a_z);
	}

	public static void SetLocalPositionY(this Transform a_transform, float a_y)
	{
		Vector3 pos = a_transform.localPosition;
		pos.y = a_y;
		a_transform.localPosition = pos;
	}

	public static void AddLocalPositionY(this Transform a_transform, float a_y)
	{
		Vector3 pos = a_transform.localPosition;
		pos.y += a_y;
		a_transform.localPosition = pos;
	}
}

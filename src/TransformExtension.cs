/*
 * Extension methods that overwrite some components of a Transform's local position, scale or
 * rotation and keep the others. Each one reads the current vector, changes the chosen axes and
 * writes the whole vector back. The Component overloads forward to the component's transform, so a
 * widget or sprite can be moved without reaching for its transform first.
 */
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

	/// <summary>
	/// Replaces all three axes, so z is overwritten too, unlike the two-argument overload.
	/// </summary>
	public static void SetLocalScale(this Transform a_transform, float a_x, float a_y, float a_z)
	{
		a_transform.localScale = new Vector3(a_x, a_y, a_z);
	}

	// x と y を替える(z はそのまま)
	public static void SetLocalPosition(this Transform a_transform, float a_x, float a_y)
	{
		a_transform.localPosition = new Vector3(a_x, a_y, a_transform.localPosition.z);
	}

	public static void SetLocalPosition(this Transform a_transform, float a_x, float a_y, float a_z)
	{
		a_transform.localPosition = new Vector3(a_x, a_y, a_z);
	}

	public static void SetLocalPositionY(this Transform a_transform, float a_y)
	{
		// Vector3 is a struct, so the value must be read, edited and assigned back; editing a
		// field of the returned copy would not reach the Transform.
		Vector3 pos = a_transform.localPosition;
		pos.y = a_y;
		a_transform.localPosition = pos;
	}

	public static void SubLocalPositionY(this Transform a_transform, float a_y)
	{
		Vector3 pos = a_transform.localPosition;
		// Subtracts from y: a y of 100 with a_y 30 becomes 70, while AddLocalPositionY with the
		// same values gives 130.
		pos.y -= a_y;
		a_transform.localPosition = pos;
	}

	public static void AddLocalPositionY(this Transform a_transform, float a_y)
	{
		Vector3 pos = a_transform.localPosition;
		pos.y += a_y;
		a_transform.localPosition = pos;
	}
	public static void SetLocalPositionX(this Transform a_transform, float a_x)
	{
		// Only x changes; y and z keep their current values.
		Vector3 pos = a_transform.localPosition;
		pos.x = a_x;
		a_transform.localPosition = pos;
	}

	public static void SetLocalPosition(this Transform a_transform, Vector3 a_pos)
	{
		a_transform.localPosition = a_pos;
	}

	public static void SetLocalScale(this Transform a_transform, Vector3 a_scale)
	{
		a_transform.localScale = a_scale;
	}

	// x と y を替える(z はそのまま)
	public static void SetLocalScale(this Transform a_transform, float a_x, float a_y)
	{
		a_transform.localScale = new Vector3(a_x, a_y, a_transform.localScale.z);
	}

	public static void SetLocalScaleX(this Transform a_transform, float a_x)
	{
		// Only x changes; the y and z scale stay as they were.
		Vector3 scl = a_transform.localScale;
		scl.x = a_x;
		a_transform.localScale = scl;
	}

	public static void SetLocalRotation(this Transform a_transform, Quaternion a_rotation)
	{
		a_transform.localRotation = a_rotation;
	}

	// z 軸の回転だけを替える
	public static void SetLocalEulerAnglesZ(this Transform a_transform, float a_z)
	{
		// Unity derives localEulerAngles from the stored rotation, so the x and y read back can
		// differ from values written earlier while still describing the same rotation.
		Vector3 angles = a_transform.localEulerAngles;
		angles.z = a_z;
		a_transform.localEulerAngles = angles;
	}

	//--- 部品(UISprite など)から、その Transform に対して同じことをする ---
	public static void SetLocalScale(this Component a_component, float a_scale)
	{
		// a_component.transform is a Transform, the more specific type, so this calls the
		// Transform overload rather than recursing into itself.
		a_component.transform.SetLocalScale(a_scale);
	}

	public static void SetLocalScale(this Component a_component, float a_x, float a_y, float a_z)
	{
		a_component.transform.SetLocalScale(a_x, a_y, a_z);
	}

	public static void SetLocalScale(this Component a_component, Vector3 a_scale)
	{
		// Assigns directly, with the same effect as the Transform overload.
		a_component.transform.localScale = a_scale;
	}

	public static void SetLocalPosition(this Component a_component, float a_x, float a_y)
	{
		// Keeps the transform's current z position.
		a_component.transform.SetLocalPosition(a_x, a_y);
	}

	public static void SetLocalPosition(this Component a_component, float a_x, float a_y, float a_z)
	{
		a_component.transform.SetLocalPosition(a_x, a_y, a_z);
	}

	public static void SetLocalPosition(this Component a_component, Vector3 a_pos)
	{
		a_component.transform.localPosition = a_pos;
	}

	public static void SetLocalPositionY(this Component a_component, float a_y)
	{
		a_component.transform.SetLocalPositionY(a_y);
	}

	public static void SetLocalEulerAnglesZ(this Component a_component, float a_z)
	{
		a_component.transform.SetLocalEulerAnglesZ(a_z);
	}
}

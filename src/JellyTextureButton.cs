using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	JellyTextureButton.cs
	@brief	押している間だけ少し縮むテクスチャのボタン(Util.CreateJellyTextureButton が付ける)
*/
//------------------------------------------------------------------------------
public class JellyTextureButton : MonoBehaviour
{
	// 押している間の大きさ(元の大きさに掛ける)
	public const float PRESS_SCALE = 0.9f;

	private Vector3 mReleasedScale = Vector3.one;
	private bool mPressed = false;

	private void Awake()
	{
		// The released scale is taken once here. Later outside changes are overwritten on release
		// unless made through SetBaseScale.
		mReleasedScale = transform.localScale;
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed && !mPressed)
		{
			// The shrink uses the stored base, not the current scale, so the size stays the same
			// across repeated presses.
			transform.localScale = new Vector3(mReleasedScale.x * PRESS_SCALE, mReleasedScale.y * PRESS_SCALE, mReleasedScale.z);
		}
		else if (!isPressed && mPressed)
		{
			transform.localScale = mReleasedScale;
		}
		mPressed = isPressed;
	}

	// 離している時の大きさ(縦横同じ倍率)
	public void SetBaseScale(float a_scale)
	{
		mReleasedScale = new Vector3(a_scale, a_scale, 1f);
		if (!mPressed)
		{
			transform.localScale = mReleasedScale;
		}
	}
}

using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	JellyImageButton.cs
	@brief	押している間だけ少し縮む画像ボタン(Util.CreateJellyImageButton が付ける)
*/
//------------------------------------------------------------------------------
public class JellyImageButton : MonoBehaviour
{
	// 押している間の大きさ(元の大きさに掛ける)
	public const float PRESS_SCALE = 0.9f;

	private Vector3 mReleasedScale;
	private bool mPressed = false;

	private void OnPress(bool isPressed)
	{
		if (isPressed && !mPressed)
		{
			mReleasedScale = transform.localScale;
			transform.localScale = new Vector3(mReleasedScale.x * PRESS_SCALE, mReleasedScale.y * PRESS_SCALE, mReleasedScale.z);
		}
		else if (!isPressed && mPressed)
		{
			transform.localScale = mReleasedScale;
		}
		mPressed = isPressed;
	}
}

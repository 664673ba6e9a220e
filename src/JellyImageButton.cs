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
		// Repeated press events without a release in between are ignored.
		if (isPressed && !mPressed)
		{
			// The scale is captured at press time, so whatever was set while released is what gets
			// restored.
			mReleasedScale = transform.localScale;
			// z is kept, so only x and y shrink. For example, 1.0 becomes 0.9.
			transform.localScale = new Vector3(mReleasedScale.x * PRESS_SCALE, mReleasedScale.y * PRESS_SCALE, mReleasedScale.z);
		}
		else if (!isPressed && mPressed)
		{
			transform.localScale = mReleasedScale;
		}
		mPressed = isPressed;
	}

	// 押せる状態か。押せない時は灰色にする(クリックは届くので、受ける側が IsEnable を見る)
	private bool mEnable = true;

	public void SetButtonEnable(bool a_enable)
	{
		mEnable = a_enable;
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.color = a_enable ? Color.white : Color.gray;
		}
	}

	public void SetEnable(bool a_enable)
	{
		// This does the same as SetButtonEnable.
		SetButtonEnable(a_enable);
	}

	public bool IsEnable()
	{
		return mEnable;
	}

	// 離している時の大きさ(縦横同じ倍率)
	public void SetBaseScale(float a_scale)
	{
		mReleasedScale = new Vector3(a_scale, a_scale, 1f);
		if (!mPressed)
		{
			// While pressed, the new base scale takes effect on release.
			transform.localScale = mReleasedScale;
		}
	}
}

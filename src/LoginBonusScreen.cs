using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LoginBonusScreen.cs
	@brief	ログインボーナスを一つ見せる画面。タップで閉じ、init で渡したコールバックを呼んで消える
*/
//------------------------------------------------------------------------------
public class LoginBonusScreen : MonoBehaviour
{
	public delegate void OnScreenClosed();

	private OnScreenClosed mCallback;

	private bool mClosed;

	//------------------------------------------------------------------------------
	/**
		@brief	a_bonus を出す。閉じた時に a_callback を呼ぶ
	*/
	//------------------------------------------------------------------------------
	public void init(GetLoginBonusResponse a_bonus, OnScreenClosed a_callback)
	{
		mCallback = a_callback;
		UIFont font = GameMain.LoadFont();
		JALTAROImage atlas = ResourceManager.LoadImage("FADE").Image;
		UIPanel panel = base.gameObject.AddComponent<UIPanel>();
		panel.sortingOrder = 505;
		// 画面全体を覆う板。タップで閉じる
		UISprite back = Util.CreateSprite("Back", base.gameObject, atlas);
		Util.SetSpriteInfo(back, "bg_white", 0, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		back.type = UIBasicSprite.Type.Sliced;
		back.SetDimensions(1704, 1704);
		back.color = new Color(0f, 0f, 0f, 0.5f);
		BoxCollider collider = back.gameObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(1704f, 1704f, 1f);
		UIEventListener.Get(back.gameObject).onClick = OnScreenPushed;
		UILabel label = Util.CreateLabel("LoginBonus", base.gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("LoginBonus_Title"), 2, Vector3.zero, 28, 0, 0, UIWidget.Pivot.Center);
	}

	private void OnScreenPushed(GameObject go)
	{
		if (mClosed)
		{
			return;
		}
		mClosed = true;
		if (mCallback != null)
		{
			mCallback();
		}
		Object.Destroy(base.gameObject);
	}
}

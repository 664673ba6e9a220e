/*
 * Builds the bonus popup in init, and grants the rewards right away. It removes the bonus from the
 * player's held list and saves before the player sees anything. The popup is a UIPanel over a
 * dimmed full-screen sprite, with one icon and one count label per reward. A tap on the backdrop
 * runs OnScreenPushed, which calls the callback once and destroys the object.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LoginBonusScreen.cs
	@brief	ログインボーナスを一つ見せる画面。もらえる物(アクセサリ)の絵と数を出して渡し、
			タップで閉じ、init で渡したコールバックを呼んで消える
*/
//------------------------------------------------------------------------------
public class LoginBonusScreen : MonoBehaviour
{
	public delegate void OnScreenClosed();

	private OnScreenClosed mCallback;

	/// <summary>
	/// Guards against a second tap calling the callback twice before Destroy takes effect.
	/// </summary>
	private bool mClosed;

	//------------------------------------------------------------------------------
	/**
		@brief	a_bonus を出して、もらえる物を渡し、保存データに残したボーナスから消して保存する。閉じた時に a_callback を呼ぶ。
				物は分類が ACCESSORY なら kind のアクセサリ(num はその中身の数)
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
		Util.SetLabelInfo(label, Localization.Get("LoginBonus_Title"), 2, new Vector3(0f, 120f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		GameMain game = GameMain.Instance;
		JALTAROImage hud = ResourceManager.LoadImage("HUD").Image;
		for (int i = 0; i < a_bonus.RewardList.Count; i++)
		{
			LoginBonusRewardData reward = a_bonus.RewardList[i];
			// Rows stack 100 units apart; for example, the third reward (i = 2) has its icon at
			// (-60, -200) and its count label at (60, -200).
			Vector3 pos = new Vector3(-60f, -100f * i, 0f);
			UISprite icon = Util.CreateSprite("Reward" + i, base.gameObject, hud);
			Util.SetSpriteInfo(icon, SMDImageUtil.GetLoginBonusIconKey(reward.category, reward.kind, reward.num), 2, pos, Vector3.one, false, UIWidget.Pivot.Center);
			label = Util.CreateLabel("RewardNum" + i, base.gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Xtext") + reward.num, 2, pos + new Vector3(120f, 0f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			// Only accessory rewards are granted here; rewards of other categories are only shown.
			if ((Def.ITEM_CATEGORY)reward.category == Def.ITEM_CATEGORY.ACCESSORY)
			{
				game.mPlayer.AddAccessory(game.GetAccessoryData(reward.kind), true, false, 0, GiftMailType.GIFT);
			}
		}
		// The rewards have already been granted by this point, so the single Save stores both the
		// new items and the removal.
		game.mPlayer.Data.LoginBonusHeld.Remove(a_bonus);
		game.Save();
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

/*
 * Lays out a row of status icons centered on this object for one battle character. SetStatusList
 * copies the given list. DisplayReset advances each entry's turn and drops those whose TurnEnd
 * returns true. Both then rebuild every icon from scratch through MakeIcons. The atlas is loaded
 * in Awake, and SetSkillTurn only stores the skill-turn display.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvStatusDisplay.cs
	@brief	バトル画面のキャラクターの上に、かかっている状態(攻撃アップなど)のアイコンを並べる。
			スキルの残りターン表示(AdvSkillTurnNum)も持つ
*/
//------------------------------------------------------------------------------
public class AdvStatusDisplay : MonoBehaviour
{
	// 状態アイコンの絵の名前(AdvCharacterStatusManager.AdvStatus の値)
	private const string STATUS_ICON_FORMAT = "adv_status_{0:D2}";
	private const float ICON_PITCH = 30.0f;

	private int mDepth;
	private JALTAROImage mAtlas;
	private AdvSkillTurnNum mSkillTurn;
	private List<AdvCharacterStatusManager.AdvStatusEntity> mStatusList = new List<AdvCharacterStatusManager.AdvStatusEntity>();
	private List<UISprite> mIcons = new List<UISprite>();

	public static AdvStatusDisplay Make(GameObject _parent, string _objname, Vector3 _pos, int _depth)
	{
		GameObject obj = Util.CreateGameObject(_objname, _parent);
		AdvStatusDisplay disp = obj.AddComponent<AdvStatusDisplay>();
		disp.mDepth = _depth;
		disp.transform.localPosition = _pos;
		return disp;
	}

	void Awake()
	{
		mAtlas = ResourceManager.LoadImage("ADVPUZZLEHUD").Image;
	}

	// スキルの残りターン表示を持つ
	public void SetSkillTurn(AdvSkillTurnNum a_turn)
	{
		mSkillTurn = a_turn;
	}

	// 表示する状態を入れ替える(表示用の写しを受け取る)
	public void SetStatusList(List<AdvCharacterStatusManager.AdvStatusEntity> a_list)
	{
		// Copies the list, so later adds or removes on the caller's list do not change what is
		// shown.
		mStatusList = new List<AdvCharacterStatusManager.AdvStatusEntity>(a_list);
		MakeIcons();
	}

	// ターン終了: 表示中の状態のターンを進め、切れたものを外して並べ直す
	public void DisplayReset()
	{
		List<AdvCharacterStatusManager.AdvStatusEntity> list = new List<AdvCharacterStatusManager.AdvStatusEntity>();
		for (int i = 0; i < mStatusList.Count; i++)
		{
			if (!mStatusList[i].TurnEnd())
			{
				list.Add(mStatusList[i]);
			}
		}
		mStatusList = list;
		MakeIcons();
	}

	private void MakeIcons()
	{
		for (int i = 0; i < mIcons.Count; i++)
		{
			// Old icons are destroyed before new ones are made, so the icon count and order match
			// mStatusList after each rebuild.
			GameMain.SafeDestroy(mIcons[i].gameObject);
		}
		mIcons.Clear();
		// Sets the start so the row is centered: three icons sit at -30, 0 and 30, and a single
		// icon sits at 0.
		float x = -ICON_PITCH * (mStatusList.Count - 1) / 2.0f;
		for (int i = 0; i < mStatusList.Count; i++)
		{
			UISprite icon = Util.CreateSprite("Status" + i, gameObject, mAtlas);
			Util.SetSpriteInfo(icon, string.Format(STATUS_ICON_FORMAT, (int)mStatusList[i].Status), mDepth, new Vector3(x, 0f, 0f), Vector3.one);
			mIcons.Add(icon);
			x += ICON_PITCH;
		}
	}
}

/*
 * Shows a battle character's remaining skill turns and swaps to an OK sprite once the skill is
 * charged. Make stores the character and depth, then MakeParts builds the label and sprite. Sync
 * re-reads the character every Update and whenever SetDisplay changes the two visibility flags.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvSkillTurnNum.cs
	@brief	バトル画面のキャラクターのスキル発動までの残りターン数。
			たまったら(CheckSkillCharge)数字の代わりに OK の絵を出す
*/
//------------------------------------------------------------------------------
public class AdvSkillTurnNum : MonoBehaviour
{
	private const string OK_SPRITE = "adv_skill_ok";

	private AdvCharacterInstance mChara;
	private int mDepth;
	private UILabel mTurnLabel;
	private UISprite mOkSprite;
	private bool mTurnDisp = true;
	private bool mOkDisp = true;

	public static AdvSkillTurnNum Make(GameObject _parent, string _objname, AdvCharacterInstance _chara, Vector3 _pos, int _depth)
	{
		GameObject obj = Util.CreateGameObject(_objname, _parent);
		AdvSkillTurnNum num = obj.AddComponent<AdvSkillTurnNum>();
		num.mChara = _chara;
		num.mDepth = _depth;
		num.transform.localPosition = _pos;
		num.MakeParts();
		return num;
	}

	private void MakeParts()
	{
		mTurnLabel = Util.CreateLabel("Turn", gameObject, GameMain.LoadFont());
		Util.SetLabelInfo(mTurnLabel, string.Empty, mDepth, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
		mOkSprite = Util.CreateSprite("OK", gameObject, ResourceManager.LoadImage("ADVPUZZLEHUD").Image);
		Util.SetSpriteInfo(mOkSprite, OK_SPRITE, mDepth, Vector3.zero, Vector3.one);
		Sync();
	}

	// 残りターン、OK の表示を個別に出す・隠す
	public void SetDisplay(bool a_turn, bool a_ok)
	{
		mTurnDisp = a_turn;
		mOkDisp = a_ok;
		Sync();
	}

	void Update()
	{
		Sync();
	}

	private void Sync()
	{
		// Returns early until the character and the parts exist, so nothing is shown or changed
		// for a null character.
		if (mChara == null || mChara.character == null || mTurnLabel == null)
		{
			return;
		}
		bool charged = mChara.character.CheckSkillCharge();
		Util.SetLabelText(mTurnLabel, mChara.character.skillTurnNum.ToString());
		// At most one of the two shows: the count while the skill is not charged and OK while it
		// is charged, each also gated by its flag from SetDisplay.
		mTurnLabel.gameObject.SetActive(mTurnDisp && !charged);
		mOkSprite.gameObject.SetActive(mOkDisp && charged);
	}
}

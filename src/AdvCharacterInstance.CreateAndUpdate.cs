/*
 * Builds a battle character object and drives it each frame. Make creates the GameObject, the
 * component, a box collider, a press/drag listener and a hidden attack-effect child, and wires in
 * the character and puzzle managers. Update runs the base update and then whatever per-frame step
 * updateFunc currently points to. A skill's drop change is handed to the puzzle board through
 * AdvPuzzleManager.StartDropChange.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvCharacterInstance.CreateAndUpdate.cs
	@brief	AdvCharacterInstance の作成、毎フレームの処理(updateFunc)、ドロップ変化の依頼、タッチの受け口
*/
//------------------------------------------------------------------------------
public partial class AdvCharacterInstance : AdvCharacterBaseInstance
{
	// ドロップ変化を待つ最長の時間(秒)
	private const float DROP_CHANGE_WAIT = 2.0f;

	public static AdvCharacterInstance Make(GameObject _parent, string _objname, AdvCharacter _chara, int _posindex, Vector3 _pos, int _depth, AdvCharacterManager _mgr, AdvPuzzleManager _pm)
	{
		GameObject obj = Util.CreateGameObject(_objname, _parent);
		AdvCharacterInstance inst = obj.AddComponent<AdvCharacterInstance>();
		inst.character = _chara;
		inst.mPosIndex = _posindex;
		inst.mGaugeDepth = _depth;
		inst.mAdvCharacterManager = _mgr;
		inst.mAdvPuzzleManager = _pm;
		inst.mBaseGO = obj;
		inst.basePos = _pos;
		obj.transform.localPosition = _pos;
		inst.mStatusManager = new AdvCharacterStatusManager();
		inst.mBoxCollider = obj.AddComponent<BoxCollider>();
		inst.mBaseBoxColliderCenter = inst.mBoxCollider.center;
		inst.mUIEventListener = UIEventListener.Get(obj);
		// 通常攻撃の波紋(AttackEffectUpdate が出す時だけ表に出る)
		inst.mAttackEffect = Util.CreateGameObject("AttackEffect", obj).AddComponent<SimpleTextureAtlas>();
		// The effect starts hidden so nothing shows until an attack turns it on.
		inst.mAttackEffect.gameObject.SetActive(false);
		return inst;
	}

	protected override void Update()
	{
		base.Update();
		if (updateFunc != null)
		{
			updateFunc();
		}
	}

	// スキルのドロップ変化を盤面に頼む。変わるドロップが無ければ false(スキルはすぐ終わる)
	private bool DropChangeProcess(AdvSkillAnimeData.SkillAnimeCase a_case)
	{
		// The skill case is stored before the request so later steps know which animation case
		// asked for the change.
		mCurrentAnimeCase = a_case;
		if (mDropChangeList == null)
		{
			// The list is created lazily and reused, so repeated skills do not allocate a new list
			// each time.
			mDropChangeList = new List<Def.TILE_FORM>();
		}
		mDropChangeNum = mAdvPuzzleManager.StartDropChange(mDropChangeList);
		// mSkillTime caps the wait for the change at DROP_CHANGE_WAIT seconds (2).
		mSkillTime = DROP_CHANGE_WAIT;
		// The count returned is the number of forms the board queued, so an empty list gives false
		// and nothing is queued.
		return mDropChangeNum > 0;
	}

	public void SetMouseCallback(UIEventListener.BoolDelegate _onpress, UIEventListener.VectorDelegate _ondrag)
	{
		mUIEventListener.onPress = _onpress;
		mUIEventListener.onDrag = _ondrag;
	}
}

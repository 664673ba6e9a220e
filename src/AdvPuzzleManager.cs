using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvPuzzleManager.cs
	@brief	アドベンチャーのバトル画面のパズルの進行。1ターンに動かせる時間(mActionTime)、
			盤面を暗くするフィルタ、与えたダメージの数字を受け持つ
*/
//------------------------------------------------------------------------------
public class AdvPuzzleManager : MonoBehaviour
{
	private const float FADE_FILTER_ALPHA = 0.6f;

	public GameStateAdvPuzzle mGameStatePuzzle;
	// パーティクル演出の置き場
	public OP_PSEffect mOP_PSEffect = new OP_PSEffect();

	// このターンに動かせる残り時間(秒)
	public float mActionTime;
	// スキルで延びた時間(秒)
	public float mExtraActionTime;

	private UISprite mFadeFilter;

	// スキルで延びた時間を入れ、動かせる時間に足す
	public void SetExtraActionTime(float _time)
	{
		mExtraActionTime = _time;
		mActionTime += _time;
	}

	// 盤面の上に暗いフィルタをかける(スキル演出中)
	public void SetFadeFilterOverTiles()
	{
		if (mFadeFilter == null)
		{
			mFadeFilter = Util.CreateSprite("FadeFilter", gameObject, null);
		}
		mFadeFilter.color = new Color(0f, 0f, 0f, FADE_FILTER_ALPHA);
		mFadeFilter.gameObject.SetActive(true);
	}

	// フィルタを外す
	public void OpenFadeFilterOverTiles()
	{
		if (mFadeFilter != null)
		{
			mFadeFilter.gameObject.SetActive(false);
		}
	}

	// 盤面のドロップ変化の待ち(盤面が一つずつ変えて減らす)
	public List<Def.TILE_FORM> mDropChangeQueue = new List<Def.TILE_FORM>();

	// スキルのドロップ変化を受け付ける。受け付けた数を返す
	public int StartDropChange(List<Def.TILE_FORM> _forms)
	{
		mDropChangeQueue.AddRange(_forms);
		return _forms.Count;
	}

	// 与えたダメージの数字を敵の上に出す
	public AdvFloatNum MakeDamageNum(AdvDamage _damage)
	{
		GameObject parent = (_damage.TargetInstance != null) ? _damage.TargetInstance.gameObject : gameObject;
		AdvFloatNum num = AdvFloatNum.Make(parent, "DamageNum", Vector3.zero, 10, _damage.value);
		return num;
	}
}

using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvPuzzleHud.cs
	@brief	アドベンチャーのバトル画面の HUD。味方の合計 HP の枠(mTotalHPBack/mTotalHPFrame)、
			1ターンに動かせる時間の数字、スキル演出の後ろ(SkillBackGO)、フィーバーのスキルパワーを持つ
*/
//------------------------------------------------------------------------------
public class AdvPuzzleHud : MonoBehaviour
{
	private const int EXTRA_TIME_DEPTH = 20;

	public GameObject mTotalHPBack;
	public UISprite mTotalHPFrame;
	public GameObject SkillBackGO;
	// 動かせる時間の数字の Transform
	public Transform ActionTimeNumTransform;

	// フィーバーまでためたスキルパワー
	public int mSkillPower;

	// スキルパワーを足す
	public void AddSkillPower(int _adder)
	{
		mSkillPower += _adder;
	}

	// 合計 HP の枠のワールド位置
	public Vector3 GetTotalHPWPos()
	{
		return mTotalHPBack.transform.position;
	}

	// 延びた時間の数字を動かせる時間の数字の所に出す(_main は上に出す方)
	public AdvFloatNum MakeExtraTimeNum(float _value, bool _main)
	{
		Vector3 pos = ActionTimeNumTransform.localPosition + (_main ? new Vector3(0f, 40f, 0f) : Vector3.zero);
		return AdvFloatNum.Make(ActionTimeNumTransform.parent.gameObject, "ExtraTimeNum", pos, EXTRA_TIME_DEPTH, _value);
	}
}

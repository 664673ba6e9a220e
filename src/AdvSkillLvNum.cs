/*
 * Shows a skill level as a label. Make creates the GameObject and stores the value, depth,
 * position, pivot and font size, and Start later builds the outlined label from them.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvSkillLvNum.cs
	@brief	アイコンの角に出すスキルレベル("SLv 3" の形)
*/
//------------------------------------------------------------------------------
public class AdvSkillLvNum : MonoBehaviour
{
	private int mDepth;
	private int mDisplayValue;
	private UIWidget.Pivot mPivot = UIWidget.Pivot.Center;
	private int mFontSize = 26;
	private UILabel mDisplayLabel;

	/// <summary>
	/// No method here changes the stored value later, so the label text is fixed once Start has
	/// built it.
	/// </summary>
	public static AdvSkillLvNum Make(GameObject _parent, string _objname, int _v, Vector3 _pos, int _depth, UIWidget.Pivot _pivot = UIWidget.Pivot.Center, int a_fontSize = 26)
	{
		GameObject go = Util.CreateGameObject(_objname, _parent);
		AdvSkillLvNum numclass = go.AddComponent<AdvSkillLvNum>();
		numclass.mDisplayValue = _v;
		numclass.mDepth = _depth;
		numclass.transform.localPosition = _pos;
		numclass.mPivot = _pivot;
		numclass.mFontSize = a_fontSize;
		return numclass;
	}

	private void Start()
	{
		mDisplayLabel = Util.CreateLabel("skilllevel", gameObject, GameMain.LoadFont());
		// The text is the localized prefix, a space and then the number; for example, value 3
		// gives the prefix followed by " 3".
		Util.SetLabelInfo(mDisplayLabel, Localization.Get("Adv_Param_SkillLevel00") + " " + mDisplayValue, mDepth, Vector3.zero, mFontSize, 0, 0, mPivot);
		mDisplayLabel.effectStyle = UILabel.Effect.Outline;
		mDisplayLabel.effectColor = Def.DEFAULT_ADV_MESSAGE_COLOR;
	}
}

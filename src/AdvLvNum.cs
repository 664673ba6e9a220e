/*
 * Shows a localized level caption followed by the value as an outlined white label, created on the
 * first Update after Make sets the value, depth, pivot and font size. Setting eraseReq starts a
 * one-second fade that recolours the number and unit sprites and then destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;


public class AdvLvNum : MonoBehaviour
{
	private const string NumKeyFormat = "adv_lvnum_{0:D2}";
	private const int MAX_KETA = 2;
	private const float NUM_WIDTH = 22f;
	private const float NUM_HEIGHT = 28f;

	private JALTAROImage mAtlas = null;
	private int mDepth = 0;
	private float alphaadder = 0.0f;

	private UISprite mUnit = null;
	private UILabel mDisplayLabel = null;

	private int state = 0;

	private int mDisplayValue = 0;

	private Color mColor = Color.white;
	private List<UISprite> mNumbers = new List<UISprite>();

	public bool eraseReq = false;

	// 削除は滑った後に
	private float mTime = 0.0f;

	UIWidget.Pivot mPivot = UIWidget.Pivot.Center;

	private int mFontSize = 26;

	/// <summary>
	/// A display value of -1 equals this starting value, so no label is created for it.
	/// </summary>
	private int mOldValue = -1;

	
	private bool[] mEraseCheckArray = new bool[MAX_KETA];

	public static AdvLvNum Make(GameObject _parent,
								string _objname,
								int _v,
								Vector3 _pos,
								int _depth,
								UIWidget.Pivot _pivot = UIWidget.Pivot.Center,
								int a_fontSize = 26)
	{
		// オブジェクト作成
		GameObject go = Util.CreateGameObject(_objname,_parent);

		// クラス追加
		AdvLvNum numclass = go.AddComponent<AdvLvNum>();

		// 値を設定しておく
		numclass.mDisplayValue = _v;
		numclass.mDepth = _depth;

		numclass.transform.localPosition = _pos;

		numclass.mPivot = _pivot;
		numclass.mFontSize = a_fontSize;

		return numclass;
	}

	private void Awake()
	{
		ResImage mResImage = ResourceManager.LoadImage("ADVHUD");
		mAtlas = mResImage.Image;
		state = 0;
	}

	private void Start()
	{}

	/// <summary>
	/// State 0 watches the value and eraseReq, 65536 sets up the fade, 69632 fades and counts one
	/// second down, and 73728 follows the destroy.
	/// </summary>
	private void Update()
	{
		if (state == 0)
		{
			if (mDisplayValue != mOldValue)
			{
				mOldValue = mDisplayValue;
				UpdateNumber();
			}

			// 削除命令
			if (eraseReq) {
				state = 65536;}
		}

		if (state == 65536)
		{
			mTime = 1f;
			// With a target of 60 fps, alpha drops by 1/60 per frame, scaled by frameDeltaMul, so
			// it reaches 0 about when the one-second timer ends.
			alphaadder = -1f / Def.TARGET_FRAMERATE;
			state = 69632;
		}

		if (state == 69632)
		{
			mColor.a = mColor.a + (alphaadder * GameMain.frameDeltaMul);
			ChangeColor(mColor);

			mTime -= Time.deltaTime;

			// 時間が０になったらアウト
			if (mTime <= 0.0f)
			{
				GameMain.SafeDestroy(this.gameObject);
				state = 73728;
			}
		}
	}

	public void SetDisplayValue(int _v)
	{
		mDisplayValue = _v;
	}

	private void ChangeColor(Color _color)
	{
		for (int i = 0,imax = mNumbers.Count;i < imax;i++)
		{
			mNumbers[i].color = _color;
		}

		if (mUnit != null)
			mUnit.color = _color;
	}

	public void UpdateNumber()
	{
		int v = mDisplayValue;

		if (mDisplayLabel == null) {
			UIFont font_under = GameMain.LoadFont();
			mDisplayLabel = Util.CreateLabel("level", this.gameObject, font_under);
			Util.SetLabelInfo(mDisplayLabel, Localization.Get("Adv_Param_Level00") + " " + v, mDepth, new Vector3(0,0,0), mFontSize, 0, 0,mPivot);
			mDisplayLabel.color = new Color(255f/255f,255f/255f,255f/255f);
			mDisplayLabel.effectStyle = UILabel.Effect.Outline;
			mDisplayLabel.effectColor = Def.DEFAULT_ADV_MESSAGE_COLOR;
		}
	}
}

/*
 * Shows one partner from GameMain's companion list as Live2D models. For each model, Init creates
 * a square render target with a Live2DInstance inside and, when asked, a hidden UITexture under
 * a_parent that shows that target; it then starts the looping idle motion. Motion and screen
 * methods take an index where -1 means every model; they go through ForEachModel, and screen
 * methods skip models without a screen. Each screen's position is a shared base position plus that
 * model's offset. OnDestroy removes the render objects, screens and shadow explicitly.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Partner.cs
	@brief	パートナー(CompanionData)の Live2D 表示。モデルごとに描く先(Live2DRender)と
			それを映す画面(UITexture)を持ち、足元の影とモーション(待機・勝利・ジャンプ・特技)を扱う
*/
//------------------------------------------------------------------------------
public class Partner : MonoBehaviour
{
	// パズル画面で2体組のパートナーを置くときのずれ
	public static readonly Vector3 PUZZLE_PAIRPARTNER_OFS = new Vector3(0.0f, -40.0f, 0.0f);
	// 描く先の大きさ
	private const int RENDER_SIZE = 568;

	public CompanionData mData;
	/// <summary>
	/// Base position for all screens; each screen sits here plus its entry in mScreenOffset.
	/// </summary>
	private Vector3 mScreenPos = Vector3.zero;

	private Live2DRender[] mRender;
	private Live2DInstance[] mInstance;
	private UITexture[] mScreen;
	private Vector3[] mScreenOffset;
	private UISprite mUIShadow;

	/**	パートナー番号 a_index のモデルを読み、a_uiScreen なら a_parent の下に画面を作る	*/
	public void Init(int a_index, Vector3 a_pos, float a_scale, int a_level, GameObject a_parent, bool a_uiScreen, int a_depth, bool a_async)
	{
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		mData = game.mCompanionData[a_index];
		transform.localPosition = a_pos;

		int num = mData.ModelCount;
		mRender = new Live2DRender[num];
		mInstance = new Live2DInstance[num];
		mScreen = new UITexture[num];
		mScreenOffset = new Vector3[num];
		for (int i = 0; i < num; i++)
		{
			mRender[i] = game.CreateLive2DRender(RENDER_SIZE, RENDER_SIZE);
			mInstance[i] = Util.CreateGameObject("PartnerModel" + i, mRender[i].gameObject).AddComponent<Live2DInstance>();
			mInstance[i].Init(mData.GetModelKey(i), Vector3.zero, a_scale, Live2DInstance.PIVOT.CENTER, Color.white, a_async);
			mRender[i].ResisterInstance(mInstance[i]);
			// Without a UI screen the mScreen entries stay null, so GetPartnerScreen returns null
			// and screen setters skip those models.
			if (a_uiScreen)
			{
				mScreen[i] = Util.CreateGameObject("PartnerScreen" + i, a_parent).AddComponent<UITexture>();
				mScreen[i].mainTexture = mRender[i].RenderTexture;
				mScreen[i].SetDimensions(RENDER_SIZE, RENDER_SIZE);
				mScreen[i].depth = a_depth;
				// Screens start hidden; SetPartnerScreenEnable shows them.
				NGUITools.SetActive(mScreen[i].gameObject, false);
			}
		}
		StartMotion(CompanionData.MOTION.STAY0, true);
	}

	public bool IsPartnerLoadFinished()
	{
		// Returns false before Init. With async loading, poll this until every model reports it
		// has loaded.
		if (mInstance == null)
		{
			return false;
		}
		for (int i = 0; i < mInstance.Length; i++)
		{
			if (!mInstance[i].IsLoadFinished())
			{
				return false;
			}
		}
		return true;
	}

	public void OnDestroy()
	{
		// Screens and the shadow are created under other parents, so destroying this object alone
		// would leave them behind. mScreen has the same length as mRender because Init allocates
		// both.
		if (mRender != null)
		{
			for (int i = 0; i < mRender.Length; i++)
			{
				if (mRender[i] != null)
				{
					Destroy(mRender[i].gameObject);
				}
				if (mScreen[i] != null)
				{
					Destroy(mScreen[i].gameObject);
				}
			}
		}
		if (mUIShadow != null)
		{
			Destroy(mUIShadow.gameObject);
		}
	}

	//--------------------------------------------------------------
	// モーション(a_index が -1 なら全てのモデル)
	//--------------------------------------------------------------
	public void StartMotion(CompanionData.MOTION a_motion, bool a_loop, int a_index = -1)
	{
		ForEachModel(a_index, i => mInstance[i].StartMotion(CompanionData.GetMotionFile(a_motion), a_loop));
	}

	public bool IsMotionFinished(int a_index = -1)
	{
		bool finished = true;
		// Results are combined with AND over the selected models; an index that matches no model
		// leaves the result true.
		ForEachModel(a_index, i => finished &= mInstance[i].IsMotionFinished());
		return finished;
	}

	public void Jump(int a_index)
	{
		StartMotion(CompanionData.MOTION.JUMPUP, false, a_index);
	}

	public void Landing(int a_index)
	{
		StartMotion(CompanionData.MOTION.JUMPDOWN, false, a_index);
	}

	/**	特技のモーション(a_rank は特技の段階)	*/
	public void Skill(int a_rank, int a_index)
	{
		ForEachModel(a_index, i => mInstance[i].StartMotion(mData.GetSkillMotionFile(a_rank), false));
	}

	//--------------------------------------------------------------
	// 画面
	//--------------------------------------------------------------
	public UITexture GetPartnerScreen(int a_index)
	{
		// a_index must be a valid model index. The entry is null when Init ran without UI screens.
		return mScreen[a_index];
	}

	public void SetPartnerScreenEnable(bool a_enable, int a_index = -1)
	{
		ForEachScreen(a_index, s => NGUITools.SetActive(s.gameObject, a_enable));
	}

	/**	画面の基準の位置(モデルごとのずれを足して置く)	*/
	public void SetPartnerScreenPos(Vector3 a_pos)
	{
		// Example: base (0, 100, 0) with an offset of (0, -40, 0) puts that screen at (0, 60, 0).
		mScreenPos = a_pos;
		for (int i = 0; i < mScreen.Length; i++)
		{
			UpdateScreenPos(i);
		}
	}

	public void SetPartnerScreenOffset(Vector3 a_ofs, int a_index = -1)
	{
		ForEachModel(a_index, i => { mScreenOffset[i] = a_ofs; UpdateScreenPos(i); });
	}

	private void UpdateScreenPos(int a_index)
	{
		if (mScreen[a_index] != null)
		{
			mScreen[a_index].transform.localPosition = mScreenPos + mScreenOffset[a_index];
		}
	}

	public void SetPartnerScreenScale(float a_scale, int a_index = -1)
	{
		ForEachScreen(a_index, s => s.transform.localScale = new Vector3(a_scale, a_scale, 1.0f));
	}

	public float GetPartnerScreenScale(int a_index)
	{
		// Returns 1 when the model has no screen. X alone stands for the scale because the setter
		// scales X and Y equally.
		return mScreen[a_index] != null ? mScreen[a_index].transform.localScale.x : 1.0f;
	}

	public void SetPartnerScreenColor(Color a_color, int a_index = -1)
	{
		ForEachScreen(a_index, s => s.color = a_color);
	}

	public void SetPartnerUIScreenDepth(int a_depth)
	{
		ForEachScreen(-1, s => s.depth = a_depth);
	}

	public void SetPartnerUIScreenPivot(UIWidget.Pivot a_pivot)
	{
		ForEachScreen(-1, s => s.pivot = a_pivot);
	}

	public void SetPartnerScreenParent(GameObject a_parent, int a_index)
	{
		ForEachScreen(a_index, s => s.transform.parent = a_parent.transform);
	}

	public void SetPartnerScreenLayer(int a_layer, int a_index)
	{
		ForEachScreen(a_index, s => s.gameObject.layer = a_layer);
	}

	/**	足元の影(最初の画面の下に置く)	*/
	public void MakeUIShadow(JALTAROImage a_atlas, string a_spriteName, int a_depth)
	{
		// Needs the first screen, so without UI screens no shadow is made.
		if (mScreen.Length == 0 || mScreen[0] == null)
		{
			return;
		}
		mUIShadow = Util.CreateSprite("PartnerShadow", mScreen[0].transform.parent.gameObject, a_atlas);
		// Placed at the current base position without any model offset, and later
		// SetPartnerScreenPos calls do not move it, so set the position first.
		Util.SetSpriteInfo(mUIShadow, a_spriteName, a_depth, mScreenPos, Vector3.one, false);
	}

	public void EnableUIShadow(bool a_enable)
	{
		if (mUIShadow != null)
		{
			NGUITools.SetActive(mUIShadow.gameObject, a_enable);
		}
	}

	private void ForEachModel(int a_index, System.Action<int> a_action)
	{
		if (mInstance == null)
		{
			return;
		}
		for (int i = 0; i < mInstance.Length; i++)
		{
			// A negative index selects all models; an index past the last model selects none.
			if (a_index < 0 || a_index == i)
			{
				a_action(i);
			}
		}
	}

	private void ForEachScreen(int a_index, System.Action<UITexture> a_action)
	{
		ForEachModel(a_index, i => { if (mScreen[i] != null) a_action(mScreen[i]); });
	}
}

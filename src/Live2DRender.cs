/*
 * Holds a Texture2D sized by Init and shown through RenderTexture, which is null until Init runs,
 * plus a list of registered instances. Nulls and duplicates are not added, and OnDestroy empties
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Live2DRender.cs
	@brief	Live2D モデルを描く先(GameMain.CreateLive2DRender が作る)。
			登録した Live2DInstance を RenderTexture に描き、UITexture などがそれを映す
*/
//------------------------------------------------------------------------------
public class Live2DRender : MonoBehaviour
{
	private Texture2D mRenderTexture;
	private List<Live2DInstance> mInstanceList = new List<Live2DInstance>();

	// 描いた結果のテクスチャ
	public Texture RenderTexture
	{
		get { return mRenderTexture; }
	}

	/**	描く先の大きさを決める	*/
	public void Init(int a_width, int a_height)
	{
		mRenderTexture = new Texture2D(a_width, a_height);
	}

	/**	描くモデルを登録する	*/
	public void ResisterInstance(Live2DInstance a_inst)
	{
		if (a_inst != null && !mInstanceList.Contains(a_inst))
		{
			mInstanceList.Add(a_inst);
		}
	}

	public void OnDestroy()
	{
		mInstanceList.Clear();
	}
}

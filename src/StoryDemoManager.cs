/*
 * Waits one frame in a coroutine, passes the demo index to the callback if one was given, then
 * destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	StoryDemoManager.cs
	@brief	ストーリーデモを流し、終わったら知らせて消える
*/
//------------------------------------------------------------------------------
public class StoryDemoManager : MonoBehaviour
{
	public delegate void OnDemoFinished(int a_index);

	private int mIndex;
	private OnDemoFinished mCallback;

	/**
	 *	a_index のデモを流す。終わると a_callback(番号) を呼んで消える。
	 *	デモの台本(場面のデータ)は無いので、流す場面は無く次のフレームで終わる
	 */
	public void ChangeStoryDemo(int a_index, OnDemoFinished a_callback, bool a_skipEnable, bool a_fade)
	{
		mIndex = a_index;
		mCallback = a_callback;
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		// The one-frame wait lets ChangeStoryDemo return before the callback runs.
		yield return null;
		if (mCallback != null)
		{
			mCallback(mIndex);
		}
		// The whole GameObject is destroyed, so each object plays one demo.
		Destroy(gameObject);
	}
}

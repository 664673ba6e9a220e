/*
 * Plays the extension sound as soon as the object starts, waits 1.5 seconds, calls the finished
 * callback, then destroys its own GameObject. The callback must be set before Start runs for it to
 * be called.
 */
using System;
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OldEventExtendEffect.cs
	@brief	過去のイベントの期限を延ばした時の演出。アニメを流し終えたら知らせて消える
*/
//------------------------------------------------------------------------------
public class OldEventExtendEffect : MonoBehaviour
{
	// 演出の長さ(秒)
	private const float EFFECT_TIME = 1.5f;

	private Action mFinishedCallback;

	public void SetFinishedCallback(Action a_callback)
	{
		mFinishedCallback = a_callback;
	}

	private IEnumerator Start()
	{
		GameMain.Instance.PlaySe("SE_OLD_EVENT_EXTENSION_00");
		// WaitForSeconds counts scaled time, so the wait does not move on while Time.timeScale is
		// 0.
		yield return new WaitForSeconds(EFFECT_TIME);
		if (mFinishedCallback != null)
		{
			mFinishedCallback();
		}
		Destroy(gameObject);
	}
}

/*
 * Thin wrappers around iTween that build the argument Hashtable in one place. Every call tweens in
 * local space with the given ease, loop type, time and delay, and adds oncomplete only when a
 * method name is given. The overloads without a delay pass 0.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	TweenUtil.cs
	@brief	iTween で GameObject の位置(ローカル座標)・大きさを時間で動かす。
			終わると oncomplete の名前のメッセージを同じ GameObject に送る。
*/
//------------------------------------------------------------------------------
public class TweenUtil
{
	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, string oncomplete = null)
	{
		MoveBy(go, amount, ease, loop, time, 0f, oncomplete);
	}

	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, string oncomplete = null)
	{
		// MoveBy adds amount to the current local position, while MoveTo moves to an absolute
		// local position.
		iTween.MoveBy(go, MakeArgs("amount", amount, ease, loop, time, delay, oncomplete));
	}

	public static void MoveTo(GameObject go, Vector3 position, iTween.EaseType ease, iTween.LoopType loop, float time, string oncomplete = null)
	{
		MoveTo(go, position, ease, loop, time, 0f, oncomplete);
	}

	public static void MoveTo(GameObject go, Vector3 position, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, string oncomplete = null)
	{
		iTween.MoveTo(go, MakeArgs("position", position, ease, loop, time, delay, oncomplete));
	}

	public static void ScaleTo(GameObject go, Vector3 scale, iTween.EaseType ease, iTween.LoopType loop, float time, string oncomplete = null)
	{
		// ScaleTo has no delay overload, so it always starts at once.
		iTween.ScaleTo(go, MakeArgs("scale", scale, ease, loop, time, 0f, oncomplete));
	}

	// go の動きをすべて止める(その時の位置・大きさのまま)
	public static void Stop(GameObject go)
	{
		iTween.Stop(go);
	}

	private static Hashtable MakeArgs(string key, Vector3 value, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, string oncomplete)
	{
		Hashtable args = iTween.Hash(key, value, "islocal", true, "easetype", ease, "looptype", loop, "time", time, "delay", delay);
		// A null or empty name leaves the key out, so iTween sends no completion message.
		if (!string.IsNullOrEmpty(oncomplete))
		{
			args["oncomplete"] = oncomplete;
		}
		return args;
	}
}

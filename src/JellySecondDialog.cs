using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	JellySecondDialog.cs
	@brief	イベント・敗北ダイアログの開閉演出(JellyDialog と同じ動き。
			EVENT_DIALOG は DialogBase が目標の大きさを 1 にする)
*/
//------------------------------------------------------------------------------
public class JellySecondDialog : JellyDialog
{
	// 開く時は a_startY から a_endY へ a_openSec 秒で滑り込み、閉じる時は a_closeSec 秒で a_startY へ戻る
	public void SetInitialPosition(float a_startY, float a_endY, float a_openSec, float a_closeSec)
	{
		System.Action<float> move = (float a_scale) =>
		{
			Vector3 pos = mTarget.transform.localPosition;
			// a_scale 1 puts the target at a_startY, and 0 puts it at a_endY.
			mTarget.transform.localPosition = new Vector3(pos.x, a_endY + a_scale * (a_startY - a_endY), pos.z);
		};
		// The rate is 90 divided by the seconds, so 0.5 s gives 180. The 0.01 floor keeps zero or
		// negative times from dividing by zero.
		SetCustomOpenEvent(move, 90.0f / Mathf.Max(a_openSec, 0.01f));
		SetCustomCloseEvent(move, 90.0f / Mathf.Max(a_closeSec, 0.01f));
	}
}

using System;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LinkBannerInfo.cs
	@brief	取得したリンクバナー1枚。画像(banner)とタップした時の動作(action, param)、
			LinkBannerRequest の処理状態(isDone, isError)を持つ。
*/
//------------------------------------------------------------------------------
public class LinkBannerInfo
{
	// タップした時の動作
	public enum ACTION
	{
		NOP = 0,
		ADV_PLAY,
		ADV_GASHAMENU,
		ADV_GASHA,
		ADV_GASHA_BN,
		ADV_GASHA_INFO,
		ADV_EVENT,
		MAIL,
		PURCHASE,
	}

	public string fileName = string.Empty;
	public ACTION action = ACTION.NOP;
	public int param = 0;
	public Texture2D banner = null;
	// 取得が終わった(失敗を含む)
	public bool isDone = false;
	// 取得に失敗した
	public bool isError = false;

	// 動作を名前で設定する。知らない名前は NOP
	public void SetAction(string a_action)
	{
		ACTION act;
		// The parse is case-sensitive. TryParse also accepts numeric text, and IsDefined then
		// rejects numbers outside the enum.
		if (!string.IsNullOrEmpty(a_action) && Enum.TryParse<ACTION>(a_action, false, out act) && Enum.IsDefined(typeof(ACTION), act))
		{
			action = act;
		}
		else
		{
			action = ACTION.NOP;
		}
	}
}

/*
 * Answer to the check request; targets holds integer ids, while the charge request sends SCTarget
 * objects.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	SCCheckResponse.cs
	@brief	サブ通貨の未反映分の確認の答え
*/
//------------------------------------------------------------------------------
public class SCCheckResponse
{
	public int code;	// サーバーの答えのコード(Server.ErrorCode)
	public List<int> targets;	// 未反映のもの
}

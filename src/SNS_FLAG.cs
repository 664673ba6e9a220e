//---------------------------------------------------------------------------
/**
 *	@file	SNS_FLAG.cs
 *	@brief	SNS 機能の種類(GameMain.IsSNSFunctionEnabled に渡す)
 */
//---------------------------------------------------------------------------
[System.Flags]
public enum SNS_FLAG
{
	Post		= 1 << 0,	// 結果の投稿
	Invite		= 1 << 1,	// 招待
	Screenshot	= 1 << 2,	// スクリーンショット
}

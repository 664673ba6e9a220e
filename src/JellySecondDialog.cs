//------------------------------------------------------------------------------
/**
	@file	JellySecondDialog.cs
	@brief	イベント・敗北ダイアログの開閉演出(JellyDialog と同じ動き。
			EVENT_DIALOG は DialogBase が目標の大きさを 1 にする)
*/
//------------------------------------------------------------------------------
public class JellySecondDialog : JellyDialog
{
}

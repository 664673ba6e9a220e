//------------------------------------------------------------------------------
/**
	@file	DailyChallengeSetting.cs
	@brief	開催中のデイリーチャレンジ(使うシートの組の名前と終了時刻)
*/
//------------------------------------------------------------------------------
public class DailyChallengeSetting
{
	/**	使うシートの組(DailyChallengeSheet.SheetName)	*/
	public string SheetName = string.Empty;
	/**	終了時刻(UNIX 時刻、秒)	*/
	public long EndTime;
}

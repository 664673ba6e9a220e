//------------------------------------------------------------------------------
/**
	@file	ShowGuageInfo.cs
	@brief	ミッションのゲージ演出の1段(MissionManager.GetShowGuageInfo が作る)。
			段の Lv、ゲージの長さ、段の中の今の値と今回増える分、段の報酬(トロフィー)
*/
//------------------------------------------------------------------------------
public class ShowGuageInfo
{
	public int mStep;			// 段(Lv)
	public int mGuageSize;		// ゲージの長さ(段を終えるのに要る値)
	public int mCurrentValue;	// 段の中の、今回の前の値
	/// <summary>
	/// mCurrentValue plus mChangeValue is the value inside this step after the change; e.g. 30 + 20
	/// gives 50.
	/// </summary>
	public int mChangeValue;	// 段の中で今回増える分
	public int mReward;			// 段を終えた時の報酬
}

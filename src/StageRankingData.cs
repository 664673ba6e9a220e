//---------------------------------------------------------------------------
/**
 *	@file	StageRankingData.cs
 *	@brief	ステージのランキングの1行(SocialRankingWindow の項目)
 */
//---------------------------------------------------------------------------
public class StageRankingData : SMVerticalListItem
{
	/// <summary>
	/// Row values are plain public fields on top of the SMVerticalListItem base.
	/// </summary>
	public int uuid;
	public int iconid;
	public string nickname;
	public int clr_score;
}

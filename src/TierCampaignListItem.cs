/*
 * Tier list item that adds campaign data, a timeout flag, a label and a button.
 */
using System.Runtime.CompilerServices;

public class TierCampaignListItem : TierSelectListItem
{
	public CampaignData mCampaignData;

	public bool mTimeOut;

	public UILabel mRemainTime;

	public UIButton mBuyButton;
}

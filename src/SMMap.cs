//------------------------------------------------------------------------------
/**
	@file	SMMap.cs
	@brief	マップ(コース)1枚。SMMapPageData.GetMap の設定(SMMapSetting)から作る
*/
//------------------------------------------------------------------------------
public class SMMap
{
	private SMMapSetting mSetting;

	public SMMap(SMMapSetting a_setting)
	{
		mSetting = a_setting;
	}

	/**	遊べる最大のメインステージ	*/
	public int AvailableMaxLevel
	{
		// Read through on each access, so later changes to the setting show here.
		get { return mSetting.AvailableMaxLevel; }
	}

	public static implicit operator SMMap(SMMapSetting a_setting)
	{
		// A null setting converts to null rather than to a wrapper around null.
		return a_setting != null ? new SMMap(a_setting) : null;
	}
}

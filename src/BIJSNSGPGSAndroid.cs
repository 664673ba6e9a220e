/// <summary>
/// Runs the mobile Play Games operations with IsEnableSwitching returning false, so Login and
/// ShowAchievements never set the spawn fields.
/// </summary>
public class BIJSNSGPGSAndroid : BIJSNSGPGSMobile
{
	public BIJSNSGPGSAndroid()
	{
	}

	protected override bool IsEnableSwitching()
	{
		return false;
	}
}

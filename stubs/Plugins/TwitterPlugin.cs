// Stand-in for the Twitter native plug-in: TwitterPlugin. Written from the game's callers
// (DebugDialog); not the plug-in's code. There is no crash reporter on this device: the report
// info is only held.
public class TwitterPlugin
{
	static readonly TwitterPlugin sInstance = new TwitterPlugin();

	string mCrashReportInfo;
	bool mCrashReportFlag;

	public static TwitterPlugin PluginIF
	{
		get { return sInstance; }
	}

	public void setCrashReportInfo(string info, bool flag)
	{
		mCrashReportInfo = info;
		mCrashReportFlag = flag;
	}
}

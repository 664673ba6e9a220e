// Stand-in for the Google Play Game Services native plug-in: GPGSPlugin. Written from the game's
// callers (BIJSNSGPGSMobile); not the plug-in's code. It answers as a device with no account
// signed in: authenticate raises GooglePlayGameServiceIF.authenticationFailedEvent and every
// other call returns false. With the test hook GooglePlayGameServiceIF.SignedInForTest set it
// signs in, the calls return true, loadPlayer answers with the asked id only and
// showAchievements answers that the player stayed signed in. Answers come on the next frame.
using System.Collections;

public class GPGSPlugin
{
	static readonly GPGSPlugin sInstance = new GPGSPlugin();

	public static GPGSPlugin PluginIF
	{
		get { return sInstance; }
	}

	public bool isSignedIn()
	{
		return GooglePlayGameServiceIF.SignedInForTest;
	}

	public void authenticate()
	{
		if (isSignedIn()) PluginDevice.Post(() => GooglePlayGameServiceIF.authenticationSucceeded(string.Empty));
		else PluginDevice.Post(() => GooglePlayGameServiceIF.authenticationFailed("no account signed in"));
	}

	public void signOut()
	{
		GooglePlayGameServiceIF.SignedInForTest = false;
	}

	public bool loadPlayer(string userId)
	{
		if (!isSignedIn()) return false;
		Hashtable player = new Hashtable();
		player["id"] = userId;
		PluginDevice.Post(() => GooglePlayGameServiceIF.loadPlayerSucceeded(player));
		return true;
	}

	public bool resetAchievementAll()
	{
		return isSignedIn();
	}

	public bool unlockAchievement(string id)
	{
		return isSignedIn();
	}

	public bool incrementAchievement(string id, int step)
	{
		return isSignedIn();
	}

	public bool showAchievements()
	{
		if (!isSignedIn()) return false;
		Hashtable result = new Hashtable();
		result["logout"] = "false";
		PluginDevice.Post(() => GooglePlayGameServiceIF.showAchievementsSucceeded(result));
		return true;
	}
}

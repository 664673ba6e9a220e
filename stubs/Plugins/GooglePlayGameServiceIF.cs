// Stand-in for the Google Play Game Services native plug-in's event interface:
// GooglePlayGameServiceIF. Written from the game's callers (BIJSNSGooglePlayGameServices); not
// the plug-in's code. The device has no account signed in; only a test may set
// SignedInForTest. Nothing in src or the start sets it.
using System;

public static class GooglePlayGameServiceIF
{
	// test hook: a signed-in account (false on a real run)
	public static bool SignedInForTest;

	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<object> loadPlayerSucceededEvent;
	public static event Action<string> loadPlayerFailedEvent;
	public static event Action<object> showAchievementsSucceededEvent;
	public static event Action<object> showAchievementsFailedEvent;

	// raised by GPGSPlugin
	internal static void authenticationSucceeded(string result) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(result); }
	internal static void authenticationFailed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
	internal static void loadPlayerSucceeded(object result) { if (loadPlayerSucceededEvent != null) loadPlayerSucceededEvent(result); }
	internal static void showAchievementsSucceeded(object result) { if (showAchievementsSucceededEvent != null) showAchievementsSucceededEvent(result); }
}

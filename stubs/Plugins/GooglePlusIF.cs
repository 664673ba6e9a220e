// Stand-in for the Google+ native plug-in's event interface: GooglePlusIF. Written from the
// game's callers (BIJSNSGooglePlus); not the plug-in's code. The device has no account signed in;
// only a test may set SignedInForTest. Nothing in src or the start sets it.
using System;

public static class GooglePlusIF
{
	// test hook: a signed-in account (false on a real run)
	public static bool SignedInForTest;

	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<object> loadPersonSucceededEvent;
	public static event Action<string> loadPersonFailedEvent;
	public static event Action<object> loadVisiblePeopleSucceededEvent;
	public static event Action<string> loadVisiblePeopleFailedEvent;
	public static event Action<object> interactivePostSucceededEvent;
	public static event Action<object> interactivePostFailedEvent;
	// user id, image URL
	public static event Action<string, string> getUserImageURLEvent;

	// raised by GooglePlusPlugin
	internal static void authenticationSucceeded(string result) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(result); }
	internal static void authenticationFailed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
	internal static void loadPersonSucceeded(object result) { if (loadPersonSucceededEvent != null) loadPersonSucceededEvent(result); }
	internal static void loadVisiblePeopleSucceeded(object result) { if (loadVisiblePeopleSucceededEvent != null) loadVisiblePeopleSucceededEvent(result); }
	internal static void interactivePostFailed(object error) { if (interactivePostFailedEvent != null) interactivePostFailedEvent(error); }
	internal static void getUserImageURL(string userId, string url) { if (getUserImageURLEvent != null) getUserImageURLEvent(userId, url); }
}

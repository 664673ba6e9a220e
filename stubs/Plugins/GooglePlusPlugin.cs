// Stand-in for the Google+ native plug-in: GooglePlusPlugin. Written from the game's callers
// (BIJSNSAndroid); not the plug-in's code. It answers as a device with no account signed in:
// authenticate raises GooglePlusIF.authenticationFailedEvent, the loads return false, posts
// fail. With the test hook GooglePlusIF.SignedInForTest set it signs in, loads answer with the
// asked id only and posts still fail. Answers come on the next frame.
using System.Collections;

public class GooglePlusPlugin
{
	static readonly GooglePlusPlugin sInstance = new GooglePlusPlugin();

	public static GooglePlusPlugin PluginIF
	{
		get { return sInstance; }
	}

	public bool isSignedIn()
	{
		return GooglePlusIF.SignedInForTest;
	}

	public void authenticate()
	{
		if (GooglePlusIF.SignedInForTest) PluginDevice.Post(() => GooglePlusIF.authenticationSucceeded(string.Empty));
		else PluginDevice.Post(() => GooglePlusIF.authenticationFailed("no account signed in"));
	}

	public void signOut()
	{
		GooglePlusIF.SignedInForTest = false;
	}

	public bool loadPerson(string userId)
	{
		if (!isSignedIn()) return false;
		Hashtable person = new Hashtable();
		person["id"] = userId;
		PluginDevice.Post(() => GooglePlusIF.loadPersonSucceeded(person));
		return true;
	}

	// no people on this device
	public bool loadVisiblePeople(string userId)
	{
		if (!isSignedIn()) return false;
		Hashtable people = new Hashtable();
		people["data"] = new ArrayList();
		PluginDevice.Post(() => GooglePlusIF.loadVisiblePeopleSucceeded(people));
		return true;
	}

	// no image: the URL comes back empty
	public bool getUserImageURL(string userId)
	{
		if (!isSignedIn()) return false;
		PluginDevice.Post(() => GooglePlusIF.getUserImageURL(userId, string.Empty));
		return true;
	}

	// The share dialog cannot be shown: false without an account, else a failed event.
	public bool interactivePost(string title, string message, string linkUrl, string imageUrl, string mimeType,
		string option1, string option2, string option3, string option4, string option5)
	{
		if (!isSignedIn()) return false;
		PluginDevice.Post(() => GooglePlusIF.interactivePostFailed("post not available"));
		return true;
	}
}

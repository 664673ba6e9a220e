using System;
using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public class SnsTests : IDisposable
{
	private readonly SocialManager mSocial;

	public SnsTests()
	{
		Reset("sns");
		GooglePlayGameServiceIF.SignedInForTest = false;

		// The scene's "Network" object holds SocialManager; its Awake builds the services, its
		// Start (first frame) starts them.
		mSocial = new GameObject("Network").AddComponent<SocialManager>();
		EngineHost.RunFrame();
	}

	public void Dispose()
	{
		GooglePlayGameServiceIF.SignedInForTest = false;
	}

	// On a device with no account, a Play Games login goes out as a request, the plug-in's failed
	// event comes back on a later frame and the handler gets a failure; the service is free again.
	[Fact]
	public void LoginOnSignedOutDeviceReportsFailureThroughTheCallback()
	{
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		Assert.False(sns.IsLogined());

		BIJSNS.Response got = null;
		sns.Login((res, userdata) => got = res, null);
		Assert.Null(got);
		Assert.True(mSocial.IsNetworking);

		RunUntil(() => got != null);
		Assert.NotNull(got);
		Assert.Equal(BIJSNS.Response.FAILURE, got.result);
		Assert.False(sns.IsLogined());
		Assert.False(mSocial.IsNetworking);
	}

	// Signed in (test hook): login answers OK, and the user info the logo screen asks for comes
	// back through the request flow as an IBIJSNSUser.
	[Fact]
	public void SignedInAccountLogsInAndReturnsUserInfo()
	{
		GooglePlayGameServiceIF.SignedInForTest = true;
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];

		BIJSNS.Response login = null;
		sns.Login((res, userdata) => login = res, null);
		Assert.Equal(BIJSNS.RESULT.OK, login.result);

		BIJSNS.Response info = null;
		object got = null;
		sns.GetUserInfo("player1", (res, userdata) => { info = res; got = userdata; }, "tag");
		RunUntil(() => info != null);
		Assert.Equal(BIJSNS.RESULT.OK, info.result);
		Assert.IsAssignableFrom<IBIJSNSUser>(info.detail);
		Assert.Equal("tag", got);
	}

	// The SMS app is missing: the invite is refused a second time while the first is open, then the
	// first reports failure through its callback and the service takes requests again.
	[Fact]
	public void SnsWithoutItsAppReportsFailureAndReleasesTheLock()
	{
		BIJSNS sms = SocialManager.Instance[SNS.SMS];
		BIJSNSPostData post = new BIJSNSPostData();
		post.Title = "t";
		post.Message = "m";

		BIJSNS.Response first = null, second = null;
		sms.Invite(post, (res, userdata) => first = res, null);
		sms.Invite(post, (res, userdata) => second = res, null);
		Assert.Equal(BIJSNS.Response.FAILURE, second.result);
		Assert.Null(first);

		RunUntil(() => first != null);
		Assert.Equal(BIJSNS.Response.FAILURE, first.result);

		BIJSNS.Response third = null;
		sms.Invite(post, (res, userdata) => third = res, null);
		Assert.Null(third);
		Assert.True(sms.IsNetworking);
	}

	// On a device with no mail app, Mail in the debug menu's screenshot dialog and in its InviteDialog
	// hands the message to the device plug-in (the service waits on it); the plug-in's failure comes
	// back a moment later and the dialog shows its error dialog.
	[Fact]
	public void MailOfTheScreenshotAndInviteDialogsEndsInTheirErrorDialog()
	{
		GameMain game = CreateGame("sns");
		game.mCamera = Util.CreateGameObject("Camera", game.mRoot.gameObject).AddComponent<Camera>();
		new GameObject("Network").AddComponent<SocialManager>();
		Open<DebugDialog>();
		EngineHost.RunFrames(30);
		UICamera.Tap(GameObject.Find("PageButton_10"));
		EngineHost.RunFrames(2);
		foreach (string[] page in new[] { new[] { "SCREEN_SHOT", "ScreenShotDialog", "ScreenShot_Error_Title" }, new[] { "INVITE", "InviteDialog", "Invite_Error_Title" } })
		{
			Tap(GameObject.Find(page[0]), "PushButton");
			GameObject dialog = null;
			RunUntil(() => (dialog = GameObject.Find(page[1])) != null && Find(dialog, "MailButton") != null);
			EngineHost.RunFrames(60);
			Tap(dialog, "MailButton");
			Assert.True(SocialManager.Instance[SNS.Mail].IsNetworking);
			Assert.Null(GameObject.Find("ConfirmDialog"));
			GameObject error = null;
			RunUntil(() => (error = GameObject.Find("ConfirmDialog")) != null && Find(error, "Title") != null);
			Assert.Equal(Localization.Get(page[2]), Text(error, "Title"));
			Assert.False(SocialManager.Instance[SNS.Mail].IsNetworking);
			dialog.GetComponent<DialogBase>().Close();
			UnityEngine.Object.Destroy(error);
			EngineHost.RunFrames(60);
		}
	}
}

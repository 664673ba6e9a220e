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
}

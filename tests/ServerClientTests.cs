using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestScene;

// The game's server client (GameMain Network_*, Server, Network, HttpAsync) against the server
// stand-in on loopback.
[Collection("Engine")]
public class ServerClientTests : IDisposable
{
	private GameMain mGame;

	public ServerClientTests()
	{
		Reset("serverclient");
		mGame = new GameObject("GameMain").AddComponent<GameMain>();
		mGame.mPlayer = new Player();
		UserDataInfo.Instance.ReCreateAuthKey(false);
		mGame.InitNetwork();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
	}

	// The server can't be reached: the sign-in ends as an error, not as maintenance, and no user is set.
	[Fact]
	public void ServerDownEndsAuthAsErrorNotMaintenance()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, "http://127.0.0.1:" + FreePort() + "/");

		mGame.Network_UserAuth();
		RunUntil(() => GameMain.mUserAuthCheckDone);
		Assert.False(GameMain.mUserAuthSucceed);
		Assert.Equal(Server.ErrorCode.ERROR, GameMain.mUserAuthErrorCode);
		Assert.Equal(0, mGame.mPlayer.UUID);
	}

	// A failed wallpaper answer (a signed-in user's call the server does not know: 404, no text) still reaches
	// GetWallPaperEvent, with no URL.
	[Fact]
	public void FailedWallPaperAnswerReachesTheCallback()
	{
		GameServer server = StartServer(new GameServer());
		int result = -1;
		string url = "none";
		Action<int, int, string> onWallPaper = (a_result, a_code, a_url) => { result = a_result; url = a_url; };
		Server.GetWallPaperEvent += onWallPaper;
		try
		{
			mGame.Network_UserAuth();
			RunUntil(() => GameMain.mUserAuthCheckDone);
			Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, server.BaseUrl + "unknown/");
			Assert.True(Server.GetWallPaper("000"));
			RunUntil(() => result != -1);
		}
		finally
		{
			Server.GetWallPaperEvent -= onWallPaper;
			server.Stop();
		}
		Assert.Equal(Network.RESULT_ERROR, result);
		Assert.Null(url);
	}

	// The adventure menu's notice (the settings menu's Notice button) opens the server's adventure notice page.
	[Fact]
	public void AdvMenuNoticeOpensTheServersNoticePage()
	{
		GameServer server = StartServer(new GameServer());
		try
		{
			StartAdvMenu(NewFolder("serverclient"));
			Tap(GameObject.Find("UI Root"), "SettingButton");
			GameObject menu = null;
			RunUntil(() => (menu = GameObject.Find("AdvMenuDialog")) != null && Find(menu, "ButtonNotice") != null && !menu.GetComponent<AdvMenuDialog>().GetBusy());
			Tap(menu, "ButtonNotice");
			WebViewObject web = null;
			RunUntil(() => (web = UnityEngine.Object.FindObjectOfType<WebViewObject>()) != null && web.GetComponentInParent<WebViewMultiPageDialog>() != null);
			RunUntil(() => typeof(WebViewObject).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web) != null);
			Assert.Equal(server.BaseUrl + "notice/2", typeof(WebViewObject).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(web));
		}
		finally
		{
			server.Stop();
		}
	}
}

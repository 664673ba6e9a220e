using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's server client (GameMain Network_*, Server, Network, HttpAsync) against the server
// stand-in on loopback.
[Collection("Engine")]
public class ServerClientTests : IDisposable
{
	private GameMain mGame;

	public ServerClientTests()
	{
		EngineHost.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "serverclient_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.SetFolders(dir, dir, dir, dir);
		mGame = new GameObject("GameMain").AddComponent<GameMain>();
		mGame.mPlayer = new Player();
		UserDataInfo.Instance.ReCreateAuthKey(false);
		mGame.InitNetwork();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, null);
	}

	private static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// runs frames until the flag is set (the answer comes back on the frame loop)
	private static void RunUntil(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			EngineHost.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	[Fact]
	public void UserAuthMakesUserThenGemCountComesFromServer()
	{
		GameServer server = new GameServer();
		server.StartFreeGem = 25;
		server.Start(FreePort());
		try
		{
			Environment.SetEnvironmentVariable(Network.SERVER_URL_ENV, server.BaseUrl);

			Assert.True(mGame.Network_UserAuth());
			RunUntil(() => GameMain.mUserAuthCheckDone);
			Assert.True(GameMain.mUserAuthSucceed);
			Assert.NotEqual(0, mGame.mPlayer.UUID);

			Assert.True(mGame.Network_GetGemCount());
			RunUntil(() => GameMain.mGetGemCountCheckDone);
			Assert.True(GameMain.mGetGemCountSucceed);
			Assert.Equal(25, mGame.mPlayer.Dollar);
		}
		finally
		{
			server.Stop();
		}
	}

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
}

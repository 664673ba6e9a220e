using System;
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
}

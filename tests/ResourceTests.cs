/*
 * Tests that the resource manager loads images, sounds and binary data files by key, reuses what
 * it has loaded, keeps preloaded images until a forced unload, and holds async image loads while a
 * wait request is set. The constructor resets the engine host and points every folder at a fresh
 * test folder, and Dispose unloads everything and deletes that folder, so each test starts from an
 * empty cache. The xUnit "Engine" collection keeps these tests from running alongside other
 * classes in that collection while they share the static engine and manager state.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ResourceTests : IDisposable
{
	private string mDir;

	public ResourceTests()
	{
		EngineHost.Reset();
		mDir = TestScene.NewFolder("restest");
		EngineHost.SetFolders(Path.Combine(mDir, "data"), Path.Combine(mDir, "persist"), Path.Combine(mDir, "cache"), Path.Combine(mDir, "stream"));
		EngineHost.ResourcesFolder = Path.Combine(mDir, "res");
	}

	public void Dispose()
	{
		// Forced unload, so preloaded images such as ICON are dropped too.
		ResourceManager.UnloadImageAll(true);
		ResourceManager.UnloadSoundAll();
		EngineHost.Reset();
		EngineHost.ResourcesFolder = null;
		// A delete that fails with an IOException is ignored so that cleanup cannot fail the test.
		try { Directory.Delete(mDir, true); } catch (IOException) { }
	}

	[Fact]
	public void LoadImageByKeyGivesBlankAtlasWhereArtIsMissing()
	{
		ResImage res = ResourceManager.LoadImage("HUD");
		Assert.NotNull(res);
		Assert.Equal(Res.ResImageDict["HUD"].path, res.Name);
		Assert.Equal(ResourceInstance.LOADSTATE.DONE, res.LoadState);
		Assert.NotNull(res.Image.Atlas);
		// A second load of the same key returns the cached instance.
		Assert.Same(res, ResourceManager.LoadImage("HUD"));
		Assert.True(ResourceManager.IsLoaded("HUD"));
		Assert.Null(ResourceManager.LoadImage("NO_SUCH_KEY"));
	}

	[Fact]
	public void LoadSoundByKeyRegistersItEvenWithoutAClip()
	{
		ResSound res = ResourceManager.LoadSound("SE_POSITIVE", false);
		Assert.NotNull(res);
		Assert.Equal(Res.ResSoundDict["SE_POSITIVE"].path, res.Name);
		Assert.Equal(ResourceInstance.LOADSTATE.DONE, res.LoadState);
		Assert.True(ResourceManager.IsLoaded("SE_POSITIVE"));
		// The sound counts as loaded even though HasSound is false.
		Assert.False(ResourceManager.HasSound("SE_POSITIVE"));
		Assert.Same(res, ResourceManager.LoadSound("SE_POSITIVE", false));
	}

	[Fact]
	public void LoadBinaryFileHandsTheDataFileToItsReader()
	{
		// Closing the writer before the load makes sure the data is written out.
		using (JALTAROFileBinaryWriter w = new JALTAROFileBinaryWriter(Path.Combine(Application.persistentDataPath, "table.bin")))
		{
			w.WriteInt(7);
			w.WriteUTF("seven");
		}
		int num = 0;
		string text = null;
		IEnumerator e = ResourceManager.LoadBinaryFile("table.bin", stream =>
		{
			num = stream.ReadInt();
			text = stream.ReadUTF();
			// An empty enumerator tells the loader the reader is done.
			return new object[0].GetEnumerator();
		});
		// Drains the coroutine at once, since no frame loop runs it here.
		while (e.MoveNext()) { }
		Assert.Equal(7, num);
		Assert.Equal("seven", text);
	}

	[Fact]
	public void PreloadedImageStaysUntilForced()
	{
		Assert.True(Res.ResImageDict["ICON"].preLoad);
		ResImage res = ResourceManager.LoadImage("ICON");
		// Without force, a preloaded image survives an unload.
		ResourceManager.UnloadImage("ICON");
		Assert.True(ResourceManager.IsLoaded("ICON"));
		ResourceManager.UnloadImage("ICON", true);
		Assert.False(ResourceManager.IsLoaded("ICON"));
		Assert.Null(res.Atlas);
	}

	[Fact]
	public void AsyncImageLoadsInFramesAndWaitsWhileFadeHoldsIt()
	{
		// While the fade request is set, queued async loads wait.
		ResourceManager.DisableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST.WAIT_REQ_FADE);
		ResImage res = ResourceManager.LoadImageAsync("TROPHY");
		Assert.Equal(ResourceInstance.LOADSTATE.NONE, res.LoadState);
		// The request is queued but not started, and it stays held over the three frames below.
		Assert.Equal(1, ResourceASyncLoader.mASyncLoadCount);
		EngineHost.RunFrames(3);
		Assert.Equal(ResourceInstance.LOADSTATE.NONE, res.LoadState);
		ResourceManager.EnableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST.WAIT_REQ_FADE);
		EngineHost.RunFrames(3);
		Assert.Equal(ResourceInstance.LOADSTATE.DONE, res.LoadState);
		Assert.NotNull(res.Image);
		Assert.Equal(0, ResourceASyncLoader.mASyncLoadCount);
	}
}

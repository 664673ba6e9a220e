using System.IO;
using UnityEngine;
using Xunit;

public partial class StageDialogTests
{
	// The accessory is granted and saved before the dialog shows; OK appears after 0.8 s and closes it.
	[Fact]
	public void GoodJobDialogGrantsTheAccessorySavesAndClosesOnOk()
	{
		string save = Path.Combine(JALTARODataBinaryReader.GetBasePath(), Constants.SAVE_FILE);
		File.Delete(save);
		AccessoryData heart = new AccessoryData { Index = 5, AccessoryType = AccessoryData.ACCESSORY_TYPE.HEART, GotID = "0,3" };
		GoodJobDialog dialog = Util.CreateGameObject("GoodJobDialog", mGame.mAnchor.gameObject).AddComponent<GoodJobDialog>();
		dialog.Init(heart, 0);
		Assert.Equal(3, mGame.mPlayer.LifeCount);
		Assert.True(mGame.mPlayer.IsAccessoryUnlock(5));
		Assert.True(File.Exists(save));
		int calls = 0;
		dialog.SetClosedCallback(i => calls++);
		EngineHost.RunFrames(30);
		Assert.Equal("icon_heart", Find(dialog.gameObject, "IconImage").GetComponent<UISprite>().spriteName);
		Assert.Null(Find(dialog.gameObject, "ButtonOK"));
		// The back key does not close it.
		dialog.OnBackKeyPress();
		EngineHost.RunFrames(60);
		UICamera.Tap(Find(dialog.gameObject, "ButtonOK"));
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
	}
}

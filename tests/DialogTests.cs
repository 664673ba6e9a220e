using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DialogTests
{
	private readonly GameMain mGame = TestScene.CreateGame("dialog");

	// Opens a yes/no dialog under the UI anchor, lets it finish opening, then answers with a tap on
	// a button or with the back key; the callback gets the answer and the dialog is gone.
	[Theory]
	[InlineData("ButtonPositive", ConfirmDialog.SELECT_ITEM.POSITIVE)]
	[InlineData(null, ConfirmDialog.SELECT_ITEM.NEGATIVE)]
	public void ConfirmDialogClosesWithTheChoiceAndDestroysItself(string button, ConfirmDialog.SELECT_ITEM expected)
	{
		GameObject go = Util.CreateGameObject("ConfirmDialog", mGame.mAnchor.gameObject);
		ConfirmDialog dialog = go.AddComponent<ConfirmDialog>();
		dialog.Init("Title", "Really?", ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO);
		int calls = 0;
		ConfirmDialog.SELECT_ITEM got = (ConfirmDialog.SELECT_ITEM)(-1);
		dialog.SetClosedCallback(i => { calls++; got = i; });

		EngineHost.RunFrames(30);
		Assert.False(dialog.GetBusy());
		Assert.Equal(0, calls);

		if (button != null)
		{
			UICamera.Tap(go.transform.Find(button).gameObject);
		}
		else
		{
			EngineHost.PressKey(KeyCode.Escape);
		}
		EngineHost.RunFrames(2);
		Assert.True(dialog.IsClosing());
		Assert.Equal(0, calls);
		// While closing the dialog is busy, so a tap on the other button changes nothing.
		UICamera.Tap(go.transform.Find(expected == ConfirmDialog.SELECT_ITEM.POSITIVE ? "ButtonNegative" : "ButtonPositive").gameObject);

		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
		Assert.Equal(expected, got);
		Assert.True(go == null);
	}
}

using UnityEngine;
using Xunit;
using static TestScene;

// The age confirmation dialog, through the game's own code.
[Collection("Engine")]
public class AgeConfirmationDialogTests
{
	private readonly GameMain mGame = CreateGame("agedlg");

	private static void SetDate(GameObject dialog, string year, string month, string day)
	{
		Find(dialog, "Input_0").GetComponent<UIInput>().value = year;
		Find(dialog, "Input_1").GetComponent<UIInput>().value = month;
		Find(dialog, "Input_2").GetComponent<UIInput>().value = day;
	}

	// A blank year counts as 1900 and is refused with the error dialog; a real date goes through
	// the re-confirmation dialog and reaches the callback as "yyyyMMdd".
	[Fact]
	public void AgeConfirmationRefusesBlankYearAndHandsOnConfirmedDate()
	{
		GameObject go = Util.CreateGameObject("InputBirthdayDialog", mGame.mAnchor.gameObject);
		AgeConfirmationDialog dialog = go.AddComponent<AgeConfirmationDialog>();
		string got = null;
		dialog.SetClosedCallback(b => got = b);
		EngineHost.RunFrames(30);

		SetDate(go, "", "3", "7");
		Tap(go, "AgeButton");
		EngineHost.RunFrames(30);
		GameObject error = Find(go, "Map_destroy_Dialog");
		Assert.NotNull(error);
		Assert.Null(Find(go, "Age2_Dialog"));
		Tap(error, "ButtonPositive");
		EngineHost.RunFrames(60);

		SetDate(go, "1985", "3", "7");
		Tap(go, "AgeButton");
		EngineHost.RunFrames(30);
		GameObject confirm = Find(go, "Age2_Dialog");
		Assert.NotNull(confirm);
		Tap(confirm, "ButtonPositive");
		EngineHost.RunFrames(90);
		Assert.Equal("19850307", got);
		Assert.True(go == null);
	}
}

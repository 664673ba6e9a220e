//------------------------------------------------------------------------------
/**
	@file	TutorialManager.cs
	@brief	チュートリアルの進行。再生中は画面やダイアログが戻るキーを受け付けない。
*/
//------------------------------------------------------------------------------
public class TutorialManager
{
	private bool mPlaying = false;

	public bool IsTutorialPlaying()
	{
		return mPlaying;
	}
}

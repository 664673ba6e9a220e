//------------------------------------------------------------------------------
/**
	@file	StoryDemoData.cs
	@brief	ストーリーデモ1本の設定(GameMain.mStoryDemoData の1件)
*/
//------------------------------------------------------------------------------
public class StoryDemoData
{
	/**	デモの番号(StoryDemoManager に渡す、見終わった記録の番号)	*/
	public int index;
	/**	一覧のアイコン、章の絵、題名(Localization のキー)	*/
	public string iconName = string.Empty;
	/// <summary>
	/// Empty-string defaults keep these fields non-null before data is assigned.
	/// </summary>
	public string chapterImage = string.Empty;
	public string title = string.Empty;
}

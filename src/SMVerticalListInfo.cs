//------------------------------------------------------------------------------
/**
	@file	SMVerticalListInfo.cs
	@brief	SMVerticalList の表示領域(縦画面・横画面)と項目の大きさの設定
*/
//------------------------------------------------------------------------------
public class SMVerticalListInfo
{
	// 選択項目の前後に足す余白
	public const int mDiffSelectItemSizeFront = 2;
	public const int mDiffSelectItemSizeBack = 8;

	// 1行(1列)あたりの項目数
	public int portrait_maxPerLine;
	/// <summary>
	/// Landscape values apply whenever the screen is not in one of the two portrait orientations.
	/// </summary>
	public int landscape_maxPerLine;
	// 表示領域
	public float portrait_width;
	/// <summary>
	/// Widths and heights are full sizes; SMVerticalList uses them to centre its clip rectangle on
	/// the list origin.
	/// </summary>
	public float portrait_height;
	public float landscape_width;
	public float landscape_height;
	// スクロール1回の移動行数
	public int scrollingDeltaY;
	// 項目の大きさ(スクロール方向)
	public int cellHeight;
	// 最大表示項目数(0以下は制限なし)
	public int maxDisplayCount;

	/// <summary>
	/// Stores each argument unchanged and checks none of them; a per-line count below 1 is raised
	/// to 1 only when SMVerticalList.ApplyInfo reads it, and ApplyInfo also copies maxDisplayCount
	/// across.
	/// </summary>
	public SMVerticalListInfo(int a_portraitMaxPerLine, float a_portraitWidth, float a_portraitHeight,
		int a_landscapeMaxPerLine, float a_landscapeWidth, float a_landscapeHeight,
		int a_scrollingDeltaY, int a_cellHeight, int a_maxDisplayCount)
	{
		portrait_maxPerLine = a_portraitMaxPerLine;
		portrait_width = a_portraitWidth;
		portrait_height = a_portraitHeight;
		landscape_maxPerLine = a_landscapeMaxPerLine;
		landscape_width = a_landscapeWidth;
		landscape_height = a_landscapeHeight;
		scrollingDeltaY = a_scrollingDeltaY;
		cellHeight = a_cellHeight;
		maxDisplayCount = a_maxDisplayCount;
	}
}

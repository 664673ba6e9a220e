/*
 * One row of a play-record panel: a left-aligned title label and a right-aligned value label under
 * the parent. The caller's y then moves down one line, so successive constructions stack rows.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PlayDataLabel.cs
	@brief	プレイ記録の1行(左に項目名、右に値)。作ると y を1行分下げる。
			項目名と書式は表示文字列のキーでも文そのものでもよい(表にない文はそのまま出る)。
			値は書式の {0} {1} {2} に入る。
*/
//------------------------------------------------------------------------------
public class PlayDataLabel
{
	public UILabel mTitleLabel;
	public UILabel mValueLabel;

	public PlayDataLabel(GameObject parent, UIFont font, string name, string title, string format, long value0, long value1, long value2, ref float y, float lineHeight, int depth, Color color, int titleWidth)
	{
		// 板の内側(幅 500 の左右 20 を除く)に左寄せの項目名と右寄せの値を並べる
		const float HALF_WIDTH = 230f;
		// For example, a lineHeight of 36 gives a font size of 30.
		int fontSize = (int)lineHeight - 6;

		mTitleLabel = Util.CreateLabel(name + "Title", parent, font);
		Util.SetLabelInfo(mTitleLabel, Localization.Get(title), depth, new Vector3(-HALF_WIDTH, y, 0f), fontSize, titleWidth, 0, UIWidget.Pivot.Left);
		mTitleLabel.color = color;

		mValueLabel = Util.CreateLabel(name + "Value", parent, font);
		string text = string.Format(Localization.Get(format), value0, value1, value2);
		// The value label is 460 minus titleWidth wide, so title and value together span 460
		// units; a titleWidth of 300 leaves the value 160.
		Util.SetLabelInfo(mValueLabel, text, depth, new Vector3(HALF_WIDTH, y, 0f), fontSize, (int)(HALF_WIDTH * 2f) - titleWidth, 0, UIWidget.Pivot.Right);
		mValueLabel.color = color;

		y -= lineHeight;
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	GlobalLabyrinthEventData.cs
 *	@brief	ラビリンスのイベントの、画面をまたいで持つ値(選んだコース)
 */
//---------------------------------------------------------------------------
public class GlobalLabyrinthEventData
{
	/**	コースを選ぶ所で選んだコース(0 から)	*/
	public short LabyrinthSelectedCourseID = 0;
}

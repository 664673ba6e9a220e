/*
 * Plain record for a past event: its ID, the time it stops being playable (DateTime.MinValue until
 * set), and two flags that start as false.
 */
using System;

//------------------------------------------------------------------------------
/**
	@file	PlayerOldEventData.cs
	@brief	過去のイベント(復刻)の記録: 開いている期限、開いたか、延長の案内を済ませたか
*/
//------------------------------------------------------------------------------
public class PlayerOldEventData
{
	public short EventID;
	/**	遊べる期限	*/
	public DateTime CloseTime = DateTime.MinValue;
	/**	開いたことがあるか	*/
	public bool HasOpened;
	/**	延長の案内を済ませたか	*/
	public bool ExtendedOfferDone;
}

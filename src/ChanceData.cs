//---------------------------------------------------------------------------
/**
 *	@file	ChanceData.cs
 *	@brief	チャンスの設定(ChanceInfo.Data の1件): チャンスの種類の番号と出すかどうか
 */
//---------------------------------------------------------------------------
public class ChanceData
{
	/**	チャンスの種類	*/
	public int Type { get; set; }
	/**	出すか	*/
	public bool IsEnable { get; set; }
}

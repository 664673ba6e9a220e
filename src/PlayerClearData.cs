//---------------------------------------------------------------------------
/**
 *	@file	PlayerClearData.cs
 *	@brief	ステージのクリア記録
 */
//---------------------------------------------------------------------------

public class PlayerClearData : SMJsonData
{
	/**	ステージ番号	*/
	public int StageNo { get; set; }
	/// <summary>
	/// Stars earned on the stage and its best score (HightScore). PlayerEventClearData writes these
	/// plain values to binary before its own fields.
	/// </summary>
	public int GotStars { get; set; }
	public int HightScore { get; set; }

	/**	SMJsonDataConverterのキー	*/
	public override string GetName()
	{
		// The fixed key differs from the class name. PlayerEventClearData does not override it, so
		// event clear records use this same key.
		return "PlayerStageData";
	}
}

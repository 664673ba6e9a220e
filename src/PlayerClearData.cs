//---------------------------------------------------------------------------
/**
 *	@file	PlayerClearData.cs
 *	@brief	ステージのクリア記録
 */
//---------------------------------------------------------------------------

public class PlayerClearData : SMJsonData
{
	public int GotStars { get; set; }
	public int HightScore { get; set; }

	/**	SMJsonDataConverterのキー	*/
	public override string GetName()
	{
		return "PlayerStageData";
	}
}

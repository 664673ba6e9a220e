//---------------------------------------------------------------------------
/**
 *	@file	SMEventBingoMapSetting.cs
 *	@brief	ビンゴイベントのマップ。バイナリは シートの数(int) のみ(ビンゴ以外のイベントでは 0)
 */
//---------------------------------------------------------------------------
public class SMEventBingoMapSetting : SMMapPageSettingBase
{
	/**	ビンゴシートの数	*/
	public int SheetNum = 0;

	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		a_writer.WriteInt(SheetNum);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		SheetNum = a_reader.ReadInt();
	}
}

//------------------------------------------------------------------------------
/**
	@file	Constants.cs
	@brief	ゲームの設定値とファイル名
*/
//------------------------------------------------------------------------------
public class Constants
{
	// アドベンチャーモードの最初のスタミナ
	public const int ADV_FIRST_STAMINA = 10;

	// 端末に保存するファイル(JALTARODataBinaryReader.GetBasePath() の下)
	public const string AUTHKEY_FILE = "authkey.bin";
	public const string UDINFO_FILE = "udinfo.bin";
	public const string USERBEHAVIOR_FILE = "userbehavior.bin";
}

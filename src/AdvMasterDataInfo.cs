//------------------------------------------------------------------------------
/**
	@file	AdvMasterDataInfo.cs
	@brief	サーバーから読むアドベンチャーのマスターテーブル1つ(表の名前と版)
*/
//------------------------------------------------------------------------------
public class AdvMasterDataInfo
{
	public string name;
	public int version;

	/// <summary>
	/// Records a master table's name with its version number.
	/// </summary>
	public AdvMasterDataInfo(string a_name, int a_version)
	{
		name = a_name;
		version = a_version;
	}
}

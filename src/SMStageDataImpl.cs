//---------------------------------------------------------------------------
/**
 *	@file	SMStageDataImpl.cs
 *	@brief	ステージデータ. JsonExtensionでJSONに保存・読み込みする.
 */
//---------------------------------------------------------------------------

public class SMStageDataImpl
{
	public SMStageDataImpl()
	{
		GridData = new SMGridData(0, 0);
	}

	/**	保存形式のバージョン(保存時に書く)	*/
	public int FormatVersion { get; set; }
	/**	盤面(GridDataConverterで変換する)	*/
	public SMGridData GridData { get; set; }

	/**	読み込み後: 盤面が読めなかった時は空の盤面にする	*/
	public virtual void OnLoaded()
	{
		if (GridData == null) {
			GridData = new SMGridData(0, 0);
		}
	}

	/**	保存後の処理(派生クラス用)	*/
	public virtual void OnSaved()
	{
	}
}

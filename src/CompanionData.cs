//---------------------------------------------------------------------------
/**
 *	@file	CompanionData.cs
 *	@brief	パートナー(キャラクター)の表(GameMain.mCompanionData)
 */
//---------------------------------------------------------------------------
public class CompanionData
{
	/**	番号(mCompanionData の添字)	*/
	public int index;
	/**	名前(Localization のキー)	*/
	public string name;
	/**	アイコン名	*/
	public string iconName;
	/**	最大レベル	*/
	public int maxLevel;
	/**	分類(一覧の見出し)	*/
	public int category;
}

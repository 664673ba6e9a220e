using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	AdvSaveData.cs
 *	@brief	アドベンチャーモードの保存データ
 */
//---------------------------------------------------------------------------
public class AdvSaveData
{
	/**	保存したアプリのバージョン	*/
	public short mAdvSaveVersion;
	/**	最後に保存した時のスタミナ	*/
	public int mLastStamina;
	/**	ガシャチケット	*/
	public int mGachaTicket_Normal;
	public int mGachaTicket_Premium;
	public int mGachaTicket_PremiumAuxiliary;
	/**	チャージ経験値	*/
	public int mChargeExp;
	/**	スキルレベルアップアイテム数	*/
	public int mSkillLvUpItemNum;
	/**	クリアしたステージ	*/
	public List<int> mClearStageList = new List<int>();

	/**	クリアしたステージ数	*/
	public int GetStageClearCount()
	{
		return mClearStageList.Count;
	}
}

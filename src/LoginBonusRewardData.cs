//------------------------------------------------------------------------------
/**
	@file	LoginBonusRewardData.cs
	@brief	ログインボーナスでもらえる物一つ
*/
//------------------------------------------------------------------------------
public class LoginBonusRewardData
{
	public int category;	// 物の種類(Def.ITEM_CATEGORY。ACCESSORY なら kind はアクセサリの番号)
	public int kind;		// 種類の中の番号
	public int num;			// 数
}

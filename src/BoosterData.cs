//---------------------------------------------------------------------------
/**
 *	@file	BoosterData.cs
 *	@brief	ブースターの表(GameMain.mBoosterData、添字は Def.BOOSTER_KIND)
 */
//---------------------------------------------------------------------------
public class BoosterData
{
	/**	名前(Localization のキー)	*/
	public string name;
	/**	購入画面のアイコン名	*/
	public string iconBuy;
	/**	使っていない時のアイコン名	*/
	public string iconNameOff;
	/**	おすすめの説明(Localization のキー)	*/
	public string recommendMessage;
	/**	使う時の説明、使えない時の説明(Localization のキー)	*/
	public string useMessage;
	public string useNgMessage;

	/**	表の1行を読む(名前、アイコン2つ、説明3つの順)	*/
	public void deserialize(JALTAROBinaryReader stream)
	{
		// Each ReadUTF takes the next string, so reordering these assignments would shift every
		// field of this row and misalign any rows read after it.
		name = stream.ReadUTF(false);
		iconBuy = stream.ReadUTF(false);
		iconNameOff = stream.ReadUTF(false);
		recommendMessage = stream.ReadUTF(false);
		useMessage = stream.ReadUTF(false);
		useNgMessage = stream.ReadUTF(false);
	}
}

/*
 * Holds a bingo event's map values and writes them as a counted int list followed by a Live2D key,
 * or as a lone zero count when every value is unset. Deserialize accepts any count, fills absent
 * values with 0, and reads the key only after a positive count.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	SMEventBingoMapSetting.cs
 *	@brief	ビンゴイベントのマップ。バイナリは 値の数(int) と値(int)、値が1つ以上あれば続けて
 *			引き直しの Live2D のキー(UTF) の順(ビンゴ以外のイベントでは 0 個で、キーも無い)。
 *			値は シートの数、1つ目のキャラを得るビンゴ数、2つ目のキャラを得るビンゴ数、
 *			コックピットに出すキャラ の順で、無い値は 0
 */
//---------------------------------------------------------------------------
public class SMEventBingoMapSetting : SMMapPageSettingBase
{
	/**	ビンゴシートの数	*/
	public int SheetNum = 0;
	/**	キャラを得るビンゴの数(1つ目、2つ目)	*/
	public int FirstGetBingoNum = 0;
	public int SecondGetBingoNum = 0;
	/**	コックピットに出すキャラ(CompanionData の番号)	*/
	public int EventCockpitCharaID = 0;
	/**	引き直しの時に出す Live2D のキー	*/
	public string ReLotteryLive2d = string.Empty;

	public override void Serialize(JALTAROBinaryWriter a_writer)
	{
		// ビンゴの値が無ければ 0 個
		if (SheetNum == 0 && FirstGetBingoNum == 0 && SecondGetBingoNum == 0 && EventCockpitCharaID == 0 && string.IsNullOrEmpty(ReLotteryLive2d))
		{
			a_writer.WriteInt(0);
			return;
		}
		// Once anything is set the count is always 4, so SheetNum 3 with the rest unset still
		// writes 4, 3, 0, 0, 0 and then an empty key.
		a_writer.WriteInt(4);
		a_writer.WriteInt(SheetNum);
		a_writer.WriteInt(FirstGetBingoNum);
		a_writer.WriteInt(SecondGetBingoNum);
		a_writer.WriteInt(EventCockpitCharaID);
		a_writer.WriteUTF(ReLotteryLive2d, false);
	}

	public override void Deserialize(JALTAROBinaryReader a_reader)
	{
		List<int> values = new List<int>();
		int count = a_reader.ReadInt();
		for (int i = 0; i < count; i++)
		{
			values.Add(a_reader.ReadInt());
		}
		// Values past the fourth are read and dropped, and a count of 2 sets only SheetNum and
		// FirstGetBingoNum.
		SheetNum = (values.Count > 0) ? values[0] : 0;
		FirstGetBingoNum = (values.Count > 1) ? values[1] : 0;
		SecondGetBingoNum = (values.Count > 2) ? values[2] : 0;
		EventCockpitCharaID = (values.Count > 3) ? values[3] : 0;
		ReLotteryLive2d = (count > 0) ? a_reader.ReadUTF(false) : string.Empty;
	}
}

//------------------------------------------------------------------------------
/**
	@file	AdvRewardData.cs
	@brief	アドベンチャーの報酬1件(分類、その中の種類、数)
*/
//------------------------------------------------------------------------------
public class AdvRewardData
{
	/// <summary>
	/// All three are plain public ints with no range checks; quantity counts the item chosen by the
	/// two category fields.
	/// </summary>
	public int category;
	public int sub_category;
	public int quantity;
}

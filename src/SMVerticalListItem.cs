//------------------------------------------------------------------------------
/**
	@file	SMVerticalListItem.cs
	@brief	SMVerticalList に並べる項目のデータの基底
*/
//------------------------------------------------------------------------------
public class SMVerticalListItem : ListItem
{
	/// <summary>
	/// 項目のデータを更新する。派生クラスで必要なものだけ上書きする
	/// </summary>
	public virtual void Update()
	{
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	FriendItem.cs
 *	@brief	フレンド一覧(SMVerticalList)の1行
 */
//---------------------------------------------------------------------------
public class FriendItem : SMVerticalListItem
{
	/**	この行のフレンド	*/
	public MyFriend Info;

	/// <summary>
	/// Wraps a friend in a new list row; nothing checks a_friend, so null is stored as is.
	/// </summary>
	public static FriendItem Make(MyFriend a_friend)
	{
		FriendItem item = new FriendItem();
		item.Info = a_friend;
		return item;
	}
}

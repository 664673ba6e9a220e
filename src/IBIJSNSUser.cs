//---------------------------------------------------------------------------
/**
 *	@file	IBIJSNSUser.cs
 *	@brief	SNS のユーザー情報(GetUserInfo / GetFriends の結果)
 */
//---------------------------------------------------------------------------
public interface IBIJSNSUser
{
	string ID { get; }
	string Name { get; }
	string Gender { get; }
}

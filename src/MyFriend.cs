using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	MyFriend.cs
 *	@brief	ゲーム内フレンド(サーバーの行と、取ってきたアイコン)
 */
//---------------------------------------------------------------------------
public class MyFriend
{
	/**	サーバーから受け取ったフレンドの情報	*/
	public MyFriendData Data { get; set; }

	/**	SNS のプロフィール画像(無ければ null)	*/
	public Texture2D Icon { get; set; }

	public MyFriend()
	{
		Data = new MyFriendData();
	}

	/**	サーバーの行を写す	*/
	public void SetData(MyFriendData a_data)
	{
		// The passed object is kept, not copied, so later changes to a_data show here, and the
		// empty PlayStage list is written into the caller's object too.
		Data = a_data;
		if (Data.PlayStage == null)
		{
			Data.PlayStage = new System.Collections.Generic.List<PlayStageParam>();
		}
	}

	public override string ToString()
	{
		return string.Format("UUID={0} Name={1} Fbid={2} IconID={3}", Data.UUID, Data.Name, Data.Fbid, Data.IconID);
	}
}

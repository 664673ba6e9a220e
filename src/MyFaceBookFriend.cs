//---------------------------------------------------------------------------
/**
 *	@file	MyFaceBookFriend.cs
 *	@brief	SNS(Facebook)の友達で、このゲームを遊んでいるプレイヤー。
 *			UUID、Fbid、IconID は Data の値を読み書きする(サーバーの答えもこの名前で入る)
 */
//---------------------------------------------------------------------------
public class MyFaceBookFriend
{
	/**	プレイヤーの情報	*/
	public MyFriendData Data { get; set; }

	/**	SNS の性別	*/
	public string Gender { get; set; }

	/// <summary>
	/// These forward to Data, so Data must be set; assigning a new Data changes what they return.
	/// </summary>
	public int UUID
	{
		get { return Data.UUID; }
		set { Data.UUID = value; }
	}

	public string Fbid
	{
		get { return Data.Fbid; }
		set { Data.Fbid = value; }
	}

	public int IconID
	{
		get { return Data.IconID; }
		set { Data.IconID = value; }
	}

	public MyFaceBookFriend()
	{
		Data = new MyFriendData();
	}

	/**	Data も別に写した複製	*/
	public MyFaceBookFriend Clone()
	{
		// Data is copied so edits to the clone's Data leave the original alone, but its PlayStage
		// list is still shared.
		MyFaceBookFriend clone = (MyFaceBookFriend)MemberwiseClone();
		clone.Data = Data.Clone();
		return clone;
	}
}

//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSUser.cs
 *	@brief	SNS のユーザー情報(プラグインの応答から作る)
 */
//---------------------------------------------------------------------------
public class BIJSNSUser : IBIJSNSUser
{
	public string ID { get; set; }
	public string Name { get; set; }
	public string Gender { get; set; }

	public override string ToString()
	{
		// Builds a one-line debug string; a null field just appears empty, because string
		// concatenation treats null as empty.
		return "id=" + ID + " name=" + Name + " gender=" + Gender;
	}
}

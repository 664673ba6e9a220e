//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSFacebook.cs
 *	@brief	Facebook。この端末に Facebook のアプリもアカウントも無いので、
 *			ログインしておらず、どの機能も呼び出し元に失敗を返す。
 */
//---------------------------------------------------------------------------
public class BIJSNSFacebook : BIJSNS
{
	public BIJSNSFacebook()
	{
	}

	public override SNS Kind
	{
		get { return SNS.Facebook; }
	}

	public override bool IsEnabled()
	{
		return true;
	}

	/// <summary>
	/// Accepts only the seven listed operations, and only while IsEnabled, which here is always
	/// true. Any other OP_TYPE value, including numbers outside the enum, falls to default and
	/// returns false.
	/// </summary>
	public override bool IsOpEnabled(int type)
	{
		if(!IsEnabled()) {
			return false;
		}
		switch((OP_TYPE)type) {
		case OP_TYPE.CLEARDATA:
		case OP_TYPE.LOGIN:
		case OP_TYPE.LOGOUT:
		case OP_TYPE.GETUSERINFO:
		case OP_TYPE.GETFRIENDS:
		case OP_TYPE.INVITE:
		case OP_TYPE.UPLOADIMAGE:
			return true;
		default:
			return false;
		}
	}
}

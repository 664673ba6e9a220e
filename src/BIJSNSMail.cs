//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSMail.cs
 *	@brief	メール(文面を端末のメールアプリに渡す)。この端末にアプリが無いので失敗を返す。
 */
//---------------------------------------------------------------------------
public class BIJSNSMail : BIJSNS
{
	public BIJSNSMail()
	{
	}

	public override SNS Kind
	{
		get { return SNS.Mail; }
	}

	public override bool IsEnabled()
	{
		return true;
	}

	public override bool IsOpEnabled(int type)
	{
		if(!IsEnabled()) {
			return false;
		}
		switch((OP_TYPE)type) {
		case OP_TYPE.POSTMESSAGE:
		case OP_TYPE.INVITE:
		case OP_TYPE.UPLOADIMAGE:
			return true;
		default:
			return false;
		}
	}
}

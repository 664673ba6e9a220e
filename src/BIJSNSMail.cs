//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSMail.cs
 *	@brief	メール(文面と画像を端末のメールアプリに渡す)。渡している間は次の要求を断る
 */
//---------------------------------------------------------------------------
public class BIJSNSMail : BIJSNSSMS
{
	public BIJSNSMail()
	{
	}

	public override SNS Kind
	{
		get { return SNS.Mail; }
	}

	/// <summary>
	/// Mail supports posting a message, inviting and uploading an image. Other types are rejected,
	/// and so is any type while IsEnabled is false.
	/// </summary>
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

	// 端末のメールアプリに渡す(渡し方と失敗の返し方は SMS と同じ)
	protected override bool InvokeApp(string title, string message, string imageURL)
	{
		// Only the hand-off call differs from the SMS parent; its bool result is returned
		// unchanged to the caller.
		return JALTAROUnity.invokeMailWithMessage(title, message, imageURL);
	}
}

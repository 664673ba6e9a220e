//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSMail.cs
 *	@brief	メール(文面と画像を端末のメールアプリに渡す)。渡している間は次の要求を断る
 */
//---------------------------------------------------------------------------
using System.Collections;

public class BIJSNSMail : BIJSNSAppSwitcher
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

	// 端末のメールアプリに渡す。渡せなければ少し後に失敗を返す
	private void DoPostMessage(OP_TYPE type, IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		if (spawn)
		{
			CallCallback(handler, new Response(Response.FAILURE, "Mail already invoked.", null), userdata);
			return;
		}
		int seqno = PushReq((int)type, handler, userdata);
		if (seqno == INVALID_SEQNO)
		{
			CallCallback(handler, new Response(Response.FAILURE, "Mail not requested", null), userdata);
			return;
		}
		SetSpawn(seqno);
		if (!JALTAROUnity.invokeMailWithMessage(ToSS(postdata.Title), ToSS(postdata.Message), ToSS(postdata.ImageURL)))
		{
			surrogateMonoBehaviour.StartCoroutine(PluginFailed(seqno));
		}
	}

	private IEnumerator PluginFailed(int seqno)
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		SetSpawn(INVALID_SEQNO);
		if (CurrentSeqNo == seqno)
		{
			CurrentRes = new Response(Response.FAILURE, "Mail invoke failed at posting", null);
			ChangeStep(STEP.COMM_RESULT);
		}
	}

	public override void PostMessage(IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		DoPostMessage(OP_TYPE.POSTMESSAGE, postdata, handler, userdata);
	}

	public override void Invite(IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		DoPostMessage(OP_TYPE.INVITE, postdata, handler, userdata);
	}

	public override void UploadImage(IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		DoPostMessage(OP_TYPE.UPLOADIMAGE, postdata, handler, userdata);
	}
}

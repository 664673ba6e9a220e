/*
 * Sends a text through the device's messaging app; invite, post-message and upload-image requests
 * all take one path. A request is refused while spawn is set. Otherwise it is queued with PushReq
 * to get a sequence number, the app switch is marked with SetSpawn when switching is enabled, and
 * the strings go to InvokeApp. A false return is reported half a second later by a coroutine. That
 * coroutine clears spawn and, only if the request is still current, stores a failure response and
 * moves to the result step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BIJSNSSMS : BIJSNSAppSwitcher {
	override public SNS Kind { get { return SNS.SMS; } }

	override public bool IsEnabled() {
		return true;
	}

	override public bool IsOpEnabled(int type) {
		if(!IsEnabled()) { return false; }

		// Only INVITE and POSTMESSAGE report true; any other value, including UPLOADIMAGE and ints
		// with no named member, reaches the default.
		switch((BIJSNS.OP_TYPE)System.Enum.ToObject(typeof(BIJSNS.OP_TYPE), type))
		{
		case BIJSNS.OP_TYPE.INVITE: {
			break;
		}
		case BIJSNS.OP_TYPE.POSTMESSAGE: {
			break;
		}
		default:
			return false;
		}

		return true;
	}

	private IEnumerator BIJSNSSMS_PluginFailed(int seqno, string message, object result) {
		yield return new WaitForSeconds(0.500f);
		SetSpawn(0);
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSSMS.PluginFailed failed: seqno=" + seqno + " current=" + CurrentSeqNo + " message=" + message);
		// Comparing sequence numbers keeps a late failure of an older request from replacing the
		// response of a newer one; spawn is cleared either way.
		if(CurrentSeqNo == seqno) {
			CurrentRes = new BIJSNS.Response(1, message, result);
			ChangeStep(BIJSNS.STEP.COMM_RESULT);
		}
	}

	// Hands the text to the device's app (a subclass hands it to another app)
	protected virtual bool InvokeApp(string title, string message, string imageURL) {
		return JALTAROUnity.invokeSMSWithMessage(title, message, imageURL);
	}

	private void DoPostMessage(BIJSNS.OP_TYPE type, IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSSMS.DoPostMessage: " + type);
		if(spawn) {
			CallCallback(handler, new BIJSNS.Response(1, Kind + " already invoked.", null), userdata);
			return;
		}

		// A zero seqno means PushReq took no request, so the handler gets the failure at once
		// instead of through a later step change.
		int seqno = PushReq((int)type, handler, userdata);
		if(seqno != 0) {
			if(IsEnableSwitching()) { SetSpawn(seqno); }

			string title = BIJSNS.ToSS(postdata.Title);
			string message = BIJSNS.ToSS(postdata.Message);
			string imageURL = BIJSNS.ToSS(postdata.ImageURL);

			BIJSNS.dbg("@@@ SNS @@@ " + message);

			bool ret = InvokeApp(title, message, imageURL);
			BIJSNS.log("SNSInvokeSMSWithMessage: " + ret);
			if(!ret) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSSMS_PluginFailed(seqno, Kind + " invoke failed at posting", null));
			}
		}
		else {
			SetSpawn(0);
			CallCallback(handler, new BIJSNS.Response(1, Kind + " not requested", null), userdata);
		}
	}

	override public void PostMessage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSSMS.PostMessage");
		DoPostMessage(BIJSNS.OP_TYPE.POSTMESSAGE, postdata, handler, userdata);
	}

	override public void UploadImage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSSMS.UploadImage");
		DoPostMessage(BIJSNS.OP_TYPE.UPLOADIMAGE, postdata, handler, userdata);
	}

	override public void Invite(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSSMS.Invite");
		DoPostMessage(BIJSNS.OP_TYPE.INVITE, postdata, handler, userdata);
	}
}

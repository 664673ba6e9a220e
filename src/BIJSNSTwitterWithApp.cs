/*
 * Hands a post to the Twitter app through the native plugin, passing the image URL along with the
 * title and message. PostMessage, UploadImage and Invite repeat the same steps and differ only in
 * the operation type they queue and the failure text. Each refuses while spawn is set, gets a
 * sequence number from PushReq, and marks the switch with SetSpawn when switching is enabled. It
 * then calls the plugin directly. A false return is reported half a second later by a coroutine
 * that clears spawn and, for the current request only, stores the failure and moves to the result
 * step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BIJSNSTwitterWithApp : BIJSNSAppSwitcher {
	override public SNS Kind { get { return SNS.Twitter; } }

	override public bool IsEnabled() {
		return true;
	}

	override public bool IsOpEnabled(int type) {
		if(!IsEnabled()) { return false; }

		// Only INVITE and POSTMESSAGE report true; UPLOADIMAGE and any unnamed value reach the
		// default.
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

	private IEnumerator BIJSNSTwitterWithApp_PluginFailed(int seqno, string message, object result) {
		yield return new WaitForSeconds(0.500f);
		SetSpawn(0);
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitterWithApp.PluginFailed failed: seqno=" + seqno + " current=" + CurrentSeqNo + " message=" + message);
		// Comparing sequence numbers keeps a late failure of an older request from overwriting the
		// response of a newer one.
		if(CurrentSeqNo == seqno) {
			CurrentRes = new BIJSNS.Response(1, message, result);
			ChangeStep(BIJSNS.STEP.COMM_RESULT);
		}
	}

	override public void PostMessage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitterWithApp.PostMessage");

		if(spawn) {
			CallCallback(handler, new BIJSNS.Response(1, "Twitter already invoked.", null), userdata);
			return;
		}

		int type = (int)BIJSNS.OP_TYPE.POSTMESSAGE;
		// A nonzero seqno means the request was queued; zero sends the failure straight to the
		// handler instead.
		int seqno = PushReq(type, handler, userdata);
		if(seqno != 0) {
			if(IsEnableSwitching()) { SetSpawn(seqno); }

			string title = BIJSNS.ToSS(postdata.Title);
			string message = BIJSNS.ToSS(postdata.Message);
			string imageURL = BIJSNS.ToSS(postdata.ImageURL);
			BIJSNS.dbg("@@@ SNS @@@ " + message);

			bool ret = JALTAROUnity.invokeTwitterWithMessage(title, message, imageURL);
			BIJSNS.log("SNSInvokeTwitterWithMessage: " + ret);
			// The failure is known here but delivered through the coroutine, so the result step
			// changes at least half a second after this call returns.
			if(!ret) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSTwitterWithApp_PluginFailed(seqno, "Twitter invoke failed at posting", null));
			}
		}
		else {
			SetSpawn(0);
			CallCallback(handler, new BIJSNS.Response(1, "Twitter not requested", null), userdata);
		}
	}

	override public void UploadImage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitterWithApp.UploadImage");

		if(spawn) {
			CallCallback(handler, new BIJSNS.Response(1, "Twitter already invoked.", null), userdata);
			return;
		}

		int type = (int)BIJSNS.OP_TYPE.UPLOADIMAGE;
		int seqno = PushReq(type, handler, userdata);
		if(seqno != 0) {
			if(IsEnableSwitching()) { SetSpawn(seqno); }

			string title = BIJSNS.ToSS(postdata.Title);
			string message = BIJSNS.ToSS(postdata.Message);
			string imageURL = BIJSNS.ToSS(postdata.ImageURL);
			BIJSNS.dbg("@@@ SNS @@@ " + message);

			bool ret = JALTAROUnity.invokeTwitterWithMessage(title, message, imageURL);
			BIJSNS.log("SNSInvokeTwitterWithMessage: " + ret);
			if(!ret) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSTwitterWithApp_PluginFailed(seqno, "Twitter invoke failed at posting", null));
			}
		}
		else {
			SetSpawn(0);
			CallCallback(handler, new BIJSNS.Response(1, "Twitter not requested", null), userdata);
		}
	}

	override public void Invite(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitterWithApp.Invite");

		if(spawn) {
			CallCallback(handler, new BIJSNS.Response(1, "Twitter already invoked.", null), userdata);
			return;
		}

		int type = (int)BIJSNS.OP_TYPE.INVITE;
		int seqno = PushReq(type, handler, userdata);
		if(seqno != 0) {
			if(IsEnableSwitching()) { SetSpawn(seqno); }

			string title = BIJSNS.ToSS(postdata.Title);
			string message = BIJSNS.ToSS(postdata.Message);
			string imageURL = BIJSNS.ToSS(postdata.ImageURL);
			BIJSNS.dbg("@@@ SNS @@@ " + message);

			// Same call as in PostMessage; only the failure text differs, naming inviting instead
			// of posting.
			bool ret = JALTAROUnity.invokeTwitterWithMessage(title, message, imageURL);
			BIJSNS.log("SNSInvokeTwitterWithMessage: " + ret);
			if(!ret) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSTwitterWithApp_PluginFailed(seqno, "Twitter invoke failed at inviting", null));
			}
		}
		else {
			SetSpawn(0);
			CallCallback(handler, new BIJSNS.Response(1, "Twitter not requested", null), userdata);
		}
	}
}

/*
 * Posts to Twitter through the native plugin for post-message, invite and upload-image requests.
 * Each entry point goes through DoPostMessage, which refuses while spawn is set and queues the
 * request with PushReq. When switching is enabled it records spawn, backtogame and spawnSeqNo
 * itself, then starts a coroutine. The coroutine waits half a second, joins the message with the
 * link and calls the plugin without an image. On a false return it stores a failure response for
 * the current sequence number and clears spawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BIJSNSTwitter : BIJSNSAppSwitcher {
	private const float ATTACHEMENT_RESIZE_SCALE = 0.5f;

	override public SNS Kind { get { return SNS.Twitter; } }

	override public bool IsEnabled() {
		return true;
	}

	override public bool IsOpEnabled(int type) {
		if(!IsEnabled()) { return false; }

		BIJSNS.OP_TYPE _type = BIJSNS.OP_TYPE.NONE;
		try {
			_type = (BIJSNS.OP_TYPE)System.Enum.ToObject(typeof(BIJSNS.OP_TYPE), type);
		}
		catch (Exception) {
			return false;
		}

		switch(_type) {
		case BIJSNS.OP_TYPE.POSTMESSAGE: {
			break;
		}
		case BIJSNS.OP_TYPE.INVITE: {
			break;
		}
		case BIJSNS.OP_TYPE.UPLOADIMAGE: {
			break;
		}
		default:
			return false;
		}

		return true;
	}

	private IEnumerator BIJSNSTwitter_CommonProcess_Coroutine(bool withUI, int seqno, IBIJSNSPostData _data, BIJSNS.Handler handler, object userdata, float scale) {

		yield return new WaitForSeconds(0.500f);

		string title = BIJSNS.ToSS(_data.Title);
		// The link goes on its own line after the text, and only when LinkURL is not null or
		// empty; with an empty LinkURL the message is just the converted Message text.
		string message = BIJSNS.ToSS(_data.Message) + (string.IsNullOrEmpty(_data.LinkURL) ? string.Empty : "\n" + BIJSNS.ToSS(_data.LinkURL));
		BIJSNS.dbg("@@@ SNS @@@ " + message);

		bool ret = false;

		ret = JALTAROUnity.invokeTwitterWithMessage(title, message, string.Empty);
		BIJSNS.dbg("@@@ SNS @@@ SNSInvokeTwitterWithMessageAndImage: " + ret);
		if(!ret) {
			// The check keeps a failure from an older request from overwriting a newer request's
			// response; spawn is cleared whether or not it matches.
			if(CurrentSeqNo == seqno) {
				CurrentRes = new BIJSNS.Response(1, "Twitter did not invoked", null);
				ChangeStep(BIJSNS.STEP.COMM_RESULT);
			}
			SetSpawn(0);
		}
	}

	private void DoPostMessage(bool withUI, BIJSNS.OP_TYPE type, IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitter.DoPostMessage: " + type);
		if(spawn) {
			CallCallback(handler, new BIJSNS.Response(1, "Twitter must logged in", null), userdata);
			return;
		}

		// A zero seqno means nothing was queued, so the handler is answered directly and no
		// coroutine starts.
		int seqno = PushReq((int)type, handler, userdata);
		if(seqno != 0) {
			if(IsEnableSwitching()) {
				spawn = true;
				backtogame = false;
				spawnSeqNo = seqno;
			}

			surrogateMonoBehaviour.StartCoroutine(BIJSNSTwitter_CommonProcess_Coroutine(withUI, seqno, postdata, handler, userdata, ATTACHEMENT_RESIZE_SCALE));
		}
		else {
			SetSpawn(0);
			CallCallback(handler, new BIJSNS.Response(1, "Twitter not requested", null), userdata);
		}
	}

	override public void PostMessage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitter.PostMessage");
		DoPostMessage(true, BIJSNS.OP_TYPE.POSTMESSAGE, postdata, handler, userdata);
	}

	override public void UploadImage(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitter.UploadImage");
		DoPostMessage(false, BIJSNS.OP_TYPE.UPLOADIMAGE, postdata, handler, userdata);
	}

	override public void Invite(IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSTwitter.Invite");
		DoPostMessage(true, BIJSNS.OP_TYPE.INVITE, postdata, handler, userdata);
	}
}

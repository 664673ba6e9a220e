/*
 * Maps the SNS operations onto GPGSPlugin.PluginIF calls for Google Play Game Services. ClearData,
 * Logout, UnlockAchievement and IncrementAchievement call the plugin and answer at once through
 * CallCallback. Login, GetUserInfo and ShowAchievements first queue a request with PushReq to get
 * a sequence number, then wait for plugin events that the parent class's event callback turns into
 * ReplyEvent calls. When the plugin refuses an asynchronous call up front, the failure enters the
 * same request pipeline by setting CurrentRes and switching to STEP.COMM_RESULT. That only happens
 * while CurrentSeqNo still equals that request's number.
 */
using UnityEngine;
using System;
using System.Collections;

public class BIJSNSGPGSMobile : BIJSNSGooglePlayGameServices
{
	public BIJSNSGPGSMobile()
	{
	}

	/// <summary>
	/// Returns false for every type while IsEnabled is false. An int that matches none of the
	/// listed cases falls to default and also gives false.
	/// </summary>
	public override bool IsOpEnabled(int type)
	{
		if(!IsEnabled()) {
			return false;
		}
		OP_TYPE opType = OP_TYPE.NONE;
		try {
			opType = (OP_TYPE)Enum.ToObject(typeof(OP_TYPE), type);
		}
		catch(Exception e) {
			return false;
		}
		switch(opType) {
			//list function
		case OP_TYPE.CLEARDATA:
		case OP_TYPE.LOGIN:
		case OP_TYPE.LOGOUT:
		case OP_TYPE.GETUSERINFO:
		case OP_TYPE.UNLOCKACHIEVEMENT:
		case OP_TYPE.INCREMENTACHIEVEMENT:
		case OP_TYPE.SHOWACHIEVEMENTS:
			return true;
		default:
			return false;
		}
	}

	public override bool IsLogined()
	{
		return GPGSPlugin.PluginIF.isSignedIn();
	}

	public override void ClearData(Handler handler, object userdata)
	{
		dbg("@@@ SNS @@@ BIJSNSGPGSMobile.ClearData");
		bool result = GPGSPlugin.PluginIF.resetAchievementAll();
		if(result) {
			CallCallback(handler, new Response(Response.SUCCESS, String.Empty), userdata);
		}
		else {
			CallCallback(handler, new Response(Response.FAILURE, "Google Play Game Services failed to clear data"), userdata);
		}
	}
	public override void Login(Handler handler, object userdata)
	{
		// A session that is already signed in is answered with success, and no request is queued.
		if(IsLogined()) {
			CallCallback(handler, new Response(Response.SUCCESS, "Google Play Game Services already logged in"), userdata);
			return;
		}
		int type = (int)OP_TYPE.LOGIN;
		// INVALID_SEQNO means the request was not queued, so no event will ever complete it and
		// the caller gets a failure at once.
		int seqno = PushReq(type, handler, userdata);
		if(seqno != INVALID_SEQNO) {
			// The spawn fields tie a coming app switch to this sequence number; with switching off
			// they keep their previous values.
			if(IsEnableSwitching()) {
				this.spawn = true;
				this.backtogame = false;
				this.spawnSeqNo = seqno;
			}
			// The outcome arrives later as an authentication event, which the callback class
			// forwards to ReplyEvent under this seqno.
			GPGSPlugin.PluginIF.authenticate();
		}
		else {
			CallCallback(handler, new Response(Response.FAILURE, "Google Play Game Services not requested"), userdata);
		}
	}

	public override void Logout(Handler handler, object userdata)
	{
		if(!IsLogined()) {
			CallCallback(handler, new Response(Response.SUCCESS, "Google Play Game Services already logged out"), userdata);
			return;
		}

		// The signOut call gives nothing to check, so success is always reported once a session
		// existed.
		GPGSPlugin.PluginIF.signOut();
		CallCallback(handler, new Response(Response.SUCCESS, String.Empty), userdata);
	}

	private bool CheckNoLogined()
	{
		if(!IsLogined())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Waits 0.5 seconds, then finishes request seqno with a failure. If another request has become
	/// current in the meantime, nothing is written, so that request's result is not overwritten.
	/// </summary>
	private IEnumerator BIJSNSGPGSMobile_PluginFailed(int seqno, string message, object result)
	{
		yield return new WaitForSeconds(0.5f);
		if(this.CurrentSeqNo == seqno) {
			CurrentRes = new Response(Response.FAILURE, message, result);
			ChangeStep(STEP.COMM_RESULT);
		}
	}

	public override void GetUserInfo(string userId, Handler handler, object userdata)
	{
		if(CheckNoLogined())
		{
			CallCallback(handler, new Response(Response.FAILURE, "Google Play Game Services must logged in"), userdata);
			return;
		}
		int type = (int)OP_TYPE.GETUSERINFO;
		int seqno = PushReq(type, handler, userdata);
		if(seqno != INVALID_SEQNO) {
			// A false return means no load-player event is expected, so the failure is injected
			// through the coroutine instead.
			bool res = GPGSPlugin.PluginIF.loadPlayer(userId);
			if(!res) {
			  	surrogateMonoBehaviour.StartCoroutine(BIJSNSGPGSMobile_PluginFailed(seqno, "Google+ load person failed: " + userId, null));
			}
		}
		else {
			CallCallback(handler, new Response(Response.FAILURE, "Google+ not requested"), userdata);
		}
	}

	public override void UnlockAchievement(string id, Handler handler, object userdata)
	{
		dbg("@@@ SNS @@@ BIJSNSGPGSMobile.UnlockArchivement");
		bool res = false;

		// Unlocking does not check the login state; the achievement id is returned as the payload
		// on success.
		res = GPGSPlugin.PluginIF.unlockAchievement(id);
		if(res) {
			CallCallback(handler, new Response(Response.SUCCESS, String.Empty, id), userdata);
		}
		else {
			CallCallback(handler, new Response(Response.FAILURE, "Google+ failed unlock achievement: " + id), userdata);
		}
	}

	public override void IncrementAchievement(string id, int step, Handler handler, object userdata)
	{
		dbg("@@@ SNS @@@ BIJSNSGPGSMobile.IncrementAchievement");
		bool res = false;

		res = GPGSPlugin.PluginIF.incrementAchievement(id, step);
		if(res) {
			CallCallback(handler, new Response(Response.SUCCESS, String.Empty, id), userdata);
		}
		else {
			CallCallback(handler, new Response(Response.FAILURE, "Google Play Game Services failed increment achievement: " + id), userdata);
		}
	}

	public override void ShowAchievements(Handler handler, object userdata)
	{
		if(CheckNoLogined())
		{
			CallCallback(handler, new Response(Response.FAILURE, "Google Play Game Services must logged in"), userdata);
			return;
		}
		int type = (int)OP_TYPE.SHOWACHIEVEMENTS;
		int seqno = PushReq(type, handler, userdata);
		if(seqno != INVALID_SEQNO) {
			if(IsEnableSwitching()) {
				this.spawn = true;
				this.backtogame = false;
				this.spawnSeqNo = seqno;
			}
			
			// When the plugin cannot open the UI, the request is finished here, without waiting
			// for an event, but only if it is still the current one.
			bool res = GPGSPlugin.PluginIF.showAchievements();
			if(!res) {
				if(this.CurrentSeqNo == seqno) {
					CurrentRes = new Response(Response.SUCCESS, "Google Play Game Services failed to invoke achievements.");
					ChangeStep(STEP.COMM_RESULT);
				}
			}
		}
		else {
			CallCallback(handler, new Response(Response.FAILURE, "Google Play Game Services not requested"), userdata);
		}
	}
}

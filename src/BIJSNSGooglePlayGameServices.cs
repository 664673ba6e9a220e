/*
 * Google Play Game Services layer on top of BIJSNSAppSwitcher: it reports its SNS kind, is always
 * enabled and passes Init and Term to the base. CreateEventCallback builds one callback object per
 * sequence number. Its Register subscribes the handlers to the static GooglePlayGameServiceIF
 * events, and Unregister removes the same set. Each handler turns an event into a Response and
 * passes it to Parent.ReplyEvent with its SeqNo, which is how queued Login, GetUserInfo and
 * ShowAchievements requests get their results. OnBackToGameResult builds the result when the
 * player returns from an app switch.
 */
using UnityEngine;
using System;
using System.Collections;

public class BIJSNSGooglePlayGameServices : BIJSNSAppSwitcher
{
	public BIJSNSGooglePlayGameServices()
	{
	}

	public override SNS Kind {
		get { return SNS.GooglePlayGameServices; }
	}

	public override bool IsEnabled() {
		return true;
	}

	/// <summary>
	/// The result is base.Init's, unchanged; the timing values have no effect on it.
	/// </summary>
	public override bool Init(GameObject go, MonoBehaviour mb)
	{
		float now = Time.realtimeSinceStartup;

		bool bRet = base.Init(go, mb);

		float dur = Time.realtimeSinceStartup-now;

		return bRet;
	}
	
	public override void Term()
	{
		base.Term();
	}
	
	/// <summary>
	/// Only LOGIN depends on the state after returning: success if signed in by then, failure
	/// otherwise. Every other request type reports success.
	/// </summary>
	protected override Response OnBackToGameResult(Request req)
	{
		Response res = null;
		if(req.type == (int)OP_TYPE.LOGIN) {
			if(IsLogined()) {
				res = new Response(Response.SUCCESS, "Back to game");
			}
			else {
				res = new Response(Response.FAILURE, "Back to game");
			}
		}
		else {
			res = new Response(Response.SUCCESS, "Back to game");
		}
		return res;
	}

	public override IEventCallback CreateEventCallback(int seqno)
	{
		BIJSNSGooglePlayGameServicesCallback call = new BIJSNSGooglePlayGameServicesCallback(this, seqno);
		return (IEventCallback)call;
	}

	//--------------
	// EventCallback
	public class BIJSNSGooglePlayGameServicesCallback : BIJSNSEventCallback
	{
		public BIJSNSGooglePlayGameServicesCallback(BIJSNS _sns, int seqno)
			: base(_sns, seqno)
		{
		}

		/// <summary>
		/// Each += here must have a matching -= in Unregister; the events are static, so a
		/// left-over handler would keep replying under an old SeqNo.
		/// </summary>
		public override void Register()
		{
			GooglePlayGameServiceIF.authenticationSucceededEvent					+= OnLoginSucceed;
			GooglePlayGameServiceIF.authenticationFailedEvent						+= OnLoginFailed;
			GooglePlayGameServiceIF.loadPlayerSucceededEvent						+= OnLoadPlayerSucceed;
			GooglePlayGameServiceIF.loadPlayerFailedEvent							+= OnLoadPlayerFailed;
			GooglePlayGameServiceIF.showAchievementsSucceededEvent					+= OnShowAchievementsSucceeded;
			GooglePlayGameServiceIF.showAchievementsFailedEvent						+= OnShowArchivementsFailed;

			base.Register();
		}

		public override void Unregister()
		{
			GooglePlayGameServiceIF.authenticationSucceededEvent					-= OnLoginSucceed;
			GooglePlayGameServiceIF.authenticationFailedEvent						-= OnLoginFailed;
			GooglePlayGameServiceIF.loadPlayerSucceededEvent						-= OnLoadPlayerSucceed;
			GooglePlayGameServiceIF.loadPlayerFailedEvent							-= OnLoadPlayerFailed;
			GooglePlayGameServiceIF.showAchievementsSucceededEvent					-= OnShowAchievementsSucceeded;
			GooglePlayGameServiceIF.showAchievementsFailedEvent						-= OnShowArchivementsFailed;

			base.Unregister();
		}

		/// <summary>
		/// Null gives "(null)"; if MiniJSON cannot encode the object, its ToString text is used
		/// instead.
		/// </summary>
		private static string ToJsonStr(object o)
		{
			if(o == null) {
				return "(null)";
			}
			string json = String.Empty;
			try {
				json = MiniJSON.jsonEncode(o).ToString();
			}
			catch(Exception e) {
				json = o.ToString();
			}
			return json;
		}

		protected virtual void OnLoginSucceed(string result)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, String.Empty, result));
		}
		
		protected virtual void OnLoginFailed(string error)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, String.Empty, error));
		}
		
		/// <summary>
		/// A result that is not a Hashtable becomes null through the as cast, and ContainsKey then
		/// throws. That exception, like a missing or empty "id", is caught and reported as a
		/// failure carrying the raw result; for example {"name":"A"} fails with "no id".
		/// </summary>
		protected virtual void OnLoadPlayerSucceed(object result)
		{
			IBIJSNSUser user = null;
			try {
				Hashtable o = result as Hashtable;
				BIJSNSUser u = new BIJSNSUser();
				if(o.ContainsKey("id")) {
					u.ID = ToSS(o["id"]);
				}
				if(o.ContainsKey("name")) {
					u.Name = ToSS(o["name"]);
				}
				if(o.ContainsKey("gender")) {
					u.Gender = ToSS(o["gender"]);
				}
				if(String.IsNullOrEmpty(u.ID)) {
					throw new Exception("no id");
				}
				user = u;
			}
			catch(Exception e) {
				Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, "Google Play Game Services get user info response error: " + e.ToString(), result));
				return;
			}
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, String.Empty, user));
		}
		
		protected virtual void OnLoadPlayerFailed(string error)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, String.Empty, error));
		}

		/// <summary>
		/// The optional "logout" value is parsed with bool.Parse, so "True" sets Logout. Unparsable
		/// text such as "yes", or a result that is not a Hashtable, falls back to
		/// BIJSNSLogout(false), and the reply is still a success.
		/// </summary>
		protected virtual void OnShowAchievementsSucceeded(object result)
		{
			IBIJSNSLogout lo = null;
			try {
				Hashtable o = result as Hashtable;
				BIJSNSLogout l = new BIJSNSLogout(false);
				if(o.ContainsKey("logout")) {
					l.Logout = bool.Parse(ToSS(o["logout"]));
				}
				lo = l;
			}
			catch(Exception e) {
				lo = new BIJSNSLogout(false);
			}
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, String.Empty, lo));
		}
		
		/// <summary>
		/// The raw error object is passed through as the payload.
		/// </summary>
		protected virtual void OnShowArchivementsFailed(object error)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, String.Empty, error));
		}
	}
}

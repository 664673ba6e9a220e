/*
 * Google+ layer on top of BIJSNSAppSwitcher with the same per-request callback pattern as the Play
 * Games class. It also keeps a cache of user image URLs shared by all instances. Init subscribes
 * OnGetUserImageURL to GooglePlusIF.getUserImageURLEvent, which stores each URL under its user id;
 * Term removes that subscription. Derived code reads the cache with GetUserImageURL. The nested
 * callback class turns authentication, person, visible-people and interactive-post events into
 * Responses for Parent.ReplyEvent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BIJSNSGooglePlus : BIJSNSAppSwitcher
{
	/// <summary>
	/// Static, so one cache is shared by every instance; a later event for the same user id
	/// replaces the stored URL.
	/// </summary>
	private static readonly Dictionary<string, string> USER_IMAGE_URL = new Dictionary<string, string>();
	/// <summary>
	/// Every read, write and removal of USER_IMAGE_URL happens inside a lock on this object.
	/// </summary>
	private static object LOCK_URL = new object();

	public BIJSNSGooglePlus()
	{
	}

	public override SNS Kind {
		get { return SNS.GooglePlus; }
	}

	public override bool IsEnabled() {
		return true;
	}

	public override bool Init(GameObject go, MonoBehaviour mb)
	{
		float now = Time.realtimeSinceStartup;

		bool bRet = base.Init(go, mb);

		// Term must remove this handler; the event is static, so it would otherwise keep this
		// instance referenced and keep filling the cache.
		GooglePlusIF.getUserImageURLEvent														+= OnGetUserImageURL;
		
		float dur = Time.realtimeSinceStartup-now;

		return bRet;
	}
	
	public override void Term()
	{
		GooglePlusIF.getUserImageURLEvent														-= OnGetUserImageURL;

		base.Term();
	}

	protected bool GetUserImageURL(string userid, out string url)
	{
		return GetUserImageURL(userid, out url, false);
	}

	/// <summary>
	/// Null userid returns false with url null. When the id is cached, url is set; with afterRemove
	/// the entry is also deleted and Remove's true is returned. A second call for the same id then
	/// returns false with url null, because TryGetValue sets url to null when the key is missing.
	/// </summary>
	protected bool GetUserImageURL(string userid, out string url, bool afterRemove)
	{
		url = null;
		if(userid == null) {
			return false;
		}
		lock(LOCK_URL) {
			if(USER_IMAGE_URL.TryGetValue(userid, out url)) {
				if(afterRemove) {
					return USER_IMAGE_URL.Remove(userid);
				}
				return true;
			}
		}
		return false;
	}
	
	protected virtual void OnGetUserImageURL(string userid, string url)
	{
		lock(LOCK_URL) {
			// The indexer adds or replaces; a null userid makes Dictionary throw
			// ArgumentNullException.
			USER_IMAGE_URL[userid] = url;
		}
	}
	
	/// <summary>
	/// LOGIN succeeds only if signed in on return; every other request type reports success.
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
		BIJSNSGooglePlusCallback call = new BIJSNSGooglePlusCallback(this, seqno);
		return (IEventCallback)call;
	}

	//--------------
	// EventCallback
	public class BIJSNSGooglePlusCallback : BIJSNSEventCallback
	{
		public BIJSNSGooglePlusCallback(BIJSNS _sns, int seqno)
			: base(_sns, seqno)
		{
		}

		/// <summary>
		/// Every += here is matched by a -= in Unregister, because the events are static and
		/// outlive this per-request callback.
		/// </summary>
		public override void Register()
		{
			GooglePlusIF.authenticationSucceededEvent					+= OnLoginSucceed;
			GooglePlusIF.authenticationFailedEvent						+= OnLoginFailed;
			GooglePlusIF.loadPersonSucceededEvent						+= OnLoadPersonSucceed;
			GooglePlusIF.loadPersonFailedEvent							+= OnLoadPersonFailed;
			GooglePlusIF.loadVisiblePeopleSucceededEvent				+= OnLoadVisiblePeopleSucceed;
			GooglePlusIF.loadVisiblePeopleFailedEvent					+= OnLoadVisiblePeopleFailed;
			GooglePlusIF.interactivePostSucceededEvent					+= OnInteractivePostSucceeded;
			GooglePlusIF.interactivePostFailedEvent						+= OnInteractivePostFailed;
			
			base.Register();
		}

		public override void Unregister()
		{
			GooglePlusIF.authenticationSucceededEvent					-= OnLoginSucceed;
			GooglePlusIF.authenticationFailedEvent						-= OnLoginFailed;
			GooglePlusIF.loadPersonSucceededEvent						-= OnLoadPersonSucceed;
			GooglePlusIF.loadPersonFailedEvent							-= OnLoadPersonFailed;
			GooglePlusIF.loadVisiblePeopleSucceededEvent				-= OnLoadVisiblePeopleSucceed;
			GooglePlusIF.loadVisiblePeopleFailedEvent					-= OnLoadVisiblePeopleFailed;
			GooglePlusIF.interactivePostSucceededEvent					-= OnInteractivePostSucceeded;
			GooglePlusIF.interactivePostFailedEvent						-= OnInteractivePostFailed;

			base.Unregister();
		}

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
		/// A result that is not a Hashtable, or a missing or empty "id", throws inside the try and
		/// is sent as a failure carrying the raw result.
		/// </summary>
		protected virtual void OnLoadPersonSucceed(object result)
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
				Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, "Google+ get user info response error: " + e.ToString(), result));
				return;
			}
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, String.Empty, user));
		}
		
		protected virtual void OnLoadPersonFailed(string error)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, String.Empty, error));
		}

		/// <summary>
		/// Builds a user from each entry in the "data" list. Entries without an id are skipped, and
		/// a missing or empty list gives success with no users. For data [{"id":"1"},{"name":"x"}]
		/// the list holds one user. An entry that is not a Hashtable throws, and the whole reply
		/// becomes a failure.
		/// </summary>
		protected virtual void OnLoadVisiblePeopleSucceed(object result)
		{
			List<IBIJSNSUser> users = new List<IBIJSNSUser>();
			try {
				Hashtable o = result as Hashtable;
				if(o.ContainsKey("data")) {
					ArrayList os = o["data"] as ArrayList;
					if(os != null && os.Count > 0) {
						for(int i=0; i<os.Count; i++) {
							Hashtable oo = os[i] as Hashtable;
							BIJSNSUser u = new BIJSNSUser();
							if(oo.ContainsKey("id")) {
								u.ID = ToSS(oo["id"]);
							}
							if(oo.ContainsKey("name")) {
								u.Name = ToSS(oo["name"]);
							}
							if(oo.ContainsKey("gender")) {
								u.Gender = ToSS(oo["gender"]);
							}
							if(String.IsNullOrEmpty(u.ID)) {
								continue;
							}
							users.Add(u);
						}
					}
				}
			}
			catch(Exception e) {
				Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, "Google+ get friends response error: " + e.ToString(), result));
				return;
			}
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, String.Empty, users));
		}
		
		protected virtual void OnLoadVisiblePeopleFailed(string error)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, String.Empty, error));
		}
		
		/// <summary>
		/// The post result object is passed through unchanged as the payload.
		/// </summary>
		protected virtual void OnInteractivePostSucceeded(object result)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, String.Empty, result));
		}
		
		/// <summary>
		/// The raw error object is passed through as the payload.
		/// </summary>
		protected virtual void OnInteractivePostFailed(object error)
		{
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILURE, String.Empty, error));
		}
	}
}

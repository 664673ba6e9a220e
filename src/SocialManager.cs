/*
 * Keeps one service object per SNS kind in a dictionary and forwards lifecycle calls to each of
 * them. Awake fills the dictionary through Init. Unity's Start and Update messages fan out to
 * every non-null entry. Pausing suspends the services and returning resumes them. OnDestroy stops
 * them, and OnApplicationQuit terminates and empties them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialManager : MonoBehaviour
{
	/// <summary>
	/// Filled only by Init and emptied by Term; every loop below skips null values.
	/// </summary>
	private Dictionary<SNS, BIJSNS> mSNS			= new Dictionary<SNS, BIJSNS>();

	/** インスタンス. */
	private static object		mInstanceLock		= new object();
	private static SocialManager mInstance			= null;

	/**
	 * インスタンス取得.
	 */
	public static SocialManager Instance
	{
		get
		{
			lock(mInstanceLock)
			{
				// Found once by looking up the GameObject named "Network"; later calls return the
				// cached component.
				if(mInstance == null)
				{
					GameObject go = GameObject.Find("Network");
					mInstance = (SocialManager)go.GetComponent(typeof(SocialManager));
				}

				return mInstance;
			}
		}
	}

	//=====================================================
	// MonoBehaviourイベント.

	private void Awake()
	{
		// android側でライフサイクルイベントに追加され、invoke先のメソッドはMonoBehaviourイベントで呼ばれるので
		// awakeで初期化しとく.
		this.Init(	this.gameObject,
					this );
	}

	/**
	 * 破棄.
	 */
	private void OnDestroy()
	{
		this.Stop();
	}

	private void OnApplicationQuit()
	{
		this.Term();
	}
	
	/**
	 *	一時停止.
	 */
	private void OnApplicationPause( bool pauseStatus)
	{
		// True means the app is going to the background.
		if( pauseStatus)
		{
			this.OnSuspned();
		}
		else
		{
			this.OnResume();
		}
	}


	//=========================================================
	public int Count
	{
		get{return this.mSNS.Count;}
	}

	//=========================================================
	public BIJSNS this[ SNS _kind]
	{
		get
		{
			BIJSNS	result	= null;

			// An unregistered kind, including any kind asked for after Term, yields a fresh
			// BIJSNSNone instead of null, so callers need no null check.
			if(	this.mSNS.TryGetValue( _kind, out result) || (result != null))
			{
				return result;
			}
			
			return new	BIJSNSNone();
		}
	}

	//=========================================================
	public void Init(	GameObject		go,
						MonoBehaviour	mb)
	{
		var start = Time.realtimeSinceStartup;
		
		// Terminating first means a second Init tears down and replaces the earlier services
		// instead of leaving them running.
		this.Term();
		
		if(go != null)
		{
			// Keeps the passed object, and the services set up on it, alive across scene loads.
			Object.DontDestroyOnLoad(	go);
		}
		
		//============
		mSNS[ SNS.Facebook]					= new BIJSNSFacebook();
		mSNS[ SNS.GooglePlus]				= new BIJSNSGooglePlusAndroid();
		mSNS[ SNS.LINE]						= new BIJSNSLINE();
		mSNS[ SNS.Twitter]					= new BIJSNSTwitter();
		mSNS[ SNS.Instagram]				= new BIJSNSInstagram();
		mSNS[ SNS.SMS]						= new BIJSNSSMS();
		mSNS[ SNS.Mail]						= new BIJSNSMail();
		mSNS[ SNS.GooglePlayGameServices]	= new BIJSNSGPGSAndroid();

		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var bijsns	= v.Value;
			if(bijsns == null)
			{
				continue;
			}
			
			// Each service gets the same GameObject and MonoBehaviour; from Awake both are this
			// component and its object.
			bijsns.Init(	go,
							mb);
		}
		
		//========================
		var	time = Time.realtimeSinceStartup - start;
	}

	/**
	 * セットアップ.
	 */
	public void OnSetup()
	{
		// 一時停止しから復帰すると、
		// OnResumeイベントが呼ばれないため.
		this.OnResume();
	}

	public void Term()
	{
		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var	bijsns = v.Value;
			
			if(bijsns == null)
			{
				continue;
			}
			
			bijsns.Term();
		}

		// After clearing, Count is 0 and the loops below do nothing until Init runs again.
		mSNS.Clear();
	}

	public void Update()
	{
		// Unity calls this public Update every frame, so each service is ticked once per frame.
		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var	bijsns = v.Value;
			
			if(bijsns == null)
			{
				continue;
			}
			
			bijsns.Update();
		}
	}

	//=================================================
	public bool IsNetworking
	{
		get
		{
			foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
			{
				var	bijsns = v.Value;
				
				if(bijsns == null)
				{
					continue;
				}
				
				// Returns true as soon as one service reports traffic; an empty dictionary gives
				// false.
				if(bijsns.IsNetworking == true)
				{
					return true;
				}
			}

			return false;
		}
	}

	/**
	 * 開始.
	 */
	public void Start()
	{
		// Unity calls Start once before the first Update, after Awake has filled the dictionary.
		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var	bijsns = v.Value;
			
			if(bijsns == null)
			{
				continue;
			}
			
			bijsns.Start();
		}
	}

	/**
	 * 停止.
	 */
	public void Stop()
	{
		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var	bijsns = v.Value;
			
			if(bijsns == null)
			{
				continue;
			}
			
			bijsns.Stop();
		}
	}

	public void OnResume()
	{
		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var	bijsns = v.Value;
			
			if(bijsns == null)
			{
				continue;
			}
			
			bijsns.OnResume();
		}
	}

	public void OnSuspned()
	{
		foreach(KeyValuePair<SNS, BIJSNS> v in mSNS)
		{
			var	bijsns = v.Value;
			
			if(bijsns == null)
			{
				continue;
			}
			
			bijsns.OnSuspned();
		}
	}
}

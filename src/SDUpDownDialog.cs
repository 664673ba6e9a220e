/*
 * Shows a translucent full-screen panel with a framed icon and a number label that counts from
 * srcNum toward distNum, playing a short icon animation for each step. Make creates the object and
 * stores the target position and both numbers. Start then builds the sprites and label, and Update
 * runs a state machine that steps the value, animates each step, and finally sets endAnimed. A
 * click on the panel sets a flag that makes the running step jump straight to distNum. The
 * tick-wait helpers share duration and waittime as the timer for each phase.
 */
using UnityEngine;

public class SDUpDownDialog : MonoBehaviour {

	protected GameMain		mGame;

	protected float mAfterCloseWaitTimer;

	/// <summary>
	/// Update state: 0 initialises, 65536 picks the next step, 65536+4096 animates it, 65536+8192
	/// and 65536+8192+4096 finish, and 65536+8192+4096+2048 is idle.
	/// </summary>
	int gamestate;

	protected int mBaseDepth					= 60;


	// 価格の後ろに表示
	public UILabel mLabel;

	// バナーの背景フレーム
	public UISprite mFrame;

	// バナーの背景画像
	public UISprite mIcon;

	// アップダウン
	public UISprite mUDIcon;

	public float baseAngle;
	public float tgAngle;

	public int srcNum;
	public int distNum;

	protected float waittime;
	protected float duration;

	public Vector3  mTgPos     = Vector3.zero;

	public Color baseColor = Color.clear;
	public Color tgColor = Color.clear;

	public Vector3  basePos     = Vector3.zero;
	public Vector3  tgPos       = Vector3.zero;

	protected float lastTime = 0;

	public UISprite mFilter;

	public SsSprite mSheetAnime;

	protected bool click;
	public bool endAnimed;

	protected bool animeReverce;

	/// <summary>
	///  現在表示値
	/// </summary>

	protected int displayNum;

	/// <summary>
	/// Fields set here must be in place before Start, because BuildDialog reads mTgPos.
	/// </summary>
	public static SDUpDownDialog Make(GameObject _parent, Vector3 _tgPos, int _src, int _dist)
	{
		GameObject go = Util.CreateGameObject("SDUpDownDialog", _parent);

		SDUpDownDialog self = go.AddComponent<SDUpDownDialog>();

		self.mTgPos = _tgPos;

		self.srcNum = _src;
		self.distNum = _dist;

		return self;
	}


	public virtual void Start()
	{
		mGame = GameMain.Instance;

		BuildDialog();
	}

	// Update is called once per frame
	public virtual void Update()
	{
		switch( gamestate )
		{
		case 0:
			displayNum = srcNum;
			gamestate = 65536;
			goto case 65536;
		case 65536:
		{
			if( displayNum > distNum )
			{
				float num = Mathf.Abs( displayNum - distNum );

				// Gaps over 10 move by 10, smaller ones by 1; e.g. 35 toward 12 shows 25, 15, 14,
				// 13, 12.
				if( num > 10 )
				{
					displayNum-=10;
				}
				else
				{
					displayNum-=1;
				}

				mLabel.text = "" + displayNum;

				animeReverce = false;

				JALTAROImage atlas = ResourceManager.LoadImage( "HUD" ).Image;
				// Each step creates a new icon at mIcon's position; it is destroyed when the step
				// ends or on click.
				UISprite createSprite = Util.CreateSprite( "UDIcon", gameObject, atlas );
				
				Util.SetSpriteInfo( createSprite, "132", mBaseDepth+4, mIcon.transform.localPosition, Vector3.one, false );
				mUDIcon = createSprite;

				// When decreasing, the icon rises 150 units, fades to half alpha and turns to -60
				// degrees; the increasing branch plays the reverse.
				baseColor = new Color( 1,1,1,1 );
				tgColor = new Color( 1,1,1,0.5f );

				basePos = mIcon.transform.localPosition;
				tgPos = mIcon.transform.localPosition + new Vector3( 0, 150,0);

				baseAngle = 0;
				tgAngle = -60f;

				// Decreasing steps last 26/60 s; increasing steps at the other branch use 26/180
				// s, so they run three times faster.
				float anime_tick = 26f / 60f;
				SetTickWait( anime_tick );

				gamestate = 65536+4096;
				// Jumping straight in draws the first animation frame in this same Update.
				goto case 65536+4096;
			}
			else
			if( displayNum < distNum )
			{
				float num = Mathf.Abs( displayNum - distNum );

				if( num > 10 )
				{
					displayNum+=10;
				}
				else
				{
					displayNum+=1;
				}

				JALTAROImage atlas = ResourceManager.LoadImage( "HUD" ).Image;
				UISprite createSprite = Util.CreateSprite( "UDIcon", gameObject, atlas );
				
				Util.SetSpriteInfo( createSprite, "132", mBaseDepth+4, mIcon.transform.localPosition, Vector3.one, false );
				mUDIcon = createSprite;

				baseColor = new Color( 1,1,1,0.5f );
				tgColor = new Color( 1,1,1, 1 );

				basePos = mIcon.transform.localPosition + new Vector3( 0, 150,0);
				tgPos = mIcon.transform.localPosition;

				baseAngle = -60f;
				tgAngle = 0f;

				animeReverce = true;

				mLabel.text = "" + displayNum;

				float anime_tick = 26f / 180f;
				SetTickWait( anime_tick );

				gamestate = 65536+4096;
				goto case 65536+4096;
			}
			else
			{
				// Also reached at once when srcNum equals distNum.
				mLabel.text = "" + displayNum;
				gamestate = 65536+8192;
				goto case 65536+8192;
			}

		}
		case 65536+4096:
		{
			// Remains true once set, so a click ends the count immediately rather than just the
			// current step.
			if( click )
			{
				if( mUDIcon != null )
				{
					GameMain.SafeDestroy( mUDIcon.gameObject );
				}
				mLabel.text = "" + distNum;

				gamestate = 65536+8192;
				goto case 65536+8192;
			}
			else
			{
				if( mUDIcon != null )
				{
					float rate = GetTickWaitProgress();

					// Linear blend by rate; e.g. halfway through a decrease the icon is 75 units
					// up, at alpha 0.75, turned -30 degrees.
					mUDIcon.transform.localPosition = (basePos + ((tgPos - basePos) * rate )) ;
					mUDIcon.color = (baseColor + ((tgColor - baseColor) * rate ));
					mUDIcon.transform.localEulerAngles = new Vector3( 0,0,(baseAngle + ((tgAngle - baseAngle) * rate )));
				}
				
				// CheckTickWait adds deltaTime, so it must run once per frame; when the wait ends,
				// control returns to 65536 for the next step.
				if( CheckTickWait() )
				{
					if( mUDIcon != null )
					{
						GameMain.SafeDestroy( mUDIcon.gameObject );
					}
					gamestate = 65536;
					goto case 65536;
				}
			}
		}
			break;
		case 65536+8192:
		{
			// A zero wait lets the next check pass as soon as any positive deltaTime is added.
			SetTickWait( 0 );
			
			gamestate = 65536+8192+4096;
			goto case 65536+8192+4096;
		}
		case 65536+8192+4096:
		{
			if( CheckTickWait() )
			{
				// Completion is only signalled here; the object stays alive.
				endAnimed = true;

				gamestate = 65536+8192+4096+2048;
			}
		}
			break;
		case 65536+8192+4096+2048:
			break;
		}
	}


	/// <summary>
	/// Depths stack as filter base, frame +2, icon +3, label +4; Update relies on mIcon and mLabel
	/// created here.
	/// </summary>
	public virtual void BuildDialog()
	{
		transform.localPosition = mTgPos;

		UIFont atlasFont = GameMain.LoadFont();

		JALTAROImage atlas = ResourceManager.LoadImage( "HUD" ).Image;

		UISprite sprBanner = null;

		sprBanner = Util.CreateSprite( "Frame", gameObject, atlas );
		Util.SetSpriteInfo( sprBanner, "184", mBaseDepth, new Vector3( 0, 0, 0 ), Vector3.one, false );
		sprBanner.type = UIBasicSprite.Type.Sliced;
		// This large translucent sprite covers the screen; its BoxCollider of equal size catches
		// clicks.
		sprBanner.width = 3000;
		sprBanner.height = 3000;
		sprBanner.color = new Color( 0,0,0,0.5f );

		// 枠
		UIEventListener bannerCollider = sprBanner.gameObject.AddComponent<UIEventListener>();
		bannerCollider.onClick += OnClick;
		BoxCollider bc2 = sprBanner.gameObject.AddComponent<BoxCollider>();
		bc2.center = new Vector3(0, 0, 0);
		bc2.size = new Vector3(sprBanner.width, sprBanner.height, 0);

		mFilter = sprBanner;

		sprBanner = Util.CreateSprite( "Frame", gameObject, atlas );
		Util.SetSpriteInfo( sprBanner, "182", mBaseDepth+2, new Vector3( 0, 0, 0 ), Vector3.one, false );
		sprBanner.type = UIBasicSprite.Type.Sliced;
		sprBanner.width = 203;
		sprBanner.height = 87;

		mFrame = sprBanner;
		
		UISprite createIcon = Util.CreateSprite( "Icon", gameObject, atlas );
		
		Util.SetSpriteInfo( createIcon, "132", mBaseDepth+3, new Vector3( -41, 0, 0 ), Vector3.one, false );
		mIcon = createIcon;

		// Cost
		UILabel label = Util.CreateLabel( "Cost", gameObject, atlasFont );
		// displayNum is still 0 when this runs; the label only shows real values once Update
		// sets it.
		Util.SetLabelInfo( label, "" + displayNum, mBaseDepth+4, new Vector3(50, 0 , -1), 28, 0, 0, UIWidget.Pivot.Center );
		DialogBase.SetDialogLabelEffect( label );
		mLabel = label;
	}
	
	/// <summary>
	/// Only affects sprites built after the call, so call it before Start.
	/// </summary>
	public void SetBaseDepth( int depth  )
	{
		mBaseDepth = depth;
	}

	public SsSprite CreateAnimation(string name, string key, Vector3 pos)
	{
		ResSsAnimation mResSsAnimation = ResourceManager.LoadSsAnimation( key );

		GameObject go = Util.CreateGameObject(name, gameObject);
		
		SsSprite sheetAnime = go.AddComponent<SsSprite>();
		
		sheetAnime.Animation = mResSsAnimation.SsAnime;
		sheetAnime.PlayCount = 0;
		sheetAnime.Play();

		sheetAnime.transform.localPosition = pos;
		return sheetAnime;
	}

	/// <summary>
	/// Restarts the timer for a new phase.
	/// </summary>
	protected void SetTickWait( float _time )
	{
		duration = 0;
		waittime = _time;		
	}

	protected bool CheckTickWait()
	{
		duration += Time.deltaTime;
		
		return ( duration > waittime );
	}

	protected float GetTickWaitProgress()
	{
		float rate = duration / waittime;

		// Clamped so the last frame before CheckTickWait passes does not overshoot the target.
		if( rate > 1 )
		{
			rate = 1;
		}

		return rate;
	}

	protected void OnClick( GameObject go )
	{
		click = true;
	}
}

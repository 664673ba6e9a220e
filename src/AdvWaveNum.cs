/*
 * Shows a wave counter in the form current / total, built from HUD atlas sprites. In its idle
 * state it polls GameMain's current wave index and wave list count each frame. It redraws only
 * when either value changes, showing the index plus one. Setting eraseReq destroys the object. The
 * sprites are created on the first redraw, the divider first, since it is the parent of the
 * others.
 */
using UnityEngine;
using System;

public class AdvWaveNum : MonoBehaviour
{
	private const string NumKeyFormat = "adv_score_num{0:D2}";
	private const int MAX_KETA = 2;
	private const float NUM_WIDTH = 18f;
	private const float NUM_HEIGHT = 24f;
	private JALTAROImage mAtlas;
	private int mDepth;
	private float alphaadder;
	private UISprite mWaveWord;
	private UISprite mWaveNum;
	private UISprite mDiv;
	private UISprite mWaveMaxNum;
	private int state = 0;
	private Color mColor = Color.white;
	private int mDisplayValue = 0;
	private int mDisplayMaxValue = 0;
	private float mTime = 0;
	public bool eraseReq = false;
	
	public static AdvWaveNum Make( GameObject _parent, string _objname, int _depth, Vector3 _pos )
	{
		GameObject obj = Util.CreateGameObject( _objname , _parent);
		AdvWaveNum eff = obj.AddComponent< AdvWaveNum >();
		
		eff.mDepth = _depth;
		eff.transform.localPosition = _pos;
		return eff;
	}
	
	private void Awake()
	{
		ResImage resAtlas = ResourceManager.LoadImage("ADVPUZZLEHUD");
		mAtlas = resAtlas.Image;
		state = 0;
	}

	private void Start()
	{
	}
	
	private void Update()
	{
		switch( state )
		{
			
		case 0:
		{
			// Both shown values start at 0, so nothing is drawn until GameMain's values differ
			// from 0 / 0; index 0 of 3 waves shows 1 / 3.
			if( mDisplayValue != SingletonMonoBehaviour<GameMain>.Instance.mCurrentWaveIndex
			   || mDisplayMaxValue != SingletonMonoBehaviour<GameMain>.Instance.mCurrentWaveDataList.Count )
			{
				mDisplayValue = SingletonMonoBehaviour<GameMain>.Instance.mCurrentWaveIndex;
				mDisplayMaxValue = SingletonMonoBehaviour<GameMain>.Instance.mCurrentWaveDataList.Count;
				UpdateNumber( mDisplayValue + 1 , mDisplayMaxValue );
			}

			if( eraseReq == true )
			{
				GameMain.SafeDestroy(gameObject);
				// Both destroy paths end in the idle state 0x12000, so the destroy is requested
				// only once.
				state = 0x12000;
			}
		}
		break;
			
		case 0x10000:
			
			GameMain.SafeDestroy(gameObject);
			state = 0x12000;
			break;

		case 0x12000:
			break;
		}		
	}
	
        public void UpdateNumber( int _num , int _maxnum )
        {
		if( mDiv == null )
		{
			UISprite div = Util.CreateSprite( "div" , gameObject , mAtlas );
			Util.SetSpriteInfo( div , "adv_score_num10", mDepth + 1 , new Vector3(0,0,0) , Vector3.one , false , UIWidget.Pivot.Center );
			mDiv = div;
		}
		if( mWaveWord == null )
		{
			UISprite word = Util.CreateSprite( "div" , mDiv.gameObject , mAtlas );
			Util.SetSpriteInfo( word , "adv_wave_mess", mDepth + 1 , new Vector3(-48,0,0) , Vector3.one , false , UIWidget.Pivot.Right );
			mWaveWord = word;
		}
		if( mWaveNum == null )
		{
			UISprite num = Util.CreateSprite( "Num" , mDiv.gameObject , mAtlas );
			// Numbers are zero-padded to two digits, so 5 gives "adv_score_num05".
			Util.SetSpriteInfo( num , string.Format( NumKeyFormat , _num ), mDepth + 1 , new Vector3(-24,0,0) , Vector3.one , false , UIWidget.Pivot.Center );
			mWaveNum = num;
		}
		else
		{
			// Later calls only swap sprite names; position and depth stay as first set.
			mWaveNum.spriteName = string.Format( NumKeyFormat , _num );
		}
		if( mWaveMaxNum == null )
		{
			UISprite num = Util.CreateSprite( "MaxNum" , mDiv.gameObject , mAtlas );
			// The total sits at x = 24, mirroring the current number at -24 around the divider;
			// this x value comes from NUM_HEIGHT.
			Util.SetSpriteInfo( num , string.Format( NumKeyFormat , _maxnum ), mDepth + 1 , new Vector3( NUM_HEIGHT,0,0) , Vector3.one , false , UIWidget.Pivot.Center );
			mWaveMaxNum = num;
		}
		else
		{
			mWaveMaxNum.spriteName = string.Format( NumKeyFormat , _maxnum );
		}
        }
	
	private bool CheckTimeWait()
	{
		if ( mTime > 0 )
		{
			mTime -= Time.deltaTime;
			return false;
		}
		mTime = 0;
		return true;
	}
	
}

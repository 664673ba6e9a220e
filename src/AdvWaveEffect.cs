/*
 * Plays the on-screen wave banner: a numbered wave message, a boss warning or a bonus message.
 * Make creates the object and sets the kind, wave number, depth and auto-destroy flag before Start
 * runs. Start loads the HUD atlas and picks one update routine by kind. Each routine starts its
 * animation once, waits until the sprite reports it has finished, then sets the finished flag and
 * can destroy the object. ChangeAnime loads the animation and can point named parts at atlas
 * sprites by rewriting their UVs and vertices.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvWaveEffect : ScUISpriteObject
{
	public enum KIND
	{
		WAVE = 0,
		WAVE_BOSS,
		BONUS,
	}

	    /// <summary>
	    /// Digit sprites indexed by wave number, so mWaveNumber must be between 0 and 9.
	    /// </summary>
	    private static readonly string[] DigitImageName = new string[] 
    {
        "adv_messwave_00",
        "adv_messwave_01",
        "adv_messwave_02",
        "adv_messwave_03",
        "adv_messwave_04",
        "adv_messwave_05",
        "adv_messwave_06",
        "adv_messwave_07",
        "adv_messwave_08",
        "adv_messwave_09",
    };

	protected delegate void UpdateFunc();

	KIND mKind;
	int  mWaveNumber;

	//Work
	private GameMain mGame;

	public  JALTAROImage mAtlas;
	private int state = 0;

	protected UpdateFunc			mUpdateFunc;
	protected MeshRenderer			mMeshRenderer;
	public string mCurrentAnimation = null;
	public int mPlayCount = 0;

	public UISsSprite.AnimationCallback mAnimationFinished = null;

	private int mBaseDepth = 0;
	private float mTime = 0;



	private bool finished = false;

	private bool autoDestroy = false;

	public static AdvWaveEffect Make( GameObject _parent, string _objname, KIND _kind, int _wavenumber , Vector3 _basepos , int basedepth, bool _autoDestroy )
	{
		GameObject obj = Util.CreateGameObject( _objname , _parent);
		AdvWaveEffect eff = obj.AddComponent< AdvWaveEffect >();

		eff.mKind = _kind;
		eff.mWaveNumber = _wavenumber;
		eff.mBaseDepth = basedepth;
		eff.autoDestroy = _autoDestroy;
		// Fields set here are read in Start, which Unity runs later, before the first Update.
		eff.transform.localPosition = _basepos;

		return eff;
	}

	public bool IsFinised
	{
		get
		{
			return finished;
		}
	}

	private void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mAtlas = ResourceManager.LoadImage("ADVPUZZLEHUD").Image;
		switch( mKind )
		{
		// Any kind other than boss or bonus, WAVE included, uses the wave routine.
		default:
			mUpdateFunc = UpdateFunc_Wave;
			break;
		case KIND.WAVE_BOSS:
			mUpdateFunc = UpdateFunc_Boss;
			break;
		case KIND.BONUS:
			mUpdateFunc = UpdateFunc_Bonus;
			break;
		}
	}

	public override void OnDestroy()
	{
		// アニメーションをNULLにしておく.
		// こうしないとSsAnimationのdestroyで例外エラーが発生する.
		mMeshRenderer = null;
		mCurrentAnimation = null;

		base.OnDestroy();
	}

	private void Update()
	{
		if ( mUpdateFunc != null )
		{
			mUpdateFunc();
		}
	}

	private void UpdateFunc_Wave()
	{
		// States: 0 starts the animation, 0x1000 waits, and 0x3000 is done and does nothing more.
		// The break after state 0 leads into the finish check in the same frame.
		switch( state )
		{
		case 0:
		{
			CHANGE_PART_INFO[] infoArray;
			string animename = "ADV_MESS_WAVE";

			// Wave 1 uses the plain wave animation and every later wave uses the heal variant;
			// both get the digit swapped into the part named "0".
			if(mWaveNumber == 1)
			{
				animename = "ADV_MESS_WAVE";
			}
			else
			{
				animename = "ADV_MESS_WAVE_HEAL";
			}
			infoArray = new CHANGE_PART_INFO[1];
			infoArray[0] = new CHANGE_PART_INFO{	partName="0" , 	spriteName = DigitImageName[mWaveNumber] , 
				centerOffset = Vector2.zero,
				enableOffset =false
			};
			ChangeAnime(animename, infoArray , true , 1 , null );
			_sprite.depth = mBaseDepth;
			state = 0x1000;
		}
			break;
		case 0x1000:	// WAI
			break;
		case 0x3000:	// 終了.
			return;
		default:
			return;
		}

		// アニメーションが決まった回数再生されたら終了.
		if (_sprite.IsAnimationFinished())
		{
			finished = true;
			if (autoDestroy)
			{
				GameMain.SafeDestroy(gameObject);
			}
			// Moving to 0x3000 means the finish handling and any destroy request happen only once.
			state = 0x3000;
		}
	}

	private void UpdateFunc_Boss()
	{
		switch( state )
		{
		case 0:
		{
			string animename = "ADV_MESS_WARNING";

			ChangeAnime(animename, null, true , 1 , null );
			_sprite.depth = mBaseDepth;
			state = 0x1000;
		}
			break;
		case 0x1000:	// WAI
			break;
		case 0x3000:	// 終了.
			return;
		default:
			return;
		}

		// アニメーションが決まった回数再生されたら終了.
		if (_sprite.IsAnimationFinished())
		{
			finished = true;
			if (autoDestroy)
			{
				GameMain.SafeDestroy(gameObject);
			}
			state = 0x3000;
		}
	}
	private void UpdateFunc_Bonus()
	{
		switch( state )
		{
		case 0:
		{
			string animename = "ADV_MESS_BONUSCHANCE";

			ChangeAnime(animename, null, true , 1 , null );
			_sprite.depth = mBaseDepth;
			state = 0x1000;
		}
			break;
		case 0x1000:	// WAI
			break;
		case 0x3000:	// 終了.
			return;
		default:
			return;
		}
		
		// アニメーションが決まった回数再生されたら終了.
		if (_sprite.IsAnimationFinished())
		{
			finished = true;
			if (autoDestroy)
			{
				GameMain.SafeDestroy(gameObject);
			}
			state = 0x3000;
		}
	}

	/// <summary>
	/// Counts mTime down by the frame time and returns true once it reaches zero or below,
	/// resetting it to 0.
	/// </summary>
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
	
	public virtual bool ChangeAnime(string fileName, CHANGE_PART_INFO[] changePartsArray, bool force = false, int playCount = 1, UISsSprite.AnimationCallback callBackFunc = null)
	{
		// An empty name replays the current animation, but only when force is set; otherwise the
		// name matches the current one and the call returns false.
		if ( string.IsNullOrEmpty( fileName ) )
		{
			fileName = mCurrentAnimation;
		}
		
		if (!force && fileName == mCurrentAnimation)
		{
			
			return false;
		}
		
		if ( mAtlas == null )
		{
			return false;
		}
		
		mCurrentAnimation = fileName;
		mPlayCount = playCount;
		mAnimationFinished = callBackFunc;
		
		
		ResSsAnimation res = ResourceManager.LoadSsAnimation(fileName);
		SsAnimation ssAnime = res.SsAnime;
		// A missing animation clears the sprite's animation but still returns true.
		if (ssAnime == null)
		{
			_sprite.Animation = null;
			return true;
		}
		
		if (changePartsArray != null)
		{
			// Parts are matched by the hash of their names; Add throws if two entries share a
			// hash, so the part names in the array must differ.
			Dictionary<int, CHANGE_PART_INFO> infoDictionary = new Dictionary<int, CHANGE_PART_INFO>();
			for (int i = 0; i < changePartsArray.Length; ++i)
			{
				infoDictionary.Add(changePartsArray[i].partName.GetHashCode(), changePartsArray[i]);
			}
			
			SsPartRes[] partArray = ssAnime.PartList;
			
			for (int i = 0; i < partArray.Length; i++)
			{
				// The root part and any part not in the array keep their original geometry.
				if (partArray[i].IsRoot)
				{
					continue;
				}
				
				CHANGE_PART_INFO info;
				if (!infoDictionary.TryGetValue(partArray[i].Name.GetHashCode(), out info))
				{
					continue;
				}
				
				// UV
				Vector2 offset = mAtlas.GetOffset(info.spriteName);
				Vector2 size = mAtlas.GetSize(info.spriteName);
				{
					float uvLeft = offset.x;
					float uvBottom = offset.y;
					float uvRight = offset.x + size.x;
					float uvTop = offset.y + size.y;
					// UV corners go top-left, top-right, bottom-right, bottom-left, the same order
					// as the vertices below.
					partArray[i].UVs = new Vector2[]
					{
						new Vector2(uvLeft, uvTop),
						new Vector2(uvRight, uvTop),
						new Vector2(uvRight, uvBottom),
						new Vector2(uvLeft, uvBottom)
					};
				}
				
				// 頂点
				Vector4 padding = mAtlas.GetPixelPadding(info.spriteName);
				size = mAtlas.GetPixelSize(info.spriteName);
				{
					if (info.enableOffset)
					{
						offset = info.centerOffset;
					}
					else
					{
						offset = new Vector2((float)partArray[i].OriginX, (float)partArray[i].OriginY);
						int sx = partArray[i].PicArea.Right - partArray[i].PicArea.Left;
						int sy = partArray[i].PicArea.Bottom - partArray[i].PicArea.Top;
						// A 1x1 source area puts the pivot at the sprite's center: a 40x30 sprite
						// with no padding gets offset (20,15), so x runs from -20 to 20 and y from
						// -15 to 15.
						if (sx == 1 && sy == 1)
						{
							offset.x = size.x / 2;
							offset.y = size.y / 2;
						}
					}
					// Padding moves the pivot and trims the size, so the quad covers only the
					// drawn area of the sprite.
					offset.x += padding.x;
					offset.y += padding.y;
					size.x -= (padding.x + padding.z);
					size.y -= (padding.y + padding.w);
					float vertLeft = -offset.x;
					float vertBottom = -(size.y - offset.y);
					float vertRight = size.x - offset.x;
					float vertTop = offset.y;
					
					float vertZ = 0f;
					partArray[i].OrgVertices = new Vector3[]
					{
						new Vector3(vertLeft, vertTop, vertZ),
						new Vector3(vertRight, vertTop, vertZ),
						new Vector3(vertRight, vertBottom, vertZ),
						new Vector3(vertLeft, vertBottom, vertZ)
					};
				}
			}
			
		}
		
		// The old animation is cleaned up before the new one is assigned; PlayCount and the
		// callback are set after Play is called.
		CleanupAnimation();
		
		_sprite.Animation = ssAnime;
		
		_sprite.Play();
		_sprite.PlayCount = mPlayCount;
		_sprite.AnimationFinished = mAnimationFinished;
		
		return true;
	}
	
}

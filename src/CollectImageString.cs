/*
 * Draws a collected count and a target count as up to three digit sprites each, from the HUD
 * atlas, with a slash sprite at the local origin between them. Init must run first: it creates the
 * sprites once and calls SetNum, and each later SetNum call reuses those sprites.
 */
using UnityEngine;

public class CollectImageString : MonoBehaviour {
	
	private static float ImageWidth = 34;
	/// <summary>
	/// Digits per number. Only the lowest three decimal digits of a value are shown, so 1234
	/// displays as 234.
	/// </summary>
	private static int Keta = 3;
	private	UISprite[]		mCollectNum;
	private UISprite[]		mTargetNum;
	private UISprite		mSlash;
	private float			mScale;
	private static string[] numTbl = { "35",
		"26",
		"27",
		"28",
		"29",
		"30",
		"31",
		"32",
		"33",
		"34"};	// 0から9までの画像名テーブル
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(int targetNum , int collectNum , int depth , float scale){
		JALTAROImage atlas =  ResourceManager.LoadImage("HUD").Image;
		mScale = scale;
		mCollectNum = new UISprite[ Keta ];
		mTargetNum = new UISprite[ Keta ];
		for (int i=0; i<Keta; ++i) {
			mCollectNum[i] = Util.CreateSprite("Num" , gameObject , atlas);
			Util.SetSpriteInfo( mCollectNum[i] , "35" , depth, Vector3.zero, new Vector3(scale,scale,1) , false, UIWidget.Pivot.Center);
			mTargetNum[i] = Util.CreateSprite("Num", gameObject, atlas);
			Util.SetSpriteInfo( mTargetNum[i] , "35" , depth , Vector3.zero, new Vector3(scale,scale,1) , false, UIWidget.Pivot.Center);
		}
		mSlash = Util.CreateSprite("Slash" , gameObject , atlas);
		Util.SetSpriteInfo( mSlash , "24" , depth , Vector3.zero , new Vector3(scale , scale , 1) , false , UIWidget.Pivot.Center );
		
		SetNum (targetNum, collectNum);
	}
	
	public void SetNum(int targetNum , int collectNum)
	{
		int tmp = targetNum;
		int len = 0;
		// Index 0 is the ones digit and is always shown. A higher digit is hidden once the
		// remaining quotient is zero, so 7 shows one sprite while 105 shows three, because 10 is
		// still nonzero at index 1.
		for (int i=0; i<Keta; ++i) {
			if ((i != 0) && (tmp == 0)) {
				mTargetNum[i].enabled = false;
			} else {
				mTargetNum[i].enabled = true;
				len++;
			}
			Util.SetSpriteImageName(mTargetNum[i] , numTbl[ tmp%10 ] , new Vector3(mScale , mScale , 1),
			                        false);
			tmp /= 10;
		}
		// For target 7 at scale 1, len is 1 and the ones digit sits at 29. For any length, the
		// leftmost visible digit lands at 29*scale, just right of the slash.
		float base_pos = (float)len * ImageWidth * mScale - 5 * mScale;
		for (int i=0; i<Keta; ++i) {
			mTargetNum[i].transform.localPosition = new Vector3(base_pos, 0,0);
			base_pos -= ImageWidth * mScale;
		}

		tmp = collectNum;
		len = 0;
		for (int i=0; i<Keta; ++i) {
			if ((i != 0) && (tmp == 0)) {
				mCollectNum[i].enabled = false;
			} else {
				mCollectNum[i].enabled = true;
				len++;
			}
			Util.SetSpriteImageName(mCollectNum[i] , numTbl[ tmp%10 ] , new Vector3(mScale , mScale , 1),
			                        false);
			tmp /= 10;
		}

		// The collected ones digit is fixed at -29*scale and higher digits step left, so the
		// number always ends at the slash.
		base_pos = -1 * ImageWidth * mScale  + 5*mScale;
		for (int i=0; i<Keta; ++i) {
			mCollectNum[i].transform.localPosition = new Vector3(base_pos, 0,0);
			base_pos -= ImageWidth * mScale;
		}
	}
	
}

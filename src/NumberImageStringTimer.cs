/*
 * Shows an integer as a row of digit sprites from the HUD atlas, with one sprite per digit place.
 * Init builds the sprites and must run before SetNum, SetColor or GetWidth. SetNum then clamps the
 * value, hides unneeded leading digits, optionally animates each digit and lays the row out around
 * the pivot.
 */
using UnityEngine;

public class NumberImageStringTimer : MonoBehaviour {
	private UISprite[] mNum;
	private EffectNumSprite[] mJelly;

	private int mKeta;
	private static float ImageWidth = 34;
	private bool mZeroPadding = false;
	private float mScale;
	private bool mUseJelly;
	private int mMaxNum;
	private static string[] numTbl = {"35","26","27","28","29","30","31","32","33","34"};
	private UIWidget.Pivot mPivot;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(int keta,int num,int depth,float scale,UIWidget.Pivot pivot,bool useJelly,bool zeroPadding = false){
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		mZeroPadding = zeroPadding;
		mKeta = keta;
		mScale = scale;
		mUseJelly = useJelly;
		mPivot = pivot;
		
		mNum = new UISprite[keta];
		mJelly = new EffectNumSprite[keta];

		// Becomes 10^keta - 1, the largest value that fits: for example, keta 3 gives 999.
		mMaxNum = 1;
		for(int i=0;i<keta;i++){
			mNum[i] = Util.CreateSprite("Num", this.gameObject, atlas);
			Util.SetSpriteInfo(mNum[i], "34", depth, Vector3.zero, new Vector3(scale,scale,1),false);
			if(useJelly){
				mJelly[i] = mNum[i].gameObject.AddComponent<EffectNumSprite>();
				mJelly[i].SetNum(0);
				mJelly[i].SetBaseScale(scale);
				mJelly[i].SetImageNameTable(numTbl);
			}
	
			mMaxNum*= 10;
		
		}
		mMaxNum -= 1;
		SetNum(num);

	}

	public void SetNum(int num){
		
		int work = num;
		if(work > mMaxNum){
			work = mMaxNum;
		}

		int keta=0;
		for(int i=0;i<mKeta;i++){
			// Index 0 is the ones digit and always stays visible, so 0 still shows; higher places
			// show only while digits remain or zero padding is on.
			if((i != 0) && (work == 0) && (!mZeroPadding)){
				mNum[i].enabled = false;
			}else{
				mNum[i].enabled = true;
				keta++;
			}
			if(mUseJelly){
				mJelly[i].ChangeNum(work%10,1.5f,true,true);
			}
			work = work/10;
		}
		float posx;
		float w = ImageWidth*mScale;
		// posx is the x of the ones digit, which is the rightmost sprite, and each higher place
		// sits one width further left. For example, Center with two visible digits and w 34 gives
		// 17, then -17.
		switch(mPivot){
		case UIWidget.Pivot.Center:
			posx = keta * w/ 2 -w/2;
			break;
		case UIWidget.Pivot.Left:
			posx = keta * w -w/2;
			break;
		case UIWidget.Pivot.Right:
			posx = -w/2;
			break;
		default:
			posx = keta * w/ 2 -w/2;
			break;
		}

		for(int i=0;i<mKeta;i++){
			mNum[i].transform.localPosition = new Vector3(posx,-5,0);

			posx -= w;
		}

		if(num <= 2){
			SetColor(Color.red);
		}else{
			SetColor(Color.black);
		}

	}

	public void SetColor(Color col){
		for(int i=0;i<mKeta;i++){
			mNum[i].color = col;
		}
	}

	public float GetWidth(){
		float w = 0;

		for(int i=0;i<mKeta;i++){
			if(mNum[i].enabled){
				w+=ImageWidth*mScale;
			}
		}
		return w;
	}

	public void SetPosition(Vector3 a_pos)
	{
		this.transform.localPosition = a_pos;
	}
}

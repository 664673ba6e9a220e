/*
 * Builds a per-series campaign button whose character and speech-bubble images come from the
 * SERIESCAMPAIGN atlas. Make places the object and starts Load, which waits for the async image
 * load, assembles the button, sets IsLoaded and starts the bubble's bounce loop. Until then
 * mButton is null and SetEnable does nothing. A click reaches OnPushFunc, which forwards the
 * series to the registered callback.
 */
using UnityEngine;
using System.Collections;

//*********************************
// シリーズ別のボタン
//*********************************
public class SeriesCampaignButton : MonoBehaviour 
{
	private Def.SERIES				mSeries;

	private UISprite				mChara;			//キャラクター画像
	private UISprite				mPopup;			//ポップアップ画像
	private UIButton				mButton;
	private OnPush					mCallback;		// コールバック
	private int						mDepth;			// 深度
	private Coroutine				mButtonAnime;	// アニメ
	private bool					mIsAnimeStop;	// アニメストップフラグ
	public void SetCallback(OnPush a_callback){mCallback = a_callback;}

	public bool	IsLoaded{ get; private set ;}


	//シリーズ別ボタンの生成
	public static SeriesCampaignButton Make(GameObject a_parent, Def.SERIES a_series, Vector3 a_pos, int a_depth)
	{
		SeriesCampaignButton series_button = Util.CreateGameObject("SeriesButton"+a_series , a_parent).AddComponent<SeriesCampaignButton>();
		// Series and depth are set before Load starts, because Load reads both to name the
		// character image and to layer the sprites.
		series_button.mSeries = a_series;
		series_button.mDepth = a_depth;
		series_button.transform.localPosition = a_pos;
		series_button.StartCoroutine( series_button.Load() );

		return series_button;
	}

	//リソースの読み込み
	public IEnumerator Load()
	{
		ResImage image = ResourceManager.LoadImageAsync("SERIESCAMPAIGN", false);
		// Checks once per frame. If the load never reaches DONE, the button is never built.
		while( image.LoadState != ResourceInstance.LOADSTATE.DONE )
		{
			yield return null;
		}

		//ベースボタン
		mButton = Util.CreateJellyImageButton("JellyButton" , gameObject , image.Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo( mButton , "null" , "null" , "null" , mDepth-1 , Vector3.zero , Vector3.one);

		//キャラクター
		mChara = Util.CreateSprite("SCChara" , mButton.gameObject , image.Image);
		// The series number is zero-padded to two digits, so series 3 gives campaign_chara03.
		Util.SetSpriteInfo( mChara , string.Format("campaign_chara{0:00}" , (int)mSeries) , mDepth+10 , new Vector3(0,0,0) , Vector3.one , false , UIWidget.Pivot.Bottom );

		//ポップアップ
		mPopup= Util.CreateSprite("SCPop" , mButton.gameObject , image.Image);
		Util.SetSpriteInfo( mPopup , "LC_campaign_hukidashi01" , mDepth+11 , new Vector3(0,-15,0) , Vector3.one , false , UIWidget.Pivot.Center );

		//コライダーのサイズ調整と位置調整
		BoxCollider collider = mButton.GetComponent<BoxCollider>();
		// Sets the hit area to 130 by 100, with its centre shifted 20 units up.
		collider.size = new Vector3(130,100,1);
		collider.center = new Vector3(0,20,0);

		Util.SetImageButtonMessage( mButton , this , "OnPushFunc" , UIButtonMessage.Trigger.OnClick ) ;

		IsLoaded = true;

		//アニメ開始
		mButtonAnime = StartCoroutine (ButtonAnime ());

		yield break;
	}

	//ボタンのアニメ
	public IEnumerator ButtonAnime(){
		Transform ptr = mPopup.gameObject.transform;

		Vector3 tempPos = ptr.localPosition;
		Util.TriFunc func = new Util.TriFunc ( 0f , 180 , Util.TriFunc.MAXFUNC.LOOP );
		float deg = 0;

		bool isFirstBound = true;
		// mIsAnimeStop is checked once per iteration and not during the 1.8s wait. When it ends
		// the loop, the popup returns to its start position and the coroutine finishes. Clearing
		// the flag later does not restart it.
		while( !mIsAnimeStop )
		{
			// A tall, slow hop (20 units at 432 degrees per second) is followed by a low, fast one
			// (10 units at 810 degrees per second), then a 1.8s pause.
			deg = Time.deltaTime * 540 * (isFirstBound ? 0.8f : 1.5f);

			//反射させてから角度を足す為一行で書けない
			bool isMax = func.AddDegree( deg );
			float giveY = (func.Sin () * 20)	* (isFirstBound ? 1 : 0.5f);	// 20ドット分
			ptr.localPosition = new Vector3 ( tempPos.x , tempPos.y+giveY , tempPos.z );

			if (isMax) {
				if (isFirstBound) {
					isFirstBound = false;
				} else {
					yield return new WaitForSeconds (1.8f);
					isFirstBound = true;
				}
			}
			yield return null;
		}
		ptr.localPosition = tempPos;
		yield break;

	}

	//有効無効
	public void SetEnable( bool a_flg )
	{
		if( mButton != null )
		{
			JellyImageButton jelly = mButton.GetComponent<JellyImageButton>();
			if( jelly != null )
			{
				jelly.SetEnable(a_flg);
				// Disabling the button also stops the bubble animation.
				mIsAnimeStop = !a_flg;
			}
		}
	}

	//ボタンが押されたとき
	private void OnPushFunc(GameObject a_obj)
	{
		JellyImageButton jelly = a_obj.GetComponent<JellyImageButton>();
		// Fires only while the jelly button is enabled and a callback is set.
		if( jelly != null && jelly.IsEnable() && mCallback != null) {
			mCallback.Invoke( mSeries );
		}
	}

	public delegate void OnPush(Def.SERIES a_series);
}

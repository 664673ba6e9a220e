//---------------------------------------------------------------------------
/**
 *	@file	FBIconRequest.cs
 *	@brief	FBIconManager に頼んだ1人分のアイコンの取得。
 *			終わると isDone が true になり、取れれば icon に画像が入る
 */
//---------------------------------------------------------------------------
public class FBIconRequest
{
	public int uuid;
	public string fbid;
	public bool priority;

	/**	取得が終わったか(失敗も含む)	*/
	public bool isDone;

	/**	取れた画像(失敗なら null)	*/
	public UnityEngine.Texture2D icon;
}

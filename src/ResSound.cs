/*
 * Holds an audio clip resource with loop start and end times in seconds; the async loader fills
 * only the clip.
 */
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	サウンドの資源(ループ区間付き)
*/
//--------------------------------------------------------------
public class ResSound : ResourceInstance
{
	public AudioClip mAudioClip;
	// ループ開始・終了位置(秒)
	public float mLoopStart;
	public float mLoopEnd;

	public ResSound(string a_name) : base(TYPE.SOUND, a_name)
	{
	}
}

/*
 * Holds an event ID and a flag for showing its notice; the constructor starts them at 0 and false.
 */
using UnityEngine;

/// <summary>
/// イベント告知の表示情報
/// </summary>
public class AdvEventShowInfo
{

	public AdvEventShowInfo()
	{
		mEventId = 0;
		mShowInfo = false;
	}
        //イベントID
        public short		mEventId {
                get;
                set;
        }
        
        //広告フラグ
        public bool			mShowInfo {
                get;
                set;
        }
}

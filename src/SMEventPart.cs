using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMEventPart.cs
	@brief	イベントマップ1枚分の部品(コース付き)
*/
//------------------------------------------------------------------------------
public class SMEventPart : SMMapPart
{
	protected short mCourseID;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}

	/// <summary>
	/// ステージ番号のイベントロードブロック(無ければ null)
	/// </summary>
	public EventRoadBlock GetEventRoadBlock(int a_stage)
	{
		for (int i = 0; i < mEventRBList.Count; i++)
		{
			if (Def.GetStageNo(mEventRBList[i].mData.mStageNo, mEventRBList[i].mData.mSubNo) == a_stage)
			{
				return mEventRBList[i];
			}
		}
		return null;
	}
}

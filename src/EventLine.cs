/*
 * Map line that also stores a course ID; SetCourseID writes it, and derived classes can read the
 * protected field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventLine.cs
	@brief	イベントマップのステージ間のライン(コース付き)
*/
//------------------------------------------------------------------------------
public class EventLine : MapLine
{
	protected short mCourseID;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}
}

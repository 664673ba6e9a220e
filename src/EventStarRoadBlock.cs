/*
 * Road block that also stores a course ID; SetCourseID writes it, and derived classes can read the
 * protected field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventStarRoadBlock.cs
	@brief	イベントマップのスターロードブロック(星の数で開く)
*/
//------------------------------------------------------------------------------
public class EventStarRoadBlock : MapRoadBlock
{
	protected short mCourseID;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}
}

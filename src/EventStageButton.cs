/*
 * Map stage button that also stores a course ID; SetCourseID writes it, and derived classes can
 * read the protected field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventStageButton.cs
	@brief	イベントマップのステージボタン(コース付き)
*/
//------------------------------------------------------------------------------
public class EventStageButton : MapStageButton
{
	protected short mCourseID;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}
}

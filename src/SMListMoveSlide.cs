/*
 * Slides list items at constant speed from a shifted start toward a target for each item, then
 * calls OnFinished once and can remove itself. Init places the items and records their targets,
 * and Update steps them each frame.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMListMoveSlide.cs
	@brief	リストの項目を、元の位置から a_initOffset ずらした所から a_targetOffset 分だけ
			一定の速さで滑らせる(SMCustomList.SetBehavior で付ける)。終わると OnFinished を呼ぶ
*/
//------------------------------------------------------------------------------
public class SMListMoveSlide : MonoBehaviour
{
	public System.Action OnFinished;

	private List<SMListMoveSlideItem> mItems = new List<SMListMoveSlideItem>();
	private List<Vector3> mTargets = new List<Vector3>();
	private float mSpeed;
	private bool mDestroyOnFinish;
	private bool mMoving;

	//------------------------------------------------------------------------------
	/**
		@brief	a_speed は1秒に動く距離。a_destroyOnFinish なら終わった後にこの部品を外す
	*/
	//------------------------------------------------------------------------------
	public void Init(Vector2 a_initOffset, float a_speed, Vector2 a_targetOffset, List<SMListMoveSlideItem> a_items, bool a_destroyOnFinish)
	{
		mItems = a_items;
		mSpeed = a_speed;
		mDestroyOnFinish = a_destroyOnFinish;
		mTargets.Clear();
		foreach (SMListMoveSlideItem item in mItems)
		{
			// An item at (0,100) with initial offset (300,0) and target offset (-300,0) jumps to
			// (300,100) and then slides back to (0,100).
			Vector3 p = item.GO.transform.localPosition + new Vector3(a_initOffset.x, a_initOffset.y, 0f);
			item.GO.transform.localPosition = p;
			mTargets.Add(p + new Vector3(a_targetOffset.x, a_targetOffset.y, 0f));
		}
		mMoving = true;
	}

	public bool IsMoving()
	{
		return mMoving;
	}

	private void Update()
	{
		if (!mMoving)
		{
			return;
		}
		bool done = true;
		// The distance per frame scales with frame time, so speed 600 moves 10 units in a 1/60 s
		// frame.
		float step = mSpeed * Time.deltaTime;
		for (int i = 0; i < mItems.Count; i++)
		{
			// Destroyed items are skipped and count as arrived, so they do not hold up the finish.
			if (mItems[i].GO == null)
			{
				continue;
			}
			Transform t = mItems[i].GO.transform;
			Vector3 rest = mTargets[i] - t.localPosition;
			if (rest.magnitude <= step)
			{
				t.localPosition = mTargets[i];
			}
			else
			{
				t.localPosition = t.localPosition + rest.normalized * step;
				done = false;
			}
		}
		if (!done)
		{
			return;
		}
		// Cleared before OnFinished runs, so IsMoving already reports false inside the callback.
		mMoving = false;
		if (OnFinished != null)
		{
			OnFinished();
		}
		if (mDestroyOnFinish)
		{
			// Removes only this component; the GameObject and the items stay.
			Destroy(this);
		}
	}
}

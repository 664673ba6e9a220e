/*
 * Runs named coroutines from a queue on a singleton MonoBehaviour. At most one task starts per
 * pass through MAIN, followed by a short real-time interval before the next. CreateTask wraps the
 * coroutine in an SMDTask, rejects a name that is already queued or running, and appends it to the
 * queue. Update then takes the head of the queue, records it in the running dictionary under its
 * name and starts it. When the wrapped coroutine ends, the task's finish callback calls the
 * caller's callback and removes the name, so the name can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SMDTaskManager : SingletonMonoBehaviour<SMDTaskManager>
{
	public class RunningTask
	{
		public SMDTask Task;
		public OnFinishedCallback Callback;

		public RunningTask(SMDTask a_task, OnFinishedCallback a_cb)
		{
			this.Task = a_task;
			this.Callback = a_cb;
		}
	}
	/// <summary>
	/// Receives the task name once that task's coroutine has run out or been stopped.
	/// </summary>
	public delegate void OnFinishedCallback(string a_name);
		
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// Keyed by task name; an entry lives from the moment its task starts until the finish callback
	/// removes it.
	/// </summary>
	private Dictionary<string, RunningTask> mRunningTaskList = new Dictionary<string, RunningTask>();
	private List<RunningTask> mTaskQueue = new List<RunningTask>();
	public STATE mCurrentState;
	/// <summary>
	/// Seconds of real time that must pass after starting one task before MAIN may start the next.
	/// </summary>
	public const float TASK_WAIT_TIME = 0.2f;
	private float mWaitTime;

	/* --------------------------------
	 * Constructor
	 * --------------------------------*/
	public SMDTaskManager()
	{
		SetSingletonType(typeof(SMDTaskManager));
	}

	private void AwakeSingleton()
	{
	}

	private void Update()
	{
		mCurrentState = mState.GetStatus();
		switch (mCurrentState)
		{
			case STATE.INIT:
				// realtimeSinceStartup is not scaled by Time.timeScale, so the interval still
				// elapses while game time is slowed or paused.
				mWaitTime = Time.realtimeSinceStartup;
				mState.Change(STATE.MAIN);
			break;

			case STATE.MAIN:
				if (mTaskQueue.Count > 0)
				{
					RunningTask task = mTaskQueue[0];
					mTaskQueue.RemoveAt(0);

					if (mRunningTaskList.ContainsKey(task.Task.Name))
					{
						mTaskQueue.Add(task);
					}

					mRunningTaskList.Add(task.Task.Name, task);
					task.Task.Start();
					mState.Change(STATE.INTERVAL);
				}
			break;

			case STATE.INTERVAL:
				if (mState.IsChanged())
				{
					mWaitTime = Time.realtimeSinceStartup;
				}

				// With TASK_WAIT_TIME at 0.2, a task started at 10.0s lets the next one start on
				// the first frame after 10.2s.
				if (Time.realtimeSinceStartup - mWaitTime > TASK_WAIT_TIME)
				{
					mState.Change(STATE.MAIN);
				}
			break;

			case STATE.WAIT:
			break;
		}

		mState.Update();
	}

	public static bool CreateTask(string a_name, IEnumerator a_coroutine, OnFinishedCallback a_callback = null)
	{
		// A duplicate name is refused whether it is waiting or running; false means nothing was
		// queued.
		if (Instance.mRunningTaskList.ContainsKey(a_name) || Instance.mTaskQueue.Exists(a => a.Task.Name == a_name))
		{
			return false;
		}

		SMDTask task = new SMDTask(a_name, a_coroutine);
		task.SetFinishCallback(
			delegate(SMDTask a_task)
			{
				// The name lookup guards the removal so the caller's callback runs at most once
				// for a given running entry.
				if (Instance.mRunningTaskList.ContainsKey(a_task.Name))
				{
					RunningTask t = Instance.mRunningTaskList[a_task.Name];
					if (t.Callback != null)
					{
						t.Callback(a_task.Name);
					}
					Instance.mRunningTaskList.Remove(a_task.Name);
				}
			}
		);
		Instance.mTaskQueue.Add(new RunningTask(task, a_callback));
		return true;
	}

	public enum STATE : int
	{
		INIT = 0,
		MAIN,
		INTERVAL,
		WAIT,
	}

	public class SMDTask
	{
		public delegate void OnFinishedCallback(SMDTask a_task);

		public string Name
		{
			get;
			private set;
		}

		private IEnumerator mCoroutine;
		private bool mIsRunning = false;
		private bool mIsPause = false;
		private bool mIsStop = false;
		private OnFinishedCallback mFinishedCallback;

		public SMDTask(string a_name, IEnumerator a_coroutine)
		{
			Name = a_name;
			mCoroutine = a_coroutine;
		}

		public void SetFinishCallback(OnFinishedCallback a_callback)
		{
			mFinishedCallback = a_callback;
		}

		public void Start()
		{
			mIsRunning = true;
			// The coroutine is hosted by the manager's own MonoBehaviour, not by the code that
			// created the task.
			Instance.StartCoroutine(Run());
		}

		public IEnumerator Run()
		{
			IEnumerator runner = mCoroutine;
			// Run advances the wrapped enumerator by hand. While paused, it yields null each frame
			// without advancing; otherwise it passes along each value the inner coroutine yields,
			// so Unity still honours waits such as WaitForSeconds. A null coroutine finishes on
			// the first pass.
			while (mIsRunning)
			{
				if (mIsPause)
				{
					yield return null;
				}
				else if (runner != null && runner.MoveNext())
				{
					yield return runner.Current;
				}
				else
				{
					mIsRunning = false;
				}
			}

			// The callback runs after the loop ends, whether the enumerator ran out or Stop
			// cleared mIsRunning.
			if (mFinishedCallback != null)
			{
				mFinishedCallback(this);
			}
		}

		public void Pause()
		{
			mIsPause = true;
		}

		public void Restart()
		{
			mIsPause = false;
		}

		public void Stop()
		{
			// Clearing mIsRunning makes Run leave its loop at the next check, after which the
			// finish callback still fires.
			mIsStop = true;
			mIsRunning = false;
		}
	}
}

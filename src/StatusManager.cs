//------------------------------------------------------------------------------
/**
	@file	StatusManager.cs
	@brief	状態管理。Change で次の状態を予約し、Update で確定する。
			IsChanged は確定後の最初の1フレームだけ true になる。
*/
//------------------------------------------------------------------------------
public class StatusManager<T>
{
	private T mStatus;
	private T mPreStatus;
	private T mNextStatus;
	private bool mChangeRequest;
	private bool mChanged;

	public StatusManager(T aStatus)
	{
		mStatus = aStatus;
		mPreStatus = aStatus;
		mNextStatus = aStatus;
		mChangeRequest = false;
		// 最初の状態に入った最初のフレームも IsChanged で分かるようにする
		mChanged = true;
	}

	// a_changed: 最初の状態に入った最初のフレームを IsChanged で知らせるか
	public StatusManager(T aStatus, bool aChanged) : this(aStatus)
	{
		// With false, IsChanged stays false until the first committed change.
		mChanged = aChanged;
	}

	public T GetStatus()
	{
		return mStatus;
	}

	public T GetPreStatus()
	{
		return mPreStatus;
	}

	public T GetNextStatus()
	{
		return mNextStatus;
	}

	public bool IsChanged()
	{
		return mChanged;
	}

	// 次の状態を予約する(Update で確定)
	public void Change(T aStatus)
	{
		mNextStatus = aStatus;
		mChangeRequest = true;
	}

	// 状態をすぐに置き換える。予約は取り消す。
	// aChanged が true なら次の Update で変化として扱い、IsChanged が1フレーム true になる
	public void Reset(T aStatus, bool aChanged = false)
	{
		mPreStatus = mStatus;
		mStatus = aStatus;
		mNextStatus = aStatus;
		// With aChanged true, the next Update commits the same status again and raises IsChanged
		// for one frame.
		mChangeRequest = aChanged;
		mChanged = false;
	}

	// フレームの終わりに呼ぶ
	public void Update()
	{
		if (mChangeRequest)
		{
			mChangeRequest = false;
			// PreStatus moves only on a real change, so Change to the current status still raises
			// IsChanged but keeps the old PreStatus.
			if (!object.Equals(mStatus, mNextStatus))
			{
				mPreStatus = mStatus;
			}
			mStatus = mNextStatus;
			mChanged = true;
		}
		else
		{
			// With no request pending, IsChanged drops on the next Update, so it lasts exactly one
			// frame.
			mChanged = false;
		}
	}
}

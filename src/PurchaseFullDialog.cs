//------------------------------------------------------------------------------
/**
	@file	PurchaseFullDialog.cs
	@brief	画面いっぱいの課金ダイアログ。流れは PurchaseDialog と同じ。
			GameProfile.mOldPurchaseDialog が false の時に PurchaseDialog.CreatePurchaseDialog が作る。
*/
//------------------------------------------------------------------------------
public class PurchaseFullDialog : PurchaseDialog
{
	// 出ている数
	private static int mShowCount = 0;

	// 出ているか
	public static bool IsShow()
	{
		// Counts live instances: Awake adds one and OnDestroy removes one, so this is true while
		// any instance exists.
		return mShowCount > 0;
	}

	public override void Awake()
	{
		base.Awake();
		mShowCount++;
	}

	public override void OnDestroy()
	{
		mShowCount--;
		base.OnDestroy();
	}
}

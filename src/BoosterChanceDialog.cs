using System.Collections.Generic;
using SpecialChanceConditionSet;
using UnityEngine;
using UnityEngine.Events;

//---------------------------------------------------------------------------
/**
 *	@file	BoosterChanceDialog.cs
 *	@brief	チャンス(スターゲットなど)を申し出るダイアログ。
 *			条件(SPECIAL_CHANCE の SpecialChanceConditionItem)を満たした時だけ TryMake で作られる
 */
//---------------------------------------------------------------------------
public class BoosterChanceDialog : ConfirmDialog
{
	public new enum SELECT_ITEM
	{
		CANCEL = 0,
		CONSUME,
		FIRST_CONSUME,
	}

	private CHANCE_MODE mMode;

	private List<UnityAction<BoosterChanceDialog.SELECT_ITEM>> mClosedEvent = new List<UnityAction<BoosterChanceDialog.SELECT_ITEM>>();

	//---------------------------------------------------------------------------
	/**
	 *	@brief	a_mode の条件の項目のどれかが a_option で満たされていればダイアログを a_parent の下に作る
	 *	@return	作ったら true
	 */
	//---------------------------------------------------------------------------
	public static bool TryMake(CHANCE_MODE a_mode, GameObject a_parent, out BoosterChanceDialog a_dialog, SpecialChanceConditionItem.Option a_option)
	{
		a_dialog = null;
		ResScriptableObject res = ResourceManager.LoadScriptableObject("SPECIAL_CHANCE");
		if (res == null || res.Container == null)
		{
			return false;
		}
		bool achieve = false;
		foreach (ScriptableObject obj in res.Container.mObjects)
		{
			SpecialChanceConditionItem item = obj as SpecialChanceConditionItem;
			if (item != null && item.Mode == a_mode && item.IsAchieve(a_option))
			{
				achieve = true;
				break;
			}
		}
		if (!achieve)
		{
			return false;
		}
		a_dialog = Util.CreateGameObject("BoosterChanceDialog", a_parent).AddComponent<BoosterChanceDialog>();
		a_dialog.mMode = a_mode;
		return true;
	}

	public override void Start()
	{
		string key = mMode.ToString();
		base.Init(Localization.Get("Chance_Title_" + key), Localization.Get("Chance_Desc_" + key), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
		base.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
		base.Start();
	}

	// 「はい」はチャンスを使う、「いいえ」はやめる
	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM i)
	{
		BoosterChanceDialog.SELECT_ITEM item = (i == ConfirmDialog.SELECT_ITEM.YES) ? BoosterChanceDialog.SELECT_ITEM.CONSUME : BoosterChanceDialog.SELECT_ITEM.CANCEL;
		foreach (UnityAction<BoosterChanceDialog.SELECT_ITEM> call in mClosedEvent)
		{
			call(item);
		}
	}

	// 閉じた時に呼ぶものを置き換える
	public void SetClosedEvent(UnityAction<BoosterChanceDialog.SELECT_ITEM>[] a_events)
	{
		mClosedEvent.Clear();
		mClosedEvent.AddRange(a_events);
	}
}

/*
 * Offers a chance confirmation that the static TryMake creates only when an item of the requested
 * mode in the SPECIAL_CHANCE asset accepts the given option. Start shows a yes/no ConfirmDialog
 * whose title and text keys are built from the mode name. On yes, the dialog takes one of each
 * booster kind the item lists, saves, and reports CONSUME or FIRST_CONSUME; on no it reports
 * CANCEL. The result goes to every action set with SetClosedEvent.
 */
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

	// 満たした条件の項目(受けると、その所持ブースターを使う)
	private SpecialChanceConditionItem mItem;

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
		SpecialChanceConditionItem achieve = null;
		// Scans in asset order and stops at the first match, so when several items of one mode
		// match, the earliest one wins.
		foreach (ScriptableObject obj in res.Container.mObjects)
		{
			SpecialChanceConditionItem item = obj as SpecialChanceConditionItem;
			if (item != null && item.Mode == a_mode && item.IsAchieve(a_option))
			{
				achieve = item;
				break;
			}
		}
		if (achieve == null)
		{
			return false;
		}
		a_dialog = Util.CreateGameObject("BoosterChanceDialog", a_parent).AddComponent<BoosterChanceDialog>();
		a_dialog.mMode = a_mode;
		a_dialog.mItem = achieve;
		return true;
	}

	public override void Start()
	{
		// The enum name becomes the key suffix; for example, STAR_GET gives Chance_Title_STAR_GET
		// and Chance_Desc_STAR_GET.
		string key = mMode.ToString();
		base.Init(Localization.Get("Chance_Title_" + key), Localization.Get("Chance_Desc_" + key), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
		base.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
		base.Start();
	}

	// 「はい」はチャンスを使う(条件の所持ブースターを1つずつ使う。初めて出たチャンスなら FIRST_CONSUME)、「いいえ」はやめる
	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM i)
	{
		BoosterChanceDialog.SELECT_ITEM item = BoosterChanceDialog.SELECT_ITEM.CANCEL;
		if (i == ConfirmDialog.SELECT_ITEM.YES)
		{
			PlayerData data = mGame.mPlayer.Data;
			foreach (Def.BOOSTER_KIND kind in mItem.PossessBooster)
			{
				// 無料でもらった分から使う
				Dictionary<Def.BOOSTER_KIND, int> pool = (data.FreeBoosters.ContainsKey(kind) && data.FreeBoosters[kind] > 0) ? data.FreeBoosters : data.Boosters;
				// When the free count is missing or zero, the paid count in Boosters is
				// decremented instead.
				pool[kind] -= 1;
			}
			mGame.Save();
			// A ChanceCount of 1 or less for this mode gives FIRST_CONSUME; a count of 2 or more
			// gives CONSUME.
			item = (data.ChanceCount[mMode] <= 1) ? BoosterChanceDialog.SELECT_ITEM.FIRST_CONSUME : BoosterChanceDialog.SELECT_ITEM.CONSUME;
		}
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

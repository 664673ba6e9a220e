/*
 * Builds the flat item list for a four-column partner grid from GameMain's companion table, and
 * draws the ribbon used for category headers. CreatePartnerList groups companions by category in
 * ascending key order. For each group it emits a header item, blank padding to the end of that
 * row, the group's partners, and more padding. FillRow does the padding, so each header starts a
 * row. A partner counts as owned when the player's level for it is above zero.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	PartnerListItem.cs
 *	@brief	パートナー一覧(4列)の項目。data が null の項目は見出しか空き(category 255)
 */
//---------------------------------------------------------------------------
public class PartnerListItem : SMVerticalListItem
{
	/**	一覧の列数	*/
	public const int COLUMN_NUM = 4;
	/**	空きの項目の分類	*/
	public const int CATEGORY_NONE = 255;

	/**	パートナー(見出しと空きは null)	*/
	public CompanionData data;
	/**	分類	*/
	public int category = CATEGORY_NONE;
	/**	持っているパートナーか	*/
	public bool enable;

	/// <summary>
	/// GameMain.mCompanionData を分類ごとに並べる。分類ごとに見出しの行から始め、行の余りは空きで埋める。
	/// a_ownedOnly が true なら持っているパートナーだけ
	/// </summary>
	public static List<SMVerticalListItem> CreatePartnerList(bool a_ownedOnly)
	{
		GameMain game = GameMain.Instance;
		List<SMVerticalListItem> list = new List<SMVerticalListItem>();
		// SortedDictionary makes groups come out in ascending category order whatever the table
		// order is; within a group the companion table order is kept, and a group exists only once
		// a partner is added to it.
		SortedDictionary<int, List<CompanionData>> groups = new SortedDictionary<int, List<CompanionData>>();
		for (int i = 0; i < game.mCompanionData.Count; i++)
		{
			CompanionData data = game.mCompanionData[i];
			bool have = game.mPlayer.GetCompanionLevel(data.index, true) > 0;
			if (a_ownedOnly && !have)
			{
				continue;
			}
			if (!groups.ContainsKey(data.category))
			{
				groups.Add(data.category, new List<CompanionData>());
			}
			groups[data.category].Add(data);
		}
		foreach (KeyValuePair<int, List<CompanionData>> group in groups)
		{
			// A header carries only the category and leaves data null. Example: a group of five
			// partners starting at a row boundary takes a header plus three blanks to fill one
			// row, the five partners bring the count to nine, and the second FillRow pads it to
			// twelve.
			list.Add(new PartnerListItem { category = group.Key });
			FillRow(list);
			foreach (CompanionData data in group.Value)
			{
				// enable is worked out per item, so with a_ownedOnly false the unowned partners
				// still appear but are flagged false.
				list.Add(new PartnerListItem { data = data, category = group.Key, enable = game.mPlayer.GetCompanionLevel(data.index, true) > 0 });
			}
			FillRow(list);
		}
		return list;
	}

	// 行の余りを空きで埋める
	private static void FillRow(List<SMVerticalListItem> a_list)
	{
		// Adds nothing when the count is already a multiple of four.
		while (a_list.Count % COLUMN_NUM != 0)
		{
			a_list.Add(new PartnerListItem());
		}
	}

	/// <summary>
	/// 分類の見出しのリボンを作る
	/// </summary>
	public static void CreateCategoryRibbon(GameObject a_parent, int a_depth, int a_category)
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UISprite ribbon = Util.CreateSprite("CategoryRibbon", a_parent, image);
		Util.SetSpriteInfo(ribbon, "instruction_accessory10", a_depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Left);
		UILabel label = Util.CreateLabel("CategoryName", ribbon.gameObject, GameMain.LoadFont());
		// The label is a child of the ribbon one depth higher, 20 units right of the left pivot,
		// and its text key is "PartnerCategory_" followed by the category number.
		Util.SetLabelInfo(label, Localization.Get("PartnerCategory_" + a_category), a_depth + 1, new Vector3(20f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Left);
	}
}

/*
 * A list row holding a shop item and an enabled flag.
 */
using UnityEngine;

public class ShopItemListItem : SMVerticalListItem {
	public bool enable;
	public ShopItemData data;
}

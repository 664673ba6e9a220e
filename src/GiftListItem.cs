/*
 * Holds a gift, a friend, or both as one row in a vertical list. Sorting puts larger create or
 * update epochs first and gift rows before friend-only rows. Each frame it rewrites a countdown
 * label for gifts in category 18.
 */
using UnityEngine;
using System;

public class GiftListItem : SMVerticalListItem, System.IComparable
{
	public bool selected = false;

	public GiftItem gift = null;
	public MyFriend friend = null;

	public int sendCategory;
	public int sendkind;
	public DateTime? expired = null;
	public UILabel message;

	#region IComparable implementation
	/// <summary>
	/// Used by the non-generic sort; a non-GiftListItem argument becomes null and takes the null
	/// branch.
	/// </summary>
	int System.IComparable.CompareTo (object _obj)
	{
		return (this.CompareTo(_obj as GiftListItem));
	}
	#endregion
	public int CompareTo (GiftListItem _obj)
	{
		try{
			// A null comparison returns int.MinValue, so this item sorts before the other.
			// Gift items sort before friend-only items; a throwing comparison counts as equal.
			if(_obj == null)
				return int.MinValue;
			if(ReferenceEquals(this, _obj))
				return 0;
			if(gift != null && _obj.gift != null)
				return -(int)(gift.CreateTimeEpoch - _obj.gift.CreateTimeEpoch);
			if((gift != null) != (_obj.gift != null))
				return gift != null ? -1 : 1;
			if(friend != null && _obj.friend != null)
				return -(int)(friend.Data.UpdateTimeEpoch - _obj.friend.Data.UpdateTimeEpoch);
			if((friend != null) != (_obj.friend != null))
				return friend != null ? -1 : 1;
		}
		catch(Exception){
		}
		return 0;
	}

	public static GiftListItem Make(GiftItem a_gift, MyFriend a_friend, DateTime? expired = null)
	{
		return new GiftListItem {
			gift = a_gift,
			friend = a_friend,
			expired = expired,
		};
	}

	public override void Update()
	{
		base.Update();
		if(message != null && gift != null){
			if(gift.Data.ItemCategory == 18){
				int minutes = 0;
				int seconds = 0;
				// A missing or already passed expiry shows 0 minutes 0 seconds.
				if(expired != null){
					DateTime exp = (DateTime)expired;
					TimeSpan span = exp - DateTime.Now;
					if(span.TotalSeconds > 0){
						// These are components, so any whole hours are left out.
						minutes = span.Minutes;
						seconds = span.Seconds;
					}
				}
				message.text = Util.MakeLText("FriendHelpBeRequest01") + "\n" + Util.MakeLText("FriendHelpBeRequest_Time", minutes, seconds);
			}
		}
	}
}

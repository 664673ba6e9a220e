/*
 * Holds login bonus entries and a server time, with lookups and removals by login ID or by list
 * position. FinishedConnect runs Convert on each entry in place, and Reset empties the list
 * without discarding it and zeroes the time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SMDLoginBonusData  {
	public List<GetLoginBonusResponse> login_bonus { get; set; }
	public Int64 server_time { get; set; }

	public bool HasLoginData {
		get { return login_bonus != null && login_bonus.Count > 0; }
	}

	public SMDLoginBonusData()
	{
		
	}

	public void FinishedConnect()
	{
		if (login_bonus==null) {return;}
		for(int i = 0; i < login_bonus.Count; ++i)
		{
			login_bonus[i].Convert();
		}
	}

	public void Reset()
	{
		if(login_bonus != null)
		{
			login_bonus.Clear();
		}
		server_time = 0;
	}
	
	public List<int> GetLoginBonusCategoryList()
	{
		// Stays null when the list is null, so callers get null rather than an empty list;
		// otherwise IDs come out in list order.
		List<int> rlist = null;
		if(login_bonus != null)
		{
			rlist = new List<int>();
			for(int i = 0; i < login_bonus.Count; ++i)
			{
				rlist.Add(login_bonus[i].LoginID);
			}
		}
		return rlist;
	}

	public void RemoveLoginBonusData(int a_loginID)
	{
		GetLoginBonusResponse loginData = GetLoginBonus(a_loginID);
		if(loginData == null)
		{
			return;
		}
		login_bonus.Remove(loginData);
	}

	public void RemoveLoginBonusDataByIndex(int a_index)
	{
		if(login_bonus == null)
		{
			return;
		}
		// Any index at or past Count is ignored; with three entries, index 3 does nothing.
		if(login_bonus.Count <= a_index)
		{
			return;
		}
		login_bonus.RemoveAt(a_index);
	}

	public GetLoginBonusResponse GetLoginBonusByIndex(int a_index)
	{
		if(login_bonus == null)
		{
			return null;
		}
		if(login_bonus.Count <= a_index)
		{
			return null;
		}
		return login_bonus[a_index];
	}

	public GetLoginBonusResponse GetLoginBonus(int a_loginID)
	{
		if(login_bonus == null)
		{
			return null;
		}
		// Returns the first entry whose LoginID matches, or null; with duplicate IDs,
		// RemoveLoginBonusData removes only that first one.
		return login_bonus.Find(a => a.LoginID.CompareTo(a_loginID) == 0);
	}
	public List<LoginBonusRewardData> GetLoginBonusRewardList(int a_loginID)
	{
		GetLoginBonusResponse loginData = GetLoginBonus(a_loginID);
		if(loginData == null)
		{
			return null;
		}
		return loginData.RewardList;
	}

	public string GetLoginBonusImageURL(int a_loginID)
	{
		GetLoginBonusResponse loginData = GetLoginBonus(a_loginID);
		if(loginData == null)
		{
			return string.Empty;
		}
		return loginData.ImageURL;
	}
}

/*
 * Plain data holder for one user's identifiers, icon, progress, nickname and played stages; it has
 * no behaviour, and all its fields are public.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	SearchUserData.cs
 *	@brief	ダイアログに渡すユーザーの情報(番号、アイコン、進み具合、名前)
 */
//---------------------------------------------------------------------------
public class SearchUserData
{
	public int uuid;
	public int iconid;
	public int iconlvl;
	public int series;
	public int lvl;
	public string nickname;
	public string fbid;
	public List<PlayStageParam> PlayStage;
}

using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GDPRListItem.cs
	@brief	GDPRAcceptDialog のタブの一覧の項目
*/
//------------------------------------------------------------------------------
public class GDPRListItem : SMVerticalListItem
{
	// 項目の内容
	public GDPRInfo mInfo;
	// タブの画像と名前
	public UISprite mTab;
	/// <summary>
	/// Only fields; nothing in this class keeps mSelected and mCheck in step.
	/// </summary>
	public UILabel mName;
	// チェックの画像(チェックの無い項目は null)
	public UISprite mCheck;
	// チェックされているか
	public bool mSelected;
}

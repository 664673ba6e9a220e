/*
 * Plain holder for the text, image, link, attachment name and excluded IDs of one post or invite;
 * no property is given a default, so the strings and ExcludeIds start as null.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSPostData.cs
 *	@brief	SNS に投稿・招待する内容(ダイアログが組み立てる)
 */
//---------------------------------------------------------------------------
public class BIJSNSPostData : IBIJSNSPostData
{
	public string Title { get; set; }
	public string Message { get; set; }
	public string ImageURL { get; set; }
	public string LinkURL { get; set; }
	// 添付する画像のファイル名
	public string FileName { get; set; }
	// 招待から外す相手の ID
	public List<string> ExcludeIds { get; set; }
}

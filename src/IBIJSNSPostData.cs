//---------------------------------------------------------------------------
/**
 *	@file	IBIJSNSPostData.cs
 *	@brief	SNS に投稿・招待する内容
 */
//---------------------------------------------------------------------------
public interface IBIJSNSPostData
{
	/// <summary>
	/// All read-only; the implementer fixes what is posted.
	/// </summary>
	string Title { get; }
	string Message { get; }
	string ImageURL { get; }
	string LinkURL { get; }
}

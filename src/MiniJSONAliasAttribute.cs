//---------------------------------------------------------------------------
/**
 *	@file	MiniJSONAliasAttribute.cs
 *	@brief	MiniJSONSerializerでメンバーをJSONの別名で読み書きする属性
 *			[MiniJSONAlias("name")] として使う.
 */
//---------------------------------------------------------------------------

using System;

/// <summary>
/// One alias per member; when present it replaces the member name as the JSON key for both writing
/// and reading.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class MiniJSONAliasAttribute : Attribute
{
	private string mAlias;

	public MiniJSONAliasAttribute(string a_alias)
	{
		mAlias = a_alias;
	}

	/**	JSON上の名前	*/
	public string Alias { get { return mAlias; } }
}

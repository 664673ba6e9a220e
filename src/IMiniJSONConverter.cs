//---------------------------------------------------------------------------
/**
 *	@file	IMiniJSONConverter.cs
 *	@brief	MiniJSONSerializerで型ごとの変換を行うコンバーター
 */
//---------------------------------------------------------------------------

public interface IMiniJSONConverter
{
	/**	オブジェクトからJSONに書ける値(IDictionary/IList/string/数値/bool/null)へ変換	*/
	object ConvertTo(object a_obj);

	/**	デコードされたJSONの値からオブジェクトへ変換	*/
	object ConvertFrom(object a_json);
}

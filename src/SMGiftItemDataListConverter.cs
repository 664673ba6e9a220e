/*
 * Converts a list of gift items to and from a JSON array in which each element is a separate JSON
 * string. ConvertTo serializes every item with the shared mapper. ConvertFrom parses each string
 * into a new item and drops the entries whose parse throws, so its list can be shorter than the
 * array.
 */
using System.Collections;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
////GiftItemData のリストをシリアライズするコンバーター
//


public class SMGiftItemDataListConverter : IMiniJSONConverter
{


	public SMGiftItemDataListConverter()
	{
	}


	private static string ToSS(object obj)
	{
		return (obj==null)?string.Empty:obj.ToString();
	}

	private static T GetEnumValue<T>(object obj)
	{
		return (T)System.Enum.Parse(typeof(T), ToSS(obj));
	}

	public object ConvertTo(object  a_obj)
	{
		// A null list returns null; an argument of any other type makes this cast throw.
		List<GiftItemData> GiftItemDataList = (List<GiftItemData>)a_obj;
        if( GiftItemDataList == null )
        {
            return null;
        }

        List<object> liList = new List<object>();

        foreach( GiftItemData item in GiftItemDataList )
        {
            var json = new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER ).Serialize<GiftItemData>( item );
            liList.Add( json );
        }

		return liList;
    }

	public object ConvertFrom(object a_json)
	{
        // The array must arrive as an ArrayList; any other shape returns null.
        ArrayList jsonArrayLi = a_json as ArrayList;
        if( jsonArrayLi == null )
        {
            return null;
        }

        List<GiftItemData> GiftItemDataList = new List<GiftItemData>();

        foreach( var item in jsonArrayLi )
        {
            string jsonTxt = item as string;
            // Each element gets a fresh object, and it is added only after Populate returns, so an
            // element that fails to parse adds nothing to the result.
            try
            {
                GiftItemData GiftItemData = new GiftItemData();
                (new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER )).Populate<GiftItemData>( ref GiftItemData, jsonTxt );
                GiftItemDataList.Add( GiftItemData );
            }
            catch( System.Exception )
            {
            }
        }

        return GiftItemDataList;
    }
}

/*
 * Converts a list of friend entries to and from a JSON array of per-item JSON strings. ConvertTo
 * serializes each MyFriendData with the shared mapper. ConvertFrom populates a fresh MyFriendData
 * from each string and silently skips the strings whose parse throws.
 */
using System.Collections;
using System.Collections.Generic;
using System;


///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
////MyFriendData のリストをシリアライズするコンバーター
//


public class SMMyFriendDataListConverter : IMiniJSONConverter
{


	public SMMyFriendDataListConverter()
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
		// A null list returns null, while an argument that is not a List<MyFriendData> makes this
		// cast throw.
		List<MyFriendData> MyFriendDataList = (List<MyFriendData>)a_obj;
        if( MyFriendDataList == null )
        {
            return null;
        }

        List<object> liList = new List<object>();

        foreach( MyFriendData item in MyFriendDataList )
        {
            var json = new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER ).Serialize<MyFriendData>( item );
            liList.Add( json );
        }

		return liList;
    }

	public object ConvertFrom(object a_json)
	{
        // Only an ArrayList is accepted as the decoded array; anything else returns null.
        ArrayList jsonArrayLi = a_json as ArrayList;
        if( jsonArrayLi == null )
        {
            return null;
        }

        List<MyFriendData> MyFriendDataList = new List<MyFriendData>();

        foreach( var item in jsonArrayLi )
        {
            string jsonTxt = item as string;
            // An item is added only after Populate returns, so an element that fails to parse
            // contributes nothing to the result.
            try
            {
                MyFriendData MyFriendData = new MyFriendData();
                (new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER )).Populate<MyFriendData>( ref MyFriendData, jsonTxt );
                MyFriendDataList.Add( MyFriendData );
            }
            catch( System.Exception )
            {
            }
        }

        return MyFriendDataList;
    }
}

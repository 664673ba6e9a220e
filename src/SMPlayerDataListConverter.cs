/*
 * Converts a list of player records to and from a JSON array whose elements are individual JSON
 * strings. ConvertTo serializes each PlayerData through the shared mapper. ConvertFrom populates a
 * new PlayerData per string and leaves out any entry whose parse throws.
 */
using System.Collections;
using System.Collections.Generic;
using System;


///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
////PlayerData のリストをシリアライズするコンバーター
//


public class SMPlayerDataListConverter : IMiniJSONConverter
{


	public SMPlayerDataListConverter()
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
		// A null list returns null; passing any other type makes the cast throw.
		List<PlayerData> playerDataList = (List<PlayerData>)a_obj;
        if(playerDataList == null)
        {
            return null;
        }

        List<object> liList = new List<object>();

        foreach( PlayerData item in playerDataList )
        {
            var json = new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER ).Serialize<PlayerData>( item );
            liList.Add( json );
        }

		return liList;
    }

	public object ConvertFrom(object a_json)
	{
        // The decoded array must be an ArrayList, otherwise the result is null.
        ArrayList jsonArrayLi = a_json as ArrayList;
        if( jsonArrayLi == null )
        {
            return null;
        }

        List<PlayerData> playerDataList = new List<PlayerData>();

        foreach( var item in jsonArrayLi )
        {
            string jsonTxt = item as string;
            // The exception from a bad element is swallowed, so the loop goes on to the remaining
            // elements and the list holds only the parsed ones.
            try
            {
                PlayerData playerData = new PlayerData();
                (new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER )).Populate<PlayerData>( ref playerData, jsonTxt );
                playerDataList.Add( playerData );
            }
            catch( System.Exception )
            {
            }
        }

        return playerDataList;
    }
}

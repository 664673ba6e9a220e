/*
 * Converts a list of PlayerClearData records to and from a JSON array of per-record JSON strings.
 * ConvertTo serializes each record with the shared mapper. ConvertFrom populates a fresh record
 * from each string and drops the ones whose parse throws, so the output can be shorter than the
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using System;


///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
////PlayerClearData のリストをシリアライズするコンバーター
//


public class SMPlayerStageDataListConverter : IMiniJSONConverter
{


	public SMPlayerStageDataListConverter()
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
		// A null list returns null, and an argument of another type makes this cast throw.
		List<PlayerClearData> playerDataList = (List<PlayerClearData>)a_obj;
        if(playerDataList == null)
        {
            return null;
        }

        List<object> liList = new List<object>();

        foreach( PlayerClearData item in playerDataList )
        {
            var json = new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER ).Serialize<PlayerClearData>( item );
            liList.Add( json );
        }

		return liList;
    }

	public object ConvertFrom(object a_json)
	{
        // Accepts the decoded array only as an ArrayList and returns null for any other input.
        ArrayList jsonArrayLi = a_json as ArrayList;
        if( jsonArrayLi == null )
        {
            return null;
        }

        List<PlayerClearData> playerDataList = new List<PlayerClearData>();

        foreach( var item in jsonArrayLi )
        {
            string jsonTxt = item as string;
            // Each element is parsed into its own new object and is added only after Populate
            // returns, so an element that fails leaves no entry behind.
            try
            {
                PlayerClearData playerData = new PlayerClearData();
                (new MiniJSONSerializer( JsonExtension.DEFAULT_MAPPER )).Populate<PlayerClearData>( ref playerData, jsonTxt );
                playerDataList.Add( playerData );
            }
            catch( System.Exception )
            {
            }
        }

        return playerDataList;
    }
}

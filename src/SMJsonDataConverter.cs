/*
 * Wraps a single SMJsonData object as a two-entry dictionary: Key holds the name from GetName and
 * Value holds the object's own JSON text from SerializeToJson. ConvertFrom reads the pair back.
 * There Key, not the type parameter, chooses which concrete class is created and then filled by
 * DeserializeFromJson.
 */
using System.Collections;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
//SMJsonDataから継承しているデータをシリアライズするコンバーター
//

public class SMJsonDataConverter<T> : IMiniJSONConverter
	where T : SMJsonData
{
    static Dictionary<string,int> hash;

	public SMJsonDataConverter()
	{
	}

	private static string ToSS(object obj)
	{
		return (obj==null)?string.Empty:obj.ToString();
	}

	private static TE GetEnumValue<TE>(object obj)
	{
		return (TE)System.Enum.Parse(typeof(TE), ToSS(obj));
	}

	public object ConvertTo(object  a_obj)
	{
		// A null argument passes through the cast and returns null; a value of any other type
		// throws here.
		T stageTypeObj = (T)a_obj;
		if( stageTypeObj == null ) { return null; }

		System.Collections.Generic.IDictionary<string, object> root = new SortedDictionary<string, object>();

		string jsonTxt = stageTypeObj.SerializeToJson();

		root.Add( "Key", stageTypeObj.GetName() );
        root.Add( "Value", jsonTxt );

		return root;
	}

	/// <summary>
	/// Returns null if the argument is not a dictionary, or if Key or Value is missing, empty or
	/// not a string.
	/// </summary>
	public object ConvertFrom(object a_json)
	{
		IDictionary root = a_json as IDictionary;
		if( root == null ) { return null; }

		string key = String.Empty;
		if( root.Contains( "Key" ) == true )
		{
		    key = root[ "Key" ] as string;
		}

        if( string.IsNullOrEmpty( key ) == true )
        {
            return null;
        }

        string value = String.Empty;
        if( root.Contains( "Value" ) == true )
        {
            value = root[ "Value" ] as string;
        }

        if( string.IsNullOrEmpty( value ) == true )
        {
            return null;
        }

		SMJsonData lv_result = null;

		// Key names map to classes: "PlayerStageData" builds a PlayerClearData and
		// "PlayerSeriesData" builds a PlayerMapData. Any key not listed leaves the result null.
		switch( key )
		{
		case "PlayerData":
            lv_result = new PlayerData();
            lv_result.DeserializeFromJson( value );
            break;
        case "MyFriend":
            lv_result = new MyFriendData();
            lv_result.DeserializeFromJson( value );
            break;
        case "GiftItem":
            lv_result = new GiftItemData();
            lv_result.DeserializeFromJson( value );
            break;
        case "PlayerStageData":
            lv_result = new PlayerClearData();
            lv_result.DeserializeFromJson( value );
            break;
        case "PlayerSeriesData":
            lv_result = new PlayerMapData();
            lv_result.DeserializeFromJson( value );
            break;
		}

        // Key picks the class, so the returned object is not a T whenever Key names a different
        // type.
        return lv_result;
    }
}

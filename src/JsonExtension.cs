/**
 *	@file	JsonExtension.cs
 *	@brief	拡張メソッド
 *	@date	2014/02/17
 */

using System.IO;
using System.Collections.Generic;

/**
 *  拡張クラス.
 */
public static class JsonExtension
{
	/// <summary>
	/// Registers the converters the serializers below use, by type. The static constructor runs
	/// before the first access, so DEFAULT_MAPPER is filled before any load or save. The list
	/// converters also pass this map when they serialize each element.
	/// </summary>
	static JsonExtension()
	{
		DEFAULT_MAPPER = new Dictionary<System.Type, IMiniJSONConverter>();
		DEFAULT_MAPPER[typeof(SMGridData)] = new GridDataConverter();
		DEFAULT_MAPPER[typeof(System.DateTime)] = new DateTimeConverter();
		DEFAULT_MAPPER[typeof(PlayerData)] = new SMJsonDataConverter<PlayerData>();
		DEFAULT_MAPPER[typeof(PlayerMapData)] = new SMJsonDataConverter<PlayerMapData>();
		DEFAULT_MAPPER[typeof(MyFriendData)] = new SMJsonDataConverter<MyFriendData>();
		DEFAULT_MAPPER[typeof(GiftItemData)] = new SMJsonDataConverter<GiftItemData>();
		DEFAULT_MAPPER[typeof(PlayerClearData)] = new SMJsonDataConverter<PlayerClearData>();

		DEFAULT_MAPPER[typeof( System.Collections.Generic.List<PlayerData> )] = new SMPlayerDataListConverter();
		DEFAULT_MAPPER[typeof( System.Collections.Generic.List<MyFriendData> )] = new SMMyFriendDataListConverter();
		DEFAULT_MAPPER[typeof( System.Collections.Generic.List<GiftItemData> )] = new SMGiftItemDataListConverter();
		DEFAULT_MAPPER[typeof( System.Collections.Generic.List<PlayerClearData> )] = new SMPlayerStageDataListConverter();
	}

	/// <summary>
	/// Shared by every serializer in these files. readonly fixes only the reference; entries in the
	/// map can still be changed.
	/// </summary>
	public static readonly Dictionary<System.Type, IMiniJSONConverter> DEFAULT_MAPPER;

	/**	JSONデータからSMStageDataに変換	*/
	public static void LoadFromJson(this SMStageDataImpl data, string json, int reqVersion)
	{
		try
		{
			(new MiniJSONSerializer(JsonExtension.DEFAULT_MAPPER)).Populate<SMStageDataImpl>(ref data, json);
        }
		catch( System.Exception e )
		{
			JALTAROLog.E( "Error Load From Json:" + e.Message );
			// The parse error is logged and rethrown, so OnLoaded below runs only after a
			// successful populate.
			throw;
		}
		int formatVersion = data.FormatVersion;
		// Called after the populate so that it sees the fully loaded fields.
		data.OnLoaded();
	}

	/**	JSONデータからデータをロード	*/
	public static void LoadFromJsonFile(this SMStageDataImpl data, string path, int reqVersion)
	{
		// StreamReader throws if the file is missing, and LoadFromJson rethrows a parse error.
		using( StreamReader reader = new StreamReader(path) )
		{
			string json = reader.ReadToEnd();
			LoadFromJson( data, json, reqVersion );
			reader.Close();
		}
	}

	public static void LoadFromJson( this Player p, string json, int reqVersion )
    {
        try
        {
            (new MiniJSONSerializer(DEFAULT_MAPPER)).Populate<PlayerData>(ref p.Data, json);
        }
        catch( System.Exception e )
        {
            // Unlike the stage data load, the exception is only logged here and not rethrown, so
            // the caller gets no exception when the load fails.
            JALTAROLog.E( "Error Load From Json:" + e.Message);
        }
    }

    public static void LoadFromJsonFile( this Player p, string path, int reqVersion )
    {
        // StreamReader throws if the file cannot be opened. Parse errors raised inside
        // LoadFromJson are logged there and not passed on.
        using( StreamReader reader = new StreamReader( path ) )
        {
            string json = reader.ReadToEnd();
            LoadFromJson( p, json, reqVersion );
            reader.Close();
        }
    }

	/**  SMStageDataをJSONデータに変換	*/
	public static void SaveToJson(this SMStageDataImpl data, out string json, int reqVersion)
	{
		// Set before serializing so that the requested version is written into the JSON itself.
		data.FormatVersion = reqVersion;
		json = (new MiniJSONSerializer(DEFAULT_MAPPER)).Serialize<SMStageDataImpl>(data);

		// Reached only when serialization returned without throwing.
		data.OnSaved();
	}

	/**	JSONデータをファイルに保存	*/
	public static void SaveToJsonFile(this SMStageDataImpl data, string path, int reqVersion)
	{
		using( StreamWriter writer = new StreamWriter(path) )
		{
			string json=null;
			SaveToJson(data, out json, reqVersion);
			writer.Write(json);
		    writer.Flush();
			writer.Close();
		}
	}

	public static void SaveToJson( this Player p, out string json, int reqVersion )
	{
		// The requested version is narrowed to short before the data is serialized, so it appears
		// in the output.
		p.Data.Version = (short)reqVersion;
		json = (new MiniJSONSerializer(DEFAULT_MAPPER)).Serialize<PlayerData>(p.Data);
	}

	public static void SaveToJsonFile( this Player p, string path, int reqVersion )
	{
		using( StreamWriter writer = new StreamWriter( path ) )
		{
			string json = null;
			SaveToJson( p, out json, reqVersion );
			writer.Write( json );
			writer.Flush();
			writer.Close();
		}
	}
}

/*
 * Loads and caches per-event page data, splits the accessory table into a list of map-placed
 * accessories, and reads map route data from app resources. LoadEventPageData fills mEventPageData
 * the first time an event is asked for. GetCurrentEventPageData only reads that cache, so it
 * returns null until the current event's data has been loaded. LoadAccessoryData must run before
 * any GetAccessoryData overload, because the map list is built from the full list at load time.
 * Every lookup is a linear search that returns the first match.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.EventMapData.cs
	@brief	GameMain のうちイベントマップの分: イベントのページデータ、アクセサリの設定、
			マップのルート情報
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	// イベントのページデータの置き場所(アプリ内リソース、{0} はイベント番号)
	public const string EVENT_DATA_PATH = "Data/EventData_{0}.bin";
	// マップのルート情報の置き場所({0} はシリーズの接頭辞とイベント番号、{1} はコース)
	public const string MAP_ROUTE_PATH = "Data/MapRoute_{0}_{1}.bin";

	/**	アクセサリの設定全部 / マップに置くアクセサリ	*/
	public List<AccessoryData> mAccessoryData = new List<AccessoryData>();
	/// <summary>
	/// Replaced by a new list on each LoadAccessoryData, not cleared in place, so a reference taken
	/// earlier keeps the old contents.
	/// </summary>
	public List<AccessoryData> mMapAccessoryData = new List<AccessoryData>();
	/**	イベント番号 → ページデータ	*/
	public Dictionary<int, SMEventPageData> mEventPageData = new Dictionary<int, SMEventPageData>();
	/**	過去のイベントを今開いた / 期限を延ばしたところか(コックピットが残り時間を数え直す)	*/
	public bool mOldEventOpen = false;
	public bool mOldEventExtend = false;
	/**	おすすめのプレイヤー(マップに迷子として出す)	*/
	public List<SearchUserData> RandomUserList = new List<SearchUserData>();

	// null でなければゲームオブジェクトごと破棄して null にする
	public static void SafeDestroy<T>(ref T obj) where T : Component
	{
		// Unity's null check also treats an already destroyed component as null, so that case
		// skips Destroy.
		if (obj != null)
		{
			// Destroys the whole GameObject that holds the component, not only the component
			// itself.
			Destroy(obj.gameObject);
		}
		// The reference is nulled even when it was already null, so after the call the caller's
		// field always reads as cleared.
		obj = null;
	}

	/**	イベントのページデータを読む(読んであればそれを返す。無ければ null)	*/
	public SMEventPageData LoadEventPageData(int a_eventID)
	{
		SMEventPageData data;
		// A cache hit returns the same instance every time. A failed load is never stored, so each
		// later call for that event tries the file again.
		if (mEventPageData.TryGetValue(a_eventID, out data))
		{
			return data;
		}
		try
		{
			// The path comes from the event number, e.g. event 12 gives "Data/EventData_12.bin".
			data = new SMEventPageData(string.Format(EVENT_DATA_PATH, a_eventID));
		}
		catch (System.IO.FileNotFoundException)
		{
			// Only a missing file is turned into null. Any other exception from the constructor
			// reaches the caller, and nothing is cached.
			return null;
		}
		mEventPageData[a_eventID] = data;
		return data;
	}

	/**	今のイベントのページデータ(無ければ null)	*/
	public static SMEventPageData GetCurrentEventPageData()
	{
		GameMain game = Instance;
		SMEventPageData data;
		// Reads the cache for the player's current event without loading, so data not yet loaded
		// gives null.
		return game.mEventPageData.TryGetValue(game.mPlayer.Data.CurrentEventID, out data) ? data : null;
	}

	/**	アクセサリの表を読む。受け取る場面が "MAP" のものはマップに置くアクセサリにもする	*/
	public void LoadAccessoryData(string a_path)
	{
		LoadTableList(a_path, mAccessoryData, (AccessoryData data, JALTAROBinaryReader stream) => data.deserialize(stream));
		// Needs an exact, case-sensitive match on the unlock scene. The filter is redone in full
		// on every load.
		mMapAccessoryData = mAccessoryData.FindAll((AccessoryData x) => x.AccessoryUnlockScene == "MAP");
	}

	/**	番号のアクセサリ(無ければ null)	*/
	public AccessoryData GetAccessoryData(int a_index)
	{
		// Searches the full accessory list. The two overloads below search only the map-placed
		// list.
		return mAccessoryData.Find((AccessoryData x) => x.Index == a_index);
	}

	/**	マップのアニメのレイヤー名のアクセサリ(無ければ null)	*/
	public AccessoryData GetAccessoryData(string a_layerName)
	{
		return mMapAccessoryData.Find((AccessoryData x) => x.AnimeLayerName == a_layerName);
	}

	/**	イベントのコースのマップに置くアクセサリ(レイヤー名で探す。無ければ null)	*/
	public AccessoryData GetAccessoryData(Def.SERIES a_series, int a_eventID, short a_courseID, string a_layerName)
	{
		// All four fields must match. With duplicate rows, the first in table order wins.
		return mMapAccessoryData.Find((AccessoryData x) => x.Series == a_series && x.EventID == a_eventID
			&& x.CourseID == a_courseID && x.AnimeLayerName == a_layerName);
	}

	/**	イベントのコースのステージで受け取るアクセサリ(無ければ null)	*/
	public AccessoryData GetAccessoryDataOnMap(int a_eventID, short a_courseID, int a_main, int a_sub)
	{
		// Matches on event, course, main stage and sub stage; series and layer name are not
		// checked.
		return mMapAccessoryData.Find((AccessoryData x) => x.EventID == a_eventID && x.CourseID == a_courseID
			&& x.MainStage == a_main && x.SubStage == a_sub);
	}

	/**	イベントの種類のマップ1枚の高さ	*/
	public float GetMapSize(Def.EVENT_TYPE a_eventType)
	{
		return Def.MAP_DISPLAY_HEIGHT;
	}

	/**	アプリ内に持つマップのルート情報(無ければ null。その時はマップのアニメから作る)	*/
	public SMMapSsData GetMapRouteData(Def.SERIES a_series, int a_eventID, short a_courseID, float a_mapSize)
	{
		// A negative event ID adds no digits. With course 2, event 5 gives
		// "Data/MapRoute_<prefix>5_2.bin" and event -1 gives "Data/MapRoute_<prefix>_2.bin".
		string prefix = Def.SeriesPrefix[a_series] + (a_eventID >= 0 ? a_eventID.ToString() : string.Empty);
		string path = string.Format(MAP_ROUTE_PATH, prefix, a_courseID);
		// Probing with Resources.Load first means a missing route returns null instead of reaching
		// the binary reader.
		if (Resources.Load(path) == null)
		{
			return null;
		}
		SMMapSsData data = new SMMapSsData();
		// The map size is set on the data before Deserialize reads the route, and this order is
		// kept.
		data.MapSize(a_mapSize);
		// The using block disposes the reader even if Deserialize throws. The exception still
		// reaches the caller.
		using (JALTAROBinaryReader reader = new JALTAROResourceBinaryReader(path))
		{
			data.Deserialize(reader);
		}
		return data;
	}
}

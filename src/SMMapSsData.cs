/*
 * Turns the named parts of one or more map-page animations into two route graphs and a set of
 * per-kind entity tables, then answers lookups against them. Load calls Init, then for each page
 * LoadAnimation fetches the animation. ParseAnimation dispatches every part on the first
 * underscore-separated token of its name, and LoadPostProcess raises StageNum, RBNum and LineNum,
 * so labels on later pages are offset by the highest stage already seen. Stage, checkpoint and RB
 * parts become nodes in MapRoute, line parts become nodes in MapLineRoute, and most parts also
 * become SsMapEntity records. Deserialize rebuilds the same state from a binary stream whose
 * orders are already absolute, and the query methods either walk the main and sub chains of the
 * routes or filter the tables by page index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ssからマップデータを作る対応
/// </summary>
public class SMMapSsData
{
	/// <summary>
	/// Order given to changemap nodes. ParseAnimation names that node "RBP1000" on the main chain,
	/// so LoadPostProcess, which counts main nodes whose names contain "RBP", raises RBNum to 1000
	/// once a changemap part has been parsed. Deserialize names the node "RBPLast" instead.
	/// </summary>
	public const float CHANGEMAP_ORDER = 1000f;
	/// <summary>
	/// Accessory entities keyed by part name, "_" and zero-based page index, e.g.
	/// "accessory_tree_0" for part "accessory_tree" on the first page. AnimeKey holds the name
	/// without its prefix ("tree"), which is what the layer-based display update matches.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapAccessoryPosList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Entities from "obj" parts, placed at Def.MAP_ENTITY_Z instead of the per-part button depth.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapEntityPosList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// RB entities; AnimeKey holds the route order as text, and ParseAnimation also inserts a
	/// matching node into MapRoute.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapRBPosList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Emitter entities from "ep" and "eps" parts; ParseAnimation prefixes AnimeKey with
	/// "MapParticle_", while Deserialize stores the key as read.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapEmitterPosList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Moving objects from "op" parts (Angle 30) and "op0" parts (Angle 0) when parsed; Deserialize
	/// takes the angle from the stream.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapMoveObjectPosList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Entities from "nora" parts, always at unit scale.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapStrayUserList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Entities from "char" parts, always at unit scale; UpdateDisplaySilhouetteByLayer edits
	/// these.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapSilhouetteList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Line entities from "line" and "Lline" parts; only "line" parts also create MapLineRoute
	/// nodes.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapLineList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Sign entities; ParseAnimation keys them by part name plus the name remainder, while
	/// Deserialize keys them by part name plus page index.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapSignList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// ERB entities; unlike RB parts they never get a route node.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapERBPosList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Mask entities, keyed by part name plus the name remainder rather than by page index.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapMaskList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Changemap entities; each one also adds a main node at CHANGEMAP_ORDER.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapChangeList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Episode entities; when parsed, Angle carries the order in which they appeared on the page,
	/// and UpdateDisplayEpisodeSilhouetteByIndex matches their AnimeKey against an index.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapEpisodeList = new Dictionary<string, SsMapEntity>();
	/// <summary>
	/// Route of stage, checkpoint and RB nodes ordered by float order value, with sub branches
	/// reached from main nodes through NextSub. Init replaces it with a fresh route seeded with
	/// Stage1.
	/// </summary>
	public SMMapRoute<float> MapRoute = new SMMapRoute<float>();
    /// <summary>
    /// Page index of each stage or sub node in MapRoute, read by GetMapIndex. Only the first page
    /// recorded for a node is kept.
    /// </summary>
    public Dictionary<SMMapRoute<float>.RouteNode, int> MapRouteMapIndex = new Dictionary<SMMapRoute<float>.RouteNode, int>();
    /// <summary>
    /// Scale of the part named "map" for each page index, with z fixed at 1.
    /// </summary>
    public Dictionary<int, Vector3> MapScaleList = new Dictionary<int, Vector3>();
    /// <summary>
    /// Page index of each node in MapLineRoute, filled by line parts; the first recorded page wins.
    /// </summary>
    public Dictionary<SMMapRoute<float>.RouteNode, int> MapLineRouteMapIndex = new Dictionary<SMMapRoute<float>.RouteNode, int>();
    /// <summary>
    /// Separate route for line nodes, seeded with Line1 and walked by GetLine and GetLines.
    /// </summary>
    public SMMapRoute<float> MapLineRoute = new SMMapRoute<float>();
	/// <summary>
	/// Entities from "stage", "sub" and "L" parts, keyed by part name plus page index; Deserialize
	/// does not refill it.
	/// </summary>
	public Dictionary<string, SsMapEntity> MapStageList = new Dictionary<string, SsMapEntity>();
	public Dictionary<string, SsMapEntity> MapPointList = new Dictionary<string, SsMapEntity>();
    /// <summary>
    /// Highest integer order of a stage node on the main chain, raised by LoadPostProcess after
    /// each page. ParseAnimation adds it to every parsed label so numbering continues across pages.
    /// Example: if page 1 ends with a main stage whose Value truncates to 20, "cp_3" on page 2 gets
    /// order 23.
    /// </summary>
    private int StageNum;
    /// <summary>
    /// Highest integer order among main-chain nodes whose name contains "RBP".
    /// </summary>
    private int RBNum;
    /// <summary>
    /// Highest integer order among main-chain nodes of MapLineRoute whose name contains "Line".
    /// </summary>
    private int LineNum;
    /// <summary>
    /// Vertical span of one map page. A node's route offset is page index times this value, e.g. 2
    /// × 1136 = 2272 for the third page. Set it through MapSize before loading, since parsing reads
    /// it.
    /// </summary>
    private float mMapSize = 1136.0f;

	public SMMapSsData()
	{

	}

	// 指定レイヤの表示状態を更新
	public void UpdateDisplayMapAccessoryDataByLayer(string a_layerName, bool a_flg)
	{
		// Finds the entry whose AnimeKey equals the layer name, using culture-sensitive CompareTo
		// returning 0. Only the first match is used, and when nothing matches, nothing changes.
		string key = string.Empty;
		foreach (KeyValuePair<string, SsMapEntity> node in MapAccessoryPosList)
		{
			if(node.Value.AnimeKey.CompareTo(a_layerName) == 0)
			{
				// KeyにlayerはAnimekeyの値を持つ
				key = node.Key;
				// Leaving the loop before writing keeps the dictionary change outside the
				// enumeration, which would otherwise make the enumerator throw on its next step.
				break;
			}
		}

		if(!string.IsNullOrEmpty(key))
		{
			// Read, change and store back, so the update reaches the dictionary even if
			// SsMapEntity is a value type.
			SsMapEntity accessory = MapAccessoryPosList[key];
			accessory.EnableDisplay = a_flg;
			MapAccessoryPosList[key] = accessory;
		}
	}
	// 指定レイヤの表示状態を更新(キャラシルエット)
	public void UpdateDisplaySilhouetteByLayer(string a_layerName, bool a_flg)
	{
		// Same lookup as the accessory update, but over MapSilhouetteList, whose AnimeKey is the
		// text after "char_" in the part name.
		string key = string.Empty;
		foreach (KeyValuePair<string, SsMapEntity> node in MapSilhouetteList)
		{
			if(node.Value.AnimeKey.CompareTo(a_layerName) == 0)
			{
				// KeyにlayerはAnimekeyの値を持つ
                key = node.Key;
                break;
			}
		}

        if (!string.IsNullOrEmpty(key))
		{
			// Stored back after the loop for the same reason as in the accessory update.
			SsMapEntity silhouette = MapSilhouetteList[key];
			silhouette.EnableDisplay = a_flg;
			MapSilhouetteList[key] = silhouette;
		}
	}
	// 指定レイヤの表示状態を更新(エピソード選択画面シルエット)
	public void UpdateDisplayEpisodeSilhouetteByIndex(int a_index, bool a_flg)
	{
		// Episode AnimeKeys come from the part name after "episode_", so index 3 matches a part
		// named "episode_3". The integer is turned into its decimal text before comparing.
		string key = string.Empty;
		foreach (KeyValuePair<string, SsMapEntity> node in MapEpisodeList)
		{
			if(node.Value.AnimeKey.CompareTo(a_index.ToString()) == 0)
			{
				// KeyにindexはAnimekeyの値を持つ
                key = node.Key;
                break;
			}
		}

        if (!string.IsNullOrEmpty(key))
		{
			// Written back outside the loop, as in the other display updates.
			SsMapEntity accessory = MapEpisodeList[key];
			accessory.EnableDisplay = a_flg;
			MapEpisodeList[key] = accessory;
		}
	}

	// アクセサリリスト取得
	public List<SsMapEntity> GetAccessoryListInMapIndex(int a_mapIndex)
	{
		// Collects accessories whose MapAtlasIndex equals the page index. Each call builds a new
		// list, empty when nothing matches, in the dictionary's enumeration order.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapAccessoryPosList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	// マップエンチティリスト取得
	public List<SsMapEntity> GetMapEntityListInMapIndex(int a_mapIndex)
	{
		// Same page filter over obj entities; callers get a fresh list on every call.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapEntityPosList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	// マップRBリスト取得
	public List<SsMapEntity> GetMapRBListInMapIndex(int a_mapIndex)
	{
		// RB entities on one page; their AnimeKey is the route order as text, which ties each one
		// to a MapRoute node.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapRBPosList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}
	
	// マップERBリスト取得
	public List<SsMapEntity> GetMapERBListInMapIndex(int a_mapIndex)
	{
		// ERB entities on one page; these carry only position, scale and order text, with no route
		// node.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapERBPosList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}
	
	// マップチェンジリスト取得
	public List<SsMapEntity> GetMapChangeListInMapIndex(int a_mapIndex)
	{
		// Changemap entities on one page.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapChangeList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}
	
	// エミッターリスト取得
	public List<SsMapEntity> GetMapEmitterListInMapIndex(int a_mapIndex)
	{
		// Emitter entities on one page, both the "ep" and the "eps" kind.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapEmitterPosList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	// 動態オブジェクトリスト取得
	public List<SsMapEntity> GetMapMoveObjectListInMapIndex(int a_mapIndex)
	{
		// Moving objects on one page, both the "op" and the "op0" kind.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapMoveObjectPosList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	// 迷い客リスト取得
	public List<SsMapEntity> GetMapStrayUserListInMapIndex(int a_mapIndex)
	{
		// Stray entities on one page.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapStrayUserList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	// キャラシルエットリスト取得
	public List<SsMapEntity> GetMapSilhouetteListInMapIndex(int a_mapIndex)
	{
		// Silhouette entities on one page.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapSilhouetteList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}
	
	// ラインリスト取得
	public List<SsMapEntity> GetMapLineListInMapIndex(int a_mapIndex)
	{
		// Line entities on one page, covering both "line" points and "Lline" frames; the frames
		// carry Start and End taken from their names.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapLineList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	// 看板リスト取得
	public List<SsMapEntity> GetMapSignListInMapIndex(int a_mapIndex)
	{
		// Sign entities on one page.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapSignList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}
	
	// マスクリスト取得
	public List<SsMapEntity> GetMapMaskListInMapIndex(int a_mapIndex)
	{
		// Mask entities on one page.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapMaskList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}
	
	// エピソード選択画面シルエットリスト取得
	public List<SsMapEntity> GetMapEpisodeListInMapIndex(int a_mapIndex)
	{
		// Episode entities on one page; both loading paths set MapAtlasIndex, so this filter works
		// after either.
		List<SsMapEntity> list = new List<SsMapEntity>();
		foreach (KeyValuePair<string, SsMapEntity> node in MapEpisodeList)
		{
			if (node.Value.MapAtlasIndex == a_mapIndex)
			{
				list.Add(node.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// ステージ番号よりマップインデックス
	/// </summary>
	/// <param name="stageno"></param>
	/// <returns></returns>
	public int GetMapIndex(int a_stageno)
	{
			
		// Splits the stage number into master and sub parts with Def.SplitStageNo, turns them into
		// a route order, and looks that node up in MapRoute. A sub stage is searched under its
		// master node rather than on the main chain.
		int masterstageno;
		int subno;
		Def.SplitStageNo(a_stageno, out masterstageno, out subno);
		int mapIndex = 0;

		// The sub flag is set only when subno is non-zero, which is the same form sub nodes get
		// when they are inserted.
		float order = Def.GetRouteOrder(masterstageno, (float)subno, (subno != 0));

		SMMapRoute<float>.RouteNode parent = null;
		bool main = (subno == 0);
		if (!main)
		{
			// The master order uses sub number 0 with the flag off, the same form "stage" parts
			// without a sub part produce.
			float root = Def.GetRouteOrder(masterstageno, 0, false);
			parent = MapRoute.FindOrder(root, null, true);
		}
		// With parent null and main true, this searches the main chain; for sub stages it searches
		// below the master node found above.
		SMMapRoute<float>.RouteNode route = MapRoute.FindOrder(order, parent, main);
						
		// A missing node and a node never recorded in MapRouteMapIndex both yield 0, which cannot
		// be told apart from the first page.
		if (route != null &&
			MapRouteMapIndex.TryGetValue(route, out mapIndex))
		{
			return mapIndex;
		}
		return 0;
	}

    // メインノードを使用して
    public List<SMMapRoute<float>.RouteNode> GetStageUntilNextRB(int a_currentStage, int a_nextRB)
    {
        // Walks the main chain from the current stage's main node, collecting stage nodes and the
        // stage nodes of each sub chain, until the next main node is the RB node for a_nextRB.
        // That RB node itself is not included.
        List<SMMapRoute<float>.RouteNode> Collection = new List<SMMapRoute<float>.RouteNode>();
            
        int masterstageno;
        int subno;
        int nextrb;
        int nextsub;
        Def.SplitStageNo(a_currentStage, out masterstageno, out subno);
        Def.SplitStageNo(a_nextRB, out nextrb, out nextsub);

        // The current stage's order is built with the sub flag off and then searched on the main
        // chain.
        float nodeOrder = Def.GetRouteOrder(masterstageno, (float)subno, false);
            
        SMMapRoute<float>.RouteNode route = MapRoute.FindOrder(nodeOrder, null, true);
            
        // Empty list when the current stage has no main node.
        if (route == null)
        {
            return Collection;
        }
        // The RB node is found by name, "RBP" plus nextrb, searching from the current node; only
        // the master part of a_nextRB goes into that name.
        SMMapRoute<float>.RouteNode targetRB = MapRoute.FindContain("RBP" + nextrb, route, true, false);
        // No RB node ahead means no walk at all.
        if (targetRB == null)
        {
            return Collection;
        }

        // 現在のステージから
        SMMapRoute<float>.RouteNode iterator = null;
        SMMapRoute<float>.RouteNode node = null;
        SMMapRoute<float>.RouteNode subNode = null;
        SMMapRoute<float>.RouteNode subIterator = null;
        
        // ノードイテレータ
        iterator = route;
        node = null;
            
        // メインノード
        while (iterator != null)
        {
            node = iterator;

            // 自ノード
            if (node.mIsStage && !Collection.Contains(node))
            {
                // Contains keeps each node in the list once.
                Collection.Add(node);
            }
            
            // サブノード取得
            if (iterator.NextSub != null)
            {
                // Each sub chain is followed through NextSub to its end. Only nodes flagged as
                // stages are kept, so RB sub nodes are passed over.
                subIterator = iterator.NextSub;
                subNode = null;
                // サブノード
                while (subIterator != null)
                {
                    subNode = subIterator;

                    if (subNode.mIsStage && !Collection.Contains(subNode))
                    {
                        Collection.Add(subNode);
                    }
                    subIterator = subNode.NextSub;
                }
            }
            
            // 次ノードを見つけたー＞終了
            if (node.NextMain == targetRB)
            {
                // Stops once the following main node is the target RB. If that never happens, the
                // walk runs to the end of the main chain and returns every stage after the current
                // one.
                break;
            }
            //　次ノードセット
            iterator = node.NextMain;
        }
        return Collection;
    }
    
	/// <summary>
	/// ステージからルート取得 サブを使用しないならマスターを返す
	/// </summary>
	/// <param name="stageno"></param>
	/// <param name="a_enableSub"></param>
	/// <returns></returns>
	public SMMapRoute<float>.RouteNode GetStage(int a_stage, bool a_enableSub = false)
	{
		// Returns the master node unless a_enableSub is set and the stage has a sub part. Example:
		// with a_enableSub false, a sub stage still yields its master node; with it true, the sub
		// node under that master is searched, and null comes back if it is missing.
		int stageno, subno;
		Def.SplitStageNo(a_stage, out stageno, out subno);
		bool needSub = true;
		if (a_enableSub)
		{
			needSub = (subno == 0);
		}

		// The master node is always looked up first, since it is both the default answer and the
		// parent for the sub search.
		SMMapRoute<float>.RouteNode parent = MapRoute.FindOrder(Def.GetRouteOrder(stageno, 0, false), null, true);

		SMMapRoute<float>.RouteNode route = null;
		if (needSub)
		{
			route = parent;
		}
		else
		{
			// Sub lookup: the order is built with the sub flag on and searched only under parent,
			// which is null here if the master was not found.
			route = MapRoute.FindOrder(Def.GetRouteOrder(stageno, subno, true), parent, false);
		}

		if (route == null)
		{
			return null;
		}
		return route;
	}

	/// <summary>
	/// Collects stage nodes from the start stage's main node up to, but not including, the main
	/// node of a_lastStage, following each sub chain on the way. a_include appends the end node
	/// itself. Both stages are looked up on the main chain with the sub flag off.
	/// </summary>
	public List<SMMapRoute<float>.RouteNode> GetStages(int a_currentStage, int a_lastStage, bool a_include = false)
	{
		List<SMMapRoute<float>.RouteNode> Collection = new List<SMMapRoute<float>.RouteNode>();
		
		int startStageNo;
		int startSubNo;
		Def.SplitStageNo(a_currentStage, out startStageNo, out startSubNo);
		int endStageNo;
		int endSubNo;
		Def.SplitStageNo(a_lastStage, out endStageNo, out endSubNo);
		
		SMMapRoute<float>.RouteNode startRoute = MapRoute.FindOrder(Def.GetRouteOrder(startStageNo, startSubNo, false), null, true);
		
		if (startRoute == null)
		{
			return Collection;
		}
		SMMapRoute<float>.RouteNode endRoute = MapRoute.FindOrder(Def.GetRouteOrder(endStageNo, endSubNo, false), null, true);
		if (endRoute == null)
		{
			return Collection;
		}
		// Same start and end gives an empty list, even when a_include is set.
		if (startRoute == endRoute)
		{
			return Collection;
		}
		
		// 現在のステージから
		SMMapRoute<float>.RouteNode iterator = null;
		SMMapRoute<float>.RouteNode node = null;
		SMMapRoute<float>.RouteNode subNode = null;
		SMMapRoute<float>.RouteNode subIterator = null;
		
		// ノードイテレータ
		iterator = startRoute;
		node = null;
		
		// メインノード
		while (iterator != null)
		{
			node = iterator;
			
			// 自ノード
			if (node.mIsStage && !Collection.Contains(node))
			{
				// The start node counts if it is a stage; Contains keeps each node once.
				Collection.Add(node);
			}
			
			// サブノード取得
			if (iterator.NextSub != null)
			{
				// Sub chains are drained fully before moving on, so a main node's sub stages come
				// right after it in the list.
				subIterator = iterator.NextSub;
				subNode = null;
				// サブノード
				while (subIterator != null)
				{
					subNode = subIterator;
					
					if (subNode.mIsStage && !Collection.Contains(subNode))
					{
						Collection.Add(subNode);
					}
					subIterator = subNode.NextSub;
				}
			}
			
			// 次ノードを見つけたー＞終了
			if (node.NextMain == endRoute)
			{
				// The end node is appended without the stage and duplicate checks used above.
				if (a_include)
				{
					Collection.Add(node.NextMain);
				}
				break;
			}
			//　次ノードセット
			iterator = node.NextMain;
		}
		// If the end node is never the next main node, for example because it lies before the
		// start, the walk reaches the end of the chain and returns everything after the start.
		return Collection;
	}
	
	/// <summary>
	/// ステージからルート取得 サブを使用しないならマスターを返す
	/// </summary>
	/// <param name="stageno"></param>
	/// <param name="a_enableSub"></param>
	/// <returns></returns>
	public SMMapRoute<float>.RouteNode GetLine(int a_stage, bool a_enableSub = false)
	{
		// Line counterpart of GetStage: returns the MapLineRoute main node unless a_enableSub is
		// set and the stage has a sub part.
		int stageno, subno;
		Def.SplitStageNo(a_stage, out stageno, out subno);
		bool needSub = true;
		if (a_enableSub)
		{
			needSub = (subno == 0);
		}
		
		// Unlike GetStage, the master lookup passes the stage's own sub number to
		// Def.GetRouteOrder, with the sub flag off.
		SMMapRoute<float>.RouteNode parent = MapLineRoute.FindOrder(Def.GetRouteOrder(stageno, subno, false), null, true);
		
		SMMapRoute<float>.RouteNode route = null;
		if (needSub)
		{
			route = parent;
		}
		else
		{
			// Reached only when needSub is false, so the order uses the sub flag on and the search
			// runs under parent with main off.
			route = MapLineRoute.FindOrder(Def.GetRouteOrder(stageno, subno, !needSub), parent, needSub);
		}

		if (route == null)
		{
			return null;
		}
		return route;
	}
	
	/// <summary>
	/// Same walk as GetStages but over MapLineRoute. Nodes are kept when their name contains "Line"
	/// rather than when they carry the stage flag, because line nodes are inserted with that flag
	/// off.
	/// </summary>
	public List<SMMapRoute<float>.RouteNode> GetLines(int a_currentStage, int a_lastStage, bool a_include)
	{
		List<SMMapRoute<float>.RouteNode> Collection = new List<SMMapRoute<float>.RouteNode>();
		
		int startStageNo;
		int startSubNo;
		Def.SplitStageNo(a_currentStage, out startStageNo, out startSubNo);
		int endStageNo;
		int endSubNo;
		Def.SplitStageNo(a_lastStage, out endStageNo, out endSubNo);
		
		SMMapRoute<float>.RouteNode startRoute = MapLineRoute.FindOrder(Def.GetRouteOrder(startStageNo, startSubNo, false), null, true);
		
		if (startRoute == null)
		{
			return Collection;
		}
		SMMapRoute<float>.RouteNode endRoute = MapLineRoute.FindOrder(Def.GetRouteOrder(endStageNo, endSubNo, false), null, true);
		if (endRoute == null)
		{
			return Collection;
		}
		// Identical start and end nodes give an empty list.
		if (startRoute == endRoute)
		{
			return Collection;
		}
		
		// 現在のステージから
		SMMapRoute<float>.RouteNode iterator = null;
		SMMapRoute<float>.RouteNode node = null;
		SMMapRoute<float>.RouteNode subNode = null;
		SMMapRoute<float>.RouteNode subIterator = null;
		
		// ノードイテレータ
		iterator = startRoute;
		node = null;
		
		// メインノード
		while (iterator != null)
		{
			node = iterator;
			
			// 自ノード
			if (node.Name.Contains("Line") && !Collection.Contains(node))
			{
				Collection.Add(node);
			}
			
			// サブノード取得
			if (iterator.NextSub != null)
			{
				subIterator = iterator.NextSub;
				subNode = null;
				// サブノード
				while (subIterator != null)
				{
					subNode = subIterator;
					
					// Sub line nodes pass the same name test.
					if (subNode.Name.Contains("Line") && !Collection.Contains(subNode))
					{
						Collection.Add(subNode);
					}
					subIterator = subNode.NextSub;
				}
			}
			
			// 次ノードを見つけたー＞終了
			if (node.NextMain == endRoute)
			{
				// a_include has no default here; when it is set, the end node is appended without
				// the name and duplicate checks.
				if (a_include)
				{
					Collection.Add(node.NextMain);
				}
				break;
			}
			//　次ノードセット
			iterator = node.NextMain;
		}
		return Collection;
	}

    /// <summary>
    /// Only stores the size; anything already parsed keeps the offsets computed from the old size.
    /// </summary>
    public void MapSize(float mapsize)
    {
        mMapSize = mapsize;
    }

	/// <summary>
	/// ロードします
	/// </summary>
	public void Init()
	{
		// Replaces both routes and resets the counters. The entity dictionaries, MapScaleList and
		// both page-index dictionaries keep whatever they already held.
		MapRoute = new SMMapRoute<float>();
		MapLineRoute = new SMMapRoute<float>();
		RBNum = 0;
		StageNum = 0;
		// Counters start at zero, so labels on the first page are used as written. The Stage1 and
		// Line1 nodes seeded below let parts whose order truncates to 1 move those nodes instead
		// of inserting new ones.
		LineNum = 0;
		//マップルートルートを作っとく
		MapRoute.InsertMain("Stage1",1f,true, null);
		//マップラインルートを作っとく
		MapLineRoute.InsertMain("Line1",1f,false, null);

	}

	/// <summary>
	/// ロードします
	/// </summary>
	public void Load(int map_num, Def.SERIES a_series)
	{
		// Initialize
		Init();

		// 必要なMAP_PAGE_符1～３のポイント情報を取り出す
		string prefix = Def.SeriesPrefix[a_series];
		// Pages are parsed in order with a zero-based page index, while their resource names count
		// from 1; map_num 3 loads ANIMATION_1 to ANIMATION_3 as pages 0 to 2. Order matters
		// because each page's labels are offset by StageNum from the pages before it.
		for (int i = 0; i < map_num; ++i)
		{
			// Key format is MAP_PAGE_<prefix>_ANIMATION_<n>, with the prefix taken from
			// Def.SeriesPrefix for the series.
			string key = string.Format("MAP_PAGE_{0}_ANIMATION_{1}", prefix, i + 1);
			// Each page is parsed and post-processed before the next one, and its cached animation
			// is released right after.
			LoadAnimation(key, i, a_series);
			// キャッシュを解放
			ResourceManager.UnloadSsAnimation(key, false);
		}
		// Both routes are printed once all pages are in.
		if (MapRoute != null)
			MapRoute.Print("MapRoute");
		if (MapLineRoute != null)
			MapLineRoute.Print("MapLine");
	}

	/// <summary>
	/// Same page loop as the other overload, but the resource key is a_animeKey, "_" and the
	/// 1-based page number; a_animeKey "MAP" gives "MAP_2" for the second page.
	/// </summary>
	public void Load(int map_num, Def.SERIES a_series, string a_animeKey)
	{
		// Initialize
		Init();

		// 必要なMAP_PAGE_符1～３のポイント情報を取り出す
		for (int i = 0; i < map_num; ++i)
		{
			string key = a_animeKey + "_" + (i + 1);
			LoadAnimation(key, i, a_series);
			// キャッシュを解放
			ResourceManager.UnloadSsAnimation(key, false);
		}
		if (MapRoute != null)
			MapRoute.Print("MapRoute");
		if (MapLineRoute != null)
			MapLineRoute.Print("MapLine");
	}

	/// <summary>
	/// アニメーションの取得を一旦終了して、
	/// 取得したステージ番号を利用し、ルート情報をマージ・ソートします
	/// </summary>
	public void LoadPostProcess()
	{
		// ステージカウント
		SMMapRoute<float>.RouteNode iterator = MapRoute.Root;
		// Walks only the main chain of each route, so nodes on sub chains never raise the
		// counters. Because the counters only grow, running this after every page keeps them at
		// the maximum over all pages so far.
		SMMapRoute<float>.RouteNode prev = null;
		while (iterator != null)
		{
			prev = iterator;
			// Value is truncated, so a main stage at 12.5 counts as 12.
			if (iterator.mIsStage)
			{
				int stage = (int)iterator.Value;
				if (StageNum < stage)
				{
					StageNum = stage;
				}
			}
			// Any main node whose name contains "RBP" counts, including a changemap node named
			// "RBP1000", which lifts RBNum to 1000.
			if (iterator.Name.Contains("RBP"))
			{
				int rb = (int)iterator.Value;
				if (RBNum < rb)
				{
					RBNum = rb;
				}
			}
			iterator = iterator.NextMain;
		}

        // ラインノードカウント
        iterator = MapLineRoute.Root;
        prev = null;
        while (iterator != null)
        {
            prev = iterator;
            // The line counter uses the same truncation over MapLineRoute's main chain.
            if (iterator.Name.Contains("Line"))
            {
                int line = (int)iterator.Value;
                if (LineNum < line)
                {
                    LineNum = line;
                }
            }
            iterator = iterator.NextMain;
        }
	}
	
	/// <summary>
	/// アニメーションのキーを解析して以下追加します
	/// </summary>
    public void LoadAnimation(string a_key, int a_mapIndex, Def.SERIES a_series)
    {
        // Loads the animation through ResourceManager and parses its part list. The post-process
        // runs right after parsing, so the next page starts from the updated StageNum.
        SsAnimation animation = ResourceManager.LoadSsAnimation(a_key).SsAnime;

        SsPartRes[] parts = animation.PartList;
        ParseAnimation(parts, a_mapIndex);

        LoadPostProcess();
    }
    
	/// <summary>
	/// Dispatches each non-root part of one page on the first token of its name split by '_'. Most
	/// kinds advance MapOffsetCounter, which lowers z for later parts, and all positions are read
	/// at frame 0 with y negated. Dictionary.Add throws on a repeated key, so a name may occur only
	/// once per target dictionary.
	/// </summary>
	public void ParseAnimation(SsPartRes[] parts, int a_mapIndex)
	{
        // Base depth for route nodes and button-like entities.
        float MapButtonZ = Def.MAP_BUTTON_Z;

		// Counts the parts placed so far on this page; each entity also stores it.
		int MapOffsetCounter = 0;
        float z = 0f;

        // Running count of episode parts on this page, stored in their Angle.
        int chengeNode = 0;

		for (int i = 0; i < parts.Length; i++)
		{
			// The root part carries no map data.
			if (parts[i].IsRoot)
			{
				continue;
			}
			
			// The part named exactly "map" only supplies the page's scale. Add throws if this page
			// index already has a scale, and Init does not clear MapScaleList.
			if (parts[i].Name == "map")
			{
				Vector3 scale = new Vector3(parts[i].ScaleX(0), parts[i].ScaleY(0), 1.0f);
				MapScaleList.Add(a_mapIndex, scale);
				continue;
			}
            // Each counted part sits 0.001 lower than the one before: with MapOffsetCounter 3, z
            // is Def.MAP_BUTTON_Z − 0.003.
            z = MapButtonZ - (0.001f * MapOffsetCounter);

            // A name without an underscore leaves a single token, and every kind that reads
            // nameSplit[1] then throws IndexOutOfRangeException.
            string[] nameSplit = parts[i].Name.Split('_');

            switch (nameSplit[0])
            {
            #region CPポイント
            // CPポイント
            case "cp":
            case "cpoint":
            {
                // Checkpoint order is the label plus StageNum: "cp_4" with StageNum 10 gives 14
                // and node name "CPM14". Checkpoints do not advance MapOffsetCounter, so the next
                // part shares this z.
                float num = (float)StageNum + float.Parse(nameSplit[1]);
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                MapRoute.InsertMain("CPM" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
                break;
            }
            // CPポイント（少）
            case "cps":
            case "cpoints":
            {
                string[] cpsnameSplit = nameSplit[1].Split('-');
                // Small checkpoints are named "cps_a-b" and add b hundredths: "cps_4-5" with
                // StageNum 10 gives 10 + 4 + 0.05 = 14.05. The part after the dash is required.
                float num = (float)StageNum + float.Parse(cpsnameSplit[0]) + (0.01f * float.Parse(cpsnameSplit[1]));
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                MapRoute.InsertMain("CPS" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
                break;
            }
            #endregion
            
            #region RBポイント
            // RBポイント
            case "rbp":
            {
                // RB names are "rbp_n" for a main node or "rbp_n-s" for a sub node.
                string[] rbnameSplit = nameSplit[1].Split('-');

                float rb = float.Parse(rbnameSplit[0]);
                float sub = 0;
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float sx = parts[i].ScaleX(0);
                float sy = parts[i].ScaleY(0);
                float angle = parts[i].Angle(0);
                float num = 0;
                if (rbnameSplit.Length == 2)
                {
                    // サブノードを取得
                    sub = float.Parse(rbnameSplit[1]);
                    // Sub RB node: the order comes from Def.GetRouteOrder with the sub flag on,
                    // and the node is inserted as a sub node with no parent given.
                    num = Def.GetRouteOrder(StageNum + rb, sub, true);
                    MapRoute.InsertSub("RBP" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
                }
                else
                {
                    // メインノードを取得
                    num = StageNum + float.Parse(nameSplit[1]);
                    // Main RB node: the order is StageNum plus the whole label, e.g. "rbp_2" with
                    // StageNum 10 gives "RBP12".
                    MapRoute.InsertMain("RBP" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
                }

                // The entity mirrors the node: AnimeKey is the order as text and display starts
                // off.
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = num.ToString();
                ent.Position = new Vector3(x, y, z);
                ent.Scale = new Vector3(sx, sy, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.Angle = angle;
                ent.EnableDisplay = false;
                MapRBPosList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion

            #region ERBポイント
            // ERBポイント
            case "erbp":
            {
                // ERB parts are numbered like RB parts but only produce an entity; no route node
                // is inserted.
                string[] rbnameSplit = nameSplit[1].Split('-');

                float rb = float.Parse(rbnameSplit[0]);
                float sub = 0;
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float sx = parts[i].ScaleX(0);
                float sy = parts[i].ScaleY(0);
                float angle = parts[i].Angle(0);
                float num = 0f;
                if (rbnameSplit.Length == 2)
                {
                    // サブノードを取得
                    sub = float.Parse(rbnameSplit[1]);
                    num = Def.GetRouteOrder(StageNum + rb, sub, true);
                }
                else
                {
                    // メインノードを取得
                    num = StageNum + float.Parse(nameSplit[1]);
                }

                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = num.ToString();
                ent.Position = new Vector3(x, y, z);
                ent.Scale = new Vector3(sx, sy, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.Angle = angle;
                ent.EnableDisplay = false;
                MapERBPosList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                MapOffsetCounter++;
                break;
            }
            #endregion

            #region ChangeMapポイント
            // ChangeMapポイント
            case "changemap":
            {
                // Changemap parts add a main node at the fixed CHANGEMAP_ORDER whatever the page,
                // plus an entity in MapChangeList.
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float sx = parts[i].ScaleX(0);
                float sy = parts[i].ScaleY(0);
                float angle = parts[i].Angle(0);
                float num = CHANGEMAP_ORDER;
                MapRoute.InsertMain("RBP" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);

                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = num.ToString();
                ent.Position = new Vector3(x, y, z);
                ent.Scale = new Vector3(sx, sy, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.Angle = angle;
                ent.EnableDisplay = false;
                MapChangeList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion

            #region ステージ
            // ステージポイント
            case "stage":
            {
                // Stage names are "stage_n" or "stage_n-s"; a missing sub part means sub number 0.
                string[] pointnameSplit = nameSplit[1].Split('-');
                float lbl_no = float.Parse(pointnameSplit[0]);
                float sub_no = 0;
                if (pointnameSplit.Length == 2)
                {
                    // サブノードを取得
                    sub_no = float.Parse(pointnameSplit[1]);
                }
                // The master order always uses the sub flag off, even when a sub number was given.
                float masterNum = Def.GetRouteOrder(StageNum + lbl_no, sub_no, false);
                
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);

                SMMapRoute<float>.RouteNode route = null;
                // Orders that truncate to 1 reuse the Stage1 node seeded by Init, updating its
                // position and adding the page offset to its route y. Every other stage inserts a
                // new main node flagged as a stage.
                if ((int)masterNum != 1)
                {
                    route = MapRoute.InsertMain("Stage" + masterNum, masterNum, true, null, x, y, z, a_mapIndex * mMapSize);
                }
                else
                {
                    route = MapRoute.Find("Stage1", null);
                    route.SetPosition(new Vector3(x, y, z));
                    // Route y is shifted by the page offset; page 1 with mMapSize 1136 adds 1136.
                    route.SetRoutePosition(new Vector3(x, y + a_mapIndex * mMapSize, z));
                }

                // The first page recorded for a node wins, which matters for the reused Stage1
                // node and for repeated orders.
                if (!MapRouteMapIndex.ContainsKey(route))
                {
                    MapRouteMapIndex.Add(route, a_mapIndex);
                }

                // Here the counter is raised before the entity stores it, so the stored value is
                // one more than the count used for this part's z.
                MapOffsetCounter++;
                
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = masterNum.ToString();
                ent.Position = new Vector3(x, y, z);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                // Start and End keep the integer label and sub number as text, without the
                // StageNum offset; "stage_7-2" gives "7" and "2".
                ent.Start = ((int)lbl_no).ToString();
                ent.End = ((int)sub_no).ToString();
                MapStageList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                break;
            }
            #endregion

            #region サブ
            case "sub":
            {
                // Sub names must be "sub_n-s". The master is found by its node name, "Stage" plus
                // the master order.
                string[] pointnameSplit = nameSplit[1].Split('-');
                float lbl_no = float.Parse(pointnameSplit[0]);
                float sub_no = float.Parse(pointnameSplit[1]);
                float subNum = Def.GetRouteOrder(StageNum + lbl_no, sub_no, true);
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);

                float masterNum = Def.GetRouteOrder(StageNum + lbl_no, 0, false);
                SMMapRoute<float>.RouteNode node = MapRoute.Find("Stage" + masterNum, null);
                // Without the master node, no route node is inserted and the counter does not
                // move, but the entity is still added with AnimeKey set to the sub order.
                if (node != null)
                {
                    // サブノードを取得
                    SMMapRoute<float>.RouteNode route = MapRoute.InsertSub("Stage" + subNum, subNum, true, node, x, y, z, a_mapIndex * mMapSize);
                    if (!MapRouteMapIndex.ContainsKey(route))
                    {
                        MapRouteMapIndex.Add(route, a_mapIndex);
                    }

                    MapOffsetCounter++;
                }
                
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = subNum.ToString();
                ent.Position = new Vector3(x, y, z);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                MapStageList.Add(ent.Name + "_" + a_mapIndex, ent);

                break;
            }
            #endregion

            #region アクセサリー
            // アクセサリー
            case "accessory":
            {
                // The accessory key is everything after "accessory_", rejoined with underscores;
                // "accessory_tree_big" gives "tree_big". TrimEnd removes the trailing separator
                // added by the loop, along with any underscores the name itself ended with.
                char[] param = { '_' };
                string key = string.Empty;
                for (int pi = 1; pi < nameSplit.Length; pi++)
                {
                    key += nameSplit[pi] + '_';
                }
                key = key.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                // A part whose key has no AccessoryData in GameMain is logged with its 1-based
                // page number and skipped, without advancing MapOffsetCounter.
                AccessoryData tempAccessoryData = SingletonMonoBehaviour<GameMain>.Instance.GetAccessoryData(key);
                if (tempAccessoryData == null)
                {
                	JALTAROLog.E("NO ACCESSORY DATA!! : " + key + " map : " + (a_mapIndex + 1));
                    break;
                }
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = key;
                // Accessories use z 0 rather than the computed button depth.
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                MapAccessoryPosList.Add(ent.Name + "_" + a_mapIndex, ent);
                MapOffsetCounter++;

                break;
            }
            #endregion

            #region オブジェクト
            // オブジェクト
            case "obj":
            {
                // obj parts use the same rejoined remainder as AnimeKey.
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                // The entity depth comes from Def.MAP_ENTITY_Z instead of the per-part z.
                ent.Position = new Vector3(x, y, Def.MAP_ENTITY_Z);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                MapEntityPosList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion
            
            #region EPオブジェクト
            // EPオブジェクト
            case "ep":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                // AnimeKey becomes "MapParticle_" plus the remainder; "ep_smoke" gives
                // "MapParticle_smoke".
                ent.AnimeKey = "MapParticle_" + proc;
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                MapEmitterPosList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion

            #region EPSオブジェクト
            // EPSオブジェクト
            case "eps":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = "MapParticle_" + proc;

                // 画面幅を跨って出すために
                Vector2 ss = Util.LogScreenSize();
                // The emitter is moved to the left or right edge of the logical screen, depending
                // on its side. With a logical width of 640, x = 12 becomes 320, and x = 0 or below
                // becomes −320.
                if (x > 0)
                {
                    x = ss.x / 2;
                }
                else
                {
                    x = -(ss.x / 2);
                }
                ent.Position = new Vector3(x, y, 0);

                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                MapEmitterPosList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion

            #region OPオブジェクト
            // OPオブジェクト
            case "op":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                // op parts get a fixed Angle of 30 and op0 parts below get 0; both go to the same
                // list.
                ent.Angle = 30f;
                MapMoveObjectPosList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion
            
            #region OP0オブジェクト
            // OP0オブジェクト
            case "op0":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                ent.Angle = 0;
                MapMoveObjectPosList.Add(ent.Name + "_" + a_mapIndex, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion

            #region 迷い人オブジェクト
            // 迷い人オブジェクト
            case "nora":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                // Stray entities ignore the part scale and use unit scale.
                ent.Scale = Vector3.one;
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                MapStrayUserList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                MapOffsetCounter++;
                break;
            }
            #endregion

            #region シルエットオブジェクト
            // シルエットオブジェクト
            case "char":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                // Silhouettes also use unit scale; their AnimeKey is the value
                // UpdateDisplaySilhouetteByLayer compares.
                ent.Scale = Vector3.one;
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                MapSilhouetteList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                MapOffsetCounter++;
                break;
            }
            #endregion
            
            #region ラインポイント
            // ラインポイント
            case "line":
            {
                // Line names are "line_n" or "line_n-s" and are ordered the same way as RB parts.
                string[] rbnameSplit = nameSplit[1].Split('-');

                float rb = float.Parse(rbnameSplit[0]);
                float sub = 0;
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float sx = parts[i].ScaleX(0);
                float sy = parts[i].ScaleY(0);
                float angle = parts[i].Angle(0);
                float num = 0;
                SMMapRoute<float>.RouteNode lineRoute = null;
                if (rbnameSplit.Length == 2)
                {
                    // サブノードを取得
                    sub = float.Parse(rbnameSplit[1]);
                    num = Def.GetRouteOrder(StageNum + rb, sub, true);
                    // A sub line needs its master line node, found by the name "Line" plus the
                    // master order. If that node is missing, no route node is made but the entity
                    // is still stored.
                    float root = Def.GetRouteOrder(StageNum + rb, 0, false);
                    SMMapRoute<float>.RouteNode node = MapLineRoute.Find("Line" + root, null);
                    if (node != null)
                    {
                        // サブノードを取得
                        lineRoute = MapLineRoute.InsertSub("Line" + num, num, false, node, x, y, z, a_mapIndex * mMapSize, false);
                    }
                }
                else
                {
                    // メインノードを取得
                    num = StageNum + float.Parse(nameSplit[1]);
                    // Orders truncating to 1 move the seeded Line1 node instead of inserting a new
                    // one.
                    if ((int)num != 1)
                    {
                        lineRoute = MapLineRoute.InsertMain("Line" + num, num, false, null, x, y, z, a_mapIndex * mMapSize, false);
                    }
                    else
                    {
                        lineRoute = MapLineRoute.Find("Line1", null);
                        lineRoute.SetPosition(new Vector3(x, y, z));
                        lineRoute.SetRoutePosition(new Vector3(x, y + a_mapIndex * mMapSize, z));
                    }
                }
                // lineRoute stays null when a sub line had no master, so the page-index map is
                // only updated for nodes that exist.
                if (lineRoute != null && !MapLineRouteMapIndex.ContainsKey(lineRoute))
                {
                    MapLineRouteMapIndex.Add(lineRoute, a_mapIndex);
                }
                
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = num.ToString();
                // Line entities use z 0, while their route nodes use the computed z.
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(sx, sy, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.Angle = angle;
                ent.EnableDisplay = false;
                MapLineList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                MapOffsetCounter++;
                break;
            }
            #endregion
            
            #region ラインフレーム
            case "Lline":
            {
                // Lline names must be "Lline_a-b". a and b are stored as Start and End text
                // without the StageNum offset, and AnimeKey is "0".
                string[] pointnameSplit = nameSplit[1].Split('-');
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                float angle = parts[i].Angle(0);
                float num = 0;
                string start_no = pointnameSplit[0];
                string end_no = pointnameSplit[1];

                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = num.ToString();
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.Angle = angle;
                ent.EnableDisplay = false;
                ent.Start = start_no;
                ent.End = end_no;
                MapLineList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                MapOffsetCounter++;
                break;
            }
            #endregion
            
            #region ラインポイント
            // ラインポイント
            case "L":
            {
                // "L_n" parts store n as both Start and End and go to MapStageList, not
                // MapLineList.
                string pointnameSplit = nameSplit[1];
                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                float angle = parts[i].Angle(0);
                float num = 0;
                string start_no = pointnameSplit;
                string end_no = pointnameSplit;

                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = num.ToString();
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.Angle = angle;
                ent.EnableDisplay = false;
                ent.Start = start_no;
                ent.End = end_no;
                MapStageList.Add(ent.Name + "_" + a_mapIndex, ent);
                
                MapOffsetCounter++;
                break;
            }
            #endregion

            #region Signオブジェクト
            // Signオブジェクト
            case "sign":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);

                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                // Signs are keyed by part name plus the name remainder, so the same sign name on
                // two pages would make Add throw.
                MapSignList.Add(ent.Name + "_" + proc, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion

            #region エピソードオブジェクト
            // エピソードオブジェクト
            case "episode":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);

                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = Vector3.one;
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                // angleにはエピソード順格納
                ent.Angle = chengeNode;
                // Keyed by part name and remainder. chengeNode rises only for episode parts, so
                // the first episode on a page gets Angle 0.
                MapEpisodeList.Add(ent.Name + "_" + proc, ent);

                MapOffsetCounter++;
                chengeNode++;
                break;
            }
            #endregion
            
            #region マスクオブジェクト
            // マスクオブジェクト
            case "mask":
            {
                char[] param = { '_' };
                string proc = string.Empty;
                for (int li = 1; li < nameSplit.Length; li++)
                {
                    proc += nameSplit[li] + '_';
                }
                proc = proc.TrimEnd(param);

                float x = parts[i].PosX(0);
                float y = -parts[i].PosY(0);
                float scaleX = parts[i].ScaleX(0);
                float scaleY = parts[i].ScaleY(0);
                SsMapEntity ent = new SsMapEntity();
                ent.Name = parts[i].Name;
                ent.AnimeKey = proc;
                ent.Position = new Vector3(x, y, 0);
                ent.Scale = new Vector3(scaleX, scaleY, 1);
                ent.MapAtlasIndex = a_mapIndex;
                ent.MapOffsetCounter = MapOffsetCounter;
                ent.EnableDisplay = false;
                // Masks are keyed like signs, by part name plus remainder.
                MapMaskList.Add(ent.Name + "_" + proc, ent);

                MapOffsetCounter++;
                break;
            }
            #endregion
            
            // Unknown prefixes are ignored and do not move the counter.
            default:
                break;
            }
		}
	}

	public void Serialize(JALTAROBinaryWriter a_data)
	{
	}

	//ここからPC用デバッグ読みこみ処理
	#region propで書かれてるので作った
	public void Deserialize(JALTAROBinaryReader a_data)
	{
		// Rebuilds the tables from a binary stream laid out as counted sections in a fixed order:
		// page scales, checkpoints, stages, accessories, RB, ERB, changemap, obj, emitters, moving
		// objects, stray, silhouettes, signs, episodes and lines. Each record is read field by
		// field in full, so the next record starts at the right offset.
		MapScaleList.Clear();
		// Scale section: an int count, then per record an int page index and two floats. z is
		// fixed at 1, and a repeated page index keeps its first value.
		int count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			int a_mapIndex = a_data.ReadInt();
			float x = a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 1.0f; //全部同じz値
			if (!MapScaleList.ContainsKey(a_mapIndex))
			{
				MapScaleList.Add(a_mapIndex, new Vector3(x, y, z));
			}
		}

		//マップルートルートを作っとく
		Init();

		//cpオブジェクト -スカを出すために

		count = a_data.ReadInt();
		// Init runs after the scale section, so scales survive while the routes and counters are
		// reset. StageNum stays 0 here because the stored orders are already absolute.
		for (int i = 0; i < count; ++i)
		{			
			// Checkpoint and stage records hold key and AnimeKey strings, x, y and z floats, a
			// short page index and an int counter.
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = a_data.ReadFloat();
			short a_mapIndex = a_data.ReadShort();
			int cnt = a_data.ReadInt();

            // Here the key holds the final order already. No StageNum offset is added.
            float num = float.Parse(animkey, System.Globalization.CultureInfo.InvariantCulture);
			string[] nameSplit = key.Split('_');
            switch (nameSplit[0])
			{
				#region CPポイント
				// CPポイント
				case "cp":
				case "cpoint":
					// Only cp and cps keys insert nodes; the order comes straight from the stored
					// AnimeKey, parsed with invariant culture.
					MapRoute.InsertMain("CPM" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
				break;
				// CPポイント（少）
				case "cps":
				case "cpoints":
					MapRoute.InsertMain("CPS" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
					break;
				#endregion
			}
		}

		//stageオブジェクト
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = a_data.ReadFloat();
			short a_mapIndex = a_data.ReadShort();
			int cnt = a_data.ReadInt();
            float num = float.Parse(animkey, System.Globalization.CultureInfo.InvariantCulture);
			
			string[] nameSplit = key.Split('_');
            switch (nameSplit[0])
			{
			#region ステージ
			// ステージポイント
			case "stage":
					SMMapRoute<float>.RouteNode route = null;
					// As in parsing, an order truncating to 1 reuses the seeded Stage1 node.
					if ((int)num != 1)
					{
						route = MapRoute.InsertMain("Stage" + num, num, true, null, x , y, z, a_mapIndex * mMapSize);
					}
					else
					{
						route = MapRoute.Find("Stage1", null);
						route.SetPosition(new Vector3(x,y,z));
                        route.SetRoutePosition(new Vector3(x, y + a_mapIndex * mMapSize, z));
					}

					if (!MapRouteMapIndex.ContainsKey(route))
					{
						MapRouteMapIndex.Add(route, (int)a_mapIndex);
					}
				break;
          #endregion

			#region サブ
           case "sub":
					// The master order is derived from the integer part of the stored sub order; a
					// stored order whose integer part is 7 gives Def.GetRouteOrder(7, 0, false).
					// Without that master node the sub is dropped.
					float masterNum = Def.GetRouteOrder((int)num, 0, false);
					SMMapRoute<float>.RouteNode fNode = MapRoute.Find("Stage" + masterNum, null);
					if (fNode != null)
					{
						// サブノードを取得
						SMMapRoute<float>.RouteNode subRoute = MapRoute.InsertSub("Stage" + num, num, true, fNode, x , y, z, a_mapIndex * mMapSize);
						if (!MapRouteMapIndex.ContainsKey(subRoute))
						{
							MapRouteMapIndex.Add(subRoute, (int)a_mapIndex);
						}
					}
				break;
            #endregion
			}
		}
		
		//アクセサリー「OK」
		MapAccessoryPosList.Clear();
		// Accessory records have no z field: key, AnimeKey, x, y, short page index, int counter,
		// then scale x and y. z is set to 0.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0f;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX = a_data.ReadFloat();
			float scaleY = a_data.ReadFloat();
			float scaleZ =  1.0f;

			// Accessoryの存在を確認する
			AccessoryData tempAccessoryData = SingletonMonoBehaviour<GameMain>.Instance.GetAccessoryData(animkey);
			// Records whose accessory is unknown are skipped only after being read in full, so the
			// stream stays aligned.
			if (tempAccessoryData == null)
			{
				continue;
			}

			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapAccessoryPosList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//RBポイント
		MapRBPosList.Clear();
		// RB records are key, AnimeKey, x, y, z, page index, counter, scale x, scale y and angle.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string Name =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = a_data.ReadFloat();
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX = a_data.ReadFloat();
			float scaleY = a_data.ReadFloat();
			float scaleZ = 1.0f;
			float angle = a_data.ReadFloat();

			float rb = 0;
			string[] nameSplit = Name.Split('_');
			// The part of the name after the first underscore decides main or sub: a dash means a
			// sub node, which is inserted with no parent.
			string[] rbnameSplit = nameSplit[1].Split('-');
			rb = float.Parse(rbnameSplit[0]);
			float num = float.Parse(animkey, System.Globalization.CultureInfo.InvariantCulture);
			if (rbnameSplit.Length == 2)
			{
				MapRoute.InsertSub("RBP" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
			}
			else
			{
				MapRoute.InsertMain("RBP" + num, num, false, null, x, y, z, a_mapIndex * mMapSize);
			}
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = Name;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapRBPosList.Add(ent.Name + "_" + a_mapIndex, ent);

		} 

		//ERBポイント
		MapERBPosList.Clear();
		// ERB records share the RB layout but insert no route node.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = a_data.ReadFloat();
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX = a_data.ReadFloat();
			float scaleY = a_data.ReadFloat();
			float scaleZ = 1.0f;
			float angle = a_data.ReadFloat();

			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapERBPosList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//ChangeMapポイント
		MapChangeList.Clear();
		// Changemap records share the RB layout; each one inserts a main node named "RBPLast" at
		// CHANGEMAP_ORDER.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = a_data.ReadFloat();
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX = a_data.ReadFloat();
			float scaleY = a_data.ReadFloat();
			float scaleZ = 1.0f;
			float angle = a_data.ReadFloat();

			MapRoute.InsertMain("RBPLast", CHANGEMAP_ORDER, false, null, x, y, z, a_mapIndex * mMapSize);
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapChangeList.Add(ent.Name + "_" + a_mapIndex, ent);
		} 

		//Entityオブジェクト
		MapEntityPosList.Clear();
		// obj records are key, AnimeKey, x, y, page index, counter, scale x and scale y; z comes
		// from Def.MAP_ENTITY_Z.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = Def.MAP_ENTITY_Z;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX =  a_data.ReadFloat();
			float scaleY =  a_data.ReadFloat();
			float scaleZ =  1.0f;
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapEntityPosList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//EmitterPosオブジェクト
		MapEmitterPosList.Clear();
		// Emitter records share the obj layout, with z set to 0.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0f; //ちゃんと見せないと値だめだから適当な値はいれない
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX = a_data.ReadFloat();
			float scaleY = a_data.ReadFloat();
			float scaleZ = 1.0f;

			string[] nameSplit = key.Split('_');
            switch (nameSplit[0])
			{
				// eps entries are snapped to the screen edges again using the current logical
				// screen size, as in parsing.
				case "eps":
					Vector2 ss = Util.LogScreenSize();
					if (x > 0)
					{
						x = ss.x / 2;
					}
					else
					{
						x = -(ss.x / 2);
					}
				break;
			}

			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapEmitterPosList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//MoveObjectPosオブジェクト
		MapMoveObjectPosList.Clear();
		// Moving-object records add an angle after the scales.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX =  a_data.ReadFloat();
			float scaleY =  a_data.ReadFloat();
			float scaleZ =  1.0f;
			float angle =  a_data.ReadFloat(); 
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			ent.Angle = angle;
			MapMoveObjectPosList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//StrayUserオブジェクト
		MapStrayUserList.Clear();
		// Stray records end after the counter, and their scale is unit.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = Vector3.one;
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapStrayUserList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//Silhouetteオブジェクト
		MapSilhouetteList.Clear();
		// Silhouette records use the same layout as stray records.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = Vector3.one;
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapSilhouetteList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//Signオブジェクト
		MapSignList.Clear();
		// Sign records use the obj layout and, in this path, are keyed by name plus page index.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			float scaleX =  a_data.ReadFloat();
			float scaleY =  a_data.ReadFloat();
			float scaleZ =  1.0f;
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.EnableDisplay = false;
			MapSignList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		MapEpisodeList.Clear();
		// Episode records end with a short that becomes Angle, the episode order.
		count = a_data.ReadInt();
		for (int i = 0; i < count; ++i)
		{			
			string key =  a_data.ReadUTF(false);
			string animkey = a_data.ReadUTF(false);

			float x =  a_data.ReadFloat();
			float y = a_data.ReadFloat();
			float z = 0;
			short a_mapIndex = a_data.ReadShort();
			int MapOffsetCounter = a_data.ReadInt();
			short Angle = (short)a_data.ReadShort();
				
			SsMapEntity ent = new SsMapEntity();
			ent.Name = key;
			ent.AnimeKey = animkey;
			ent.Position = new Vector3(x, y, z);
			ent.Scale = Vector3.one;
			ent.MapAtlasIndex = a_mapIndex;
			ent.MapOffsetCounter = MapOffsetCounter;
			ent.Angle = Angle;
			ent.EnableDisplay = false;
			MapEpisodeList.Add(ent.Name + "_" + a_mapIndex, ent);
		}

		//Line
        MapLineList.Clear();
        // Line records follow the RB layout and then carry Start and End strings.
        count = a_data.ReadInt();
        for (int i = 0; i < count; ++i)
        {
            string key = a_data.ReadUTF(false);
            string animkey = a_data.ReadUTF(false);

            float x = a_data.ReadFloat();
            float y = a_data.ReadFloat();
            float z = a_data.ReadFloat();
            short a_mapIndex = a_data.ReadShort();
            int MapOffsetCounter = a_data.ReadInt();
            float scaleX = a_data.ReadFloat();
            float scaleY = a_data.ReadFloat();
            float scaleZ = 1.0f;
            float Angle = a_data.ReadFloat();
            string start_no = a_data.ReadUTF(false);
            string end_no = a_data.ReadUTF(false);

            // A null Start or End becomes string.Empty, so every stored entity holds text.
            if (string.IsNullOrEmpty(start_no)) { start_no = string.Empty; }
            if (string.IsNullOrEmpty(end_no)) { end_no = string.Empty; }

            float num = float.Parse(animkey, System.Globalization.CultureInfo.InvariantCulture);
            char[] delimiter = { '_' };
            string[] nameSplit = key.Split(delimiter);
            switch (nameSplit[0])
            {
			#region ラインポイント
		    // ラインポイント
            case "line":

                string[] rbnameSplit = nameSplit[1].Split('-');

                // The root order for a sub line uses the integer part of the stored order.
                float root = Def.GetRouteOrder((int)num, 0, false);
                SMMapRoute<float>.RouteNode lineRoute = null;
                // Only "line" keys touch MapLineRoute. A dash in the name marks a sub node that
                // needs its master, and a main order truncating to 1 reuses Line1.
                if (rbnameSplit.Length == 2)
                {
                    // サブノードを取得
                    SMMapRoute<float>.RouteNode node = MapLineRoute.Find("Line" + root, null);
                    if (node != null)
                    {
                        // サブノードを取得
                        lineRoute = MapLineRoute.InsertSub("Line" + num, num, false, node, x, y, z, a_mapIndex * mMapSize, false);
                    }
                }
                else
                {
                    // メインノードを取得
                    if ((int)num != 1)
                    {
                        lineRoute = MapLineRoute.InsertMain("Line" + num, num, false, null, x, y, z, a_mapIndex * mMapSize, false);
                    }
                    else
                    {
                        lineRoute = MapLineRoute.Find("Line1", null);
                        lineRoute.SetPosition(new Vector3(x, y, z));
                        lineRoute.SetRoutePosition(new Vector3(x, y + a_mapIndex * mMapSize, z));
                    }
                }
                if (lineRoute != null && !MapLineRouteMapIndex.ContainsKey(lineRoute))
                {
                    MapLineRouteMapIndex.Add(lineRoute, (int)a_mapIndex);
                }
                break;
			#endregion
            }

            // Every line record, Lline frames included, becomes an entity keyed by name plus page
            // index.
            SsMapEntity ent = new SsMapEntity();
            ent.Name = key;
            ent.AnimeKey = animkey;
            ent.Position = new Vector3(x, y, z);
            ent.Scale = new Vector3(scaleX, scaleY, scaleZ);
            ent.MapAtlasIndex = a_mapIndex;
            ent.MapOffsetCounter = MapOffsetCounter;
            ent.Angle = Angle;
            ent.EnableDisplay = false;
            ent.Start = start_no;
            ent.End = end_no;
            MapLineList.Add(ent.Name + "_" + a_mapIndex, ent);
        }
	}
	#endregion

	//デバック時に出し情報
	public void Dump()
	{
	}
}

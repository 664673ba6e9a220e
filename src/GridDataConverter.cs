/**
 *  @file   GridDataConverter.cs
 *  @brief  盤面データのコンバータ
 *  @date   2014/02/17
 */

using System.Collections;
using System.Collections.Generic;

/**
 *  盤面データのコンバータ.
 */
public class GridDataConverter : IMiniJSONConverter
{
	public GridDataConverter()
	{
	}

	/// <summary>
	/// Turns null into an empty string so that enum parsing always receives a string.
	/// </summary>
	private static string ToSS(object obj) { return (obj==null)?string.Empty:obj.ToString(); }
	private static T GetEnumValue<T>(object obj)
	{
		// Parses an enum member by its name. A null or unmatched value makes Enum.Parse throw, and
		// nothing here catches it, so one bad tile ends the whole grid conversion.
		return (T)System.Enum.Parse(typeof(T), ToSS(obj));
	}

	/// <summary>
	/// Builds a dictionary tree for the grid. Width and Height sit at the top, next to one entry
	/// per cell keyed by its row-major index, and each cell holds X, Y, Tile, AttributeTile and
	/// SMTileInfo. A non-grid argument yields null, and ConvertFrom reads this same layout back.
	/// </summary>
	public object ConvertTo(object obj)
	{
		SMGridData gridData = obj as SMGridData;
		if( gridData == null ) { return null; }

		// A sorted dictionary gives a stable key order in the output. Keys compare as strings, so
		// "10" comes before "2".
		System.Collections.Generic.IDictionary<string, object> root = new SortedDictionary<string, object>();
		int width = gridData.Width; int height = gridData.Height;
		root["Width"] = width; root["Height"] = height;

		string cellKey; IDictionary<string, object> cellData;
		for( int j=0; j<height; j++ ) {
			for( int i=0; i<width; i++ ) {
				// Row-major index as text: with width 5, cell (2,1) gives "7". ConvertFrom
				// rebuilds the same key to find the cell.
				cellKey = string.Empty + (j * width + i);
				cellData = new Dictionary<string, object>();
				cellData["X"] = i; cellData["Y"] = j;

				// タイル.
				SMTile tile = gridData.GetTile(i, j);
				// Empty cells are still written with a null Tile, so every cell carries all of its
				// keys.
				if( tile == null ) {
					cellData["Tile"] = null;
				} else {
					IDictionary<string, object> data = new Dictionary<string, object>();
					data["Kind"] = tile.Kind.ToString();
					data["Form"] = tile.Form.ToString();
					cellData["Tile"] = data;
				}
				// 属性.
				SMAttributeTile attrTile = gridData.GetAttributeTile(i, j);
				if( attrTile == null ) {
					cellData["AttributeTile"] = null;
				} else {
					// allData keeps the head for output while total walks forward. Each further
					// tile in the chain becomes a dictionary nested under the previous one's
					// "Next", so A then B gives {Kind:A, Form:…, Next:{Kind:B, Form:…}}.
					IDictionary<string, object> allData = new Dictionary<string, object>();
					IDictionary<string, object> total = allData;
					ISMAttributeTile pData = attrTile;
					while( pData != null ) {
						total["Kind"] = pData.Kind.ToString();
						total["Form"] = pData.Form.ToString();
						pData = pData.Next;
						// A new level is created only when another tile follows. The last
						// dictionary therefore has no "Next" key, which is what ends the read loop
						// in ConvertFrom.
						if( pData != null ) {
							IDictionary<string, object> next = total;
							total = new Dictionary<string, object>();
							next["Next"] = total;
						}
					}
					cellData["AttributeTile"] = allData;
				}

				// SMTileInfo.
				SMTileInfo tileInfo = gridData.GetTileInfo(i, j);
				if( tileInfo == null ) {
					cellData["SMTileInfo"] = null;
                } else {
					// 個別にシリアライズすると複雑になるのでJSON文字列として保存する.
					// SMJsonDataを継承していると無限ループ.
					var json = new MiniJSONSerializer(null).Serialize<SMTileInfo>(tileInfo);
					// Decoding the serializer's string back into a dictionary stores the tile info
					// as nested JSON objects rather than as one escaped string, and that is the
					// shape ConvertFrom expects.
					cellData["SMTileInfo"] = MiniJSON.jsonDecode(json, true);
				}


				root[cellKey] = cellData;
			}
		}
		return root;
	}

	/// <summary>
	/// Rebuilds an SMGridData from the tree ConvertTo produced. Anything that is not a dictionary
	/// yields null, and missing or wrongly typed parts are skipped rather than rejected.
	/// </summary>
	public object ConvertFrom(object json)
	{
		IDictionary root = json as IDictionary;
		if( root == null ) { return null; }

		object obj;
		int width = 0; int height = 0;
		// Missing dimensions stay 0, which gives an empty grid and skips the cell loop entirely.
		if( root.Contains("Width") ) { width = System.Convert.ToInt32(root["Width"]); }
		if( root.Contains("Height") ) { height = System.Convert.ToInt32(root["Height"]); }

		SMGridData newData = new SMGridData(width, height);

		string cellKey; IDictionary cellData;
		for( int j=0; j<height; j++ ) {
			for( int i=0; i<width; i++ ) {
				cellKey = string.Empty + (j * width + i);
				// Cells absent from the tree are left as the new grid created them.
				if( root.Contains(cellKey) == false ) { continue; }
				if( (obj=root[cellKey]) is IDictionary == false ) { continue; }
				cellData = obj as IDictionary;
				int x=0, y=0;
				if( cellData.Contains("X") ) { x = System.Convert.ToInt32(cellData["X"]); }
				if( cellData.Contains("Y") ) { y = System.Convert.ToInt32(cellData["Y"]); }
				// Only a dictionary counts as a tile. The null written for empty cells fails the
				// type test, so the cell stays empty.
				if( cellData.Contains("Tile") ) {
					if( (obj=cellData["Tile"]) is IDictionary ) {
						IDictionary data = obj as IDictionary;
						Def.TILE_KIND kind = GetEnumValue<Def.TILE_KIND>(data["Kind"]);
						Def.TILE_FORM form = GetEnumValue<Def.TILE_FORM>(data["Form"]);
						newData.SetTile(i, j, new SMTile(kind, form));
					}
				}

				if( cellData.Contains("AttributeTile") ) {
					if( (obj=cellData["AttributeTile"]) is IDictionary ) {
						IDictionary pData = obj as IDictionary;
						IDictionary total = pData;
						SMAttributeTile headAttrTile = null;
						SMAttributeTile lastAttrTile = null;
						// Walks the nested "Next" dictionaries and links each new tile after the
						// previous one. headAttrTile keeps the first tile so the whole chain is
						// stored in the cell.
						while( total != null ) {
							Def.TILE_KIND kind = GetEnumValue<Def.TILE_KIND>(total["Kind"]);
							Def.TILE_FORM form = GetEnumValue<Def.TILE_FORM>(total["Form"]);
							SMAttributeTile newAttrTile = new SMAttributeTile(kind, form);
							if( headAttrTile == null ) {
								headAttrTile = newAttrTile;
                            }
							if( lastAttrTile != null ) {
								lastAttrTile.Next = newAttrTile;
							}

							if( total.Contains("Next") ) {
								lastAttrTile = newAttrTile;
								// A "Next" value that is not a dictionary becomes null and ends
								// the loop, keeping the tiles read so far.
								total = total["Next"] as IDictionary;
                            } else {
								break;
                            }
						}
						newData.SetAttributeTile(i, j, headAttrTile);
					}
				}

				// SMTileInfo.
				if( cellData.Contains("SMTileInfo") ) {
					if( (obj=cellData["SMTileInfo"]) is IDictionary ) {
						IDictionary data = obj as IDictionary;
						SMTileInfo info = new SMTileInfo();
						// Stocks starts as an empty list, so a missing or empty Stocks entry still
						// assigns an empty list instead of leaving the default.
						List<Def.TILE_KIND> kinds = new List<Def.TILE_KIND>();
						if( data.Contains("Stocks") ) {
							if( (obj=data["Stocks"]) is IList ) {
								IList jsonLi = obj as IList;
								if( jsonLi != null && jsonLi.Count > 0 ) {
									foreach( string item in jsonLi ) {
										kinds.Add((Def.TILE_KIND)System.Enum.Parse(typeof(Def.TILE_KIND), item));
									}
								}
							}
						}
						info.Stocks = kinds;
						// Numbers are taken only when the decoded value is a double; any other
						// type leaves the field at its default. The value is truncated to int and
						// -1 is never assigned, so 12.0 sets 12 while -1.0 keeps the default.
						if( data.Contains("TimerRemain") ) { if( (obj=data["TimerRemain"]) is double ) { var val = (double)obj; int remain = (int)val; if( remain != -1 ) { info.TimerRemain = remain; } } }
						if( data.Contains("FallIngredient") ) { if( (obj=data["FallIngredient"]) is bool ) { bool val = (bool)obj; info.FallIngredient = val; } }
						if( data.Contains("FallPresentBox") ) { if( (obj=data["FallPresentBox"]) is bool ) { bool val = (bool)obj; info.FallPresentBox = val; } }
						if( data.Contains("FallMovableWall") ) { if( (obj=data["FallMovableWall"]) is bool ) { bool val = (bool)obj; info.FallMovableWall = val; } }
						if( data.Contains("FallPair") ) { if( (obj=data["FallPair"]) is bool ) { bool val = (bool)obj; info.FallPair = val; } }
						if( data.Contains("FallTimerBomb") ) { if( (obj=data["FallTimerBomb"]) is bool ) { bool val = (bool)obj; info.FallTimerBomb = val; } }
						if( data.Contains("TileAttribute_BLANK") ) { if( (obj=data["TileAttribute_BLANK"]) is bool ) { bool val = (bool)obj; info.TileAttribute_BLANK = val; } }
						if( data.Contains("TileAttribute_FIND") ) { if( (obj=data["TileAttribute_FIND"]) is bool ) { bool val = (bool)obj; info.TileAttribute_FIND = val; } }
						// FindType is stored as a number and cast straight to the enum, unlike
						// Kind and Form, which are read by name.
						if( data.Contains("FindType") ) { if( (obj=data["FindType"]) is double ) { int val = (int)(double)obj; info.FindType = (Def.TILE_KIND)val; } }
						if( data.Contains("FindImageName") ) { if( (obj=data["FindImageName"]) is string ) { string val = (string)obj; info.FindImageName = val; } }
						if( data.Contains("FindSizeX") ) { if( (obj=data["FindSizeX"]) is double ) { int val = (int)(double)obj; info.FindSizeX = val; } }
						if( data.Contains("FindSizeY") ) { if( (obj=data["FindSizeY"]) is double ) { int val = (int)(double)obj; info.FindSizeY = val; } }
						if( data.Contains("FindRotate") ) { if( (obj=data["FindRotate"]) is double ) { int val = (int)(double)obj; info.FindRotate = val; } }
						if( data.Contains("WarpIndex") ) { if( (obj=data["WarpIndex"]) is double ) { int val = (int)(double)obj; info.WarpIndex = val; } }
						if( data.Contains("WarpOutPosX") ) { if( (obj=data["WarpOutPosX"]) is double ) { int val = (int)(double)obj; info.WarpOutPosX = val; } }
						if( data.Contains("WarpOutPosY") ) { if( (obj=data["WarpOutPosY"]) is double ) { int val = (int)(double)obj; info.WarpOutPosY = val; } }
						if( data.Contains("MakeObstacleArea") ) { if( (obj=data["MakeObstacleArea"]) is bool ) { bool val = (bool)obj; info.MakeObstacleArea = val; } }
						if( data.Contains("TileAttribute2_FAMILIAR_SPIRIT") ) { if( (obj=data["TileAttribute2_FAMILIAR_SPIRIT"]) is bool ) { bool val = (bool)obj; info.TileAttribute2_FAMILIAR_SPIRIT = val; } }
						// These two fields arrive as double and are narrowed to byte; other types
						// keep their defaults.
						if( data.Contains("FamiliarSpiritID") ) { if( (obj=data["FamiliarSpiritID"]) is double ) { byte val = (byte)(double)obj; info.FamiliarSpiritID = val; } }
						if( data.Contains("DianaWayKindNum") ) { if( (obj=data["DianaWayKindNum"]) is double ) { byte val = (byte)(double)obj; info.DianaWayKindNum = val; } }

						// The tile info is set only when the SMTileInfo entry is a dictionary. The
						// null that ConvertTo writes for cells without info leaves the cell
						// without one.
						newData.SetTileInfo(i, j, info);
					}
				}
			}
		}
		return newData;
	}
}

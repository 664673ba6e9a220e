/*
 * Builds one static mesh holding a quad for every NORMAL, DIANA_ROUTE and EDGE cell of a 2D
 * attribute grid, and textures each quad from an atlas sprite chosen by the cell's kind and its
 * neighbours. Make wires the component up and runs InitForArray, which lays out placeholder quads
 * with clear colours, and then MakeArray queues every quad index through SetPart. SetPart only
 * records flip flags in mUpdateCache and sets Modified. The next Update calls UpdateMesh, which
 * writes atlas UVs and white colours for just the queued indices and then empties the cache. The
 * quad index is the position in mPAs, so the order in which InitForArray builds that list must
 * stay the same between calls.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
public class PuzzleBackGrounds : MonoBehaviour
{
	public GameMain mGame;
	public IPuzzleManager mManager;
	/// <summary>
	/// Grid of cell attributes indexed [row, column]; a null entry gets no quad. GetSpriteIndex
	/// reads neighbours from it as [pos.y, pos.x].
	/// </summary>
	private PuzzleAttributeInfo[,] mBackgroundInfos;
	/// <summary>
	/// Cells that own a quad, in quad order: index n uses vertices n*4 to n*4+3 and triangle
	/// entries n*6 to n*6+5, and the same n is the key passed to SetPart.
	/// </summary>
	private List<PuzzleAttributeInfo> mPAs = new List<PuzzleAttributeInfo>();
	private short[] mVertices;
	public JALTAROImage mAtlas;
	private MeshFilter mMeshFilter;
	private MeshRenderer mMeshRenderer;
	private Mesh mMesh;
	private Material mMaterial;
	/// <summary>
	/// Pending per-quad rewrites keyed by mPAs index; a later SetPart for the same index replaces
	/// the earlier flags, and Update clears the whole dictionary after each rebuild.
	/// </summary>
	private Dictionary<int, PuzzleBackGrounds.UpdateInfo> mUpdateCache = new Dictionary<int, PuzzleBackGrounds.UpdateInfo>();
	private bool mModified;
	/// <summary>
	/// Indexed by the 4-bit side mask built in GetSpriteIndex with weights 1, 2, 4 and 8; for
	/// example mask 5 (weights 1 and 4) selects "edge_NS", and entry 0 is the fallback when no
	/// neighbour matches.
	/// </summary>
	private static string[] EDGE_NAME = new string[]
	{
		"null",
		"edge_N",
		"edge_E",
		"edge_NE",
		"edge_S",
		"edge_NS",
		"edge_SE",
		"edge_NES",
		"edge_W",
		"edge_NW",
		"edge_WE",
		"edge_NWE",
		"edge_SW",
		"edge_NWS",
		"edge_SWE",
		"edge_NWSE"
	};
	/// <summary>
	/// Corner sprites, used for an edge cell only when no side flag is set; they are tried in the
	/// order of neighbour flags 1, 3, 5 and 7.
	/// </summary>
	private static string EDGE_NAME_UP_RIGHT = "edge_corner_NE";
	private static string EDGE_NAME_DOWN_RIGHT = "edge_corner_SE";
	private static string EDGE_NAME_DOWN_LEFT = "edge_corner_SW";
	private static string EDGE_NAME_UP_LEFT = "edge_corner_NW";
	/// <summary>
	/// Both route tables have 16 entries and take the same 4-bit side mask as their index, so one
	/// mask picks a sprite and its UV rotation together; mask 6 gives "footstamp_grid01" turned by
	/// ROTATE_270.
	/// </summary>
	private static PuzzleBackGrounds.UV_ROTATE[] DIANA_ROUTE_ROTATE = new PuzzleBackGrounds.UV_ROTATE[]
	{
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_270,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_90,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_90,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_90,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_180,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_180,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_270,
		PuzzleBackGrounds.UV_ROTATE.ROTATE_0
	};
	private static string[] DIANA_ROUTE_NAME = new string[]
	{
		"footstamp_grid02",
		"footstamp_grid02",
		"footstamp_grid02",
		"footstamp_grid01",
		"footstamp_grid02",
		"footstamp_grid00",
		"footstamp_grid01",
		"footstamp_grid03",
		"footstamp_grid02",
		"footstamp_grid01",
		"footstamp_grid00",
		"footstamp_grid03",
		"footstamp_grid01",
		"footstamp_grid03",
		"footstamp_grid03",
		"footstamp_grid02"
	};
	/// <summary>
	/// Tells UpdateMesh whether normals and bounds still need recalculating; InitForArray sets it,
	/// and Start clears it again before the first Update.
	/// </summary>
	private bool mInitialized;
	private const float BORDER = 1f;
	
	/// <summary>
	/// InitForArray assigns the mesh and material that Awake created, so Awake must have run by the
	/// time Init is called. MakeArray rebuilds the quads and marks every one dirty, so the sprites
	/// are applied on the first Update after creation.
	/// </summary>
	public static PuzzleBackGrounds Make(GameObject _parent, GameMain _gameMain, IPuzzleManager _manager, JALTAROImage _atlas, PuzzleAttributeInfo[,] _backgroundObject, Vector3 _position)
	{
		PuzzleBackGrounds puzzleBackGrounds = Util.CreateGameObject("GoPuzzleBackGrounds", _parent).AddComponent<PuzzleBackGrounds>();
		puzzleBackGrounds.mGame = _gameMain;
		puzzleBackGrounds.mManager = _manager;
		puzzleBackGrounds.mAtlas = _atlas;
		puzzleBackGrounds.mBackgroundInfos = _backgroundObject;
		puzzleBackGrounds.Init();
		puzzleBackGrounds.MakeArray();
		puzzleBackGrounds.gameObject.transform.localPosition = _position;
		puzzleBackGrounds.gameObject.transform.localScale = Vector3.one;
		return puzzleBackGrounds;
	}
	
	public bool Modified
	{
		get
		{
			return this.mModified;
		}
		set
		{
			this.mModified = value;
		}
	}
	
	private void Awake()
	{
		base.gameObject.isStatic = true;
		this.mMeshFilter = base.GetComponent<MeshFilter>();
		this.mMeshRenderer = base.GetComponent<MeshRenderer>();
		this.mMesh = new Mesh();
		// The mesh and material are created per instance here and released in OnDestroy.
		this.mMaterial = new Material(GameMain.DefaultShader);
	}
	
	private void OnDestroy()
	{
		// Meshes and materials made at runtime are not destroyed together with their GameObject,
		// so both are released explicitly here.
		GameMain.SafeDestroy(this.mMeshFilter.sharedMesh);
		GameMain.SafeDestroy(this.mMeshRenderer.sharedMaterial);
	}
	
	private void InitForArray()
	{
		BIJNGUIImage atlas = (BIJNGUIImage)this.mAtlas;
		this.mPAs.Clear();
		// The first pass collects NORMAL and DIANA_ROUTE cells row by row. The second pass appends
		// EDGE cells, so every edge quad comes after all inner quads in mPAs.
		for (int i = 0; i < this.mBackgroundInfos.GetLength(0); i++)
		{
			for (int j = 0; j < this.mBackgroundInfos.GetLength(1); j++)
			{
				PuzzleAttributeInfo puzzleAttributeInfo = this.mBackgroundInfos[i, j];
				if (puzzleAttributeInfo != null)
				{
					switch (puzzleAttributeInfo.kind)
					{
					case Def.TILE_KIND.NORMAL:
					case Def.TILE_KIND.DIANA_ROUTE:
						// pos is stored as (column, row), the reverse of the array index order.
						puzzleAttributeInfo.pos = new IntVector2(j, i);
						this.mPAs.Add(puzzleAttributeInfo);
						break;
					}
				}
			}
		}
		for (int k = 0; k < this.mBackgroundInfos.GetLength(0); k++)
		{
			for (int l = 0; l < this.mBackgroundInfos.GetLength(1); l++)
			{
				PuzzleAttributeInfo puzzleAttributeInfo2 = this.mBackgroundInfos[k, l];
				if (puzzleAttributeInfo2 != null)
				{
					Def.TILE_KIND kind = puzzleAttributeInfo2.kind;
					if (kind != Def.TILE_KIND.EDGE)
					{
						continue;
					}
					puzzleAttributeInfo2.pos = new IntVector2(l, k);
					this.mPAs.Add(puzzleAttributeInfo2);
				}
			}
		}
		int count = this.mPAs.Count;
		// All quads share the object's own local z.
		float z = base.gameObject.transform.localPosition.z;
		Vector3[] vertices = new Vector3[count * 4];
		Vector2[] uvs = new Vector2[count * 4];
		int[] triangles = new int[count * 6];
		Color32[] colors = new Color32[count * 4];
		for (int m = 0; m < count; m++)
		{
			PuzzleAttributeInfo tileInfo = this.mPAs[m];
			string spriteName;
			PuzzleBackGrounds.UV_ROTATE rotate;
			this.GetSpriteIndex(tileInfo, out spriteName, out rotate);
			Vector2 defaultCoords = this.mManager.GetDefaultCoords(tileInfo.pos);
			// Each quad is half a unit larger than the tile pitch on both axes, so it reaches a
			// quarter unit past its cell on every side and overlaps its neighbours. A pitch of P
			// yields a quad P + 0.5 wide.
			Vector2 quadSize = new Vector2(Def.TILE_PITCH_H, Def.TILE_PITCH_V) + new Vector2(0.5f, 0.5f);
			// With zero insets, the quad edges sit exactly at the centre plus or minus half the
			// enlarged size.
			Vector4 vector4 = Vector4.zero;
			float left = defaultCoords.x - quadSize.x / 2f + vector4.x;
			float top = defaultCoords.y + quadSize.y / 2f + vector4.y;
			float right = defaultCoords.x + quadSize.x / 2f - vector4.z;
			float bottom = defaultCoords.y - quadSize.y / 2f - vector4.w;
			// The vertex order in each quad is bottom-left, bottom-right, top-left, top-right, and
			// the UV cases in UpdateMesh rely on this order.
			vertices[m * 4] = new Vector3(left, bottom, z);
			vertices[m * 4 + 1] = new Vector3(right, bottom, z);
			vertices[m * 4 + 2] = new Vector3(left, top, z);
			vertices[m * 4 + 3] = new Vector3(right, top, z);
			// These are placeholder UVs; UpdateMesh replaces them with the atlas rectangle of the
			// chosen sprite.
			uvs[m * 4] = new Vector2(0f, 0f);
			uvs[m * 4 + 1] = new Vector2(1f, 0f);
			uvs[m * 4 + 2] = new Vector2(0f, 1f);
			uvs[m * 4 + 3] = new Vector2(1f, 1f);
			// Each quad has two triangles, (2,1,0) and (2,3,1) relative to its first vertex, and
			// they share the diagonal from bottom-right to top-left.
			triangles[m * 6] = m * 4 + 2;
			triangles[m * 6 + 1] = m * 4 + 1;
			triangles[m * 6 + 2] = m * 4;
			triangles[m * 6 + 3] = m * 4 + 2;
			triangles[m * 6 + 4] = m * 4 + 3;
			triangles[m * 6 + 5] = m * 4 + 1;
			// Quads start with clear vertex colours; UpdateMesh sets white on each quad it
			// textures.
			colors[m * 4] = Color.clear;
			colors[m * 4 + 1] = Color.clear;
			colors[m * 4 + 2] = Color.clear;
			colors[m * 4 + 3] = Color.clear;
		}
		this.mMesh.vertices = vertices;
		this.mMesh.uv = uvs;
		this.mMesh.triangles = triangles;
		this.mMesh.colors32 = colors;
		this.mMesh.RecalculateNormals();
		this.mMesh.RecalculateBounds();
		this.mInitialized = true;
		this.mMeshFilter.sharedMesh = this.mMesh;
		this.mMeshRenderer.sharedMaterial = this.mMaterial;
	}
	
	/// <summary>
	/// Picks the sprite and UV rotation for one cell from its kind and from its eight neighbours at
	/// the Def.DIR_OFS offsets. Flags at even indices feed the 4-bit mask, and flags at odd indices
	/// feed the corner fallbacks.
	/// </summary>
	private void GetSpriteIndex(PuzzleAttributeInfo _pa, out string spriteName, out PuzzleBackGrounds.UV_ROTATE rotate)
	{
		int[] neighbourFlags = new int[8];
		rotate = PuzzleBackGrounds.UV_ROTATE.ROTATE_0;
		Def.TILE_KIND kind = _pa.kind;
		if (kind == Def.TILE_KIND.EDGE)
		{
			spriteName = PuzzleBackGrounds.EDGE_NAME[0];
			for (int i = 0; i < 8; i++)
			{
				// IsInField is checked before the array read for each neighbour offset.
				if (this.mManager.IsInField(new IntVector2(_pa.pos.x + Def.DIR_OFS[i].x, _pa.pos.y + Def.DIR_OFS[i].y)))
				{
					PuzzleAttributeInfo neighbour = this.mBackgroundInfos[_pa.pos.y + Def.DIR_OFS[i].y, _pa.pos.x + Def.DIR_OFS[i].x];
					// Edge cells respond only to NORMAL neighbours; route, edge and null cells
					// leave the flag at 0.
					if (neighbour != null && neighbour.kind == Def.TILE_KIND.NORMAL)
					{
						neighbourFlags[i] = 1;
					}
				}
			}
			// Example: flags 0 and 6 set give 1 + 8 = 9, which selects "edge_NW".
			int sideMask = neighbourFlags[0] * 1 + neighbourFlags[2] * 2 + neighbourFlags[4] * 4 + neighbourFlags[6] * 8;
			// Any side neighbour wins over the diagonals, and if nothing matches the name stays
			// EDGE_NAME[0].
			if (sideMask > 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME[sideMask];
			}
			else if (neighbourFlags[1] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_UP_RIGHT;
			}
			else if (neighbourFlags[3] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_DOWN_RIGHT;
			}
			else if (neighbourFlags[5] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_DOWN_LEFT;
			}
			else if (neighbourFlags[7] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_UP_LEFT;
			}
			return;
		}
		if (kind != Def.TILE_KIND.DIANA_ROUTE)
		{
			// Any other kind gets a checkerboard: (0,0) and (1,1) use "puzzle_grid1", and (1,0)
			// uses "puzzle_grid2".
			if ((_pa.pos.x + _pa.pos.y) % 2 == 0)
			{
				spriteName = "puzzle_grid1";
			}
			else
			{
				spriteName = "puzzle_grid2";
			}
			return;
		}
		spriteName = PuzzleBackGrounds.EDGE_NAME[0];
		for (int j = 0; j < 8; j++)
		{
			if (this.mManager.IsInField(new IntVector2(_pa.pos.x + Def.DIR_OFS[j].x, _pa.pos.y + Def.DIR_OFS[j].y)))
			{
				PuzzleAttributeInfo neighbour = this.mBackgroundInfos[_pa.pos.y + Def.DIR_OFS[j].y, _pa.pos.x + Def.DIR_OFS[j].x];
				// Route cells count the opposite way: any non-null neighbour that is not itself a
				// route sets the flag, while out-of-field cells and null entries do not.
				if (neighbour != null && neighbour.kind != Def.TILE_KIND.DIANA_ROUTE)
				{
					neighbourFlags[j] = 1;
				}
			}
		}
		int routeMask = neighbourFlags[0] * 1 + neighbourFlags[2] * 2 + neighbourFlags[4] * 4 + neighbourFlags[6] * 8;
		// Diagonal flags are filled in, but only the four side flags make up the index into the
		// route tables.
		spriteName = PuzzleBackGrounds.DIANA_ROUTE_NAME[routeMask];
		rotate = PuzzleBackGrounds.DIANA_ROUTE_ROTATE[routeMask];
	}
	
	public void Init()
	{
		this.InitForArray();
	}
	
	public void Uninit()
	{
	}
	
	public void SetPart(int tileIndex, bool hflipped, bool vflipped)
	{
		PuzzleBackGrounds.UpdateInfo updateInfo = new PuzzleBackGrounds.UpdateInfo();
		updateInfo.hflipped = hflipped;
		updateInfo.vflipped = vflipped;
		// Overwriting keeps one entry per quad, so the latest flip flags win.
		if (!this.mUpdateCache.ContainsKey(tileIndex))
		{
			this.mUpdateCache.Add(tileIndex, updateInfo);
		}
		else
		{
			this.mUpdateCache[tileIndex] = updateInfo;
		}
		// Nothing is drawn here; Update applies the change on the next frame.
		this.Modified = true;
	}
	
	private void Start()
	{
		// Clearing this makes the first UpdateMesh recalculate normals and bounds once more.
		this.mInitialized = false;
	}
	
	private void Update()
	{
		if (this.Modified)
		{
			this.UpdateMesh();
			// The cache is cleared only after UpdateMesh has used every entry.
			this.mUpdateCache.Clear();
			this.Modified = false;
		}
	}
	
	private void DebugOut()
	{
		if (Debug.isDebugBuild)
		{
		}
	}
	
	private void UpdateMesh()
	{
		float z = base.gameObject.transform.localPosition.z;
		JALTAROImage atlas = this.mAtlas;
		// A texture offset of 0 and a scale of 1 leave the atlas UVs from GetOffset and GetSize
		// unchanged when the texture is sampled.
		this.mMeshRenderer.sharedMaterial.mainTexture = atlas.Texture;
		this.mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2(0f, 0f);
		this.mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1f, 1f);
		// Mesh.uv and Mesh.colors32 return copies, so the arrays are edited here and assigned back
		// after the loop; quads not in the cache keep their current values.
		Vector2[] uv = this.mMesh.uv;
		Color32[] colors = this.mMesh.colors32;
		using (Dictionary<int, PuzzleBackGrounds.UpdateInfo>.Enumerator enumerator = this.mUpdateCache.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, PuzzleBackGrounds.UpdateInfo> current = enumerator.Current;
				int key = current.Key;
				// The cache key is the quad index, so it must be below mPAs.Count.
				PuzzleAttributeInfo puzzleAttributeInfo = this.mPAs[key];
				PuzzleBackGrounds.UpdateInfo value = current.Value;
				bool hflipped = value.hflipped;
				bool vflipped = value.vflipped;
				string spriteName;
				PuzzleBackGrounds.UV_ROTATE rotate;
				this.GetSpriteIndex(puzzleAttributeInfo, out spriteName, out rotate);
				Vector2 offset = atlas.GetOffset(spriteName);
				Vector2 size = atlas.GetSize(spriteName);
				// border.x and border.y inset the left and bottom edges, and border.z and border.w
				// inset the right and top. With offset (0.5, 0.25), size (0.25, 0.25) and no
				// border, the unflipped case gives u0 0.5, v0 0.25, u1 0.75 and v1 0.5.
				Vector4 border = atlas.GetBorder(spriteName);
				float u0;
				float v0;
				float u1;
				float v1;
				// Flipping swaps which texture edge each corner uses. The border insets are
				// removed from the atlas rectangle first, so u0/v0 and u1/v1 are the inset
				// UV corners.
				if (hflipped)
				{
					if (vflipped)
					{
						u0 = offset.x + size.x - border.z;
						v0 = offset.y + size.y - border.w;
						u1 = offset.x + border.x;
						v1 = offset.y + border.y;
					}
					else
					{
						u0 = offset.x + size.x - border.z;
						v0 = offset.y + border.y;
						u1 = offset.x + border.x;
						v1 = offset.y + size.y - border.w;
					}
				}
				else if (vflipped)
				{
					u0 = offset.x + border.x;
					v0 = offset.y + size.y - border.w;
					u1 = offset.x + size.x - border.z;
					v1 = offset.y + border.y;
				}
				else
				{
					u0 = offset.x + border.x;
					v0 = offset.y + border.y;
					u1 = offset.x + size.x - border.z;
					v1 = offset.y + size.y - border.w;
				}
				// Each case sets which UV corner lands on each vertex. ROTATE_0 maps bottom-left
				// to (u0,v0), while ROTATE_90 puts (u0,v1) on bottom-left and (u0,v0) on
				// bottom-right.
				switch (rotate)
				{
				case PuzzleBackGrounds.UV_ROTATE.ROTATE_90:
					uv[key * 4] = new Vector2(u0, v1);
					uv[key * 4 + 1] = new Vector2(u0, v0);
					uv[key * 4 + 2] = new Vector2(u1, v1);
					uv[key * 4 + 3] = new Vector2(u1, v0);
					break;
				case PuzzleBackGrounds.UV_ROTATE.ROTATE_180:
					uv[key * 4] = new Vector2(u1, v1);
					uv[key * 4 + 1] = new Vector2(u0, v1);
					uv[key * 4 + 2] = new Vector2(u1, v0);
					uv[key * 4 + 3] = new Vector2(u0, v0);
					break;
				case PuzzleBackGrounds.UV_ROTATE.ROTATE_270:
					uv[key * 4] = new Vector2(u1, v0);
					uv[key * 4 + 1] = new Vector2(u1, v1);
					uv[key * 4 + 2] = new Vector2(u0, v0);
					uv[key * 4 + 3] = new Vector2(u0, v1);
					break;
				default:
					uv[key * 4] = new Vector2(u0, v0);
					uv[key * 4 + 1] = new Vector2(u1, v0);
					uv[key * 4 + 2] = new Vector2(u0, v1);
					uv[key * 4 + 3] = new Vector2(u1, v1);
					break;
				}
				// White replaces the clear colour from InitForArray on each quad rewritten here.
				colors[key * 4] = Color.white;
				colors[key * 4 + 1] = Color.white;
				colors[key * 4 + 2] = Color.white;
				colors[key * 4 + 3] = Color.white;
			}
		}
		this.mMesh.uv = uv;
		this.mMesh.colors32 = colors;
		// Normals and bounds are recalculated once after Start; later updates change only UVs and
		// colours, which affect neither.
		if (!this.mInitialized)
		{
			this.mMesh.RecalculateNormals();
			this.mMesh.RecalculateBounds();
			this.mInitialized = true;
		}
		this.mMeshFilter.sharedMesh = this.mMesh;
	}
	
	/// <summary>
	/// Rebuilds the placeholder quads and then queues every index with no flips, so the whole grid
	/// is textured on the next Update.
	/// </summary>
	public void MakeArray()
	{
		this.InitForArray();
		for (int i = 0; i < this.mPAs.Count; i++)
		{
			this.SetPart(i, false, false);
		}
	}
	
	/// <summary>
	/// Flip flags for one queued quad.
	/// </summary>
	private class UpdateInfo
	{
		public bool hflipped;
		public bool vflipped;
	}
	
	/// <summary>
	/// Rotation applied to a quad's UV corners in UpdateMesh.
	/// </summary>
	private enum UV_ROTATE
	{
		ROTATE_0,
		ROTATE_90,
		ROTATE_180,
		ROTATE_270
	}
}

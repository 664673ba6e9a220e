using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
public class PuzzleBackGrounds : MonoBehaviour
{
	public GameMain mGame;
	public IPuzzleManager mManager;
	private PuzzleAttributeInfo[,] mBackgroundInfos;
	private List<PuzzleAttributeInfo> mPAs = new List<PuzzleAttributeInfo>();
	private short[] mVertices;
	public JALTAROImage mAtlas;
	private MeshFilter mMeshFilter;
	private MeshRenderer mMeshRenderer;
	private Mesh mMesh;
	private Material mMaterial;
	private Dictionary<int, PuzzleBackGrounds.UpdateInfo> mUpdateCache = new Dictionary<int, PuzzleBackGrounds.UpdateInfo>();
	private bool mModified;
	/// <summary>
	/// Indexed by a 4-bit mask of which side neighbours are NORMAL tiles: N=1, E=2, S=4, W=8; for
	/// example, normal tiles north and west give 1+8=9, "edge_NW". Index 0 is used when no side
	/// neighbour is NORMAL.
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
	private static string EDGE_NAME_UP_RIGHT = "edge_corner_NE";
	private static string EDGE_NAME_DOWN_RIGHT = "edge_corner_SE";
	private static string EDGE_NAME_DOWN_LEFT = "edge_corner_SW";
	private static string EDGE_NAME_UP_LEFT = "edge_corner_NW";
	/// <summary>
	/// Indexed by the same N=1, E=2, S=4, W=8 mask as DIANA_ROUTE_NAME, but the bits mark
	/// neighbours that are not route tiles. Both tables must stay 16 long and in step.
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
	private bool mInitialized;
	private const float BORDER = 1f;
	
	/// <summary>
	/// Init and then MakeArray both call InitForArray, so the mesh is built twice before the
	/// SetPart calls queue UV filling for the next Update.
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
	
	/// <summary>
	/// Mesh and material are created here, so they must exist before Make calls Init on the new
	/// component; OnDestroy releases both.
	/// </summary>
	private void Awake()
	{
		base.gameObject.isStatic = true;
		this.mMeshFilter = base.GetComponent<MeshFilter>();
		this.mMeshRenderer = base.GetComponent<MeshRenderer>();
		this.mMesh = new Mesh();
		this.mMaterial = new Material(GameMain.DefaultShader);
	}
	
	private void OnDestroy()
	{
		GameMain.SafeDestroy(this.mMeshFilter.sharedMesh);
		GameMain.SafeDestroy(this.mMeshRenderer.sharedMaterial);
	}
	
	/// <summary>
	/// Appends NORMAL and route tiles first and EDGE tiles after them. A tile's index in mPAs is
	/// its quad number in the mesh and the tileIndex SetPart takes, so this order fixes those
	/// indices.
	/// </summary>
	private void InitForArray()
	{
		BIJNGUIImage atlas = (BIJNGUIImage)this.mAtlas;
		this.mPAs.Clear();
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
						// pos is stored as (column, row) while the array is indexed [row, column];
						// later neighbour lookups depend on this swap.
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
		// Each tile gets 4 vertices and 6 indices, so quad m uses vertices 4m..4m+3; 100 tiles
		// give 400 vertices and 600 indices.
		int count = this.mPAs.Count;
		float z = base.gameObject.transform.localPosition.z;
		Vector3[] array = new Vector3[count * 4];
		Vector2[] array2 = new Vector2[count * 4];
		int[] array3 = new int[count * 6];
		Color32[] array4 = new Color32[count * 4];
		for (int m = 0; m < count; m++)
		{
			PuzzleAttributeInfo puzzleAttributeInfo3 = this.mPAs[m];
			string spriteName;
			PuzzleBackGrounds.UV_ROTATE uV_ROTATE;
			this.GetSpriteIndex(puzzleAttributeInfo3, out spriteName, out uV_ROTATE);
			Vector2 defaultCoords = this.mManager.GetDefaultCoords(puzzleAttributeInfo3.pos);
			// Quads are half a unit wider and taller than the tile pitch, so neighbouring tiles
			// overlap slightly.
			Vector2 a = new Vector2(Def.TILE_PITCH_H, Def.TILE_PITCH_V) + new Vector2(0.5f, 0.5f);
			Vector4 vector4 = Vector4.zero;
			float x = defaultCoords.x - a.x / 2f + vector4.x;
			float y = defaultCoords.y + a.y / 2f + vector4.y;
			float x2 = defaultCoords.x + a.x / 2f - vector4.z;
			float y2 = defaultCoords.y - a.y / 2f - vector4.w;
			array[m * 4] = new Vector3(x, y2, z);
			array[m * 4 + 1] = new Vector3(x2, y2, z);
			array[m * 4 + 2] = new Vector3(x, y, z);
			array[m * 4 + 3] = new Vector3(x2, y, z);
			// These UVs and clear colours are placeholders. A tile stays invisible until
			// UpdateMesh writes its real atlas UVs and sets its colour to white.
			array2[m * 4] = new Vector2(0f, 0f);
			array2[m * 4 + 1] = new Vector2(1f, 0f);
			array2[m * 4 + 2] = new Vector2(0f, 1f);
			array2[m * 4 + 3] = new Vector2(1f, 1f);
			// Vertex order is bottom-left, bottom-right, top-left, top-right, and these two
			// triangles use that layout.
			array3[m * 6] = m * 4 + 2;
			array3[m * 6 + 1] = m * 4 + 1;
			array3[m * 6 + 2] = m * 4;
			array3[m * 6 + 3] = m * 4 + 2;
			array3[m * 6 + 4] = m * 4 + 3;
			array3[m * 6 + 5] = m * 4 + 1;
			array4[m * 4] = Color.clear;
			array4[m * 4 + 1] = Color.clear;
			array4[m * 4 + 2] = Color.clear;
			array4[m * 4 + 3] = Color.clear;
		}
		this.mMesh.vertices = array;
		this.mMesh.uv = array2;
		this.mMesh.triangles = array3;
		this.mMesh.colors32 = array4;
		this.mMesh.RecalculateNormals();
		this.mMesh.RecalculateBounds();
		this.mInitialized = true;
		this.mMeshFilter.sharedMesh = this.mMesh;
		this.mMeshRenderer.sharedMaterial = this.mMaterial;
	}
	
	/// <summary>
	/// An EDGE tile chooses a border sprite from its NORMAL neighbours. A route tile chooses a
	/// footprint sprite and rotation from its non-route neighbours. Any other tile alternates
	/// between two floor sprites in a checkerboard.
	/// </summary>
	private void GetSpriteIndex(PuzzleAttributeInfo _pa, out string spriteName, out PuzzleBackGrounds.UV_ROTATE rotate)
	{
		int[] array = new int[8];
		rotate = PuzzleBackGrounds.UV_ROTATE.ROTATE_0;
		Def.TILE_KIND kind = _pa.kind;
		if (kind == Def.TILE_KIND.EDGE)
		{
			spriteName = PuzzleBackGrounds.EDGE_NAME[0];
			for (int i = 0; i < 8; i++)
			{
				// IsInField is checked before indexing so neighbours past the board edge are never
				// read from mBackgroundInfos.
				if (this.mManager.IsInField(new IntVector2(_pa.pos.x + Def.DIR_OFS[i].x, _pa.pos.y + Def.DIR_OFS[i].y)))
				{
					PuzzleAttributeInfo puzzleAttributeInfo = this.mBackgroundInfos[_pa.pos.y + Def.DIR_OFS[i].y, _pa.pos.x + Def.DIR_OFS[i].x];
					if (puzzleAttributeInfo != null && puzzleAttributeInfo.kind == Def.TILE_KIND.NORMAL)
					{
						array[i] = 1;
					}
				}
			}
			// Only the even directions 0, 2, 4 and 6 feed the side mask. This weighting assumes
			// DIR_OFS lists them as N, E, S, W, with the diagonals at odd indices.
			int num = array[0] * 1 + array[2] * 2 + array[4] * 4 + array[6] * 8;
			// Corner sprites are chosen only when no side neighbour is NORMAL, and the first
			// diagonal checked wins. If nothing matches, the name stays EDGE_NAME[0].
			if (num > 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME[num];
			}
			else if (array[1] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_UP_RIGHT;
			}
			else if (array[3] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_DOWN_RIGHT;
			}
			else if (array[5] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_DOWN_LEFT;
			}
			else if (array[7] != 0)
			{
				spriteName = PuzzleBackGrounds.EDGE_NAME_UP_LEFT;
			}
			return;
		}
		if (kind != Def.TILE_KIND.DIANA_ROUTE)
		{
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
				PuzzleAttributeInfo puzzleAttributeInfo2 = this.mBackgroundInfos[_pa.pos.y + Def.DIR_OFS[j].y, _pa.pos.x + Def.DIR_OFS[j].x];
				if (puzzleAttributeInfo2 != null && puzzleAttributeInfo2.kind != Def.TILE_KIND.DIANA_ROUTE)
				{
					array[j] = 1;
				}
			}
		}
		int num2 = array[0] * 1 + array[2] * 2 + array[4] * 4 + array[6] * 8;
		spriteName = PuzzleBackGrounds.DIANA_ROUTE_NAME[num2];
		rotate = PuzzleBackGrounds.DIANA_ROUTE_ROTATE[num2];
	}
	
	public void Init()
	{
		this.InitForArray();
	}
	
	public void Uninit()
	{
	}
	
	/// <summary>
	/// Repeated calls for the same tile overwrite its entry, so only the latest flip state is
	/// applied on the next Update.
	/// </summary>
	public void SetPart(int tileIndex, bool hflipped, bool vflipped)
	{
		PuzzleBackGrounds.UpdateInfo updateInfo = new PuzzleBackGrounds.UpdateInfo();
		updateInfo.hflipped = hflipped;
		updateInfo.vflipped = vflipped;
		if (!this.mUpdateCache.ContainsKey(tileIndex))
		{
			this.mUpdateCache.Add(tileIndex, updateInfo);
		}
		else
		{
			this.mUpdateCache[tileIndex] = updateInfo;
		}
		this.Modified = true;
	}
	
	private void Start()
	{
		this.mInitialized = false;
	}
	
	/// <summary>
	/// The cache is cleared only after UpdateMesh has consumed it, so SetPart calls made before
	/// this frame are not lost.
	/// </summary>
	private void Update()
	{
		if (this.Modified)
		{
			this.UpdateMesh();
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
		JALTAROImage jaltaRoImage = this.mAtlas;
		// This writes through the shared material, the instance Awake created. It is set up again
		// on every update.
		this.mMeshRenderer.sharedMaterial.mainTexture = jaltaRoImage.Texture;
		this.mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2(0f, 0f);
		this.mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1f, 1f);
		Vector2[] uv = this.mMesh.uv;
		Color32[] colors = this.mMesh.colors32;
		using (Dictionary<int, PuzzleBackGrounds.UpdateInfo>.Enumerator enumerator = this.mUpdateCache.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, PuzzleBackGrounds.UpdateInfo> current = enumerator.Current;
				int key = current.Key;
				// The cache key is an index into mPAs, so it must be below mPAs.Count.
				PuzzleAttributeInfo puzzleAttributeInfo = this.mPAs[key];
				PuzzleBackGrounds.UpdateInfo value = current.Value;
				bool hflipped = value.hflipped;
				bool vflipped = value.vflipped;
				string spriteName;
				PuzzleBackGrounds.UV_ROTATE uV_ROTATE;
				this.GetSpriteIndex(puzzleAttributeInfo, out spriteName, out uV_ROTATE);
				Vector2 offset = jaltaRoImage.GetOffset(spriteName);
				Vector2 size = jaltaRoImage.GetSize(spriteName);
				Vector4 border = jaltaRoImage.GetBorder(spriteName);
				float num;
				float num2;
				float num3;
				float num4;
				// Flipping swaps which texture edge each corner uses. The border insets are
				// removed from the atlas rectangle first, so num/num2 and num3/num4 are the inset
				// UV corners.
				if (hflipped)
				{
					if (vflipped)
					{
						num = offset.x + size.x - border.z;
						num2 = offset.y + size.y - border.w;
						num3 = offset.x + border.x;
						num4 = offset.y + border.y;
					}
					else
					{
						num = offset.x + size.x - border.z;
						num2 = offset.y + border.y;
						num3 = offset.x + border.x;
						num4 = offset.y + size.y - border.w;
					}
				}
				else if (vflipped)
				{
					num = offset.x + border.x;
					num2 = offset.y + size.y - border.w;
					num3 = offset.x + size.x - border.z;
					num4 = offset.y + border.y;
				}
				else
				{
					num = offset.x + border.x;
					num2 = offset.y + border.y;
					num3 = offset.x + size.x - border.z;
					num4 = offset.y + size.y - border.w;
				}
				// The same four UV corners are reassigned to the bottom-left, bottom-right,
				// top-left, top-right vertices to turn the sprite in 90° steps without moving
				// vertices.
				switch (uV_ROTATE)
				{
				case PuzzleBackGrounds.UV_ROTATE.ROTATE_90:
					uv[key * 4] = new Vector2(num, num4);
					uv[key * 4 + 1] = new Vector2(num, num2);
					uv[key * 4 + 2] = new Vector2(num3, num4);
					uv[key * 4 + 3] = new Vector2(num3, num2);
					break;
				case PuzzleBackGrounds.UV_ROTATE.ROTATE_180:
					uv[key * 4] = new Vector2(num3, num4);
					uv[key * 4 + 1] = new Vector2(num, num4);
					uv[key * 4 + 2] = new Vector2(num3, num2);
					uv[key * 4 + 3] = new Vector2(num, num2);
					break;
				case PuzzleBackGrounds.UV_ROTATE.ROTATE_270:
					uv[key * 4] = new Vector2(num3, num2);
					uv[key * 4 + 1] = new Vector2(num3, num4);
					uv[key * 4 + 2] = new Vector2(num, num2);
					uv[key * 4 + 3] = new Vector2(num, num4);
					break;
				default:
					uv[key * 4] = new Vector2(num, num2);
					uv[key * 4 + 1] = new Vector2(num3, num2);
					uv[key * 4 + 2] = new Vector2(num, num4);
					uv[key * 4 + 3] = new Vector2(num3, num4);
					break;
				}
				// White colour makes the quad visible; InitForArray left it clear.
				colors[key * 4] = Color.white;
				colors[key * 4 + 1] = Color.white;
				colors[key * 4 + 2] = Color.white;
				colors[key * 4 + 3] = Color.white;
			}
		}
		this.mMesh.uv = uv;
		this.mMesh.colors32 = colors;
		// Normals and bounds are recalculated only here if Start cleared mInitialized after
		// InitForArray had set it.
		if (!this.mInitialized)
		{
			this.mMesh.RecalculateNormals();
			this.mMesh.RecalculateBounds();
			this.mInitialized = true;
		}
		this.mMeshFilter.sharedMesh = this.mMesh;
	}
	
	public void MakeArray()
	{
		this.InitForArray();
		for (int i = 0; i < this.mPAs.Count; i++)
		{
			this.SetPart(i, false, false);
		}
	}
	
	private class UpdateInfo
	{
		public bool hflipped;
		public bool vflipped;
	}
	
	private enum UV_ROTATE
	{
		ROTATE_0,
		ROTATE_90,
		ROTATE_180,
		ROTATE_270
	}
}

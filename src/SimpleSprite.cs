/*
 * Draws one atlas sprite as a quad mesh built in code on its own GameObject. Init(atlas, name,
 * pivot) stores the settings and calls Init(), which adds a MeshFilter and MeshRenderer on first
 * use and reuses the mesh and material afterwards. It then rebuilds vertices, UVs and triangles
 * from the sprite's pixel size and atlas rect. SetColor always keeps the color, so a later rebuild
 * applies it again.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SimpleSprite.cs
	@brief	アトラスの1スプライトを自前の四角形メッシュで表示する軽量スプライト
*/
//------------------------------------------------------------------------------
public class SimpleSprite : LocalTransformObject
{
	protected JALTAROImage		mAtlas;
	protected string			mSpriteName;
	protected UIWidget.Pivot	mPivot = UIWidget.Pivot.Center;
	protected Color				mColor = Color.white;
	protected Mesh				mMesh;
	protected MeshFilter		mMeshFilter;
	protected MeshRenderer		mMeshRenderer;

	// ローカル座標の Y
	public float _ypos
	{
		get { return transform.localPosition.y; }
		set { transform.SetLocalPositionY(value); }
	}

	// 頂点カラー(SetColor と同じ)
	public Color Color
	{
		get { return mColor; }
		set { SetColor(value); }
	}

	public JALTAROImage Atlas
	{
		get { return mAtlas; }
	}

	public string SpriteName
	{
		get { return mSpriteName; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
		if (mMesh != null)
		{
			// The mesh is created in code, so it is destroyed here and the field cleared.
			Destroy(mMesh);
			mMesh = null;
		}
	}

	/// <summary>
	/// 表示するスプライトを設定してメッシュを作る
	/// </summary>
	public void Init(JALTAROImage a_atlas, string a_spriteName, UIWidget.Pivot a_pivot)
	{
		mAtlas = a_atlas;
		mSpriteName = a_spriteName;
		mPivot = a_pivot;
		Init();
	}

	/// <summary>
	/// 今の設定でメッシュを作り直す。アトラスが無ければ何もしない
	/// </summary>
	public virtual void Init()
	{
		if (mAtlas == null || string.IsNullOrEmpty(mSpriteName))
		{
			return;
		}
		// Components and the mesh are made only once, so repeated Init calls rebuild the geometry
		// on the same mesh.
		if (mMeshFilter == null) mMeshFilter = gameObject.AddComponent<MeshFilter>();
		if (mMeshRenderer == null) mMeshRenderer = gameObject.AddComponent<MeshRenderer>();
		if (mMesh == null)
		{
			mMesh = new Mesh();
			mMeshFilter.sharedMesh = mMesh;
		}
		if (mMeshRenderer.sharedMaterial == null)
		{
			// A material is made only when none is set, so one already assigned is kept and only
			// its main texture is replaced.
			mMeshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		}
		mMeshRenderer.sharedMaterial.mainTexture = mAtlas.Texture;

		// 頂点はピクセルサイズ、ピボットの位置が原点
		Vector2 size = mAtlas.GetPixelSize(mSpriteName);
		Vector2 pv = NGUIMath.GetPivotOffset(mPivot);
		// Example: a Center pivot offset of (0.5, 0.5) and a 100x40 sprite give left -50, bottom
		// -20, right 50, top 20.
		float left = -pv.x * size.x;
		float bottom = -pv.y * size.y;
		float right = left + size.x;
		float top = bottom + size.y;
		mMesh.vertices = new Vector3[] {
			new Vector3(left, top, 0f), new Vector3(right, top, 0f),
			new Vector3(right, bottom, 0f), new Vector3(left, bottom, 0f) };

		Vector2 uvOffset = mAtlas.GetOffset(mSpriteName);
		Vector2 uvSize = mAtlas.GetSize(mSpriteName);
		// UVs follow the vertex order top-left, top-right, bottom-right, bottom-left, so offset.y
		// plus size.y (the top of the atlas rect) maps to the top edge.
		mMesh.uv = new Vector2[] {
			new Vector2(uvOffset.x, uvOffset.y + uvSize.y), new Vector2(uvOffset.x + uvSize.x, uvOffset.y + uvSize.y),
			new Vector2(uvOffset.x + uvSize.x, uvOffset.y), new Vector2(uvOffset.x, uvOffset.y) };
		mMesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
		// Colors are set after the vertices so the color array matches the four-vertex count.
		SetColor(mColor);
	}

	/// <summary>
	/// 頂点カラーを設定する
	/// </summary>
	public void SetColor(Color a_color)
	{
		mColor = a_color;
		// Before the mesh exists only the value is kept, and Init applies it later.
		if (mMesh != null)
		{
			mMesh.colors = new Color[] { a_color, a_color, a_color, a_color };
		}
	}
}

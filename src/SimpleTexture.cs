/*
 * Shows a rectangle of a texture on a quad mesh built in code. Both Init overloads store the
 * texture, pixel size, UV rect and pivot. SetTexture runs from Start when a texture is set, or at
 * once when the atlas overload is given a_make true. It destroys any earlier mesh and material,
 * makes new ones, and calls UpdateVertices to lay out the quad around the pivot.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SimpleTexture.cs
	@brief	テクスチャの一部を自前の四角形メッシュで表示する
*/
//------------------------------------------------------------------------------
public class SimpleTexture : MonoBehaviour
{
	public enum PIVOT
	{
		CENTER = 0,
		TOP,
		BOTTOM,
		LEFT,
		RIGHT,
		TOPLEFT,
		TOPRIGHT,
		BOTTOMLEFT,
		BOTTOMRIGHT,
	}

	protected Texture		mTexture;
	protected Vector2		mSize;
	/// <summary>
	/// Defaults to the whole texture.
	/// </summary>
	protected Rect			mUv = new Rect(0f, 0f, 1f, 1f);
	protected PIVOT			mPivot = PIVOT.CENTER;
	protected Color			mColor = Color.white;
	/// <summary>
	/// SetInitialColor stores the base color here as well as applying it.
	/// </summary>
	protected Color			mInitialColor = Color.white;
	protected Mesh			mMesh;
	protected Material		mMaterial;
	protected MeshFilter	mMeshFilter;
	protected MeshRenderer	mMeshRenderer;

	protected virtual void Start()
	{
		// Nothing is built if no texture was given before Start; if the atlas overload already
		// built the mesh, this call rebuilds it.
		if (mTexture != null)
		{
			SetTexture();
		}
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
		DestroyMesh();
	}

	// 作ったメッシュとマテリアルを破棄する
	private void DestroyMesh()
	{
		if (mMesh != null)
		{
			// Both objects are created anew by each SetTexture call, so they are destroyed before
			// being replaced and when this component is destroyed.
			Destroy(mMesh);
			mMesh = null;
		}
		if (mMaterial != null)
		{
			Destroy(mMaterial);
			mMaterial = null;
		}
	}

	/// <summary>
	/// 設定の保持のみ。メッシュは SetTexture で作る
	/// </summary>
	public void Init(Texture tex, Vector2 size, Rect uv)
	{
		mTexture = tex;
		mSize = size;
		mUv = uv;
	}

	/// <summary>
	/// アトラスの1スプライトを表示する設定。a_make が true ならすぐにメッシュを作る
	/// </summary>
	public void Init(JALTAROImage a_atlas, string a_spriteName, PIVOT a_pivot, bool a_make)
	{
		Vector2 offset = a_atlas.GetOffset(a_spriteName);
		Vector2 size = a_atlas.GetSize(a_spriteName);
		// The atlas rect (offset and size in UV units) becomes mUv, while the sprite's pixel size
		// sets the quad size.
		Init(a_atlas.Texture, a_atlas.GetPixelSize(a_spriteName), new Rect(offset.x, offset.y, size.x, size.y));
		mPivot = a_pivot;
		if (a_make)
		{
			SetTexture();
		}
	}

	/// <summary>
	/// メッシュとマテリアルを作り直してテクスチャを張る
	/// </summary>
	protected virtual void SetTexture()
	{
		// Clearing first means repeated calls replace the old mesh and material instead of leaving
		// them behind.
		DestroyMesh();
		if (mMeshFilter == null) mMeshFilter = gameObject.AddComponent<MeshFilter>();
		if (mMeshRenderer == null) mMeshRenderer = gameObject.AddComponent<MeshRenderer>();
		mMesh = new Mesh();
		mMaterial = new Material(Shader.Find("Unlit/Transparent"));
		mMaterial.mainTexture = mTexture;
		mMeshFilter.sharedMesh = mMesh;
		mMeshRenderer.sharedMaterial = mMaterial;
		UpdateVertices();
	}

	/// <summary>
	/// サイズ・ピボット・UV・色から頂点を作る
	/// </summary>
	protected void UpdateVertices()
	{
		// Before SetTexture has made a mesh, the settings are only kept.
		if (mMesh == null)
		{
			return;
		}
		// The defaults center the quad, and each pivot case moves left or bottom so that edge or
		// corner sits at the origin; e.g. 100x40 with TOPLEFT gives left 0, bottom -40, right 100,
		// top 0.
		float left = -mSize.x * 0.5f;
		float bottom = -mSize.y * 0.5f;
		switch (mPivot)
		{
		case PIVOT.TOP:			bottom = -mSize.y; break;
		case PIVOT.BOTTOM:		bottom = 0f; break;
		case PIVOT.LEFT:		left = 0f; break;
		case PIVOT.RIGHT:		left = -mSize.x; break;
		case PIVOT.TOPLEFT:		left = 0f; bottom = -mSize.y; break;
		case PIVOT.TOPRIGHT:	left = -mSize.x; bottom = -mSize.y; break;
		case PIVOT.BOTTOMLEFT:	left = 0f; bottom = 0f; break;
		case PIVOT.BOTTOMRIGHT:	left = -mSize.x; bottom = 0f; break;
		}
		float right = left + mSize.x;
		float top = bottom + mSize.y;
		mMesh.vertices = new Vector3[] {
			new Vector3(left, top, 0f), new Vector3(right, top, 0f),
			new Vector3(right, bottom, 0f), new Vector3(left, bottom, 0f) };
		// UV corners match the vertex order, so yMax, the top of the rect, goes to the top
		// vertices.
		mMesh.uv = new Vector2[] {
			new Vector2(mUv.xMin, mUv.yMax), new Vector2(mUv.xMax, mUv.yMax),
			new Vector2(mUv.xMax, mUv.yMin), new Vector2(mUv.xMin, mUv.yMin) };
		mMesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
		// The stored color is applied again because SetTexture has just made a new mesh.
		mMesh.colors = new Color[] { mColor, mColor, mColor, mColor };
	}

	/// <summary>
	/// 基準色を覚えて表示色にする
	/// </summary>
	public void SetInitialColor(Color a_color)
	{
		mInitialColor = a_color;
		SetColor(a_color);
	}

	/// <summary>
	/// 頂点カラーを設定する
	/// </summary>
	public void SetColor(Color a_color)
	{
		mColor = a_color;
		// Before the mesh exists only the value is kept, and UpdateVertices applies it later.
		if (mMesh != null)
		{
			mMesh.colors = new Color[] { a_color, a_color, a_color, a_color };
		}
	}
}

/*
 * Draws a map background as a single textured quad whose size and UVs come from one named sprite
 * in a BIJNGUIImage atlas. Active builds a new mesh and a material from the default shader, fills
 * vertices, UVs, triangles and white vertex colours, and assigns them to this object's renderer.
 * OnDestroy destroys the mesh and material Active made, and Deactive rebuilds the quad with the
 * sprite name "null" at the current position.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class SMMapBG : MonoBehaviour
{
    public GameMain mGame;
    protected short[] mVertices;
    public JALTAROImage mAtlas;
    protected MeshFilter mMeshFilter;
    protected MeshRenderer mMeshRenderer;
    protected Mesh mMesh;
    protected Material mMaterial;
    protected Vector3 mScale;

    protected void Start()
    {
        mGame = GameMain.Instance;
    }

    /// <summary>
    /// Meshes and materials created at runtime are not freed with the GameObject, so they are
    /// destroyed here explicitly.
    /// </summary>
    protected void OnDestroy()
    {
        if (mMeshFilter != null && mMeshFilter.mesh != null)
        {
            Object.Destroy(mMeshFilter.mesh);
        }
        if (mMeshRenderer != null && mMeshRenderer.sharedMaterial != null)
        {
            Object.Destroy(mMeshRenderer.sharedMaterial);
        }
        if (mMesh != null)
        {
            Object.Destroy(mMesh);
            mMesh = null;
        }
        if (mMaterial != null)
        {
            Object.Destroy(mMaterial);
            mMaterial = null;
        }
        mAtlas = null;
    }

    /// <summary>
    /// 起動
    /// </summary>
    public virtual void Active(JALTAROImage a_atlas, string a_spriteName, Vector3 a_pos, Vector3 a_scale)
    {
        // 領域を作成
        gameObject.transform.localPosition = new Vector3(0, 0, a_pos.z);
        mScale = a_scale;
        // The quad is scaled by a fixed 1.46 in x and y, and the a_scale value is overwritten.
        mScale = new Vector3(1.46f, 1.46f, 1);

        mAtlas = a_atlas;

        mMeshFilter = GetComponent<MeshFilter>();
        mMeshRenderer = GetComponent<MeshRenderer>();
        mMesh = new Mesh();
        mMaterial = new Material(GameMain.DefaultShader);

        mMeshFilter.sharedMesh = mMesh;
        mMeshRenderer.sharedMaterial = mMaterial;
        mMeshRenderer.sharedMaterial.mainTexture = mAtlas.Texture;
        mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2(0.0f, 0.0f);
        mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1.0f, 1.0f);

        // each list must contains the exact underlying data number..
        // ( UV[0] corresponds with Vertices[0] )

        BIJNGUIImage image = (BIJNGUIImage)(mAtlas);
        int meshCount = 1;

        // 頂点

        Vector3[] points = new Vector3[meshCount * 4];

        // UV
        Vector2[] uv = new Vector2[meshCount * 4];

        // 面
        int[] faces = new int[meshCount * 6];

        // 頂点カラー(白色で初期化)
        Color32[] colors = new Color32[meshCount * 4];
        string spriteName = a_spriteName;
        // マップの幅・高さ

        Vector2 page_pixelsize = image.GetPixelSize(spriteName);
        Vector2 page_offset = image.GetOffset(spriteName);
        Vector2 page_size = image.GetSize(spriteName);

        // マップオブジェクトのZ値
        float mapZ = gameObject.transform.localPosition.z;
        // Trims 1% of the sprite's height from the lower edge of the quad and the same share from
        // the matching UV edge, so the texture is not stretched. For a sprite 1000 px tall, the
        // bottom edge moves up 10 px before scaling.
        float disableRatio = 0.99f;

        // Vertices run bottom-left, bottom-right, top-right, top-left around (a_pos.x, a_pos.y),
        // and uv[0] to uv[3] follow the same order.
        points[0] = new Vector3((a_pos.x - page_pixelsize.x / 2) * mScale.x, (a_pos.y - page_pixelsize.y / 2 + page_pixelsize.y * (1.0f - disableRatio)) * mScale.y, mapZ);
        points[1] = new Vector3((a_pos.x + page_pixelsize.x / 2) * mScale.x, (a_pos.y - page_pixelsize.y / 2 + page_pixelsize.y * (1.0f - disableRatio)) * mScale.y, mapZ);
        points[2] = new Vector3((a_pos.x + page_pixelsize.x / 2) * mScale.x, (a_pos.y + page_pixelsize.y / 2) * mScale.y, mapZ);
        points[3] = new Vector3((a_pos.x - page_pixelsize.x / 2) * mScale.x, (a_pos.y + page_pixelsize.y / 2) * mScale.y, mapZ);

        float left = page_offset.x;
        float top = page_offset.y + page_size.y * (1.0f - disableRatio);
        float right = page_offset.x + page_size.x;
        float bottom = top + page_size.y * disableRatio;

        uv[0] = new Vector2(left, top);
        uv[1] = new Vector2(right, top);
        uv[2] = new Vector2(right, bottom);
        uv[3] = new Vector2(left, bottom);

        // The two triangles share the diagonal from vertex 0 to vertex 2 and together cover the
        // quad.
        faces[0] = 0; faces[1] = 1; faces[2] = 2;
        faces[3] = 0; faces[4] = 2; faces[5] = 3;

        colors[0] = Color.white;
        colors[1] = Color.white;
        colors[2] = Color.white;
        colors[3] = Color.white;

        mMesh.vertices = points;
        mMesh.uv = uv;
        mMesh.triangles = faces;
        mMesh.colors32 = colors;
        mMesh.RecalculateNormals();
        mMesh.RecalculateBounds();
    }

    public void Deactive()
    {
        // Rebuilds the quad with the sprite name "null", keeping the current position and the
        // stored scale.
        Active(mAtlas, "null", gameObject.transform.localPosition, mScale);
    }
}

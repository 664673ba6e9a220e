/*
 * Builds the background as one textured quad at runtime. Active takes the sprite's pixel size and
 * atlas UV rectangle, writes four corner vertices and matching UVs into a new mesh, and binds that
 * mesh and a new material using the atlas texture to the required MeshFilter and MeshRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SMEventLabyrinthBG : SMMapBG
{
	public SMEventLabyrinthBG () {
	}

	public override void Active(JALTAROImage a_atlas, string a_spriteName, Vector3 a_pos, Vector3 a_scale)
	{
		// Only z goes on the transform, while x and y are baked into the vertex positions below.
		this.gameObject.transform.localPosition = new Vector3(0f,0f,a_pos.z);
		
		mScale = a_scale;
		mScale = new Vector3(1.46f,1.46f,1f);
		
		mAtlas = a_atlas;
		
		mMeshFilter = GetComponent<MeshFilter>();
		mMeshRenderer = GetComponent<MeshRenderer>();
		
		mMesh = new Mesh();
		mMaterial = new Material(GameMain.DefaultShader);
		
		mMeshFilter.sharedMesh = mMesh;
		mMeshRenderer.sharedMaterial = mMaterial;
		mMeshRenderer.sharedMaterial.mainTexture = mAtlas.Texture;
		mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2(0f,0f);
		mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1f,1f);

		// The cast throws if the atlas passed in is not a BIJNGUIImage.
		BIJNGUIImage l_bgAtlas = (BIJNGUIImage)mAtlas;
		
		int l_planeCount = 1;
		Vector3[] l_verts = new Vector3[l_planeCount * 4];
		Vector2[] l_uvs = new Vector2[l_planeCount * 4];
		int[] l_tris = new int[l_planeCount * 6];
		Color32[] l_colors = new Color32[l_planeCount * 4];
		
		{
			string spriteName = a_spriteName;
			Vector2 pixelSize = l_bgAtlas.GetPixelSize(spriteName);
			Vector2 spriteUV = l_bgAtlas.GetOffset(spriteName);
			Vector2 uvSize = l_bgAtlas.GetSize(spriteName);
			
			float z = this.gameObject.transform.localPosition.z;
			// Fraction of sprite height kept, trimmed from the bottom in both vertices and UVs; at
			// 1 the full sprite shows.
			float yy = 1f;
			
			// Corners run bottom-left, bottom-right, top-right, top-left, scaled by mScale; a
			// 100x50 sprite at (0,0) spans x -73..73 and y -36.5..36.5.
			l_verts[0] = new Vector3((a_pos.x - pixelSize.x / 2f) * mScale.x, (a_pos.y - pixelSize.y/2f + pixelSize.y*(1f-yy)) * mScale.y, z);
			l_verts[1] = new Vector3((a_pos.x + pixelSize.x / 2f) * mScale.x, (a_pos.y - pixelSize.y/2f + pixelSize.y*(1f-yy)) * mScale.y, z);
			l_verts[2] = new Vector3((a_pos.x + pixelSize.x / 2) * mScale.x, (a_pos.y + pixelSize.y/2f) * mScale.y, z);
			l_verts[3] = new Vector3((a_pos.x - pixelSize.x / 2) * mScale.x, (a_pos.y + pixelSize.y/2f) * mScale.y, z);
			
			float xmin = spriteUV.x;
			float ymin = spriteUV.y + uvSize.y*(1f-yy);
			float xmax = spriteUV.x + uvSize.x;
			float ymax = ymin + uvSize.y*yy;
			
			l_uvs[0] = new Vector2(xmin, ymin);
			l_uvs[1] = new Vector2(xmax, ymin);
			l_uvs[2] = new Vector2(xmax, ymax);
			l_uvs[3] = new Vector2(xmin, ymax);
			
			// Two triangles share the 0-2 diagonal to cover the quad.
			l_tris[0] = 0;
			l_tris[1] = 1;
			l_tris[2] = 2;
			l_tris[3] = 0;
			l_tris[4] = 2;
			l_tris[5] = 3;
			
			l_colors[0] = Color.white;
			l_colors[1] = Color.white;
			l_colors[2] = Color.white;
			l_colors[3] = Color.white;
		}
		
		// Vertices are set before triangles so the indices are valid against the vertex count;
		// bounds are recalculated at the end so culling uses the new extents.
		mMesh.vertices = l_verts;
		mMesh.uv = l_uvs;
		mMesh.triangles = l_tris;
		mMesh.colors32 = l_colors;
		
		mMesh.RecalculateNormals();
		
		mMesh.RecalculateBounds();
	}

}

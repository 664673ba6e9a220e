/*
 * Draws a textured mesh that takes its texture, size, UV rectangle and pivot from Init and its
 * shader from SetShader. SetShader rebuilds the mesh and material, so Init comes first. SetAlpha
 * then writes an alpha value into the mesh's second UV channel.
 */
using UnityEngine;

public class SimpleTextureAtlas : SimpleTexture {

	protected Shader mShader;

    // Use this for initialization
	protected override void Start () {
		// Only makes sure the filter and renderer exist; the mesh is built later, when SetShader
		// runs.
		if( mMeshFilter == null )mMeshFilter = gameObject.AddComponent<MeshFilter>();
		if (mMeshRenderer == null) mMeshRenderer = gameObject.AddComponent<MeshRenderer>();
	}

	protected override void SetTexture(){
		// The old mesh and material are destroyed first, so calling SetShader again replaces them
		// instead of leaving them alive.
		if( mMesh != null ){
			Destroy( mMesh );
			mMesh = null;
		}
		if( mMaterial != null ){
			Destroy( mMaterial );
			mMaterial = null;
		}
		if( mMeshFilter == null )mMeshFilter = gameObject.AddComponent<MeshFilter>();
		if( mMeshRenderer == null )mMeshRenderer = gameObject.AddComponent<MeshRenderer>();
		mMesh = new Mesh();
		mMaterial = new Material( mShader );
		mMeshFilter.sharedMesh = mMesh;
		mMeshRenderer.sharedMaterial = mMaterial;
		mMeshRenderer.sharedMaterial.mainTexture = mTexture;
		mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2( 0f,0f );
		mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1f,1f);
		mMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		mMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		UpdateVertices();
	}
	/// <summary>
	/// Only stores the values; nothing is rebuilt until SetShader runs.
	/// </summary>
	public void Init( Texture tex, Vector2 size, Rect uv, SimpleTexture.PIVOT pivot){
		this.mTexture = tex;
		this.mSize = size;
		this.mUv = uv;
		this.mPivot = pivot;
	}
	public void SetShader( Shader a_shader ){
		this.mShader = a_shader;
		this.SetTexture();
	}

	public void SetAlpha( float a_alpha ){
		// Until SetShader has built a mesh, there is nothing to write to.
		if( mMesh == null ){
			return;
		}

		if( mMesh.uv2==null ){
			mMesh.uv2 = new Vector2[4];
		}

		Vector2[] uv2 = mMesh.uv2;
		for( int j=0; j<uv2.Length; j++ ){
			// The alpha goes in the y of each second-channel UV, and x stays at zero.
			uv2[j] = new Vector2( 0f, a_alpha );
		}
		mMesh.uv2 = uv2;
	}

}

/*
 * Wraps a ParticleSystem and rescales its start size and speed when the screen orientation
 * changes. The baseline values are captured by SetParticleSystem (first call only) or by
 * OnLoadFinished. Portrait restores the baseline, while landscape multiplies it by the
 * width/height ratio from Util.LogScreenSize. Update polls Util.ScreenOrientation each frame and
 * calls OnScreenChanged when it differs from the last seen value. OnDestroy strips and destroys
 * the shared materials of child particle renderers.
 */
using UnityEngine;

public class JALTAROParticle : MonoBehaviour {

    public ParticleSystem mParticle;

    public float mInitialSize;
    public float mInitialSpeed;
    protected ScreenOrientation mOldOrientation;

    public bool mUseClearAtScreenChanged;

    public bool mIsInitialized;

    public virtual void Awake()
    {

    }

    // Use this for initialization
    public virtual void Start() {
	
	}
	
	// Update is called once per frame
    public virtual void Update()
    {
        // 画面が回転していたらスケールを調整する
        if (mOldOrientation != Util.ScreenOrientation)
        {
            mOldOrientation = Util.ScreenOrientation;
            OnScreenChanged(mOldOrientation);
        }
	}

    /// <summary>
    /// 画面サイズが変わった場合スケールを調整する
    /// </summary>
    /// <param name="o"></param>
    public virtual void OnScreenChanged(ScreenOrientation o)
    {
        // Scaling always starts from the stored initial values, so repeated rotations do not
        // compound.
        if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
        {
            //パーティクルの初期値を保持しといて、スケールが変わったときはそれをもとに再設定する
                if (mParticle != null)
                {
                	mParticle.startSize = mInitialSize;
                	mParticle.startSpeed = mInitialSpeed;
                }
         }
         else if(o == ScreenOrientation.LandscapeLeft ||o == ScreenOrientation.LandscapeRight )
         {
            //いったん大きさと速さをそろえる
            Vector2 t_screenSize = Util.LogScreenSize();
            // For example, a 1920x1080 screen gives a ratio of about 1.78, so an initial size of 1
            // becomes about 1.78.
            float diffOfScreen= t_screenSize.x / t_screenSize.y;
            if (mParticle != null)
            {
                mParticle.startSize = mInitialSize * diffOfScreen;
                mParticle.startSpeed = mInitialSpeed * diffOfScreen;
            }
        }

        if (mParticle != null)
        {
            // When the flag is set, existing particles are cleared and emission restarts, so only
            // the new size and speed are visible.
            if (mUseClearAtScreenChanged)
            {
                mParticle.Clear();
                mParticle.Play();
            }            
        }
    }


    /// <summary>
    /// Unlike SetParticleSystem, this always re-reads the particle's current values, so whatever
    /// scale it has at that moment becomes the baseline.
    /// </summary>
    protected void OnLoadFinished()
    {
        if (mParticle != null)
        {
            //パーティクルの初期値を保持しとく
            mInitialSize = mParticle.startSize;
            mInitialSpeed = mParticle.startSpeed;
        }
        //今の画面の向きでスケールを調整する
        mOldOrientation = Util.ScreenOrientation;
        OnScreenChanged(mOldOrientation);
    }

    public void SetParticleSystem(ParticleSystem a_particle)
    {
        mParticle = a_particle;
        // The baseline is captured only once; later calls keep it even if a different system is
        // passed.
        if (mParticle != null && !mIsInitialized)
        {
            mIsInitialized = true;
            mInitialSize = mParticle.startSize;
            mInitialSpeed = mParticle.startSpeed;
        }
        // Applies the current orientation immediately rather than waiting for a change.
        mOldOrientation = Util.ScreenOrientation;
        OnScreenChanged(mOldOrientation);
    }

    /// <summary>
    /// The base implementation loads nothing and returns false.
    /// </summary>
    public virtual bool LoadFromPrefab(string name)
    {
        return false;
    }
    public void OnDestroy(){
    	// Passing true includes inactive children.
    	ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
    	if(particles != null){
    		for(int k=0; k<particles.Length; k++){
    			if(particles[k] == null){
    				continue;
    			}
    			
    			Renderer[] render = particles[k].GetComponents<Renderer>();
    			if(render != null){
    				for(int i=0; i<render.Length; i++){
    					Renderer r = render[i];
    					if(r != null && r.materials != null){
    						for(int j=0; j<r.sharedMaterials.Length; j++){
    							if(r.sharedMaterials[j] == null){
    								continue;
    							}
    							// Each shared material has its texture unset before it is
    							// destroyed immediately.
    							r.sharedMaterials[j].mainTexture = null;
    							GameObject.DestroyImmediate(r.sharedMaterials[j]);
    							r.sharedMaterials[j] = null;
    						}
    					}
    					render[i] = null;
    				}
    			}
    			particles[k] = null;
    		}
    	}
    }
}

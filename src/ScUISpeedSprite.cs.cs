/*
 * A sprite object that moves, rotates and scales itself every frame by per-axis velocities for
 * position, rotation and scale. Setting any velocity marks the sprite as modified. Start installs
 * SUD_v as the speed step. Update does nothing while the time scale is zero; otherwise it runs the
 * optional updateFunc, then the speed step, then the base update. SUD_v adds each velocity times
 * GameMain.frameDeltaMul to _pos, _rot and _scl, and clears the flag once every velocity is zero.
 */
using UnityEngine;

public class ScUISpeedSprite : ScUISpriteObject {
	protected delegate void UpdateFunc();
	protected delegate void SpeedUpdateFunc();
	protected delegate void FixedUpdateFunc();
	protected UpdateFunc updateFunc;
	protected SpeedUpdateFunc speedUpdateFunc;
	protected FixedUpdateFunc fixedUpdateFunc;
	/// <summary>
	/// Setting the whole vector marks the sprite modified so SUD_v resumes applying velocities.
	/// </summary>
	public Vector3 v_pos {
		get {
			return m_v_pos;
		}
		set {
			modified = true;
			m_v_pos = value;
		}
	}
	protected Vector3 m_v_pos = new Vector3(0,0,0);
	public float v_posx {
		get {return v_pos.x;}
		// Vector3 is a struct, so the setter edits a copy and assigns it back through v_pos, which
		// also raises the modified flag.
		set {Vector3 v = v_pos; v.x = value; v_pos = v;}
	}
	public float v_posy {
		get {return v_pos.y;}
		set {Vector3 v = v_pos; v.y = value; v_pos = v;}
	}
	public float v_posz {
		get {return v_pos.z;}
		set {Vector3 v = v_pos; v.z = value; v_pos = v;}
	}
	public Vector3 v_rot {
		get {
			return m_v_rot;
		}
		set {
			modified = true;
			m_v_rot = value;
		}
	}
	protected Vector3 m_v_rot = new Vector3(0,0,0);
	public float v_rotx {
		get {return v_rot.x;}
		set {Vector3 v = v_rot; v.x = value; v_rot = v;}
	}
	public float v_roty {
		get {return v_rot.y;}
		set {Vector3 v = v_rot; v.y = value; v_rot = v;}
	}
	public float v_rotz {
		get {return v_rot.z;}
		set {Vector3 v = v_rot; v.z = value; v_rot = v;}
	}
	public Vector3 v_scl {
		get {
			return m_v_scl;
		}
		set {
			modified = true;
			m_v_scl = value;
		}
	}
	protected Vector3 m_v_scl = new Vector3(0,0,0);
	public float v_sclx {
		get {return v_scl.x;}
		set {Vector3 v = v_scl; v.x = value; v_scl = v;}
	}
	public float v_scly {
		get {return v_scl.y;}
		set {Vector3 v = v_scl; v.y = value; v_scl = v;}
	}
	public float v_sclz {
		get {return v_scl.z;}
		set {Vector3 v = v_scl; v.z = value; v_scl = v;}
	}
	/// <summary>
	/// Gates SUD_v; while false, no velocity is applied.
	/// </summary>
	public bool modified = false;
	public override void Start() {
		base.Start();
		// Bound only in Start, so no velocity is applied before Start runs; virtual dispatch picks
		// up a subclass override of SUD_v.
		speedUpdateFunc = new SpeedUpdateFunc(SUD_v);
	}
	public override void Update() {
		// A zero time scale skips the delegates and base.Update alike.
		if(Time.timeScale == 0f) return;
		if(updateFunc != null) updateFunc();
		// Runs after updateFunc, so velocity changes made there take effect in the same frame.
		if(speedUpdateFunc != null) speedUpdateFunc();
		base.Update();
	}
	public virtual void Reset() {}
	protected virtual void SUD_v() {
		if(!modified) return;
		// Example: v_pos (0, 2, 0) with frameDeltaMul 1.5 raises _pos.y by 3 per update.
		_pos += m_v_pos * GameMain.frameDeltaMul;
		_rot += m_v_rot * GameMain.frameDeltaMul;
		_scl += m_v_scl * GameMain.frameDeltaMul;
		// All nine components must be exactly zero before the flag clears.
		if(m_v_pos.x == 0.0f && m_v_pos.y == 0.0f && m_v_pos.z == 0.0f &&
		   m_v_rot.x == 0.0f && m_v_rot.y == 0.0f && m_v_rot.z == 0.0f &&
		   m_v_scl.x == 0.0f && m_v_scl.y == 0.0f && m_v_scl.z == 0.0f) {
			modified = false;
		}
	}
}

/*
 * Moves a sprite each frame by velocities for position, rotation and scale. The vector properties
 * and their per-axis setters store a velocity and raise the modified flag. Each frame that is not
 * paused, Update calls the delegate set in Start, which is SUD_v. SUD_v adds each velocity, scaled
 * by GameMain.frameDeltaMul, to the inherited _pos, _rot and _scl before base.Update runs. Once
 * all three velocities are zero, it clears the flag and later frames skip the additions.
 */
using UnityEngine;

public class SimpleSpeedSprite : SimpleSprite {

    /// <summary>
    /// Set by every velocity property setter and cleared by SUD_v once all velocities are zero.
    /// Writing an m_v_ field directly does not set it, so that write alone does not restart
    /// movement.
    /// </summary>
    public bool modified = false;
    protected Vector3 m_v_pos = new Vector3(0f, 0f, 0f);
    protected Vector3 m_v_rot = new Vector3(0f, 0f, 0f);
    protected Vector3 m_v_scl = new Vector3(0f, 0f, 0f);
    public Vector3 v_pos {
        get { return m_v_pos; }
        set {
            modified = true;
            m_v_pos = value;
        }
    }
    public float v_posx {
        get {
            return v_pos.x;
        }
        set {
            // Vector3 is a struct, so the axis is changed on a copy and written back through
            // v_pos, which also sets modified.
            Vector3 vpos = this.v_pos;
            vpos.x = value;
            this.v_pos = vpos;
        }
    }
    public float v_posy {
        get {
            return v_pos.y;
        }
        set {
            Vector3 vpos = this.v_pos;
            vpos.y = value;
            this.v_pos = vpos;
        }
    }
    public float v_posz {
        get {
            return v_pos.z;
        }
        set {
            Vector3 vpos = this.v_pos;
            vpos.z = value;
            this.v_pos = vpos;
        }
    }
    public Vector3 v_rot{
        get { return m_v_rot; }
        set {
            modified = true;
            m_v_rot = value;
        }
    }
    public float v_rotx {
        get {
            return v_rot.x;
        }
        set {
            Vector3 vrot = this.v_rot;
            vrot.x = value;
            this.v_rot = vrot;
        }
    }
    public float v_roty {
        get {
            return v_rot.y;
        }
        set {
            Vector3 vrot = this.v_rot;
            vrot.y = value;
            this.v_rot = vrot;
        }
    }
    public float v_rotz {
        get {
            return v_rot.z;
        }
        set {
            Vector3 vrot = this.v_rot;
            vrot.z = value;
            this.v_rot = vrot;
        }
    }
    public Vector3 v_scl{
        get { return m_v_scl; }
        set {
            modified = true;
            m_v_scl = value;
        }
    }
    public float v_sclx {
        get {
            return v_scl.x;
        }
        set {
            Vector3 vscl = this.v_scl;
            vscl.x = value;
            this.v_scl = vscl;
        }
    }
    public float v_scly {
        get {
            return v_scl.y;
        }
        set {
            Vector3 vscl = this.v_scl;
            vscl.y = value;
            this.v_scl = vscl;
        }
    }
    public float v_sclz {
        get {
            return v_scl.z;
        }
        set {
            Vector3 vscl = this.v_scl;
            vscl.z = value;
            this.v_scl = vscl;
        }
    }

    protected delegate void SpeedUpdateFunc();
    protected SpeedUpdateFunc speedUpdateFunc;
    protected override void Start() {
        base.Start();
        // The delegate is null until Start runs, and Update skips it while it is null.
        speedUpdateFunc = new SpeedUpdateFunc(this.SUD_v);
    }
    protected override void Update() {
        // A time scale of exactly zero skips both the velocity step and base.Update.
        if (Time.timeScale == 0f) {
            return;
        }
        if (speedUpdateFunc != null)speedUpdateFunc();
        base.Update();
    }
    protected virtual void SUD_v() {
        if (!modified) return;

        // For example, with v_pos (2,0,0) and a frameDeltaMul of 0.5, this adds 1 to _pos.x each
        // frame.
        _pos += m_v_pos * GameMain.frameDeltaMul;
        _rot += m_v_rot * GameMain.frameDeltaMul;
        _scl += m_v_scl * GameMain.frameDeltaMul;

        // The comparison is exact, so even a tiny leftover velocity keeps the flag set and the
        // step running.
        if (
            m_v_pos.x==0f&&m_v_pos.y==0f&&m_v_pos.z==0f &&
            m_v_rot.x==0f && m_v_rot.y==0f && m_v_rot.z==0f &&
            m_v_scl.x==0f && m_v_scl.y==0f && m_v_scl.z==0f
        ) {
            modified = false;
        }
    }
}

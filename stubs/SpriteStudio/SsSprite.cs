// Stand-in for the SpriteStudio player: SsSprite. Written from the game's callers; not the
// player's own code. A MonoBehaviour that plays an SsAnimation with the frame loop: Update moves
// AnimFrame by Time.deltaTime * FPS * Speed, counts the plays (PlayCount 0 = loop forever),
// reports the parts' user-data keys, and when the plays are done stops on the last frame and
// calls AnimationFinished. Drawing members (colours, materials, mesh, visibility) only hold
// values.
using UnityEngine;

public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	// called once when the last play ends
	public AnimationCallback AnimationFinished;

	// 0 = loop forever, N = stop after N plays
	public int PlayCount;
	public bool PlayAtStart = true;
	public bool DestroyAtEnd;
	public bool UpdateCollider = true;
	public float Speed = 1f;
	public Vector3 Scale = Vector3.one;

	// drawing values
	public Color[] _colors = new Color[0];
	public bool _colorChanged;
	public Material[] _materials = new Material[0];
	public bool _matChanged;
	public Mesh _mesh;

	SsAnimation _animation;
	SsPart[] _parts = new SsPart[0];
	float _animFrame;
	int _playedCount;
	bool _playing;
	bool _finished;
	bool _visible = true;
	// last frame whose user-data keys were reported
	int _keyFrame = -1;

	//---------------------------------------------------------
	// animation
	//---------------------------------------------------------
	// Setting an animation builds its parts and resets the play state.
	public SsAnimation Animation
	{
		get { return _animation; }
		set
		{
			_animation = value;
			BuildParts();
			ResetAnimationStatus();
		}
	}

	public SsPartRes[] PartResList
	{
		get { return _animation != null ? _animation.PartList : null; }
	}

	public float AnimFrame
	{
		get { return _animFrame; }
		set
		{
			float f = value;
			if (f < 0f) f = 0f;
			if (f > EndFrame) f = EndFrame;
			_animFrame = f;
			_keyFrame = (int)f - 1;
			UpdateParts();
		}
	}

	int EndFrame
	{
		get { return _animation != null ? Mathf.Max(0, _animation.EndFrame) : 0; }
	}

	public void Play()
	{
		if (_finished)
		{
			// a finished play starts again; from the top if it stands on the last frame
			_finished = false;
			_playedCount = 0;
			if (_animFrame >= EndFrame) AnimFrame = 0f;
		}
		_playing = true;
	}

	public void Pause()
	{
		_playing = false;
	}

	public bool IsPlaying()
	{
		return _animation != null && _playing && !_finished;
	}

	public bool IsAnimationFinished()
	{
		return _finished;
	}

	// Back to frame 0 with no plays counted.
	public void ResetAnimationStatus()
	{
		_playedCount = 0;
		_finished = false;
		AnimFrame = 0f;
	}

	//---------------------------------------------------------
	// parts
	//---------------------------------------------------------
	public SsPart[] GetParts()
	{
		return _parts;
	}

	public SsPart GetPart(string name)
	{
		for (int i = 0; i < _parts.Length; i++)
		{
			if (_parts[i]._res != null && _parts[i]._res.Name == name) return _parts[i];
		}
		return null;
	}

	// Brings every part to the current frame now.
	public void ForcePartsUpdate()
	{
		UpdateParts();
	}

	// Applies the held colours to the mesh now and clears the change flags.
	public void UpdateAlways()
	{
		if (_mesh != null) _mesh.colors = _colors;
		_colorChanged = false;
		_matChanged = false;
	}

	void BuildParts()
	{
		if (_animation == null || _animation.PartList == null)
		{
			_parts = new SsPart[0];
			_colors = new Color[0];
			_materials = new Material[0];
			return;
		}
		SsPartRes[] list = _animation.PartList;
		_parts = new SsPart[list.Length];
		for (int i = 0; i < list.Length; i++) _parts[i] = new SsPart(list[i]);
		// four vertex colours per part
		_colors = new Color[list.Length * 4];
		for (int i = 0; i < _colors.Length; i++) _colors[i] = Color.white;
		_colorChanged = true;
		int images = _animation.ImageList != null ? _animation.ImageList.Length : 0;
		_materials = new Material[images];
		_matChanged = true;
	}

	void UpdateParts()
	{
		int f = (int)_animFrame;
		for (int i = 0; i < _parts.Length; i++) _parts[i].SetFrame(f);
	}

	// Reports the user-data keys of the frames after the last reported one, up to frame.
	void ReportKeys(int frame)
	{
		for (int f = _keyFrame + 1; f <= frame; f++)
		{
			for (int i = 0; i < _parts.Length; i++) _parts[i].CheckUserData(f);
		}
		if (frame > _keyFrame) _keyFrame = frame;
	}

	//---------------------------------------------------------
	// bounds and hit test (from the parts' vertices)
	//---------------------------------------------------------
	public Bounds bounds
	{
		get
		{
			Vector3 pos = transform.position;
			Vector3 sc = transform.lossyScale;
			bool any = false;
			Vector3 min = Vector3.zero;
			Vector3 max = Vector3.zero;
			int f = (int)_animFrame;
			for (int i = 0; i < _parts.Length; i++)
			{
				SsPartRes r = _parts[i]._res;
				if (r == null || r.OrgVertices == null) continue;
				for (int v = 0; v < r.OrgVertices.Length; v++)
				{
					Vector3 p = r.OrgVertices[v];
					p.x = (p.x + r.PosX(f)) * Scale.x * sc.x + pos.x;
					p.y = (p.y - r.PosY(f)) * Scale.y * sc.y + pos.y;
					p.z = pos.z;
					if (!any) { min = p; max = p; any = true; }
					else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
				}
			}
			if (!any) return new Bounds(pos, Vector3.zero);
			Bounds b = new Bounds((min + max) * 0.5f, max - min);
			return b;
		}
	}

	// True when the point lies in the sprite's bounds; ignoreZ tests x and y only.
	public bool ContainsPoint(Vector3 point, bool ignoreZ)
	{
		Bounds b = bounds;
		if (point.x < b.min.x || point.x > b.max.x) return false;
		if (point.y < b.min.y || point.y > b.max.y) return false;
		if (!ignoreZ && (point.z < b.min.z || point.z > b.max.z)) return false;
		return true;
	}

	//---------------------------------------------------------
	// visibility (held only)
	//---------------------------------------------------------
	public void DoBecameVisible()
	{
		_visible = true;
	}

	public void DoBecameInvisible()
	{
		_visible = false;
	}

	//---------------------------------------------------------
	// frame loop
	//---------------------------------------------------------
	void Awake()
	{
		_mesh = new Mesh();
	}

	void Start()
	{
		if (PlayAtStart && _animation != null) Play();
	}

	void Update()
	{
		if (!IsPlaying()) return;
		if (_keyFrame < (int)_animFrame) ReportKeys((int)_animFrame);
		if (!_playing || _finished) return;

		int length = EndFrame + 1;
		float fps = _animation.FPS > 0 ? _animation.FPS : 30;
		float next = _animFrame + Time.deltaTime * fps * Speed;
		while (next >= length)
		{
			// one play is over
			ReportKeys(EndFrame);
			_playedCount++;
			if (PlayCount > 0 && _playedCount >= PlayCount)
			{
				Finish();
				return;
			}
			next -= length;
			_keyFrame = -1;
		}
		_animFrame = next;
		UpdateParts();
		ReportKeys((int)_animFrame);
	}

	// Stops on the last frame and calls the end callback.
	void Finish()
	{
		_animFrame = EndFrame;
		UpdateParts();
		_finished = true;
		_playing = false;
		AnimationCallback cb = AnimationFinished;
		if (cb != null) cb(this);
		if (DestroyAtEnd && _finished) Destroy(gameObject);
	}
}

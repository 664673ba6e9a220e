// Stand-in for the SpriteStudio player: SsPart. Written from the game's callers; one part of a
// playing sprite, made from its SsPartRes. It reports the user-data keys of its frames through
// OnUserDataKey; its drawing members (material, alpha, offsets) only hold values.
using UnityEngine;

public class SsPart
{
	public delegate void KeyframeCallback(SsPart part, SsAttrValueInterface value);

	// raised when the sprite passes a frame with a user-data key on this part
	public event KeyframeCallback OnUserDataKey;

	public SsPartRes _res;
	public Vector3 _originOffset;
	public bool modifyVertex;
	public bool directSizeSet;
	public SsColorBlendOperation ColorBlendType = SsColorBlendOperation.Non;

	Material _material;
	Material _changedMaterial;
	float _alpha = 1f;
	int _frame;

	public SsPart(SsPartRes res)
	{
		_res = res;
	}

	//---------------------------------------------------------
	// drawing values
	//---------------------------------------------------------
	// Gives the part a material of its own (a copy of its current one) and returns it.
	public Material IndividualizeMaterial(bool mulMatColor)
	{
		Material src = _changedMaterial != null ? _changedMaterial : _material;
		Material mat = src != null ? new Material(src) : new Material(Shader.Find("SsPart"));
		_material = mat;
		return mat;
	}

	public void ChangeMaterial(Material mat)
	{
		_changedMaterial = mat;
	}

	public void RevertChangedMaterial()
	{
		_changedMaterial = null;
	}

	public void ForceAlpha(float alpha)
	{
		_alpha = alpha;
	}

	//---------------------------------------------------------
	// frame update (called by the sprite)
	//---------------------------------------------------------
	internal void SetFrame(int frame)
	{
		_frame = frame;
	}

	// Reports the user-data key at this frame, if any.
	internal void CheckUserData(int frame)
	{
		if (_res == null || _res.UserDataKeys == null) return;
		string key;
		if (!_res.UserDataKeys.TryGetValue(frame, out key)) return;
		KeyframeCallback cb = OnUserDataKey;
		if (cb != null) cb(this, new SsUserDataKeyValue(key));
	}
}

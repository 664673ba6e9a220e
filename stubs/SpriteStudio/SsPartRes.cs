// Stand-in for the SpriteStudio player: SsPartRes. Written from the game's callers; the data of
// one part in an animation: its name, picture area, origin, quad UVs and vertices, key values
// by frame (position, scale, angle) and the user-data keys that the sprite reports when it
// passes their frame.
using System.Collections.Generic;
using UnityEngine;

public class SsPartRes
{
	public string Name = string.Empty;
	public bool IsRoot;
	public int OriginX;
	public int OriginY;
	public SsRect PicArea = new SsRect();
	public Vector2[] UVs;
	public Vector3[] OrgVertices;

	// key values by frame; a frame past the end holds the last value
	public float[] PosXKeys = new float[] { 0f };
	public float[] PosYKeys = new float[] { 0f };
	public float[] ScaleXKeys = new float[] { 1f };
	public float[] ScaleYKeys = new float[] { 1f };
	public float[] AngleKeys = new float[] { 0f };

	// user-data keys: frame -> key string
	public Dictionary<int, string> UserDataKeys = new Dictionary<int, string>();

	public float PosX(int frame) { return KeyAt(PosXKeys, frame, 0f); }
	public float PosY(int frame) { return KeyAt(PosYKeys, frame, 0f); }
	public float ScaleX(int frame) { return KeyAt(ScaleXKeys, frame, 1f); }
	public float ScaleY(int frame) { return KeyAt(ScaleYKeys, frame, 1f); }
	public float Angle(int frame) { return KeyAt(AngleKeys, frame, 0f); }

	static float KeyAt(float[] keys, int frame, float def)
	{
		if (keys == null || keys.Length == 0) return def;
		if (frame < 0) frame = 0;
		if (frame >= keys.Length) frame = keys.Length - 1;
		return keys[frame];
	}
}

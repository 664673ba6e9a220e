// Stand-in for the Live2D framework: ModelSettingJson. Written from the game's callers
// (ResourceManager); not the maker's code. Reads a model's setting file (model.json): the moc
// file, textures, physics, pose, expressions and motion groups.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

public class ModelSettingJson
{
	string mModel = string.Empty;
	string mPhysics;
	string mPose;
	List<string> mTextures = new List<string>();
	List<string> mExpressions = new List<string>();
	Dictionary<string, List<string>> mMotions = new Dictionary<string, List<string>>();
	List<string> mMotionGroups = new List<string>();

	// A file that is not JSON gives an empty setting.
	public ModelSettingJson(byte[] data)
	{
		if (data == null) return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(Encoding.UTF8.GetString(data)))
			{
				Read(doc.RootElement);
			}
		}
		catch (JsonException)
		{
		}
	}

	void Read(JsonElement root)
	{
		if (root.ValueKind != JsonValueKind.Object) return;
		mModel = Str(root, "model") ?? string.Empty;
		mPhysics = Str(root, "physics");
		mPose = Str(root, "pose");
		JsonElement e;
		if (root.TryGetProperty("textures", out e) && e.ValueKind == JsonValueKind.Array)
		{
			foreach (JsonElement t in e.EnumerateArray())
			{
				if (t.ValueKind == JsonValueKind.String) mTextures.Add(t.GetString());
			}
		}
		if (root.TryGetProperty("expressions", out e) && e.ValueKind == JsonValueKind.Array)
		{
			foreach (JsonElement x in e.EnumerateArray())
			{
				string f = Str(x, "file");
				if (f != null) mExpressions.Add(f);
			}
		}
		if (root.TryGetProperty("motions", out e) && e.ValueKind == JsonValueKind.Object)
		{
			foreach (JsonProperty g in e.EnumerateObject())
			{
				List<string> files = new List<string>();
				if (g.Value.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement m in g.Value.EnumerateArray())
					{
						string f = Str(m, "file");
						if (f != null) files.Add(f);
					}
				}
				mMotionGroups.Add(g.Name);
				mMotions[g.Name] = files;
			}
		}
	}

	static string Str(JsonElement o, string name)
	{
		JsonElement v;
		if (o.ValueKind == JsonValueKind.Object && o.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String)
		{
			return v.GetString();
		}
		return null;
	}

	public string GetModelFile() { return mModel; }

	// null when the model has none
	public string GetPhysicsFile() { return mPhysics; }
	public string GetPoseFile() { return mPose; }

	public int GetTextureNum() { return mTextures.Count; }
	public string GetTextureFile(int n) { return mTextures[n]; }

	public int GetExpressionNum() { return mExpressions.Count; }
	public string GetExpressionFile(int n) { return mExpressions[n]; }

	// null when the model has no motions
	public string[] GetMotionGroupNames()
	{
		return mMotionGroups.Count > 0 ? mMotionGroups.ToArray() : null;
	}

	public int GetMotionNum(string group)
	{
		List<string> files;
		return mMotions.TryGetValue(group, out files) ? files.Count : 0;
	}

	public string GetMotionFile(string group, int n)
	{
		return mMotions[group][n];
	}
}

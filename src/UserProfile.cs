/*
 * Holds a user's id, name and two integer flags, with the flags mapped to the JSON keys "private"
 * and "cheater", plus a shallow-copy Clone.
 */
using System;
using System.Text;

public class UserProfile : ICloneable
{
	object ICloneable.Clone()
	{
		return this.Clone();
	}

	public UserProfile Clone()
	{
		return MemberwiseClone() as UserProfile;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		Type type = this.GetType();
		// Joins each public property as Name=value, with commas between them; a null value adds
		// nothing after the equals sign.
		foreach (var info in type.GetProperties())
		{
			if (0 < stringBuilder.Length) { stringBuilder.Append(','); }
			stringBuilder.Append(info.Name);
			stringBuilder.Append('=');
			stringBuilder.Append(info.GetValue(this, null));
		}
		return string.Format("[UserProfile: {0}]", stringBuilder.ToString());
	}

	public string uid { get; set; }

	public string name { get; set; }

	[MiniJSONAlias("private")]
	public int privateFlag { get; set; }

	[MiniJSONAlias("cheater")]
	public int cheaterFlag { get; set; }
}

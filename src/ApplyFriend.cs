/*
 * Holds a friend-request UDID, serialized under the "udid" key, with a shallow-copy Clone.
 */
using System;

public class ApplyFriend : ICloneable
{
	object ICloneable.Clone()
	{
		return this.Clone();
	}

	public ApplyFriend Clone()
	{
		return base.MemberwiseClone() as ApplyFriend;
	}

	[global::MiniJSONAlias("udid")]
	public string UDID { get; set; }
}

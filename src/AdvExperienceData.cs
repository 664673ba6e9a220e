/*
 * Wraps the experience master record and adds a shallow MemberwiseClone copy.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;


public class AdvExperienceData : DataFixedExperience
{
	public AdvExperienceData()
	{
	}

	public AdvExperienceData Clone()
	{
		return (AdvExperienceData)MemberwiseClone();
	}
}

/*
 * Parses each of four skill slots into a list of animation names and a list of colors. Base
 * parsing runs first, then an AN note sets the slot's animation count, a single parsed name is
 * expanded into numbered variants, and colors are read against that count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvSkillEffectData : DataFixedSkill_SkillEffect
{
	public AdvSkillEffectData()
	{
	}
	public override void ParseParam()
	{
		base.ParseParam();

		// Slots 0 through 3, so every per-slot collection used below needs at least four entries.
		for (int i = 0; i <= 3; ++i)
		{
			Dictionary<AdvSkillAnimeData.SkillNoteType, string> notes = SkillNote[i];
			List<AdvSkillAnimeData.SkillNoteType> noteTypes = new List<AdvSkillAnimeData.SkillNoteType>(notes.Keys);
			noteTypes.Sort((AdvSkillAnimeData.SkillNoteType a, AdvSkillAnimeData.SkillNoteType b) => (int)a - (int)b);
			// Stays 0 when the slot has no AN note.
			int animeCount = 0;
			for (int j = 0; j < noteTypes.Count; j++)
			{
				AdvSkillAnimeData.SkillNoteType skillNoteType = noteTypes[j];
				switch (skillNoteType)
				{
				case AdvSkillAnimeData.SkillNoteType.AN:
					// int.Parse throws if the note text is not an integer.
					animeCount = int.Parse(notes[skillNoteType]);
					break;
				}
			}
			List<string> outList;
			AnimeNameParse(SkillAnimeNameStrings[i], out outList);
			SkillAnimeNames[i] = new List<string>();
			if (outList.Count == 1)
			{
				// Example: one name "atk" with count 3 gives atk_0, atk_1, atk_2; several parsed
				// names are kept as they are.
				if (animeCount > 1)
				{
					for (int j = 0; j < animeCount; j++)
					{
						SkillAnimeNames[i].Add(outList[0] + "_" + j);
					}
				}
				else
				{
					SkillAnimeNames[i].Add(outList[0]);
				}
			}
			else
			{
				for (int j = 0; j < outList.Count; j++)
				{
					SkillAnimeNames[i].Add(outList[j]);
				}
			}
			ColorParseByAnimeCount(SkillColorStrings[i], animeCount, out SkillColors[i]);
		}
	}

	protected void ColorParseByAnimeCount(string a_str, int a_animeCount, out List<Color> a_color)
	{
		a_color = new List<Color>();
		// An empty string or a count of 0 yields one white color.
		if (string.IsNullOrEmpty(a_str) || a_animeCount == 0)
		{
			a_color.Add(Color.white);
			return;
		}
		string[] colorEntries = a_str.Split(new char[1]
		{
			':'
		});
		if (colorEntries.Length > 0)
		{
			for (int i = 0; i < colorEntries.Length; i++)
			{
				string colorEntry = colorEntries[i];
				string[] parts = colorEntry.Split(new char[1]
				{
					'_'
				});
				if (parts.Length == 1)
				{
					// An entry without '_' names a preset palette; undefined names add nothing.
					if (Enum.IsDefined(typeof(AdvSkillAnimeData.AnimeColorKey), parts[0]))
					{
						AdvSkillAnimeData.AnimeColorKey animeColorKey = (AdvSkillAnimeData.AnimeColorKey)Enum.Parse(typeof(AdvSkillAnimeData.AnimeColorKey), parts[0]);
						// The preset is used only when its length equals the count; otherwise one
						// white per animation is added.
						if (a_animeCount == AdvSkillAnimeData.AnimeColorDict[animeColorKey].Length)
						{
							a_color.AddRange(AdvSkillAnimeData.AnimeColorDict[animeColorKey]);
						}
						else
						{
							JALTAROLog.E("invalid parameter animeCount=" + a_animeCount + " ColorDictCount=" + AdvSkillAnimeData.AnimeColorDict[animeColorKey].Length);
							for (int j = 0; j < a_animeCount; j++)
							{
								a_color.Add(Color.white);
							}
						}
					}
				}
				else
				{
					// Example "255_128_0" gives (1, 0.5, 0); fewer than three parts throws.
					a_color.Add(new Color(float.Parse(parts[0]) / 255f, float.Parse(parts[1]) / 255f, float.Parse(parts[2]) / 255f));
				}
			}
		}
	}
}

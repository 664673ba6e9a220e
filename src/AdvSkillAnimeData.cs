/*
 * Holds animation settings for four skill cases and turns their colon-separated text fields into
 * name lists, colors, note tables and a scale. The four string arrays must be filled before
 * SetAnimeName, SetColor or ParseParam runs; ParseParam only runs SetNote, so names and colors
 * stay null until their own setters are called. Each getter indexes the arrays by the
 * SkillAnimeCase value, so SKILL_CASE_NUM is only an array length and passing it throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvSkillAnimeData
{
	public enum AnimeColorKey
	{
		HEAL,
		DEFENSE,
	}

	public enum SkillAnimeCase
	{
		SKILL,
		SKILL_ATTACK,
		SKILL_AFTER1,
		SKILL_AFTER2,

		SKILL_CASE_NUM,
	}

	public enum SkillNoteType
	{
		NONE,
		AN,
		SC,
		EL,
	}

	/// <summary>
	/// Built once by the static constructor: HEAL holds two colors, DEFENSE holds one.
	/// </summary>
	public readonly static Dictionary<AnimeColorKey, Color[]> AnimeColorDict;
	static AdvSkillAnimeData()
	{
		Dictionary<AnimeColorKey, Color[]> colorDict = new Dictionary<AnimeColorKey, Color[]>();
		colorDict.Add(AnimeColorKey.HEAL, new Color[]{new Color(1f, 241f / 255f, 65f / 255f, 1f), new Color(43f / 255f, 1f, 46f / 255f, 1f)});
		colorDict.Add(AnimeColorKey.DEFENSE, new Color[]{new Color(0f, 0f, 1f, 1f)});
		AnimeColorDict = colorDict;
	}

	/// <summary>
	/// Each array has one slot per case, four in all, indexed by the SkillAnimeCase value.
	/// </summary>
	public string[] SkillAnimeNameStrings = new string[(int)SkillAnimeCase.SKILL_CASE_NUM];
	public string[] SkillSoundNameStrings = new string[(int)SkillAnimeCase.SKILL_CASE_NUM];
	public string[] SkillColorStrings = new string[(int)SkillAnimeCase.SKILL_CASE_NUM];
	public string[] SkillNotes = new string[(int)SkillAnimeCase.SKILL_CASE_NUM];

	public List<string>[] SkillAnimeNames = new List<string>[(int)SkillAnimeCase.SKILL_CASE_NUM];
	public List<Color>[] SkillColors = new List<Color>[(int)SkillAnimeCase.SKILL_CASE_NUM];
	public Dictionary<SkillNoteType, string>[] SkillNote = new Dictionary<SkillNoteType, string>[(int)SkillAnimeCase.SKILL_CASE_NUM];
	/// <summary>
	/// Stays 0 for every case until SetNote runs and sets it to 1 or the SC value.
	/// </summary>
	public float[] SkillScale = new float[(int)SkillAnimeCase.SKILL_CASE_NUM];


	public string GetSkillAnimeNameStrings(SkillAnimeCase a_case)
	{
		return SkillAnimeNameStrings[(int)a_case];
	}

	public List<string> GetSkillAnimeName(SkillAnimeCase a_case)
	{
		return SkillAnimeNames[(int)a_case];
	}

	public string GetSkillSoundName(SkillAnimeCase a_case)
	{
		return SkillSoundNameStrings[(int)a_case];
	}

	public List<Color> GetSkillColor(SkillAnimeCase a_case)
	{
		return SkillColors[(int)a_case];
	}

	public float GetSkillScale(SkillAnimeCase a_case)
	{
		return SkillScale[(int)a_case];
	}

	public Dictionary<SkillNoteType, string> GetSkillNote(SkillAnimeCase a_case)
	{
		return SkillNote[(int)a_case];
	}

	public virtual void ParseParam()
	{
		SetNote();
	}

	public void SetAnimeName()
	{
		for (int i = 0; i < (int)SkillAnimeCase.SKILL_CASE_NUM; ++i)
		{
			AnimeNameParse(SkillAnimeNameStrings[i], out SkillAnimeNames[i]);
		}
	}

	protected virtual void AnimeNameParse(string a_str, out List<string> a_name)
	{
		a_name = new List<string>();

		if (string.IsNullOrEmpty(a_str))
		{
			return;
		}

		// Example: "a:b" gives the list ["a", "b"]; a null or empty string gives an empty list,
		// never null.
		string[] stringArray = a_str.Split(new char[]{ ':' });
		if (stringArray.Length > 0)
		{
			for (int i = 0; i < stringArray.Length; i++)
			{
				a_name.Add(stringArray[i]);
			}
		}
	}

	public void SetColor()
	{
		for (int i = 0; i < (int)SkillAnimeCase.SKILL_CASE_NUM; ++i)
		{
			ColorParse(SkillColorStrings[i], out SkillColors[i]);
		}
	}

	protected virtual void ColorParse(string a_str, out List<Color> a_color)
	{
		// 指定が空なら何もしない
		a_color = new List<Color>();
		if (string.IsNullOrEmpty(a_str))
		{
			return;
		}

		// カラー指定取得
		string[] Strs = a_str.Split(new char[]{ ':' });
		if (Strs.Length > 0)
		{
			for (int a_i = 0; a_i < Strs.Length; a_i++)
			{
				string Temp = "" + Strs[a_i];
				string[] Temp2 = Temp.Split(new char[]{ '_' });

				// A single-segment string gives one white color whatever its text.
				if (Strs.Length == 1)
				{
					a_color.Add(Color.white);

					continue;
				}

				// Each segment must be R_G_B in 0 to 255; "255_0_0:0_0_255" gives red then blue. A
				// non-number or fewer than three parts throws.
				a_color.Add(new Color((float)((float)int.Parse(Temp2[0]) / 255), (float)((float)int.Parse(Temp2[1]) / 255), (float)((float)int.Parse(Temp2[2]) / 255)));
			}
		}
	}

	public void SetNote()
	{
		for (int i = 0; i < (int)SkillAnimeCase.SKILL_CASE_NUM; ++i)
		{
			NoteParse(SkillNotes[i], out SkillNote[i]);
			SetToLocal(i);
		}
	}

	private void NoteParse(string a_str, out Dictionary<SkillNoteType, string> a_dict)
	{
		a_dict = new Dictionary<SkillNoteType, string>();

		// 指定が空なら何もしない
		if (string.IsNullOrEmpty(a_str))
		{
			return;
		}

		// 補足指定取得
		string[] Strs = a_str.Split(new char[]{ ':' });
		if (Strs.Length > 0)
		{
			for (int a_i = 0; a_i < Strs.Length; a_i++)
			{
				string str = "" + Strs[a_i];
				string[] enumAndValue = str.Split(new char[]{ '_' });

				// Segments that do not split into exactly one name and one value are skipped, as
				// are names not in SkillNoteType (the check is case-sensitive).
				if (enumAndValue.Length != 2){
					continue;
				}
				if (Enum.IsDefined(typeof(SkillNoteType), enumAndValue[0]))
				{
					SkillNoteType noteType = (SkillNoteType)Enum.Parse(typeof(SkillNoteType), enumAndValue[0]);
					
					// A type named twice in one string throws here.
					a_dict.Add(noteType, enumAndValue[1]);
				}
			}
		}
	}

	private void SetToLocal(int a_case)
	{
		// Resets the scale so a case without an SC note uses 1.
		SkillScale[a_case] = 1f;

		List<SkillNoteType> keyList = new List<SkillNoteType>(SkillNote[a_case].Keys);
		Comparison<SkillNoteType> comparison = delegate(SkillNoteType a, SkillNoteType b){
			return a - b;
		};
		// Keys are handled in enum order; only SC changes anything.
		keyList.Sort(comparison);

		for (int i = 0; i < keyList.Count; ++i) 
		{
			SkillNoteType type = keyList[i];
			int val;
			switch (type)
			{
			case SkillNoteType.SC:
				val = int.Parse(SkillNote[a_case][type]);
				// Example: "SC_150" gives 150 / 100 = 1.5; a value that is not an integer throws.
				SkillScale[a_case] = (float)val / 100f;
				break;
			default:
				continue;
			}
		}
	}}

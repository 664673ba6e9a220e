/*
 * Wraps one enemy attack record and reads its stored effect number as an EFFECTIVETYPE, which
 * drives everything else here. GetStatusEntity, the Is*Type checks and GetEffectTargetCount each
 * switch on that type and read the inherited Params through GetParam. Which slot holds power, turn
 * count or target count therefore depends on the effect type. ParseParam extends the base parse:
 * for each of four skill slots it finds the AN note, expands the parsed animation names, and
 * builds the slot's color list through ColorParseByAnimeCount using the same count.
 * IsStatusUpSingleType relies on GetEffectTargetCount, so changing target counts also changes that
 * check.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;



public class AdvEnemyAttackData : DataFixedEnemyAttack_Attack
{
	/// <summary>
	/// Members are matched by position against the stored EffectiveTypeNum, so inserting, removing
	/// or reordering any member, including the X entries, shifts which effect every stored record
	/// maps to.
	/// </summary>
	public enum EFFECTIVETYPE
	{
		ATTACK,		
		X0001,
		X0002,
		X0003,
		X0004,
		X0005,
		X0006,
		X0007,
		X0008,
		X0009,
		MY_HEAL,
		ONE_HEAL,
		ALL_HEAL,
		ATTACK_DELAY,
		ATTACK_DELAY_ALL,
		DELAY,
		DELAY_ALL,
		ATTACK_UP,
		ATTACK_UP_ALL,
		DEFENSE_UP,
		DEFENSE_UP_ALL,
		ATTACK_DOWN,
		ATTACK_DOWN_ALL,
		DEFENSE_DOWN,
		DEFENSE_DOWN_ALL,
		DAMAGE_CUT,
		DAMAGE_0,
		DAMAGE_CUT_ELEMENT,
		DAMAGE_0_ELEMENT,
		DRAIN,
		DEFENSE_BREAK,
		ATTACK_BREAK,
		ATTACK_UP_DEFENSE_DOWN,
		DEFENSE_DOWN_ELEMENT,
		ATTACK_DOWN_ELEMENT,
		ATTACK_DOWN_DEFENSE_DOWN,
		ATTACK_DOWN_DEFENSE_DOWN_ELEMENT,
		ATTACK_DOWN_DEFENSE_DOWN_ALL,
		ATTACK_OR_MISS,
		RESURRECTION,
		STATE_POISON,
		STATE_POISON_ELEMENT,
		STATE_POISON_ALL,
		STATE_BIND,
		STATE_BIND_ELEMENT,
		STATE_BIND_ALL,
		STATE_PARALYZE,
		STATE_PARALYZE_ELEMENT,
		STATE_PARALYZE_ALL,
		CREATE_PLATE,
		CREATE_JAIL,
		CREATE_POISON,
		CREATE_PARALYZE,
		REWIND_STRIPE,
		REWIND_POPPING,
		REWIND_STRIPE_POPPING,
		REWIND_STRIPE_POPPING_PAINT,
		BIND_SKILL,
		ATTACK_UP_DEFENSE_UP,
		CREATE_ENEMY,
		CREATE_LACE,
	}

	public AdvEnemyAttackData()
	{
	}
	
	/// <summary>
	/// Orders note keys by their underlying integer value, so ParseParam walks each slot's notes in
	/// a fixed order rather than in dictionary enumeration order.
	/// </summary>
	private static System.Comparison<AdvSkillAnimeData.SkillNoteType> atq=
		(AdvSkillAnimeData.SkillNoteType a, AdvSkillAnimeData.SkillNoteType b) => { return (int)a - (int)b; };
	
	/// <summary>
	/// A plain cast with no range check: a stored number beyond the last member gives an unnamed
	/// value, which matches no case and falls to the empty or default branches below.
	/// </summary>
	public EFFECTIVETYPE EffectiveType { get { return (EFFECTIVETYPE)EffectiveTypeNum; } }

	/// <summary>
	/// Builds status effects from Params. Types not listed return an empty list. Combined types add
	/// two entries that share one turn count, e.g. ATTACK_UP_DEFENSE_DOWN with PARAM00=30,
	/// PARAM01=20, PARAM02=3 yields ATTACK_UP 30 for 3 turns, then DEFENSE_DOWN 20 for 3 turns.
	/// Turn values are truncated to int.
	/// </summary>
	public List<AdvCharacterStatusManager.AdvStatusEntity> GetStatusEntity()
	{
		List<AdvCharacterStatusManager.AdvStatusEntity> statusEntityList = new List<AdvCharacterStatusManager.AdvStatusEntity>();
		AdvCharacterStatusManager.AdvStatus targetStats = AdvCharacterStatusManager.AdvStatus.NONE;
		int turn = 0;
		float power = 0.0f;

		switch (EffectiveType)
		{
			case EFFECTIVETYPE.ATTACK_UP :
			case EFFECTIVETYPE.ATTACK_UP_ALL :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			case EFFECTIVETYPE.DEFENSE_UP :
			case EFFECTIVETYPE.DEFENSE_UP_ALL :
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_UP;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			// Break types read power from PARAM01 and turns from PARAM02, one slot later than the
			// plain ATTACK_DOWN/DEFENSE_DOWN types; their target count sits in PARAM04.
			case EFFECTIVETYPE.DEFENSE_BREAK :
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );							// % Down
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			case EFFECTIVETYPE.ATTACK_BREAK :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );							// % Down
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_DOWN :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			case EFFECTIVETYPE.ATTACK_DOWN :
			case EFFECTIVETYPE.ATTACK_DOWN_ALL :
			case EFFECTIVETYPE.ATTACK_DOWN_ELEMENT :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );							// % Down
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			case EFFECTIVETYPE.DEFENSE_DOWN :
			case EFFECTIVETYPE.DEFENSE_DOWN_ALL :
			case EFFECTIVETYPE.DEFENSE_DOWN_ELEMENT :
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );							// % Down
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			// Separate powers for each half (PARAM00, PARAM01), one shared turn count in PARAM02;
			// PARAM03 is read as the target count in GetEffectTargetCount.
			case EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			// Both entries use the same power from PARAM00 and turns from PARAM01, unlike
			// ATTACK_DOWN_DEFENSE_DOWN, which reads a separate power for each half.
			case EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ELEMENT :
			case EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ALL :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_DOWN;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			// Power stays 0 here. PARAM00 is the turn count, while PARAM01 is read as the target
			// count by GetEffectTargetCount.
			case EFFECTIVETYPE.BIND_SKILL :
				targetStats = AdvCharacterStatusManager.AdvStatus.STAN;
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_UP :
				targetStats = AdvCharacterStatusManager.AdvStatus.ATTACK_UP;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM00 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				targetStats = AdvCharacterStatusManager.AdvStatus.DEFENSE_UP;
				power = GetParam( DataFixedUtil.IDX_PARAM.PARAM01 );
				turn = (int)GetParam( DataFixedUtil.IDX_PARAM.PARAM02 );
				statusEntityList.Add( new AdvCharacterStatusManager.AdvStatusEntity( targetStats,turn,power ) );
				break;
		}
		return statusEntityList;
	}

	/// <summary>
	/// Indexes Params by the enum's integer value with no bounds check, so a slot past the end of
	/// Params throws IndexOutOfRangeException.
	/// </summary>
	public float GetParam( DataFixedUtil.IDX_PARAM a_param )
	{
		return Params[ (int)a_param ];
	}


	/// <summary>
	/// Runs the base parse first, then fills SkillAnimeNames and SkillColors for each skill slot
	/// from SkillNote, SkillAnimeNameStrings and SkillColorStrings.
	/// </summary>
	public override void ParseParam()
	{
		base.ParseParam();
		// Fixed at four slots, so each of these per-slot collections must have at least four
		// entries.
		for( int i=0; i<4; ++i )
		{
			var dic = SkillNote[i];
			var keys = new List<AdvSkillAnimeData.SkillNoteType>(dic.Keys);
			keys.Sort(atq);
			// an stays 0 when the slot has no AN note. int.Parse throws if the note text is not an
			// integer.
			int an=0;
			int keylen=keys.Count;
			for(int key=0;key<keylen;key++)
			{	
				var k=keys[key];
				switch(k)
				{
					case AdvSkillAnimeData.SkillNoteType.AN: an=int.Parse(dic[k]); break;
				}
			}
			List<string> list;
			AnimeNameParse(SkillAnimeNameStrings[i], out list);
			SkillAnimeNames[i] = new List<string>();
			// Several names are copied as given, and an is ignored for them. For a lone name, an
			// of 0 or 1 keeps it unsuffixed, while an of 3 turns "Base" into Base_0, Base_1,
			// Base_2.
			if (list.Count == 1)
			{
				//an3かつアニメ名が一つ指定の場合名前を変更して追加(Base_0,Base_1, Base_2)
				if (an > 1)
				{
					for(int j=0; j<an; j++)
					{
						SkillAnimeNames[i].Add(list[0]+"_"+j);
					}
				}
				else
				{
					SkillAnimeNames[i].Add(list[0]);
				}
			}
			else
			{
				for(int j=0; j<list.Count; j++)
				{
					SkillAnimeNames[i].Add( list[j] );
				}
			}
			// The color list is sized against the same an, so a slot without an AN note gets a
			// single white color.
			ColorParseByAnimeCount(SkillColorStrings[i], an, out SkillColors[i]);
		}
	}
	
	/// <summary>
	/// Parses colon-separated entries. Each entry is either an AnimeColorKey name, whose preset
	/// array is used whole, or an R_G_B triple in 0–255. Null, empty or a zero anime count gives
	/// one white. Preset and triple entries can be mixed, so the result length is not tied to
	/// a_animeCount for triples.
	/// </summary>
	protected void ColorParseByAnimeCount(string a_str, int a_animeCount, out List<Color> a_color)
	{
		a_color = new List<Color>();
		
		//カラー指定がない場合は白
		if(string.IsNullOrEmpty(a_str) || a_animeCount == 0)
		{
			a_color.Add(Color.white);
			return;
		}
		
		string[] sep = a_str.Split( ':' );
		
		//パース
		if ( sep.Length>0 )
		{
			for( int i=0; i<sep.Length; ++i )
			{
				string c = sep[i];
				string[] sep_ = c.Split('_');
				
				if(sep_.Length == 1)
				{
					// Enum.IsDefined matches the exact, case-sensitive name; an unknown single
					// token adds nothing and no log is written.
					if(Enum.IsDefined(typeof(AdvSkillAnimeData.AnimeColorKey),sep_[0]))
					{
						AdvSkillAnimeData.AnimeColorKey animecolor = (AdvSkillAnimeData.AnimeColorKey)Enum.Parse( typeof(AdvSkillAnimeData.AnimeColorKey), sep_[0]);
						// A preset is accepted only if its length equals the anime count;
						// otherwise the error is logged and a_animeCount whites are added instead.
						if(a_animeCount == AdvSkillAnimeData.AnimeColorDict[animecolor].Length)
						{
							a_color.AddRange(AdvSkillAnimeData.AnimeColorDict[animecolor]);
						}
						else
						{
							JALTAROLog.E("invalid parameter animeCount=" + a_animeCount 
							         + " ColorDictCount=" + AdvSkillAnimeData.AnimeColorDict[animecolor].Length);
							for(int j=0; j < a_animeCount; ++j)
							{
								a_color.Add(Color.white);
							}
						}
					}
				}
				else
				{	
					// Divides by 255 to map to Unity's 0–1 range, e.g. "255_128_0" gives (1,
					// 0.502, 0). The three-argument Color constructor sets alpha to 1.
					a_color.Add(new Color( float.Parse(sep_[0])/255,
					                      float.Parse(sep_[1])/255,
					                      float.Parse(sep_[2])/255 ) );
				}
			}
		}
	}

	/// <summary>
	/// True only for ATTACK_UP_ALL and DEFENSE_UP_ALL; ATTACK_UP_DEFENSE_UP is not treated as an
	/// all-target type here, whatever its target count.
	/// </summary>
	public bool IsStatusUpAllType()
	{
		bool flag = false;
		switch (EffectiveType)
		{
			case EFFECTIVETYPE.ATTACK_UP_ALL :
			case EFFECTIVETYPE.DEFENSE_UP_ALL :
				flag = true;
				break;
			default:
				break;
		}
		return flag;
	}
	
	/// <summary>
	/// ATTACK_UP and DEFENSE_UP always count 1, so they are single. ATTACK_UP_DEFENSE_DOWN falls to
	/// the default 0 in GetEffectTargetCount, so it is always single. ATTACK_UP_DEFENSE_UP is
	/// single only when PARAM03 is at most 1.
	/// </summary>
	public bool IsStatusUpSingleType()
	{
		bool flag = false;
		switch( EffectiveType )
		{
			case EFFECTIVETYPE.ATTACK_UP :
			case EFFECTIVETYPE.DEFENSE_UP :
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_DOWN :
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_UP :
				flag = (GetEffectTargetCount() <= 1);
				break;
		}
		return flag;
	}

	/// <summary>
	/// The union of the two checks above, counted without regard to target count.
	/// </summary>
	public bool IsStatusUpType()
	{
		bool flag = false;
		switch( EffectiveType )
		{
			case EFFECTIVETYPE.ATTACK_UP :
			case EFFECTIVETYPE.ATTACK_UP_ALL :
			case EFFECTIVETYPE.DEFENSE_UP :
			case EFFECTIVETYPE.DEFENSE_UP_ALL :
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_DOWN :
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_UP :
				flag = true;
				break;
		}
		return flag;
	}

	/// <summary>
	/// Returns how many targets the effect reaches, capped at max; 0 marks a single target.
	/// Param-based counts are truncated and capped but not raised, so a negative param is returned
	/// as is. Example: DEFENSE_BREAK with PARAM04=8 and the default max returns 5.
	/// </summary>
	public int GetEffectTargetCount( int max=5 /*パーティ上限*/ )
	{
		int cnt=0;
		switch( EffectiveType )
		{
			//拘束範囲Max
			case EFFECTIVETYPE.BIND_SKILL:
				cnt = (int)GetParam(DataFixedUtil.IDX_PARAM.PARAM01);
				break;
			//1体
			case EFFECTIVETYPE.ATTACK_UP :
			case EFFECTIVETYPE.DEFENSE_UP :
				cnt = 1;
				break;
			case EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN :
			case EFFECTIVETYPE.ATTACK_UP_DEFENSE_UP :
				cnt = (int)GetParam(DataFixedUtil.IDX_PARAM.PARAM03);
				break;
			//範囲
			case EFFECTIVETYPE.DEFENSE_BREAK :
			case EFFECTIVETYPE.ATTACK_BREAK :
				cnt = (int)GetParam(DataFixedUtil.IDX_PARAM.PARAM04);
				break;
				
			//全体
			case EFFECTIVETYPE.ALL_HEAL :
			case EFFECTIVETYPE.ATTACK_DELAY_ALL :
			case EFFECTIVETYPE.DELAY_ALL :
			case EFFECTIVETYPE.ATTACK_UP_ALL :
			case EFFECTIVETYPE.DEFENSE_UP_ALL :
			case EFFECTIVETYPE.ATTACK_DOWN_ALL :
			case EFFECTIVETYPE.DEFENSE_DOWN_ALL :
			case EFFECTIVETYPE.ATTACK_DOWN_DEFENSE_DOWN_ALL :
			case EFFECTIVETYPE.STATE_POISON_ALL :
			case EFFECTIVETYPE.STATE_BIND_ALL :
			case EFFECTIVETYPE.STATE_PARALYZE_ALL :
				cnt = max;
				break;
			//単体
			default:
				cnt = 0;
				break;
		}
		return (cnt > max) ? max :cnt;
	}
	
	/// <summary>
	/// Returns the same constant label for every effect type.
	/// </summary>
	public string GetDebugDesc()
	{
		return "Attack";
	}
}

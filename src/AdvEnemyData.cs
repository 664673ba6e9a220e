/*
 * Enemy master record that adds level-scaled stats and animation keys. Each stat interpolates
 * linearly from Params at level 1 to Params+ParamsDiff at MaxLevel, using index 0 HP, 1 attack, 2
 * defense and 3 recover. The animation key properties and GetAnimeList read AnimeData, which is
 * null until SetAnime has been called.
 */
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;



public class AdvEnemyData : DataFixedEnemy
{
	public enum ATKPTNCONDTION
	{
		NORMAL=0,
		HP_HALF=1,
	};

	/// <summary>
	/// 最大値を求める為のレアリティ
	/// </summary>
	private const int FIX_RAIRITY = 5;

	public AdvEnemyData()
	{
	}


	public int MaxLevel { get { return 100; } }

	/// <summary>
	/// Maps level 1 to 0 and level 100 to 1, e.g. level 50 gives 49/99 ≈ 0.495. Levels outside
	/// 1–100 are not clamped and extrapolate.
	/// </summary>
	public float GetLvPer( int _level )
	{
		float per = (float)(_level-1) / (float)(MaxLevel-1);
		return per;
	}

	public float GetMaxHp( int _level )
	{
		return Params[0] + ParamsDiff[0] * GetLvPer(_level);
	}

	public float GetAtk( int _level )
	{
		return Params[1] + ParamsDiff[1] * GetLvPer(_level);
	}

	public float GetRecover( int _level )
	{
		return Params[3] + ParamsDiff[3] * GetLvPer(_level);
	}

	public float GetDef( int _level )
	{
		return Params[2] + ParamsDiff[2] * GetLvPer(_level);
	}

	public DataFixedEnemyAnime AnimeData { get; private set; }

	public void SetAnime( DataFixedEnemyAnime a_anime )
	{
		AnimeData = null;
		// Keeps a clone rather than the caller's instance; a null argument throws here.
		AnimeData = a_anime.Clone();
	}

	public	string AnimeKey_Idle	{ get { return AnimeData.AnimeKey[0]; } }
	public	string AnimeKey_Attack	{ get { return AnimeData.AnimeKey[1]; } }
	public	string AnimeKey_Damage	{ get { return AnimeData.AnimeKey[2]; } }
	public	string AnimeKey_Dead	{ get { return AnimeData.AnimeKey[3]; } }


	/// <summary>
	/// Shallow copy: fields that refer to objects, including AnimeData, are shared with the
	/// original rather than duplicated.
	/// </summary>
	public AdvEnemyData Clone()
	{
		return (AdvEnemyData)MemberwiseClone();
	}

	public List<string> GetAnimeList()
	{
		List<string> list = new List<string>();
		list.Add( AnimeKey_Idle );
		list.Add( AnimeKey_Attack );
		list.Add( AnimeKey_Damage );
		list.Add( AnimeKey_Dead );
		return list;
	}
}

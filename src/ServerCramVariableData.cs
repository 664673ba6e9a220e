/*
 * Holds values sent with ServerCram records that must survive a restart, plus static fields that
 * last only for the current run. Load starts from a new instance. When the JSON file under
 * Application.persistentDataPath exists, Load fills that instance from the file with
 * MiniJSONSerializer.Populate. Save writes the instance back to the same path.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ServerCramVariableData.cs
	@brief	行動記録(ServerCram)が送る値のうち、起動をまたいで覚えておくもの。
			GameMain.LoadServerCramVariableData / SaveServerCramVariableData でファイルに読み書きする。
			static の値は引き継ぎ前の識別子など、この起動の間だけ使うもの。
*/
//------------------------------------------------------------------------------
public class ServerCramVariableData
{
	/// <summary>
	/// FilePath joins this name with Application.persistentDataPath, so Load and Save always use
	/// the same file.
	/// </summary>
	public const string FILE_NAME = "ServerCramVariableData.json";

	//--- 課金キャンペーンの案内の記録 ---
	public struct PurchaseCampaignInfo
	{
		public int BuyCount { get; set; }
		public int ShowDialogCount { get; set; }
		public long StartOfferTime { get; set; }
		public int Place { get; set; }
	}

	//--- この起動の間だけの値 ---
	// データを作り直す前のユーザーの識別子
	public static int mLocalUUID = 0;
	public static int mLocalHiveId = 0;
	public static string mLocalSearchID = string.Empty;
	// ステージを始めた時のスコア
	public static int mOrgStageScore = 0;

	//--- 保存する値 ---
	public Dictionary<int, PurchaseCampaignInfo> PurchaseCampaign { get; set; }
	// 課金したことがあるか
	public bool mPurchased { get; set; }
	//--- ラビリンスのイベントごとの記録(イベント番号 → 記録) ---
	public class LabyrinthInfo
	{
		// 持っているダブルアップチャンスの数
		public int DoubleUpChanceCount { get; set; }
	}
	/// <summary>
	/// Starts as an empty dictionary so lookups work before anything is loaded; PurchaseCampaign
	/// has no initializer and stays null until the file supplies it.
	/// </summary>
	public Dictionary<int, LabyrinthInfo> Labyrinth { get; set; } = new Dictionary<int, LabyrinthInfo>();

	public static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	// ファイルから読む。ない時や読めない時は新しいもの
	public static ServerCramVariableData Load()
	{
		// Created before the file check so a missing file still returns a usable default instance.
		ServerCramVariableData data = new ServerCramVariableData();
		try
		{
			if (File.Exists(FilePath))
			{
				new MiniJSONSerializer().Populate<ServerCramVariableData>(ref data, File.ReadAllText(FilePath));
			}
		}
		catch (System.Exception)
		{
			// Any failure while reading or parsing throws away whatever was filled so far and
			// returns a default instance instead of throwing.
			data = new ServerCramVariableData();
		}
		return data;
	}

	public void Save()
	{
		// Unlike Load, this catches nothing, so a failed write reaches the caller.
		File.WriteAllText(FilePath, new MiniJSONSerializer().Serialize<ServerCramVariableData>(this));
	}
}

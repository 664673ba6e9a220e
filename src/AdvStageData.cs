/*
 * Holds one adventure stage: its enemy waves, its random trophy table and its per-enemy special
 * drops, and reads and writes them in a fixed binary layout that serialize and deserialize must
 * keep in the same order. Drops are made in two calls: CreateDropItemRewardList rolls the special
 * and random drops and fills EnemyDropTable and NormalDropTable, then MakeAndSetDropEnemys hands
 * the random drops to enemies that have no special entry and attaches the reward data.
 * SetBonusCharacterToRandomWave keeps copies of the waves in mTempMasterWaveList before changing
 * one middle wave, and SetWaveListFromMaster puts those copies back. GameMain's mBonusWave is
 * shared state that the bonus call resets and sets.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// アドベンチャーモードのステージデータクラス
/// </summary>
public class AdvStageData : System.IComparable<AdvStageData>
{
	/// <summary>
	/// Sp報酬の敵データ
	/// </summary>
	public class SPEnemyDrop
	{
		/// <summary>
		/// The enemy index.
		/// </summary>
		public byte EnemyIndex;
		/// <summary>
		/// 報酬アイテムID
		/// </summary>
		public int RewardID;
		/// <summary>
		/// 出現判定
		/// </summary>
		public short RewardRatio;

		public SPEnemyDrop()
		{
		}

		/// <summary>
		/// a_from must not be null; the three value fields are copied, so the two objects stay
		/// independent.
		/// </summary>
		public void CopyFrom(SPEnemyDrop a_from)
		{
			EnemyIndex = a_from.EnemyIndex;
			RewardID = a_from.RewardID;
			RewardRatio = a_from.RewardRatio;
		}
	}

	/// <summary>
	/// ステージ順ソート用クラス
	/// </summary>
	public class SortElement : System.IComparable<SortElement>
	{
		public Element.ELEMENT element;// 属性
		public int num;//数

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="_element">属性</param>
		/// <param name="_num">数</param>
		public SortElement(Element.ELEMENT _element, int _num)
		{
			element = _element;
			num = _num;
		}

		/// <summary>
		/// 比較
		/// </summary>
		public int CompareTo(SortElement _se)
		{
			// Subtracting this count from the other's sorts larger counts first, for example 5
			// against 3 gives -2, sign -1, so the 5 goes first; equal counts fall back to the
			// element's byte value ascending.
			float diff = _se.num - num;
			if (diff == 0)
			{
				diff = (byte)element - (byte)_se.element;
				return System.Math.Sign(diff);
			}
			return System.Math.Sign(diff);
		}
	}

	/// <summary>
	/// Written first in the binary layout and used by SaveData as the index into the player's stage
	/// save array, so it must be in range there.
	/// </summary>
	public int index;
	public int dungeon_index;
	/// <summary>
	/// Matched against other stages' unlockstage in IsUnlock and ordered by CompareTo.
	/// </summary>
	public byte stage;
	/// <summary>
	/// 0 means always unlocked; any other value is the stage number, within the same dungeon, that
	/// must be cleared first.
	/// </summary>
	public byte unlockstage;
	public bool dungeonClearFlag = false;
	public Def.AdvDungeonDifficulty difficulty;

	public short stamina;
	public short level;
	/// <summary>
	/// These three HP settings never stay 0 after deserialize, which swaps a 0 for the Def
	/// defaults.
	/// </summary>
	public short hprecover;
	public short hpratio;
	public short hprecovernum;
	public int FirstClearTropy = 0;
	public int ClearTropy;
	public string name = string.Empty;
	public string bgkey = string.Empty;
	public string bgmkey = string.Empty;
	public string bossbgmkey = string.Empty;

	/// <summary>
	/// Trophys and TrophyRatios are parallel lists; if their counts differ, MakeDropList_Random
	/// logs and returns null and no random drops happen.
	/// </summary>
	public List<int> Trophys = new List<int>();
	public List<short> TrophyRatios = new List<short>();
	/// <summary>
	/// Null until CreateDropItemRewardList builds it, and rebuilt on each call.
	/// </summary>
	public List<int> DropRewardIDList;
	/// <summary>
	/// Random trophy IDs that won their roll; trimmed to the number of free enemy slots and later
	/// padded with -1 so each slot gets exactly one entry.
	/// </summary>
	private List<int> NormalDropTable = new List<int>();
	/// <summary>
	/// Keyed by enemy slot: -1 is a special drop that failed its roll, 0 is a slot free for a
	/// random drop, and a positive value is the reward ID that slot gives.
	/// </summary>
	private Dictionary<int, int> EnemyDropTable = new Dictionary<int, int> ();

	public List<AdvWaveData> WaveList = new List<AdvWaveData>();
	/// <summary>
	/// Keyed by SPEnemyDrop.EnemyIndex and checked against each enemy's enemy_place, so a key here
	/// gives that enemy only a special drop.
	/// </summary>
	public Dictionary<int, SPEnemyDrop> mEnemyDropConstList = new Dictionary<int, SPEnemyDrop>();
	/// <summary>
	/// Copies of WaveList kept by SetBonusCharacterToRandomWave so SetWaveListFromMaster can undo
	/// the bonus change.
	/// </summary>
	private List<AdvWaveData> mTempMasterWaveList = new List<AdvWaveData>();
	
	/// <summary>
	/// These three are not part of the binary layout; deserialize sets them to fixed values.
	/// </summary>
	public int formatVersion;
	public int revision;
	public string segmentCode;
	
	/// <summary>
	/// Store Save data
	/// </summary>
	public AdvStageSaveData SaveData
	{
		get
		{
			return SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AdvSaveData.AdvStageSaveDatas[index];
		}
	}

	//	※ツールの方もセーブ処理いじったら変えること
	public void serialize(JALTAROBinaryWriter stream)
	{
		// Field order here must match deserialize exactly, since the reader has no tags and reads
		// by position.
		stream.WriteInt(index);
		stream.WriteUTF(name,false);
		stream.WriteInt(dungeon_index);
		stream.WriteByte(stage);
		stream.WriteByte(unlockstage);
		// The flag takes one byte, 1 or 0; deserialize takes any nonzero byte as true.
		stream.WriteByte(dungeonClearFlag ? (byte)1 : (byte)0);
		stream.WriteByte((byte)difficulty);
		stream.WriteShort(stamina);
		stream.WriteUTF(bgkey,false);
		stream.WriteUTF(bgmkey,false);
		stream.WriteUTF(bossbgmkey,false);

		stream.WriteShort(level);
		stream.WriteShort(hprecover);
		stream.WriteShort(hpratio);
		stream.WriteShort(hprecovernum);

		short WaveList_Count = (short)WaveList.Count;
		stream.WriteShort(WaveList_Count);
		foreach(AdvWaveData elm in WaveList)
		{
			// Each wave is its kind byte, level, stage index, then an enemy count that fits in one
			// byte.
			stream.WriteByte((byte)elm.WaveKind);
			stream.WriteShort(elm.Level);
			stream.WriteInt(elm.StageIndex);

			short et_length = (short)elm.EnemyTable.Length;
			stream.WriteByte((byte)et_length);
			for(int i=0; i<et_length; i++)
			{
				int index = elm.EnemyTable[i].index;
				// Scale is stored in hundredths, so 1.25 becomes 125 and reads back as 1.25; the
				// cast cuts off the rest, so 1.259 also becomes 125.
				short scale = (short)(elm.EnemyTable[i].scale * 100.0f);
				int attack_pattern = elm.EnemyTable[i].attack_pattern;
				int spattack_pattern = elm.EnemyTable[i].spattack_pattern;
				stream.WriteInt(index);
				stream.WriteShort(scale);
				stream.WriteInt(attack_pattern);
				stream.WriteInt(spattack_pattern);
			}
		}

		// Trophy IDs and their ratios go out as two lists, each with its own count, and are read
		// back the same way.
		int trophys_count = Trophys.Count;
		stream.WriteShort((short)trophys_count);
		for(int i=0; i<trophys_count; i++)
		{
			stream.WriteInt(Trophys[i]);
		}
		int ratio_count = TrophyRatios.Count;
		stream.WriteShort((short)ratio_count);
		for(int i=0; i<ratio_count; i++)
		{
			stream.WriteShort(TrophyRatios[i]);
		}
		
		//		SPDrop
		int spdrop_count = mEnemyDropConstList.Count;
		stream.WriteShort((short)spdrop_count);

		// Sorting the keys gives a fixed write order whatever the dictionary order; only
		// EnemyIndex is written, and the reader keys each entry on it again.
		List<int> spdropKeys = new List<int> (mEnemyDropConstList.Keys);
		spdropKeys.Sort ();
		foreach (int spdropKey in spdropKeys)
		{
			SPEnemyDrop spdrop = mEnemyDropConstList [spdropKey];
			stream.WriteByte(spdrop.EnemyIndex);
			stream.WriteInt(spdrop.RewardID);
			stream.WriteShort(spdrop.RewardRatio);
		}

		stream.WriteInt (FirstClearTropy);
	}
	
	/// <summary>
	/// Lists are appended to, not cleared, so this needs a fresh instance; a second call would add
	/// the waves twice and throw on a repeated SP drop key.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream, bool a_fromtool = false)
	{
		index = stream.ReadInt();
		name = stream.ReadUTF(false);
		dungeon_index = stream.ReadInt();
		stage = stream.ReadByte();
		unlockstage = stream.ReadByte();

		byte flag = stream.ReadByte();
		if (flag != 0) {
			dungeonClearFlag = true;
		} else {
			dungeonClearFlag = false;
		}

		difficulty = (Def.AdvDungeonDifficulty)stream.ReadByte();
		stamina = stream.ReadShort();
		bgkey = stream.ReadUTF(false);
		bgmkey = stream.ReadUTF(false);
		bossbgmkey = stream.ReadUTF(false);

		level = stream.ReadShort();
		hprecover = stream.ReadShort();
		hpratio = stream.ReadShort();
		hprecovernum = stream.ReadShort();

		short Wave_Count = stream.ReadShort();
		for(short i=0; i<Wave_Count; i++)
		{
			byte waveType = stream.ReadByte();//WaveIndex
			short waveLevel = (short)stream.ReadShort();
			int stageIndex = (int)stream.ReadInt();
			byte et_length = stream.ReadByte();
			// Tool data is scaled on load, so 12 becomes 1200; serialize writes StageIndex as it
			// is, with no division.
			if (a_fromtool)
			{
				stageIndex = stageIndex * 100;
			}

			AdvWaveData elm = new AdvWaveData();
			elm.WaveIndex = i;
			elm.WaveKind = (AdvWaveData.WAVEKIND)waveType;
			elm.Level = waveLevel;
			// A wave level of 0 takes the stage level, which is why level is read before the
			// waves.
			if (elm.Level == 0)
			{
				elm.Level = this.level;
			}
			elm.StageIndex = stageIndex;
			elm.EnemyTable = new AdvWaveData.EnemyPutData[et_length];
			for(int j=0; j<et_length; j++)
			{
				int enem_index = stream.ReadInt();
				float enem_scale = stream.ReadShort() / 100.0f;
				int enem_attack_pattern = (int)stream.ReadInt();
				int enem_spattack_pattern = (int)stream.ReadInt();

				// The third argument, i*3+j, numbers each enemy across the stage, so wave 2 slot 1
				// gives 7; the numbers stay unique only while no wave has more than three enemies.
				elm.EnemyTable[j] = new AdvWaveData.EnemyPutData(enem_index,
					enem_scale, (i*3)+j, enem_attack_pattern, enem_spattack_pattern);
			}
			
			WaveList.Add(elm);
		}
		
		// Wave_Count is reused here as the trophy count.
		Wave_Count = stream.ReadShort();
		for(int i=0; i<Wave_Count; i++)
		{
			Trophys.Add((int)stream.ReadInt());
		}
		
		Wave_Count = stream.ReadShort();
		for(int i=0; i<Wave_Count; i++)
		{
			TrophyRatios.Add(stream.ReadShort());
		}

		//		SPDrop
		Wave_Count = stream.ReadShort();
		for(short i=0; i<Wave_Count; i++)
		{
			
			byte spdrop_enem_index = stream.ReadByte();
			int spdrop_rew_index = (int)stream.ReadInt();
			short spdrop_rew_ratio = (short)stream.ReadShort();
			
			SPEnemyDrop spdrop = new SPEnemyDrop();
			spdrop.EnemyIndex = spdrop_enem_index;
			spdrop.RewardID = spdrop_rew_index;
			spdrop.RewardRatio = spdrop_rew_ratio;
			
			// Add throws if two entries share an EnemyIndex.
			mEnemyDropConstList.Add(spdrop.EnemyIndex, spdrop);
		}

		FirstClearTropy = stream.ReadInt ();
		
		// temp
		formatVersion = 0;
		revision = 0;
		segmentCode = "0";

		// A 0 read from data means the Def default, so serializing after a load writes the default
		// and not the 0.
		if(hprecover == 0){
			hprecover = (short)Def.ADV_ADDHP_AMOUNT;
		}
		if(hpratio == 0){
			hpratio = Def.ADV_ADDHP_BONUS_FREQ;
		}
		if(hprecovernum == 0){
			hprecovernum = (short)Def.ADV_ADDHP_BONUS_NUM;
		}
	}

	/// <summary>
	/// ゲットWaveデータ
	/// </summary>
	/// <returns>The wave data.</returns>
	/// <param name="_wvidx">Wvidx.</param>
	public AdvWaveData GetWaveData(int _wvidx)
	{
		// An out-of-range index throws, as List indexing does.
		return WaveList[_wvidx];
	}

	/// <summary>
	/// ゲットWaveデータリスト
	/// </summary>
	/// <returns>The wave data list.</returns>
	public List<AdvWaveData> GetWaveDataList()
	{
		// This is the live list, not a copy, so changes to it change the stage.
		return WaveList;
	}


	/// <summary>
	/// ゲットSPDropリスト
	/// </summary>
	/// <returns>The SP drop list.</returns>
	public List<SPEnemyDrop> GetSPDropList()
	{
		// A new list that holds the same SPEnemyDrop objects, so changing an entry changes the
		// stage's table.
		return new List<SPEnemyDrop> (mEnemyDropConstList.Values);
	}

	/// <summary>
	/// Resets the wave datas.
	/// </summary>
	public void ResetWaveDatas()
	{
		for(int i=0; i<WaveList.Count; i++)
		{
			WaveList[i].Reset();
		}
	}

	/// <summary>
	/// Deletes the wave list.
	/// </summary>
	private void DeleteMasterWaveList()
	{
		// Empties the saved copies, so a later SetWaveListFromMaster does nothing.
		if (mTempMasterWaveList.Count > 0)
		{
			while(mTempMasterWaveList.Count > 0)
			{
				mTempMasterWaveList.RemoveAt(0);
			}
		}
		
		mTempMasterWaveList.Clear ();
	}
	
	/// <summary>
	/// Sets the wave list from master.
	/// </summary>
	public void SetWaveListFromMaster()
	{
		// With no saved copies WaveList is left unchanged; the restore only works after a bonus
		// call that succeeded.
		if (mTempMasterWaveList.Count == 0)
		{
			return;
		}
		
		if (WaveList.Count > 0)
		{
			while(WaveList.Count > 0)
			{
				WaveList.RemoveAt(0);
			}
		}

		WaveList.Clear ();
		
		// Fresh copies are made, then the saved ones are dropped, so a restore happens only once.
		for (int i = 0; i < mTempMasterWaveList.Count; i++)
		{
			AdvWaveData waveData = new AdvWaveData ();
			waveData.CopyFrom (mTempMasterWaveList[i]);
			
			WaveList.Add (waveData);
		}
		
		DeleteMasterWaveList();
	}

	/// <summary>
	/// Needs at least three waves and a middle wave with no special-drop enemy; on success it
	/// changes one enemy in that wave and sets mBonusWave to the chosen position in the candidate
	/// list plus one, not the WaveList index.
	/// </summary>
	public bool SetBonusCharacterToRandomWave(int a_enemyDataID, int a_enemyLevel, AdvWaveData.WAVEKIND a_waveKind = AdvWaveData.WAVEKIND.BONUS)
	{
		// Cleared first so a failed call leaves no bonus wave set.
		SingletonMonoBehaviour<GameMain>.Instance.mBonusWave = 0;
		DeleteMasterWaveList();
		if (WaveList.Count <= 2)
		{
			return false;
		}
		
		for (int i = 0; i < WaveList.Count; i++)
		{
			AdvWaveData waveData = new AdvWaveData ();
			waveData.CopyFrom (WaveList[i]);
			
			mTempMasterWaveList.Add (waveData);
		}

		bool result = false;

		List<int> dropKeys = new List<int>(mEnemyDropConstList.Keys);
		List<AdvWaveData> candidateWaveList = new List<AdvWaveData>();
		// The first and last waves are never chosen.
		for (int i = 1; i < WaveList.Count - 1; i++)
		{
			AdvWaveData waveData = WaveList[i];

			bool isWaveContainsDropCharacter = false;

			for (int j = 0; j < waveData.EnemyTable.Length; j++)
			{
				AdvWaveData.EnemyPutData enemyPutData = waveData.EnemyTable[j];

				// Waves holding a special-drop enemy are passed over so that enemy keeps its drop.
				if (dropKeys.Contains(enemyPutData.enemy_place))
				{
					isWaveContainsDropCharacter = true;
					break;
				}
			}

			if (isWaveContainsDropCharacter)
			{
				continue;
			}

			candidateWaveList.Add(waveData);
		}

		if(candidateWaveList.Count > 0)
		{
			int random_wave = UnityEngine.Random.Range(0, candidateWaveList.Count);
			if (random_wave == candidateWaveList.Count)
			{
				random_wave = random_wave - 1;
			}

			AdvWaveData waveData = candidateWaveList[random_wave];

			int enemyIndex = 0;
			// A three-enemy wave has its middle enemy changed; a one- or two-enemy wave has its
			// first.
			switch (waveData.EnemyTable.Length)
			{
			case 1:
				enemyIndex = 0;
				break;
			case 2:
				enemyIndex = 0;
				break;
			case 3:
				enemyIndex = 1;
				break;
			default:
				result = false;
				break;
			}

			waveData.EnemyTable[enemyIndex].ChangeEnemy(a_enemyDataID, (short) a_enemyLevel);
			waveData.WaveKind = a_waveKind;
			result = true;
			SingletonMonoBehaviour<GameMain>.Instance.mBonusWave = random_wave + 1;
		}
		else
		{
			result = false;
		}
		
		// On failure the saved copies are dropped, so a later restore leaves WaveList alone.
		if (result == false)
		{
			DeleteMasterWaveList();
		}
		
		return result;
	}

	/// <summary>
	/// Creates the drop item reward list.
	/// </summary>
	/// <returns>The drop item reward list.</returns>
	public int[] CreateDropItemRewardList()
	{
		// Returns this run's rewards: first each special drop that won, then random trophies, no
		// more of them than the enemies with no special entry; MakeAndSetDropEnemys must follow to
		// place them.
		if (DropRewardIDList != null)
		{
			DropRewardIDList.Clear();
			DropRewardIDList = null;
		}
		
		NormalDropTable = MakeDropList_Random ();
		Dictionary <int,int> dropDictionary = MakeDropList_Special ();
		
		DropRewardIDList = new List<int> ();

		// Rebuilt from the special roll, so it holds only -1 or reward IDs until the loop below
		// adds the free slots.
		EnemyDropTable = new Dictionary<int, int> ();
		foreach (KeyValuePair<int,int> pair in dropDictionary)
		{
			EnemyDropTable[pair.Key] = pair.Value;

			if (pair.Value > 0)
			{
				DropRewardIDList.Add(pair.Value);
			}
		}

		// Each enemy slot with no special entry is set to 0 and counted once, even if the same
		// slot shows up again.
		int nonSpecialDropCount = 0;
		for (int waveIndex = 0; waveIndex < WaveList.Count; waveIndex++)
		{
			for (int j=0; j<WaveList[waveIndex].EnemyTable.Length; j++)
			{
				AdvWaveData.EnemyPutData enemyData = WaveList[waveIndex].EnemyTable[j];

				if (EnemyDropTable.ContainsKey(enemyData.enemy_place) == false)
				{
					EnemyDropTable[enemyData.enemy_place] = 0;
					nonSpecialDropCount++;
				}
			}
		}

		// NormalDropTable is null when the trophy lists don't match, and then no random drops are
		// added.
		if (NormalDropTable != null)
		{
			// Extra wins are cut from the end: 3 trophy wins with 2 free slots keeps the first 2
			// in trophy order.
			if (nonSpecialDropCount < NormalDropTable.Count)
			{
				while (nonSpecialDropCount < NormalDropTable.Count)
				{
					NormalDropTable.RemoveAt (nonSpecialDropCount);
				}
			}
			for (int i = 0; i < NormalDropTable.Count; i++)
			{
				DropRewardIDList.Add(NormalDropTable[i]);
			}
		}

		return DropRewardIDList.ToArray ();
	}

	/// <summary>
	/// Creates the drop list.
	/// </summary>
	public void CreateDropList ()
	{
	}

	/// <summary>
	/// Makes the drop list normal.
	/// </summary>
	/// <returns>The drop list normal.</returns>
	private List<int> MakeDropList_Random()
	{
		// Each trophy gets its own roll from 0 to 999 and drops when its ratio is higher, so a
		// ratio of 250 is a 25% chance and 1000 or more always drops.
		if (Trophys.Count != TrophyRatios.Count)
		{
			JALTAROLog.E("this.Trophys.Count != this.TrophyRatios.Count");
			return null;
		}
		
		// A copy, so the debug settings below never change TrophyRatios.
		List<short> masterRatio = new List<short> (TrophyRatios);
		
		// 2000 beats every roll and 0 loses every roll.
		if (SingletonMonoBehaviour<GameMain>.Instance.mDebugAdvAllDrops)
		{
			for (int i = 0; i < masterRatio.Count; i++)
			{
				masterRatio[i] = 2000;
			}
		}
		else if (SingletonMonoBehaviour<GameMain>.Instance.mDebugAdvNoDrops)
		{
			for (int i = 0; i < masterRatio.Count; i++)
			{
				masterRatio[i] = 0;
			}
		}
		
		List<int> dropList = new List<int>();
		
		for (int i = 0, max = Trophys.Count; i < max; i++)
		{
			int rand = UnityEngine.Random.Range(0, 1000);
			
			if (masterRatio[i] > rand)
			{
				dropList.Add(Trophys[i]);
			}
		}
		
		return dropList;
	}

	/// <summary>
	/// Makes the drop list special.
	/// </summary>
	/// <returns>The drop list special.</returns>
	private Dictionary <int, int> MakeDropList_Special()
	{
		Dictionary <int, int> dropList = new Dictionary <int, int> (); // <EnemyIndex, RewardID>
		
		// Only the dictionary is copied; the SPEnemyDrop objects are shared, so the debug ratio
		// changes below also change mEnemyDropConstList's entries.
		Dictionary <int, SPEnemyDrop> masterSPRatio = new Dictionary<int, SPEnemyDrop>(mEnemyDropConstList);
		
		if (SingletonMonoBehaviour<GameMain>.Instance.mDebugAdvAllDrops)
		{
			List<int> spDropKeys = new List<int> (masterSPRatio.Keys);
			for (int i = 0; i < spDropKeys.Count; i++)
			{
				int spDropKey = spDropKeys[i];
				masterSPRatio[spDropKey].RewardRatio = 2000;
			}
		}
		else if (SingletonMonoBehaviour<GameMain>.Instance.mDebugAdvNoDrops)
		{
			List<int> spDropKeys = new List<int> (masterSPRatio.Keys);
			for (int i = 0; i < spDropKeys.Count; i++)
			{
				int spDropKey = spDropKeys[i];
				masterSPRatio[spDropKey].RewardRatio = 0;

			}
		}
		
		List<int> spDropKeys2 = new List<int> (masterSPRatio.Keys);
		
		for (int i = 0, max = spDropKeys2.Count; i < max; i++)
		{
			int drop_key = spDropKeys2[i];
			SPEnemyDrop spDrop = masterSPRatio[drop_key];
			
			int rand = UnityEngine.Random.Range(0, 1000);

			// A lost roll records -1, so the enemy keeps its key and still gets no random drop.
			if (spDrop.RewardRatio > rand)
			{
				dropList.Add(drop_key, spDrop.RewardID);
			}
			else
			{
				dropList.Add(drop_key, -1);
			}
		}
		
		return dropList;
	}

	/// <summary>
	/// Makes the and set drop enemys.
	/// </summary>
	/// <returns><c>true</c>, if and set drop enemys was made, <c>false</c> otherwise.</returns>
	public bool MakeAndSetDropEnemys()
	{
		// Uses the tables that CreateDropItemRewardList last built, so it must run after that
		// call; waves are reset before drops are attached.
		ResetWaveDatas ();

		Dictionary <int, int> dropEnemyKeys = new Dictionary<int, int> ();
		// Only slots with value 0, those with no special entry, take random drops.
		foreach (KeyValuePair<int,int> pair in EnemyDropTable)
		{
			if (pair.Value == 0)
			{
				dropEnemyKeys.Add(pair.Key, pair.Value);
			}
		}


		// Padding with -1 gives each free slot one entry, so 5 slots and 2 drops adds three -1
		// values.
		if (NormalDropTable.Count < dropEnemyKeys.Count)
		{
			int diffNum = dropEnemyKeys.Count - NormalDropTable.Count;
			for (int i = 0; i < diffNum; i++)
			{
				NormalDropTable.Add(-1);
			}
		}

		if (NormalDropTable.Count != dropEnemyKeys.Count)
		{
			JALTAROLog.E("Error Drop Count not match");
		}

		// The shuffle picks at random which free slot gets which reward.
		if (SingletonMonoBehaviour<GameMain>.Instance.mDebugAdvDropNoShuffle == false)
		{
			DropDataListShuffle(NormalDropTable);
		}

		List<int> sortedDropEnemyKeys = new List<int> (dropEnemyKeys.Keys);
		// After sorting, entry i of NormalDropTable goes to the i-th lowest free slot.
		sortedDropEnemyKeys.Sort ();

		for (int i = 0; i < NormalDropTable.Count; i++)
		{
			int enemyIndex = sortedDropEnemyKeys[i];
			int rewardID = NormalDropTable[i];
			// -1 padding is skipped, and that slot stays at 0.
			if (rewardID <= 0)
			{
				continue;;
			}

			if (EnemyDropTable.ContainsKey(enemyIndex))
			{
				if (EnemyDropTable[enemyIndex] == 0)
				{
					EnemyDropTable[enemyIndex] = rewardID;
				}
			}
		}


		for (int waveIndex = 0; waveIndex < WaveList.Count; waveIndex++)
		{
			for (int j=0; j<WaveList[waveIndex].EnemyTable.Length; j++)
			{
				AdvWaveData.EnemyPutData enemyData = WaveList[waveIndex].EnemyTable[j];
				
				if (enemyData == null)
				{
					continue;
				}
				
				// Slots with -1 or 0 get nothing; a positive ID is looked up and attached, or
				// logged if unknown.
				if (enemyData.enemy_place != -1 && EnemyDropTable.ContainsKey(enemyData.enemy_place))
				{
					int rewardID = EnemyDropTable[enemyData.enemy_place];
					if (rewardID <= 0)
					{
						continue;
					}

					AdvRewardListData rewadListData = SingletonMonoBehaviour<GameMain>.Instance.GetRewardListData(rewardID);
					if (rewadListData != null)
					{
						WaveList[waveIndex].EnemyTable[j].SetDropData(rewadListData);
					}
					else
					{
						JALTAROLog.E("RewardID No registered:" + rewardID);
					}
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Drops the data list shuffle.
	/// </summary>
	/// <param name="deck">Deck.</param>
	private void DropDataListShuffle(List<int> deck)
	{
		// Each position is swapped with a random position anywhere in the list, which changes the
		// list in place.
		for (int i = 0; i < deck.Count; i++)
		{
			int temp = deck[i];
			int randomIndex = UnityEngine.Random.Range(0, deck.Count);
			deck[i] = deck[randomIndex];
			deck[randomIndex] = temp;
		}
	}


	/// <summary>
	/// Is Unlock?
	/// </summary>
	/// <returns><c>true</c> if this instance is unlock; otherwise, <c>false</c>.</returns>
	public bool IsUnlock()
	{
		// Looks in the same dungeon for stages whose number matches unlockstage; if any of them is
		// cleared, this stage is unlocked.
		if( unlockstage == 0 ) return true;
		
		List<AdvStageData> _stageDataList = SingletonMonoBehaviour<GameMain>.Instance.GetAdvStageDataListFromDungeon(dungeon_index);
		
		if( null == _stageDataList ) return false;
		for( int i = 0, max = _stageDataList.Count; i < max; i++ )
		{
			if( unlockstage == _stageDataList[i].stage )
			{
				if( _stageDataList[i].SaveData.mClear ) return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// 比較用
	/// </summary>
	public int CompareTo(AdvStageData _stageData)
	{
		// The other stage's number minus this one's: stage 2 against stage 5 gives 3, sign 1, so
		// higher stage numbers sort first.
		float diff = _stageData.stage - stage;
		return System.Math.Sign(diff);
	}
	
	/// <summary>
	/// ステージで出現する敵の、属性ごとのキャラクター数リストを取得。
	/// 多い順にソートしている。
	/// </summary>
	/// <returns>属性別キャラクター数リスト</returns>
	public List<SortElement> GetEnemeyElementList()
	{
		Dictionary <Element.ELEMENT, int> elementCountDict = new Dictionary<Element.ELEMENT, int>();
		// All seven element values from 0 to 6 start at 0 so each shows up even with no enemies;
		// an element outside that range would throw on the increment.
		for (int i = 0, max = 7; i < max; i++)
		{
			elementCountDict[(Element.ELEMENT)((byte)i)] = 0;
		}
		
		List<AdvWaveData> wevelist = GetWaveDataList();
		for (int i = 0, max1 = wevelist.Count; i < max1; i++)
		{
			AdvWaveData waveData = wevelist[i];
			for (int j = 0, max2 = waveData.EnemyTable.Length; j < max2; j++)
			{
				AdvWaveData.EnemyPutData pData = waveData.EnemyTable[j];
				// Throws if an enemy ID is missing from the enemy dictionary.
				AdvEnemyData enemy = SingletonMonoBehaviour<GameMain>.Instance.mAdvEnemysDataDict[pData.index];
				elementCountDict[enemy.Element]++;
			}
		}
		
		List<SortElement> sortlist = new List<SortElement>();
		foreach (Element.ELEMENT _ele in elementCountDict.Keys)
		{
			sortlist.Add(new SortElement(_ele, elementCountDict[_ele]));
		}
		
		// Sorted by SortElement.CompareTo: largest count first, ties by element value.
		sortlist.Sort();
		
		return sortlist;
	}
	
	/// <summary>
	/// ステージに既定属性の敵キャラクターが存在しているかを取得。
	/// </summary>
	/// <returns>属性存在リスト</returns>
	public List<bool> GetEnemyElementEncountFlgList()
	{
		List<bool> _encountList = new List<bool>();
		// Five flags indexed by element value; an enemy whose element is 5 or more would throw on
		// the index.
		for (int i = 0; i < 5; i++)
		{
			_encountList.Add(false);
		}
		
		List<AdvWaveData> wevelist = GetWaveDataList();
		for (int i = 0, max1 = wevelist.Count; i < max1; i++)
		{
			AdvWaveData waveData = wevelist[i];
			for (int j = 0, max2 = waveData.EnemyTable.Length; j < max2; j++)
			{
				AdvWaveData.EnemyPutData pData = waveData.EnemyTable[j];
				AdvEnemyData enemy = SingletonMonoBehaviour<GameMain>.Instance.mAdvEnemysDataDict[pData.index];
				_encountList[(int)enemy.Element] = true;
			}
		}
		
		return _encountList;
	}
}

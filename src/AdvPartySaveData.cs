/*
 * Stores party layouts as rows of five character IDs in mPartyInfo, one row per party, with -1
 * marking an empty slot and mUsePartyIndex choosing the active row. Most methods read or edit one
 * row by index, but GetCharacterSetWhere, CheckPartyCharacter and the before-party snapshot work
 * on the active row. SetBeforeParty takes a snapshot and CheckPartyChange compares against it,
 * asking GameMain to save when the row differs. CheckPartyCharacter also saves, after resetting a
 * row that holds an ID missing from the player's character dictionary.
 */
using UnityEngine;

public class AdvPartySaveData
{
    private const int PARTY_SETNUM = 5;

    //使用中の配置
    public int mUsePartyIndex;
	public int mPartyNumMax;
    //配置一覧セーブデータ
    public int[,] mPartyInfo;

    //最後にメインメニューに出た時の配置
    private int[] mBeforeParty = new int[PARTY_SETNUM];

    public AdvPartySaveData()
    {
        mUsePartyIndex = 0;
        mPartyNumMax = 1;

        // The constructor makes room for one party row and fills it with -1.
        mPartyInfo = new int[mPartyNumMax, PARTY_SETNUM];
        for(int index = 0; index < mPartyNumMax; index++)	
        {
            for(int num = 0; num < 5; num++)
            {
                mPartyInfo[index, num] = -1;
            }
        }
    }


    //初期化
    public void InitParty()
    {
        // Resets the active row to empty slots, with the value 1 in the centre slot.
        SetPartyInfo(mUsePartyIndex, new[] { -1, -1, 1, -1, -1 });
    }


    //ソート
    public void PartySort(int index)
    {
        // Packs a row's filled slots toward the centre, filling them in the order 2, 1, 3, 0, 4;
        // for example {5, -1, -1, 7, 9} becomes {-1, 7, 5, 9, -1}.
        int[] numList = CreateNewPartyArray();
        for(int i = 0; i < PARTY_SETNUM; i++)
        {
            if(mPartyInfo[index, i] != -1)
            {
                if(numList[2] == -1)
                {
                    numList[2] = mPartyInfo[index, i];
                }
                else if(numList[1] == -1)								
                {
                    numList[1] = mPartyInfo[index, i];
                }
                else if(numList[3] == -1)						
                {
                    numList[3] = mPartyInfo[index, i];						
                }
                else if(numList[0] == -1)			
                {
                    numList[0] = mPartyInfo[index, i];
                }
                else if(numList[4] == -1)
                {
                    numList[4] = mPartyInfo[index, i];
                }
            }	
        }


        SetPartyInfo(index, numList);
    }

    //配置取得
    public int[] GetPartyInfo(int index)
    {
        // Returns a new array, so changes to the result do not touch mPartyInfo.
        int[] numList = new int[PARTY_SETNUM];

        for(int num = 0; num < PARTY_SETNUM; num++)
        {
            numList[num] = mPartyInfo[index, num];
        }

        return numList;
    }

    //突っ込まれたキャラの編成チェック
    public bool IsSetParty(int index, int characterId)
    {
        bool chack = false;
        for(int num = 0; num < PARTY_SETNUM; num++)
        {
            if(mPartyInfo[index, num] == characterId)
            {
                chack = true;
                break;
            }
        }
        return chack;
    }

    //突っ込まれたキャラがパーティ内のどれかに使われているか
    public bool IsSetSomeParty(int characterId)
    {
        bool chack = false;
        for(int index = 0; index < mPartyNumMax; index++)
        {
            for(int num = 0; num < PARTY_SETNUM; num++)
            {
                if(mPartyInfo[index, num] == characterId)
                {
                    chack = true;
                    break;
                }
            }
            if(chack)
            {
                break;
            }
        }

        return chack;
    }

    //何位置にいるか取得
    public int GetCharacterSetWhere(int characterId)
    {		
        // Returns the slot index in the active row, or -1 when the ID is not placed.
        int rank = -1;
        for(int num = 0; num < PARTY_SETNUM; num++)
        {
            if(mPartyInfo[mUsePartyIndex, num] == characterId)
            {
                rank = num;	
                break;
            }
        }
        return rank;
    }

    //配置変更
    public void SetPartyInfo(int index, int[] memberNum)
    {
        for(var i = 0; i < PARTY_SETNUM; i++)
        {
            mPartyInfo[index, i] = memberNum[i];	
        }
    }

    //指定配置削除
    public void ReleaseIndex(int index, int characterId)
    {
        // Clears only the first matching slot.
        for(var i = 0; i < PARTY_SETNUM; i++)
        {
            if(mPartyInfo[index, i] == characterId)
            {
                mPartyInfo[index, i] = -1;	
                break;
            }
        }
    }

	public void CheckPartyCharacter()
	{
		for (int i = 0; i < PARTY_SETNUM; i++)
		{
			int characterId = mPartyInfo[mUsePartyIndex, i];
			if (characterId != -1 && 
				!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AdvSaveData.CharacterDictionary.ContainsKey(characterId))
			{
				// One missing ID resets the whole active row and saves once, then stops scanning.
				SetPartyInfo(mUsePartyIndex, new int[] { -1, -1, 1, -1, -1 });
				SingletonMonoBehaviour<GameMain>.Instance.SaveAdvData(false, false, false);
				break;
			}
		}
	}

    public void SerializeToBinary(JALTAROBinaryWriter data)
    {
        data.WriteInt(mUsePartyIndex);
		data.WriteInt(mPartyNumMax);
		for (int i = 0; i < mPartyNumMax; i++)
		{
			for (int j = 0; j < PARTY_SETNUM; j++)
			{
		        data.WriteInt(mPartyInfo[i,j]);
			}
		}
    }
	
	public void DeserializeFromBinary(JALTAROBinaryReader data)
    {
        mUsePartyIndex = data.ReadInt();
		mPartyNumMax = data.ReadInt();
		// Reads the row count, then that many rows of five into the existing array, in the order
		// SerializeToBinary writes them.
		for (int i = 0; i < mPartyNumMax; i++)
		{
			for (int j = 0; j < PARTY_SETNUM; j++)
			{
		        mPartyInfo[i, j] = data.ReadInt();
			}
		}
    }
	
	public void SetBeforeParty()
	{
		mBeforeParty = GetPartyInfo(mUsePartyIndex);
	}
	
	public void CheckPartyChange()
	{
		int[] nowParty = GetPartyInfo(mUsePartyIndex);
		for (int i = 0; i < PARTY_SETNUM; i++)
		{
			if (nowParty[i] != mBeforeParty[i])
			{
				// The current row becomes the new snapshot, so the next call saves only on a
				// further change.
				mBeforeParty = nowParty;
				SingletonMonoBehaviour<GameMain>.Instance.SaveAdvData(false, false, false);
				break;
			}
		}
	}

	private int[] CreateNewPartyArray()
	{
		int[] numList = new int[PARTY_SETNUM];
		for (int j = 0; j < numList.Length; ++j)
			numList [j] = -1;
		return numList;
	}
}

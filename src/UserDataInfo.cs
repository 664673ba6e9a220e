/*
 * Keeps per-install user data, an auth key and an info record, in two encrypted files, and a
 * lazily created shared instance. Load reads the key before the info: a missing key file yields a
 * new GUID key that is saved at once, and a missing or unreadable info file is rebuilt by
 * CreateInfo. Each load sets a DATA_STATE flag. IsInstalled, IsNeedInheriting and IsDataDameged
 * combine mAuthKeyState with mDataState and mAdvDataState, which this class reads but never
 * assigns. Saving swallows every exception, so a failed write leaves no trace.
 */
using System.Collections.Generic;

public class UserDataInfo
{
    string mAuthKey;
    /// <summary>
    /// Second copy of the key, stored beside it; loading accepts the key only when both copies
    /// match.
    /// </summary>
    string mAuthKeyConf;
    public short mVersion;
    public short mAppVersion;
    public int mTransferStep;
    public bool mShowInheriting;
    public bool mShowPassword;
    public int mResetReason;
    /// <summary>
    /// Series to int value, saved as a short key and an int; read back only from files whose
    /// version is 1230 or more.
    /// </summary>
    public Dictionary<Def.SERIES, int> ShowCharacterInfoDialogDate = new Dictionary<Def.SERIES, int>();

    public enum DATA_STATE
    {
        NONE = 0,		// > 未作成
        LOAD_ERROR,		// > 読み込みに失敗
        LOADED,			// > 読み込み完了
    }

    public DATA_STATE mAuthKeyState;
    public DATA_STATE mDataState;
    public DATA_STATE mAdvDataState;
    public DATA_STATE mBackupDataState;
    public DATA_STATE mBackupAdvDataState;

    private static UserDataInfo mInstance = null;
    public static UserDataInfo Instance
    {
        get
        {
            if(mInstance == null)
            {
                // The constructor loads nothing, so Load must run before the fields hold saved
                // values.
                mInstance = new UserDataInfo();
            }
            return mInstance;
        }
    }

    public string AuthKey
    {
        get
        {
            return mAuthKey;
        }
    }

    public short mAndroidOVersion {
        get{
            // Threshold compared with the player's AppVersion and the adv save version in
            // IsNeedInheriting and CreateInfo.
            return 1190;
        }
    }

    public UserDataInfo()
    {
    }

    public void Load()
    {
        LoadAuthKey();
        LoadInfo();
    }

    /// <summary>
    /// The info file is always written; the key file only when asked.
    /// </summary>
    public void Save(bool isAuthKeySave = false)
    {
        if(isAuthKeySave) {
            SaveAuthKey();
        }
        SaveInfo();
    }

    /// <summary>
    /// With isSave false the new key lives only in memory until a later SaveAuthKey.
    /// </summary>
    public void ReCreateAuthKey(bool isSave = true)
    {
        CreateAuthKey();
        if(isSave)
        {
            SaveAuthKey();
        }
    }

    public bool IsNeedInheriting()
    {
        bool ret = false;

        // A key in LOAD_ERROR always needs inheriting. For NONE or LOADED, any data or adv state
        // of NONE or LOAD_ERROR does too. If both are LOADED and the key is NONE, a saved version
        // at or above 1190 decides: AppVersion 1200 gives true, while 1100 with an adv version of
        // 1100 gives false.
        switch(mAuthKeyState)
        {
        case DATA_STATE.NONE:
        case DATA_STATE.LOADED:
            if(mDataState == DATA_STATE.NONE
            || mDataState == DATA_STATE.LOAD_ERROR
            || mAdvDataState == DATA_STATE.NONE
            || mAdvDataState == DATA_STATE.LOAD_ERROR)
            {
                ret = true;
            }
            else if(mAuthKeyState == DATA_STATE.NONE)
            {
                if (mDataState == DATA_STATE.LOADED && GameMain.Instance.mPlayer.Data.AppVersion >= mAndroidOVersion) {
                    ret = true;
                }
                if(mAdvDataState == DATA_STATE.LOADED && GameMain.Instance.mPlayer.AdvSaveData.mAdvSaveVersion >= mAndroidOVersion)
                {
                    ret = true;
                }
            }
            break;
        case DATA_STATE.LOAD_ERROR:
            ret = true;
            break;
        }
        return ret;
    }

    public bool IsInstalled()
    {
        bool ret = false;

        // True only when all three states are NONE, that is nothing was found on disk.
        if(mAuthKeyState == DATA_STATE.NONE
        && mDataState == DATA_STATE.NONE
        && mAdvDataState == DATA_STATE.NONE)
        {
            ret = true;
        }

        return ret;
    }

    public bool IsDataDameged()
    {
        bool ret = false;

        // Example: key LOADED and data LOAD_ERROR give not installed and needs inheriting, so
        // damaged.
        if(!IsInstalled() && IsNeedInheriting())
        {
            ret = true;
        }

        return ret;
    }

    void CreateAuthKey()
    {
        System.Guid g = System.Guid.NewGuid();
        // The D format gives 32 hex digits and 4 hyphens, 36 characters, which matches the length
        // check in LoadAuthKey.
        mAuthKey = g.ToString("D");
        mAuthKeyConf = mAuthKey;
    }


    void CreateInfo()
    {
        mVersion = 1290;
        mAppVersion = 1290;
        mTransferStep = 0;

        // バージョンアップ検出できない場合
        if(GameMain.Instance.mPlayer.Data.AppVersion < mAndroidOVersion)
        {
            // The earlier step comes from PlayerPrefs key TransferStep, with 0 when absent.
            GameStateTransfer.STEP beforStep = (GameStateTransfer.STEP)UnityEngine.PlayerPrefs.GetInt("TransferStep", 0);
            mTransferStep = (int)beforStep;
        }

        mShowInheriting = false;
        mShowPassword = false;

        if(GameMain.Instance.mPlayer.Data.AppVersion < mAndroidOVersion)
        {
            mShowPassword = true;
        }

        // Starts at -1; it is saved and loaded but never changed in this class.
        mResetReason = -1;
    }

    void LoadAuthKey()
    {
        string fileName = Constants.AUTHKEY_FILE;
        string path = System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), fileName);

        if(System.IO.File.Exists(path))
        {
            // Set before reading, so an exception or a failed check leaves LOAD_ERROR; a present
            // but broken file is not replaced, because a new key is made only on NONE.
            mAuthKeyState = DATA_STATE.LOAD_ERROR;
            // 存在したので読み込んでみる
            try {
                using(JALTAROBinaryReader data = new JALTAROEncryptDataReader(path))
                {
                    DeserializeAuthKey(data);

                    // 異常検査
                    if(System.String.IsNullOrEmpty(mAuthKey) == false
                    && mAuthKey.Length == 36
                    && mAuthKey == mAuthKeyConf)
                    {
                        mAuthKeyState = DATA_STATE.LOADED;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        else
        {
            mAuthKeyState = DATA_STATE.NONE;
        }
        
        // もし未保存なら新規作成
        if(mAuthKeyState == DATA_STATE.NONE)
        {
            CreateAuthKey();
            SaveAuthKey();
        }
    }

    void LoadInfo()
    {
        string fileName = Constants.UDINFO_FILE;
        string path = System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), fileName);
        bool succeeded = false;
        if(System.IO.File.Exists(path))
        {
            // 存在したので読み込んでみる
            try {
                using (JALTAROBinaryReader data = new JALTAROEncryptDataReader(path))
                {
                    DeserializeInfo(data);
                    // Set only after DeserializeInfo returns; any exception skips it and
                    // CreateInfo runs.
                    succeeded = true;
                }
            }
            catch (System.Exception)
            {
            }
        }
        
        // もし未保存or異常なら新規作成
        if(succeeded == false)
        {
            CreateInfo();
        }
    }

    void SaveAuthKey()
    {
        try {
            string fileName = Constants.AUTHKEY_FILE;
            using (JALTAROEncryptDataWriter data = new JALTAROEncryptDataWriter(fileName))
            {
                SerializeAuthKey(data);
                // Errors here are swallowed, so callers cannot tell that the file was not written.
                data.Close();
            }
        }
        catch (System.Exception)
        {
        }
    }

    void SaveInfo()
    {
        try {
            string fileName = Constants.UDINFO_FILE;
            using (JALTAROEncryptDataWriter data = new JALTAROEncryptDataWriter(fileName))
            {
                SerializeInfo(data);
                data.Close();
            }
        }
        catch (System.Exception)
        {
        }
    }

    void SerializeAuthKey(JALTAROBinaryWriter data)
    {
        data.WriteUTF(mAuthKey, false);
        data.WriteUTF(mAuthKeyConf, false);
    }

    void SerializeInfo(JALTAROBinaryWriter data)
    {
        // Both versions are written as 1290 whatever was loaded, so a reload always takes the 1230
        // branch and reads the dictionary.
        data.WriteShort(1290);
        data.WriteShort(1290);
        data.WriteInt(mTransferStep);
        data.WriteBool(mShowInheriting);
        data.WriteBool(mShowPassword);
        data.WriteInt(mResetReason);
        // Count and keys are narrowed to short; the reader expects the same widths in the same
        // order.
        data.WriteShort((short)ShowCharacterInfoDialogDate.Count);

        List<Def.SERIES> keyList = new List<Def.SERIES>(ShowCharacterInfoDialogDate.Keys);

        for (int i = 0; i < keyList.Count; i++)
        {
            Def.SERIES key = keyList[i];
            data.WriteShort((short)key);
            data.WriteInt(ShowCharacterInfoDialogDate[key]);
        }
    }

    void DeserializeAuthKey(JALTAROBinaryReader data)
    {
        mAuthKey = data.ReadUTF(false);
        mAuthKeyConf = data.ReadUTF(false);
    }

    void DeserializeInfo(JALTAROBinaryReader data)
    {
        mVersion = data.ReadShort();
        mAppVersion = data.ReadShort();
        mTransferStep = data.ReadInt();
        mShowInheriting = data.ReadBool();
        mShowPassword = data.ReadBool();
        mResetReason = data.ReadInt();
        // 古いバージョンではShowCharacterInfoDialogDateを保存していないので読み込まない
        if (mVersion >= 1230)
        {
            var dataCount = data.ReadShort();

            for (int i = 0; i < dataCount; i++)
            {
                var key = (Def.SERIES)data.ReadShort();
                var val = data.ReadInt();

                // A repeated key keeps its first value, and entries already in memory are not
                // overwritten by a reload.
                if (!ShowCharacterInfoDialogDate.ContainsKey(key))
                    ShowCharacterInfoDialogDate.Add(key, val);
            }
        }
    }

}

/*
 * Buffers timestamped log lines in memory and appends them to a per-session .cmblog file in a
 * "log" folder under JALTAROUnity.getDataPath(), flushing about every three seconds from Update or
 * on demand through Dump. Init must run before the first flush, because it builds mFilename from
 * the current date and time. Entry adds lines to mLogPool, or to mLogPoolTemp while mIsWriting is
 * set. WriteToFile drains mLogPool and then moves any temp entries back into it. Start removes
 * older .cmblog files from the folder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;


public class JALTAROLogManager : MonoBehaviour
{
    //ファイル出力は3秒に1回
    const float NEXT_WRITE_TIME = 3.0f;
    //ファイルに書き出し中フラグ
    bool mIsWriting = false;
    //次の書き込み時間
    float mNextWriteTime = 0.0f;
    //プールしてるリスト
    List<LogEntity> mLogPool = new List<LogEntity>();
    //ファイルに書き出し中に使用されるプール
    List<LogEntity> mLogPoolTemp = new List<LogEntity>();
    //ファイル名
    string mFilename;

    /// <summary>
    /// At startup, deletes every .cmblog file whose last access time is at least keepDays (one) day
    /// before now, as measured by DateTimeUtil.BetweenDays.
    /// </summary>
    void Start()
    {
        string dir = GetDirectory();
        //保持する日数
        int keepDays = 1;
        DateTime now = DateTime.Now;
        //フォルダ内のファイルを総なめにして更新日時を見て古けりゃ削除
        string[] files = Directory.GetFiles(dir, "*.cmblog");
        if (files.Length == 0)
        {
            return;
        }
        for (int i = 0; i < files.Length; i++)
        {
            string file = files[i];
            FileInfo fileInfo = new FileInfo(file);
            long diffDay = DateTimeUtil.BetweenDays(fileInfo.LastAccessTime, now);
            if (diffDay >= keepDays)
            {
                File.Delete(file);
            }
        }
    }

    /// <summary>
    /// mNextWriteTime starts at 0, so the first frame already drops below zero and flushes; after
    /// that the countdown restarts from 3 seconds.
    /// </summary>
    void Update()
    {
        mNextWriteTime -= Time.deltaTime;
        // ファイル出力するかどうかの判定
        if (mNextWriteTime < 0)
        {
            WriteToFile();
            mNextWriteTime = NEXT_WRITE_TIME;
        }
        //テンポラリにデータが残っていた場合は書き込みを行う
        if (!mIsWriting && mLogPoolTemp.Count > 0)
        {
            // Entries added while a write was in progress are moved into the main pool here once
            // the flag is clear.
            FromTempPool();
        }
    }

    /// <summary>
    /// Forces an immediate flush without resetting the countdown.
    /// </summary>
    public void Dump()
    {
        WriteToFile();
    }

    /// <summary>
    /// Creates the folder if it is missing and returns it with a trailing slash, so a filename can
    /// be appended directly.
    /// </summary>
    string GetDirectory()
    {
        string path = JALTAROUnity.getDataPath() + "/log/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    /// <summary>
    /// Does nothing when the pool is empty. Otherwise it writes one line per entry in pool order
    /// and appends in UTF-8, so each flush in a session adds to the same file.
    /// </summary>
    void WriteToFile()
    {
        if (mLogPool.Count == 0)
        {
            return;
        }
        //ファイルに書き込み中
        mIsWriting = true;
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < mLogPool.Count; i++)
        {
            builder.AppendLine(mLogPool[i].GetEntry());
        }

        // The path depends on mFilename, which is only set by Init.
        FileStream fs = new FileStream(
            this.GetDirectory() + this.mFilename,
            FileMode.Append,
            FileAccess.Write
        );
        StreamWriter writer = new StreamWriter(fs, Encoding.UTF8);
        try
        {
            writer.Write(builder.ToString());
        }
        catch
        {
        }
        finally
        {
            // Closing the writer also closes fs; any exception thrown by Write is discarded.
            writer.Close();
        }
        //プールをクリア
        while (mLogPool.Count > 0)
        {
            mLogPool.RemoveAt(0);
        }
		//Removeで中身無くなってるはずだけど、Sortでexception吐くことがあるので、
		//Clearしといておく。
		mLogPool.Clear();
        // Moves entries buffered during the write into the now-empty main pool before Entry is
        // allowed to use it again.
        FromTempPool();
        mIsWriting = false;
    }

    /// <summary>
    /// Returns the millisecond difference cast to int, which is negative when a is earlier than b.
    /// </summary>
    int CompareEntity(LogEntity a, LogEntity b)
    {
        return (int)(a.TimeStamp - b.TimeStamp);
    }

    /// <summary>
    /// テンポラリに堪った増えたエンティティを
    /// 基本プールに移動させます
    /// </summary>
    void FromTempPool()
    {
        mLogPool.AddRange(mLogPoolTemp);
        while (mLogPoolTemp.Count > 0)
        {
            mLogPoolTemp.RemoveAt(0);
        }
    }

    /// <summary>
    /// The name is "&lt;addname&gt;_&lt;yyyyMMdd&gt;_&lt;HHmm&gt;.cmblog", and the leading part and
    /// its underscore are dropped when a_addname is null or empty.
    /// </summary>
    public void Init(string a_addname = "")
    {
        DateTime dt = System.DateTime.Now;
        string date = dt.ToString("yyyyMMdd");
        string time = dt.ToString("HHmm");
        string addname = string.Empty;
        if (!string.IsNullOrEmpty(a_addname))
        {
            addname = a_addname + "_";
        }

        mFilename = string.Format("{0}{1}_{2}.cmblog",addname, date, time);

        GetDirectory();
    }

    public class LogEntity
    {
        public string Prefix { get; private set; }
        public long TimeStamp { get; private set; }
        public string Text { get; private set; }
        public LogEntity(string a_text, string a_prefix)
        {
            DateTime dt = System.DateTime.Now;
            int milliSeconds = dt.Millisecond % 1000;
            long unixTime = (long)DateTimeUtil.DateTimeToUnixTimeStamp(dt,true);
            // Packs Unix seconds and milliseconds into one long; for example, 100 s and 250 ms
            // give 100250.
            this.TimeStamp = (unixTime * 1000) + milliSeconds;
            this.Text = a_text;
            this.Prefix = a_prefix;
        }

        public string GetEntry()
        {
            // Reverses the packing: 100250 / 1000 = 100 s, and 100250 % 1000 adds back 250 ms.
            long unixTime = this.TimeStamp / 1000;
            DateTime dt = DateTimeUtil.UnixTimeStampToDateTime(unixTime,true);
            dt = dt.AddMilliseconds(this.TimeStamp % 1000);
            // Prefix and text are joined with no separator between them.
            return string.Format("[{0}] {1}{2}", dt.ToString("yyyy/MM/dd HH:mm:ss.fff"), this.Prefix, this.Text);
        }
    }

    public void Entry(string a_text, string a_prefix = null)
    {
        // Null or empty text is ignored, and a null prefix is stored as an empty string.
        if (string.IsNullOrEmpty(a_text))
        {
            return;
        }
        string prefix = string.Empty;
        if (!string.IsNullOrEmpty(a_prefix))
        {
            prefix = a_prefix;
        }
        LogEntity entity = new LogEntity(a_text, prefix);
        if (mIsWriting)
        {
            mLogPoolTemp.Add(entity);
        }
        else
        {
            mLogPool.Add(entity);
        }
    }

}

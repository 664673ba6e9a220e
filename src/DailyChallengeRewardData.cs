using UnityEngine;

#region ' DailyChallengeReward '
/// <summary>
/// タイトル: ディリーチャレンジ結果報酬マスタデータ
/// ファイル: DailyChallengeRewardListSetting.nas
/// 出力日時: 2015/10/07 17:09:15
/// </summary>
public class DailyChallengeRewardData
{
    public int ID { get; set; }
    /// <summary>
    /// Nullable, so readers must check HasValue before use, since an entry may carry no accessory
    /// reward.
    /// </summary>
    public int? AccessoryID { get; set; }

    /// <summary>
    /// DailyChallengeRewardData構造体をバイナリからデシリアライズ
    /// </summary>
    /// <param name="reader">対象のバイナリデータをBinaryReaderにしたもの</param>
    public void Deserialize(JALTAROBinaryReader reader)
    {
    }

    /// <summary>
    /// DailyChallengeRewardData構造体をマスタデータクラスにシリアライズ
    /// </summary>
    /// <param name="data">対象となるマスタデータクラス</param>
    public void Serialize(ref DailyChallengeRewardListSetting data)
    {
    }
}
#endregion

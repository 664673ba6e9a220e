/*
 * Holds a character ID and its skill level as plain properties.
 */
using UnityEngine;

public class AdvMyCharaData
{

    //キャラのID
    public int mCharaID{ get; set; }

    //キャラのスキルレベル
    public int mSkillLevel{ get; set; }





}

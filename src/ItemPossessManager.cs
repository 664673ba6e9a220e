/*
 * Reports the player's item, adventure-resource and booster counts to the server when the app is
 * paused, destroyed or quit. The Instance getter finds the component on the "Network" GameObject
 * the first time it is needed and caches it. SendItemPossessionCount reads values from the
 * GameMain player through three fixed ID tables and turns each table into a comma-joined string.
 * It adds level data from ServerCram and sends everything in one ServerCram.ItemPossessionNumber
 * call. The mIsTerminating flag lets OnDestroy and OnApplicationQuit send only once between them,
 * while every pause sends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPossessManager : MonoBehaviour
{
private static object mInstanceLock = new object ();
private static ItemPossessManager mInstance = null;
    public static ItemPossessManager Instance {
        get
        {
            // The lock makes concurrent first calls do the lookup one at a time. If "Network" is
            // missing or has no ItemPossessManager, null is returned, nothing is cached, and the
            // next call searches again.
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    GameObject instance = GameObject.Find ("Network");
                    if (instance) {
                        mInstance = (ItemPossessManager)instance.GetComponent (typeof(ItemPossessManager));
                    }
                }
                return mInstance;
            }
        }
    }

    void OnApplicationPause (bool pause)
    {
        // Only the pause transition sends; resuming (pause == false) does nothing.
        if (pause) {
            SendItemPossessionCount ();
        }		
    }

    /// <summary>
    /// OnDestroy and OnApplicationQuit share this flag, so whichever runs first sends and the other
    /// returns early. Pauses do not check or set it.
    /// </summary>
    private bool mIsTerminating; 

    void OnDestroy ()
    {
        if (mIsTerminating) {
            return;
        }
        mIsTerminating = true;

        SendItemPossessionCount ();		
    }

    void OnApplicationQuit ()
    {
        if (mIsTerminating) {
            return;
        }
        mIsTerminating = true;

        SendItemPossessionCount ();
    }


    public void SendItemPossessionCount ()
    {	
        // The joined strings carry no IDs, so a value is identified only by its position, which
        // follows the order of its table. Reordering or inserting table entries changes what each
        // position means.
        List<string> itemCountList = new List<string>(); 
        List<string> consumeConutList = new List<string>(); 
        List<string> boosterCountList = new List<string>(); 
        // Filled through a ref argument by GetAdvSaveDataInfo and sent as the last argument.
        string levelArrayString = string.Empty; 

        Def.CONSUME_ID[] idTable = new Def.CONSUME_ID[]{
            Def.CONSUME_ID.HEART,
            Def.CONSUME_ID.ROADBLOCK_TICKET,
            Def.CONSUME_ID.ROADBLOCK_KEY,
            Def.CONSUME_ID.HEART_PIECE,
            Def.CONSUME_ID.GROWUP,
            Def.CONSUME_ID.GROWUP_PIECE,
            Def.CONSUME_ID.TROPHY,

            Def.CONSUME_ID.ROADBLOCK_KEY_R,
            Def.CONSUME_ID.ROADBLOCK_KEY_S,
            Def.CONSUME_ID.ROADBLOCK_KEY_SS,

            Def.CONSUME_ID.ROADBLOCK_KEY_STARS,
            Def.CONSUME_ID.OLDEVENT_KEY,
            Def.CONSUME_ID.ROADBLOCK_KEY_GF00,
        };

        Def.ADV_CONSUME_ID[] advConsumeIdTable = new Def.ADV_CONSUME_ID[] {
            Def.ADV_CONSUME_ID.NONE,
            Def.ADV_CONSUME_ID.POWER_P,
            Def.ADV_CONSUME_ID.SKILL_LEVELUP,

            Def.ADV_CONSUME_ID.GASYA_TICKET_NORMAL,
            Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM,
            Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM_SUB
        };

        Def.BOOSTER_KIND[] boosterKindTable = new Def.BOOSTER_KIND[]{	
            Def.BOOSTER_KIND.WAVE_BOMB,
            Def.BOOSTER_KIND.TAP_BOMB2,
            Def.BOOSTER_KIND.RAINBOW,
            Def.BOOSTER_KIND.ADD_SCORE,
            Def.BOOSTER_KIND.SKILL_CHARGE,
            Def.BOOSTER_KIND.SELECT_ONE,
            Def.BOOSTER_KIND.SELECT_COLLECT,
            Def.BOOSTER_KIND.COLOR_CRUSH,
            Def.BOOSTER_KIND.BLOCK_CRUSH,
            Def.BOOSTER_KIND.MUGEN_HEART15,
            Def.BOOSTER_KIND.MUGEN_HEART30,
            Def.BOOSTER_KIND.MUGEN_HEART60,
            Def.BOOSTER_KIND.PAIR_MAKER,
            Def.BOOSTER_KIND.ALL_CRUSH,
        };

        // gm and gm.mPlayer are dereferenced below without a null check.
        GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;

        for (int idCnt = 0; idCnt < idTable.Length; idCnt ++) {
            Def.CONSUME_ID id = idTable [idCnt];
            
            // Hearts come from LifeCount instead of the item store that every other entry reads.
            if (id == Def.CONSUME_ID.HEART) {
                itemCountList.Add (gm.mPlayer.LifeCount.ToString ());
            } else {
                int item_cnt = gm.mPlayer.GetItemCount (Def.ITEM_CATEGORY.CONSUME, (int)id);
                itemCountList.Add (item_cnt.ToString ());  
            }                 
        }
        
        for (int idCnt = 0; idCnt < advConsumeIdTable.Length; idCnt ++) {
            Def.ADV_CONSUME_ID id = advConsumeIdTable [idCnt];
                        
            // Every entry in advConsumeIdTable has a case here, so six values are added. An ID
            // without a case would add nothing and shift every later position.
            switch (id) {
            case Def.ADV_CONSUME_ID.NONE:
                // The NONE slot carries adventure stamina.
                consumeConutList.Add (gm.mPlayer.AdvStamina.ToString ());
                break;
                
            case Def.ADV_CONSUME_ID.GASYA_TICKET_NORMAL:
                consumeConutList.Add (gm.mPlayer.AdvSaveData.mGachaTicket_Normal.ToString ());
                break;
                
            case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM:
                consumeConutList.Add (gm.mPlayer.AdvSaveData.mGachaTicket_Premium.ToString ());
                break;
                
            case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM_SUB:
                consumeConutList.Add (gm.mPlayer.AdvSaveData.mGachaTicket_PremiumAuxiliary.ToString ());
                break;
                
            case Def.ADV_CONSUME_ID.POWER_P:
                consumeConutList.Add (gm.mPlayer.AdvSaveData.mChargeExp.ToString ());
                break;
                
            case Def.ADV_CONSUME_ID.SKILL_LEVELUP:
                consumeConutList.Add (gm.mPlayer.AdvSaveData.mSkillLvUpItemNum.ToString ());
                break;
            }
        }

        for (int tmpboosterIdCnt = 0; tmpboosterIdCnt < boosterKindTable.Length; tmpboosterIdCnt ++) {
            
            int spCount = 0;
            
            // The three unlimited-heart kinds are reported as 0 or 1 rather than as stock. A kind
            // gets 1 only when mMugenHeart, cast to int, is at least 3 and mUseMugenHeartSetTime
            // equals that kind's entry in MugenHeartLimitTimeData. For example, with mMugenHeart
            // at 3 and the set time matching MUGEN_HEART30's limit, that slot gets "1" and
            // MUGEN_HEART15's gets "0".
            switch (boosterKindTable[tmpboosterIdCnt]) {
            case Def.BOOSTER_KIND.MUGEN_HEART15:
                if ((int)gm.mPlayer.Data.mMugenHeart >= 3 && 
                                    gm.mPlayer.Data.mUseMugenHeartSetTime == Def.MugenHeartLimitTimeData[Def.BOOSTER_KIND.MUGEN_HEART15]) {
                    spCount = 1;
                }
                break;
            case Def.BOOSTER_KIND.MUGEN_HEART30:
                if ((int)gm.mPlayer.Data.mMugenHeart >= 3 && 
                                        gm.mPlayer.Data.mUseMugenHeartSetTime == Def.MugenHeartLimitTimeData[Def.BOOSTER_KIND.MUGEN_HEART30]) {
                    spCount = 1;
                }
                break;
            case Def.BOOSTER_KIND.MUGEN_HEART60:
                if ((int)gm.mPlayer.Data.mMugenHeart >= 3 && 
                                        gm.mPlayer.Data.mUseMugenHeartSetTime == Def.MugenHeartLimitTimeData[Def.BOOSTER_KIND.MUGEN_HEART60]) {
                    spCount = 1;
                }
                break;
            default:
                // Every other booster reports its held count from GetBoosterNum.
                spCount = gm.mPlayer.GetBoosterNum(boosterKindTable[tmpboosterIdCnt]);
                break;
            }            
            
            boosterCountList.Add (spCount.ToString ());
        }

        int seasonEventSPSMaxLevel = 0;
        int seasonCoinEventReceiveNum = 0;
        int seasonCoinEventExchangeNum = 0;
        int seasonCoinEventExchangeMaxNum = 0;
        
        // Writes five values through ref arguments; of these, only levelArrayString is used below.
        ServerCram.GetAdvSaveDataInfo(gm.mPlayer, gm.mPlayer.AdvSaveData, ref seasonEventSPSMaxLevel, ref levelArrayString, ref seasonCoinEventReceiveNum, ref seasonCoinEventExchangeNum, ref seasonCoinEventExchangeMaxNum );

        // Sends 13 item values, 6 adventure values and 14 booster values as three comma-separated
        // strings, for example "5,0,2,…", followed by the two level strings.
        ServerCram.ItemPossessionNumber (string.Join ( ",", itemCountList.ToArray()), string.Join ( ",", consumeConutList.ToArray()), string.Join ( ",", boosterCountList.ToArray()), ServerCram.GetLevelArrayString( gm.mPlayer ), levelArrayString );
    }
}

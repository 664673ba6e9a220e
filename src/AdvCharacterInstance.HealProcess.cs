/*
 * Heals the party's shared HP pool when a character's skill fires, then shows recovery feedback on
 * the HP bar. The skill's effective type decides which of four skill parameters holds the heal
 * amount, and whether that amount is a flat number or a percentage of the total maximum HP. Each
 * parameter is looked up by the character's rarity and skill level. After AddHp is called, the
 * method shows a recovery number above the HP frame, plays a heal sound and spawns a row of
 * one-shot particles across the HP bar, with the row's width set by screen orientation. Skill
 * types that do not heal return false with no HP change.
 */
using UnityEngine;

public partial class AdvCharacterInstance : AdvCharacterBaseInstance
{
    private bool HealProcess(AdvSkillAnimeData.SkillAnimeCase a_animecase)
    {
        // This is stored before the type check, so it is set even when the method then returns
        // false for a skill type that does not heal.
        this.mCurrentAnimeCase = a_animecase;

        // Calculate the amount to heal
        AdvSkillData.EFFECTIVETYPE type = character.skillData.EffectiveType;

        // Only the *_FIXED cases set this. Every other heal type is treated as a percentage of
        // totalMaxHP.
        bool isFixedValue = false;
        float floatAmount = 0;
        // A fixed type and its percentage counterpart read the same parameter index and differ
        // only in isFixedValue. For example, HEAL and HEAL_FIXED both read Param00.
        switch (type)
        {
            // Amount: Param00
            case AdvSkillData.EFFECTIVETYPE.HEAL_DROP_CHANGE_SKILLPIECE:
            case AdvSkillData.EFFECTIVETYPE.HEAL:
                floatAmount = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param01
            case AdvSkillData.EFFECTIVETYPE.ATTACK_HEAL:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_HEAL:
                floatAmount = character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param02
            case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL_HEAL:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL:
            case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL:
            case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL:
            case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL:
                floatAmount = character.skillData.GetParam02(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param03
            case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL:
            case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL:
            case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL:
                floatAmount = character.skillData.GetParam03(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param00 (Fixed value)
            case AdvSkillData.EFFECTIVETYPE.HEAL_FIXED_DROP_CHANGE_SKILLPIECE:
            case AdvSkillData.EFFECTIVETYPE.HEAL_FIXED:
                isFixedValue = true;
                floatAmount = character.skillData.GetParam00(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param01 (Fixed value)
            case AdvSkillData.EFFECTIVETYPE.ATTACK_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_ALL_HEAL_FIXED:
                isFixedValue = true;
                floatAmount = character.skillData.GetParam01(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param02 (Fixed value)
            case AdvSkillData.EFFECTIVETYPE.ATTACK_MUL_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ELEMENT_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.ATTACK_UP_ALL_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ELEMENT_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.DEFENSE_UP_ALL_HEAL_FIXED:
                isFixedValue = true;
                floatAmount = character.skillData.GetParam02(character.Data.Rarity, character.skillLevel);
                break;

            // Amount: Param03 (Fixed value)
            case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ELEMENT_HEAL_FIXED:
            case AdvSkillData.EFFECTIVETYPE.STATUS_ALL_UP_ALL_HEAL_FIXED:
                isFixedValue = true;
                floatAmount = character.skillData.GetParam03(character.Data.Rarity, character.skillLevel);
                break;

            // Any type not listed, including skills that do not heal, ends here. No HP is added,
            // no effect plays, and the caller receives false.
            default:
                return false;
        }

        // For percentage types, the product floatAmount * totalMaxHP is cast to int before the
        // integer division by 100, so both steps truncate. For example, 15 with totalMaxHP 2345
        // gives 35175, and 35175 / 100 gives 351. A negative or zero parameter passes straight
        // through to AddHp unchanged.
        int amount = 0;

        // Fixed value
        if (isFixedValue)
        {
            // The cast truncates toward zero, so a fixed parameter of 12.9 heals 12.
            amount = (int)floatAmount;
        }
        // Maximum HP * Amount
        else
        {
            // Calculate the amount to heal
            amount = (int)(floatAmount * this.mAdvCharacterManager.totalMaxHP) / 100;
        }

        // HP增加
        this.mAdvCharacterManager.AddHp(amount);

        // HPバー位置参照
        Vector3 worldPos;
        worldPos = this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.GetTotalHPWPos();

        {
            // 数値エフェクト表示
            AdvRecoverEffectNum.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, "RecoverEffectNum", new Vector3(0, 0, 0), this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPFrame.depth + 2, amount);

            // 回復SE
            SingletonMonoBehaviour<GameMain>.Instance.PlaySe("SE_GC_HEAL");

            // パーティクル表示
            ScreenOrientation orientation = Util.ScreenOrientation;
            // Particles are parented to mTotalHPBack and spaced 100 units apart on x around its
            // centre. Portrait spawns seven, from -300 to 300, and landscape spawns five, from
            // -200 to 200. Any other reported orientation spawns no particles, but the number
            // effect and sound above still play.
            if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
            {
                // The first vector argument is the x offset that spreads the burst along the HP
                // bar. The other two arguments are the same for every particle in both branches.
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(-300, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(-200, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(-100, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(0, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(100, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(200, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(300, 0, 0), new Vector3(0, 0, 0), Vector3.one);
            }
            else if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
            {
                // The landscape row is shorter, dropping the two outermost positions used in
                // portrait.
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(-200, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(-100, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(0, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(100, 0, 0), new Vector3(0, 0, 0), Vector3.one);
                PSOneShot.Make(this.mAdvPuzzleManager.mGameStatePuzzle.mPuzzleHud.mTotalHPBack, PSOneShot.KIND.RECOVER_NOUSE, new Vector3(200, 0, 0), new Vector3(0, 0, 0), Vector3.one);
            }
        }

        // Returning true tells the caller that HP was added and the feedback effects were started
        // for this anime case.
        return true;
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public partial class AdvCharacterInstance : AdvCharacterBaseInstance
{
    protected override void UD_Normal()
    {
        if (hide == true)
        {
            return;
        }

        switch (state)
        {
            case 0 << 16:
                MakeSkillTurnNum();
                state = (1 << 16) + (1 << 12);
                break;
            case 1 << 16:
                break;

            // 0.ジャンプ処理【１行動終了毎に呼び出される】
            case (1 << 16) + (1 << 12):
                if (moving == true)
                {
                    state = (2 << 20) + (0 << 12);
                    goto case (2 << 20) + (0 << 12);
                }

                int _per = AdvPuzzleUtil.CalChargePer(character.turnChargeCount, character.comboAdjust);
                if (_per > 0)
                {
                    // あげる
                    mAdjustY += (10.0f * GameMain.frameDeltaMul);
                    if (mAdjustY >= 30.0f)
                    {
                        mAdjustY = 30.0f;
                        mUDState = UDSTATE.UP;
                    }
                    else
                    {
                        mUDState = UDSTATE.MOVING;
                    }
                }
                else
                {
                    mAdjustY -= (10.0f * GameMain.frameDeltaMul);
                    if (mAdjustY <= 0.0f)
                    {
                        mAdjustY = 0.0f;
                        mUDState = UDSTATE.GROUND;
                    }
                    else
                    {
                        mUDState = UDSTATE.MOVING;
                    }
                }

                if (mUDState == UDSTATE.UP)
                {
                    if (oldChargePer < _per)
                    {
                        oldChargePer = _per;

                        if (_ypos <= (basePos.y + mAdjustY))
                        {
                            jumping = true;
                        }

                        int damage = AdvDamageUtil.GetBaseDamageValue(this.GetAtk(), _per);
                        UpdateChargePerNum(damage);
                    }

                    int recover = AdvPuzzleUtil.CalRecover(this.GetRecover(), character.turnRecoverChargeCount, character.comboAdjust);
                    if (oldRecover < recover)
                    {
                        oldRecover = recover;

                        if (v_posy <= 0.0f && _ypos <= (basePos.y + mAdjustY))
                        {
                            jumping = true;
                        }

                        UpdateRecoverNum(recover);
                    }

                    if (_ypos > (basePos.y + mAdjustY))
                    {
                        v_posy -= (2.0f * GameMain.frameDeltaMul);
                    }
                    else
                    {
                        if (v_posy < 0.0f) { v_posy = 0.0f; _ypos = basePos.y; }
                        if (v_posy == 0.0f) { jumping = false; }
                    }
                }
                else
                {
                    _ypos = basePos.y;
                }

                // 行動
                if (mUDState != UDSTATE.MOVING && jumping == false)
                {
                    // 死んだ
                    if (CheckDead() == true)
                    {
                        state = (15 << 20) + (0 << 12);
                        goto case (15 << 20) + (0 << 12);
                    }
                    else
                    if (this.recovering == true)
                    {
                        state = (3 << 16) + (0 << 12);
                        goto case (3 << 16) + (0 << 12);
                    }
                    else if (mAttackPlan != null)
                    {
                        state = (2 << 16) + (0 << 12);
                        goto case (2 << 16) + (0 << 12);
                    }
                    else if (mSkillTarget != null)
                    {
                        state = (1 << 20) + (0 << 12);
                        goto case (1 << 20) + (0 << 12);
                    }
                }
                break;

            // 1.攻撃処理【攻撃が決定していたら】
            case (2 << 16) + (0 << 12):
                {
                    EraseSkillAuraPS();
                    EraseSkillTurnNum();

                    v_pos = Vector3.zero;

                    TweenUtil.MoveBy(gameObject, new Vector3(0.0f, 50.0f, 0.0f), iTween.EaseType.easeOutQuad, iTween.LoopType.none, 0.2f, 0.0f, "OnTweenMoveFined");

                    moving = true;
                    state = (2 << 16) + (1 << 12);
                    goto case (2 << 16) + (1 << 12);
                }
            case (2 << 16) + (1 << 12):
                if (moving == false)
                {
                    mTime = 0.3f;

                    SetAttackEffect(mAttackPlan.mAttakTarget.gameObject, mAttackPlan.mDamage, mAttackPlan.mPer, mTime);
                    StartCoroutine(AttackEffectUpdate(0.23f, 0.0f, mAttackScaleList));

                    SingletonMonoBehaviour<GameMain>.Instance.PlaySe("SE_WAVE", -1, 0.2f, 0.0f);
                    EraseChargePerNum();
                    state = (2 << 16) + (2 << 12);
                    goto case (2 << 16) + (2 << 12);
                }
                else
                {
                    // ガクガク中
                    return;
                }
            case (2 << 16) + (2 << 12):
                mTime -= Time.deltaTime;
                if (mTime <= -0.15f)
                {
                    int _no = mPosIndex - 2;
                    mAttackPlan.mAttakTarget.HitDamage(mAttackPlan.mDamage, new Vector3((_no) * 50, UnityEngine.Random.Range(-30, 30), 0.0f));

                    character.turnChargeCount = 0;
                    character.comboAdjust = 0;

                    if (!mAdvPuzzleManager.mGameStatePuzzle.mUBAMaxDamage.ContainsKey(character.Data.ID))
                    {
                        mAdvPuzzleManager.mGameStatePuzzle.mUBAMaxDamage.Add(character.Data.ID, (int)mAttackPlan.mDamage.value);
                    }
                    else
                    {
                        int currentData = mAdvPuzzleManager.mGameStatePuzzle.mUBAMaxDamage[character.Data.ID];
                        if ((int)mAttackPlan.mDamage.value > currentData)
                        {
                            mAdvPuzzleManager.mGameStatePuzzle.mUBAMaxDamage[character.Data.ID] = (int)mAttackPlan.mDamage.value;
                        }
                    }

                    TweenUtil.MoveTo(gameObject, basePos, iTween.EaseType.easeOutQuad, iTween.LoopType.none, 0.2f, 0.0f, "OnTweenMoveFined");
                    moving = true;
                    state = (2 << 16) + (3 << 12);
                    goto case (2 << 16) + (3 << 12);
                }
                else
                {
                    // ガクガク中
                    return;
                }
            case (2 << 16) + (3 << 12):
                if (moving == false)
                {
                    EndAttack();
                    ResetJumpState();
                    state = (1 << 16) + (1 << 12);
                    goto case (1 << 16) + (1 << 12);
                }
                else
                {
                    // ガクガク中
                    return;
                }

            // 2.回復処理【回復が決定していたら】
            case (3 << 16) + (0 << 12):
                EraseRecoverNum();
                EraseSkillTurnNum();
                mTime = 0.0f;
                state = (3 << 16) + (1 << 12);
                goto case (3 << 16) + (1 << 12);
            case (3 << 16) + (1 << 12):
                mTime -= Time.deltaTime;
                if (mTime < 0.0f)
                {
                    recovering = false;
                    recoverafterwait = true;
                    state = (3 << 16) + (2 << 12);
                }
                else
                {
                    // 回復中
                    return;
                }
                break;
            case (3 << 16) + (2 << 12):
                if (recoverafterwait == false)
                {
                    ResetJumpState();
                    state = (1 << 16) + (1 << 12);
                    goto case (1 << 16) + (1 << 12);
                }
                else
                {
                    // 回復待ち中
                    return;
                }

            // 3.スキル処理【スキルが決定していたら】
            case (1 << 20) + (0 << 12):
                v_pos = Vector3.zero;

                TweenUtil.ScaleTo(gameObject, new Vector3(baseScale.x, 0.0f, 1.0f), iTween.EaseType.easeOutQuad, iTween.LoopType.none, 0.3f, "OnTweenMoveFined");

                EraseSkillTurnNum();

                GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;
                mCutinResources.Add(gm.AtlasManager_CharaFull.LoadRequest(character.Data.AtlasIdx));
                mCutinResources.Add(ResourceManager.LoadSsAnimationAsync(string.Format("ADVCHARA_CUTIN{0:D4}", character.Data.AtlasIdx)));

                state = (1 << 20) + (1 << 8);
                goto case (1 << 20) + (1 << 8);
            case (1 << 20) + (1 << 8):
                bool loaded = true;
                for (int i = 0; i < mCutinResources.Count; ++i)
                {
                    if (mCutinResources[i].LoadState != ResourceInstance.LOADSTATE.DONE)
                    {
                        loaded = false;
                        break;
                    }
                }

                if (loaded == false)
                {
                    return;
                }
                else
                {
                    GameMain gm2 = SingletonMonoBehaviour<GameMain>.Instance;
                    mCharaAtlas = gm2.AtlasManager_CharaFull.GetNewImageRef(character.Data.AtlasIdx);
                    state = (1 << 20) + (1 << 12);
                    goto case (1 << 20) + (1 << 12);
                }
            case (1 << 20) + (1 << 12):
                {
                    EraseSkillAuraPS();

                    string soundName = character.skillData.GetSkillCutinSoundName(character.Data.Element);
                    if (!string.IsNullOrEmpty(soundName))
                    {
                        SingletonMonoBehaviour<GameMain>.Instance.PlaySe(soundName);
                    }

                    character.VoiceSkill();

                    Vector3 _animeScale = Vector3.one;
                    if (Util.IsWideScreen())
                    {
                        float newRatio = (Screen.width > Screen.height) ? (float)Screen.height / (float)Screen.width : (float)Screen.width / (float)Screen.height;
                        float orgRatio16_9 = 0.5625f;
                        float orgRatio2_3 = 0.4617052f;
                        float newScale = 1.0f + (orgRatio16_9 - newRatio) / (orgRatio16_9 - orgRatio2_3) * 0.25f;
                        _animeScale.y = _animeScale.x = newScale;
                    }

                    JALTAROImage _atlas = ResourceManager.LoadImage("ADVPUZZLEEFFECT").Image;
                    string animeName = Element.CutinAnimeKeyTable[(int)character.Data.Element];

                    mSkillBGAnime = Util.CreateOneShotAnime("CutinBG",
                                                        animeName,
                                                        mAdvPuzzleManager.mGameStatePuzzle.mSubCamera.gameObject,
                                                        new Vector3(0.0f, 0.0f, -5.0f),
                                                        _animeScale,
                                                        null,
                                                        _atlas);

                    mSkillCutinEffect = Util.CreateGameObject("CutinAnime", mAdvPuzzleManager.mGameStatePuzzle.mSubCamera.gameObject).AddComponent<AdvSkillCutinEffect>();
                    mSkillCutinEffect.transform.localPosition = new Vector3(0.0f, 0.0f, -6.0f);
                    mSkillCutinEffect.Atlas = mCharaAtlas;
                    mSkillCutinEffect.mCharacterAtlas = mCharaAtlas;
                    mSkillCutinEffect.mAdvCharacter = character;

                    GameMain gmTutorial = SingletonMonoBehaviour<GameMain>.Instance;
                    if (!gmTutorial.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3))
                    {
                        if (gmTutorial.mTutorialManager.IsTutorialPlaying() &&
                            gmTutorial.mTutorialManager.GetCurrentTutorial() == Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3)
                        {
                            gmTutorial.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3);
                        }
                    }

                    string animeName2 = string.Format("ADVCHARA_CUTIN{0:D4}", character.Data.AtlasIdx);
                    mSkillCutinEffect.ChangeAnime(animeName2);

                    mAdvPuzzleManager.SetFadeFilterOverTiles();

                    if (!mAdvPuzzleManager.mGameStatePuzzle.mUBASkill.ContainsKey(character.Data.ID))
                    {
                        mAdvPuzzleManager.mGameStatePuzzle.mUBASkill.Add(character.Data.ID, 1);
                    }
                    else
                    {
                        mAdvPuzzleManager.mGameStatePuzzle.mUBASkill[character.Data.ID]++;
                    }

                    state = (1 << 20) + (2 << 12);
                    goto case (1 << 20) + (2 << 12);
                }
            case (1 << 20) + (2 << 12):
                if (mSkillCutinEffect._sprite.IsAnimationFinished() == true)
                {
                    TweenUtil.ScaleTo(gameObject, new Vector3(baseScale.x, baseScale.y, 1.0f), iTween.EaseType.easeOutQuad, iTween.LoopType.none, 0.3f, "OnTweenMoveFined");

                    GameMain.SafeDestroy(mSkillCutinEffect.gameObject);
                    mSkillCutinEffect = null;
                    GameMain.SafeDestroy(mSkillBGAnime.gameObject);
                    mSkillBGAnime = null;

                    GameMain gm3 = SingletonMonoBehaviour<GameMain>.Instance;
                    gm3.AtlasManager_CharaFull.DecImageRef(character.Data.AtlasIdx);
                    string animeName3 = string.Format("ADVCHARA_CUTIN{0:D4}", character.Data.AtlasIdx);
                    ResourceManager.UnloadSsAnimation(animeName3);

                    Resources.UnloadUnusedAssets();
                    mAdvPuzzleManager.OpenFadeFilterOverTiles();
                    state = (1 << 20) + (1 << 16);
                    goto case (1 << 20) + (1 << 16);
                }
                else
                {
                    return;
                }
            case (1 << 20) + (1 << 16):
                if (moving == false)
                {
                    InitSkillUpdate();
                    state = (1 << 20) + (1 << 16) + (1 << 12);
                    goto case (1 << 20) + (1 << 16) + (1 << 12);
                }
                else
                {
                    return;
                }
            case (1 << 20) + (1 << 16) + (1 << 12):
                if (SkillUpdate() == true)
                {
                    GameMain gm4 = SingletonMonoBehaviour<GameMain>.Instance;
                    gm4.AtlasManager_CharaFull.CheckRefAndUnload();

                    character.turnChargeCount = 0;
                    character.comboAdjust = 0;
                    moving = true;
                    mTime = 0.3f;
                    if (mSkillCharaImage != null)
                    {
                        mSkillCharaImage.eraseReq = true;
                        mSkillCharaImage = null;
                    }
                    EndAttack();
                    state = (1 << 20) + (1 << 16) + (3 << 12);
                    goto case (1 << 20) + (1 << 16) + (3 << 12);
                }
                else
                {
                    return;
                }
            case (1 << 20) + (1 << 16) + (3 << 12):
                mTime -= Time.deltaTime;
                if (moving == false || mTime <= 0.0f)
                {
                    moving = false;
                    mTime = 0.0f;
                    ResetJumpState();
                    state = (1 << 16) + (1 << 12);
                    goto case (1 << 16) + (1 << 12);
                }
                else
                {
                    // スキル中
                    return;
                }

            // NDスキルゲージ加算待ち処理
            case (2 << 20) + (0 << 12):
                EraseSkillAuraPS();
                EraseSkillTurnNum();
                state = (2 << 20) + (1 << 12);
                goto case (2 << 20) + (1 << 12);
            case (2 << 20) + (1 << 12):
                if (moving == false)
                {
                    if (character.CheckSkillCharge() == true)
                    {
                    }
                    ResetJumpState();
                    state = (1 << 16) + (1 << 12);
                    goto case (1 << 16) + (1 << 12);
                }
                else
                {
                    // スキル中
                    return;
                }

            // 死亡処理【自分が死んだ時呼ばれる】
            case (15 << 20) + (0 << 12):
                {
                    if (damageColorTime <= 0.0f && shakeFlag == false)
                    {
                        state = (15 << 20) + (1 << 12);
                        goto case (15 << 20) + (1 << 12);
                    }
                    else
                    {
                        // プルプル中
                        return;
                    }
                }

            case (15 << 20) + (1 << 12):
                {
                    mTime = 2.0f;
                    character.VoiceDead();

                    SetDeadEffect();
                    state = (15 << 20) + (2 << 12);
                    goto case (15 << 20) + (2 << 12);
                }
            case (15 << 20) + (2 << 12):
                {
                    mTime -= Time.deltaTime;
                    if (mTime <= 0.0f)
                    {
                        state = (15 << 20) + (3 << 12);
                        goto case (15 << 20) + (3 << 12);
                    }
                    else
                    {
                        // 死亡演出中
                        return;
                    }
                }
            case (15 << 20) + (3 << 12):
                {
#if !(UNITY_ANDROID || UNITY_IPHONE)
                    gameObject.SetActive(false);
#endif
                }
                break;
        }
        DamageColorWait();
    }

    private void ResetJumpState()
    {
        oldChargePer = 0.0f;
        oldRecover = 0.0f;
        jumping = false;
        mAdjustY = 0.0f;
        mUDState = UDSTATE.GROUND;
    }

    IEnumerator AttackEffectUpdate(float a_time, float a_delay, List<ScaleData> a_scaleList)
    {
        if (!mIsScaleMove)
        {
            mIsScaleMove = true;

            float time = 0.0f;

            if (a_delay > 0.0f)
            {
                while (time < a_delay)
                {
                    time += Time.deltaTime;
                    if (time > a_delay)
                    {
                        break;
                    }

                    yield return null;
                }
            }
            time = 0.0f;

            Transform localTransform = this.gameObject.transform;
            Vector3 orgBase = localTransform.localScale;

            float efcTime = a_time;
            int lookat = 0;
            float prevScale = 1.0f;
            while (efcTime > 0.0f)
            {
                if (lookat >= a_scaleList.Count)
                {
                    break;
                }

                ScaleData current = a_scaleList[lookat];
                float lerpT = time * (1.0f / current.Time);
                float scale = Mathf.Lerp(prevScale, current.Scale, lerpT);
                localTransform.localScale = new Vector3(orgBase.x * scale, orgBase.y * scale, 1.0f);
                yield return null;
                efcTime -= Time.deltaTime;
                time += Time.deltaTime;
                if (time >= current.Time)
                {
                    prevScale = current.Scale;
                    lookat++;
                    time = 0.0f;
                }
            }

            localTransform.localScale = orgBase;

            //小波エフェクト
            JALTAROImage atlas = ResourceManager.LoadImage("ADVPUZZLEEFFECT").Image;
            mAttackEffect.gameObject.SetActive(true);
            mAttackEffect.Init(atlas, "hamon", SimpleTexture.PIVOT.CENTER, false);
            localTransform = mAttackEffect.transform;
            localTransform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            Color initialColor = Element.PlayerAttackEffectTable[(int)GetElement()];
            mAttackEffect.SetInitialColor(initialColor);
            if (mAddShader == null)
            {
                mAddShader = Shader.Find("Mobile/Particles/Additive");
            }
            mAttackEffect.SetShader(mAddShader);
            initialColor.a = 0.0f;

            mAttackEffect.SetColor(initialColor);
            time = 0.0f;

            localTransform.localPosition = new Vector3(4.0f, 0.0f, 0.005f);

            while (time < 0.4f)
            {
                float lerpT = time * BaseShakeMag;
                float scale = AttackRippleScale * Mathf.Lerp(1.0f, 1.25f, lerpT);
                float alpha;
                if (time <= 0.1f)
                {
                    lerpT = time * 10.0f;
                    alpha = Mathf.Lerp(0.0f, 0.5f, lerpT);
                }
                else
                if (time <= 0.3f)
                {
                    lerpT = time * 3.3333333f;
                    alpha = Mathf.Lerp(0.5f, 0.0f, lerpT);
                }
                else
                {
                    alpha = 0.0f;
                }

                localTransform.localScale = new Vector3(scale, scale, 1.0f);

                initialColor.a = alpha;
                mAttackEffect.SetColor(initialColor);
                yield return null;

                time += Time.deltaTime;
            }

            initialColor.a = 0.0f;
            mAttackEffect.SetColor(initialColor);
            mAttackEffect.gameObject.SetActive(false);

            mIsScaleMove = false;
        }
    }

    public AttackPlan MakeAttackPlan(AdvEnemyInstance _tg)
    {
        AttackPlan _ap = new AttackPlan();
        int per = AdvPuzzleUtil.CalChargePer(character.turnChargeCount, character.comboAdjust);

        _ap.mDamage = AdvDamageUtil.GetStrikeDamage(GetAtk(), GetElement(), per, _tg.GetElement(), _tg.GetDef());
        _ap.mDamage.SetMetalData(_tg.enemy.Data);

        _ap.mAttacker = this;
        _ap.mAttakTarget = _tg;
        _ap.mPer = per;
        return _ap;
    }

    // 攻撃
    public void SetAttack(AttackPlan _ap)
    {
        this.mAttackPlan = _ap;
        this.attaking = true;
    }

    // スキル使用
    public void SetSkill(AdvEnemyInstance _tg)
    {
        this.mSkillTarget = _tg;
        this.attaking = true;
        this.skilling = true;
    }

    // 行動終了
    public void EndAttack()
    {
        this.mAttackPlan = null;
        this.mSkillTarget = null;
        this.attaking = false;
        this.skilling = false;
    }

    // 攻撃中？
    public bool IsAttaking()
    {
        return this.attaking;
    }

    // 回復実行
    public void ExeRecover()
    {
        this.recovering = true;
    }

    // 回復中？
    public bool IsRecovering()
    {
        return this.recovering;
    }

    // 回復後待ち終了
    public void EndRecoverAfterWait()
    {
        this.recoverafterwait = false;
    }

    // １ウェーブ勝利した時の処理をセットする
    public void ClearWhenWaveWin()
    {
        // 所持スキルポイントボーナス付与
        character.ClearWhenWaveWin();
    }

    // 自分のターンの行動修了時に呼ばれる処理
    public void ClearWhenMyTurnEnd()
    {
        // チャージ数、ロスト数表示消去
        EraseChargePerNum();
        EraseRecoverNum();

        // コンボ調整リセット
        character.ClearWhenMyTurnEnd();
    }

    // 半透明関連
    public void ColorChange(Color _color)
    {
        Color = _color;
    }

    // ダメージ関連
    public void SetShake(int _cnt)
    {
        if (shakeXYTbl.Length <= _cnt)
        {
            _cnt = shakeXYTbl.Length - 1;
        }

        shakeCnt = _cnt;
        shakeFlag = true;
        shakeBasePos = _pos;
    }

    // ダメージを受けた時の色の変化
    public override void SetDamageEffect()
    {
        SetShake(10);
        damageColorTime = 0.5f;
        damageColor = new Color(1.0f, 0.0f, 0.0f);
        damageRetColor = new Color(1.0f, 1.0f, 1.0f);
        float v_r = 1.0f - damageColor.r;
        float v_g = 1.0f - damageColor.g;
        float v_b = 1.0f - damageColor.b;
        damageVColor = new Color(v_r / (damageColorTime / Def.TG_FRAME_TIME), v_g / (damageColorTime / Def.TG_FRAME_TIME), v_b / (damageColorTime / Def.TG_FRAME_TIME));
        ColorChange(damageColor);
    }

    public void SetDeadEffect()
    {
        SetShake(20);
        damageColorTime = 1.0f;
        damageColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        damageRetColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        float v_r = damageRetColor.r - damageColor.r;
        float v_g = damageRetColor.g - damageColor.g;
        float v_b = damageRetColor.b - damageColor.b;
        float v_a = damageRetColor.a - damageColor.a;
        damageVColor = new Color(v_r / (damageColorTime / Def.TG_FRAME_TIME), v_g / (damageColorTime / Def.TG_FRAME_TIME), v_b / (damageColorTime / Def.TG_FRAME_TIME), v_a / (damageColorTime / Def.TG_FRAME_TIME));
        ColorChange(damageColor);
    }

    public void SetHealEffect()
    {
        damageColorTime = 1.25f;
        damageColor = new Color(0.0f, 0.0f, 1.0f);
        damageRetColor = new Color(1.0f, 1.0f, 1.0f);
        float v_r = 1.0f - damageColor.r;
        float v_g = 1.0f - damageColor.g;
        float v_b = 1.0f - damageColor.b;
        damageVColor = new Color(v_r / (damageColorTime / Def.TG_FRAME_TIME), v_g / (damageColorTime / Def.TG_FRAME_TIME), v_b / (damageColorTime / Def.TG_FRAME_TIME));
        ColorChange(damageColor);
    }

    protected void DamageColorWait()
    {
        if (damageColorTime > 0.0f)
        {
            damageColorTime = damageColorTime - Time.deltaTime;
            if (damageColorTime <= 0.0f)
            {
                //色を戻す
                damageColor = damageRetColor;
                ColorChange(damageColor);
            }
            else
            {
                //目標の色に近づける。目標の色になったらいったん止める
                damageColor.r += damageVColor.r * GameMain.frameDeltaMul;
                if (damageColor.r > 1.0f) { damageColor.r = 1.0f; }
                damageColor.g += damageVColor.g * GameMain.frameDeltaMul;
                if (damageColor.g > 1.0f) { damageColor.g = 1.0f; }
                damageColor.b += damageVColor.b * GameMain.frameDeltaMul;
                if (damageColor.b > 1.0f) { damageColor.b = 1.0f; }
                damageColor.a += damageVColor.a * GameMain.frameDeltaMul;
                if (damageColor.a > 1.0f) { damageColor.a = 1.0f; }
                ColorChange(damageColor);
            }
        }
    }

    //通常攻撃（ビーム）PSエフェクト
    public PSEffect SetAttackEffect(GameObject _tg, AdvDamage _damage, int _chargeper, float _time)
    {
        return PSEffect.MakeAttack(mAdvPuzzleManager.mOP_PSEffect,
            gameObject.transform.parent.transform.parent.gameObject,
            Element.PSEffectKINDTable_Attack[(int)GetElement()],
            mBaseGO.transform.localPosition + gameObject.transform.localPosition + new Vector3(0.0f, 0.0f, -2.0f),
            Vector3.zero,
            new Vector3(1.0f, 1.0f, 1.0f),
            _tg.transform.parent.gameObject,
            _time
            );
    }

    public override List<GameObject> SetSkillEffect(GameObject _tg, AdvDamage _damage, float _delaytime, AdvSkillAnimeData.SkillAnimeCase a_case, bool a_last = false)
    {
        AdvSkillEffectData skillEffectData = character.skillData.GetSkillEffectData();

        string soundName = string.Empty;
        if (a_last)
        {
            soundName = character.skillData.GetSkillLastSoundName(_damage.element, a_case);
        }
        else
        {
            soundName = character.skillData.GetSkillSoundName(_damage.element, a_case);
        }
        if (!string.IsNullOrEmpty(soundName))
        {
            SingletonMonoBehaviour<GameMain>.Instance.PlaySe(soundName);
        }

        List<GameObject> result = null;
        switch (skillEffectData.Kind)
        {
            case DataFixedSkill_SkillEffect.KIND.SSAX:
            default:
                result = new List<GameObject>();

                AdvSkillEffectData s_skillEffectData = character.skillData.GetSkillEffectData();
                float scale = s_skillEffectData.GetSkillScale(a_case);
                List<string> effectNames = character.skillData.GetSkillAnimeName(_damage.element, a_case);
                List<Color> effectColors = s_skillEffectData.GetSkillColor(a_case);

                for (int i = 0; i < effectNames.Count; ++i)
                {
                    OneShotAnime createAnime = Util.CreateOneShotAnime("SkillEffect" + a_case,
                                                                        effectNames[i],
                                                                        _tg.transform.parent.gameObject,
                                                                        _tg.transform.localPosition + new Vector3(0.0f, 0.0f, -2.0f),
                                                                        new Vector3(scale, scale, 1.0f),
                                                                        0.0f,
                                                                        _delaytime);

                    if (effectColors.Count == effectNames.Count)
                    {
                        if (effectColors.Count > i)
                        {
                            if (effectColors[i] != Color.white)
                            {
                                createAnime.SetColor(effectColors[i]);
                            }
                        }
                    }
                    if (character.skillData.EffectiveType == AdvSkillData.EFFECTIVETYPE.ATTACK_MUL)
                    {
                        createAnime.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (float)(45 * UnityEngine.Random.Range(0, 12)));
                    }

                    result.Add(createAnime.gameObject);
                }
                return result;

            case DataFixedSkill_SkillEffect.KIND.PARTICLE:
                {
                }
                break;
        }
        return null;
    }

    public void SetSkillChargeCompleteEffect()
    {
        SingletonMonoBehaviour<GameMain>.Instance.PlaySe("SE_GOOD", 3);
        MakeSkillOKPS();
        MakeSkillAuraPS();
    }

    public bool CheckDead()
    {
        return false;
    }

    public override void Recover(float _adder)
    {
        if (CheckDead() == false)
        {
            AddHp(_adder);
        }
    }

    // 死亡結果をセットする
    public void SetDead()
    {
        if (character.dead == false)
        {
            character.dead = true;
        }
    }

    public void UpdateChargePerNum(int _value)
    {
        if (chargePerNum == null)
        {
            EraseSkillTurnNum(false, true);
            Vector3 _pos = new Vector3(0.0f, -62.0f, 0.0f);
            chargePerNum = AdvChargePerNum.Make(mBaseGO, "ChargePerNum", _pos, mGaugeDepth,
                character.Data.Element, OnChargePerNumErased);
        }

        chargePerNum.tgValue = _value;
    }

    public void EraseChargePerNum()
    {
        if (chargePerNum != null)
        {
            oldChargePer = 0.0f;
            chargePerNum.eraseReq = true;
            chargePerNum = null;
        }
    }

    private void OnChargePerNumErased()
    {
    }

    public void UpdateRecoverNum(int _value)
    {
        if (recoverNum == null)
        {
            recoverNum = AdvRecoverNum.Make(mBaseGO, "RecoverNum", new Vector3(55.0f, -100.0f, 0.0f), mGaugeDepth);
            recoverNum.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
        }

        recoverNum.tgValue = _value;
    }

    public void EraseRecoverNum()
    {
        if (recoverNum != null)
        {
            oldRecover = 0.0f;
            recoverNum.eraseReq = true;
            recoverNum = null;
        }
    }

    // スキルターン数を追加する
    public void ChangeSkillTurn(int a_amount, bool a_effect = true)
    {
        if (HasStatus(AdvCharacterStatusManager.AdvStatus.STAN) == false)
        {
            int n_before = character.skillTurnNum;
            int n_after = character.AddSkillTurnNum(a_amount);
            if (a_effect && character.CheckSkillCharge() && n_before != n_after)
            {
                SetSkillChargeCompleteEffect();
            }
        }
    }

    public void MakeSkillTurnNum()
    {
        if (skillTurnNum == null)
        {
            skillTurnNum = AdvSkillTurnNum.Make(gameObject, "skillTurnNum", this, new Vector3(-55.0f, 60.0f, -0.01f), mGaugeDepth + 1);
        }
        if (StatusDisplay != null)
        {
            Destroy(StatusDisplay.gameObject);
            StatusDisplay = null;
        }
        if (StatusDisplay == null)
        {
            StatusDisplay = AdvStatusDisplay.Make(gameObject, "StatusDisplay", new Vector3(0.0f, 90.0f, 0.0f), mGaugeDepth + 1);
        }
        StatusDisplay.SetSkillTurn(skillTurnNum);
        List<AdvCharacterStatusManager.AdvStatusEntity> displayStatus = mStatusManager.GetDisplayStatus();
        if (displayStatus != null && displayStatus.Count > 0)
        {
            // 表示中ステータス
            StatusDisplay.SetStatusList(displayStatus);
        }


        if (displayStatus != null)
        {
            for (int i = 0; i < displayStatus.Count; i++)
            {
                AdvCharacterStatusManager.AdvStatus status = displayStatus[i].Status;

                switch (status)
                {
                    case AdvCharacterStatusManager.AdvStatus.STAN:
                        return;
                }
            }
        }

        // 満タン以上なら
        if (character.CheckSkillCharge() == true)
        {
            MakeSkillAuraPS();
            MakeSkillOKPS();
        }
    }

    public void EraseSkillTurnNum(bool a_turn = true, bool a_ok = true)
    {
        EraseSkillAuraPS();
        if (skillTurnNum != null)
        {
            if (a_turn && a_ok)
            {
                Destroy(skillTurnNum.gameObject);
                skillTurnNum = null;
            }
            else
            {
                skillTurnNum.SetDisplay(!a_turn, !a_ok);
            }
        }
    }

    public void MakeSkillOKPS()
    {
    }

    public void MakeSkillAuraPS()
    {
        if (skillAuraPS != null)
        {
            EraseSkillAuraPS();
        }

        skillAuraPS = Util.CreateLoopAnime("SkillOK", "ADV_SKILLOK_BACK", mBaseGO, new Vector3(0, -10.0f, 1.0f), new Vector3(1.2f, 1.2f, 1.0f), 0.0f, 0.0f);
    }

    public void EraseSkillAuraPS()
    {
        if (skillAuraPS != null)
        {
            Destroy(skillAuraPS.gameObject);
            skillAuraPS = null;
        }
    }

    // HP加算
    public float AddHp(float _adder)
    {
        return mAdvCharacterManager.AddHp(_adder);
    }

    // 攻撃力取得
    public float GetAtk()
    {
        float atkValue = character.WAtk;

        List<AdvCharacterStatusManager.AdvStatusEntity> status = mStatusManager.GetInvocationStatus();
        if (status != null && status.Count > 0)
        {
            // 状態異常による補正
            float rate = 0.0f;

            rate = GetAtkStatusRate(status);

            atkValue += atkValue * rate / 100;
        }

        return atkValue;
    }

    // 防御力取得
    public float GetDef()
    {
        float valuledef = character.WDef;

        List<AdvCharacterStatusManager.AdvStatusEntity> status = mStatusManager.GetInvocationStatus();
        if (status != null && status.Count > 0)
        {
            // 状態異常による補正
            float rate = 0.0f;

            rate = GetDefStatusRate(status);

            valuledef += valuledef * rate / 100;
        }
        return valuledef;
    }

    // 回復力取得
    public float GetRecover()
    {
        return character.WRecover;
    }

    // 属性を取得
    public Element.ELEMENT GetElement()
    {
        return character.Data.Element;
    }


    // ターンチャージ数追加
    public int AddTurnChargeCount(int _adder)
    {
        TurnChargeNum = character.turnChargeCount + _adder;
        return character.AddTurnChargeCount(_adder);
    }

    // コンボ調整追加
    public int AddComboAdjust(int _adder)
    {
        return character.AddComboAdjust(_adder);
    }

    // ターン回復残量追加
    public int AddTurnRecoverCount(int _adder)
    {
        return character.AddTurnRecoverCount(_adder);
    }

    //-------------------------------------------------------------------------
    // ダメージ処理
    //-------------------------------------------------------------------------
    public override void HitDamage(AdvDamage _damage, Vector3 _ofst, bool _big = false)
    {
        AddHp(-_damage.value);

        if (-_damage.value < 0 && _damage.value > 0.0f)
        {
            mAdvPuzzleManager.MakeDamageNum(_damage);    // 与ダメージ表示
        }
    }
}

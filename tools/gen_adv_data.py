#!/usr/bin/env python3
# Writes the adventure tables into src/Data/Resources/Data/ in the JALTARO binary format (tools/jbin.py).
# Each file: int row count, then rows in the order the class's deserialize reads them.
import os, sys
OUT = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'Data', 'Resources', 'Data')

from jbin import write_table

def table(name, rows, write): write_table(OUT, name, rows, write)

# AdvDungeonData: index, name, difficulty, dungeonId, unlockdungeon, eventId, eventType, eventName
# (index, name, unlockdungeon[, eventId, eventType, eventName]): dungeon 2 opens when dungeon 1 is cleared,
# dungeon 3 after dungeon 2; dungeon 4 is the course of point-get event 1 (eventType 3)
def dungeon(w, r):
    ev = r[3:] if len(r) > 3 else (0, 0, '')
    w.int(r[0]); w.utf(r[1]); w.byte(0); w.short(r[0]); w.int(r[2]); w.short(ev[0]); w.short(ev[1]); w.utf(ev[2])
table('AdvDungeonData.bin', [(1, 'Dungeon 1', 0), (2, 'Dungeon 2', 1), (3, 'Dungeon 3', 2),
                             (4, 'Course 1', 0, 1, 3, 'Event 1'), (600, 'Tutorial', 0)], dungeon)

# waves: (kind, level, stageIndex, [(enemy, scale%, atk, spatk)])
WAVES = [(0, 0, 1, [(1, 100, 0, 0), (2, 100, 0, 0)]),
         (0, 0, 2, [(2, 100, 0, 0), (1, 100, 0, 0), (2, 100, 0, 0)]),
         (1, 0, 3, [(3, 150, 0, 0)])]
# stage 101: two small enemies, then a bigger one as the boss; the initial tutorial (60002): one enemy
WAVES_101 = [(0, 0, 1, [(4, 100, 0, 0), (4, 100, 0, 0)]), (1, 0, 2, [(4, 150, 0, 0)])]
WAVES_TUTORIAL = [(0, 0, 1, [(5, 100, 0, 0)])]
def wave_body(w, wv):
    w.byte(wv[0]); w.short(wv[1]); w.int(wv[2]); w.byte(len(wv[3]))
    for e in wv[3]:
        w.int(e[0]); w.short(e[1]); w.int(e[2]); w.int(e[3])

# AdvStageData (see AdvStageData.deserialize)
def stage(w, r):
    idx, st, unlock, level, waves, stamina, first = r
    w.int(idx); w.utf('Stage %d' % st, False); w.int(idx // 100); w.byte(st); w.byte(unlock); w.byte(0); w.byte(0)
    w.short(stamina); w.utf('adv_bg00', False); w.utf('BGM_ADV', False); w.utf('BGM_ADV_BOSS', False)
    w.short(level); w.short(0); w.short(0); w.short(0)
    w.short(len(waves))
    for wv in waves: wave_body(w, wv)
    w.short(1); w.int(2)        # Trophys
    w.short(1); w.short(100)    # TrophyRatios
    w.short(0)                  # SPDrop
    w.int(first)                # FirstClearTropy
table('AdvStageData.bin', [(101, 1, 0, 1, WAVES_101, 5, 1), (102, 2, 1, 3, WAVES, 5, 1), (401, 1, 0, 1, WAVES, 5, 1),
                           (60002, 2, 0, 1, WAVES_TUTORIAL, 0, 0)], stage)

# AdvWaveData: Index short + the stage's wave layout
def wave(w, r):
    w.short(r[0]); wave_body(w, r[1])
table('AdvWaveData.bin', list(enumerate(WAVES, 1)), wave)

ANIME = ['skill_eff', 'attack_eff', '', '']
def anime_strings(w, names, sounds, notes):
    for s in names: w.utf(s, False)
    for s in sounds: w.utf(s, False)
    for s in ['', '', '', '']: w.utf(s, False)     # colours
    for s in notes: w.utf(s, False)

# DataFixedSkill_SkillEffect: ID, Kind, anime strings
def skilleffect(w, r):
    w.int(r); w.byte(0); anime_strings(w, ANIME, ['SE_SKILL', 'SE_ATTACK', '', ''], ['SC_100', 'AN_1', '', ''])
table('DataFixedSkill_SkillEffect.bin', [1], skilleffect)

# DataFixedEnemyAnime: ID, Name, AnimeKey[5], AtlasName, ImageParts[16], HasDeathAnime
def enemyanime(w, r):
    w.int(r); w.utf('enemy%02d' % r)
    for k in ['IDLE', 'ATTACK', 'DAMAGE', 'DEAD', 'SKILL']: w.utf('ENEMY%02d_%s' % (r, k))
    w.utf('enemy%02d' % r)
    for i in range(16): w.utf('')
    w.byte(1)
table('DataFixedEnemyAnime.bin', [1], enemyanime)

# DataFixedEnemy: ID, Name, SubName, FixedCharaID, ImageDatas, useLive2D, Element, MetalRate, Params[4],
# LvMaxParams[4], AtkPtn[1], SPAtkPtn[4], Offset, EffectScale*100, AnimeScale*100, AnimeID
def enemy(w, r):
    eid, elem, hp, atk, df = r
    w.int(eid); w.utf('Enemy %d' % eid); w.utf(''); w.short(0); w.short(eid); w.byte(0); w.byte(elem); w.short(0)
    for v in (hp, atk, df, 0): w.int(v)
    for v in (hp * 10, atk * 10, df * 10, 0): w.int(v)
    w.int(1)
    for v in (1 if eid == 3 else 0, 0, 0, 0): w.short(v)
    w.int(0); w.short(100); w.short(100); w.int(1)
table('DataFixedEnemy.bin', [(1, 0, 300, 40, 10), (2, 1, 350, 35, 15), (3, 2, 1200, 60, 20), (4, 1, 30, 10, 0), (5, 0, 250, 10, 0)], enemy)

# DataFixedEnemyAttack (ratio): ID, count byte, (AttackIndex, Ratio)...
def ratio(w, r):
    w.int(r[0]); w.byte(len(r[1]))
    for a in r[1]: w.int(a[0]); w.int(a[1])
table('DataFixedEnemyAttack.bin', [(1, [(1, 100)])], ratio)

# DataFixedEnemySPAttack: ID, Condition, Param01..03, ratios  (HP_LESS 50%: attack 2 once)
def spratio(w, r):
    w.int(r[0]); w.byte(1); w.int(50); w.int(1); w.int(0); w.byte(1); w.int(2); w.int(100)
table('DataFixedEnemySPAttack.bin', [(1,)], spratio)

# DataFixedEnemyAttack_Attack: ID, Name, AttackKind, EffectiveTypeNum, Params[5] float, anime strings
def attack(w, r):
    aid, kind, eff, params = r
    w.int(aid); w.utf('Attack %d' % aid, False); w.byte(kind); w.int(eff)
    for p in params: w.float(p)
    anime_strings(w, ANIME, ['', 'SE_ENEMY_ATTACK', '', ''], ['', 'AN_1', '', ''])
table('DataFixedEnemyAttack_Attack.bin', [(1, 0, 0, [100, 0, 0, 0, 0]), (2, 1, 17, [30, 3, 0, 0, 0])], attack)

# DataFixedEquip: ID, Name, Params[4] (HP, ATK, DEF, RECOVER)
def equip(w, r):
    w.int(r[0]); w.utf(r[1], False)
    for p in r[2]: w.short(p)
table('DataFixedEquip.bin', [(0, '', (0, 0, 0, 0)), (1, 'Weapon 1', (50, 10, 5, 2)), (2, 'Weapon 2', (100, 20, 10, 4))], equip)

# DataFixedRarity: Rarity, CharaMaxLevel, SkillMaxLevel
CHARA_MAX = [1, 10, 10, 15, 15, 20, 20, 25, 30]
SKILL_MAX = [1, 3, 3, 4, 4, 5, 5, 6, 6]
def rarity(w, r):
    w.byte(r); w.int(CHARA_MAX[r]); w.int(SKILL_MAX[r])
table('DataFixedRarity.bin', list(range(9)), rarity)

# DataFixedExperience: Level, CharaExp[9], SkillExp[9]  (total exp at the start of the level)
def experience(w, lv):
    w.int(lv)
    for r in range(9): w.int(10 * (lv - 1) * lv // 2 * (r + 1))
    for r in range(9): w.int(5 * (lv - 1) * (r + 1))
table('DataFixedExperience.bin', list(range(1, 31)), experience)

# DataFixedSkill: ID, Name, DisplayDesciption, EffectiveType, GaugeCount, GaugeCountMax, ImageDatas[2],
# Params[8], LvMaxParams[8]
def skill(w, r):
    sid, eff, desc, p, pm = r
    w.int(sid); w.utf('Skill %d' % sid, False); w.utf(desc, False); w.short(eff); w.int(10); w.int(6)
    w.short(1); w.short(1)
    for v in p + [0] * (8 - len(p)): w.short(v)
    for v in pm + [0] * (8 - len(pm)): w.short(v)
table('DataFixedSkill.bin', [(1, 1, '{0}_attack', [300], [500]),
                             (2, 11, 'heal', [30], [60]),
                             (3, 16, 'attack up', [20, 2], [40, 4])], skill)

# DataFixedChara: ID, Name, SubName, NameKana, SubNameKana, Series, CharacterCode, ImageDatas[2], Rarity,
# Element, EquipID, SkillID, SkillName, Params[3], LvMaxParams[3], MainGameCharacterId, RewardId, MaxLevel, MaxSkill
def chara(w, r):
    cid, rare, elem, skill_id, p, pm = r
    w.int(cid)
    for s in ('Chara %d' % cid, '', 'Chara %d' % cid, ''): w.utf(s, False)
    w.byte(0); w.int(cid); w.short(cid); w.short(cid); w.byte(rare); w.byte(elem)
    w.short(0); w.short(skill_id); w.utf('', False)
    for v in p: w.short(v)
    for v in pm: w.short(v)
    w.int(0); w.int(0); w.int(CHARA_MAX[rare]); w.int(SKILL_MAX[rare])
table('DataFixedChara.bin', [(1, 1, 0, 1, (500, 50, 20), (1000, 120, 50)),
                             (2, 4, 1, 2, (600, 40, 30), (1500, 100, 80)),
                             (3, 6, 2, 3, (800, 70, 25), (2000, 200, 70))], chara)

# AdvRewardListData: ID, UsePlace, Type, Category, Kind, ItemID, num
def reward(w, r):
    w.int(r[0]); w.utf('adv', False); w.short(0); w.int(r[1]); w.int(r[2]); w.int(0); w.long(r[3])
table('AdvRewardListData.bin', [(1, 6, 2, 1), (2, 4, 0, 100), (3, 5, 1, 1)], reward)

# AdvPointGetEventData (see its deserialize)
def pgevent(w, r):
    w.short(r)
    w.short(2); w.float(1.0); w.float(1.5)
    w.short(1); w.int(1); w.int(100); w.int(50); w.float(0.1)
    w.short(1); w.int(101); w.int(10); w.float(0.05); w.int(3); w.short(5)
    w.short(1); w.int(500); w.int(3)
    w.utf('', False)
    w.short(1); w.byte(0); w.float(0.0); w.float(0.0); w.float(0.0); w.float(0.5)
table('AdvPointGetEventData.bin', [1], pgevent)

# Stages/{series}_{event}_{stage}.json: the puzzle board of each wave's stage (StageIndex * 100, series 0),
# in the form SMStageDataImpl.SaveToJson writes (enums as numbers, GridData by GridDataConverter). The
# smallest board: size only, every cell empty.
import json
STAGES = os.path.join(OUT, '..', 'Stages')
os.makedirs(STAGES, exist_ok=True)
# (the initial tutorial's waves all load stage 101's board: AdvWaveDataStageLoader.isTutoriarlStageLoad)
for sn in sorted(set(wv[2] * 100 for wv in WAVES)) + [101]:
    data = {'FormatVersion': 1, 'Series': 0, 'StageNumber': sn, 'EventID': 0,
            'GridData': {'Width': 7, 'Height': 6}}
    open(os.path.join(STAGES, '0_0_%d.json' % sn), 'w').write(json.dumps(data, sort_keys=True))

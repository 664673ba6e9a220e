#!/usr/bin/env python3
# Writes the map-mode tables that GameStateLogo's boot step loads into src/Data/Resources/Data/ in the
# JALTARO binary format (tools/jbin.py): each file an int row count, then rows in the order the class's
# deserialize reads them. Names are Localization keys or sprite names; missing art shows blank.
import os, sys
from jbin import write_table
OUT = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'Data', 'Resources', 'Data')

def table(name, rows, write): write_table(OUT, name, rows, write)

# Booster.bin (BoosterData, one row per Def.BOOSTER_KIND in order): name, iconBuy, iconNameOff,
# recommendMessage, useMessage, useNgMessage
BOOSTERS = ['NONE', 'WAVE_BOMB', 'TAP_BOMB2', 'RAINBOW', 'ADD_SCORE', 'SKILL_CHARGE', 'SELECT_ONE', 'SELECT_COLLECT',
            'COLOR_CRUSH', 'BLOCK_CRUSH', 'MUGEN_HEART15', 'MUGEN_HEART30', 'MUGEN_HEART60', 'PAIR_MAKER', 'ALL_CRUSH']
def booster(w, k):
    for s in ('Booster_' + k, 'icon_booster_' + k.lower(), 'icon_booster_' + k.lower() + '_off',
              'BoosterTip_' + k, 'BoosterUse_' + k, 'BoosterUseNg_' + k): w.utf(s, False)
table('Booster.bin', BOOSTERS, booster)

# Tile.bin and TileAdv.bin (TileData, one row per Def.TILE_KIND, 53 kinds): drop image sets (set 0 normal,
# set 18 the foot-stamp form, the others empty), drop animations per set ("null": none), part names
def tile(w, i):
    w.int(19)
    for s in range(19): w.utfs(['tile_%02d' % i] if s == 0 else ['tile_%02d_foot' % i] if s == 18 else [])
    w.utfs(['null'] * 19); w.utfs([])
for name in ('Tile.bin', 'TileAdv.bin'): table(name, list(range(53)), tile)

# Shop.bin (ShopItemData): Index, Name, Desc, SupplementKey, IconName, SaleIconName, GemAmount, GemDefaultAmount,
# DefaultNum, SaleNum, IsSetBundle, DialogSpriteBack, DialogSpriteTitle, DialogShowBanner, bundle (kind, num).
# 7 unlocks a road block, 8 is 5 hearts (BuyHeartDialog), 501 is a sale set of 3 wave bombs, 502 a continue
# (the segment profile's ContinueItemList)
def shop(w, r):
    idx, name, icon, gem, num, sale, bundle = r
    w.int(idx)
    for s in ('ShopItem_' + name, 'ShopItemDesc_' + name, '', icon, icon + '_sale' if sale else ''): w.utf(s, False)
    for v in (gem, gem, num, sale): w.int(v)
    w.bool(bool(bundle)); w.utf('', False); w.utf('', False); w.bool(False)
    w.int(len(bundle))
    for k, n in bundle: w.int(k); w.int(n)
table('Shop.bin', [(7, 'RoadBlock', 'icon_roadblock', 10, 1, 0, []), (8, 'Heart', 'icon_heart', 10, 5, 0, []),
                   (501, 'WaveBomb3', 'icon_booster_wave_bomb', 30, 3, 1, [(1, 3)]),
                   (502, 'Continue', 'icon_continue', 9, 1, 0, [])], shop)

# TrophyExchange.bin (TrophyItemData): Category (1: booster, 2: partner), ItemId (the BOOSTER_KIND, or the
# partner's accessory), Name, Desc, IconName, UseTrophy, bundle (kind, num; the partner: one of kind NONE)
def trophy(w, r):
    cat, item, use, num = r
    name = BOOSTERS[item] if cat == 1 else 'Partner%d' % item
    w.int(cat); w.int(item)
    for s in ('TrophyItem_' + name, 'TrophyItemDesc_' + name, 'icon_booster_' + name.lower() if cat == 1 else 'icon_chara01'): w.utf(s, False)
    w.int(use); w.int(1); w.int(item if cat == 1 else 0); w.int(num)
table('TrophyExchange.bin', [(1, 3, 30, 3), (1, 1, 10, 1), (2, 1446, 50, 1)], trophy)

# Event/EventData.bin: the end time (int event, long UNIX seconds) of the shipped events 1-5: 2100-01-01
table(os.path.join('Event', 'EventData.bin'), [1, 2, 3, 4, 5], lambda w, e: (w.int(e), w.long(4102444800)))

# Accessory.bin (AccessoryData): Index, AccessoryType, GotID, Series, EventID, CourseID (short), MainStage,
# SubStage, RelationID, AccessoryUnlockScene, AnimeLayerName, IsStop.
# Types: 1 PARTNER (GotID partner), 2 GEM (count), 3 BOOSTER ("kind,count"), 4 HEART ("kind,count"),
# 11 TROPHY (count), 18 ERB_KEY, 20 SP_DAILY (stamps). Series 6 is SM_EV.
SM_EV = 6
def accessory(w, r):
    idx, kind, got = r[:3]
    ev, main, scene, layer = r[3:] if len(r) > 3 else (0, 0, 'CLEAR', '')
    w.int(idx); w.int(kind); w.utf(got, False); w.int(SM_EV if ev else 0); w.int(ev); w.short(0)
    w.int(main); w.int(0); w.int(0); w.utf(scene, False); w.utf(layer, False); w.int(0)
ACCESSORIES = [(5, 4, '0,3'), (10, 2, '5'), (11, 3, '3,2'), (12, 20, '3'), (13, 11, '10'), (1446, 1, '1'),
               (401, 2, '10', 4, 0, 'MAP', 'acc1')]
# events 1-3: the road block key (x01, before stage 3), what opening it gives (x02), a wave bomb on the map at
# stage 2 (x03, route layer acc1), the star rewards (x10-x12)
for e in (1, 2, 3):
    ACCESSORIES += [(e * 100 + 1, 18, '1', e, 3, 'CLEAR', ''), (e * 100 + 2, 2, '5', e, 3, 'CLEAR', ''),
                    (e * 100 + 3, 3, '1,1', e, 2, 'MAP', 'acc1')]
    ACCESSORIES += [(e * 100 + 10 + i, 2, str(g), e, 0, 'CLEAR', '') for i, g in enumerate((5, 10, 30))]
table('Accessory.bin', ACCESSORIES, accessory)

# Event/SpecialDailyData.bin (SpecialDailyEventData): ID, ImageID, back colour RGBA, the accessory of each of
# the five cards
table(os.path.join('Event', 'SpecialDailyData.bin'), [0],
      lambda w, i: (w.int(i), w.int(2), w.ints([244, 243, 224, 255]), w.ints([10, 11, 10, 11, 5])))

# AlternateRewardData.bin (SMAlternateRewardData.Deserialize): version, BaseAccessoryID, rewards. An owned
# partner 1446 turns into gems and boosters
table('AlternateRewardData.bin', [1446], lambda w, a: (w.int(1290), w.int(a), w.ints([10, 11])))

# Companion.bin (CompanionData): index, name, iconName, maxLevel, category, motionType, baseIndex, tall,
# modelKeys, skillNameKeys, skillDescKeys, skillSubDescKeys, skillFunc, skillEffect (none: the default).
# Partner 1 is a second look of partner 0
def companion(w, r):
    i, category, base, tall, model = r
    w.int(i); w.utf('Partner_%02d' % i, False); w.utf('icon_chara%02d' % i, False); w.int(5); w.int(category)
    w.int(0); w.int(base); w.bool(tall); w.utfs([model])
    for k in ('Skill', 'SkillDesc', 'SkillSubDesc'): w.utfs(['%s_%02d_1' % (k, i)])
    w.ints([1]); w.int(0)
table('Companion.bin', [(0, 0, -1, False, 'LUNA'), (1, 0, 0, False, 'LUNA'), (2, 1, -1, True, 'ARTEMIS')], companion)

# Mission.bin (MissionInfo.MissionData): ID, type (0 HERO), name, steps (gauge size, reward)
def mission(w, r):
    w.int(r); w.int(0); w.utf('Mission_Hero', False); w.int(2)
    for size, reward in ((1, 3), (3, 8)): w.int(size); w.int(reward)
table('Mission.bin', [1], mission)

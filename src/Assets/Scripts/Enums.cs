/*
 * Declares the game's shared enumerations, each with a fixed integer value. Other code combines
 * these numbers or stores them. Teleport writes eUpgrade values as plain ints into its save
 * string. UI_House builds translation keys such as "tUpgrade_2_H" from an eUpgrade number.
 * Teleport.CreateUnit adds one to an eTeam value. Renumbering or inserting members therefore
 * changes what saved data and those lookups mean.
 */
using System;
using UnityEngine;



[System.Serializable]
public enum BodyState {
    idle = 0,
    move = 1,
    attack = 2,
    afterAttack = 3,
    dead = 4,
    beforeAttack = 5,
}
[System.Serializable]
public enum KbdShortcut {
    None = 0,
    Testing_FreeCamera = 1,
    Testing_ReloadTrl = 2,
    Testing_NextResolution = 3,
    Testing_TakeScreenshot = 4,
    Testing_ShowHideUI = 5,
    Testing_TakeScreenshotAllRes = 6,
    Testing_MobileScaling = 7,
    Back = 8,
}
[System.Serializable]
public enum WWWServerQueryErrorCode {
    CloudSaveNotInitialized = 0,
    CloudSaveNotLoggedIn = 1,
    ErrorConnectingServer = 2,
}
/// <summary>
/// num equals the count of the categories before it (five). New categories have to go above it to
/// keep that true.
/// </summary>
[System.Serializable]
public enum eBuildCategory {
    wall = 0,
    tower = 1,
    house = 2,
    misc = 3,
    gate = 4,
    num = 5,
}
[System.Serializable]
public enum eCastPlace {
    anywhere = 0,
    emptyGround = 1,
    friend = 2,
    enemy = 3,
    woundedFriend = 4,
    enemyNoHero = 5,
}
[System.Serializable]
public enum eDifficulty {
    easy = 0,
    medium = 1,
    hard = 2,
}
[System.Serializable]
public enum eMapObject {
    empty = 0,
    forest = 1,
    road = 2,
    water = 3,
    noMoveNoShoot = 4,
    noMove = 5,
    enforced = 6,
    stairs = 7,
    house = 8,
    wall = 9,
}
[System.Serializable]
public enum eMat {
    flag = 0,
    clothes = 1,
    horse = 2,
}
[System.Serializable]
public enum eParty {
    player = 0,
    enemy = 1,
    neutral = 2,
    friend = 3,
    rage = 4,
}
/// <summary>
/// num is the count of the four races before it. all sits at 100, outside the 0 to num range, so it
/// is never reached by counting up to num.
/// </summary>
[System.Serializable]
public enum eRace {
    human = 0,
    greenskin = 1,
    elf = 2,
    dwarf = 3,
    num = 4,
    all = 100,
}
[System.Serializable]
public enum eScroll {
    none = 0,
    spawn_Skeletons = 1,
    spawn_SkeletonsArchers = 2,
    rage = 3,
    weaponDamage50 = 4,
    weaponDamage75 = 5,
    weaponDamage100 = 6,
    fireRain = 7,
    storm = 8,
    freeze = 9,
    petrify = 10,
    poison_cloud = 11,
    weakening_50 = 12,
    shield_50 = 13,
    shield_75 = 14,
    shield_100 = 15,
    mindControl = 16,
    /// <summary>
    /// The marker at 100 splits scrolls, which sit below it, from potions, which sit above it.
    /// Comparing a value against 100 tells which kind it is; for example, healing_50 is 101, so it
    /// is a potion.
    /// </summary>
    ___POTIONS___ = 100,
    healing_50 = 101,
    healing_100 = 102,
    healing_200 = 103,
    poison_30 = 104,
    poison_60 = 105,
    poison_90 = 106,
    haste_3 = 107,
    haste_5 = 108,
    haste_x = 109,
    reg_5 = 110,
    reg_10 = 111,
    reg_20 = 112,
}
[System.Serializable]
public enum eShowBannerLocation {
    mainMenu = 0,
    /// <summary>
    /// The @ escapes the C# keyword so the member can be called base.
    /// </summary>
    @base = 1,
    mission = 2,
}
[System.Serializable]
public enum eShowCondition {
    none = 0,
    tutorialStep = 1,
    stars = 2,
}
[System.Serializable]
public enum eSoundFX {
    none = 0,
    attack_sword = 1,
    attack_axe = 2,
    attack_club = 3,
    attack_pike = 4,
    shot_bow = 5,
    shot_crossbow = 6,
    fire_catapult = 7,
    fire_rifle = 8,
    fire_cannon = 9,
    fire_multicannon = 10,
    attack_wolf = 11,
    cast_fireball = 12,
    fire_mortar = 13,
    fire_ballista = 14,
    fire_scorpion = 15,
    /// <summary>
    /// The marker members split the sounds into bands: moves from 100, hits from 300, spells from
    /// 400 and potions from 500. Each move sound has a ground value and a road value one higher,
    /// for example move_horse_ground is 110 and move_horse_road is 111.
    /// </summary>
    ______MOVE_________ = 99,
    move_human_ground = 100,
    move_human_road = 101,
    move_horse_ground = 110,
    move_horse_road = 111,
    move_vechicle_ground = 120,
    move_vechicle_road = 121,
    move_orc_ground = 130,
    move_orc_road = 131,
    move_wolf_ground = 140,
    move_wolf_road = 141,
    move_pikeman_ground = 143,
    move_pikeman_road = 144,
    move_crossbow_ground = 146,
    move_crossbow_road = 147,
    move_woman_ground = 149,
    move_woman_road = 150,
    move_goblin_ground = 152,
    move_goblin_road = 153,
    move_skeleton_ground = 155,
    move_skeleton_road = 156,
    ____HIT______ = 157,
    hit_bow = 300,
    hit_crossbow = 301,
    hit_catapult = 302,
    hit_cannon = 303,
    hit_mortar = 304,
    hit_multicannon = 305,
    hit_ballista = 306,
    hit_scorpion = 307,
    hit_fireball = 308,
    ____SPELLS____ = 309,
    spell_spawn = 400,
    spell_lighting = 401,
    spell_fireRain = 402,
    spell_Rage = 403,
    spell_weaponDamage = 404,
    spell_freeze = 405,
    spell_weaken = 406,
    spell_shield = 407,
    spell_mindControl = 408,
    ____POTIONS___ = 409,
    potion_heal = 500,
    potion_reg = 501,
    potion_poison = 502,
    potion_speed = 503,
}
/// <summary>
/// Teleport.CreateUnit adds one to a cloned unit's team. That is why each Empire member sits
/// directly before its matching Player member, for example dwarfEmpire 3 becomes dwarfPlayer 4.
/// </summary>
[System.Serializable]
public enum eTeam {
    humanEmpire = 0,
    humanPlayer = 1,
    duke = 2,
    dwarfEmpire = 3,
    dwarfPlayer = 4,
    goblinEmpire = 5,
    goblinPlayer = 6,
    elfEmpire = 7,
    elfPlayer = 8,
}
[System.Serializable]
public enum eUnitType {
    infantry = 0,
    calvary = 1,
    vehicle = 2,
    pikeman = 3,
    wolf = 4,
    bigMonster = 5,
    crossbow = 6,
    elf = 7,
}
/// <summary>
/// Values are grouped by race in hundreds: human entries sit below 97, the teleport entries at 97
/// to 99, dwarf from 100, greenskin from 200 and elf from 300. These numbers are saved and used in
/// translation keys, so existing values must not change.
/// </summary>
[System.Serializable]
public enum eUpgrade {
    none = 0,
    removeAds = 1,
    human_ArmySize = 2,
    human_TeamSize = 3,
    human_ShieldBearer = 4,
    human_Militia = 5,
    human_Crossbow = 6,
    human_Pikeman = 7,
    human_Catapult = 8,
    human_CatapultP = 9,
    human_Hero1 = 10,
    human_Hero1Regeneration = 11,
    human_Mage = 12,
    human_MagesGuild = 13,
    human_AlchemyGuild = 14,
    human_Calvary = 16,
    human_PikemanP = 17,
    human_CalvaryP = 18,
    human_CrossbowP = 19,
    human_ScrollRange = 20,
    human_ScrollCount = 21,
    human_ExtraMissionGold = 22,
    human_ShieldBearerP = 23,
    /// <summary>
    /// Teleport reads both of these. cheapTeleport halves a teleport's gold cost, and outside
    /// skirmish extraTeleportSlot is added to human_ArmySize to give the teleport capacity.
    /// </summary>
    allTemplars = 97,
    cheapTeleport = 98,
    extraTeleportSlot = 99,
    dwarf_Race = 100,
    dwarf_ArmySize = 101,
    dwarf_TeamSize = 102,
    dwarf_Hero1 = 103,
    dwarf_Cannon = 104,
    dwarf_Mortar = 105,
    dwarf_Multicannon = 106,
    dwarf_Rifle = 107,
    dwarf_Hammer = 108,
    dwarf_Berserk = 109,
    greenskin_Race = 200,
    greenskin_ArmySize = 201,
    greenskin_Mage = 202,
    greenskin_Melee = 203,
    greenskin_Bow = 204,
    greenskin_Shield = 205,
    greenskin_Orc = 206,
    greenskin_heavyOrc = 207,
    greenskin_Wolf = 208,
    greenskin_OrcBow = 209,
    greenskin_Hero1 = 210,
    greenskin_Hero2 = 211,
    elf_Race = 300,
    elf_Ballista = 301,
    elf_Scorpion = 302,
    elf_Sword = 303,
    elf_Scout = 304,
    elf_Archer = 305,
    elf_Mage = 306,
    /// <summary>
    /// num (307) is one past elf_Mage, not a count of the members, because the values jump between
    /// race groups.
    /// </summary>
    num = 307,
}
[System.Serializable]
public enum eVO {
    dead = 0,
    hit = 1,
    hitBack = 2,
    hitWeak = 3,
    attack = 4,
    select = 5,
    move = 6,
    selectEnemy = 7,
}
[System.Serializable]
public enum eVideoRewardType {
    gold = 0,
    gem = 1,
    scroll = 2,
    potion = 3,
    num = 4,
}
[System.Serializable]
public enum eWeather {
    summer = 0,
    winter = 1,
    desert = 2,
    num = 3,
}

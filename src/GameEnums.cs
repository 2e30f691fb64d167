public enum EW_COMBO_KIND
{
    NONE = -1,
    NORMAL_ATTACK = 0,
    SKILL_ATTACK = 1,
    DEFENSE_ATTACK = 2,
    CHARGE_ATTACK = 3,
    PASSIVE = 4,
    MAX = 5,
}

public enum EW_DAMAGE_TYPE
{
    NONE = 0,
    PHYSICAL = 1,
    ICE = 2,
    THUNDER = 3,
    FIRE = 4,
    POISON = 5,
    DRAGON = 6,
    MAX = 7,
}

public enum EW_DANGER_LEVEL
{
    SAFE = 0,
    DANGER = 1,
    VERY_DANGER = 2,
    OUT_OF_ATTACK_RANG = 3,
}

public enum EW_DEBUFFER_TYPE
{
    DAMAGE = 0,
    SLOW = 1,
    FREEZE = 2,
}

public enum EW_EFFECT
{
    FIRE = 0,
    ICE = 1,
    LIGHTING = 2,
    MAX = 3,
}

public enum EW_EFFECT_EVENT_POS
{
    AT_BEGIN = 0,
    AT_FIREBULLET = 1,
    AT_ATTACK_START = 2,
    AT_CHARGE_FULL = 3,
    AT_HIT_TARGET = 4,
    AT_KNOCK_BACK = 5,
    AT_SPEC_TIME = 6,
    AT_ANY_TIME = 7,
    AT_JUMP_END = 8,
}

public enum EW_EFFECT_KIND
{
    FIRE = 0,
    ICE = 1,
    LIGHTING = 2,
    MAX = 3,
}

public enum EW_ELITE_TYPE
{
    VeryEasy = 0,
    Easy = 1,
    Normal = 2,
    Hard = 3,
    Elite = 4,
    MiniBoss = 5,
    Boss = 6,
    hero = 7,
    Chest = 8,
    Bigchest = 9,
    Obj = 10,
    BigObj = 11,
}

public enum EW_EQUIPMENTS_TYPE
{
    ARMOR = 0,
    WEAPON_HEAD = 1000,
    WEAPON_HEAVY = 1010,
    WEAPON_TRAIL = 1030,
    WEAPON_SINGLE_BLADE = 1031,
    WEAPON_LIGHT = 1500,
    WEAPON_LIGHT_LEFT = 1501,
    WEAPON_LIGHT_RIGHT = 1502,
    WEAPON_THIGH = 1510,
    WEAPON_THIGH_LEFT = 1511,
    WEAPON_THIGH_RIGHT = 1512,
    WEAPON_SHOULDER = 1520,
    MAX = 10000,
}

public enum EW_EQUIP_TYPE
{
    NORMAL = 0,
    HELM = 1,
    SHOUDER = 2,
    BREAST = 3,
    ARM = 4,
    LEG = 5,
    WEAPON_LIGHT = 6,
    WEAPON_HEAVY = 7,
    WEAPON_SP = 8,
    WING = 9,
    PET = 10,
    MAX = 11,
}

public enum EW_FIRE_POINT_WAY
{
    NONE = 0,
    LOOP = 1,
    RANDOM = 2,
}

public enum EW_FIRE_WAY
{
    RANDOM = 0,
    FROM_ONE_SIDE_TO_OTHER = 1,
}

public enum EW_GLOBAL_EFFECT
{
    INVALID = -1,
    START = 0,
    BASH = 0,
    BORN = 1,
    BLOOD = 2,
    ATTACK_PHYSICAL = 3,
    PARRY_SUCCESS = 4,
    PARRY_RECOIL = 5,
    PARRY_FAIL = 6,
    ICE_ARMOR_SUCCESS = 7,
    ICE_ARMOR_RECOIL = 8,
    ICE_ARMOR_FAIL = 9,
    ICE_GROUND = 10,
    ICE_GROUND_DISAPPEAR = 11,
    FLASH_HIDE = 12,
    FLASH_SHOW = 13,
    BLOOD_GROUND = 14,
    THUNDER_NO_TARGET = 15,
    BLOOD_EXPLODE = 16,
    ICE_GROUND1 = 17,
    ICE_GROUND2 = 18,
    BLOCKADE_FADEOUT = 19,
    DEAD_EFFECT = 20,
    BORN_FLY = 21,
    MAX = 22,
}

public enum EW_HIT_PARAMS
{
    HITPOINT = 0,
    ANIMATION_SPEED = 1,
    CRITICAL_STRIKE_CHANCE = 2,
    CRITICAL_STRIKE_DAMAGE = 3,
    RUNSPEED = 4,
    PHYSICAL_RESIST = 5,
    PHYSICAL_DAMAGE = 6,
    FIRE_RESIST = 7,
    FIRE_DAMAGE = 8,
    POISON_RESIST = 9,
    POISON_DAMAGE = 10,
    THUNDER_RESIST = 11,
    THUNDER_DAMAGE = 12,
    ICE_RESIST = 13,
    ICE_DAMAGE = 14,
    PARALYSIS_RESIST = 15,
    FREEZE_RESIST = 16,
    DAMAGE_SCALE = 17,
    MANAPOINT = 18,
    CURE_POINT = 19,
    FREEZE_TIME = 20,
    FREEZE_PERCENT = 21,
    PARALYSIS_TIME = 22,
    PARALYSIS_PERCENT = 23,
    STUN_TIME = 24,
    STUN_PERCENT = 25,
    POISON_TIME = 26,
    POISON_TOTAL = 27,
    FIRE_TIME = 28,
    FIRE_TOTAL = 29,
    BLOOD_TIME = 30,
    BLOOD_TOTAL = 31,
    THRESHOLD_MAX = 32,
    EXP_ADD = 33,
    RAGE_RESTORE = 34,
    MANA_RESTORE = 35,
    HP_RESTORE = 36,
    RUN_SPEED_PERCENT = 37,
    SC_ADD = 38,
    ITEM_FIND = 39,
    REDUCE_ENERGY = 40,
    NONE = 41,
    UNVALID = 42,
    MAX = 43,
    EVENT_MOB_DAMAGE_SCALE = 44,
    EVENT_MOB_SPAWN_RATE_INCREASE = 45,
    GEARSCORE = 46,
    GEARSCORE_MAX = 47,
    GEARSCORE_BUFF = 48,
    PVPPOWER = 49,
}

public enum EW_HIT_TYPE
{
    NONE = 0,
    NORMAL = 1,
    PARRYATT = 2,
    HURT_TINY = 3,
    HURT_NORMAL = 4,
    HURT_FLASH = 5,
    KNOCK = 6,
    DOWN = 7,
    DIZZY = 8,
    BACK = 9,
    UP = 10,
    FEAR = 11,
    BLACKHOLE = 12,
    LOCK = 13,
    PARRY_FAIL = 14,
    FORCE_BACK = 15,
    FORCE_FREEZE = 16,
    NORMAL_HURT = 999,
    NORMAL_PARRYATT = 1000,
    NORMAL_HURT_TINY = 1001,
    NORMAL_HURT_NORMAL = 1002,
    NORMAL_HURT_FLASH = 1003,
    NORMAL_KNOCK = 1004,
    NORMAL_DOWN = 1005,
    NORMAL_DIZZY = 1006,
    NORMAL_BACK = 1007,
    NORMAL_UP = 1008,
    NORMAL_FEAR = 1009,
    NORMAL_BLACKHOLE = 1010,
    NORMAL_LOCK = 1011,
    NORMAL_PARRY_FAIL = 1012,
    NORMAL_FORCE_BACK = 1013,
    NORMAL_FORCE_FREZZ = 1014,
    BLEND_HURT = 1999,
    BLEND_PARRYATT = 2000,
    BLEND_HURT_TINY = 2001,
    BLEND_HURT_NORMAL = 2002,
    BLEND_HURT_FLASH = 2003,
    BLEND_KNOCK = 2004,
    BLEND_DOWN = 2005,
    BLEND_DIZZY = 2006,
    BLEND_BACK = 2007,
    BLEND_UP = 2008,
    BLEND_FEAR = 2009,
    BLEND_BLACKHOLE = 2010,
    BLEND_LOCK = 2011,
    BLEND_PARRY_FAIL = 2012,
    BLEND_FORCE_BACK = 2013,
    BLEND_FORCE_FREZZ = 2014,
}

public enum EW_HURT_SOURCE
{
    WEAPON = 0,
    BULLET = 1,
}

public enum EW_KEY_BIND
{
    NONE = -1,
    DIRECTION = 0,
    ATTACK_1 = 1,
    ATTACK_2 = 2,
    ATTACK_3 = 3,
    ATTACK_4 = 4,
    KEY_FOR_TOUCH = 5,
    ATTACK_5 = 5,
    ATTACK_6 = 6,
    ATTACK_7 = 7,
    ATTACK_8 = 8,
    ATTACK_9 = 9,
    ATTACK_10 = 10,
    MAX = 11,
}

public enum EW_LEVEL_STATE
{
    LOCKED = 0,
    NEW_UNLOCK = 1,
    E = 2,
    D = 3,
    C = 4,
    B = 5,
    A = 6,
}

public enum EW_MULTIPLAY_STATUS
{
    INVALID = -1,
    LOADING = 0,
    DISCONNECTED = 1,
    READY = 2,
}

public enum EW_NET_SYNC_TYPE
{
    POSITION = 0,
    HIT_PONIT = 1,
    ATTACK = 2,
    MAX = 3,
}

public enum EW_OBJECT_TYPE
{
    OBJ_NORMAL = 0,
    OBJ_AC = 256,
    OBJ_WEAPON = 512,
    OBJ_BULLET = 768,
    OBJ_OBJECT_TYPE_MAX = 1024,
}

public enum EW_PARAM_TYPE
{
    NONE = 0,
    BOOL = 1,
    FLOAT = 2,
    INT = 3,
    VECTOR3 = 4,
    QUATERNION = 5,
    OBJECT = 6,
    OTHERS = 7,
}

public enum EW_PARRY_EFFECT
{
    NONE = 0,
    SUCCESS = 1,
    PARRY = 2,
    FAIL = 3,
    PARRY_BULLET_FAIL = 4,
}

public enum EW_PARTICLE_BULLET_NUMBER
{
    EW_PARTICLE_BULLET_1 = 0,
    EW_PARTICLE_BULLET_5 = 1,
    EW_PARTICLE_BULLET_10 = 2,
    EW_PARTICLE_BULLET_20 = 3,
    EW_PARTICLE_BULLET_COUNT = 4,
}

public enum EW_PASSIVE_SKILL_TYPE
{
    HIT_POINT = 0,
    ARMOR = 1,
    DAMAGE = 2,
    CRITICLE_DAMAGE_PERCENTS = 3,
    MOVE_SPEED = 4,
    SKILL_GAIN_ENERGY = 5,
    SPECIAL = 6,
    NONE = 7,
}

public enum EW_PHOTON_STATIC_SCENE_ID
{
    MATCH_PLAYER_MGR = 1,
    MULTIPLAYER_DATA_MGR = 2,
    LEVEL_MGR = 3,
}

public enum EW_POTION_TYPE
{
    HIT_POINT = 0,
    ENERGY_POINT = 1,
}

public enum EW_SP_ACTION_CONDITONS
{
    HIT_TARGET_COUNT = 0,
    HIT_TARGET_HP = 1,
    AFTER_HURT = 2,
    WHEN_HURT = 3,
    AFTER_ATTACK = 4,
    AFTER_HIT_TARGET = 5,
    PER_XXX_SECONDS = 6,
    AFTER_IDLE = 7,
}

public enum EW_SP_ACTION_LISTS
{
    AROUNT_PLAYER = 0,
    AWAY_FROM_PLAYER = 1,
    RUN_RANDOM = 2,
    COPY_PLAYER_ACTION = 3,
}

public enum EW_STEALTHY_LEVEL
{
    IN_STEALTHY = 0,
    CAN_BE_SEE = 1,
}

public enum EnumAvatarArea
{
    face = 0,
    helmet = 1,
    shoulder = 2,
    chest = 3,
    arm = 4,
    arm_armor = 5,
    leg = 6,
    leg_armor = 7,
    belt = 8,
    MAX = 9,
}

public enum EnumCGSStatus
{
    idle = 0,
    busy = 1,
    result_ok = 2,
    result_error = 3,
}

public enum EnumCameraEffect
{
    none = -1,
    effect_0 = 0,
    effect_1 = 1,
    effect_2 = 2,
    effect_3 = 3,
    effect_4 = 4,
    effect_5 = 5,
    effect_6 = 6,
    effect_7 = 7,
    effect_8 = 8,
    effect_9 = 9,
    effect_10 = 10,
    effect_11 = 11,
    effect_12 = 12,
    effect_13 = 13,
    effect_14 = 14,
    effect_15 = 15,
    effect_16 = 16,
    effect_17 = 17,
}

public enum EnumEquipSlot
{
    head = 0,
    chest = 1,
    shoulder_left = 2,
    shoulder_right = 3,
    arm_left = 4,
    arm_right = 5,
    weapon_left = 6,
    weapon_right = 7,
    thigh_left = 8,
    thigh_right = 9,
    calf_left = 10,
    calf_right = 11,
    belt = 12,
    foot_point = 13,
    head_point = 14,
    damage_main_A = 15,
    damage_main_B = 16,
    smash_effect = 17,
    weapon_hang = 18,
    MAX = 19,
}

public enum EnumRareLevel
{
    white = 0,
    green = 1,
    blue = 2,
    purple = 3,
    gold = 4,
    MAX = 5,
}

public enum EnumRole
{
    NotAvailable = -999,
    NotSelected = -1,
    Mage = 0,
    Warrior = 1,
    Monk = 2,
}

public enum EnumShakeEffect
{
    none = 0,
    shake1 = 1,
    shake2 = 2,
    shake3_loop = 3,
    shake4 = 4,
    shake5 = 5,
    shake6 = 6,
}

public enum FILTER_TYPE
{
    WEAPON = 0,
    HELM = 1,
    SHOULDER = 2,
    BREAST = 3,
    ARM = 4,
    LEG = 5,
    NECKLACE = 6,
    RING = 7,
    OTHER = 8,
    MAX = 9,
}

public enum GLUON_LOADING_STATUS
{
    Connecting = 0,
    Loading = 1,
    Saving = 2,
}

public enum GLUON_STATUS_FLAGS
{
    LOADING = 0,
    SAVING = 1,
    LOGIN = 2,
    AUTO_RECONNECT = 3,
    NONE = 4,
}

public enum GuildJoinType
{
    App = 0,
    Open = 1,
    Closed = 2,
}

public enum GuildSearchType
{
    ALL_GUILDS = 0,
    RECRUTING_GUILDS = 1,
    SPECIFIC_GUILD = 2,
}

public enum ID_BUTTON
{
    ID_OK = 1,
    ID_YES = 2,
    ID_NO = 3,
    ID_CANCEL = 4,
}

public enum INFO_PANEL_TYPE
{
    CHAR_DETAILS = 0,
    ITEM_DETAILS = 1,
    ITEM_SET_DETAILS = 2,
}

public enum IdentityStatus
{
    NOT_STARTED = 0,
    RETRIEVING_REQUEST = 1,
    RETRIEVING_AUTHORIZATION = 2,
    RETRIEVING_IDENTIFICATION = 3,
    COMPLETE = 4,
    ERROR = -1,
}

public enum ItemType
{
    Weapon = 0,
    Armor = 1,
    Ornament = 2,
    Gem = 3,
    Drug = 4,
    Element = 5,
    Token = 6,
    Vanity = 7,
    Pet = 8,
    Drill = 9,
    Rune = 10,
    MedallionDamage = 11,
    MedallionChance = 12,
    Relic = 13,
    EnergyRefill = 14,
    NONE = 15,
}

public enum JoinRequestStatus
{
    APP_SENT = 0,
    NONE = 1,
}

public enum LEVEL_RANK
{
    RANK_A = 0,
    RANK_B = 1,
    RANK_C = 2,
    RANK_D = 3,
    RANK_E = 4,
}

public enum LOGIN_STEP
{
    NOT_START = 0,
    LOGINING = 1,
    LOGIN_OK = 2,
    LOGIN_FAILED = 3,
    LOGIN_RECONNECTING = 4,
    LOGIN_RECONNECTING_DELAY = 5,
}

public enum LOOTTYPE
{
    RANDOM = 0,
    VERTICLE = 1,
    ARC = 2,
    GRID = 3,
    LINE = 4,
    CIRCLE = 5,
    INCIRCLE = 6,
    MAX = 7,
}

public enum LeaderboardTypes
{
    PlayerGS = 0,
    PlayerVP = 1,
    PlayerTournament = 2,
    GuildGS = 3,
    GuildVP = 4,
    GuildTournament = 5,
    HallOfFamePlayer = 6,
    HallOfFameGuild = 7,
    PlayerRankInSurvivalMode = 8,
    PvpPlayerTournamentMmr = 9,
    PvpPlayerTournamentAp = 10,
    PvpPlayerAp = 11,
    PvpGuildTournamentAp = 12,
    PvpGuildAp = 13,
    PvpHallOfFamePlayer = 14,
    PvpHallOfFameGuild = 15,
    Count = 16,
}

public enum LevelRegion
{
    Rome = 0,
    Crete = 1,
    Olympus = 2,
    BeastSlayer = 3,
    Egypt = 4,
}

public enum MB_TYPE
{
    MB_NULL = 0,
    MB_OK = 1,
    MB_OKCANCEL = 4,
    MB_YESNO = 8,
    MB_WAITING = 16,
    MB_INPUT = 32,
    MB_FLOATING = 64,
    MB_WAITING_DELAY = 128,
}

public enum PART
{
    helm = 0,
    shoulder = 1,
    belt = 2,
    armpiece = 3,
    leggings = 4,
    weapon = 5,
    necklace = 6,
    ring = 7,
    drug = 8,
    element = 9,
    gem = 10,
    vanity = 11,
    pet = 12,
    drill = 13,
    rune = 14,
    medallion_damage = 15,
    medallion_chance = 16,
    relic = 17,
    energyrefill = 18,
    none = 19,
}

public enum QuestCycleType
{
    once = 0,
    daily = 1,
    weekly = 2,
}

public enum QuestStatus
{
    inactive = 0,
    active = 1,
    inprogress = 2,
    completed = 3,
    closed = 4,
}

public enum QuestTargetType
{
    complete_level = 0,
    kill_monster = 1,
    find_loot = 2,
    level_up = 3,
    evolution_up = 4,
    fusion_up = 5,
    purchase_item = 6,
    facebook_login = 7,
    join_guild = 8,
    add_friend = 9,
    survival_wave_clear = 10,
    survival_wave_any = 11,
    learn_skill = 12,
    enter_guild = 13,
    max = 14,
}

public enum QuestType
{
    main = 0,
    side = 1,
}

public enum SHAKE_TYPE
{
    DEFLECT = 0,
    MOVE = 1,
}

public enum SaveValueType
{
    Invalid = 0,
    Object = 1,
    Array = 2,
    String = 3,
    Number = 4,
    Bool = 5,
}

public enum StoreItemType
{
    POTION = 0,
    TOKEN = 1,
    GRID = 2,
    HC = 3,
    VANITY = 4,
    PET = 5,
    GACHA = 6,
    MAX = 7,
}

public enum TournamentTypes
{
    Normal = 0,
    PvP = 1,
    Spender = 2,
    NA = 3,
}

public enum TriggerActiveType
{
    TriggerActiveType_KillAll = 0,
}

public enum TutorialAction
{
    Start = 0,
    Finish = 1,
}

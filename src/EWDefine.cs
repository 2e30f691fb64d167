/*
 * Defines the game's shared constants. These cover a serializable debuff settings record, role and
 * difficulty name tables with their localisation keys, Unity layer indices, and input key slots.
 * They also cover network ID ranges and timeouts, armor levels, walk masks, currency keys and name
 * templates. A second class groups the matchmaking and service identifiers and ports.
 */
using UnityEngine;

/// <summary>
/// Serializable, so Unity can show and save these fields in the inspector; it pairs a debuff type
/// with its chance, time and total value and with the hit and damage types it uses.
/// </summary>
[System.Serializable]
public class DebufferSetEnabled
{
    public EW_DEBUFFER_TYPE _debufferType;
    public float _chance;
    public float _lastTime;
    public float _totalValue;

    public EW_HIT_TYPE _hurtType;
    public EW_DAMAGE_TYPE _damageType;
}

public class EW_CONST {
    public static float[] DATA_REFRESH_TIME      = new float[] { 0.1f,   0.1f };
    public static float[] DATA_SYNC_THRESHOLD    = new float[] { 0.1f,   0.1f };
    /// <summary>
    /// POSITION is 0, ROTATION 1 and AI_STATE 2, so NUM equals 3 and gives the count of real
    /// entries.
    /// </summary>
    public enum DATA_SYNC_TYPE
    {
        POSITION                = 0,
        ROTATION,
        AI_STATE,
        NUM,
    }

    /// <summary>
    /// The entries follow the same order as ROLE_MAGE, ROLE_WARRIOR and ROLE_MONK (0, 1, 2), so
    /// ROLE_NAMES[ROLE_WARRIOR] is "Warrior" and ROLE_NAME_KEYS[ROLE_WARRIOR] is its localisation
    /// key.
    /// </summary>
    public static string[] ROLE_NAMES = {
        "Mage", "Warrior", "Monk"
    };
    public static string[] ROLE_NAME_KEYS =
    {
        "IDS_NAME_CLASS_MAGE", "IDS_NAME_CLASS_WARRIOR", "IDS_NAME_CLASS_MONK"
    };
    public const string CONST_SAVE_VERSION = "2.0.0";

    /// <summary>
    /// The highest index is one less than the count, so the difficulty indices these two constants
    /// allow are 0 and 1.
    /// </summary>
    public const int k_max_difficulty_level = 1;
    public const int k_difficulty_level_count = 2;
    public static float GLUON_REQUEST_TIMEOUT = 15.0f;
    /// <summary>
    /// LEVEL_0 to LEVEL_3 take the values 0 to 3, and LEVEL_MAX is set explicitly to 10 rather than
    /// following on at 4.
    /// </summary>
    public enum NET_POSITION_SYNC_LEVEL
    {
        LEVEL_0 = 0,
        LEVEL_1,
        LEVEL_2,
        LEVEL_3,
        LEVEL_MAX = 10,
    }
    /// <summary>
    /// Localisation keys indexed by the DIFFICULTY_LEVEL_* values: 0 is normal, 1 is hard and 2 is
    /// legendary.
    /// </summary>
    public static string[] k_difficulty_level_names = new string[]
    {
        "IDS_DIFFICULTY_LEVEL_NORMAL",
        "IDS_DIFFICULTY_LEVEL_HARD",
        "IDS_DIFFICULTY_LEVEL_LEGENDARY",
    };

    public static string[] k_token_names = new string[]
    {
        "token_wood",
        "token_iron",
        "token_gold",
        "token_springfestival",
        "token_rune",
        "token_rune1",
        "token_pvp",
        "token_live1",
        "token_guild",
        "token_ts1",
        "token_ts2",
        "token_event1",
    };

    /// <summary>
    /// Eight nines, the largest value that still fits in eight digits.
    /// </summary>
    public static int MAX_CURRENCY_VALUE_FOR_DISPLAY = 99999999;

    public const int MAX_PLAYERS = 2;
    public const int MAX_DAMAGE_TYPE = 5;
    public const int MAX_EQUIP = 11;
    public const string NONE_STR = "none";
    public const int NORMAL_SIGHT_LEVEL = 5;

    /// <summary>
    /// Unity layer indices; a LayerMask bit is 1 &lt;&lt; layer, so LAYER_ENEMY (17) gives the mask
    /// 131072.
    /// </summary>
    public const int LAYER_DEFAULT = 0;
    public const int LAYER_NEUTRAL_1 = 9;
    public const int LAYER_NEUTRAL_WEAPON_DAMAGE_1 = 10;
    public const int LAYER_NEUTRAL_2 = 11;
    public const int LAYER_NEUTRAL_WEAPON_DAMAGE_2 = 12;
    public const int LAYER_NEUTRAL_WEAPON_PHYSICAL_1 = 13;
    public const int LAYER_NEUTRAL_WEAPON_PHYSICAL_2 = 14;
    public const int LAYER_NEUTRAL_BODY_1 = 15;
    public const int LAYER_NEUTRAL_BODY_2 = 16;
    public const int LAYER_ENEMY = 17;
    public const int LAYER_ENEMY_WEAPON = 18;
    public const int LAYER_FRIENT = 19;
    public const int LAYER_FRIENT_WEAPON = 20;
    public const int LAYER_NONE = 21;
    public const int LAYER_WALL = 26;
    public const int LAYER_WALL_AIR = 27;
    public const int LAYER_GROUND = 28;
    public const int LAYER_TRIGGER = 30;
    public const float FLASH_NO_TARGET_LENGTH = 3.0f;

    public const int EW_KEY_DIRECTION = 0;
    public const int EW_KEY_ATTACK_1 = 1;
    public const int EW_KEY_ATTACK_2 = 2;
    public const int EW_KEY_ATTACK_3 = 3;
    public const int EW_KEY_ATTACK_4 = 4;
    public const int EW_KEY_ATTACK_5 = 5;
    /// <summary>
    /// EW_KEY_FOR_TOUCH and EW_KEY_ATTACK_6 share slot 6, and EW_KEY_MAX is 11, one past the
    /// highest slot, so an array indexed by key needs eleven entries.
    /// </summary>
    public const int EW_KEY_FOR_TOUCH = 6;
    public const int EW_KEY_ATTACK_6 = 6;
    public const int EW_KEY_ATTACK_7 = 7;
    public const int EW_KEY_ATTACK_8 = 8;
    public const int EW_KEY_ATTACK_9 = 9;
    public const int EW_KEY_ATTACK_10 = 10;
    public const int EW_KEY_MAX = 11;

    public const float SLOW_DAMAGE_SCALE = 1.2f;

    /// Network
    public const int NETWORK_ID_ENEMY_START = 0;
    /// <summary>
    /// Network IDs from 0 up fall in the enemy range and IDs from 10000 up in the hero range, so an
    /// ID such as 42 is on the enemy side.
    /// </summary>
    public const int NETWORK_ID_HERO_START = 10000;
    public const int ROLE_COUNT = 3;
    public const int ROLE_MAGE = 0;
    public const int ROLE_WARRIOR = 1;
    public const int ROLE_MONK = 2;
    public const string LEVEL_TOWN = "town";
    public const string LEVEL_TUTORIAL = "village";

    public const float NETWORK_POS_RANGE = 0.5f;
    public const int GLOBAL_EFFECT_START = 100;

    /// Effect
    public const int EOT_REFRESH_TIME = 1;//sencond

    public const int SEEK_ANGLE_NORMAL = 60;
    public const int SEEK_ANGLE_PRO = 180;
    public const int HILL_WEIGHT = 99999;

    public const int GLOBAL_EFFECT_COUNT = 5;
    public const int MAX_BLEND_FRAMECOUNT = 999;
    public const int MAX_SAFE_FRAMECOUNT = 997;
    public const float ATTACK_COMBO_LAST_TIME = 0.3f;
    public const float TIME_FIXEDSTEP = 0.02f;
    public const int ELITE_DANGER_LEVEL = 10;
    public const int BOSS_DANGER_LEVEL = 20;
    /// <summary>
    /// -1 lies outside the range 0 to MAX_ATTACK_INDEX, so it can mark that no attack index
    /// applies.
    /// </summary>
    public const int UNVIABLE_ATTACK_INDEX = -1;
    public const int MAX_ATTACK_INDEX = 256;
    /// <summary>
    /// Bounds for actor weight: 1 is the minimum, 550 the maximum and 50 the middle value.
    /// </summary>
    public const int MAX_WEIGHT_FOR_ACTOR = 550;
    public const int MIN_WEIGHT_FOR_ACTOR = 1;
    public const int MID_WEIGHT_FOR_ACTOR = 50;
	
	
    /** Super Armor **/
    public const int SUPER_ARMOR_LVL0 = 0;	// standard
    public const int SUPER_ARMOR_LVL1 = 1;	// can't stunned
    public const int SUPER_ARMOR_LVL2 = 2;	// can't flashed & sufferred
    public const int SUPER_ARMOR_LVL_MAX = 3;	// none
    /** End **/


	/* Evolution related criterias.*/
    public const int k_max_evolution_level = 4;
    public const int k_evolution_material_count = 3;
    public const float k_juhua_speed = 0.1f;

    public const float GLUON_ATTRIBUTE_TIMEOUT = 15.0f;
    public const float GLUON_REQUEST_LONG_TIMEOUT = 30.0f;
    public const float GLUON_RECONNECT_TIMEOUT = 16.0f;

    public const float GLUON_RECONNECT_DELAY = 3.0f;
    public const float GLUON_BLOCK_LV1_TIMEOUT = 0.001f;

    public const int WEIGHT_FOR_G_EFFECT = 100;
    public const int WEIGHT_MAX_FOR_G_EFFECT = 1000;
    public const float POTION_TIME = 6.0f;
    public const string WEAPON_HIT_SOUND_SLASH = "weapon_slash";
    public const string WEAPON_HIT_SOUND_BLUNT = "weapon_blunt";
    public const string WEAPON_HIT_SOUND_CLAW = "weapon_claw";
	
	
	/** Walk Mask **/
	public const int WALKMASK_ALL 		= -1;
	public const int WALKMASK_NORMAL 	= 1;
	public const string k_soft_currency = "money";
	public const string k_hard_currency = "hard_currency";
	public const string k_valor_point = "valor_point";
	/** End **/

    public const float REAL_G = -15.0f;
    public const string k_last_level_id = "Gothic_boss";
    public const int k_required_quest_id_normal = 2024;
    public const int k_required_quest_id_hard = 2024;
    public const int DIFFICULTY_LEVEL_NORMAL = 0;
    public const int DIFFICULTY_LEVEL_HARD = 1;
    public const int DIFFICULTY_LEVEL_LEGENDARY = 2;
    public const int BATTLE_COUNTER_ATTACK_PARAM = 3;
    /// <summary>
    /// Templates for string.Format, where {0} takes the caller's argument, so an argument of 7
    /// yields "player_7_leaderboard".
    /// </summary>
    public const string PLAYER_LEADERBOARD_NAME_TEMPLATE = "player_{0}_leaderboard";
    public const string GUILD_LEADERBOARD_NAME_TEMPLATE = "guild_{0}_leaderboard";
    /// <summary>
    /// &lt;language&gt; is a literal token in the path, not a string.Format slot.
    /// </summary>
    public const string DEFAULT_BANNER_PATH = "banner_<language>.jpg";
    public static string PHOTON_CONNECT_VERSION_STAGE = "v_1.0.0_stage";
    /// <summary>
    /// Static rather than const because it appends Application.platform at run time, which gives a
    /// string such as "v_1.0.0_live_Android".
    /// </summary>
    public static string PHOTON_CONNECT_VERSION_LIVE = "v_1.0.0_live_" + Application.platform;
    /// <summary>
    /// The same value, 30, typed once as short and once as int.
    /// </summary>
    public const short PHOTON_TIMEOUT = 30;
    public const int PHOTON_TIME_OUT = 30;
    public const string PVP_STRING = "pvp";
}

/// <summary>
/// Matchmaking and service identifiers, keys and ports, all compile-time constants kept apart from
/// the gameplay values.
/// </summary>
public class NETWORK_CONST {
    public const string GAMESPY_GAMENAME = "your_gamespy_gamename";
    public const int GAMESPY_GAMEID = 0;
    public const string GAMESPY_SECRETKEY = "YOUR_GAMESPY_SECRET_KEY";
    public const string GAMESPY_ACCESSKEY = "YOUR_GAMESPY_ACCESS_KEY";
    public const int GAMESPY_PARTNERCODE = 99;												//GAMESPY_PARTNERCODE
    public const int GAMESPY_NAMESPACEID = 102;

    public const int GAMESPY_MATCHMAKING_PORT = 25000 ;

	public const string EW3_FACILITATOR_IP = "10.5.2.24";
	public const int EW3_FACILITATOR_PORT = 50005;

	public const string GLUON_GAMEID_FQ = "YOUR_GLUON_GAMEID_FQ";
    public const string GLUON_GAMEID_IOS = "YOUR_GLUON_GAMEID_IOS";
    public const string GLUON_GAMEID_AMZ = "YOUR_GLUON_GAMEID_AMZ";
    public const string GLUON_GAMEID_AND = "YOUR_GLUON_GAMEID_AND";

}

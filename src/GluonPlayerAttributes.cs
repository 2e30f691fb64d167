/*
 * Holds the text keys under which player attributes are stored, and groups them into two fixed key
 * lists. Storage sees only the string values, so renaming a field changes nothing, but changing a
 * value points that field at different stored data. SAVE_VERSION and GUILD_CONTRIBUTE_ID appear in
 * both lists.
 */
using System.Collections.Generic;

public class GluonPlayerAttributes
{
	public const string LATEST_CHAR_CLASS = "latest_character";
	/// <summary>
	/// Unlike its neighbours this is a static field, not a const. Code elsewhere can reassign it
	/// for every reader, and it cannot be used where a constant expression is required, such as a
	/// switch case label.
	/// </summary>
	public static string USER_NAME = "username";
	public const string LEVEL = "level";
	public const string BINARY_VERSION = "version";
	public const string SAVE_VERSION = "save_version";
	public const string CHAT_ROOM_NAME = "roomName";
	public const string PROPERTY = "property";
	public const string ACCOUNT_SHARED = "account_shared";
	public const string GUILD_CONTRIBUTE = "guild_contribute";
	/// <summary>
	/// The stored key behind this field is guild_name, and both list methods include it.
	/// </summary>
	public const string GUILD_CONTRIBUTE_ID = "guild_name";
	public const string ROLE_CURRENT = "role_current";
	public const string DEVICE_TOKEN = "device_token";
	public const string PLANTFORM = "plantform";
	public const string LANGUAGE = "language";
	public const string LANGUAGE_SYSTEM = "language_system";
	public const string BUNDLE_PROGRESS = "bundle_pregress";
	public const string CHEAT_FLAG = "cheat_flag";
	public const string JB_FLAG = "jb_flag";
	public const string HACK_FLAG = "hackflag2";
	public const string TIMEZONE = "timezone";
	public const string MAGE_UNLOCK = "mage_unlock";
	public const string ACCOUNT_SERVER = "account_server";
	public const string LAST_LOGIN_TIME = "loginTime";
	public const string FRIEND_LIST = "FriendList";
	public const string BAGSIZE = "bagsize";
	public const string HACK_HISTORY = "cheat_history";
	public const string BLOCK_INFO = "block_infor";
	public const string HC_CURRENT = "hc_current";
	public const string TOKEN = "token";
	public const string GACHA = "gacha_info";
	public const string GEAR_SCORE = "gearscore";
	public const string TOURNAMENT_VP = "tournament_vp";
	public const string MMR = "mmr";
	public const string PVP_LP = "pvp_lp";

	/// <summary>
	/// Each class group repeats the same ten suffixes after its class prefix. GetAttributesForLocal
	/// takes nine of them per class and leaves out the quest history key.
	/// </summary>
	public const string MAGE_BASIC = "mage_basic";
	public const string MAGE_INVENTORY = "mage_inventory";
	public const string MAGE_QUEST_HISTORY = "mage_quest_history";
	public const string MAGE_QUEST_PROGRESS = "mage_quest_progress";
	public const string MAGE_SKILL = "mage_skill";
	public const string MAGE_EQUIPMENT = "mage_equipment";
	public const string MAGE_SC_CURRENT = "mage_sc_current";
	public const string MAGE_XP = "mage_xp";
	public const string MAGE_TOKEN = "mage_token";
	public const string MAGE_TOWER = "mage_tower";

	public const string WARRIOR_BASIC = "warrior_basic";
	public const string WARRIOR_INVENTORY = "warrior_inventory";
	public const string WARRIOR_QUEST_HISTORY = "warrior_quest_history";
	public const string WARRIOR_QUEST_PROGRESS = "warrior_quest_progress";
	public const string WARRIOR_SKILL = "warrior_skill";
	public const string WARRIOR_EQUIPMENT = "warrior_equipment";
	public const string WARRIOR_SC_CURRENT = "warrior_sc_current";
	public const string WARRIOR_XP = "warrior_xp";
	public const string WARRIOR_TOKEN = "warrior_token";
	public const string WARRIOR_TOWER = "warrior_tower";

	public const string MONK_BASIC = "monk_basic";
	public const string MONK_INVENTORY = "monk_inventory";
	public const string MONK_QUEST_HISTORY = "monk_quest_history";
	public const string MONK_QUEST_PROGRESS = "monk_quest_progress";
	public const string MONK_SKILL = "monk_skill";
	public const string MONK_EQUIPMENT = "monk_equipment";
	public const string MONK_SC_CURRENT = "monk_sc_current";
	public const string MONK_XP = "monk_xp";
	public const string MONK_TOKEN = "monk_token";
	public const string MONK_TOWER = "monk_tower";

	/// <summary>
	/// Builds a new list of seven keys on each call, so a caller may add or remove entries without
	/// changing what later callers get. It holds no per-class keys.
	/// </summary>
	public static List<string>	GetAttributesForSearch ()
	{
		return new List<string>( new string[]
		{
			LATEST_CHAR_CLASS,
			LEVEL,
			BINARY_VERSION,
			PROPERTY,
			GUILD_CONTRIBUTE_ID,
			LAST_LOGIN_TIME,
			SAVE_VERSION,
		} );
	}

	/// <summary>
	/// Returns a new list of 42 keys: the 14 account keys, then nine keys each for mage, warrior
	/// and monk, then GUILD_CONTRIBUTE_ID. Keys such as LEVEL, JB_FLAG, HACK_HISTORY and
	/// FRIEND_LIST appear in neither list.
	/// </summary>
	public static List<string>	GetAttributesForLocal ()
	{
		return new List<string>( new string[]
		{
			ACCOUNT_SHARED,
			ROLE_CURRENT,
			ACCOUNT_SERVER,
			BAGSIZE,
			SAVE_VERSION,
			HACK_FLAG,
			HC_CURRENT,
			TOKEN,
			GACHA,
			BUNDLE_PROGRESS,
			GEAR_SCORE,
			CHEAT_FLAG,
			MAGE_UNLOCK,
			TOURNAMENT_VP,

			MAGE_BASIC,
			MAGE_INVENTORY,
			MAGE_QUEST_PROGRESS,
			MAGE_SKILL,
			MAGE_EQUIPMENT,
			MAGE_SC_CURRENT,
			MAGE_XP,
			MAGE_TOKEN,
			MAGE_TOWER,

			WARRIOR_BASIC,
			WARRIOR_INVENTORY,
			WARRIOR_QUEST_PROGRESS,
			WARRIOR_SKILL,
			WARRIOR_EQUIPMENT,
			WARRIOR_SC_CURRENT,
			WARRIOR_XP,
			WARRIOR_TOKEN,
			WARRIOR_TOWER,

			MONK_BASIC,
			MONK_INVENTORY,
			MONK_QUEST_PROGRESS,
			MONK_SKILL,
			MONK_EQUIPMENT,
			MONK_SC_CURRENT,
			MONK_XP,
			MONK_TOKEN,
			MONK_TOWER,

			GUILD_CONTRIBUTE_ID,
		} );
	}

}

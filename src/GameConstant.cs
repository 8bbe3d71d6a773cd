/// <summary>
/// Holds the game's fixed values in one place, with no methods or logic. These are asset bundle
/// names and the bundle groups loaded together for each screen, event and preference keys, numeric
/// codes for statuses, types and combat phases, board geometry, animation and audio clip names, and
/// action and game-flow label strings. Most members are const and are read through the class name.
/// A few are static readonly arrays or plain statics, and one is an instance field built from the
/// current actor when an instance is constructed.
/// </summary>
public class GameConstant
{
	/// <summary>
	/// Layer names are matched as exact, case-sensitive strings, so "BackUI" and "backui" would
	/// name different layers.
	/// </summary>
	public const string LAYER_BACK_UI = "BackUI";
	public const string LAYER_FRONT_UI = "FrontUI";
	/// <summary>
	/// The design resolution is 960 by 640, a 3:2 aspect ratio. Consts like these are copied into
	/// each caller at compile time, so changing one means rebuilding every assembly that reads it.
	/// </summary>
	public const int SCREEN_DESIGN_WIDTH = 960;
	public const int SCREEN_DESIGN_HEIGHT = 640;
	public const string BACK_UI_CANVAS = "BackUICanvas";
	public const string FRONT_UI_CANVAS = "FrontUICanvas";
	/// <summary>
	/// Event names are plain strings whose value equals the field name, so a listener and a sender
	/// match only when they use the same text.
	/// </summary>
	public const string EVENT_MOUSE_DOWN = "EVENT_MOUSE_DOWN";
	public const string EVENT_ENTER_BACKGROUND = "EVENT_ENTER_BACKGROUND";
	public const string EVENT_ENTER_FOREGROUND = "EVENT_ENTER_FOREGROUND";
	public const string EVENT_LOGOUT = "EVENT_LOGOUT";
	/// <summary>
	/// The single bundle names below repeat, as literals, the strings listed in the grouped arrays
	/// further down. For example COMBAT_PANEL, EFFECT_COMBAT and COMBAT_TEXTURE reappear in
	/// BATTLE_ASSETBUANDLES, so renaming a bundle means editing both places.
	/// </summary>
	public const string AB_PANEL = "panel";
	public const string AB_TEXTURE = "texture";
	public const string COMBAT_PANEL = "combat_panel";
	public const string EFFECT_COMBAT = "effect_combat";
	public const string COMBAT_TEXTURE = "combatui";
	public const string SUMMON_PREFAB = "summon_panel";
	public const string SUMMON_TEXTURE = "summon_texture";
	public const string LOADING_PREFAB = "loadingpanel";
	public const string LOADING_TEXTURE = "loadingui";
	public const string SHOP_TEXTURE = "shop";
	public const string SHOP_PREFAB = "shop_panel";
	public const string WORLDMAP_TEXTURE = "worldmap";
	public const string WORLDMAP_PREFAB = "worldmap_panel";
	public const string MAIN_HERO_TEXTURE = "main_hero_texture";
	public const string MAIN_HERO_PREFAB = "main_hero_panel";
	public const string CITY_TEXTURE = "city_texture";
	public const string CITY_PREFAB = "city_prefab";
	public const string ARENA_TEXTURE = "arena_texture";
	public const string ARENA_PREFAB = "arena_prefab";
	public const string STORY_TEXTURE = "story_texture";
	public const string STORY_PREFAB = "story_panel";
	public const string HERODETAIL_TEXTURE = "herodetail_texture";
	public const string HERODETAIL_PREFAB = "herodetail_panel";
	/// <summary>
	/// These are static readonly arrays rather than const, because C# allows no const arrays. Only
	/// the reference is fixed. The elements can still be overwritten at runtime, and every reader
	/// shares the same array, so callers should treat the contents as read-only.
	/// </summary>
	public static readonly string[] PRELOAD_ASSETBUNDLES = new string[]
	{
		"audio",
		"uitexture",
		"icon"
	};
	/// <summary>
	/// This is a separate group from PRELOAD_ASSETBUNDLES with six entries. Code that walks both
	/// groups handles nine names in all, since the two arrays share no entry.
	/// </summary>
	public static readonly string[] BASE_ASSETBUNDLES = new string[]
	{
		"etest",
		"font",
		"resources",
		"base",
		"effect_ui",
		"base_prefab"
	};
	/// <summary>
	/// Each screen group below pairs a texture bundle with its panel or prefab bundle. The battle
	/// group has three entries, because it also carries the combat effects bundle.
	/// </summary>
	public static readonly string[] LOADING_ASSETBUANDLES = new string[]
	{
		"loadingui",
		"loadingpanel"
	};
	public static readonly string[] BATTLE_ASSETBUANDLES = new string[]
	{
		"effect_combat",
		"combatui",
		"combat_panel"
	};
	public static readonly string[] SUMMON_ASSETBUANDLES = new string[]
	{
		"summon_texture",
		"summon_panel"
	};
	public static readonly string[] SHOP_ASSETBUANDLES = new string[]
	{
		"shop",
		"shop_panel"
	};
	public static readonly string[] WORLDMAP_ASSETBUANDLES = new string[]
	{
		"worldmap",
		"worldmap_panel"
	};
	public static readonly string[] MAINHERO_ASSETBUANDLES = new string[]
	{
		"main_hero_texture",
		"main_hero_panel"
	};
	public static readonly string[] CITY_ASSETBUANDLES = new string[]
	{
		"city_texture",
		"city_prefab"
	};
	public static readonly string[] ARENA_ASSETBUANDLES = new string[]
	{
		"arena_texture",
		"arena_prefab"
	};
	public static readonly string[] STORY_ASSETBUANDLES = new string[]
	{
		"story_texture",
		"story_panel"
	};
	public static readonly string[] HERODETAIL_ASSETBUANDLES = new string[]
	{
		"herodetail_texture",
		"herodetail_panel"
	};
	/// <summary>
	/// These caps set the valid ranges, for example 1 to HERO_MAX_LEVEL (40) for hero level and up
	/// to HERO_MAX_STAR (5) for stars, which equals HERO_STAR_LEVEL_FIVE.
	/// </summary>
	public const int MAX_GRADE = 10;
	/// <summary>
	/// This string code for the stamina time attribute is separate from the integer
	/// ROLE_ATTRIBUTE_TYPE_STAMINA (2) and ARTICLE_STAMINA (32). Each stamina identifier belongs to
	/// its own namespace, so the three should not be compared with one another.
	/// </summary>
	public const string ACTOR_TIME_ATTRIBUTE_CODE_STAMINA = "STAMINA";
	/// <summary>
	/// These are numeric error codes named for maintenance, session timeout, session ban and master
	/// reinit. Because they are integers, they must be compared with an integer code, not with its
	/// string form.
	/// </summary>
	public const int ERROR_CODE_MAINTAINING = 1028;
	public const int ERROR_CODE_SESSION_TIMEOUT = 9009;
	public const int ERROR_CODE_SESSION_BANNED = 9013;
	public const int ERROR_CODE_REINIT_MASTER = 9988;
	/// <summary>
	/// Acquisition target types 1 to 4 say which group an acquired id refers to: article, actor
	/// attribute, hero or currency. The same number, such as 31, reads differently depending on
	/// this type.
	/// </summary>
	public const int ACQUISITION_TARGET_TYPE_ARTICLE = 1;
	public const int ACQUISITION_TARGET_TYPE_ACTOR_ATTRIBUTE = 2;
	public const int ACQUISITION_TARGET_TYPE_HERO = 3;
	public const int ACQUISITION_TARGET_TYPE_CURRENCY = 4;
	/// <summary>
	/// MESSAGE_TOPIC_TASK and GAME_FUNCTION_TASK both hold "task". A bare string value therefore
	/// cannot tell a message topic from a game function; the context must.
	/// </summary>
	public const string MESSAGE_TOPIC_TASK = "task";
	public const string MESSAGE_TOPIC_CHANGES = "changes";
	/// <summary>
	/// Currency ids (91, 21) and article ids (31, 32, 33, 45) are separate number sets. A value
	/// like 21 only means crystal when it is read as a currency type.
	/// </summary>
	public const int CURRENCY_TYPE_GOLD = 91;
	public const int CURRENCY_TYPE_CRYSTAL = 21;
	public const int ARTICLE_FEATHER = 31;
	public const int ARTICLE_STAMINA = 32;
	public const int ARTICLE_ARENA = 33;
	public const int ARTICLE_COMMON_JEWEL = 45;
	/// <summary>
	/// Article types 1 to 4 classify articles, while the ARTICLE_ constants above are specific
	/// article ids. The two share numbers but are distinct, for example ARTICLE_TYPE_STAMINA = 2
	/// versus ARTICLE_STAMINA = 32.
	/// </summary>
	public const int ARTICLE_TYPE_COMMON = 1;
	public const int ARTICLE_TYPE_STAMINA = 2;
	public const int ARTICLE_TYPE_ARENA = 3;
	public const int ARTICLE_TYPE_REVIVE = 4;
	/// <summary>
	/// The chain challenge difficulties 1, 2 and 3 use the same numbers as
	/// CHAPTER_TYPE_BATTLE_EASY, HARD and LUNATIC.
	/// </summary>
	public const int CHAIN_CHALLENGE_EASY = 1;
	public const int CHAIN_CHALLENGE_HARD = 2;
	public const int CHAIN_CHALLENGE_LUNATIC = 3;
	public const int CHAPTER_TYPE_BATTLE_EASY = 1;
	/// <summary>
	/// Each second variant is its base type plus 20: EASY 1 becomes 21, HARD 2 becomes 22 and
	/// LUNATIC 3 becomes 23. Code that groups chapter types by difficulty has to cover both
	/// numbers, for example 1 and 21.
	/// </summary>
	public const int CHAPTER_TYPE_BATTLE_EASY2 = 21;
	public const int CHAPTER_TYPE_BATTLE_HARD = 2;
	public const int CHAPTER_TYPE_BATTLE_HARD2 = 22;
	public const int CHAPTER_TYPE_BATTLE_LUNATIC = 3;
	public const int CHAPTER_TYPE_BATTLE_LUNATIC2 = 23;
	public const int CHAPTER_TYPE_TRAINING = 4;
	public const int CHAPTER_TYPE_ARENA_DUEL = 5;
	public const int CHAPTER_TYPE_ARENA_MULTI = 6;
	public const int CHAPTER_TYPE_ENDLESS = 7;
	public const int CHAPTER_TYPE_HERO = 8;
	public const int CHAPTER_TYPE_SPECIAL = 9;
	public const int CHAPTER_TYPE_HERO_TEST = 10;
	/// <summary>
	/// At 101, the chain challenge type sits well outside the 1 to 23 range used by the other
	/// chapter types.
	/// </summary>
	public const int CHAPTER_TYPE_CHAIN_CHALLENGE = 101;
	/// <summary>
	/// The chain challenge, chapter and site status triples all use -1, 0 and 1, which rise with
	/// progress. A comparison such as status &gt;= 0 therefore covers both open and passed, and
	/// status &lt; 0 means not open.
	/// </summary>
	public const int ACTOR_CHAIN_CHALLENGE_STATUS_NOT_OPEN = -1;
	public const int ACTOR_CHAIN_CHALLENGE_STATUS_OPEN = 0;
	public const int ACTOR_CHAIN_CHALLENGE_STATUS_PASS = 1;
	public const int ACTOR_CHAPTER_STATUS_NOT_OPEN = -1;
	public const int ACTOR_CHAPTER_STATUS_OPEN = 0;
	public const int ACTOR_CHAPTER_STATUS_PASS = 1;
	public const int ACTOR_SITE_STATUS_NOT_OPEN = -1;
	public const int ACTOR_SITE_STATUS_OPEN = 0;
	public const int ACTOR_SITE_STATUS_PASS = 1;
	/// <summary>
	/// Combat role types 1 to 3 mark what occupies a board cell: enemy, hero or block.
	/// </summary>
	public const int COMBAT_ROLE_TYPE_ENEMY = 1;
	public const int COMBAT_ROLE_TYPE_HERO = 2;
	public const int COMBAT_ROLE_TYPE_BLOCK = 3;
	/// <summary>
	/// Check-in status follows the same -1, 0, 1 pattern as the progress statuses: -1 cannot check,
	/// 0 checking, 1 checked.
	/// </summary>
	public const int CHECKIN_STATUS_CANNOTCHECKED = -1;
	public const int CHECKIN_STATUS_CHECKING = 0;
	public const int CHECKIN_STATUS_CHECKED = 1;
	/// <summary>
	/// Both role scales are multipliers, and the big one is 1.5 times the small one (0.45 / 0.3).
	/// </summary>
	public const float ROLE_SMALL_SCALE = 0.3f;
	public const float ROLE_BIG_SCALE = 0.45f;
	/// <summary>
	/// The board is 8 rows by 6 columns, giving 48 tiles. These are bytes, but C# promotes byte
	/// arithmetic to int, so ROWS * COLS is an int 48 and needs a cast to go back into a byte.
	/// </summary>
	public const byte ROWS = 8;
	public const byte COLS = 6;
	/// <summary>
	/// Tiles are 180 by 180 units, which fits a byte (at most 255). The full board spans COLS *
	/// TILE_WIDTH = 6 * 180 = 1080 by ROWS * TILE_HEIGHT = 8 * 180 = 1440, computed as int, so
	/// there is no byte overflow.
	/// </summary>
	public const byte TILE_WIDTH = 180;
	public const byte TILE_HEIGHT = 180;
	/// <summary>
	/// The duration is a float in the same unit as the rest of the game's timing, 0.2 per move
	/// step.
	/// </summary>
	public const float ROLE_MOVE_DURATION = 0.2f;
	/// <summary>
	/// ROLE_STATE_NULL is -1, so 0 (GREY) is a real state and not "none". A default-initialised int
	/// field therefore reads as GREY rather than NULL.
	/// </summary>
	public const int ROLE_STATE_NULL = -1;
	public const int ROLE_STATE_GREY = 0;
	public const int ROLE_STATE_ENABLE = 1;
	public const int ROLE_STATE_HELP = 2;
	public const int ROLE_STATE_ATTACK = 3;
	public const int ROLE_STATE_SWAP = 4;
	public const int ROLE_STATE_SELECTED = 5;
	public const int ROLE_STATE_SPECIAL = 6;
	/// <summary>
	/// Tile types jump from 0 straight to 4. 1 to 3 are not assigned in this list, so tests for "no
	/// marking" must compare against TILE_TYPE_NULL (0) and not against a range.
	/// </summary>
	public const int TILE_TYPE_NULL = 0;
	public const int TILE_TYPE_REACHABLE = 4;
	public const int TILE_TYPE_HITTABLE = 5;
	public const int TILE_TYPE_SUPPORTABLE = 6;
	public const int TILE_TYPE_HITTARGET = 7;
	public const int TILE_TYPE_SUPPORTTARGET = 8;
	public const int TILE_TYPE_OWNER = 9;
	public const int TILE_TYPE_HADROLE_1 = 10;
	public const int TILE_TYPE_HADROLE_2 = 11;
	public const int TILE_TYPE_REACHABLEEX = 12;
	/// <summary>
	/// Process states 1 to 11 are distinct integers for the phases of an attack, hit, hurt and
	/// death sequence. The numeric order follows the listed order, but it is not guaranteed to be
	/// the order the states occur in.
	/// </summary>
	public const int PRO_STATE_BEGIN = 1;
	public const int PRO_STATE_LOOP = 2;
	public const int PRO_STATE_WALK = 3;
	public const int PRO_STATE_HIT_REDAY = 4;
	public const int PRO_STATE_HIT = 5;
	public const int PRO_STATE_HIT_END = 6;
	public const int PRO_STATE_ATTACKING_1 = 7;
	public const int PRO_STATE_ATTACKING_2 = 8;
	public const int PRO_STATE_HIT_COMPLETED = 9;
	public const int PRO_STATE_HURT_COMPLETED = 10;
	public const int PRO_STATE_DIE_COMPLETED = 11;
	/// <summary>
	/// Move types start at 3 here; 1 and 2 are not given names in this class.
	/// </summary>
	public const int MOVE_TYPE_JUMP = 3;
	public const int MOVE_TYPE_PARALLEL = 4;
	/// <summary>
	/// Animation clip names are matched as exact strings. ANIMATION_PREPARE and
	/// ANIMATION_PREPARE_LOOP hold "skill_1" and "skill_1_loop", so the field name and the clip
	/// text differ.
	/// </summary>
	public const string ANIMATION_STAND = "stand";
	public const string ANIMATION_STAND_LOOP = "stand_loop";
	public const string ANIMATION_ATTACK = "attack";
	public const string ANIMATION_ATTACK_END = "attack_end";
	public const string ANIMATION_SKILL = "skill";
	public const string ANIMATION_SKILL_LOOP = "skill_loop";
	public const string ANIMATION_SKILL_WALK = "skill_walk";
	public const string ANIMATION_SKILL_END = "skill_end";
	public const string ANIMATION_HURT = "hurt";
	public const string ANIMATION_PREPARE = "skill_1";
	public const string ANIMATION_PREPARE_LOOP = "skill_1_loop";
	public const string ANIMATION_ATTACK_WALK = "attack_walk";
	public const string ANIMATION_ATTACK_1_READY = "attack_1_ready";
	public const string ANIMATION_ATTACK_2_READY = "attack_2_ready";
	public const string ANIMATION_ATTACK_1 = "attack_1";
	public const string ANIMATION_ATTACK_2 = "attack_2";
	/// <summary>
	/// These attack event ids (15 to 19) continue the numbering after
	/// COMBAT_EVENT_TYPE_DIE_COMPLETEED (14). That keeps every combat event integer distinct inside
	/// one shared range of 1 to 19.
	/// </summary>
	public const int COMBAT_EVENT_ATTACK_1_READY_COMPLETED = 15;
	public const int COMBAT_EVENT_ATTACK_2_READY_COMPLETED = 16;
	public const int COMBAT_EVENT_ATTACK_1_COMPLETED = 17;
	public const int COMBAT_EVENT_ATTACK_2_COMPLETED = 18;
	public const int COMBAT_EVENT_TYPE_SKILL_1_COMPLETEED = 19;
	/// <summary>
	/// These are string keys, not integer event types. COMBAT_EVENT names the event channel, and
	/// the integer constants below identify which combat event occurred on it.
	/// </summary>
	public const string COMBAT_EVENT_ATTACK_POINT = "attack_point";
	public const string COMBAT_EVENT = "COMBAT_EVENT";
	/// <summary>
	/// Combat event types 1 to 14 pair with the animation clips above, such as attack, attack_walk,
	/// attack_end, skill, skill_loop, skill_walk and skill_end, followed by the hurt and die start,
	/// in-progress and completed stages.
	/// </summary>
	public const int COMBAT_EVENT_TYPE_ATTACK_COMPLETED = 1;
	public const int COMBAT_EVENT_TYPE_ATTACK_WALK_COMPLETED = 2;
	public const int COMBAT_EVENT_TYPE_ATTACKING = 3;
	public const int COMBAT_EVENT_TYPE_ATTACK_END_COMPLETED = 4;
	public const int COMBAT_EVENT_TYPE_SKILL_COMPLETED = 5;
	public const int COMBAT_EVENT_TYPE_SKILL_LOOP_COMPLETED = 6;
	public const int COMBAT_EVENT_TYPE_SKILL_WALK_COMPLETED = 7;
	public const int COMBAT_EVENT_TYPE_SKILL_END_COMPLETED = 8;
	public const int COMBAT_EVENT_TYPE_HURT_START = 9;
	public const int COMBAT_EVENT_TYPE_HURTING = 10;
	public const int COMBAT_EVENT_TYPE_HURT_COMPLETED = 11;
	public const int COMBAT_EVENT_TYPE_DIE_START = 12;
	public const int COMBAT_EVENT_TYPE_DIEING = 13;
	public const int COMBAT_EVENT_TYPE_DIE_COMPLETEED = 14;
	/// <summary>
	/// These two event names follow the same rule as EVENT_MOUSE_DOWN: the string value equals the
	/// field name.
	/// </summary>
	public const string EVENT_LOAD_COMBAT_RESOURCES = "EVENT_LOAD_COMBAT_RESOURCES";
	public const string EVENT_COMBAT_VIEW_SHOW = "EVENT_COMBAT_VIEW_SHOW";
	/// <summary>
	/// All three buff state triples use the sign for direction: -1 lost, 0 none, 1 added. That lets
	/// code test the sign instead of naming each constant.
	/// </summary>
	public const int ATK_BUFF_STATE_LOSE = -1;
	public const int ATK_BUFF_STATE_NONE = 0;
	public const int ATK_BUFF_STATE_ADD = 1;
	public const int SPEED_BUFF_STATE_LOSE = -1;
	public const int SPEED_BUFF_STATE_NONE = 0;
	public const int SPEED_BUFF_STATE_ADD = 1;
	public const int MOVE_BUFF_STATE_LOSE = -1;
	public const int MOVE_BUFF_STATE_NONE = 0;
	public const int MOVE_BUFF_STATE_ADD = 1;
	/// <summary>
	/// Only three through five stars are named. HERO_STAR_LEVEL_FIVE matches HERO_MAX_STAR.
	/// </summary>
	public const int HERO_STAR_LEVEL_THREE = 3;
	public const int HERO_STAR_LEVEL_FOUR = 4;
	public const int HERO_STAR_LEVEL_FIVE = 5;
	/// <summary>
	/// The role attribute and hero attribute codes overlap. For example 11 is HP here but ARMOR
	/// among the HERO_ATTRIBUTE_TYPE values, so a code is only meaningful alongside the set it came
	/// from.
	/// </summary>
	public const int ROLE_ATTRIBUTE_TYPE_STAMINA = 2;
	public const int ROLE_ATTRIBUTE_TYPE_HP = 11;
	public const int ROLE_ATTRIBUTE_TYPE_ATK = 12;
	public const int ROLE_ATTRIBUTE_TYPE_SPD = 13;
	public const int ROLE_ATTRIBUTE_TYPE_PHY = 14;
	public const int ROLE_ATTRIBUTE_TYPE_MAG = 15;
	public const int ROLE_ATTRIBUTE_TYPE_SKILL_POINT = 16;
	public const int ROLE_ATTRIBUTE_TYPE_EXP = 17;
	public const int ROLE_ATTRIBUTE_TYPE_LEVEL = 18;
	/// <summary>
	/// Hero attribute types skip from 1 to 7; only 1 and 7 through 11 are named in this class.
	/// </summary>
	public const int HERO_ATTRIBUTE_TYPE_ATK_PHY = 1;
	public const int HERO_ATTRIBUTE_TYPE_ATK_MAG = 7;
	public const int HERO_ATTRIBUTE_TYPE_INFANTRY = 8;
	public const int HERO_ATTRIBUTE_TYPE_CAVALRY = 9;
	public const int HERO_ATTRIBUTE_TYPE_FLY = 10;
	public const int HERO_ATTRIBUTE_TYPE_ARMOR = 11;
	/// <summary>
	/// Skill statuses rise 0 to 3 from locked to equipped, so a check like status &gt;=
	/// ACTOR_HERO_SKILL_STATUS_LEARNED (2) also accepts equipped skills.
	/// </summary>
	public const int ACTOR_HERO_SKILL_STATUS_LOCKED = 0;
	public const int ACTOR_HERO_SKILL_STATUS_UNLOCKED = 1;
	public const int ACTOR_HERO_SKILL_STATUS_LEARNED = 2;
	public const int ACTOR_HERO_SKILL_STATUS_EQUIPED = 3;
	/// <summary>
	/// The site map arms types use 1 to 4 for infantry, cavalry, fly and armor. The
	/// HERO_ATTRIBUTE_TYPE codes for the same four kinds are 8 to 11, so converting between them is
	/// an offset of 7 (1 becomes 8, 4 becomes 11).
	/// </summary>
	public const int SITE_MAP_ARMS_TYPE_INFANTRY = 1;
	public const int SITE_MAP_ARMS_TYPE_CAVALRY = 2;
	public const int SITE_MAP_ARMS_TYPE_FLY = 3;
	public const int SITE_MAP_ARMS_TYPE_ARMOR = 4;
	/// <summary>
	/// The site pass conditions are mixed-case strings such as "Survivelimit" and "KillLimit". A
	/// case-sensitive comparison needs the exact casing shown.
	/// </summary>
	public const string SITE_PASS_SURVIVELIMIT = "Survivelimit";
	public const string SITE_PASS_ALLKILL = "AllKill";
	public const string SITE_PASS_ALLSURVIVE = "AllSurvive";
	public const string SITE_PASS_NONITEM = "Nonitem";
	public const string SITE_PASS_KILLLIMIT = "KillLimit";
	/// <summary>
	/// The attack and dialogue types are plain ordinals 1 to 4 with no further meaning encoded in
	/// this class.
	/// </summary>
	public const int ATTACK_TYPE_1 = 1;
	public const int ATTACK_TYPE_2 = 2;
	public const int ATTACK_TYPE_3 = 3;
	public const int ATTACK_TYPE_4 = 4;
	public const int DIALOGUE_TYPE_1 = 1;
	public const int DIALOGUE_TYPE_2 = 2;
	public const int DIALOGUE_TYPE_3 = 3;
	public const int DIALOGUE_TYPE_4 = 4;
	/// <summary>
	/// Hero attribute color 0 is the common value, so a default-initialised int reads as common.
	/// </summary>
	public const int HERO_ATTRIBUTE_COLOR_COMMON = 0;
	public const int HERO_ATTRIBUTE_COLOR_RED = 1;
	public const int HERO_ATTRIBUTE_COLOR_GREEN = 2;
	public const int HERO_ATTRIBUTE_COLOR_BLUE = 3;
	public const int HERO_ATTRIBUTE_COLOR_COLORLESS = 4;
	public const int HERO_MAX_LEVEL = 40;
	public const int HERO_MAX_STAR = 5;
	/// <summary>
	/// Audio entries are clip name strings, presumably found inside the "audio" bundle listed in
	/// PRELOAD_ASSETBUNDLES. The field name is what callers use, and the string value is what gets
	/// looked up.
	/// </summary>
	public const string BGM_MAIN = "audio_bgm_main";
	public const string BGM_ENEMYTURN = "audio_bgm_enemy_turn";
	public const string BGM_PLAYERTURN = "audio_bgm_player_turn";
	public const string BGM_PLAYERCOMBAT = "audio_bgm_player_combat";
	public const string BGM_SUMMON = "audio_bgm_summon";
	public const string BGM_LOGIN = "audio_bgm_log_in";
	public const string SOUND_UI_CLICK = "ui_click";
	public const string SOUND_UI_BUTTON_BATTLE_START = "audio_button_battlestart";
	public const string SOUND_UI_BUTTON_CANCEL = "audio_button_cancel";
	public const string SOUND_UI_BUTTON_CONFIRM = "audio_button_confirm";
	public const string SOUND_UI_BUTTON_TOUCH = "audio_fd_button_touch";
	public const string SOUND_UI_LEVEL_EXP = "audio_level_exp";
	public const string SOUND_UI_LEVEL_UP = "audio_level_up";
	public const string SOUND_UI_LEVEL_POINT = "audio_level_point";
	public const string SOUND_UI_LEVEL_POINT_OLD = "audio_fd_level_point";
	public const string SOUND_UI_LEVEL_POINT_NONE = "audio_fd_level_point_none";
	public const string SOUND_UI_SUMMON_CLICK = "audio_summon_click";
	/// <summary>
	/// SOUND_UI_SUMMON_RARITY holds the four-star loop and SOUND_UI_SUMMON_COMMON the three-star
	/// loop. The field names and the star counts in the values differ, so go by the value.
	/// </summary>
	public const string SOUND_UI_SUMMON_RARITY = "audio_summon_four_star_loop";
	public const string SOUND_UI_SUMMON_COMMON = "audio_summon_three_star_loop";
	public const string SOUND_UI_SUMMON_START = "audio_summon_start";
	public const string SOUND_UI_SUMMON_FIVE_STAR = "audio_summon_five_star_end";
	public const string SOUND_UI_SUMMON_FOUR_STAR = "audio_summon_four_star_end";
	public const string SOUND_UI_SUMMON_THREE_STAR = "audio_summon_three_star_end";
	public const string SOUND_BATTLE_1_DIE = "audio_battle_1_die";
	public const string SOUND_BATTLE_1_HURT = "audio_battle_1_hurt";
	public const string SOUND_BATTLE_MOVE = "audio_battle_move";
	public const string SOUND_BATTLE_1_PARRY = "audio_battle_1_parry";
	public const string SOUND_BATTLE_1_START = "audio_battle_1_start";
	public const string SOUND_BATTLE_CANCEL = "audio_battle_cancel";
	public const string SOUND_BATTLE_DIE = "audio_battle_die";
	public const string SOUND_BATTLE_ENEMY_TURN = "audio_battle_enemyturn";
	public const string SOUND_BATTLE_PLAYER_TURN = "audio_battle_playerturn";
	public const string SOUND_BATTLE_HURT = "audio_battle_hurt";
	public const string SOUND_BATTLE_1_MOVE = "audio_battle_1_move";
	public const string SOUND_BATTLE_COMBAT_WIN = "audio_battle_win";
	public const string SOUND_BATTLE_CMOBAT_LOSE = "audio_battle_lose";
	public const string SOUND_BATTLE_READY = "audio_battle_reday";
	/// <summary>
	/// Task statuses 0 to 4 run from none through accepted, completed, awarded and expired.
	/// </summary>
	public const int TASK_TYPE_DAILY = 1;
	public const int TASK_TYPE_MAIN = 2;
	public const int TASK_STATUS_NONE = 0;
	public const int TASK_STATUS_ACCEPT = 1;
	public const int TASK_STATUS_COMPLETED = 2;
	public const int TASK_STATUS_AWARDED = 3;
	public const int TASK_STATUS_EXPIRED = 4;
	/// <summary>
	/// Preference keys are fixed strings, so every player on a device shares the same stored slot
	/// for each of these keys.
	/// </summary>
	public const string PREFS_KEY_COMBAT_ANIMATION = "prefs_key_combat_animation";
	public const string PREFS_KEY_LOCAL_SUMMON_DATA = "prefs_key_local_summon_data";
	public const string PREFS_KEY_LOCAL_ARENA_DATA = "prefs_key_local_arena_data";
	public const string PREFS_KEY_LOCAL_CLIENT_DB = "prefs_key_local_client_DB";
	/// <summary>
	/// This is an instance field, not const or static, so it only exists on a constructed
	/// GameConstant. Its value is built once, when the instance is created, from the current
	/// GameData.actor.id; an actor id of 42 gives "42_unfinished_combat_report". A later change of
	/// actor does not update an existing instance.
	/// </summary>
	public string PREFS_KEY = GameData.actor.id + "_unfinished_combat_report";
	/// <summary>
	/// Chain combat results use 0 for not fought, 1 for an attacker win and 2 for a defender win.
	/// </summary>
	public const int CHAIN_COMBAT_NOT_BATTLE = 0;
	public const int CHAIN_COMBAT_ATTACK_WIN = 1;
	public const int CHAIN_COMBAT_DEFENSE_WIN = 2;
	/// <summary>
	/// Mail attachment states (0 to 2) and mail read states (0 to 2) share numbers but are separate
	/// fields.
	/// </summary>
	public const int MAIL_ATTACHMENT_NON = 0;
	public const int MAIL_ATTACHMENT_AVAILABLE = 1;
	public const int MAIL_ATTACHMENT_PICKED = 2;
	public const int MAIL_STATUS_UNREAD = 0;
	public const int MAIL_STATUS_READ = 1;
	public const int MAIL_STATUS_DELETED = 2;
	/// <summary>
	/// The arena statuses are static but not const. They can be reassigned at runtime, and, unlike
	/// const, they cannot be used as case labels in a switch; compare them with if statements
	/// instead.
	/// </summary>
	public static int ACTOR_ARENA_STATUS_NOT_IN = 0;
	public static int ACTOR_ARENA_STATUS_JOINED = 1;
	public static int ACTOR_ARENA_STATUS_SETTLING = 2;
	public static int ACTOR_ARENA_STATUS_SETTLED = 3;
	public static int ACTOR_ARENA_STATUS_AWARDED = 4;
	/// <summary>
	/// Game function names are the exact strings used to identify each feature, mostly lowercase
	/// with camelCase for "trainTower" and "specialStory".
	/// </summary>
	public const string GAME_FUNCTION_SUMMON = "summon";
	public const string GAME_FUNCTION_CHAIN = "chain";
	public const string GAME_FUNCTION_TRAINTOWER = "trainTower";
	public const string GAME_FUNCTION_ARENA = "arena";
	public const string GAME_FUNCTION_SPECIALSTORY = "specialStory";
	public const string GAME_FUNCTION_TASK = "task";
	public const string GAME_FUNCTION_MERGE = "merge";
	/// <summary>
	/// Like the arena statuses, these help keys are mutable statics rather than const, and each
	/// value equals its field name.
	/// </summary>
	public static string HELP_SUMMON = "HELP_SUMMON";
	public static string HELP_LEVELUP = "HELP_LEVELUP";
	public static string HELP_RARITYUP = "HELP_RARITYUP";
	public static string HELP_MERGEUP = "HELP_MERGEUP";
	public static string HELP_ARENA = "HELP_ARENA";
	/// <summary>
	/// ACTION_ENTER_SERVER, ACTION_LEVEL_UP and ACTION_CREATE_ROLE are strings "1", "2" and "3",
	/// not integers. They must be compared as strings, so the int 1 will not match.
	/// </summary>
	public const string ACTION_ENTER_SERVER = "1";
	public const string ACTION_LEVEL_UP = "2";
	public const string ACTION_CREATE_ROLE = "3";
	/// <summary>
	/// Most of the action strings that follow come in start and end pairs. The hot update has three
	/// end outcomes: ok, fail and pass.
	/// </summary>
	public const string ACTION_HOTUPDATE = "hotupdate";
	public const string ACTION_HOTUPDATE_START = "hotupdate_start";
	public const string ACTION_HOTUPDATE_RESULT = "hotupdate_result";
	public const string ACTION_HOTUPDATE_END_OK = "hotupdate_end_ok";
	public const string ACTION_HOTUPDATE_END_FAIL = "hotupdate_end_fail";
	public const string ACTION_HOTUPDATE_END_PASS = "hotupdate_end_pass";
	public const string ACTION_UNCOMPRESS = "uncompress";
	public const string ACTION_UNCOMPRESS_START = "uncompress_start";
	public const string ACTION_UNCOMPRESS_END = "uncompress_end";
	public const string ACTION_TASK_START = "task_start";
	public const string ACTION_TASK_END = "task_end";
	public const string ACTION_GUIDE_COMBAT_START_1 = "guide_combat_start_1";
	public const string ACTION_GUIDE_COMBAT_END_1 = "guide_combat_end_1";
	public const string ACTION_GUIDE_COMBAT_START_2 = "guide_combat_start_2";
	public const string ACTION_GUIDE_COMBAT_END_2 = "guide_combat_end_2";
	public const string ACITON_GUIDE_COURSE_END = "guide_course_end";
	public const string ACTION_PURCHASE_CANCELED = "purchase_canceled";
	public const string ACTION_ADD_PAYMENT_INFO = "add_payment_info";
	public const string ACTION_TAP_SHOP_BUTTON = "tap_shop_button";
	public const string ACTION_PURCHASED = "purchased";
	public const string LEVELS_ACHIEVED_C1S5 = "levels_achieved_c1s5";
	public const string LEVELS_ACHIEVED_C2S5 = "levels_achieved_c2s5";
	public const string LEVELS_ACHIEVED_C3S5 = "levels_achieved_c3s5";
	/// <summary>
	/// The game-flow labels mix casing. Some values are uppercase copies of the field name, such as
	/// GAMEFLOW_LOGINASYNC_ERROR, and others are lowercase, such as "gameflow_start_game".
	/// Case-sensitive matching needs the value as written.
	/// </summary>
	public const string GAMEFLOW_START_GAME = "gameflow_start_game";
	public const string GAMEFLOW_LOGINASYNC_ERROR = "GAMEFLOW_LOGINASYNC_ERROR";
	public const string GAMEFLOW_SERVER_FAIL = "GAMEFLOW_SERVER_FAIL";
	public const string GAMEFLOW_PURCHASE = "GAMEFLOW_PURCHASE";
	public const string GAMEFLOW_PRELOADASSET_START = "GAMEFLOW_PRELOADASSET_START";
	public const string GAMEFLOW_PRELOADASSET_END = "GAMEFLOW_PRELOADASSET_END";
	public const string GAMEFLOW_HOTUPDATE_START = "gameflow_hotupdate_start";
	public const string GAMEFLOW_HOTUPDATE_END = "gameflow_hotupdate_end";
	public const string GAMEFLOW_LOGIN_START = "gameflow_login_start";
	public const string GAMEFLOW_LOGIN_END = "gameflow_login_end";
	public const string GAMEFLOW_MASTERSERVER_START = "gameflow_masterserver_start";
	public const string GAMEFLOW_MASTERSERVER_END = "gameflow_masterserver_end";
	public const string GAMEFLOW_GAMESERVER_START = "gameflow_gameserver_start";
	public const string GAMEFLOW_GAMESERVER_END = "gameflow_gameserver_end";
	/// <summary>
	/// These guide battle labels drop the "gameflow_" prefix that the other login and server labels
	/// carry.
	/// </summary>
	public const string GAMEFLOW_GUIDE_FIRST_BATTLE_START = "guide_first_battle_start";
	public const string GAMEFLOW_GUIDE_FIRST_BATTLE_END = "guide_first_battle_end";
	public const string GAMEFLOW_GUIDE_SECOND_BATTLE_START = "guide_second_battle_start";
	public const string GAMEFLOW_GUIDE_SECOND_BATTLE_END = "guide_second_battle_end";
	public const string GAMEFLOW_MAIN_CITY = "gameflow_main_city";
	public const string GAMEFLOW_ACTIVATED_RESUME = "gameflow_activated_resume";
	/// <summary>
	/// The step labels use the prefix "newguid_", while NEWGUIDE_ENTER uses "newguide_". Any
	/// consumer matches on these exact values.
	/// </summary>
	public const string NEWGUIDE_ENTER = "newguide_enter";
	public const string NEWGUIDE_STEP1 = "newguid_step1";
	public const string NEWGUIDE_STEP2 = "newguid_step2";
	public const string NEWGUIDE_STEP3 = "newguid_step3";
	public const string NEWGUIDE_STEP4 = "newguid_step4";
	public const string GUIDEOVER = "guideover";
	public const string AF_PURCHASE = "af_purchase";
	/// <summary>
	/// The remaining labels are short lowercase strings for screen opens, combats, tasks and
	/// narration. The string value, not the field name, is what any consumer receives.
	/// </summary>
	public const string GAMEFLOW_SITE_COMPLETE = "site_complete";
	public const string GAMEFLOW_OPEN_MAIN_CITY = "open_main_city";
	public const string GAMEFLOW_OPEN_ARENA = "open_arena";
	public const string GAMEFLOW_OPEN_TASK = "open_task";
	public const string GAMEFLOW_OPEN_CHAIN_CHALLENGE = "open_chain_challenge";
	public const string GAMEFLOW_OPEN_MAIL = "open_mail";
	public const string GAMEFLOW_OPEN_ARTICLE = "open_article";
	public const string GAMEFLOW_OPEN_WORLD_MAP = "open_world_map";
	public const string GAMEFlow_OPEN_STORY = "open_story";
	public const string GAMEFlow_OPEN_SPECIAL_STORY = "open_special_story";
	public const string GAMEFLOW_OPEN_TRAINING_TOWER = "open_training_tower";
	public const string GAMEFLOW_OPEN_MAIN_SUMMON = "open_main_summon";
	public const string GAMEFLOW_CURRENT_SUMMON_FOCUS = "current_summon_focus";
	public const string GAMEFLOW_OPEN_MAIN_SETTING = "open_main_setting";
	public const string GAMEFLOW_OPEN_SHOP = "open_shop";
	public const string GAMEFLOW_OPEN_HERO_TEAM = "open_hero_team";
	public const string GAMEFLOW_OPEN_LEVEL_UP = "open_level_up";
	public const string GAMEFLOW_OPEN_ADVANCE = "open_advance";
	public const string GAMEFLOW_OPEN_SKILL = "open_skill";
	public const string GAMEFLOW_OPEN_MERGE = "open_merge";
	public const string GAMEFLOW_CLICK_COMBAT_ANIMATION = "click_combat_animation";
	public const string GAMEFLOW_START_SITE_COMBAT = "start_site_combat";
	public const string GAMEFLOW_END_SITE_COMBAT = "end_site_combat";
	/// <summary>
	/// GAMEFLOW_SURRENDER carries the value "site_surround", so searches for this event should use
	/// that text.
	/// </summary>
	public const string GAMEFLOW_SURRENDER = "site_surround";
	public const string GAMEFLOW_START_CHAIN_COMBAT = "start_chain_combat";
	public const string GAMEFLOW_END_CHAIN_COMBAT = "end_chain_combat";
	public const string GAMEFLOW_QUIT_CHAIN_COMBAT = "quit_chain_combat";
	public const string GAMEFLOW_ARENA_MATCH = "arena_match";
	public const string GAMEFLOW_ARENA_QUIT_MATCH = "arena_quit_match";
	public const string GAMEFLOW_START_ARENA_COMBAT = "start_arena_combat";
	public const string GAMEFLOW_END_ARENA_COMBAT = "end_arena_combat";
	public const string GAMEFLOW_TASK_COMPLETE = "task_complete";
	public const string GAMEFLOW_TASK_CLAIM = "task_claim";
	public const string GAMEFLOW_TASK_CLAIM_ALL = "task_claim_all";
	/// <summary>
	/// These last labels cover a failed response and the narration events, played and skipped.
	/// </summary>
	public const string GAMEFLOW_RESPONSE_FAIL = "response_fail";
	public const string GAMEFLOW_NARRATION = "narration";
	public const string GAMEFLOW_NARRATION_SKIP = "narration_skip";
}

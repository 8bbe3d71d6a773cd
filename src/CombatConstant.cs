/*
 * Holds the combat system's shared codes as static members of one class that has no methods. The
 * codes cover battle modes and states, event hook names, stat-modifier keys, unit tags, buff, trap
 * and effect resource names, decision and report numbers, role ids and animation event numbers.
 * Nothing here computes anything; other code reads these members to compare codes, label events
 * and look up resources, so each value works as a contract between those readers. Every member is
 * a static field, but only the last group is declared const, so only that group can be used as
 * switch case labels.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Every member is static, so an instance would carry no state. Callers read values through the
/// type name, for example CombatConstant.MAX_AP.
/// </summary>
public class CombatConstant
{
    #region 数据结构定义
    #region behavior
    /// <summary>
    /// The two modes are 0 and 1. An int field left at its default of 0 therefore reads as the
    /// default trial.
    /// </summary>
    public static int COMBAT_TYPE_DEFAULT = 0;          // 初级试炼
    public static int COMBAT_TYPE_ENDLESS_WAR = 1;      // 无尽之战

    /// <summary>
    /// A battle moves through these states in order, 0 to 1 to 2. An unset int status equals 0 and
    /// so reads as not yet started.
    /// </summary>
    public static int COMBAT_STATUS_UNIINITIALIZED = 0;              // 未完成状态
    public static int COMBAT_STATUS_RUNNING = 1;                     // 进行中状态
    public static int COMBAT_STATUS_OVER = 2;                        // 完成状态

    /// <summary>
    /// These match COMBAT_ATTACK_TYPE_PHYSICAL and COMBAT_ATTACK_TYPE_MAGIC further down, which are
    /// also 1 and 2. A value from one group compares equal to its counterpart in the other.
    /// </summary>
    public static int COMBAT_DMG_TYPE_PHYSICAL = 1;             // 物理攻击
    public static int COMBAT_DMG_TYPE_MAGIC = 2;                // 法术攻击

    /// <summary>
    /// Success is 0. The larger values rank from ignorable up to fatal.
    /// </summary>
    public static int OPERATION_OK = 0;                 // 操作成功
    public static int OPERATION_IGNORE = 1;             // 操作忽略
    public static int OPERATION_FATAL =2;               // 操作致命错误
    #endregion

    #region exe point
    /// <summary>
    /// Hook names are plain strings, so they match only by exact text, including case. Most values
    /// are the member name in camel case after an "on" prefix: EXE_POINT_ROUND_END is "onRoundEnd".
    /// Some values differ from that pattern, such as EXE_POINT_HP_HEAL, so always read the string
    /// itself instead of deriving it from the name.
    /// </summary>
    public static string EXE_POINT_COMBAT_BEGIN = "onCombatBegin";
    public static string EXE_POINT_COMBAT_END = "onCombatEnd";
    public static string EXE_POINT_ROUND_BEGIN = "onRoundBegin";
    public static string EXE_POINT_ROUND_END = "onRoundEnd";
    public static string EXE_POINT_BEFORE_ACTION = "onBeforeAction";
    /// <summary>
    /// This hook and the next one form a pair that sits on either side of the handover from one
    /// acting unit to the next.
    /// </summary>
    public static string EXE_POINT_AFTER_CURRENT_EXECUTOR = "onAfterCurrentExecutor";
    public static string EXE_POINT_BEFORE_NEXT_EXECUTOR = "onBeforeNextExecutor";
    public static string EXE_POINT_BEFORE_SKILL = "onBeforeSkill";
    public static string EXE_POINT_AFTER_SKILL = "onAfterSkill";
    public static string EXE_POINT_BEFORE_DIE = "onBeforeDie";
    public static string EXE_POINT_AFTER_DIE = "onAfterDie";
    public static string EXE_POINT_BEFORE_MOVE = "onBeforeMove";
    public static string EXE_POINT_DEFENSE = "onDefense";
    public static string EXE_POINT_AFTER_MOVE = "onAfterMove";
    public static string EXE_POINT_HIT_TARGET = "onHitTarget";
    public static string EXE_POINT_AFTER_DODGE = "onAfterDodge";
    public static string EXE_POINT_AFTER_TARGET_DODGE = "onAfterTargetDodge";
    public static string EXE_POINT_KILL_TARGET = "onKillTarget";
    public static string EXE_POINT_ROLE_DIED = "onRoleDied";
    /// <summary>
    /// Four hooks cover a counterattack from both sides. There is a before and an after for the
    /// unit striking back, and a before and an after for the unit being struck back.
    /// </summary>
    public static string EXE_POINT_BEFORE_BEAT_BACK = "onBeforeBeatBack";
    public static string EXE_POINT_BEFORE_BEEN_BEAT_BACK = "onBeforeBeenBeatBack";
    public static string EXE_POINT_AFTER_BEEN_BEAT_BACK = "onAfterBeenBeatBack";
    public static string EXE_POINT_AFTER_BEAT_BACK = "onAfterBeatBack";    
    public static string EXE_POINT_BUFF_GAIN = "onBuffGain";
    public static string EXE_POINT_BUFF_REMOVE = "onBuffRemove";
    public static string EXE_POINT_ROLE_JOIN = "onRoleJoin";
    public static string EXE_POINT_TRAP_JOIN = "onTrapJoin";
    public static string EXE_POINT_TRAP_REMOVE = "onTrapRemove";
    public static string EXE_POINT_AFTER_SUMMON_RESERVE = "onAfterSummonReserve";

    /// <summary>
    /// These three outcome hooks are separate strings from EXE_POINT_COMBAT_END. A listener for the
    /// end of combat does not receive the win, loss or time-out names unless it registers them too.
    /// </summary>
    public static string EXE_POINT_COMBAT_WIN = "onCombatWin";      
    public static string EXE_POINT_COMBAT_LOSS = "onCombatLoss";
    public static string EXE_POINT_COMBAT_TIME_EXPIRED = "onCombatTimeExpired";

    /**
     * 攻击之前判定扩充
     */
    public static string EXE_POINT_BEFORE_ATTACK_CHACK = "onBeforeAttackChack";
    /// <summary>
    /// Two team-change hooks with distinct strings: one without a prefix and one with an "After"
    /// prefix.
    /// </summary>
    public static string EXE_POINT_AFTER_TEAM_CHANGE = "onAfterTeamChange";
    public static string EXE_POINT_TEAM_CHANGE = "onTeamChange";

    /// <summary>
    /// EXE_POINT_END_ATTACK, EXE_POINT_END_BATTLE and EXE_POINT_MOVE_END each have a T_ counterpart
    /// below that carries "Test" in its string.
    /// </summary>
    public static string EXE_POINT_END_ATTACK = "onEndAttack";
    public static string EXE_POINT_END_BATTLE = "onEndBattle";
    public static string EXE_POINT_MOVE_END = "onMoveEnd";
    public static string EXE_POINT_AFTER_STRUCK = "onAfterStruck";

    /**
    * 攻击之前判定
    */
    public static string T_EXE_POINT_BEFORE_ATTACK = "onTestBeforeAttack";
    /**
     * 攻击之前判定扩充
     */
    public static string T_EXE_POINT_BEFORE_ATTACK_CHACK = "onTestBeforeAttackChack";
    /// <summary>
    /// Each T_ member inserts "Test" after "on" in the matching EXE_POINT string. For example,
    /// "onAfterAttack" becomes "onTestAfterAttack". The two sets never collide as strings, so a
    /// listener for one name is not reached by the other.
    /// </summary>
    public static string T_EXE_POINT_AFTER_ATTACK = "onTestAfterAttack";
    public static string T_EXE_POINT_END_BATTLE = "onTestEndBattle";
    public static string T_EXE_POINT_BEFORE_STRUCK = "onTestBeforeStruck";
    public static string T_EXE_POINT_MOVE_END = "onTestMoveEnd";

    /// <summary>
    /// These are the non-test partners of the T_ hooks above: BEFORE_ATTACK, AFTER_ATTACK and
    /// BEFORE_STRUCK each have a "Test" twin. BEFORE_TEAM_ACTION and AFTER_ACTION have no twin.
    /// </summary>
    public static string EXE_POINT_BEFORE_TEAM_ACTION = "onBeforeTeamAction";
    public static string EXE_POINT_AFTER_ACTION = "onAfterAction";
    public static string EXE_POINT_BEFORE_STRUCK = "onBeforeStruck";
    public static string EXE_POINT_BEFORE_ATTACK = "onBeforeAttack";
    public static string EXE_POINT_AFTER_ATTACK = "onAfterAttack";



    /// <summary>
    /// The heal hook ends in "Action", unlike most hooks here. Its test twin keeps the same
    /// pattern: "onTestHpHealAction".
    /// </summary>
    public static string EXE_POINT_HP_HEAL = "onHpHealAction";
    public static string T_EXE_POINT_HP_HEAL = "onTestHpHealAction";
    #endregion
    #region buff calculation

    #region buff
    /// <summary>
    /// Six key families (Buff, DeBuff, Aura, DeAura, Skill, DeSkill) each define the same five
    /// stats: Speed, Move, DefPhy, DefMag and Dmg. Each string is the family prefix joined to the
    /// stat suffix, for example DeAura plus DefMag gives "DeAuraDefMag". This keeps all thirty keys
    /// distinct.
    /// </summary>
    public static string BUFF_KEY_SPEED = "BuffSpeed";
    public static string BUFF_KEY_MOVE = "BuffMove";
    public static string BUFF_KEY_DEFPHY = "BuffDefPhy";
    public static string BUFF_KEY_DEFMAG = "BuffDefMag";
    public static string BUFF_KEY_DMG = "BuffDmg";
    #endregion

    #region debuff
    /// <summary>
    /// The "De" prefix marks the negative counterpart of the Buff family above. The five stat
    /// suffixes are unchanged.
    /// </summary>
    public static string DEBUFF_KEY_SPEED = "DeBuffSpeed";
    public static string DEBUFF_KEY_MOVE = "DeBuffMove";
    public static string DEBUFF_KEY_DEFPHY = "DeBuffDefPhy";
    public static string DEBUFF_KEY_DEFMAG = "DeBuffDefMag";
    public static string DEBUFF_KEY_DMG = "DeBuffDmg";
    #endregion

    #region aura
    /// <summary>
    /// Aura keys follow the same prefix-plus-stat pattern as the buff keys, with "Aura" as the
    /// prefix.
    /// </summary>
    public static string AURA_KEY_SPEED = "AuraSpeed";
    public static string AURA_KEY_MOVE = "AuraMove";
    public static string AURA_KEY_DEFPHY = "AuraDefPhy";
    public static string AURA_KEY_DEFMAG = "AuraDefMag";
    public static string AURA_KEY_DMG = "AuraDmg";
    #endregion

    #region deaura
    /// <summary>
    /// The negative aura keys combine "DeAura" with the same five suffixes.
    /// </summary>
    public static string DEAURA_KEY_SPEED = "DeAuraSpeed";
    public static string DEAURA_KEY_MOVE = "DeAuraMove";
    public static string DEAURA_KEY_DEFPHY = "DeAuraDefPhy";
    public static string DEAURA_KEY_DEFMAG = "DeAuraDefMag";
    public static string DEAURA_KEY_DMG = "DeAuraDmg";
    #endregion

    #region skill
    /// <summary>
    /// Skill-sourced keys use the "Skill" prefix. This keeps them separate from identical stats
    /// granted by buffs or auras.
    /// </summary>
    public static string SKILL_KEY_SPEED = "SkillSpeed";
    public static string SKILL_KEY_MOVE = "SkillMove";
    public static string SKILL_KEY_DEFPHY = "SkillDefPhy";
    public static string SKILL_KEY_DEFMAG = "SkillDefMag";
    public static string SKILL_KEY_DMG = "SkillDmg";
    #endregion

    #region deskill
    /// <summary>
    /// The negative skill keys use the "DeSkill" prefix, which completes the sixth family.
    /// </summary>
    public static string DESKILL_KEY_SPEED = "DeSkillSpeed";
    public static string DESKILL_KEY_MOVE = "DeSkillMove";
    public static string DESKILL_KEY_DEFPHY = "DeSkillDefPhy";
    public static string DESKILL_KEY_DEFMAG = "DeSkillDefMag";
    public static string DESKILL_KEY_DMG = "DeSkillDmg";
    #endregion
    #endregion

    #region addition category
    /// <summary>
    /// Tag strings use two spellings. Lowercase camel case is used for abilities and immunities,
    /// such as "flyer" and "immuneToFire". A "Tag" prefix is used for damage kind, weapon, arms,
    /// range and colour, such as "TagSword". Lookups must use the exact case shown.
    /// </summary>
    public static string ADDITION_CATEGORY_FLYER = "flyer";
    public static string ADDITION_CATEGORY_RANGER = "ranger";
    public static string ADDITION_CATEGORY_UNDEAD = "undead";
    public static string ADDITION_CATEGORY_DEMON = "demon";
    public static string ADDITION_CATEGORY_UNBLOCKABLE = "unblockable";
    public static string ADDITION_CATEGORY_FLOAT = "float";
    public static string ADDITION_CATEGORY_INVISIBLE = "invisible";
    public static string ADDITION_CATEGORY_DETECTED = "detected";
    public static string ADDITION_CATEGORY_STEALTH = "stealth";
    public static string ADDITION_CATEGORY_NO_BLOCKING = "noBlocking";
    public static string ADDITION_CATEGORY_NO_AP = "noAp";
    public static string ADDITION_CATEGORY_NO_KILLING_AP_BONUS = "noKillingApBonus";
    public static string ADDITION_CATEGORY_ANTIBEATBACK = "antiBeatback";
    public static string ADDITION_CATEGORY_ENDLESSBEATBACK = "endlessBeatback";
    public static string ADDITION_CATEGORY_RANGE_BEATBACK = "rangeBeatback";
    public static string ADDITION_CATEGORY_NO_RANGE_PUNISH = "noRangePunish";
    public static string ADDITION_CATEGORY_NO_MELEE_PUNISH = "noMeleePunish";
    public static string ADDITION_CATEGORY_INVIOLABLE = "inviolable";
    public static string ADDITION_CATEGORY_LIFELESS = "lifeless";
    public static string ADDITION_CATEGORY_PASSABLE_TO_FRIEND = "passableToFriend";
    public static string ADDITION_CATEGORY_ENDLESS_BOSS = "endlessBoss";
    /// <summary>
    /// From here through IMMUNE_TO_ROOT are ten immunity tags. Each one is "immuneTo" followed by
    /// the effect name.
    /// </summary>
    public static string ADDITION_CATEGORY_IMMUNE_TO_STUN = "immuneToStun";
    public static string ADDITION_CATEGORY_IMMUNE_TO_TRAP = "immuneToTrap";
    public static string ADDITION_CATEGORY_IMMUNE_TO_FIRE = "immuneToFire";
    public static string ADDITION_CATEGORY_IMMUNE_TO_FEAR = "immuneToFear";
    public static string ADDITION_CATEGORY_IMMUNE_TO_PETRIFY = "immuneToPetrify";
    public static string ADDITION_CATEGORY_IMMUNE_TO_COLD = "immuneToCold";
    public static string ADDITION_CATEGORY_IMMUNE_TO_POISON = "immuneToPoison";
    public static string ADDITION_CATEGORY_IMMUNE_TO_FORCE_MOVE = "immuneToForceMove";
    public static string ADDITION_CATEGORY_IMMUNE_TO_FROZEN = "immuneToFrozen";
    public static string ADDITION_CATEGORY_IMMUNE_TO_ROOT = "immuneToRoot";

    /// <summary>
    /// Tag versions of the two damage types whose numeric codes are 1 and 2 above.
    /// </summary>
    public static string ADDITION_CATEGORY_PHYSICAL_DAMAGE = "TagPhysicalDamage";
    public static string ADDITION_CATEGORY_MAGIC_DAMAGE = "TagMagicDamage";

    /// <summary>
    /// Each weapon tag here has a numeric COMBAT_WEAPON_TYPE id. The order differs, though: BOW is
    /// listed fourth here but has id 5, and GLOVE is listed last but has id 4. Pair tags with ids
    /// by name, not by position.
    /// </summary>
    public static string ADDITION_CATEGORY_SWORD = "TagSword";
    public static string ADDITION_CATEGORY_LANCE = "TagLance";
    public static string ADDITION_CATEGORY_AXE = "TagAxe";
    public static string ADDITION_CATEGORY_BOW = "TagBow";
    public static string ADDITION_CATEGORY_STAFF = "TagStaff";
    public static string ADDITION_CATEGORY_STAFF_HP = "TagStaffHp";
    public static string ADDITION_CATEGORY_GLOVE = "TagGlove";

    /// <summary>
    /// These four arms tags follow the same order as COMBAT_ARMS_TYPE ids 1 to 4.
    /// </summary>
    public static string ADDITION_CATEGORY_INFANTRY = "TagInfantry";
    public static string ADDITION_CATEGORY_CAVALRY = "TagCavalry";
    public static string ADDITION_CATEGORY_FLY = "TagFly";
    public static string ADDITION_CATEGORY_ARMOR = "TagArmor";

    /// <summary>
    /// String forms of the two attack-range kinds whose numeric codes further down are DRESSER = 1
    /// and REMOTE = 0.
    /// </summary>
    public static string ADDITION_CATEGORY_DRESSER = "TagDresser";
    public static string ADDITION_CATEGORY_REMOTE = "TagRemote";


    /// <summary>
    /// These colour tags follow the same order as COMBAT_ATTRIBUTE_TYPE ids 1 to 4.
    /// </summary>
    public static string ADDITION_CATEGORY_RED = "TagRed";
    public static string ADDITION_CATEGORY_GREEN = "TagGreen";
    public static string ADDITION_CATEGORY_BLUE = "TagBlue";
    public static string ADDITION_CATEGORY_COLORLESS = "TagColorless";

    /// <summary>
    /// These two weapon strings are lowercase without the "Tag" prefix, and no COMBAT_WEAPON_TYPE
    /// id in this class corresponds to them.
    /// </summary>
    public static string ADDITION_CATEGORY_CROSSBOW = "crossbow";
    public static string ADDITION_CATEGORY_HAND = "hand";

    #endregion

    #region attack range

    /// <summary>
    /// Numbered 1 to 4. This is a separate scale from COMBAT_ATTACK_RANGE_DRESSER and
    /// COMBAT_ATTACK_RANGE_REMOTE, which use 1 and 0.
    /// </summary>
    public static int POSIBLE_ATTACK_TYPE_MELEE = 1;
    public static int POSIBLE_ATTACK_TYPE_RANGE_FULL = 2;
    public static int POSIBLE_ATTACK_TYPE_RANGE_HALF = 3;
    public static int POSIBLE_ATTACK_TYPE_CAST = 4;

    #endregion

    #region buff resource

    /// <summary>
    /// Resource names share the "Buff" prefix with the BUFF_KEY strings but never equal them. For
    /// example, "BuffStunned" is not any stat key, so the two tables cannot be confused by value.
    /// </summary>
    public static string BUFF_RESOURCE_ARCANE_ORB = "BuffArcaneOrb";
    public static string BUFF_RESOURCE_DAMAGE_TRANSFER = "BuffDamageTransfer";
    public static string BUFF_RESOURCE_ENERGY_SHIELD = "BuffEnergyShield";
    public static string BUFF_RESOURCE_COMMANDER_AURA = "BuffCommanderAura";
    public static string BUFF_RESOURCE_STUNNED = "BuffStunned";
    public static string BUFF_RESOURCE_PETRIFIED = "BuffPetrified";
    public static string BUFF_RESOURCE_ARCTIC_AURA = "BuffArcticAura";

    /// <summary>
    /// There are three levels of one armour buff, and the trailing digit in the string gives the
    /// level. They are listed from highest to lowest.
    /// </summary>
    public static string BUFF_RESOURCE_ELECTRIC_ARMOR3 = "BuffElectricArmor3";  // 雷电甲Lv3
    public static string BUFF_RESOURCE_ELECTRIC_ARMOR2 = "BuffElectricArmor2";  // 雷电甲Lv2
    public static string BUFF_RESOURCE_ELECTRIC_ARMOR1 = "BuffElectricArmor1";  // 雷电甲Lv1

    public static string BUFF_RESOURCE_FREEZING = "BuffFreezing";               // 冻结
    public static string BUFF_RESOURCE_POISONED = "BuffPoisoned";               // 中毒

    public static string BUFF_RESOURCE_NIHILITY = "BuffNihility";               // 虚无
    public static string BUFF_RESOURCE_AMBUSH = "BuffAmbush";                   // 潜伏；

    public static string BUFF_RESOURCE_TWINE = "BuffTwine";                     // 藤蔓
    public static string BUFF_RESOURCE_ROOT = "BuffRoot";                       // 诅咒藤蔓


    public static string BUFF_RESOURCE_POISON_GAS = "BuffPoisonGas";            // 毒气云雾
    public static string BUFF_RESOURCE_POISON_FROG = "BuffPoisonFrog";          // 剧毒蟾蜍
    public static string BUFF_RESOURCE_RABIES = "BuffRabies";                   // 残暴
    public static string BUFF_RESOURCE_CONFUSED = "BuffConfused";               // 兴奋剂
    public static string BUFF_RESOURCE_NETTED = "BuffNetted";                   // 渔网
    public static string BUFF_RESOURCE_INSPIRE = "BuffInspire";                 // 鼓舞光环
    #endregion

    #region trap resource

    /// <summary>
    /// Trap resources use their own "Trap" prefix, which keeps them distinct from buff resource
    /// strings.
    /// </summary>
    public static string TRAP_RESOURCE_FIRE_EMBER = "TrapFireEmber";        // 火焰之烬
    public static string TRAP_RESOURCE_POISON_FOG = "TrapPoisonFog";        // 剧毒云雾
    public static string TRAP_RESOURCE_HUNTING_TRAP = "TrapHuntingTrap";    // 狩猎陷阱

    #endregion

    #region animation effect
    /// <summary>
    /// Effect names carry an "Eff" prefix. The member name does not always match the string:
    /// AE_HP_INC is "EffHeal".
    /// </summary>
    public static string AE_HP_INC = "EffHeal";
    public static string AE_SCARED = "EffScared";
    public static string AE_ATTACK_INC = "EffAttackInc";
    public static string AE_ATTACK_DEC = "EffAttackDec";
    public static string AE_DEFENCE_INC = "EffDefenceInc";
    public static string AE_DEFENCE_DEC = "EffDefenceDec";
    public static string AE_LIFE_STEAL = "EffLifeSteal";
    public static string AE_POISON = "EffPoison";
    public static string AE_DRACULAS_SWORD = "EffDraculasSword";
    public static string AE_SPIKE_DMG = "EffSpikeDmg";    
    #endregion

    #region skill 

    /// <summary>
    /// skill type
    /// </summary>
    public static int SKILL_TYPE_DEFAULT = 100;//技能表格里没有的，程序给与的一个默认值
    /// <summary>
    /// Table skill types run from 1 to 7. SKILL_TYPE_DEFAULT is 100, outside that range, so a
    /// program-assigned default never equals a table value. Types 4, 5 and 6 are three separate
    /// passive kinds.
    /// </summary>
    public static int SKILL_TYPE_WEAPON = 1;            // 普攻
    public static int SKILL_TYPE_ULT = 2;               // 大招
    public static int SKILL_TYPE_STUNT = 3;             // 特技
    public static int SKILL_TYPE_PASSIVE = 4;           // 被动
    public static int SKILL_TYPE_PASSIVE_B = 5;           // 被动
    public static int SKILL_TYPE_PASSIVE_C = 6;           // 被动
    public static int SKILL_TYPE_SPECIALITY = 7;        // 专精

    /// <summary>
    /// Assist kinds are PascalCase strings. Unlike the hook names, they have no "on" prefix.
    /// </summary>
    public static string SKILL_ASSIST_TYPE_REFRESH = "Refresh";                 // 动作条恢复
    public static string SKILL_ASSIST_TYPE_RESTORE = "Restore";                 // 单位复活
    public static string SKILL_ASSIST_TYPE_HEAL = "Heal";                       // 周围措施的单位回复体力百分比
    public static string SKILL_ASSIST_TYPE_HEAL_NOWEAPON = "HealNoWeapon";      // 措施回复体力比例
    public static string SKILL_ASSIST_TYPE_RALLY = "Rally";                     // 解除自身的debuff效果
    public static string SKILL_ASSIST_TYPE_MOVEMENT = "MovementAssist";         // 大招使自己移动
    #endregion

    #region decision
    /// <summary>
    /// The first five decisions run consecutively from 0, so an unset int decision equals DEFENSE.
    /// The rest are multiples of ten from 10 to 70; 40 is not assigned here.
    /// </summary>
    public static int COMBAT_DECISION_DEFENSE = 0;              // 防御
    public static int COMBAT_DECISION_MOVE = 1;                 // 移动
    public static int COMBAT_DECISION_ATTACK = 2;               // 攻击
    public static int COMBAT_DECISION_WAIT = 3;                 // 等待
    public static int COMBAT_DECISION_SUMMON_RESERVE = 4;       // 召唤卡牌
    public static int COMBAT_DECISION_AUTO = 10;                // 自动
    public static int COMBAT_DECISION_TERMINATE = 20;           // 中止
    public static int COMBAT_DECISION_END_ROUND = 30;           // 结束回合
    public static int COMBAT_DECISION_SWAP_APACES = 50;
    public static int COMBAT_DECISION_ALL_DEFENSE = 60;         // 全体防御
    public static int COMBAT_DECISION_RESURRECTION = 70;        // 复活
    #endregion
    #endregion

    #region AI战斗
    #region 通用属性
    #region serial type
    /// <summary>
    /// Element kinds 0 to 3. EMPTY is 0, so a default int reads as empty.
    /// </summary>
    public static int SERIAL_ELE_EMPTY = 0;
    public static int SERIAL_ELE_ROLE = 1;
    public static int SERIAL_ELE_ROUND = 2;
    public static int SERIAL_ELE_ROUND_OVER = 3;
    #endregion
    #region serial behavior
    /// <summary>
    /// Behaviour codes start at 1, so 0 is not a valid behaviour here.
    /// </summary>
    public static int SERIAL_BEHAV_OUTER_MOVE = 1;
    public static int SERIAL_BEHAV_INNER_MOVE = 2;
    public static int SERIAL_BEHAV_ADDED = 3;
    public static int SERIAL_BEHAV_REMOVE = 4;
    #endregion
    #region sync type
    /// <summary>
    /// NEVER is 0, so a default int reads as never synchronising.
    /// </summary>
    public static int SYNC_TYPE_NEVER = 0;
    public static int SYNC_TYPE_ROUND = 1;
    public static int SYNC_TYPE_STEP = 2;
    #endregion
    #region role type
    /// <summary>
    /// Role kinds 1 to 4. TERRAIN is a role kind here alongside the fighting kinds.
    /// </summary>
    public static int COMBAT_ROLE_TYPE_MINI = 1;
    public static int COMBAT_ROLE_TYPE_HERO = 2;
    public static int COMBAT_ROLE_TYPE_BOSS = 3;
    public static int COMBAT_ROLE_TYPE_TERRAIN = 4;
    #endregion
    #region attack range
    /// <summary>
    /// Note the ordering: REMOTE is 0 and DRESSER is 1. An unset int range therefore equals REMOTE.
    /// </summary>
    public static int COMBAT_ATTACK_RANGE_DRESSER = 1;      // OxO

    public static int COMBAT_ATTACK_RANGE_REMOTE = 0;
    #endregion
    #region attribute type
    /// <summary>
    /// Numeric colours 1 to 4, in the same order as the Tag colour strings.
    /// </summary>
    public static int COMBAT_ATTRIBUTE_TYPE_RED = 1;
    public static int COMBAT_ATTRIBUTE_TYPE_GREEN = 2;
    public static int COMBAT_ATTRIBUTE_TYPE_BLUE = 3;
    public static int COMBAT_ATTRIBUTE_TYPE_COLORLESS = 4;
    #endregion
    #region arms type
    /// <summary>
    /// Numeric arms kinds 1 to 4, matching the Tag arms strings in order.
    /// </summary>
    public static int COMBAT_ARMS_TYPE_INFANTRY = 1;
    public static int COMBAT_ARMS_TYPE_CAVALRY = 2;
    public static int COMBAT_ARMS_TYPE_FLY = 3;
    public static int COMBAT_ARMS_TYPE_ARMOR = 4;
    #endregion
    #region weapon type
    /// <summary>
    /// Weapon ids 1 to 7. COMBAT_WEAPON_TYPE_TAFF_HP is 7 and sits next to STAFF at 6, matching the
    /// adjacent STAFF and STAFF_HP tags.
    /// </summary>
    public static int COMBAT_WEAPON_TYPE_SWORD = 1;
    public static int COMBAT_WEAPON_TYPE_LANCE = 2;
    public static int COMBAT_WEAPON_TYPE_AXE = 3;
    public static int COMBAT_WEAPON_TYPE_GLOVE = 4;
    public static int COMBAT_WEAPON_TYPE_BOW = 5;
    public static int COMBAT_WEAPON_TYPE_STAFF = 6;
    public static int COMBAT_WEAPON_TYPE_TAFF_HP = 7;
    #endregion
    #region attack type
    /// <summary>
    /// Same values as COMBAT_DMG_TYPE_PHYSICAL and COMBAT_DMG_TYPE_MAGIC, so the two groups compare
    /// equal.
    /// </summary>
    public static int COMBAT_ATTACK_TYPE_PHYSICAL = 1;
    public static int COMBAT_ATTACK_TYPE_MAGIC = 2;
    #endregion
    #region Team Type

    /// <summary>
    /// Team sides start at 1. OBSTRUCT, at 3, is a third side beside attack and defence.
    /// </summary>
    public static int COMBAT_TEAM_TYPE_ATTACK = 1;
    public static int COMBAT_TEAM_TYPE_DEFENSE = 2;
    public static int COMBAT_TEAM_TYPE_OBSTRUCT = 3;

    #endregion
    #region special skill

    public static int COMBAT_SPECIAL_SKILL_MELEE = 1;                       // 近战英雄专精

    #endregion

    #region move fee
    /// <summary>
    /// A hilly tile is charged this fixed value of 2.
    /// </summary>
    public static int HILLYAREA_CONSUME_MOVE = 2;       // 起伏地带消耗行动
    #endregion

    #region follow attack
    /// <summary>
    /// The value 5 is what marks a tile for follow attacks. It must stay distinct from other marks
    /// stored on tiles.
    /// </summary>
    public static int FOLLOW_ATTACK_FLAG = 5;           // the follow attack mark on tile
    #endregion
    #endregion
    #region role
    /// <summary>
    /// This is 100 and is a separate value from DEFAULT_COMBAT_ROUND_LIMIT, which is 9.
    /// </summary>
    public static int MAX_ROUND = 100;      // 最多回合参战人员数
    #endregion
    #region combat
    #region translator

    #region hint translator
    /// <summary>
    /// These are text keys for a translator, all in lowercase with a "combat_" prefix, not display
    /// text.
    /// </summary>
    public static string HINT_CANNOT_MOVE = "combat_immovable";
    public static string HINT_SKIP = "combat_skip";
    public static string HINT_DEFENSE = "combat_defense";
    public static string HINT_PARRY = "combat_parry";
    #endregion
    #region combat result
    /// <summary>
    /// Only NOT_OVER is negative, and ROUND_OUT is 0. A "finished" test written as result &gt; 0
    /// would therefore miss round-outs. Compare against COMBAT_NOT_OVER directly.
    /// </summary>
    public static int COMBAT_NOT_OVER = -1;             // 战斗未结束
    public static int COMBAT_OVER_ATTACKER_WIN = 1;     // 战斗完结-进攻胜
    public static int COMBAT_OVER_DEFENDER_WIN = 2;     // 战斗完结-防卫胜
    public static int COMBAT_OVER_TERMINATED = 3;       // 战斗完结-中止
    public static int COMBAT_OVER_ROUND_OUT = 0;              // 战斗完结-回合数超限
    #endregion
    #region victory reason
    /// <summary>
    /// KO takes 0, the int default. The survivor, damage and defender reasons take 1, 2 and 3.
    /// </summary>
    public static int VICTORY_REASON_MORE_SURVIVORS = 1;    // 胜利原因--残存
    public static int VICTORY_REASON_MORE_DAMAGE = 2;       // 胜利原因--伤害
    public static int VICTORY_REASON_KO = 0;                // 胜利原因--K.O
    public static int VICTORY_REASON_DEFENDER = 3;       // 胜利原因--防卫胜
    #endregion
    #region component
    /// <summary>
    /// Three guide layers numbered 1 to 3. None uses 0.
    /// </summary>
    public static int GUIDE_TARGET_LAYER_BATTLE_GROUND = 1;
    public static int GUIDE_TARGET_LAYER_UI = 2;
    public static int GUIDE_TARGET_LAYER_CITY_GROUND = 3;
    #endregion
    #region join rule
    /// <summary>
    /// The triple threshold, 7, is above the double threshold, 5. When both count the same
    /// quantity, the double tier is reached first. Both are below the default limit of 9.
    /// </summary>
    public static int DEFAULT_COMBAT_ROUND_LIMIT = 9;            // 默认回合数（可关）
    public static int ENDLESS_WAR_DOUBLE_SUMMON_CONDITION = 5;          // 无尽召唤双倍产生条件
    public static int ENDLESS_WAR_TRIPLE_SUMMON_CONDITION = 7;          // 无尽召唤三倍召唤条件
    #endregion
    #region AP rule
    /// <summary>
    /// The attack gain of 250 is a quarter of the 1000 cap. Adding the 300 kill bonus gives 550,
    /// which is over half of the cap.
    /// </summary>
    public static int MAX_AP = 1000;                             // 最大AP
    public static int COMBAT_AP_GAIN_ATTACK_BASE = 250;               // applying it,+attack ap
    public static int COMBAT_AP_GAIN_KILLING_BONUS = 300;               // 击杀增加额外行动计量
    #endregion

    #region effective shoot range
    /// <summary>
    /// The range is expressed in the half units noted beside it, so 5 here means five half units.
    /// </summary>
    public static int COMBAT_EFFECTIVELY_SHOOT_RANGE = 5;            // 远程攻击发挥范围（半码）
    #endregion
    #region Dmg and Def rule
    public static int DMG_LEVEL_CONSTANT = 10;
    public static int DMG_DEF_BASE = 37;
    public static int DEFENSE_DAMAGE_REDUCE = 20;
    /// <summary>
    /// If read as a percentage, 150 is one and a half times. For example, 200 would become 300.
    /// </summary>
    public static int CRITICAL_DAMAGE_PERCENT = 150;                // 暴击伤害
    /// <summary>
    /// The cap is 80. If it is applied as a percentage, at least 20 percent of damage always
    /// remains.
    /// </summary>
    public static int COMBAT_MAX_DMG_REDUCE_PERCENT = 80;                 // 最大减伤
    public static int DEFAULT_CHANCE_DAMP_PER_LEVEL = 20;                // 每级幸运的触发系数降低
    #endregion
    #endregion
    #endregion

    #region combat runtime report
    #region common report
    /// <summary>
    /// Report codes are grouped by range: 0 to 13 are common events, the 100s are operations, 200
    /// to 202 are buff and field messages, 300 is events, and 500 and 501 bracket the attack
    /// presentation.
    /// </summary>
    public static int COMBAT_ACTION_COMBAT_START = 0;      // 战斗开始
    public static int COMBAT_ACTION_COMBAT_OVER = 1;       // 战斗完成
    public static int COMBAT_ACTION_NEW_ROUND = 2;         // 新的回合
    public static int COMBAT_ACTION_ROLE_JOIN = 3;         // 单位进入战场
    public static int COMBAT_ACTION_NEXT_EXECUTOR = 4;     // 新的执行者
    public static int COMBAT_ACTION_SYNC = 5;              // 服务器同步
    public static int COMBAT_ACTION_CLEAN_UP = 6;          // 战斗收尾
    public static int COMBAT_ACTION_GOD = 7;
    public static int COMBAT_ACTION_SERIAL = 8;            // 调整战斗顺序
    public static int COMBAT_ACTION_TRAP_JOIN = 9;         // 陷阱进入战场
    public static int COMBAT_ACTION_TRAP_REMOVE = 10;      // 陷阱移出战场
    public static int COMBAT_ACTION_SUMMON_RESERVE = 11;   // 召唤卡牌
    public static int COMBAT_ACTION_SYNC_CD = 12;          // CD同步
    public static int COMBAT_ACTION_SYNC_EXP = 13;          // 战斗经验同步        
    #endregion

    #region operation report
    /// <summary>
    /// Operation codes run consecutively from 100 to 105. The 106 code is declared further down, in
    /// the skill partner region.
    /// </summary>
    public static int COMBAT_ACTION_DEFENSE = 100;         // 防御动作(防守方)
    public static int COMBAT_ACTION_MOVE = 101;            // 移动动作
    public static int COMBAT_ACTION_WAIT = 102;            // 等待动作
    public static int COMBAT_ACTION_SKILL = 103;           // 使用技能动作
    public static int COMBAT_ACTION_HINT = 104;            // 气泡提示动作
    public static int COMBAT_ACTION_COATTACK = 105;        // 协攻
    #endregion

    #region buff report
    /// <summary>
    /// 200 starts the buff range; trap and tag messages continue at 201 and 202.
    /// </summary>
    public static int COMBAT_ACTION_BUFF = 200;            // buff行为       
    #endregion

    #region 战场消息
    public static int COMBAT_ACTION_TRAP = 201;            // 陷阱行为
    public static int COMBAT_ACTION_TAG = 202;             // 侍从行为
    #endregion

    #region skill partner
    /**
     * 被动技能事件触发
     */
    public static int COMBAT_ACTION_EVENT = 300;
    
    /**
     * 战斗表现开始
     */
    public static int COMBAT_ACTION_ATTACK_OPEN = 500;

    /**
     * 战斗表现结束
     */
    public static int COMBAT_ACTION_ATTACK_END = 501;

    /// <summary>
    /// This is declared among the skill partner codes, but 106 continues the 100 to 105 operation
    /// range.
    /// </summary>
    public static int COMBAT_ACTION_SKILL_OBSTRUCT = 106;
    #endregion
    #region atom action

    /// <summary>
    /// Atom and effect codes use their own numbering, which overlaps the report codes above. For
    /// example, EFFECT_MISS is 0, as is COMBAT_ACTION_COMBAT_START. A number means something only
    /// together with the field it was read from.
    /// </summary>
    public static int COMBAT_ACTION_RESURRECTION = 31;         // 复活动作
    public static int COMBAT_ACTION_NEW_DEFENSE_ROUND = 21;    // 新防御轮
    public static int COMBAT_ACTION_EFFECT_DECREMENT = 42;
    
    /// <summary>
    /// Miss is 0 and resisted is 1; 2 is not assigned in this block.
    /// </summary>
    public static int COMBAT_ACTION_EFFECT_MISS = 0;            // 未命中
    public static int COMBAT_ACTION_EFFECT_RESISTED = 1;        // 抵抗

    public static int COMBAT_ACTION_EFFECT_DIE = 3;            // 死亡动作
    public static int COMBAT_ACTION_EFFECT_REVIVE = 4;         // 复活动作
    /// <summary>
    /// HP and AP changes occupy 10 to 15, and the crit no-hurt variant sits apart at 19. The member
    /// names distinguish damage from heal, crit from normal and hurt from no-hurt, so each case has
    /// its own code.
    /// </summary>
    public static int COMBAT_ACTION_EFFECT_HP_DAMAGE = 10;     // hp减少
    public static int COMBAT_ACTION_EFFECT_HP_HEAL = 11;       // hp恢复
    public static int COMBAT_ACTION_EFFECT_AP_DAMAGE = 12;     // ap减少
    public static int COMBAT_ACTION_EFFECT_AP_HEAL = 13;       // ap恢复
    public static int COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT = 14;// hp CRIT减少
    public static int COMBAT_ACTION_EFFECT_HP_DAMAGE_NO_HURT = 15;
    public static int COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT_NO_HURT = 19;
    /// <summary>
    /// BEND is 100. As a number that equals COMBAT_ACTION_DEFENSE, so it is meaningful only within
    /// the effect codes.
    /// </summary>
    public static int COMBAT_ACTION_EFFECT_HP_DAMAGE_BEND = 100;// 击弯(反击)

    /// <summary>
    /// Direct changes, 16 and 17, are separate codes from the damage and heal codes 10 to 13.
    /// </summary>
    public static int COMBAT_ACTION_EFFECT_HP = 16;            // 直接HP变化
    public static int COMBAT_ACTION_EFFECT_AP = 17;            // 直接AP变化

    public static int COMBAT_ACTION_EFFECT_MAX_HP = 18;        // 最大HP变化
    public static int COMBAT_ACTION_EFFECT_FORCE_MOVE=20;      // 强制位移

    public static int COMBAT_ACTION_EFFECT_REMOVE_CORPSE = 21;       // 移除尸体
    
    /// <summary>
    /// Codes 22 to 24 mark where an animation effect plays: on attack or hurt, at skill start, and
    /// at skill effect.
    /// </summary>
    public static int COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT = 22; // 攻受流的特殊效果；
    public static int COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START = 23; //SKILL生效的动画播放开始的位置
    public static int COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT = 24;//SKILL生效时的效果
    public static int COMBAT_ACTION_EFFECT_SUMMON_ROLE = 25;      //召唤角色
    public static int COMBAT_ACTION_EFFECT_RESURGENCE = 26;       // 复苏
    public static int COMBAT_ACTION_EFFECT_SUMMON_TRAP = 27;       //召唤陷阱
    public static int COMBAT_ACTION_EFFECT_PARRY = 28;            // 招架
    public static int COMBAT_ACTION_EFFECT_SKILL = 29;            // 技能效果
    public static int COMBAT_ACTION_EFFECT_FORM_CHANGE = 30;      // 变形
    public static int COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT = 31;  // 技能的生效
    public static int COMBAT_ACTION_EFFECT_SKILL_ON_HURT = 32;    // 技能生受
    public static int COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE = 33;  // 技能生攻
    public static int COMBAT_ACTION_EFFECT_SUMMON_RESERVE = 34;// 召唤卡牌
    public static int COMBAT_ACTION_EFFECT_BUFF_ON_HURT = 35;     // buff生受
    public static int COMBAT_ACTION_EFFECT_TAG_ON_HURT = 36;      // tag生受
    public static int COMBAT_ACTION_EFFECT_TRAP_ON_HURT = 37;     // trap生受
    
    public static int COMBAT_ACTION_EFFECT_EXP = 38;              // 战斗经验
    public static int COMBAT_ACTION_EFFECT_SP = 39;               // 专精能量
    public static int COMBAT_ACTION_EFFECT_ACTIONMADE = 40;       // 单位行为完成
    public static int COMBAT_ACTION_EFFECT_INCMT = 41;             // hp mapt aoe req    
    public static int COMBAT_ACTION_EFFECT_ULTSKILL = 43;          // 必杀技能条 
    /// <summary>
    /// Four stat-increase effects occupy 50 to 53, above the other effect codes except BEND.
    /// </summary>
    public static int COMBAT_ACTION_EFFECT_ADDATK = 50;          // 增加攻击
    public static int COMBAT_ACTION_EFFECT_ADDSPD = 51;          // 增加速度
    public static int COMBAT_ACTION_EFFECT_ADDDEF = 52;          // 增加防御
    public static int COMBAT_ACTION_EFFECT_ADDRES = 53;          // 增加抗性
    
    #endregion
    #endregion

    #endregion

    #region 雇佣兵
    # region team1
    #region 近战
    /// <summary>
    /// The hundreds digit follows the group: 1xx is the first group, 2xx axes, 3xx lance and bow,
    /// and 4xx staffs. Ids are not always consecutive; 211 and 302 do not appear.
    /// </summary>
    public static int MERCENARY_ROLE_ID_ORCWARRIOR = 101;        // 兽人战士
    public static int MERCENARY_ROLE_ID_SHARPSHOOTER = 102;      // 狙击手
    public static int MERCENARY_ROLE_ID_GRIFFIN = 103;           // 狮鹫骑士
    public static int MERCENARY_ROLE_ID_FORESTHUNTER = 104;      // 森林猎手
    public static int MERCENARY_ROLE_ID_TAUREN = 105;            // 牛魔
    public static int MERCENARY_ROLE_ID_JUNGLESHAMAN = 106;      // 丛林萨满
    public static int MERCENARY_ROLE_ID_ARCANEWITCH = 107;       // 奥术女术士
    public static int MERCENARY_ROLE_ID_CENTAUR = 108;           // 半人马
    public static int MERCENARY_ROLE_ID_PHANTOM = 109;           // 虚灵
    public static int MERCENARY_ROLE_ID_BANSHEE = 110;           // 女妖
    public static int MERCENARY_ROLE_ID_ARCTICSHAMAN = 111;      // 寒冰萨满
    public static int MERCENARY_ROLE_ID_BEARWARRIOR = 112;       // 熊战士
    public static int MERCENARY_ROLE_ID_MEDUSA = 113;            // 美杜莎
    public static int MERCENARY_ROLE_ID_PALADIN = 114;           // 圣骑士
    #endregion
    #region 斧具
    public static int MERCENARY_ROLE_ID_FRANKENSTEIN = 201;      // 弗兰肯斯坦
    public static int MERCENARY_ROLE_ID_TURTULECAPTAIN = 202;    // 海龟船长
    public static int MERCENARY_ROLE_ID_MAGEHUNTER = 203;        // 巫猎
    public static int MERCENARY_ROLE_ID_FROSTARCHER = 204;       // 寒冰射手
    public static int MERCENARY_ROLE_ID_HELLBOY = 205;           // 虎皮男
    public static int MERCENARY_ROLE_ID_MUMMYPHARAOH = 206;      // 木乃伊法老
    public static int MERCENARY_ROLE_ID_ROCKMAN = 207;           // 石头人
    public static int MERCENARY_ROLE_ID_DRACULA = 208;           // 吸血鬼
    public static int MERCENARY_ROLE_ID_YETI = 209;              // 雪人
    public static int MERCENARY_ROLE_ID_HARPY = 210;             // 鸡血石鸡
    public static int MERCENARY_ROLE_ID_MECHAPUMPKIN = 212;             // 杰克南瓜
    #endregion
    #region 长枪   
    public static int MERCENARY_ROLE_ID_KNIGHT = 301;            // 东方骑士
    #endregion
    #region 弓箭
    public static int MERCENARY_ROLE_ID_GHOSTSAMURAI = 303;      // 幽灵武士
    public static int MERCENARY_ROLE_ID_DARKHUNTER = 304;        // 暗影猎手
    public static int MERCENARY_ROLE_ID_REDNOSE = 305;           // 瞳鼻怪
    public static int MERCENARY_ROLE_ID_SHARKMAN = 306;          // 鲨鱼人
    public static int MERCENARY_ROLE_ID_MECHADOCTOR = 307;          // 机械医生
    #endregion
    #region 杖
    public static int MERCENARY_ROLE_ID_DEATH = 402;             // 死神
    public static int MERCENARY_ROLE_ID_WUKONG = 403;            // 悟空
    public static int MERCENARY_ROLE_ID_FIREDRAGON = 404;        // 火龙
    #endregion
    #endregion
    #endregion

    #region 侍从
    #region 侍从
    #region attribute tag
    /// <summary>
    /// Summoned role ids sit in the 500s, above every mercenary id. 508 and 511 do not appear.
    /// </summary>
    public static int SUMMON_ROLE_ID_ARCTIC_TOTEM = 501;        // 寒冰图腾
    public static int SUMMON_ROLE_ID_BOMBCRAG = 502;            // 爆炸巨岩
    #endregion
    #region career tag
    public static int SUMMON_ROLE_ID_INFANTRY = 503;            // 近战步兵
    public static int SUMMON_ROLE_ID_ARCHER = 504;              // 弓箭兵
    public static int SUMMON_ROLE_ID_ORC = 505;                 // 兽人
    public static int SUMMON_ROLE_ID_SHAMAN = 506;              // 萨满
    #endregion
    #region evil tag
    public static int SUMMON_ROLE_ID_SKELETON = 507;            // 骷髅
    public static int SUMMON_ROLE_ID_JACKAL = 509;              // 胡狼
    #endregion
    #region wild tag
    public static int SUMMON_ROLE_ID_BEAR = 510;                // 魔熊
    public static int SUMMON_ROLE_ID_GOBLIN = 512;              // 侏儒
    #endregion

    #endregion
    #endregion

    #region 战斗动画事件 (COMBAT_EVENT 的 data，SkillHandleProcessor 的 case 标签)
    /// <summary>
    /// Unlike every other member, these are const, which lets them serve as switch case labels. The
    /// values are not contiguous, and ATTACK_02_COMPLETED (17) comes before ATTACK_01_COMPLETED
    /// (18).
    /// </summary>
    public const int COMBAT_ATTACKING = 3;
    public const int COMBAT_HURT = 4;
    public const int COMBAT_SKILL_LOOP = 5;
    public const int COMBAT_SKILL_WALK = 6;
    public const int COMBAT_SKILL_END = 7;
    public const int COMBAT_SKILL_END_COMPLETED = 8;
    public const int COMBAT_HURT_COMPLETED = 11;
    public const int COMBAT_DIE_COMPLETED = 14;
    public const int COMBAT_ATTACK_01 = 15;
    public const int COMBAT_ATTACK_02 = 16;
    public const int COMBAT_ATTACK_02_COMPLETED = 17;
    public const int COMBAT_ATTACK_01_COMPLETED = 18;
    public const int COMBAT_ADD_BUFF_COMPLETED = 19;
    #endregion
}

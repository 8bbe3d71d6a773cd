/*
 * Reads static game data from a database file through one DataService connection and maps each row
 * onto a model class. Init opens that connection and must run before any getter, since every query
 * goes through the field it sets. Close releases it. Each getter sends one SQL statement whose ?
 * placeholders bind to its arguments in order, and it aliases snake_case columns to the model's
 * camelCase member names. Single-row lookups return QueryOne's result as is, while table reads are
 * turned into a List or into a Dictionary keyed by one model field.
 */
using System.Collections.Generic;
using System.Linq;
using UnicSDK;

/// <summary>
/// Nothing is cached between calls. Each getter runs a fresh query, so reading the same table twice
/// costs two round trips to the database.
/// </summary>
public class DBLoader
{
    /// <summary>
    /// Stays null until Init assigns it. A getter called before Init dereferences null and throws
    /// NullReferenceException.
    /// </summary>
    private DataService _connection;

    /// <summary>
    /// Opens nothing; the connection is created only by Init.
    /// </summary>
    public DBLoader()
    {
    }

    /// <summary>
    /// Must be called with the database file path before any query; every getter and Close work on
    /// the DataService created here.
    /// </summary>
    public void Init(string dbPath)
    {
        _connection = new DataService(dbPath);
    }

    public void Close()
    {
        // The null check lets Close be called even if Init never ran.
        if (_connection != null)
        {
            _connection.Close();
        }
    }

    /// <summary>
    /// General entry point for queries that have no named getter. T must implement IModel, and args
    /// fill the ? placeholders left to right. The sequence is returned as DataService produces it,
    /// without ToList, unlike most getters below.
    /// </summary>
    public IEnumerable<T> Query<T>(string query, params object[] args)
        where T : IModel
    {
        return _connection.Query<T>(query, args);
    }

    public ActorAttribute GetActorAttribute(int id)
    {
        // The result goes straight back to the caller with no check here, so a caller that may ask
        // for an unknown id has to handle whatever QueryOne yields for no match.
        return _connection.QueryOne<ActorAttribute>(@"select
        id,
        name,
        resource_code as resourceCode
        from actor_attribute where id=?", id);
    }

    public RoleAttribute GetRoleAttribute(int id)
    {
        return _connection.QueryOne<RoleAttribute>(@"select
        id,
        name,
        max_value as maxValue,
        description,
        resource_code as resourceCode 
        from role_attribute where id=?", id);
    }

    public RoleArm GetRoleArm(int armId)
    {
        return _connection.QueryOne<RoleArm>(@"select
        id,
        name,
        move_range as moveRange,
        description,
        resource_code as resourceCode
        from role_arm where id=?", armId);
    }

    /// <summary>
    /// Weapon rows are selected by the pair (weapon, color). The two placeholders bind in argument
    /// order, so GetRoleWeapon(3, 2) filters weapon=3 and color=2.
    /// </summary>
    public RoleWeapon GetRoleWeapon(int weaponId, int color)
    {
        return _connection.QueryOne<RoleWeapon>(@"select
        weapon,
        color,
        name,
        attack_range as attackRange,
        attack_type as attackType,
        description,
        resource_code as resourceCode
        from role_weapon where weapon=? and color=?", weaponId, color);
    }

    /// <summary>
    /// Looked up by a string code rather than a numeric id. The columns icon_1 to icon_3 are
    /// aliased to icon1 to icon3 so they land on members with those names.
    /// </summary>
    public Resource GetResource(string code)
    {
        return _connection.QueryOne<Resource>(@"select
        code,
        icon_1 as icon1,
        icon_2 as icon2,
        icon_3 as icon3,
        image,
        effect,
        animation,
        script
        from resource where code=?", code);
    }

    public Dictionary<int, Chapter> GetChapters()
    {
        IEnumerable<Chapter> list = _connection.Query<Chapter>(@"select
        id,
        chapter_type as chapterType,
        sn,
        title,
        name,
        world_id as worldId,
        resource_code as resourceCode,
        chain_id as chainId,
        series_name as seriesName,
        chain_limit as chainLimit,
        sn_str as snStr
        from chapter");
        // Each chapter is keyed by id. ToDictionary throws ArgumentException if two rows share an
        // id, so the whole load fails on a duplicate.
        return list.ToDictionary(val => val.id);
    }

    public Dictionary<int, HeroSkill> GetHeroSkills(int heroId)
    {
        IEnumerable<HeroSkill> list = _connection.Query<HeroSkill>(@"select
        hero_id as heroId,
        category_id as categoryId,
        require_star as requireStar
        from hero_skill where heroId=?", heroId);
        // Keyed by categoryId, so one hero can hold only one row per skill category, and a second
        // row with the same category makes ToDictionary throw. A hero with no rows gives an empty
        // dictionary.
        return list.ToDictionary(val => val.categoryId);
    }

    public Dictionary<int, Site> GetSites()
    {
        // Loads the whole site table in a single query, including team ids, member limits, map id
        // and reward code for every site.
        IEnumerable<Site> list = _connection.Query<Site>(@"select
        id,
        chapter_id as chapterId,
        sn,
        site_type as siteType,
        site_difficult as siteDifficult,
        name,
        description,
        consume_stamina as consumeStamina,
        attacker_team_id as attackerTeamId,
        attacker_member_limit as attackerMemberLimit,
        defender_team_id as defenderTeamId,
        defender_member_limit as defenderMemberLimit,
        model,
        map_id as mapId,
        round_limit as roundLimit,
        reward_code as rewardCode,
        client_check as clientCheck,
        hidden_component as hiddenComponent,
        unlock_function as unlockFunction
        from site");
        // A duplicate site id makes ToDictionary throw ArgumentException.
        return list.ToDictionary(val => val.id);
    }

    public Dictionary<int, ChainChallenge> GetChainChallenges()
    {
        IEnumerable<ChainChallenge> list = _connection.Query<ChainChallenge>(@"select
        id,
        chain_type as chainType,
        sn,
        name,
        world_id as worldId,
        resource_code as resourceCode
        from chain_challenge");
        return list.ToDictionary(val => val.id);
    }

    public List<RoleAttributeGrow> GetRoleAttributeGrow()
    {
        IEnumerable<RoleAttributeGrow> list = _connection.Query<RoleAttributeGrow>(@"select 
        character_id as characterId,
        star,
        attribute_grow_point as attributeGrowPoint,
        attribute_grow_level as attributeGrowLevel
        from role_attribute_grow");
        // Kept as an unkeyed list, so a caller who wants one character and star scans it.
        return list.ToList();
    }

    public Dictionary<int, HeroExpRequire> GetHeroLevels()
    {
        IEnumerable<HeroExpRequire> list = _connection.Query<HeroExpRequire>(@"select
        level,
        exp_require as expRequire,
        gain_sp as gainSp,
        cumulative_exp_required as cumulativeExpRequired
        from hero_exp_require");

        // Keyed by level, so a level number leads straight to its row. A repeated level throws.
        return list.ToDictionary(val => val.level);
    }

    public Dictionary<int, HeroGrade> GetHeroGrades()
    {
        IEnumerable<HeroGrade> list = _connection.Query<HeroGrade>(@"select
        hero_star as heroStar,
        gain_sp as gainSp
        from hero_grade");
        // Keyed by heroStar; one row per star value.
        return list.ToDictionary(val => val.heroStar);
    }

    public Dictionary<int, HeroLevelExp> GetHeroLevelExps()
    {
        IEnumerable<HeroLevelExp> list = _connection.Query<HeroLevelExp>(@"select
        id,
        gain_exp as gainExp,
        gain_sp as gainSp
        from hero_level_exp");
        return list.ToDictionary(val => val.id);
    }

    /// <summary>
    /// The argument is compared with site_map.id, not with any site column, so callers pass the
    /// map's own id.
    /// </summary>
    public SiteMap GetSiteMap(int siteId)
    {
        return _connection.QueryOne<SiteMap>(@"select
        id,
        width,
        height,
        data,
        attacker_base as attackerBase,
        defender_base as defenderBase,
        block,
        resource_code as resourceCode 
        from site_map where id=?", siteId);
    }

    public List<CombatTeamMember> GetCombatTeamMembers(int teamId)
    {
        // No order by clause is given, so members come back in whatever order the database
        // returns. A caller that needs sn or round order must sort the list itself.
        var list = _connection.Query<CombatTeamMember>(@"select 
        team_id as teamId,
        instance_id as instanceId,
        enemy_id as enemyId,
        star,
        level,
        grade,
        skill_id as skillId,
        sn,
        round,
        summon,
        x,
        y
        from combat_team_member where teamId=?", teamId);
        return list.ToList();
    }

    public object GetConfigValue(string key)
    {
        // select * is used because the row is read by column name through FlexCModel rather than
        // mapped onto a typed model.
        var model =
            _connection.QueryOne<FlexCModel>("select * from client_config where key=?", key);
        // A null model gives null. Otherwise the key column, read as a string, and the raw value
        // column go to ConfigValue.ValueTransform, and its result is returned as object.
        return model == null ? null : ConfigValue.ValueTransform(model.StringValue("key"), model.Value("value"));
    }

    public Dictionary<int, Currency> GetCurrencies()
    {
        // Same query as GetAllCurrency. This one indexes the rows by id, and a duplicate id
        // throws.
        IEnumerable<Currency> list = _connection.Query<Currency>(@"select
            id,
            name,
            description,
            resource_code as resourceCode from currency");
        return list.ToDictionary(val => val.id);
    }

    public List<Currency> GetAllCurrency()
    {
        IEnumerable<Currency> list = _connection.Query<Currency>(@"select 
        id,
        name,
        description,
        resource_code as resourceCode
        from currency");
        // Keeps the rows as a list in query order instead of indexing them.
        return list.ToList();
    }

    public List<IapMoney> GetIapMonies()
    {
        IEnumerable<IapMoney> list = _connection.Query<IapMoney>(@"select id,
        sn,
        name,
        resource_code as resourceCode,
        description,
        open_condition as openCondition,
        open_check as openCheck,
        reward,
        bonus,
        accept_coupon as acceptCoupon 
        from iap_money");
        return list.ToList();
    }

    public IapMonthlyCard GetIapMonthlyCard()
    {
        // There is no where clause, so QueryOne takes its single row from the whole table.
        return _connection.QueryOne<IapMonthlyCard>(@"select id,
        sn,
        name,
        resource_code as resourceCode,
        description,
        open_condition as openCondition,
        open_check as openCheck,
        reward_per_day as rewardPerDay,
        duration from iap_monthly_card");
    }

    public IapMembership GetIapMembership()
    {
        // There is no where clause, so the result is whichever single row QueryOne yields from
        // iap_membership.
        return _connection.QueryOne<IapMembership>(@"select id,
        membership_id as membershipId,
        sn,
        name,
        reward_code as rewardCode,
        resource_code as resourceCode,
        vip_value as vipValue,
        description from iap_membership");
    }

    public List<IapPromotion> GetIapPromotions()
    {
        return _connection.Query<IapPromotion>("select id, sn, name, description from iap_promotion").ToList();
    }

    public Dictionary<string, LocalText> GetLocalTexts()
    {
        // select * only maps if the local table's column names match the LocalText member names.
        IEnumerable<LocalText> list = _connection.Query<LocalText>(@"select * from local");
        // Keyed by the string key. A repeated key makes ToDictionary throw ArgumentException, and
        // a null key throws ArgumentNullException.
        return list.ToDictionary(val => val.key);
    }

    public string GetErrorMessage(int code)
    {
        var model =
            _connection.QueryOne<FlexCModel>("select message from error_message where code=?", code);
        // An unknown code gives string.Empty, not null, so the result can be shown without a null
        // check.
        return model == null ? string.Empty : model.StringValue("message");
    }

    public Dictionary<int, RoleCharacter> GetRoleCharacters()
    {
        // Base stats and their growth values per character id, keyed by id below.
        IEnumerable<RoleCharacter> list = _connection.Query<RoleCharacter>(@"select id,
        hp,
        atk,
        spd,
        def,
        res,
        hp_grow as hpGrow,
        atk_grow as atkGrow,
        spd_grow as spdGrow,
        def_grow as defGrow,
        res_grow as resGrow from role_character");
        return list.ToDictionary(val => val.id);
    }

    public Dictionary<int, Hero> GetHeroes()
    {
        // Every hero, keyed by id. A repeated id throws.
        IEnumerable<Hero> list = _connection.Query<Hero>(@"select id,
        name,
        title,
        role_type as roleType,
        evolution,
        weapon,
        color as color,
        arm,
        summon_dialogue as summonDialogue,
        description,
        resource_code as resourceCode from hero");
        return list.ToDictionary(val => val.id);
    }

    public Dictionary<int, Enemy> GetEmemies()
    {
        // Loads all enemies into a dictionary. GetEnemy reads the same columns for a single id
        // without loading the table.
        IEnumerable<Enemy> list = _connection.Query<Enemy>(@"select id,
        name,
        title,
        role_type as roleType,
        evolution,
        color as color,
        weapon,
        arm as arm,
        description,
        resource_code as resourceCode from enemy");
        return list.ToDictionary(val => val.id);
    }

    public Enemy GetEnemy(int id)
    {
        return _connection.QueryOne<Enemy>(@"select id,
        name,
        title,
        role_type as roleType,
        evolution,
        weapon,
        color as color,
        arm,
        description,
        resource_code as resourceCode 
        from enemy where id=?", id);
    }

    public HeroStar GetHeroStar(int heroId, int star)
    {
        // hero_id is aliased to figureId, the same member name GetEnemyStar fills from enemy_id.
        // The row is picked by the pair of hero and star.
        return _connection.QueryOne<HeroStar>(@"select 
        hero_id as figureId,
        star,
        hp,
        atk,
        spd,
        def,
        res,
        hp_grow as hpGrow,
        atk_grow as atkGrow,
        spd_grow as spdGrow,
        def_grow as defGrow,
        res_grow as resGrow
        from hero_star where figureId=? and star=?", heroId, star);
    }

    public List<HeroEvolution> GetHeroEvolutions(int consumeHeroId)
    {
        // Filters on the hero being consumed. Each row gives the targetHeroId together with the
        // level, star and articles for that pairing, and minimum_hero_min_level is exposed as
        // level.
        IEnumerable<HeroEvolution> list =
            _connection.Query<HeroEvolution>(@"select hero_id as targetHeroId,
        consume_hero_id as consumeHeroId,
        minimum_hero_min_level as level,
        consume_hero_min_star as consumeStar,
        consume_article as consumeArticles
        from hero_evolution where consumeHeroId=?", consumeHeroId);
        return list.ToList();
    }

    public List<Article> GetAllArticle()
    {
        // GetAllArticle, GetArticle and GetArticleByType share this column list, so a change to
        // the article columns has to be made in all three. params is aliased to parameters because
        // params is a C# keyword.
        var list = _connection.Query<Article>(@"select 
        id,
        name,
        type,
        description,
        series,
        vision,
        params as parameters,
        resource_code as resourceCode
        from article");
        return list.ToList();
    }

    public Article GetArticle(int id)
    {
        return _connection.QueryOne<Article>(@"select 
        id,
        name,
        type,
        description,
        series,
        vision,
        params as parameters,
        resource_code as resourceCode
        from article where id=?", id);
    }

    public List<Article> GetArticleByType(int type)
    {
        // Returns every article of one type. A type with no rows gives an empty list.
        var list = _connection.Query<Article>(@"select 
        id,
        name,
        type,
        description,
        series,
        vision,
        params as parameters,
        resource_code as resourceCode
        from article where type=?", type);
        return list.ToList();
    }

    public EnemyStar GetEnemyStar(int enemyId, int star)
    {
        // Built like GetHeroStar, but it also reads skill_id and skill_amount for the enemy at
        // that star.
        return _connection.QueryOne<EnemyStar>(@"select 
        enemy_id as figureId,
        star,
        skill_id as skillId,
        skill_amount as skillAmount,
        hp,
        atk,
        spd,
        def,
        res,
        hp_grow as hpGrow,
        atk_grow as atkGrow,
        spd_grow as spdGrow,
        def_grow as defGrow,
        res_grow as resGrow
        from enemy_star where figureId=? and star=?", enemyId, star);
    }

    public Dictionary<int, RoleSkill> GetRoleSkills()
    {
        // Reads every skill in one query, keyed by id below. pre_skill is aliased to preSkill.
        IEnumerable<RoleSkill> list = _connection.Query<RoleSkill>(@"select
        id,
        name,
        power,
        skill_type as skillType,
        hp,
        atk,
        spd,
        def,
        res,
        cd,
        sp,
        range,
        pre_skill as preSkill,
        description,
        resource_code as resourceCode, 
        params as parameters
        from role_skill");
        return list.ToDictionary(val => val.id);
    }

    public RoleSkillCategory GetRoleSkillCategory(int id)
    {
        // The singular columns color, weapon and arm are aliased to the plural members colors,
        // weapons and arms.
        return _connection.QueryOne<RoleSkillCategory>(@"select
        id,
        skill_id as skillId,
        skill_type as skillType,
        color as colors,
        weapon as weapons,
        arm as arms
        from role_skill_category where id=?", id);
    }

    public Dictionary<int, RoleSkillCategory> GetRoleSkillCategories()
    {
        // Same columns as GetRoleSkillCategory, loaded for all rows and keyed by id.
        IEnumerable<RoleSkillCategory> list = _connection.Query<RoleSkillCategory>(@"select
        id,
        skill_id as skillId,
        skill_type as skillType,
        color as colors,
        weapon as weapons,
        arm as arms
        from role_skill_category");
        return list.ToDictionary(val => val.id);
    }

    public TrainingTower GetTrainingTower(int enemyLevel, int dayOfWeek)
    {
        // The row is picked by the pair (enemy level, day of week), bound in that order.
        return _connection.QueryOne<TrainingTower>(@"select
        enemy_level as enemyLevel,
        day_of_week as dayOfWeek,
        fix_reward_code as fixRewardCode,
        bonus_reward_code as bonusRewardCode,
        resource_code as resourceCode
        from training_tower where enemyLevel = ? and dayOfWeek = ?", enemyLevel, dayOfWeek);
    }

    public HeroLevelUp GetHeroLevelUP(int color)
    {
        // One level-up cost row per color.
        return _connection.QueryOne<HeroLevelUp>(@"select
        color,
        consume_article as consumeArticle
        from hero_level_up where color=?", color);
    }

    public List<SiteDialogue> GetDialogues(int siteId, int type)
    {
        return
            _connection.Query<SiteDialogue>(@"select 
        site_id as siteId,
        sn,
        dialogue_type as type,
        round,
        hero_id as heroId,
        emotion_type as emotionType,
        content,
        script 
        from site_dialogue where siteId=? and type=?", siteId, type).ToList();
    }

    public CombatSceneData GetCombatSceneData(int id)
    {
        // Reads the scene layer values for one combat scene id.
        return _connection.QueryOne<CombatSceneData>(@"select 
        id,
        weather_scene as weatherScene,
        front_scene as frontScene,
        mid_scene as midScene,
        behind_scene as behindScene,
        move_scene as moveScene
        from combat_scene where id=?", id);
    }

    public HeroAdvance GetHeroAdvance(int star, int grade, int color)
    {
        // Three placeholders bind star, grade and color in that order. consume_Article becomes
        // consumeArticles.
        return _connection.QueryOne<HeroAdvance>(@"select 
        star,
        grade,
        color,
        min_level as minLevel,
        consume_Article as consumeArticles
        from hero_advance where star=? and grade=? and color=?", star, grade, color);
    }

    public Task GetTask(int id)
    {
        // task_type is exposed as type; a single task is picked by id.
        return _connection.QueryOne<Task>(@"select 
        id,
        task_type as type,
        series,
        name,
        sn,
        title,
        description,
        path,
        reward_code as rewardCode,
        progress_template as progressTemplate,
        progress_requirement as progressRequirement,
        end_time as endTime
        from task where id=?", id);
    }

    public List<Task> GetSeriesTask(int series)
    {
        // This selects the same columns as GetTask, with type read from task_type.
        return _connection.Query<Task>(@"select 
        id,
        task_type as type,
        series,
        name,
        sn,
        title,
        description,
        path,
        reward_code as rewardCode,
        progress_template as progressTemplate,
        progress_requirement as progressRequirement,
        end_time as endTime
        from task where series=?", series).ToList();
    }

    public List<Reward> GetRewards(string code)
    {
        // Rewards for a code are read from the award table, and target_amount is exposed as
        // amount. An unknown code gives an empty list.
        return _connection.Query<Reward>(@"select 
        code,
        sn,
        target_type as targetType,
        target_id as targetId,
        target_amount as amount
        from award where code=?", code).ToList();
    }

    public Dictionary<int, SummonFocus> GetSummonFocuses()
    {
        // focus_id, not a column named id, becomes id and is the dictionary key below. A repeated
        // focus_id throws.
        IEnumerable<SummonFocus> list = _connection.Query<SummonFocus>(@"select
        focus_id as id,
        group_id as groupId,
        title,
        name,
        description,
        start_time as startTime,
        end_time as endTime,
        hero,
        focus_rate as focusRate,
        common_rate as commonRate,
        step,
        resource_code as resourceCode
        from summon_focus");
        return list.ToDictionary(val => val.id);
    }

    public RoleEvolution GetRoleEvolution(int id)
    {
        return _connection.QueryOne<RoleEvolution>(@"select 
        id,
        name,
        description,
        resource_code as resourceCode
        from role_evolution where id=?", id);
    }

    public List<ShopIap> GetShopIaps()
    {
        // All shop entries as a list in query order.
        return _connection.Query<ShopIap>(@"select
        id,
        sn,
        name,
        description,
        reward_code as rewardCode,
        resource_code as resourceCode
        from shop_iap").ToList();
    }

    public List<ArenaAtkScore> GetAreanAtkScores()
    {
        // Attack score thresholds paired with reward codes, unkeyed.
        return _connection.Query<ArenaAtkScore>(@"select 
        atk_score as atkScore,
        reward_code as rewardCode
        from arena_atkscore").ToList();
    }

    public List<ArenaDefScore> GetArenaDefScores()
    {
        // Defence score thresholds paired with reward codes, unkeyed.
        return _connection.Query<ArenaDefScore>(@"select 
        def_score as defScore,
        reward_code as rewardCode
        from arena_defscore").ToList();
    }

    public Dictionary<int, ArenaGrade> GetArenaGrades()
    {
        IEnumerable<ArenaGrade> list = _connection.Query<ArenaGrade>(@"select
        grade,
        name,
        grade_up_three as gradeUpThree,
        grade_up_two as gradeUpTwo,
        grade_up_one as gradeUpOne,
        grade_stay as gradeStay,
        grade_down_one as gradeDownOne,
        reward_code as rewardCode
        from arena_grade");
        // Keyed by grade. A repeated grade throws.
        return list.ToDictionary(val => val.grade);
    }

    public ArenaSeason GetArenaSeason(int id)
    {
        // One season row by id with its start time, end time and bonus hero.
        return _connection.QueryOne<ArenaSeason>(@"select 
        id,
        start_time as startTime,
        end_time as endTime,
        bonus_hero as bonusHero
        from arena_season where id=?", id);
    }

    public List<HelpTip> GetHelpTips()
    {
        // All help tips as a list. key is selected without an alias, so it maps to a member of
        // that name.
        return _connection.Query<HelpTip>(@"select 
        key,
        sn,
        description,
        resource_code as resourceCode
        from help_tip").ToList();
    }

    public List<Notification> GetPushNotifications()
    {
        // All push notification rows as a list in query order.
        IEnumerable<Notification> list = _connection.Query<Notification>(@"select
        id,
        time,
        type,
        delay,
        title,
        description,
        background,
        icon
        from pushnotification");
        return list.ToList();
    }

    public Dictionary<int, SiteHelp> GetSiteHelps(int id)
    {
        // Keyed by turn, so a site can hold one help key per turn, and a repeated turn for the
        // same site throws.
        return _connection.Query<SiteHelp>(@"select
        site_id as siteId,
        turn,
        help_key as helpKey
        from site_help where siteId=?", id).ToDictionary(val => val.turn);
    }

    public Dictionary<int, CheckIn> GetCheckIn()
    {
        // Keyed by day. A repeated day throws.
        return _connection.Query<CheckIn>(@"select
        day,
        sn,
        award_code as awardCode
        from check_in").ToDictionary(val => val.day);
    }

    public Dictionary<string, GameFunction> GetGameFunctions()
    {
        // check is written as [check] because CHECK is an SQL keyword. The rows are keyed by the
        // string code.
        return _connection.Query<GameFunction>(@"select code,
        [check],
        unlock_dialog_trigger as unlockDialogTrigger,
        close_message as closeMessage,
        resource_code as resourceCode,
        hand_pos as handPos,
        unlock_message as unlockMessage,
        path
        from game_function").ToDictionary(val => val.code);
    }

    public List<Leaderboard> GetLeaderboards()
    {
        // select * only maps if the leaderboard columns match the Leaderboard member names.
        return _connection.Query<Leaderboard>(@"select * from leaderboard").ToList();
    }

    public Emotion GetEmotionsByHeroId(int heroId, int emotionType)
    {
        // One row per pair of hero and emotion type, bound in that order.
        var emotion =
            _connection.QueryOne<Emotion>(@"select 
        hero_id as heroId,
        emotion_type as emotionType,
        pos from emotion where heroId =? and emotionType = ?", heroId, emotionType);
        return emotion;
    }

    public List<Narration> GetNarrations(int id)
    {
        return
            _connection.Query<Narration>(@"select 
        id,
        sn,
        str,
        time
        from narration where id=?", id).ToList();
    }
}

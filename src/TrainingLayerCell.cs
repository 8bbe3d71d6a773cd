/*
 * Shows one floor of a training tower and builds a random enemy team for it. A floor with status
 * -1 is hidden. Otherwise the cell fills its names, picks a random site of the chapter, and turns
 * each defender slot of that site into a CombatEnemyUnit with a random enemy, level and skill set.
 * It then shows the team's highest level and star, one weapon icon per enemy, the stamina cost and
 * a background chosen by floor number. A click passes the same site id and generated team to the
 * detail view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TrainingLayerCell : CustomComponent {
    public UIText titleText;
    public UIText nameText;
    public UIText enemyLevelText;
    public UIText staminaText;
    public Image starImage;
    public Image weaponTypeImage;
    public Image staminaImage;
    public Image towerImage;
    public GameObject weaponTypeLayout;
    /// <summary>
    /// Pool of weapon icons. It starts with the template image and only grows, in
    /// RefreshTrainingLayerEnemyType, as teams get larger.
    /// </summary>
    public List<Image> weaponTypeList = new List<Image>();
    private UIButton _button;
    private Dictionary<int, Enemy> _allEnemy;
    private List<Enemy> _heroEnemy;
    private List<Enemy> _peggyEnemy;
    public List<Vector7> defenderBase = new List<Vector7>();
    public List<CombatEnemyUnit> combatEnemies = new List<CombatEnemyUnit>();
    public TrainingTower trainingTower;
    public ChapterVO chapterVO;
    public Dictionary<int, Site> chapterSites;
    public Site randomSite;
    public int chapterId;
    public float touchScal = 1.02f;
    private TrainingTowerViewModel _viewModel;

    protected override void InitComponent() {
        // The enemy pools are read from the shared training tower view model once, here, and used
        // by every later team roll.
        _viewModel = Game.ViewModelManager.trainingTowerViewModel;
        _allEnemy = _viewModel.allEnemy;
        _heroEnemy = _viewModel.heroEnemy;
        _peggyEnemy = _viewModel.peggyEnemy;
        nameText = uiComponents.texts[0] as UIText;
        titleText = uiComponents.texts[1] as UIText;
        enemyLevelText = uiComponents.texts[2] as UIText;
        staminaText = uiComponents.texts[3] as UIText;
        starImage = uiComponents.images[0];
        weaponTypeImage = uiComponents.images[1];
        staminaImage = uiComponents.images[2];
        towerImage = uiComponents.images[3];
        weaponTypeLayout = uiComponents.objs[0];
        weaponTypeList.Add(weaponTypeImage);
        _button = GetComponent<UIButton>();
        _button.touchedScale = touchScal;
        UIEventTriggerInScrollRect.Get(gameObject).onClick = OnClickTrainingTowerCell;
    }

    public void OpenTrainingTowerDetailView() {
        var trainingSiteDetailVO =
            TrainingSiteDetailVo.Initialize(randomSite.id, combatEnemies);
        Game.ViewManager.ShowView<TrainingDetailView>(
            trainingSiteDetailVO, false, true);
    }

    private void OnClickTrainingTowerCell(GameObject go) {
        OpenTrainingTowerDetailView();
    }

    public void RefreshTrainingLevelCell(ChapterVO chapterVO) {
        this.chapterVO = chapterVO;

        // Status -1 hides the cell and leaves the previous site and team untouched.
        if (this.chapterVO.status == -1) {
            gameObject.SetActive(false);
        }
        else {
            gameObject.SetActive(true);
            nameText.text = this.chapterVO.chapterName;
            titleText.text = this.chapterVO.title;
            RefreshTrainingLevelEnemyData();
            RefreshTowerBGImage();
        }
    }

    private void RefreshTowerBGImage() {
        var towerImgName = string.Empty;
        // Bands by floor number: up to 3 uses bg_01, 4–6 bg_02, 7–9 bg_03, and 10 and above bg_04.
        // For example, sn 8 gives training_tower_bg_03.
        if (chapterVO.sn < 4) {
            towerImgName = "training_tower_bg_01";
        }
        else if ((chapterVO.sn >= 4) && (chapterVO.sn < 7)) {
            towerImgName = "training_tower_bg_02";
        }
        else if ((chapterVO.sn >= 7) && (chapterVO.sn < 10)) {
            towerImgName = "training_tower_bg_03";
        }
        else {
            towerImgName = "training_tower_bg_04";
        }

        UIUtils.SetTSSprite(towerImage, towerImgName);
    }

    public void RefreshTrainingLevelEnemyData() {
        //初始化队伍
        chapterSites = DataHelper.GetChapterSites(chapterVO.chapterId);
        // chapterId must be set before GetCombatEnemies, which stamps it on every enemy as the
        // team id.
        chapterId = chapterVO.chapterId;
        // The site is random, so each refresh can produce a different site and team.
        randomSite = GetRandomSite(chapterSites);
        var siteMap = randomSite.siteMap;
        defenderBase = siteMap.defenderBase;
        GetCombatEnemies(defenderBase);
        Log.Debug($"第{chapterVO.sn}层SiteID: {randomSite.id}");
        Log.Debug($"第{chapterVO.sn}层敌人数据: {JSON.Encode(combatEnemies)}");
        // Max over an empty sequence throws, so the chosen site needs at least one defender slot.
        enemyLevelText.text = Game.LOC_TEXT("TRAINING_TOWER_VIEW_01") + GetTrainingLayerLevel(combatEnemies);
        // The star sprite is named from the highest star, e.g. a best star of 4 gives
        // "icon_star_4".
        UIUtils.SetSprite(starImage, "icon_star_" + GetTrainingLayerStar(combatEnemies));
        RefreshTrainingLayerEnemyType(combatEnemies);
        RefreshCostStamina(randomSite);
    }

    private void RefreshCostStamina(Site site) {
        staminaText.text = site.consumeStamina.ToString();
    }

    private Site GetRandomSite(Dictionary<int, Site> chapterSites) {
        Site chapterSite;
        var siteCount = chapterSites.Count;
        // Integer Random.Range excludes its upper bound, so with 3 sites this yields keys 1 to 3.
        // The dictionary must be keyed consecutively from 1.
        var randomSiteIndex = Random.Range(0, siteCount) + 1;
        chapterSite = chapterSites[randomSiteIndex];
        return chapterSite;
    }

    private void GetCombatEnemies(List<Vector7> defenderBase) {
        combatEnemies.Clear();

        for (var i = 0; i < defenderBase.Count; i++) {
            var enemyId = GetEnemyIdByRoleType(defenderBase[i].type, defenderBase[i].arms, defenderBase[i].star);
            var combatEnemy = GetCombatEnemyByEnemyID(enemyId, defenderBase[i].star, defenderBase[i].minlv, defenderBase[i].maxlv);
            // Instance ids are 1000000 plus the slot index, so the third slot gets 1000002 and ids
            // are unique within the team.
            combatEnemy.instanceId = 1000000 + i;
            combatEnemy.teamId = chapterId;
            var combatEnemyUnit = new CombatEnemyUnit();
            combatEnemyUnit.combatEnemy = combatEnemy;
            combatEnemyUnit.x = defenderBase[i].x;
            combatEnemyUnit.y = defenderBase[i].y;
            combatEnemies.Add(combatEnemyUnit);
        }
    }

    private int GetTrainingLayerLevel(List<CombatEnemyUnit> combatEnemies) {
        var maxLevel = combatEnemies.Select(t => t.combatEnemy.level).Max();
        return maxLevel;
    }

    private int GetTrainingLayerStar(List<CombatEnemyUnit> combatEnemies) {
        var maxStar = combatEnemies.Select(t => t.combatEnemy.star).Max();
        return maxStar;
    }

    private void RefreshTrainingLayerEnemyType(List<CombatEnemyUnit> combatEnemies) {
        for (var i = 0; i < combatEnemies.Count; i++) {
            Image image;
            // Reuses pooled icons first. Extra ones are cloned from the template into the layout,
            // keeping world layout values off (false).
            if (i < weaponTypeList.Count) {
                image = weaponTypeList[i];
            }
            else {
                image = Instantiate(weaponTypeImage, weaponTypeLayout.transform, false);
                weaponTypeList.Add(image);
            }

            var enemy = DataHelper.GetEnemy(combatEnemies[i].combatEnemy.id);

            // The icon comes from the weapon's resource. A missing resource is logged and the
            // image keeps its previous sprite.
            if (enemy.roleWeapon.resource != null) {
                UIUtils.SetOnceSprite(image, enemy.roleWeapon.resource.icon1);
            }
            else {
                Log.Error($"{enemy.roleWeapon.resourceCode}ResourceCode not found");
            }

            image.gameObject.SetActive(true);
        }
    }

    private int GetEmemyLevel(int minLevel, int maxLevel) {
        // maxLevel + 1 makes the range inclusive, because integer Random.Range excludes its top:
        // (10, 20) gives 10 to 20.
        var level = Random.Range(minLevel, maxLevel + 1);
        return level;
    }

    /// <summary>
    /// Mini roles draw from the peggy pool and heroes from the hero pool, each filtered by arm
    /// unless armType is 0. Role type 0 takes every enemy. Any other role type, or an empty
    /// filtered list, returns id 0.
    /// </summary>
    private int GetEnemyIdByRoleType(int roleType, int armType, int star) {
        var enemyId = 0;
        var roles = new List<Enemy>();
        if (roleType == CombatConstant.COMBAT_ROLE_TYPE_MINI) {
            foreach (var enemy in _peggyEnemy) {
                if (armType != 0) {
                    if (enemy.arm == armType) {
                        roles.Add(enemy);
                    }
                }
                else {
                    roles.Add(enemy);
                }
            }
        }
        else if (roleType == CombatConstant.COMBAT_ROLE_TYPE_HERO) {
            foreach (var enemy in _heroEnemy) {
                if (armType != 0) {
                    if (enemy.arm == armType) {
                        roles.Add(enemy);
                    }
                }
                else {
                    roles.Add(enemy);
                }
            }
        }
        else if (roleType == 0) {
            roles = Utils.Map(_allEnemy, (Enemy enemy) => enemy);
        }

        if (roles.Count == 0) {
            return 0;
        }
        
        // Draws random candidates until one has an EnemyStar entry for the requested star. A star
        // of 0 is treated as 5, matching the default in GetCombatEnemyByEnemyID.
        while (true) {
            var index = Random.Range(0, roles.Count);
            enemyId = roles[index].id;
            EnemyStar enemyStar = DataHelper.GetEnemyStar(enemyId, star == 0 ? 5 : star);
            if (enemyStar != null) {
                break;
            }
        }
        return enemyId;
    }

    private CombatEnemy GetCombatEnemyByEnemyID(int enemyID, int star, int minLevel, int maxLevel) {
        // A zero in a defender slot means a default: star 5 and levels 10 to 20. The star default
        // must match GetEnemyIdByRoleType so the chosen enemy has that star.
        if (star == 0) {
            star = 5;
        }

        if (minLevel == 0) {
            minLevel = 10;
        }

        if (maxLevel == 0) {
            maxLevel = 20;
        }

        var combatEnemy = new CombatEnemy();
        var enemy = DataHelper.GetEnemy(enemyID);
        combatEnemy.star = star;
        combatEnemy.id = enemy.id;
        combatEnemy.roleType = enemy.roleType;
        var enemyStar = DataHelper.GetEnemyStar(enemyID, combatEnemy.star);
        // Without a star entry, the enemy gets no skills but still gets a level.
        if (enemyStar == null) {
            Log.Error(combatEnemy.star + "star EnemyStar is not exit: ", enemyID);
        }
        else {
            var exclusiveSkills = enemyStar.exclusiveSkills;
            combatEnemy.exclusiveSkills = exclusiveSkills;
            combatEnemy.skills = GetEnemySkills(enemyID, combatEnemy.star, combatEnemy.roleType);
        }

        var level = GetEmemyLevel(minLevel, maxLevel);
        combatEnemy.level = level;
        return combatEnemy;
    }

    /// <summary>
    /// Fills the normal slots, skillAmount minus the exclusive count. Candidate types are 1–7 where
    /// some category matches the enemy's weapon, color and arm. Types already held by exclusive
    /// skills are removed, and mini roles also lose the ultimate type. Shuffled types are taken in
    /// order with one random category each, so no two normal skills share a type. Slots beyond the
    /// type count stay unfilled. Example: skillAmount 4 with 1 exclusive gives 3 slots. With types
    /// {1,2,3,5} and an exclusive of type 2, types 1, 3 and 5 are used.
    /// </summary>
    private List<RoleSkill> GetEnemySkills(int enemyID, int star, int roleType) {
        var skills = new List<RoleSkill>();
        var enemyStar = DataHelper.GetEnemyStar(enemyID, star);
        // The caller only reaches here when this star entry exists.
        var exclusiveSkills = enemyStar.exclusiveSkills;
        var normalSkillCount = enemyStar.skillAmount - exclusiveSkills.Count;
        var allEquipSkillCategory = GetAllEquipSkillCategory(enemyID);
        var skillTypeList = new List<int>();
        var roleSkillsDictionary = new Dictionary<int, List<RoleSkillCategory>>();

        for (var i = 1; i <= 7; i++) {
            var roleSkillsByType = GetSkillCategoryByType(i, allEquipSkillCategory);
            roleSkillsDictionary.Add(i, roleSkillsByType);
        }

        foreach (var pair in roleSkillsDictionary) {
            if (pair.Value.Count != 0) {
                skillTypeList.Add(pair.Key);
            }
        }

        foreach (var skill in exclusiveSkills) {
            if (skillTypeList.Contains(skill.skillType)) {
                skillTypeList.Remove(skill.skillType);
            }
        }

        if ((roleType == CombatConstant.COMBAT_ROLE_TYPE_MINI) && skillTypeList.Contains(CombatConstant.SKILL_TYPE_ULT)) {
            skillTypeList.Remove(CombatConstant.SKILL_TYPE_ULT);
        }
        var skillTypeListRandom = ListRandom(skillTypeList);

        for (var i = 0; i < normalSkillCount; i++) {
            if (i <= (skillTypeListRandom.Count - 1)) {
                var skillType = skillTypeListRandom[i];
                var roleSkillCategories = roleSkillsDictionary[skillType];
                var roleSkillCategoriesIndex = Random.Range(0, roleSkillCategories.Count);
                var roleSkill = GetSkillInSkillCategoryByStar(star, roleSkillCategories[roleSkillCategoriesIndex]);
                if (roleSkill == null) {
                    Log.Error("SkillCate找不到星级为" + star + "的技能:" + roleSkillCategories[roleSkillCategoriesIndex].id);
                }
                skills.Add(roleSkill);
            }
        }

        return skills;
    }

    private List<int> ListRandom(List<int> myList) {
        // Shuffles the list in place by swapping each position with a random index from
        // System.Random, not UnityEngine.Random. It returns the same list instance.
        System.Random ran = new System.Random();
        int index = 0;
        int temp = 0;
        for (int i = 0; i < myList.Count; i++) {
            index = ran.Next(0, myList.Count - 1);
            if (index != i) {
                temp = myList[i];
                myList[i] = myList[index];
                myList[index] = temp;
            }
        }
        return myList;
    }

    private RoleSkill GetSkillInSkillCategoryByStar(int star, RoleSkillCategory skillCategory) {
        RoleSkill roleSkill;
        // Skills are keyed by level from 1 and read from the last level, one step back per star
        // below 5: with 7 skills, star 5 takes level 7 and star 3 takes level 5. Results at or
        // below 1 fall back to level 1.
        var skillStarIndex = skillCategory.skills.Count - (5 - star);
        if (skillStarIndex <= 1) {
            roleSkill = skillCategory.skills[1];
        }
        else {
            roleSkill = skillCategory.skills[skillStarIndex];
        }
        return roleSkill;
    }

    /// <summary>
    /// Keeps categories whose weapons, colors and arms arrays each contain the enemy's value, and
    /// skips categories missing any of the three. The breaks stop each level after the first
    /// matching value, so a category is added at most once.
    /// </summary>
    private List<RoleSkillCategory> GetAllEquipSkillCategory(int enemyID) {
        var allEquipSkillCategory = new List<RoleSkillCategory>();
        var enemy = DataHelper.GetEnemy(enemyID);
        var roleSkillCategories = DataHelper.GetRoleSkillCategories();
        foreach (var pair in roleSkillCategories) {
            if ((pair.Value.weapons == null) || (pair.Value.colors == null) || (pair.Value.arms == null)) {
                continue;
            }
            for (var i = 0; i < pair.Value.weapons.Length; i++) {
                if (pair.Value.weapons[i] != enemy.weapon) {
                    continue;
                }
                {
                    for (var j = 0; j < pair.Value.colors.Length; j++) {
                        if (pair.Value.colors[j] != enemy.color) {
                            continue;
                        }
                        {
                            for (var k = 0; k < pair.Value.arms.Length; k++) {
                                if (pair.Value.arms[k] != enemy.arm) {
                                    continue;
                                }
                                allEquipSkillCategory.Add(pair.Value);
                                break;
                            }
                            break;
                        }
                    }
                    break;
                }
            }
        }

        return allEquipSkillCategory;
    }


    private List<RoleSkillCategory> GetSkillCategoryByType(int type, List<RoleSkillCategory> skillCategories) {
        var skillsByType = new List<RoleSkillCategory>();
        foreach (var skillCategory in skillCategories) {
            if (skillCategory.skillType == type) {
                skillsByType.Add(skillCategory);
            }
        }
        return skillsByType;
    }

    public override void Clean() {
        base.Clean();
        UIUtils.SetLucidSprite(towerImage);
        // Clears the tower image and every pooled weapon icon, including the template at index 0.
        weaponTypeList.ForEach(UIUtils.SetLucidSprite);
    }
}

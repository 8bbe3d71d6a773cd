/*
 * Turns hero and enemy records into the flat stat sheet that starts a battle. Each builder copies
 * figure data and skills through InitWithFigure, sets identity and level, then copies attributes
 * through SetFigureAttribute and takes maxHp from the fresh hp. The builders for a saved role or a
 * final status then overwrite hp and cd. A carried-over unit therefore starts damaged while maxHp
 * still holds its full value.
 */
using System;
using System.Collections.Generic;

public class CombatInitRole
{
    public string id;
    public long instanceId;
    public int prototypeId;
    public int roleType;

    public int prototypeType;

    public int level;
    public int exp;
    public int maxHp;
    public int hp;
    public int dmg;
    public int defPhy;
    public int defMag;
    public int speed;
    public int sp;
    public int move;
    public int star;
    public int grade;
    public int hpGrow;
    public int atkGrow;
    public int spdGrow;
    public int defGrow;
    public int resGrow;
    public int character;
    public int x;
    public int y;

    public List<CombatInitSkill> skills;

    public bool backToBack;
    public int teamIndex;
    public int attackType;
    public int armType;
    public int color;
    public int weaponType;
    public int attackRange;
    public int cd;

    /// <summary>
    /// Copies prototype, weapon and arm data and converts each equipped skill; grade is reset here
    /// and set again by callers that know it.
    /// </summary>
    private void InitWithFigure(Figure figure, IEnumerable<RoleSkill> figureSkills)
    {
        this.prototypeId = figure.id;
        this.weaponType = figure.weapon;
        this.attackType = figure.roleWeapon.attackType;
        this.attackRange = figure.roleWeapon.attackRange;
        this.armType = figure.arm;
        this.move = figure.roleArm.moveRange;
        this.color = figure.color;
        this.grade = 0;
        this.skills = Utils.Map(figureSkills, fs => new CombatInitSkill().TransformFromSkill(fs));
    }

    /// <summary>
    /// Renames attribute stats to battle fields: atk becomes dmg, spd becomes speed, def becomes
    /// defPhy and res becomes defMag.
    /// </summary>
    private void SetFigureAttribute(IFigureAttribute figureAttribute)
    {
        this.hp = figureAttribute.hp;
        this.dmg = figureAttribute.atk;
        this.speed = figureAttribute.spd;
        this.defPhy = figureAttribute.def;
        this.defMag = figureAttribute.res;
        this.hpGrow = figureAttribute.hpGrow;
        this.atkGrow = figureAttribute.atkGrow;
        this.spdGrow = figureAttribute.spdGrow;
        this.defGrow = figureAttribute.defGrow;
        this.resGrow = figureAttribute.resGrow;
    }

    public static CombatInitRole TransformFromActorHero(ActorHero ah, int combatType = 0, int teamType = 0)
    {
        CombatInitRole role = new CombatInitRole();
        var skills = ah.GetEquipedSkills();
        role.InitWithFigure(ah.GetHero(), skills);

        //竞技场特殊处理
        if (combatType == 5 && teamType == CombatConstant.COMBAT_TEAM_TYPE_DEFENSE)
        {
            // With combatType 5 on the defense side, the team type is appended: actor 1's hero
            // 1001 becomes "1_1001_" plus that team type instead of "1_1001".
            role.id =  string.Format("{0}_{1}_{2}",ah.actorId, ah.id,teamType);
        }
        else
        {
            role.id = string.Format("{0}_{1}",ah.actorId,ah.id);

        }
        role.instanceId = ah.id;
        // Heroes built here get roleType 2, while enemies built from a team member get 1.
        role.roleType = 2;
        role.star = ah.star;
        role.level = ah.level;
        role.exp = ah.exp;
        role.grade = ah.grade;

        var attribute = new FigureAttribute().TransformFromActorHero(ah);
        role.SetFigureAttribute(attribute);

        role.character = ah.characterId;

        // maxHp is taken from the fresh attributes, so it is the hero's full hp.
        role.maxHp = role.hp;
        role.sp = ah.sp;

        role.x = 0;
        role.y = 0;
        return role;
    }

    /// <summary>
    /// Fills this instance and returns it. Stats come from the enemy star table for the member's
    /// enemy id and star, exp is zero and the position is the member's own x and y.
    /// </summary>
    public virtual CombatInitRole TransformFromCombatTeamMember(CombatTeamMember teamMember)
    {
        this.InitWithFigure(teamMember.enemy, teamMember.skills);

        this.id = teamMember.instanceId.ToString();
        this.roleType = 1;
        this.star = teamMember.star;
        this.level = teamMember.level;
        this.grade = teamMember.grade;
        exp = 0;

        var enemyStar = DataHelper.GetEnemyStar(teamMember.enemyId, teamMember.star);
        var attribute = new FigureAttribute().TransformFromFigure(enemyStar, teamMember.skills);
        this.SetFigureAttribute(attribute);

        this.maxHp = this.hp;

        this.x = teamMember.x;
        this.y = teamMember.y;

        return this;
    }


    public static CombatInitRole TransformFromRoleVO(RoleVO roleVO)
    {
        var ah = GameData.actor.GetActorHero(roleVO.instanceId);
        CombatInitRole role = new CombatInitRole();
        var skills = ah.GetEquipedSkills();
        role.InitWithFigure(ah.GetHero(), skills);

        role.id = roleVO.id;
        role.instanceId = roleVO.instanceId;
        role.roleType = roleVO.roleType;
        role.star = roleVO.star;
        role.level = roleVO.level;
        role.exp = roleVO.exp;
        role.grade = roleVO.grade;

        var attribute = new FigureAttribute().TransformFromActorHero(ah);
        role.SetFigureAttribute(attribute);

        role.character = ah.characterId;

        role.maxHp = role.hp;

        // hp is replaced after maxHp is set, so the role resumes with the saved hp out of its full
        // maxHp.
        role.hp = roleVO.hp.resultValue;
        role.cd = roleVO.cd;

        role.sp = ah.sp;

        role.x = 0;
        role.y = 0;
        return role;
    }

    public static CombatInitRole TransformFromRoleFinalStatus(CombatRoleFinalStatus roleFinalStatus)
    {

        // 1_1001_0
        var temp = roleFinalStatus.id.Split('_');
        CombatInitRole role = null;
        var instanceId = 0;

        // The id must contain at least one underscore. The second part, 1001 in "1_1001_0", is
        // read as the hero instance id; if it is not an integer the method returns null.
        if (int.TryParse(temp[1],out instanceId))
        {
            var ah = GameData.actor.GetActorHero(instanceId);
            role = new CombatInitRole();
            var skills = ah.GetEquipedSkills();
            role.InitWithFigure(ah.GetHero(), skills);

            role.id = roleFinalStatus.id;
            role.instanceId = instanceId;
            role.roleType = 2;
            role.star = ah.star;
            role.level = ah.level;
            // exp comes from the final status, while star, level and grade are read fresh from the
            // hero.
            role.exp = roleFinalStatus.exp;
            role.grade = ah.grade;

            var attribute = new FigureAttribute().TransformFromActorHero(ah);
            role.SetFigureAttribute(attribute);

            role.character = ah.characterId;

            role.maxHp = role.hp;

            role.hp = roleFinalStatus.hp;
            role.cd = roleFinalStatus.cd;

            role.sp = ah.sp;

            role.x = 0;
            role.y = 0;
        }

        return role;
    }
    /// <summary>
    /// Builds a new Vector5 from x and y on every read.
    /// </summary>
    public Vector5 position
    {
        get
        {
            return new Vector5(x, y);
        }
    }
}

/*
 * Holds one owned hero's attributes and growth rates for display. TransformFromActorHero fills
 * this instance from an ActorHero and returns it, so it can be chained after construction.
 * Identity fields (character, star, level, grade) come from the hero itself, while stats and
 * growth rates come from a FigureAttribute built from the same hero. The atk, spd, def and res
 * properties are aliases that read and write dmg, speed, defPhy and defMag.
 */
using System.Linq;

public class FigureRoleVO : IFigureAttribute, IYAttribute
{
    public FigureRoleVO()
    {

    }

    public int character { get; private set;}

    public int star { get; private set; }
        
    public int level { get; private set; }
        
    public int grade { get; private set; }
        
    public int hp { get; private set; }
        
    public int dmg { get; private set; }
        
    public int speed { get; private set; }
        
    public int defPhy { get; private set; }
        
    public int defMag { get; private set; }
        
    public int hpGrow { get; private set; }
        
    public int atkGrow { get; private set; }
        
    public int spdGrow { get; private set; }
        
    public int defGrow { get; private set; }
        
    public int resGrow { get; private set; }

    public RoleSkill[] skills { get; private set; }

    /// <summary>
    /// Because atk writes dmg, assigning atk in TransformFromActorHero is what fills dmg.
    /// </summary>
    public int atk{ get { return dmg; } private set { dmg = value; } }

    public int spd { get { return speed; } set { speed = value; } }

    public int def { get { return defPhy; } set { defPhy = value; } }

    public int res { get { return defMag; } set { defMag = value; } }

    public FigureRoleVO TransformFromActorHero(ActorHero ah)
    {
		FigureAttribute fa = new FigureAttribute().TransformFromActorHero (ah);

        character = ah.characterId;
        star = ah.star;
        level = ah.level;
        grade = ah.grade;
		hp = fa.hp;
		atk = fa.atk;
		spd = fa.spd;
		def = fa.def;
		res = fa.res;
		hpGrow = fa.hpGrow;
		atkGrow = fa.atkGrow;
		spdGrow = fa.spdGrow;
		defGrow = fa.defGrow;
		resGrow = fa.resGrow;
        // Only the equipped skills are taken, and they are stored as a new array.
        skills = ah.GetEquipedSkills().ToArray();

        return this;
    }
}

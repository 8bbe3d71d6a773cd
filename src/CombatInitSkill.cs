/// <summary>
/// Holds one skill's battle values and its script and parameter strings. TransformFromSkill fills
/// this instance from a RoleSkill and returns it, so a new object can be created and filled in one
/// expression. In that copy, skillType becomes type, parameters becomes skillParams, and the script
/// comes from the skill's resource.
/// </summary>
public class CombatInitSkill
{
    public int id { get; set; }

    public int type { get; set; }

    public int hp { get; set; }

    public int atk { get; set; }

    public int power { get; set; }

    public int spd { get; set; }

    public int def { get; set; }

    public int res { get; set; }

    public int cd { get; set; }

    public int range { get; set; }

    public int sp { get; set; }

    public string script { get; set; }

    public string skillParams { get; set; }

    public virtual CombatInitSkill TransformFromSkill(RoleSkill skill)
    {
        this.id = skill.id;
        this.type = skill.skillType;
        this.hp = skill.hp;
        this.atk = skill.atk;
        this.power = skill.power;
        this.def = skill.def;
        this.res = skill.res;
        this.spd = skill.spd;
        this.cd = skill.cd;
        this.range = skill.range;
        this.sp = skill.sp;
        this.script = skill.resource.script;
        this.skillParams = skill.parameters;
        return this;
    }
}

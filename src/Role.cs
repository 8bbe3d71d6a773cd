/*
 * Holds a combat role's stats, team and grid position, and looks up its animation name from game
 * data.
 */
using FullSerializer;

/// <summary>
/// @ Role
/// </summary>
public class Role 
{
    public string id; //instance id
    public int teamType;
    public int roleType;
    public int prototypeId;
    public int level;
    public int hp;
    public int maxHp;
    public int cd; //big skill's cd
    public int armType;
    public int attackType;
    public int color;
    public int teamIndex;
    public int dmg;
    public int defPhy;
    public int defMag;
    public int speed;
    public int move;
    public bool backToBack;

    public int x;
    public int y;

    /// <summary>
    /// Attack-team roles resolve prototypeId as a hero, and every other team type resolves it as an
    /// enemy; a null lookup result would throw here.
    /// </summary>
    public string animationName
    {
        get
        {
            return teamType != CombatConstant.COMBAT_TEAM_TYPE_ATTACK ? DataHelper.GetEnemy(prototypeId).resource.animation : DataHelper.GetHero(prototypeId).resource.animation;
        }
    }
}

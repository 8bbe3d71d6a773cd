/// <summary>
/// Plain data holder; fields stay at 0, null and false until set.
/// </summary>
public class CombatTrapVO
{
    public int id;
    public int teamType;
    public string code;
    public bool visibleToEnemy;

    public CombatTrapVO() { }

}

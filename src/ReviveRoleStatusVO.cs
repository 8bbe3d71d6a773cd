/// <summary>
/// Status of a revived role: id, hp, maxHp, cd and x, y position.
/// </summary>
public class ReviveRoleStatusVO 
{
    public string id;
    public int hp;
    public int maxHp;
    public int cd;
    public int x;
    public int y;
    public ReviveRoleStatusVO() { }
}

/// <summary>
/// Hero script whose Initialize adds nothing beyond the base setup.
/// </summary>
public class Dicu1 : HeroScript
{
    public Dicu1() {}
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
    }
}

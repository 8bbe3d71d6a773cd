/// <summary>
/// Hero script whose Initialize adds nothing beyond the base setup.
/// </summary>
public class Huycknaas1 : HeroScript
{
    public Huycknaas1() {}
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
    }
}

/// <summary>
/// Hero script that only reassigns the X offset to 100, the same as the base default.
/// </summary>
public class Gally1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Gally1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		_offsetX = 100f;
    }
}

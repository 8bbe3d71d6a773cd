/// <summary>
/// Shared data for heroes and enemies: id and name come from IdName, alongside display and combat
/// fields. roleWeapon, roleArm and resource are looked up through DataHelper on every read, and the
/// weapon lookup is keyed by both weapon and color.
/// </summary>
public abstract class Figure : IdName
{
    protected Figure()
    {
    }

    public string title { get; set; }
    public int evolution { get; set; }
    public int roleType { get; set; }
    public int arm { get; set; }
    public int color { get; set; }
    public int weapon { get; set; }
    public string description { get; set; }
    public string resourceCode { get; set; }
    public string summonDialogue { get; set; }

    public RoleWeapon roleWeapon
    {
        get
        {
            return DataHelper.GetRoleWeapon(weapon, color);
        }
    }

    public RoleArm roleArm
    {
        get
        {
            return DataHelper.GetRoleArm(arm);
        }
    }

    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }
}

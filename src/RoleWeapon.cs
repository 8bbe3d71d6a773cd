/// <summary>
/// 角色武器。
/// </summary>
public class RoleWeapon : IdName
{
    /// <summary>
    /// 攻击范围。
    /// </summary>
    public int attackRange { get; set; }

    /// <summary>
    /// 攻击种类。
    /// </summary>
    public int attackType { get; set; }


    /// <summary>
    /// 描述。
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 资源编号。
    /// </summary>
    public string resourceCode { get; set; }

    /// <summary>
    /// 资源。
    /// </summary>
    public Resource resource
    {
        get
        {
            // Looked up on each access and not cached.
            return DataHelper.GetResource(resourceCode);
        }
    }
}

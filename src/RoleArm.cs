/// <summary>
/// 角色战术。
/// </summary>
public class RoleArm : IdName
{
    /// <summary>
    /// 移动范围。
    /// </summary>
    public int moveRange { get; set; }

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
            // Looked up on each access and not cached. Returns whatever DataHelper gives for a
            // missing or null code.
            return DataHelper.GetResource(resourceCode);
        }
    }
}

/// <summary>
/// 进阶类型模型。
/// </summary>
public class RoleEvolution : CModel {
    /// <summary>
    /// ID.
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 名称.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 描述.
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 资源编号.
    /// </summary>
    public string resourceCode { get; set; }

    /// <summary>
    /// 资源.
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

using UnityEngine;

/// <summary>
/// 标签模型。
/// </summary>
public class Tag : IdName
{
    /// <summary>
    /// 描述。
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 资源编号。
    /// </summary>
    public string resourceCode { get; set; }
    /// <summary>
    /// 是否对外显示。
    /// </summary>
    public bool visible { get; set; }
  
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

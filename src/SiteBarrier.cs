/// <summary>
/// 战斗障碍。
/// </summary>
public class SiteBarrier : CModel
{
    /// <summary>
    /// X坐标。
    /// </summary>
    public int x { get; set; }

    /// <summary>
    /// Y坐标。
    /// </summary>
    public int y { get; set; }

    /// <summary>
    /// 障碍物类型。
    /// <para>1仅可经过、2不可经过。</para>
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 血量。
    /// </summary>
    public int hp { get; set; }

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
            return DataHelper.GetResource(resourceCode);
        }
    }

    /// <summary>
    /// 编号。
    /// </summary>
    public string id
    {
        get
        {
            // Builds the id from a fixed prefix and the position, for example x=3, y=5 gives
            // "99999999-3-5". Two barriers on the same cell get the same id.
            return 99999999 + "-" + x + "-" + y;
        }
    }
}

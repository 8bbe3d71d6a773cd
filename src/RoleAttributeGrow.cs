/// <summary>
/// 角色属性成长。
/// </summary>
public class RoleAttributeGrow : CModel
{
    /// <summary>
    /// 角色编号。
    /// </summary>
    public int characterId { get; set; }

    /// <summary>
    /// 阶。
    /// </summary>
    public int star { get; set; }

    /// <summary>
    /// 属性成长点。
    /// </summary>
    public int attributeGrowPoint { get; set; }

    /// <summary>
    /// 属性成长点消耗（分割）。
    /// </summary>
    public int[] attributeGrowLevel { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        switch(key)
        {
            case "attributeGrowLevel":
                // Splits on ';', for example "3;5;8" becomes [3,5,8].
                attributeGrowLevel = FieldTransform.IntArrayTransform(val.ToString(),';');
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }
    }
}

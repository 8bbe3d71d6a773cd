using UnityEngine;

/// <summary>
/// 角色模型。
/// </summary>
public class RoleCharacter : CModel,IFigureAttribute,IYAttribute
{
    /// <summary>
    /// 角色编号。
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 属性：力量。
    /// </summary>
    public int hp { get; set; }

    /// <summary>
    /// 属性：敏捷。
    /// </summary>
    public int atk { get; set; }

    /// <summary>
    /// 属性：速度。
    /// </summary>
    public int spd { get; set; }

    /// <summary>
    /// 属性：灵力。
    /// </summary>
    public int def { get; set; }

    /// <summary>
    /// 属性：魔攻。
    /// </summary>
    public int res { get; set; }

    /// <summary>
    /// 成长：力量。
    /// </summary>
    public int hpGrow { get; set; }

    /// <summary>
    /// 成长：敏捷。
    /// </summary>
    public int atkGrow { get; set; }

    /// <summary>
    /// 成长：速度。
    /// </summary>
    public int spdGrow { get; set; }

    /// <summary>
    /// 成长：灵力。
    /// </summary>
    public int defGrow { get; set; }

    /// <summary>
    /// 成长：魔攻。
    /// </summary>
    public int resGrow { get; set; }

}

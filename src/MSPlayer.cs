using System.Collections.Generic;

/// <summary>
///  MSGamePlayer(角色)模型。
/// </summary>
public class MSPlayer
{
    /// <summary>
    /// 角色ID。登录或者切换角色之后保存。
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 等级。
    /// </summary>
    public int level { get; set; }

    /// <summary>
    /// 服务器ID。
    /// </summary>
    public int serverId { get; set; }

    /// <summary>
    /// 服务器。
    /// </summary>
    public MSServer server { get; set; }

    /// <summary>
    /// 角色名字。
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 角色形象。
    /// </summary>
    public string image { get; set; }

    /// <summary>
    /// 角色头像。
    /// </summary>
    public string avatar { get; set; }

    /// <summary>
    /// 语言。
    /// </summary>
    public string language { get; set; }

    /// <summary>
    /// 标识是否被禁用。
    /// </summary>
    public bool banned { get; set; }

    /// <summary>
    /// 其它属性。
    /// </summary>
    private Dictionary<string, string> property { get; set; }

    /// <summary>
    /// 创建时间。
    /// </summary>
    public long createTime { get; set; }

    /// <summary>
    /// 上次登录时间。
    /// </summary>
    public long lastLoginTime { get; set; }

    /// <summary>
    /// 重写了ToString()方法，格式id|name。
    /// </summary>
    /// <returns>返回字符串。</returns>
    public override string ToString()
    {
        // Format is "id|name", for example "12|Alice". A null name leaves nothing after the bar.
        return string.Format("{0}|{1}", id, name);
    }
}

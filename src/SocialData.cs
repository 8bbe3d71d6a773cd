/*
 * Control row for reporting a social event. GetSocialFunctionId searches gameCenterCode for the
 * entry whose first '|' part matches the current channel's game center code. It caches that
 * entry's second part.
 */
using UnityEngine;
using SQLite4Unity3d;


/// <summary>
/// 社交控制数据,控制上报时机及数据。
/// </summary>
public class SocialData : CModel {

    /// <summary>
    /// An empty value means no match has been found yet, so a failed lookup is repeated on every
    /// call.
    /// </summary>
    private string _socialFunctionId = string.Empty;

    /// <summary>
    /// 功能顺序编码。
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 上报功能名称。
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 上报功能渠道识别列表。
    /// </summary>   
    [Column("game_center_code")]
    public string gameCenterCode { get; set; }

    /// <summary>
    /// 上报触发事件。
    /// </summary>
    public string trigger { get; set; }

    /// <summary>
    /// 获取当前渠道社交功能ID。
    /// </summary>
    /// <returns></returns>
    public virtual string GetSocialFunctionId()
    {
        // 如果有值，则直接使用。
        if(!string.IsNullOrEmpty(_socialFunctionId))
        {
            return _socialFunctionId;
        }

        // 计算渠道社交功能ID。
        var tmp = FieldTransform.StringArrayTransform(gameCenterCode);
        foreach (var itemStr in tmp)
        {
            var item = FieldTransform.StringArrayTransform(itemStr,'|');
            // Entries with fewer than two '|' parts are skipped. For example, entry "X|42" with
            // channel code "X" yields "42".
            if(item.Length >= 2 && Utils.First(item) == GameConfig.Channel.gameCenterCode)
            {
                this._socialFunctionId = item[1];
                break;
            }
        }

        // 返回渠道社交功能ID。
        return this._socialFunctionId;
    }

}

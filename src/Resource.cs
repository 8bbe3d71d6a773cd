using UnityEngine;

/// <summary>
/// 资源模型。
/// </summary>
public class Resource : CModel
{

    public string code { get; set; }

    /// <summary>
    /// 图标。16x16
    /// </summary>
    public string icon1 { get; set; }

    /// <summary>
    /// 图标。32X32
    /// </summary>
    public string icon2 { get; set; }

    /// <summary>
    /// 图标。128x128
    /// </summary>
    public string icon3 { get; set; }

    /// <summary>
    /// 图片。
    /// </summary>
    public string image { get; set; }

    /// <summary>
    /// 特效。
    /// </summary>
    public string[] effect { get; set; }

    /// <summary>
    /// 动画。
    /// </summary>
    public string animation { get; set; }

    /// <summary>
    /// 脚本。
    /// </summary>
    public string script { get; set; }

    /// <summary>
    /// Only "effect" needs converting from text to an array. Every other key uses the base setter.
    /// </summary>
    public override void SetValueForKey(string key, object val)
    {
        switch(key)
        {
                case "effect":
                    // Splits on ';', for example "a;b" becomes ["a","b"]. Throws if val is null.
                    effect = FieldTransform.StringArrayTransform(val.ToString(),';');
                    break;
            default:
                base.SetValueForKey(key, val);
                break;
        }
    }
}

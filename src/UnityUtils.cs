/*
 * Unity path and environment helpers that combine a file name with the data, persistent or
 * streaming assets folders.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Unity相关工具
/// </summary>
public static class UnityUtils
{
    /// <summary>
    /// 是否是编辑器环境
    /// </summary>
    public static bool IsEditor
    {
        get { return Application.isEditor; }
    }

    public static string GetPlatformName()
    {
      // Returns the fixed value whatever the runtime platform is.
      return "android";
    }

    /// <summary>
    /// AssetsPath路径转绝对路径
    /// </summary>
    public static string AbsoluteAssetPath(string assetPath)
    {
        // The first seven characters are cut without checking, so "Assets/Art/a.png" becomes
        // dataPath combined with "Art/a.png".
        return Path.Combine(Application.dataPath, assetPath.Remove(0, "Assets/".Length));
    }

    /// <summary>
    /// 返回外存文件路径
    /// </summary>
    public static string PersistentFileFullName(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }


    public static string StreamingFileFullName(string filename)
    {
        return Path.Combine(Application.streamingAssetsPath, filename);
    }
}

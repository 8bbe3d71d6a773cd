/*
 * Android storage queries and recursive file helpers built on System.IO. FreeSpace asks the
 * Android StatFs class about the persistent data path and picks its API by SDK level. FileList
 * gathers file paths depth-first with an optional suffix filter. CopyAndReplaceDirectory makes the
 * destination an exact mirror of the source by deleting it first, while CopyFiles merges into the
 * destination, overwriting files of the same name and keeping any extra files.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 文件相关工具
/// </summary>
public static class FileUtils
{
    private static int AndroidAPILevel
    {
        get
        {
            // Reads android.os.Build.VERSION.SDK_INT through the Unity Java bridge, so this only
            // works where Android Java classes are reachable.
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }
    }

    /// <summary>
    /// 获取设备剩余存储空间
    /// </summary>
    public static long FreeSpace
    {
        get
        {
            using (AndroidJavaObject fileSystem = new AndroidJavaObject("android.os.StatFs",
                       Application.persistentDataPath))
            {
                // From API level 18 the long-returning StatFs methods are used.
                if (AndroidAPILevel >= 18)
                {
                    return fileSystem.Call<long>("getBlockSizeLong") * fileSystem.Call<long>("getAvailableBlocksLong");
                }

                // Older levels return int, so one factor is cast to long before multiplying; for
                // example 4096 bytes times 1,000,000 blocks is 4,096,000,000, beyond the int
                // range.
                return fileSystem.Call<int>("getBlockSize") * (long)fileSystem.Call<int>("getAvailableBlocks");
            }
        }

    }

    /// <summary>
    /// 获取目录下所有文件
    /// </summary>
    public static List<string> FileList(string dirPath, bool recursion = true, string searchSuffix = "*")
    {
        List<string> fileList = new List<string>();
        // A missing directory gives an empty list rather than an exception.
        if (!Directory.Exists(dirPath)) return fileList;

        string[] entrys = Directory.GetFileSystemEntries(dirPath);
        foreach (var entry in entrys)
        {
            if (Directory.Exists(entry))
            {
                if (recursion)
                {
                    List<string> items = FileList(entry, recursion, searchSuffix);
                    fileList.AddRange(items);
                }
            }
            else
            {
                // "*" accepts every file; any other value is a plain EndsWith suffix test, not a
                // wildcard pattern, so ".png" matches "a.png".
                if (searchSuffix == "*" || entry.EndsWith(searchSuffix))
                {
                    fileList.Add(entry);
                }
            }
        }

        return fileList;
    }

    /// <summary>
    /// 删除目录
    /// </summary>
    public static void DeleteDirectoryIfExists(string dirPath)
    {
        if (Directory.Exists(dirPath))
        {
            Directory.Delete(dirPath, true);
        }
    }

    /// <summary>
    /// 复制并替换目录（src-> dst）
    /// </summary>
    public static void CopyAndReplaceDirectory(string srcPath, string dstPath)
    {
        // Deleting first means files only in the old destination don't survive, and File.Copy
        // below needs no overwrite flag because the folder is new.
        DeleteDirectoryIfExists(dstPath);
        Directory.CreateDirectory(dstPath);

        foreach (var filePath in Directory.GetFiles(srcPath))
        {
            File.Copy(filePath, Path.Combine(dstPath, Path.GetFileName(filePath)));
        }

        foreach (var directoryPath in Directory.GetDirectories(srcPath))
        {
            var directoryName = Path.GetFileName(directoryPath);
            // Each subdirectory recurses, which again deletes and recreates its own destination
            // folder.
            CopyAndReplaceDirectory(directoryPath, Path.Combine(dstPath, directoryName));
        }
    }

    public static void CopyFiles(string filesDir,string dstPath)
    {
        if(!Directory.Exists(filesDir))
        {
            // A missing source logs an error and copies nothing.
            Log.Error("Directory not found:", filesDir);
            return;
        }
        
        if(!Directory.Exists(dstPath))
        {
            Directory.CreateDirectory(dstPath);
        }

        DirectoryInfo dir = new DirectoryInfo(filesDir);
        FileInfo[] files = dir.GetFiles();
        foreach (FileInfo file in files)
        {
            // The true flag overwrites destination files that already exist.
            File.Copy(file.FullName, Path.Combine(dstPath, file.Name), true);
        }
        
        DirectoryInfo[] subDirs = dir.GetDirectories();
        foreach (DirectoryInfo subDir in subDirs)
        {
            // Subdirectories are merged recursively; each call creates its destination folder if
            // needed.
            CopyFiles(subDir.FullName, Path.Combine(dstPath, subDir.Name));
        }
    }
}

using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Unpacks downloaded zip packages.
/// </summary>
public static class ZipHelper
{
    /// <summary>
    /// Extracts every entry of zipFile under targetDirectory, keeping the entries' folders. Files
    /// already there are replaced only with overWrite. Encrypted packages (a password) are not
    /// supported; an entry that would land outside targetDirectory is refused.
    /// </summary>
    public static void UnZip(string zipFile, string targetDirectory, string password, bool overWrite)
    {
        if (!string.IsNullOrEmpty(password))
        {
            throw new NotSupportedException("Encrypted zip packages are not supported: " + zipFile);
        }
        string root = Path.GetFullPath(targetDirectory);
        string rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(root);
        using (ZipArchive archive = ZipFile.OpenRead(zipFile))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                string destination = Path.GetFullPath(Path.Combine(root, entry.FullName));
                if (!destination.StartsWith(rootWithSeparator, StringComparison.Ordinal) && destination != root)
                {
                    throw new IOException("Zip entry outside the target folder: " + entry.FullName);
                }
                if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                {
                    Directory.CreateDirectory(destination);
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                if (File.Exists(destination) && !overWrite)
                {
                    continue;
                }
                entry.ExtractToFile(destination, true);
            }
        }
    }
}

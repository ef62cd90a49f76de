using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Zips save folders for upload and unzips downloaded ones. The methods keep no shared state, so
/// they may run on worker threads.
/// </summary>
public class Zipper
{
    /// <summary>
    /// Each folder goes into the zip under its own name ("worlds/...", "characters/..."), so
    /// unzipping into their common parent puts them back. Folders that do not exist are skipped.
    /// </summary>
    public static void ZipFolders(string zipPath, List<string> folders)
    {
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipPath)))
        {
            foreach (string folder in folders)
            {
                DirectoryInfo dir = new DirectoryInfo(folder);
                if (dir.Exists)
                {
                    AddFolder(zip, dir, dir.Name + "/");
                }
            }
        }
    }

    /// <summary>
    /// The folder's contents go to the root of the zip, so unzipping into an empty folder of any
    /// name rebuilds it.
    /// </summary>
    public static void ZipFolder(string zipPath, string folder)
    {
        DirectoryInfo dir = new DirectoryInfo(folder);
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipPath)))
        {
            AddFolder(zip, dir, string.Empty);
        }
    }

    static void AddFolder(ZipOutputStream zip, DirectoryInfo dir, string prefix)
    {
        if (prefix.Length > 0)
        {
            ZipEntry folderEntry = new ZipEntry(prefix);
            folderEntry.DateTime = dir.LastWriteTime;
            zip.PutNextEntry(folderEntry);
            zip.CloseEntry();
        }
        foreach (FileInfo file in dir.GetFiles())
        {
            ZipEntry entry = new ZipEntry(prefix + file.Name);
            entry.DateTime = file.LastWriteTime;
            entry.Size = file.Length;
            zip.PutNextEntry(entry);
            using (FileStream input = file.OpenRead())
            {
                input.CopyTo(zip);
            }
            zip.CloseEntry();
        }
        foreach (DirectoryInfo sub in dir.GetDirectories())
        {
            AddFolder(zip, sub, prefix + sub.Name + "/");
        }
    }

    /// <summary>
    /// Returns false when the file is not a readable zip or an entry would land outside destDir;
    /// in the second case nothing is written.
    /// </summary>
    public static bool UnzipFolder(string zipPath, string destDir)
    {
        string basePath = Path.GetFullPath(destDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
            + Path.DirectorySeparatorChar;
        try
        {
            using (ZipFile zip = new ZipFile(zipPath))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (!Path.GetFullPath(Path.Combine(basePath, entry.Name)).StartsWith(basePath, StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
                foreach (ZipEntry entry in zip)
                {
                    string target = Path.GetFullPath(Path.Combine(basePath, entry.Name));
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(target))
                    {
                        input.CopyTo(output);
                    }
                }
            }
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }
    }
}

using System.IO;

/// <summary>
/// Folder helpers for the cloud restore. They keep no state, so the restore's worker thread may call them.
/// </summary>
public class IOUtils
{
    /// <summary>
    /// Moves a folder to its new place, replacing what stands there; a folder that does not exist moves nothing.
    /// </summary>
    public static void moveFolder(string from, string to)
    {
        if (!Directory.Exists(from))
        {
            return;
        }
        if (Directory.Exists(to))
        {
            Directory.Delete(to, true);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(to)));
        Directory.Move(from, to);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the worlds on disk, one folder per world under persistentDataPath/worlds, named after
/// the world. Sits on the object tagged "Terrain".
/// </summary>
public class WorldManager : MonoBehaviour
{
    public class WorldDescription
    {
        public string name;
        public DateTime lastAccessTime;
    }

    /// <summary>
    /// The world in play; per-world PlayerPrefs keys (furnace, cauldron and anvil timers) start
    /// with it.
    /// </summary>
    public static string loadedWorldName = string.Empty;

    protected static string WorldPath(string name)
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, "worlds"), name);
    }

    public List<WorldDescription> List()
    {
        List<WorldDescription> worlds = new List<WorldDescription>();
        DirectoryInfo dir = new DirectoryInfo(Path.Combine(Application.persistentDataPath, "worlds"));
        if (!dir.Exists)
            return worlds;

        foreach (DirectoryInfo world in dir.GetDirectories())
        {
            WorldDescription desc = new WorldDescription();
            desc.name = world.Name;
            // Loading a world touches its folder, so this is the last time it was played.
            desc.lastAccessTime = world.LastWriteTime;
            worlds.Add(desc);
        }
        return worlds;
    }

    public void Delete(string name)
    {
        // Only a bare folder name is accepted, so no path can reach outside the worlds folder.
        if (string.IsNullOrEmpty(name) || Path.GetFileName(name) != name)
            return;

        string path = WorldPath(name);
        if (Directory.Exists(path))
            Directory.Delete(path, true);

        // The timers kept for the world's furnace, cauldron and anvil go with it.
        PlayerPrefs.DeleteKey(name + "Furnace");
        PlayerPrefs.DeleteKey(name + "Cauldron");
        PlayerPrefs.DeleteKey(name + "Anvil");
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using BlockStory.MiniJSON;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

/// <summary>
/// The worlds of WorldManager with their seed kept in a small JSON file in each world's folder.
/// Loading a world that does not exist yet creates it with a new seed and the default mode.
/// </summary>
public class JsonWorldManager : WorldManager
{
    const string DescriptionFile = "world.json";

    public WorldMode defaultMode = WorldMode.Survival;

    public IWorldPersistence Load(string worldName)
    {
        string path = WorldPath(worldName);
        Directory.CreateDirectory(path);
        string file = Path.Combine(path, DescriptionFile);

        string seed = null;
        if (File.Exists(file))
        {
            Dictionary<string, object> values = Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object>;
            object value;
            if (values != null && values.TryGetValue("seed", out value))
                seed = value as string;
        }
        bool created = string.IsNullOrEmpty(seed);
        if (created)
        {
            seed = UIInputSeed.GetUniqueKey(15);
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["seed"] = seed;
            File.WriteAllText(file, Json.Serialize(values));
        }

        // The folder's time is the world's last access in the world list.
        Directory.SetLastWriteTime(path, DateTime.Now);
        loadedWorldName = worldName;

        // The persistence keeps the mode from then on, so a mode changed in play is the one found next time.
        FSWorldPersistence persistence = new FSWorldPersistence(new DirectoryInfo(path), seed);
        if (created)
            persistence.Mode = defaultMode;
        return persistence;
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using BlockStory.MiniJSON;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

/// <summary>
/// The worlds of WorldManager with their seed and mode kept in a small JSON file in each world's
/// folder. Loading a world that does not exist yet creates it with a new seed.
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
        WorldMode mode = defaultMode;
        if (File.Exists(file))
        {
            Dictionary<string, object> values = Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object>;
            if (values != null)
            {
                object value;
                if (values.TryGetValue("seed", out value))
                    seed = value as string;
                if (values.TryGetValue("mode", out value) && value is string)
                    mode = (WorldMode)Enum.Parse(typeof(WorldMode), (string)value);
            }
        }
        if (string.IsNullOrEmpty(seed))
        {
            seed = UIInputSeed.GetUniqueKey(15);
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["seed"] = seed;
            values["mode"] = mode.ToString();
            File.WriteAllText(file, Json.Serialize(values));
        }

        // The folder's time is the world's last access in the world list.
        Directory.SetLastWriteTime(path, DateTime.Now);
        loadedWorldName = worldName;

        FSWorldPersistence persistence = new FSWorldPersistence(new DirectoryInfo(path), seed);
        persistence.Mode = mode;
        return persistence;
    }
}

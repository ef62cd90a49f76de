using System;
using System.Collections.Generic;
using System.IO;
using BlockStory.MiniJSON;
using UnityEngine;

/// <summary>
/// The user's own data file, characters/config.dat: the diamond balance, the name of the world
/// marker file, the registered character names with their list version, and string values kept
/// for playerPrefManager. It sits beside the character saves, so it moves with them on an account
/// switch or a cloud restore, and it survives LDLocalUsrID's wipe. Every change is written at once.
/// </summary>
public sealed class UserDataPrefs
{
    static readonly object sync = new object();
    static UserDataPrefs prefs;

    Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);

    UserDataPrefs()
    {
        string path = GetFullPath();
        if (File.Exists(path))
        {
            Dictionary<string, object> loaded = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
            if (loaded != null)
            {
                values = loaded;
            }
            else
            {
                // The unreadable file is kept as config.dat.bak by the next Save.
                Debug.LogError("User data is broken: " + path);
                Analytics.LogError("User data is broken", path, "UserDataPrefs");
            }
        }
    }

    public static UserDataPrefs GetInstance()
    {
        lock (sync)
        {
            if (prefs == null)
            {
                prefs = new UserDataPrefs();
            }
            return prefs;
        }
    }

    /// <summary>
    /// Reads the file again, for after the saves folder has been swapped.
    /// </summary>
    public static void Reload()
    {
        lock (sync)
        {
            prefs = new UserDataPrefs();
        }
    }

    /// <summary>
    /// Drops the loaded data; the next GetInstance reads the file again.
    /// </summary>
    public static void ReleaseInstance()
    {
        lock (sync)
        {
            prefs = null;
        }
    }

    public static string GetFullPath()
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, "characters"), "config.dat");
    }

    /// <summary>
    /// Writes a .tmp file and then replaces the real one, keeping a .bak copy.
    /// </summary>
    public void Save()
    {
        lock (sync)
        {
            string path = GetFullPath();
            string tmp = path + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(tmp, Json.Serialize(values));
                if (File.Exists(path))
                {
                    File.Replace(tmp, path, path + ".bak");
                }
                else
                {
                    File.Move(tmp, path);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Analytics.LogError("Failed to save user data", e.ToString(), "UserDataPrefs");
            }
        }
    }

    int GetInt(string key, int defaultValue)
    {
        object v;
        if (values.TryGetValue(key, out v) && v != null)
        {
            return Convert.ToInt32(v);
        }
        return defaultValue;
    }

    void Set(string key, object value)
    {
        lock (sync)
        {
            values[key] = value;
        }
        Save();
    }

    public string GetString(string key, string defaultValue)
    {
        object v;
        if (values.TryGetValue(key, out v) && v != null)
        {
            return v.ToString();
        }
        return defaultValue;
    }

    public void SetString(string key, string value)
    {
        Set(key, value);
    }

    public int getDiamond()
    {
        return GetInt("diamond", 0);
    }

    public void rechargeDiamond(int diamonds)
    {
        Set("diamond", getDiamond() + diamonds);
    }

    /// <summary>
    /// The balance does not go below zero.
    /// </summary>
    public void spendDiamond(int diamonds)
    {
        Set("diamond", Math.Max(0, getDiamond() - diamonds));
    }

    /// <summary>
    /// Name (without ".dat") of the file in worlds/ that holds the owning user id; empty if none.
    /// </summary>
    public string GetWorldDataName()
    {
        return GetString("worldDataName", string.Empty);
    }

    public void SetWorldDataName(string name)
    {
        Set("worldDataName", name);
    }

    /// <summary>
    /// Version of the character list; 1 until the existing character files have been registered.
    /// </summary>
    public int getCharacterVersion()
    {
        return GetInt("characterVersion", 1);
    }

    public void setCharacterVerison(int version)
    {
        Set("characterVersion", version);
    }

    public void addCharacter(string name)
    {
        List<object> characters;
        object v;
        if (values.TryGetValue("characters", out v) && v is List<object>)
        {
            characters = (List<object>)v;
        }
        else
        {
            characters = new List<object>();
        }
        if (!characters.Contains(name))
        {
            characters.Add(name);
        }
        Set("characters", characters);
    }
}

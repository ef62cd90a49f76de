/*
 * Keeps one character's settings as a key/value map and saves it as encrypted JSON in a .chr file
 * under persistentDataPath. Current, Load and Create hold a single static instance. Getters,
 * setters, HasKey and DeleteKey pass keys through KeyMode, so each world mode has its own copy. A
 * getter that misses moves the value from Unity PlayerPrefs into the file; setters change memory
 * until Save runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BlockStory.MiniJSON;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

// Same interface as PlayerPrefs, with the following additions:
// CharPrefs.Load("charName") loads a different user file for
// persistent data storage.
public sealed class CharPrefs
{
    /// <summary>
    /// Used by StringEncryption to decrypt on load and to encrypt in Save.
    /// </summary>
    private readonly          string                           unlockKey        = "KEY_HERE";
    /// <summary>
    /// Characters SanitizeName keeps; others become spaces.
    /// </summary>
    private const string                            ValidCharacters = "абвгдеёжзийклмнопрстуфхцчшщъыьэюяАБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯabcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_. ";
    /// <summary>
    /// Ordinal, so keys are case-sensitive; replaced by the parsed file on load.
    /// </summary>
    private                   Dictionary<string, object> values           = new Dictionary<string, object>(StringComparer.Ordinal);

	/// <summary>
	/// Set when decrypted data fails to parse; cleared when it parses or the stored userId matches
	/// LDUtil.UserID.
	/// </summary>
	public bool isPrefsError=false;

    private string charName;

    /// <summary>
    /// Without a file, values stays empty; Create relies on this for a new character.
    /// </summary>
    CharPrefs(string charName)
    {
        this.charName = charName;
		var path = GetCharPath(charName);
		Debug.Log("Loading profile "+path);
		if( File.Exists(path) )
        {
			var json = File.ReadAllText(path);
			
				var w = new DirectoryInfo(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath,"worlds/我的世界1"));
			
			// Text not starting with '{' is treated as Save's encrypted output; otherwise it is
			// parsed as plain JSON.
			if(json.ToCharArray()[0] != '{')
			{
				var decryptedJson =  StringEncryption.DecryptString(json,unlockKey);
				values = Json.Deserialize(decryptedJson) as Dictionary<string, object>;
				// A non-object result leaves values null and activates MenuActions' exeption
				// object with the OK button's tween disabled.
				if(values == null){
					isPrefsError = true;
					MenuActions.instance.exeption.SetActive(true);
					MenuActions.instance.exeption.transform.FindChild("Panel/Transform/ButtonOk").GetComponent<UIButtonTweenMenu>().enabled = false;
					MenuActions.instance.exeptionMessage.text = T.UI("PlayerPrefs is broken, please delete it or connect to the GM.");
				}else{
					isPrefsError = false;
				}
			}
			else
			{
				values = Json.Deserialize(json) as Dictionary<string, object>;
			}
			
			// Goes through KeyMode, so userId is per mode, e.g. userId_creative; an empty one
			// takes LDUtil.UserID in memory only.
			var userId = GetString("userId",string.Empty);
			if( string.IsNullOrEmpty(userId) )
			{
				if( !string.IsNullOrEmpty(LDUtil.UserID))
				{
					SetString("userId",LDUtil.UserID);
				}
			}
			else
			{
				if( userId.Equals(LDUtil.UserID))
				{
					isPrefsError = false;
				}
			}
			
			
		}
    }

    /// <summary>
    /// Active profile; Load and Create replace it without saving the old one.
    /// </summary>
    static CharPrefs prefs = null;
    public static CharPrefs Current()
    {
        if (prefs == null)
        {
            prefs = new CharPrefs("Default");
        }
        return prefs;
    }

    public static void Load(string charName)
    {
        prefs = new CharPrefs(charName);
    }

	
    /// <summary>
    /// Ignores a null name and throws if the file exists; otherwise activates an empty profile and
    /// writes it at once.
    /// </summary>
    public static void Create(string charName)
    {
        if (charName != null)
        {
            if (File.Exists(GetCharPath(charName)))
            {
                throw new Exception(T.UI("Character: [FF0000]{0}[-], already exists!", charName));
            }
            prefs = new CharPrefs(charName);
            prefs.Save();
        }
    }

    /// <summary>
    /// Non-listed characters become spaces and the result is trimmed, e.g. "Bob/1" gives "Bob 1";
    /// "??" leaves nothing and throws.
    /// </summary>
    private static string SanitizeName(string text)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in text)
        {
            if (ValidCharacters.Contains("" + c))
                sb.Append(c);
            else
                sb.Append(" ");
        }
        string name = sb.ToString().Trim();
        if (name == string.Empty)
            throw new Exception(T.UI("Character use only letters, numbers or space.", text));
        return name;
    }

    /// <summary>
    /// Removes only the .chr, not a .bak from Save, and leaves the active profile alone.
    /// </summary>
    public static void DeleteCharacter(string charName)
    {
        File.Delete(GetCharPath(charName));
    }

    /// <summary>
    /// While UserDataPrefs reports character version 1, every found name is registered there and
    /// the version set to 2, so this migration runs once.
    /// </summary>
    public static IEnumerable<string> GetCharacters()
    {
        var dirPath = Path.Combine(Application.persistentDataPath, "characters");
        if (!Directory.Exists(dirPath))
            return new List<string>();
		
		
        string[] chrFiles = Directory.GetFiles(dirPath, "*.chr");
		if(UserDataPrefs.GetInstance().getCharacterVersion()==1)
		{
			foreach(string character in chrFiles)
			{
				string name = Path.GetFileNameWithoutExtension(character);
				UserDataPrefs.GetInstance().addCharacter(name);
			}
			UserDataPrefs.GetInstance().setCharacterVerison(2);
		}
		
        return chrFiles.Select(c => Path.GetFileNameWithoutExtension(c));
    }

    /// <summary>
    /// The name is used as given: Hero maps to characters/Hero.chr.
    /// </summary>
    public static string GetCharPath(string charName)
    {
        var dirPath = Path.Combine(Application.persistentDataPath, "characters");
        return Path.Combine(dirPath, charName + ".chr");
    }

    /// <summary>
    /// Writes encrypted JSON to .tmp, then File.Replace swaps it in keeping the old file as .bak,
    /// or Move places it for a new character; a failure writing .tmp leaves the .chr as it was.
    /// Errors are logged and sent to Analytics, not thrown.
    /// </summary>
    public void Save()
    {
        var path = GetCharPath(charName);
        var dir = Path.GetDirectoryName(path);
        Directory.CreateDirectory(dir);

        var charPath = GetCharPath(charName);
        var temp = charPath + ".tmp";
        try
        {
            var json = Json.Serialize(values);
            var result = StringEncryption.EncryptString(json,unlockKey);
            File.WriteAllText(temp, result);
            if (File.Exists(charPath))
                File.Replace(temp, charPath, charPath + ".bak");
            else
                File.Move(temp, charPath);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
			
			Analytics.LogError("Failed to save character",e.ToString(),this.GetType().Name);
        }
    }
	
	
	/// <summary>
	/// Survival and unlisted modes keep the key; Creative adds _creative, Hardcore _hardcore, and
	/// MysteriousMines _hardcore only if its Initmode is Hardcore. E.g. coins in Creative is stored
	/// as coins_creative.
	/// </summary>
	string KeyMode( string key )
	{
		switch(TerrainLoader.Mode)
		{
		default:
		case WorldMode.Survival:
			return key;
		case WorldMode.Creative:
			return key + "_creative";
		case WorldMode.Hardcore:
			return key + "_hardcore";
		case WorldMode.MysteriousMines:
			if(MysteriousMines_temp._instence.Initmode ==WorldMode.Hardcore)
				return key + "_hardcore";
			else
				return key;
		}
	}

    public void SetInt(string key, int value)
    {
		key = KeyMode(key);
        values[key] = value;
    }

    /// <summary>
    /// JSON numbers load as long, session values are int. A miss copies the suffixed key's value
    /// from PlayerPrefs, deletes it there and saves at once.
    /// </summary>
    public int GetInt(string key, int defaultValue)
    {		
        object val;
        key = KeyMode(key);
        if (values.TryGetValue(key, out val))
        {
            if (val.GetType() == typeof(long))
            {
                return (int)(long)val;
            }
            else
            {
                return (int)val;
            }
        }
        else if (PlayerPrefs.HasKey(key))
        {
            int x = PlayerPrefs.GetInt(key);
            values[key] = x;
            PlayerPrefs.DeleteKey(key);
            Save();
            return x;
        }
        else return defaultValue;
    }


    public int GetInt(string key)
    {
        return GetInt(key, 0);
    }


    public void SetFloat(string key, float value)
    {
        key = KeyMode(key);
        values[key] = value;
    }

    /// <summary>
    /// A stored null is logged and treated as a miss.
    /// </summary>
    public float GetFloat(string key, float defaultValue)
    {
        key = KeyMode(key);
        object val;
        if (values.TryGetValue(key, out val))
        {
            if (val == null)
            {
                Debug.Log("null for key " + key);
            }
            else
            {
                // Loaded floats come back as double, or as long when written without a decimal point;
                // values set this session are already float.
                if (val.GetType() == typeof(double))
                {
                    return (float)(double)val;
                }
                else
                    return Convert.ToSingle(val);
            }
        }
        if (PlayerPrefs.HasKey(key))
        {
            float x = PlayerPrefs.GetFloat(key);
            values[key] = x;
            PlayerPrefs.DeleteKey(key);
            Save();
            return x;
        }
        else return defaultValue;
    }

    public float GetFloat(string key)
    {
        return GetFloat(key, 0);
    }

    public void SetString(string key, string value)
    {
        key = KeyMode(key);
        values[key] = value;
    }

    /// <summary>
    /// Misses use the same PlayerPrefs move as GetInt.
    /// </summary>
    public string GetString(string key, string defaultValue)
    {
        key = KeyMode(key);
        object val;
        if (values.TryGetValue(key, out val))
        {
            return (string)val;
        }
        else if (PlayerPrefs.HasKey(key))
        {
            string x = PlayerPrefs.GetString(key);
            values[key] = x;
            PlayerPrefs.DeleteKey(key);
            Save();
            return x;
        }
        else return defaultValue;
    }
    public string GetString(string key)
    {
        return GetString(key, string.Empty);
    }

    /// <summary>
    /// Checks both stores without moving anything.
    /// </summary>
    public bool HasKey(string key)
    {
		key = KeyMode(key);
        return values.ContainsKey(key) || PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Not saved; the file keeps the key until the next Save.
    /// </summary>
    public void DeleteKey(string key)
    {
		key = KeyMode(key);
        values.Remove(key);
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Removes the current mode's keys and saves: Creative drops _creative keys, Hardcore
    /// _hardcore, Survival unsuffixed ones; other modes drop nothing. E.g. Survival with gold and
    /// gold_creative removes gold.
    /// </summary>
    public void Reset()
    {
		// A copy, since removing from values while enumerating it would throw.
		var copy = new Dictionary<string,object>(values);
		
		var m = TerrainLoader.Mode;
		foreach(KeyValuePair<string,object> kvp in copy)
		{
			if( m == WorldMode.Creative && kvp.Key.EndsWith("_creative")){
				values.Remove(kvp.Key);
			}
			if( m == WorldMode.Hardcore && kvp.Key.EndsWith("_hardcore")){
				values.Remove(kvp.Key);
			}
			if( m == WorldMode.Survival && !kvp.Key.EndsWith("_hardcore") && !kvp.Key.EndsWith("_creative")){
				values.Remove(kvp.Key);
			}
		}
		
        Save();
    }

    /// <summary>
    /// Recursive total of file sizes in bytes.
    /// </summary>
    public static long DirSize(DirectoryInfo d)
    {
        long Size = 0;
        // Add file sizes.
        FileInfo[] fis = d.GetFiles();
        foreach (FileInfo fi in fis)
        {
            Size += fi.Length;
        }
        // Add subdirectory sizes.
        DirectoryInfo[] dis = d.GetDirectories();
        foreach (DirectoryInfo di in dis)
        {
            Size += DirSize(di);
        }
        return (Size);
    }

    /// <summary>
    /// MD5 of the file as 32 lowercase hex characters; failures are rethrown as a plain Exception
    /// with only the original message.
    /// </summary>
    public static string GetMD5HashFromFile(string fileName)
    {
        try
        {
            FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
        }
    }

    /// <summary>
    /// Same hex MD5, over a byte array.
    /// </summary>
    public static string GetMD5HashFromByte(byte[] bytes)
    {
        try
        {
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(bytes);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("GetMD5HashFromByte() fail,error:" + ex.Message);
        }
    }
	
}

/*
 * Keeps a JSON-backed key/value store of diamond changes under persistentDataPath/characters, as
 * one shared instance that GetInstance creates lazily and that Load or Reload replace. Each typed
 * getter reads the in-memory dictionary first. Failing that, it moves a matching PlayerPrefs entry
 * into the dictionary, deletes it from PlayerPrefs and saves. The pay/use/award helpers record a
 * change under a key made of a one-digit category plus a time string. uploadToCloud sends every
 * entry as one comma-joined string, and uploadCallback removes the entries the server accepted and
 * then saves.
 */
using System.Text;
using BlockStory.MiniJSON;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;


public sealed class DiamondDataPrefs 
{	
	private const string ValidCharacters = "\u0430\u0431\u0432\u0433\u0434\u0435\u0451\u0436\u0437\u0438\u0439\u043a\u043b\u043c\u043d\u043e\u043f\u0440\u0441\u0442\u0443\u0444\u0445\u0446\u0447\u0448\u0449\u044a\u044b\u044c\u044d\u044e\u044f\u0410\u0411\u0412\u0413\u0414\u0415\u0401\u0416\u0417\u0418\u0419\u041a\u041b\u041c\u041d\u041e\u041f\u0420\u0421\u0422\u0423\u0424\u0425\u0426\u0427\u0428\u0429\u042a\u042b\u042c\u042d\u042e\u042fabcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_. ";    

    /// <summary>
    /// The one shared instance; GetInstance, Reload and Load all assign it, and the last call wins.
    /// </summary>
    static DiamondDataPrefs prefs;

    /// <summary>
    /// Set when the file exists but does not deserialize into a dictionary; values is then null, so
    /// callers can check this before reading.
    /// </summary>
    public bool isPrefsError = false;
	
	
    readonly string unlockKey = "<unlock-key>";
	
    static readonly string myDiamondDataFileName = "diamond";
	
    /// <summary>
    /// Ordinal keys; replaced wholesale by whatever Json.Deserialize returns when a file is loaded.
    /// </summary>
    Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);

    /// <summary>
    /// Name without folder or extension; Save always writes back to the path built from it.
    /// </summary>
    string fileName;

    // The entries of the upload on its way: only these are cleared when the server takes it.
    Dictionary<string, object> uploading;
	
    /// <summary>
    /// Loads the named file if present; a missing file is created at once by saving the still-empty
    /// dictionary, so the file exists after the first construction.
    /// </summary>
    private DiamondDataPrefs(string rfileName)
	{	
		fileName = rfileName;
		string rFile = GetFullPath(rfileName);		
		if (File.Exists(rFile))
		{
			string settings = File.ReadAllText(rFile);

            values = (Dictionary<string, object>)Json.Deserialize(settings);
			// Content that is not a JSON object deserializes to null: values stays null and an
			// error panel is shown with its OK button disabled.
			if (values == null) {
                isPrefsError = true; 
                MenuActions.instance.exeption.SetActive(true);
                MenuActions.instance.exeption.transform.FindChild("Panel/Transform/ButtonOk").GetComponent<UIButtonTweenMenu>().enabled = false;
                MenuActions.instance.exeptionMessage.text = T.UI("UserData is broken, please delete it or connect to the GM.");
		    } 
		    else isPrefsError = false;
		}		
		else Save();
	}

	public static DiamondDataPrefs GetInstance()
	{
		if (prefs == null)
		{
			prefs = new DiamondDataPrefs(myDiamondDataFileName);
		}

		return prefs;
	}
	/// <summary>
	/// Always rebuilds from the default "diamond" file, even after Load switched to another name;
	/// the old dictionary is cleared first.
	/// </summary>
	public static void Reload()
	{
		if (prefs != null) {
			if (prefs.values != null) prefs.values.Clear();
			prefs.values = null;
			prefs = null;
		}
		prefs = new DiamondDataPrefs(myDiamondDataFileName);
		
	}
	
	/// <summary>
	/// Replaces the shared instance with one backed by charName plus ".dat", so later GetInstance
	/// calls use that file.
	/// </summary>
	public static void Load (string charName)
	{
		prefs = new DiamondDataPrefs(charName);
	}
	/// <summary>
	/// Example: charName "hero" gives persistentDataPath/characters/hero.dat.
	/// </summary>
	public static string GetFullPath (string charName)
	{
		string dir = Path.Combine(Application.persistentDataPath, "characters");
		return Path.Combine(dir, charName + ".dat");
	}
	
	/// <summary>
	/// Writes through a temporary file so an interrupted write leaves the previous file intact; any
	/// failure is logged and reported, never thrown.
	/// </summary>
	public void Save()
	{
		string path = GetFullPath(fileName);
		
		string dir = Path.GetDirectoryName(path);
		// Does nothing when the folder already exists, so it can run on every save.
		Directory.CreateDirectory(dir);
		
		string rPath = GetFullPath(fileName);
		string tmp = rPath + ".tmp"; // hope there is no way I ever store a file which contains .tmp somewhere :)
		try
		{
			string settings = Json.Serialize(values);
			File.WriteAllText(tmp, settings);        
			if (File.Exists(rPath))
			{
				// Swaps the new file in and keeps the previous content as .bak.
				File.Replace(tmp, rPath, rPath + ".bak");
			}
			else
			{
				File.Move(tmp, rPath);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogException(e);	
			Analytics.LogError("Failed to save Diamond data", e.ToString(), GetType().Name);
		}
	}
	
	


	
	/// <summary>
	/// Negative amounts are stored as their absolute value, so -50 is stored as 50 under key "1" +
	/// time. A second call with the same category and time string overwrites the first entry.
	/// Unlike the award helpers, this one saves at once.
	/// </summary>
	public void payDiamond (int value, string time)
	{
		if ( value < 0 ) value = -value;
		SetInt(1+time, value);
		Save();
	}
	/// <summary>
	/// Category 3; does not save, so the entry persists only with a later Save.
	/// </summary>
	public void awardDiamond (int value, string time)
	{
		if (value < 0) value = -value;
		SetInt(3+time, value);
	}
	public void useDiamond (int value, string time)
	{	
		if (value < 0) value = -value;
		SetInt(2+time, value);
		Save();
	}
	/// <summary>
	/// Category 5, while oldVerDiamond uses 4; neither saves.
	/// </summary>
	public void mapAwardDiamond (int value, string time)
	{	
		if (value < 0) value = -value;
		SetInt(5+time, value);
	}
	public void oldVerDiamond (int value, string time)
	{	
		if (value < 0) value = -value;
		SetInt(4+time, value);
	}
	
	
	
	
	 
	public void SetBool(string key, bool value)
	{
		values[key] = value ? 1 : 0;
	}

	/// <summary>
	/// Any nonzero stored int reads as true; a missing key reads as false.
	/// </summary>
	public bool GetBool(string key)
	{
		return GetInt(key, 0) == 0 ? false : true;
	}
	  
	public void SetInt(string key, int value)
	{
		values[key] = value;
	}

	/// <summary>
	/// Values set in this session are boxed ints, while numbers read back from the JSON file are
	/// longs, hence the type check before unboxing.
	/// </summary>
	public int GetInt(string key, int defaultValue)
	{
		object v;
		if (values.TryGetValue(key, out v))
		{
			return (v.GetType() == typeof(long)) ?
				(int)(long)v :
				(int)v;
		}
		// Migrates a legacy PlayerPrefs entry by copying it in, deleting it there and saving, so
		// the next read hits the dictionary.
		if (PlayerPrefs.HasKey(key))
		{
			int value = PlayerPrefs.GetInt(key);
			values[key] = value;
			PlayerPrefs.DeleteKey(key);
			Save();
			return value;
		}
		return defaultValue;
	}

	public int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public void SetFloat(string key, float value)
	{
		values[key] = value;
	}

	public float GetFloat(string key, float defaultValue)
	{
		object v;
		if (values.TryGetValue(key, out v))
		{
            // A stored null is logged and then falls through to the PlayerPrefs lookup and the
            // default.
            if (v == null)
            {
                Debug.Log("null for key " + key);
            }
            else
            {
                // Loaded numbers may be double or long; floats set in this session unbox directly.
                return (v.GetType() == typeof(double)) ?
				(float)(double)v :
				(v.GetType() == typeof(long)) ? (float)(long)v :
				(float)v;
            }
		}
		if (PlayerPrefs.HasKey(key))
		{
			float value = PlayerPrefs.GetFloat(key);
			values[key] = value;
			PlayerPrefs.DeleteKey(key);
			Save();
			return value;
		}
		return defaultValue;
	}

	public float GetFloat(string key)
	{
		return GetFloat(key, 0);
	}

	public void SetString(string key, string value)
	{
		values[key] = value;
	}

	public string GetString(string key, string defaultValue)
	{
		object s;
		if (values.TryGetValue(key, out s))
		{
			return (string)s;
		}
		if (PlayerPrefs.HasKey(key))
		{
			string value = PlayerPrefs.GetString(key);
			values[key] = value;
			PlayerPrefs.DeleteKey(key);
			Save();
			return value;
		}
		return defaultValue;
	}

	public string GetString(string key)
	{
		string defaultValue = string.Empty;
		return GetString(key, defaultValue);
	}

	public bool HasKey(string key)
	{
		// Also true for keys still waiting to be migrated from PlayerPrefs.
		return values.ContainsKey(key) || PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// Removes the key from both stores; the file changes only on the next Save.
	/// </summary>
	public void DeleteKey(string key)
	{
		values.Remove(key);
		PlayerPrefs.DeleteKey(key);
	}




	/// <summary>
	/// Builds "category_value_time" items joined by commas, so key "2abc" with value 30 gives
	/// "2_30_abc". Nothing is sent when the store is empty.
	/// </summary>
	public void uploadToCloud()
	{
		if (values.Count == 0) return;
		
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, object> pair in values)
		{
			string key = pair.Key;
			string category = key.Substring(0, 1);
			string time = key.Substring(1);
			sb.Append(category).Append("_").Append(pair.Value).Append("_").Append(time);
			sb.Append(",");
		} 

		// Drops the trailing comma; the loop ran at least once because the store is not empty.
		string data = sb.Remove(sb.Length-1, 1).ToString();
		// Snapshot of what is sent, so entries added or changed while waiting for the reply
		// survive the callback.
		uploading = new Dictionary<string, object>(values);
				
		AccountSystem.GetInstance().addDiamondChangeLog (data, DiamondManager.value, uploadCallback);
	}
	public void uploadCallback(Dictionary<string, object> table)
	{
		// A result of "1" counts as accepted, and an entry is removed only if it still holds the
		// uploaded value. The store is saved in both outcomes.
		if (table["result"].ToString() == "1") 
		{
		    foreach (KeyValuePair<string, object> pair in uploading)
		    {
		        object v;
		        if (values.TryGetValue(pair.Key, out v) && object.Equals(v, pair.Value)) values.Remove(pair.Key);
		    }
		    Save();	
		}  
		else Save();	
	}
}

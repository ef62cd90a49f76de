using UnityEngine;

/// <summary>
/// The piracy mark: set when a store receipt fails its signature check, and kept.
/// </summary>
public class P
{
    const string Key = "Pirate";

    public static void SetPirate()
    {
        PlayerPrefs.SetInt(Key, 1);
        PlayerPrefs.Save();
    }

    public static bool IsPirate()
    {
        return PlayerPrefs.GetInt(Key, 0) == 1;
    }
}

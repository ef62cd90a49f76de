/*
 * Wraps PlayerPrefs with keys taken from PlayerPrefEnums member names. Ints and bools go directly
 * to PlayerPrefs, while strings go through UserDataPrefs. needInitEveryDay lists the flags that
 * initEveryDay resets to false.
 */
using UnityEngine;

public class  playerPrefManager 
{

	/// <summary>
	/// initEveryDay resets only these three flags; any other daily flag has to be listed here.
	/// </summary>
	public  static PlayerPrefEnums[] needInitEveryDay = {PlayerPrefEnums.PlayerPref_GJLB_Day,PlayerPrefEnums.PlayerPref_YGYW_Day,PlayerPrefEnums.PlayerPref_SYLB_Day};

	/// <summary>
	/// int 数据存储
	/// </summary>
	public static void saveIntData(PlayerPrefEnums key,int value)
	{
		PlayerPrefs.SetInt(key.ToString(),value);
	}
	
	/// <summary>
	/// int 数据获取
	/// </summary>
	public static int getIntData(PlayerPrefEnums key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key.ToString(),defaultValue);
	}

	/// <summary>
	/// bool 数据存储
	/// </summary>
	public static void saveBoolData(PlayerPrefEnums key,bool b)
	{	
		// Bools are stored as the ints 1 or 0.
		PlayerPrefs.SetInt(key.ToString(), b ? 1 : 0);
	}
	
	/// <summary>
	/// bool 数据获取
	/// </summary>
	public static bool getBoolData(PlayerPrefEnums key)
	{
		int i = PlayerPrefs.GetInt(key.ToString(), 0);
		
		// Only an exact 1 reads as true; a missing key reads as false.
		return i == 1;
	}

    /// <summary>
    /// string 数据获取
    /// </summary>
    public static string getStringData(PlayerPrefEnums key, string defaultValue = "")
    {
        return UserDataPrefs.GetInstance().GetString(key.ToString(), defaultValue);
    }

    /// <summary>
    /// string 数据存储
    /// </summary>
    public static void saveStringData(PlayerPrefEnums key, string value)
    {
        UserDataPrefs.GetInstance().SetString(key.ToString(), value);
    }
	
	/// <summary>
	/// 删除指定健的数据
	/// </summary>
	public static void deleteKey(PlayerPrefEnums key)
	{
		// Acts on PlayerPrefs, not on UserDataPrefs, where saveStringData writes.
		PlayerPrefs.DeleteKey(key.ToString());
	}

	/// <summary>
	/// 删除全部存储数据(重新开始时调用该函数)
	/// </summary>
	public static void deleteAll()
	{
		// Clears every PlayerPrefs key, not only PlayerPrefEnums keys, including the "LdRole" role
		// ID that LDExchange keeps there.
		PlayerPrefs.DeleteAll();
	}
	
	#region 每日初始化
	
	/// <summary>
	/// 每日更新(注：必须在每日更新时调用，玩家登陆时调用当天是否更新)
	/// </summary>
	public static void initEveryDay()
	{
		foreach(PlayerPrefEnums evey in needInitEveryDay)
		{
			// Stores 0 for each daily flag, so getBoolData returns false for it until it is set
			// again.
			saveBoolData(evey,false);	
		}
	}
	
	#endregion
	
}

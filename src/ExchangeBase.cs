using System;
using System.Text;
using UnityEngine;
using System.Collections;

public class ExchangeBase : MonoBehaviour
{
	private WWW Data;
	private int GameID = 193; // 游戏ID 
	private string GameKey = "YOUR_GAME_KEY"; //key
	
	public string MD5(string RoleID, int ServerID, int ChannelId, string GiftCode, string time)
	{
		string Sign = GameKey + GameID.ToString() + RoleID.ToString() + ServerID.ToString() + ChannelId.ToString() + GiftCode + time.ToString(); // MD5
		using (System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
		{
			// ComputeHash gives 16 bytes. Offset 4 and length 8 keep bytes 4 to 11 as uppercase
			// pairs joined by dashes, so removing the dashes leaves 16 hex characters. This method
			// encodes with Encoding.Default and MD5_32 with UTF-8, so non-ASCII input can hash
			// differently.
			string strMD = System.BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(Sign)), 4, 8);
			strMD = strMD.Replace("-", string.Empty);
			return strMD;
		}
	}
	
	public string MD5_32(string RoleID, int ServerID, int ChannelId, string GiftCode, string time)
	{
		string Sign = GameKey + GameID.ToString() + RoleID.ToString() + ServerID.ToString() + ChannelId.ToString() + GiftCode + time.ToString();
		System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] result = System.Text.Encoding.UTF8.GetBytes(Sign);
		result = md5.ComputeHash(result);
		md5.Clear();
		
		string enText = string.Empty;
		for (int i = 0; i < result.Length; i++)
		{
			// Each byte becomes lowercase hex padded to two digits, so 10 gives "0a". Sixteen
			// bytes already make 32 characters, so the final PadLeft changes nothing.
			enText += System.Convert.ToString(result[i], 16).PadLeft(2, '0');
		}
		return enText.PadLeft(32, '0');
	}
	
	public IEnumerator request(string url)
	{
		Data = new WWW(url);
		// Yielding the WWW suspends the coroutine until the download ends, so error and text are
		// set below.
		yield return Data;
		if (Data.error != null)
		{
			Debug.Log(Data.error);
		}
		else
		{
			Debug.Log (Data.text);
		}
	}
	
	public string SetURL(string RoleID, int ServerID, int ChannelId, string GiftCode, string Sign, string time)
	{
		string url = URLs.webCodeUrl + "?" + "GameId=" + GameID + "&RoleId=" + LDUtil.UserID + "&ServerId=" + ServerID + "&ChannelId=" + ChannelId + "&GiftCode=" + GiftCode + "&Time=" + time + "&Sign=" + Sign;
		return url;
	}
	
	public string getData()
	{
		// Data stays null until request has run, and it holds final values only after that
		// coroutine resumed. Returns null on a transport error.
		if(Data.error != null)
		{
			Debug.Log(Data.error);
			return null;
		}
		Debug.Log (Data.text);
		return Data.text;
	}
}

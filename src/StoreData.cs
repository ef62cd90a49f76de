/*
 * Copies values from text assets into PlayerPrefs at start-up and schedules Appear 1.5 seconds
 * later.
 */
using UnityEngine;

public class StoreData : MonoBehaviour
{
	public TextAsset[] numDatas;
	public GameObject menu;
	
	void Start()
	{
		Invoke("Appear",1.5f);
		try
		{
			// The catch sits outside the loop, so an asset that fails to parse stops all later
			// ones from being stored.
			for (int i = 0; i < numDatas.Length; i++) 
			{
				// Asset names ending in "ame" are stored as strings; all others are parsed as
				// floats.
				if(numDatas[i].name.EndsWith("ame"))
				{
					PlayerPrefs.SetString(numDatas[i].name,numDatas[i].text);
				}
				else
				{
					PlayerPrefs.SetFloat(numDatas[i].name,float.Parse(numDatas[i].text));
				}
			}
		}
		catch(System.Exception){
			
		}
	}
	
	void Appear()
	{
	}
}

/*
 * Controls timed visits to a separate mines world, with a daily allowance of 900 or 1800 seconds
 * kept in PlayerPrefs. LoadMines reads the allowance and the last session, and GetTime fetches the
 * server time to decide entry. If entry is allowed, CreateMines wipes and rebuilds the mines world
 * with a new seed, and LoadSceneLogo fades into that scene before calling OpenTimer. MinesTimers
 * counts down and rewires the HUD, persisting usage every frame, and calls ExitMnies when the
 * allowance is used up; ExitMnies restores the default world and mode. lastTime, date, getTime,
 * amountSeconds and totalSeconds carry state between these coroutines in that order.
 */
using UnityEngine;
using System.Collections;
using Syravia.Terrain.chunk;
using System;

public class MysteriousMines_temp : MonoBehaviour {
	
	/// <summary>
	/// Regenerated in OnEnable and again just before the mines world is created.
	/// </summary>
	public string mysteriousMines_seed;
	public DisplayRecipe recipe;
	public Texture logoTexture;
	/// <summary>
	/// Static handle set in Awake, so it points to the most recently awoken instance.
	/// </summary>
	public static MysteriousMines_temp _instence;
	/// <summary>
	/// Editor menu helper that writes fixed values to the two PlayerPrefs keys the timer reads, so
	/// the day and allowance logic can be exercised.
	/// </summary>
	[ContextMenu("设置上次登录时间")]
	public void Test()
	{
		string str = "9/20/2016 10:38:00 AM";

        PlayerPrefs.SetString("LastEnterMinesTime", str);
        PlayerPrefs.SetInt ("StayMinesTime", 1760);
		Debug.LogError("设置成功");
	}

	/// <summary>
	/// Editor menu helper that logs both stored timer values.
	/// </summary>
	[ContextMenu("当前记录时间")]
	public void Test2()
	{
        Debug.LogError(PlayerPrefs.GetString("LastEnterMinesTime"));
        Debug.LogError(PlayerPrefs.GetInt("StayMinesTime"));
	}

	/*  记录 */
	private DateTime lastTime;//登录游戏时间
	/// <summary>
	/// Server time parsed in GetTime; paired with getTime so the current server time can be
	/// estimated later.
	/// </summary>
	private DateTime date;
	private bool canEnterMines = false;
	private int totalSeconds;
	/// <summary>
	/// Seconds of today's allowance already used.
	/// </summary>
	private int amountSeconds;
	/// <summary>
	/// Value of realtimeSinceStartup when the server time arrived.
	/// </summary>
	private float getTime;
	private GameObject fubenBtn;
	private GameObject fubenPanel;
	public GameObject loadingbar;
	/// <summary>
	/// World mode captured before entering the mines and restored by ExitMnies.
	/// </summary>
	public WorldMode Initmode;
	

	void OnEnable()
	{
		mysteriousMines_seed = UIInputSeed.GetUniqueKey(15);
	}

	private PlayerHealth _playerHealth; 
	void Awake()
	{
		_instence = this;
	}



	// Use this for initialization
	void Start () 
	{
		// Every coroutine here runs on this object and spans scene loads, so it must survive them.
		DontDestroyOnLoad(gameObject);
	}
	
	//进入矿洞
	public void LoadMines()
	{
        if (!LDUtil.HasNet())
        {
            Notify.Notification("请链接网络！", Color.red, 2f);
            return;
        }

        LDUtil.instance.requestVIP(null, true);

        // Allowance: 900 seconds normally, 1800 for VIP or when IfVIPIsChange is set.
        if (!LDGameState.VIP)
        {
            totalSeconds = 900;
        }
        else
        {
            totalSeconds = 1800;
        }
        if (LDIAP.Instance.IfVIPIsChange)
        {
            totalSeconds = 1800;
        }

        _playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealth>();

		Initmode = TerrainLoader.GlobalPersistence.Mode;

		if (!LDUtil.HasNet())
		{
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2f);
            return;
        }
		// PlayerPrefs returns an empty string and 0 for missing keys, which marks a first visit.
		string timeString = PlayerPrefs.GetString("LastEnterMinesTime");
		amountSeconds = PlayerPrefs.GetInt("StayMinesTime");

		if (string.IsNullOrEmpty(timeString))
		{
			canEnterMines = true;
			amountSeconds = 0; 
		}
		else
		{
			// Parses the string that MinesTimers stored with DateTime.ToString().
			lastTime = DateTime.Parse(timeString);
			DateTime thisTime = lastTime.AddSeconds(amountSeconds);

			// If the last session ran past midnight, only its minute and second fields count. For
			// example, 23:50 plus 1200 seconds ends at 00:10:00, giving 600.
			if ((thisTime.Date - lastTime.Date).Days >= 1)
			{
				amountSeconds = thisTime.Second + thisTime.Minute * 60;
			}
			else if ((thisTime.Date - lastTime.Date).Days < 0)
			{
				Notify.Notification("时间信息错误", Color.red, 2f);
                return;
			}
		    // lastTime now marks the end of the stored session; GetTime compares the server date
		    // against it.
		    lastTime = thisTime;
		}

		StartCoroutine(GetTime());

	}

	//创建矿洞名称
	IEnumerator CreateMines()
	{
	    string defaultDirectory = System.IO.Path.Combine(Application.persistentDataPath, "Mines");
		System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(defaultDirectory);
		
		// Deletes in a loop, waiting a frame between checks, until the directory is gone. The new
		// world is then built at the same path with the fresh seed.
		while( System.IO.Directory.Exists( defaultDirectory ) )
		{
			System.IO.Directory.Delete(defaultDirectory, recursive: true);
			yield return new WaitForEndOfFrame();
		}
			
		UnityEngine.Debug.Log("Storing world in directory " + defaultDirectory);
		Syravia.Terrain.chunk.TerrainLoader.GlobalPersistence = new Syravia.Terrain.chunk.FSWorldPersistence(dirInfo, mysteriousMines_seed);

		TerrainLoader.GlobalPersistence.Mode = WorldMode.SINGLE;
        CharPrefs.Current().Save();

		// The player cannot be hit while the scene switches.
		if(_playerHealth != null)
		{
			_playerHealth.hittable = false;
		}

		// OpenTimer runs only after the mines scene has loaded and the fade has finished.
		StartCoroutine(LoadSceneLogo("PlayingMobileMines", 0.5f, 2f, new System.Action(OpenTimer))); 

	}
	/// <summary>
	/// 获取服务器时间 ，用以判断是否可进入矿洞 
	/// </summary>
	/// <returns>The time.</returns>
	IEnumerator GetTime()
	{
		WWW www = new WWW(URLs.getTimeURL);

		yield return www;

		// Each failure path notifies and stops, so no mines world is created.
		if(www.error != null)
		{
            Notify.Notification(T.UI("Failed to get server time."), Color.red, 2f);
			yield break;
		}
		
		string strss = www.text;
		if(string.IsNullOrEmpty(strss))
		{
            Notify.Notification(T.UI("Failed to get server time."), Color.red, 2f);
            yield break;
		}
		// The response must be a JSON object with a time field; a value TryParse rejects is
		// reported as a failure.
		var table =  BlockStory.MiniJSON.Json.Deserialize(www.text) as System.Collections.Generic.Dictionary <string, object >;
		
		if(DateTime.TryParse(table["time"].ToString(), out date))
		{
			getTime = Time.realtimeSinceStartup;
		}
		else
		{
            Notify.Notification(T.UI("Failed to get server time."), Color.red, 2f);
            yield break;
		}
		
		// A new day since the last session resets usage. On a first visit, lastTime is the default
		// date, so this branch applies. If the server date is earlier than lastTime, neither
		// branch runs and canEnterMines keeps its current value.
		if((date.Date - lastTime.Date).Days >= 1)
		{
			amountSeconds = 0;
			canEnterMines = true;
		}
		else if((date.Date - lastTime.Date).Days == 0)  //同一天最新服务器时间在记录时间的后面
		{
			if (totalSeconds - amountSeconds > 0)
			{
				canEnterMines = true;
			}
			else
			{
				canEnterMines = false;
                Notify.Notification("今日已超时", Color.red, 2f);
            }
		}
		
		if(canEnterMines)
		{
			mysteriousMines_seed = UIInputSeed.GetUniqueKey(15);
			StartCoroutine(CreateMines());
		}
	}
	
	//进入矿洞后开始计时
	void OpenTimer()
	{
        // The flag must be set before the coroutine starts, or its loop would exit at once.
        cycleFlag = true;
        StartCoroutine(MinesTimers());
	} 

	//关闭计时
	public void CloseTimer()
	{
		// The loop stops at its next check. Stopping this way skips the automatic exit unless the
		// allowance is also used up.
		cycleFlag = false;
	}

	private bool cycleFlag = false;
	UILabel label;
	IEnumerator MinesTimers()
	{
		//启动开始的时间
		float thisTime1 = Time.realtimeSinceStartup;
		// Real time elapsed since the server reply, rounded up. Adding it to date gives the
		// estimated current server time.
		int second = Mathf.CeilToInt(thisTime1 - getTime);
		DateTime enterMinesTime = date.AddSeconds(second);

        // Less the seconds already used today, so the stored time plus StayMinesTime is when this visit ends.
        PlayerPrefs.SetString("LastEnterMinesTime", enterMinesTime.AddSeconds(-amountSeconds).ToString());

        // Swaps the regular HUD button table for the mines countdown label and points the
        // skill-points label at the mines tab.
        GameObject go = GameObject.Find("UI Root (2D)");

		if(go)
		{
			GameObject ptgo = go.transform.Find("PlayerHUD/Panel2/Buttons/Transform/Tween/Table").gameObject;
			if(ptgo)
			{
				Destroy(ptgo);
			}
			
			label = go.transform.Find("PlayerHUD/Panel2/Buttons/Transform/Tween/MinesTabel/shijian").GetComponent<UILabel>();

            if(label)
            {
                label.gameObject.SetActive(true);
            }

			GameObject setting = GameObject.Find("MasterDatabase/Settings");
            if(setting) 
            {
                StatsCollector setScript = setting.GetComponent<StatsCollector>();
                if(setScript)
                {
                    Transform tf = go.transform.Find("PlayerHUD/Panel2/Buttons/Transform/Tween/MinesTabel/XSkillsButton/Label");
                    if(tf)
                    {
                        setScript.skillPointsLabel = tf.GetComponent<UILabel>();
                        setScript.RefreshSkillPointsLabel();
                    }
                }
            }
		}

		
		GameObject go1 = GameObject.Find("wQuestGUI");
		
		if(go1)
		{
			fubenPanel = go1.transform.Find("FubenCamera").gameObject;
			GameObject enterBtn = go1.transform.Find("FubenCamera/Panel/EnterButton").gameObject;
			if(enterBtn)
			{
				Destroy(enterBtn);
			}
            
            fubenBtn = go1.transform.Find("FubenCamera/Panel/ExitBtn/Button").gameObject;
            if(go1.transform.FindChild("PlayerStatistic/Panel/GoHome"))
            {
                go1.transform.FindChild("PlayerStatistic/Panel/GoHome").gameObject.SetActive(false);
            }
		}
		if(fubenBtn)
		{
			// Sends this button's messages to this object.
			fubenBtn.GetComponent<UIButtonMessage>().target = this.gameObject;
		}
		string str = string.Empty;
		int temp = 0;
		while(cycleFlag)
		{
			float thisTime = Time.realtimeSinceStartup;
			float time = thisTime - thisTime1;
			// Whole seconds since counting began, rounded up.
			temp = Mathf.CeilToInt(time);
			
			//刷新记录时间
			DateTime temDateTime = enterMinesTime.AddSeconds(temp);
            string strTempDatetime = temDateTime.ToString(@"yyyy/MM/dd");
            string strEnterMinesTime = enterMinesTime.ToString(@"yyyy/MM/dd");
            // Handles midnight: when the estimated server date changes, usage resets and counting
            // restarts from that moment. For example, entering at 23:59:00, the 61st second rolls
            // the date.
            if (!strTempDatetime.Equals(strEnterMinesTime))
            {
                amountSeconds = 0;
				enterMinesTime = temDateTime;
				thisTime1 = Time.realtimeSinceStartup;
                PlayerPrefs.SetString("LastEnterMinesTime", enterMinesTime.ToString());
			}

            if (label)
            {
                // For example, allowance 900, used 0 and temp 125 leave 775 seconds, shown as
                // 12:55. The label is rewritten only when this string changes, about once per
                // second. The last 180 seconds are wrapped in red colour tags; seconds get a
                // leading zero and minutes do not.
                int minutes = (totalSeconds - amountSeconds - temp) / 60;
                int seconds = (totalSeconds - amountSeconds - temp) % 60;

                string tempStr = minutes + ":" + seconds;
                if(!str.Equals(tempStr))
                {
                    str = tempStr;
                    if((totalSeconds - amountSeconds - temp) <= 180)
                    {
                        if(seconds < 10)
                        {
							tempStr = string.Concat(new object[]{"[FF0000]", minutes, ":0", seconds, "[-]"});
                        }
                        else
                        {
							tempStr = string.Concat(new object[]{"[FF0000]", minutes, ":", seconds, "[-]"});
                        }
                    }
                    else
                    {
                        if(seconds < 10)
                        {
							tempStr = string.Concat(new object[]{minutes, ":0", seconds});
                        }
                        else
                        {
							tempStr = string.Concat(new object[]{minutes, ":", seconds});
                        }
                    }
                    label.text = tempStr;                    
                }
                
            }
            // Usage is persisted every frame, so the stored value is at most one frame behind.
            PlayerPrefs.SetInt("StayMinesTime", amountSeconds + temp);
            // Recomputed each frame, so the loop also ends once usage reaches the allowance.
            cycleFlag = ((amountSeconds + temp) < totalSeconds);
            yield return 0;
	    }

        CharPrefs.Current().Save();
        // If the exit throws, this falls back to loading the Menu scene with a no-op callback.
        if ((amountSeconds + temp) >= totalSeconds) {
            try {
                ExitMnies();
            } catch (Exception) {
                System.Action emptymyfunc = () => {
                    return;
                };
                StartCoroutine(LoadSceneLogo("Menu", 0.5f, 2f, emptymyfunc));
            }
        }
	}
	
	//退出矿洞
	public void ExitMnies()
	{
	 	// Stops the countdown before the world is swapped.
	 	CloseTimer ();
		if(fubenPanel)
		{
			fubenPanel.SetActive(false);
		}
        // Reloads the default world named in PlayerPrefs and restores the mode saved in LoadMines.
        TerrainLoader.GlobalPersistence = GameObject.FindGameObjectWithTag(LDGameState.TAG_TERRAIN).GetComponent<JsonWorldManager>().Load (PlayerPrefs.GetString (LDGameState.KEY_DEFAULT_WORLD));
        TerrainLoader.GlobalPersistence.Mode = Initmode;
        // Once the scene has loaded, removes the mines tab and exit button and reattaches the
        // skill label to the regular table.
        StartCoroutine(LoadSceneLogo(LDGameState.LEVEL_PLAYING_MOBILE, 0.5f, 2f, () =>
        {
            GameObject goui = GameObject.Find(LDGameState.GAMEOBJECT_UI_ROOT);
            if (goui)
            {
                Transform tweenTransform = goui.transform.Find("PlayerHUD/Panel2/Buttons/Transform/Tween/MinesTabel");
                if (tweenTransform)
                {
                    Destroy(tweenTransform.gameObject);
                }
            }
            GameObject go1 = GameObject.Find("wQuestGUI");

            if (go1)
            {
                GameObject exitBtn = go1.transform.Find("FubenCamera/Panel/ExitBtn").gameObject;
                if (exitBtn)
                {
                    Destroy(exitBtn);
                }
            }
            GameObject setting = GameObject.Find("MasterDatabase/Settings");
            if (setting)
            {
                StatsCollector setScript = setting.GetComponent<StatsCollector>();
                if (setScript)
                {
                    Transform tf = goui.transform.Find("PlayerHUD/Panel2/Buttons/Transform/Tween/Table/XSkillsButton/Label");
                    if (tf)
                    {
                        setScript.skillPointsLabel = tf.GetComponent<UILabel>();
                        setScript.RefreshSkillPointsLabel();
                    }
                }
            }
        }));
	}


	/*
	 *   loading场景  
	 * */

	IEnumerator LoadSceneLogo(string level, float fadeLength, float fadeBackLength, System.Action afterLoad)
	{
		// Progress text and slider update only if the prefab has a LoadWithProgress component.
		GameObject temp_loadingBar =  Instantiate(loadingbar) as GameObject;
		LoadWithProgress loading = null;
		if(temp_loadingBar)
		{
			loading = temp_loadingBar.GetComponent<LoadWithProgress>();
		}
		
        // A 1x1 black texture is stretched as a full-screen backdrop. It and the logo are kept
        // across the level change so they cover the switch.
        Texture2D fadeTexture = new Texture2D(1,1);
		fadeTexture.SetPixel(0, 0, Color.black);
		fadeTexture.Apply();

		GameObject backgroung = new GameObject("backgroung");
		backgroung.layer = 24;
		backgroung.AddComponent<GUITexture>();
        backgroung.transform.position = new Vector3(0.5f, 0.5f, 0f);
		backgroung.guiTexture.texture = fadeTexture;
		DontDestroyOnLoad(backgroung);
		
		GameObject fadeLogo = new GameObject("fadeLogo");
		
		fadeLogo.layer = 24;
		fadeLogo.AddComponent<GUITexture>();
		fadeLogo.transform.position = new Vector3(0f, 0f, 1f);
		fadeLogo.transform.localScale = new Vector3(0.03f, 0.03f, 1f);
		fadeLogo.guiTexture.texture = logoTexture;
		fadeLogo.AddComponent<GUITextureScale>();
		DontDestroyOnLoad(fadeLogo);

		Color col1 = backgroung.guiTexture.color;
		Color col2 = fadeLogo.guiTexture.color;
		col1.a = 0f;
		col2.a = 0f;

		float time = 0f;

		// Fades in over fadeLength; for example, 0.5 seconds with 0.25 elapsed gives alpha 0.5.
		while(time < fadeLength)
		{
			time += Time.deltaTime;
			
			float alphaval = Mathf.InverseLerp(0f, fadeLength, time);
			col1.a = alphaval;
			col2.a = alphaval;
			
			backgroung.guiTexture.color = col1;
			fadeLogo.guiTexture.color = col2;
			
			yield return 0;
		}
		
		// Forces full opacity in case the last frame stopped short of it.
		col1.a = 1f;
		col2.a = 1f;
		
		backgroung.guiTexture.color = col1;
		fadeLogo.guiTexture.color = col2;
		
		AsyncOperation async = Application.LoadLevelAsync(level);
		
		// Shows progress as a whole percent until the load completes.
		while(!async.isDone)
		{
			if(loading)
			{
				loading.lable.text = (int)(async.progress * 100) + "%";
				loading.slider.sliderValue = async.progress;
			}
			
			yield return 0;
		}
		yield return new WaitForSeconds(1f);
		
		time = 0f;
		
		while (time < fadeBackLength)
		{
			time += Time.deltaTime;
			time += Time.deltaTime;
			
			// InverseLerp runs from fadeBackLength down to 0, so alpha falls from 1 to 0.
			float alphaval = Mathf.InverseLerp(fadeBackLength, 0 , time);
			
			col1.a = alphaval;
			col2.a = alphaval;
			
			backgroung.guiTexture.color = col1;
			fadeLogo.guiTexture.color = col2;
			yield return new WaitForEndOfFrame();
		}
		
		// Forces full transparency before the overlays are destroyed.
		col1.a = 0f;
		col2.a = 0f;
		
		backgroung.guiTexture.color = col1;
		fadeLogo.guiTexture.color = col2;
		
		Destroy(backgroung);
		Destroy(fadeLogo);
		Resources.UnloadUnusedAssets();

		// The callback runs last, after the new scene is loaded and the overlays are removed.
		afterLoad();	
	}
}

/*
 * Controls entry into two side scenes, each open only in a daily time window, and the return to
 * the main world. The "fuben" PlayerPrefs int records which scene is current: Awake writes the
 * inspector sceneIndex, entering Mineral sets 1, entering Farm sets 2, and returning sets 0.
 * MineralWorld and FarmlWorld need server time to have been fetched already. They then check the
 * window and the stored value to load a scene, return to the world, or show a not-started notice.
 * LoadLvl starts the fade to the new scene and fades in a loading screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class LDBFubenManager : MonoBehaviour
{
    public bool debug = true;
    public int sceneIndex;
    public GameObject progressBar;
    public GameObject loadingScreen;
    public GameObject hintPrefab;
    public Inventory inventory;
    public GameObject fubenCamera;

    [HideInInspector]
    public static LDBFubenManager instance;

    Transform player;

    private void Awake()
    {
        instance = this;
        // Each scene's manager overwrites the stored mode with its own index, so the switches
        // below match the scene this object lives in.
        PlayerPrefs.SetInt("fuben",sceneIndex);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
       
    }
    DateTime nowTime;
    bool askTime = false;
    /// <summary>
    /// mineral world
    /// </summary>
    public void MineralWorld()
    {
        try
        {

            // Without server time the player is told to connect and put back into game mode; any
            // exception takes the same fallback.
            if (LDGameState.hasGetServerTime)
            {
                GetTimeSuccessBackMineral();
            }
            else
            {
                Notify.Notification("请连接网络", Color.red, 2);
                inventory.GameMode();
            }
        }
        catch (Exception e)
        {
            inventory.GameMode();
            Notify.Notification("网络无法连接", Color.red, 2);
        }

    }

    /// <summary>
    /// farm world
    /// </summary>
    public void FarmlWorld()
    {
        try
        {
            if (LDGameState.hasGetServerTime)
            {
                GetTimeSuccessBackFarm();
            }
            else
            {
                Notify.Notification("请连接网络", Color.red, 2);
                inventory.GameMode();

            }
        }
        catch (Exception e)
        {

            inventory.GameMode();
            Notify.Notification("网络无法连接", Color.red, 2);
        }

    }

    /// <summary>
    /// 获取时间成功
    /// </summary>
    private void GetTimeSuccessBackMineral()
    {
        nowTime = LDUtil.GetCurrentTime();

        // Bounds are exclusive, so only 20:31 through 20:44 pass; 20:30 and 20:45 are rejected.
        if (nowTime.Hour == 20 && nowTime.Minute > 30 && nowTime.Minute < 45)
        {
            // 0 (main world) enters Mineral, 1 (already in Mineral) returns to the world, 2 (in
            // Farm) is refused.
            switch (PlayerPrefs.GetInt("fuben"))
            {
                case 0:
                    inventory.KillGUI();
                    // The new mode is saved before loading so the stored value already names the
                    // destination scene.
                    PlayerPrefs.SetInt("fuben", 1);
                    PlayerPrefs.Save();
                    // Raises the flag that LDActionLogin reports as activity1.
                    LDGameState.Act1 = true;
                    LoadLvl("Mineral");
                    
                    break;
                case 1:
                    inventory.KillGUI();
                    BackTOWorld();
                    break;
                case 2:
                    Notify.Notification("未开始", Color.red, 2);
                    break;
                default:
                    break;
            }
        }
        else
        {
            Notify.Notification("未开始", Color.red, 2);
        }
    }

    private void GetTimeSuccessBackFarm()
    {
        nowTime = LDUtil.GetCurrentTime();
        Debug.LogError(nowTime.Hour);
        // Same rule as the mineral window, shifted to hour 12: only 12:31 through 12:44 pass.
        if (nowTime.Hour == 12 && nowTime.Minute > 30 && nowTime.Minute < 45)
        {
            // Mirror of the mineral switch: 0 enters Farm, 2 (in Farm) returns, 1 (in Mineral) is
            // refused.
            switch (PlayerPrefs.GetInt("fuben"))
            {
                case 0:
                    inventory.KillGUI();
                    PlayerPrefs.SetInt("fuben", 2);
                    PlayerPrefs.Save();
                    LDGameState.Act2 = true;
                    LoadLvl("Farm");
                   
                    break;
                case 1:
                    Notify.Notification("未开始", Color.red, 2);
                    break;
                case 2:
                    inventory.KillGUI();
                    BackTOWorld();
                    break;
                default:
                    break;
            }
        }
        else
        {
            Notify.Notification("未开始", Color.red, 2);
        }
    }

    public void BackTOWorld()
    {
        
        // Resetting to 0 lets either side scene be entered again from the main world.
        PlayerPrefs.SetInt("fuben", 0);
        PlayerPrefs.Save();
        LoadLvl("PlayingMobile");
    }

    public void LoadLvl(string lvl)
    {
        LevelLoadFade.FadeAndLoadLevel(lvl, Color.black, 2, 2, progressBar);

        // The hint object is spawned at this manager's position and rotation.
        Instantiate(hintPrefab, transform.position, transform.rotation);
        Hashtable anim = new Hashtable();
        // The loading screen fades in from alpha 0 over 2 seconds with no delay.
        anim.Add("alpha", 0);
        anim.Add("time", 2f);
        anim.Add("delay", 0);

        iTween.FadeFrom(loadingScreen, anim);
        loadingScreen.SetActive(true);
    }

}

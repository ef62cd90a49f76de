using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The main menu's controller: starting play, the yes/no dialog, message tips, creating a new
/// world, and the dialog for a save file that cannot be read.
/// </summary>
public class MenuActions : MonoBehaviour
{
    public static MenuActions instance;

    /// <summary>
    /// Where the player types the name of a new world.
    /// </summary>
    public UIInput worldName;
    public UIConfirm confirm;
    public GameObject msgTip;
    public UILabel msgTipLabel;

    /// <summary>
    /// The broken-save dialog, filled by CharPrefs and DiamondDataPrefs.
    /// </summary>
    public GameObject exeption;
    public UILabel exeptionMessage;

    bool quitOnTipClosed;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the world named under LDGameState.KEY_DEFAULT_WORLD with the default character.
    /// </summary>
    public void LoadPlayScene()
    {
        Application.LoadLevel(LDGameState.LEVEL_PLAYING_MOBILE);
    }

    /// <summary>
    /// Either answer closes the dialog before its action runs.
    /// </summary>
    public void Confirm(string message, Action onYes, Action onNo)
    {
        confirm.label.text = message;
        confirm.OnYes = delegate
        {
            confirm.gameObject.SetActive(false);
            if (onYes != null)
            {
                onYes();
            }
        };
        confirm.OnNo = delegate
        {
            confirm.gameObject.SetActive(false);
            if (onNo != null)
            {
                onNo();
            }
        };
        confirm.gameObject.SetActive(true);
    }

    /// <summary>
    /// With gameOver the game cannot go on: the tip is left alone on its screen, so nothing behind
    /// it takes a touch, and the game closes when the tip is dismissed.
    /// </summary>
    public void ShowMsgTip(string message, bool gameOver)
    {
        msgTipLabel.text = message;
        quitOnTipClosed = gameOver;
        msgTip.SetActive(true);
        if (gameOver)
        {
            foreach (Transform other in msgTip.transform.parent)
            {
                if (other.gameObject != msgTip)
                {
                    other.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Button message of the tip's OK button.
    /// </summary>
    public void CloseMsgTip()
    {
        msgTip.SetActive(false);
        if (quitOnTipClosed)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Makes the world typed in worldName the one to play and starts it; a cost above zero is a
    /// paid extra world, charged in diamonds and counted in PlayerPref_WorldNum. The caller has
    /// checked the name and the balance.
    /// </summary>
    public void createWorld(int cost)
    {
        string name = worldName.text.Trim();
        string worlds = Path.Combine(Application.persistentDataPath, "worlds");
        if (name.Length == 0)
        {
            Notify.Notification(T.UI("Please enter a world name"), Color.red, 2f);
            return;
        }
        if (Directory.Exists(Path.Combine(worlds, name)))
        {
            Notify.Notification(T.UI("World: [FF0000]{0}[-], already exists!", name), Color.red, 2f);
            return;
        }
        if (cost > 0)
        {
            int worldCount = Directory.Exists(worlds) ? Directory.GetDirectories(worlds).Length : 0;
            int worldNum = playerPrefManager.getIntData(PlayerPrefEnums.PlayerPref_WorldNum, worldCount);
            playerPrefManager.saveIntData(PlayerPrefEnums.PlayerPref_WorldNum, worldNum + 1);
            DiamondManager.Spend(cost);
            DiamondDataPrefs.GetInstance().useDiamond(cost, DateTime.Now.ToString());
            LDReYun.GameSetEconomy("世界:" + (worldNum + 1), 1, cost);
            UmengStatistics.BuyOfTotal("世界", 1, cost);
        }
        PlayerPrefs.SetString(LDGameState.KEY_DEFAULT_WORLD, name);
        PlayerPrefs.Save();
        LoadPlayScene();
    }
}

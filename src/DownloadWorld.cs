/*
 * Lets a logged-in user pull a saved world, a character, or a whole cloud archive from the server
 * into Application.persistentDataPath. Each download takes two requests: the first returns an MD5
 * and a file URL, and the second returns the raw bytes under "data". World and full archives are
 * saved as download.zip, then verified and unpacked on a worker thread; characters are verified
 * and written as .chr files inside the callback. Progress is reported only through
 * downloadStatusEnum, which Update polls each frame to redraw the status panel until a final state
 * stops polling.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Threading;

public class DownloadWorld : MonoBehaviour {

    public List<UILabel> worldsName;

    public List<GameObject> downloadBtns;

    public WorldManager worldManager;

    public List<UILabel> charactersName;

    public List<GameObject> downloadCharacterBtns;

    public GameObject notificationPanel;

    public GameObject replaceLocalPanel;
    public UILabel replaceLocalText;

    public GameObject replaceLocalCharacterPanel;
    public UILabel replaceLocalCharacterText;

    public GameObject downloadStatusPanel;
    public UILabel downloadStatusTitle;
    public UILabel downloadStatusText;
    public GameObject downloadStatusOkBtn;
    public GameObject downloadStatusCancelBtn;

    /// <summary>
    /// Set when a download starts and cleared by Update once a final state is drawn.
    /// </summary>
    public bool isStatusPanelUpdate;

    /// <summary>
    /// Written by callbacks and by the worker thread, and read by Update on the main thread; it is
    /// the only progress channel.
    /// </summary>
    public DownloadStatusEnum downloadStatusEnum;

    /// <summary>
    /// Records whether the chosen server item matched a local one; it is set before the
    /// replace-confirmation panel opens.
    /// </summary>
    public bool isAlreadyExits;

    public string pathBasicStr;

    public string downloadFilePath;

    /// <summary>
    /// Zero-based slot taken from the clicked button's parent name; the server request sends it
    /// plus one.
    /// </summary>
    private int downloadIndex;

    private Thread downloadThread;

    /// <summary>
    /// Bytes of the latest download, handed from the callback to the worker thread.
    /// </summary>
    private byte[] downloadZipBytes;

    /// <summary>
    /// MD5 text from the first reply, compared with the hash of the downloaded bytes.
    /// </summary>
    private string bytesMD5Str;

    /// <summary>
    /// Local character names captured on enable and used to detect name clashes.
    /// </summary>
    private string[] localCharacterArray;


    void OnEnable()
    {
        
       // Every world download and full download writes to this same download.zip path.
       pathBasicStr = Application.persistentDataPath;
        downloadFilePath = Path.Combine(pathBasicStr, "download.zip");

        localCharacterArray = CharPrefs.GetCharacters().ToArray();
        // When not logged in, Login starts with no callbacks; the delegates added below redraw the
        // lists once the login and list replies set IsLogin true.
        if (AccountModel.GetInstance().IsLogin)
        {
            RefreshServerWorldList();
            RefreshServerCharacterList();
        }
        else
        {
            AccountModel.GetInstance().Login(null, null);
        }
        // These handlers run on every later IsLogin true, including each list reply.
        AccountModel.GetInstance().LoginSuccessDelegate += RefreshServerWorldList;
        AccountModel.GetInstance().LoginSuccessDelegate += RefreshServerCharacterList;
    }

    void RefreshServerWorldList()
    {
        // Exactly five rows are drawn, so worldsName and downloadBtns need at least five entries.
        // Empty slots show in red with their download button hidden.
        for (int i = 0; i < 5; i++)
        {
            if (AccountModel.GetInstance().serverWorldList[i] == null)
            {
                worldsName[i].text = "[空]";
                worldsName[i].color = Color.red;
                downloadBtns[i].SetActive(false);

            }
            else
            {
                worldsName[i].text = AccountModel.GetInstance().serverWorldList[i];
                worldsName[i].color = Color.white;
                downloadBtns[i].SetActive(true);
            }
        }
    }

    //将服务器当前记录显示到客户端
    void RefreshServerCharacterList()
    {
        for (int i = 0; i < 5; i++)
        {
            if (AccountModel.GetInstance().serverCharacterList[i] == null)
            {
                charactersName[i].text = "[空]";
                charactersName[i].color = Color.red;
                downloadCharacterBtns[i].SetActive(false);

            }
            else
            {
                charactersName[i].text = AccountModel.GetInstance().serverCharacterList[i];
                charactersName[i].color = Color.white;
                downloadCharacterBtns[i].SetActive(true);
            }
        }
    }

    private void DownloadBtnClick(GameObject downloadBtn)
    {
        if (!AccountModel.GetInstance().IsCanDownLoad())
        {
            Notify.Notification("距离上次下载30分钟才能再次下载", Color.red, 2f);
            return;
        }
        // The button's parent object must be named with its slot number, such as "2"; a
        // non-numeric name throws FormatException.
        downloadIndex = Convert.ToInt32(downloadBtn.transform.parent.name);
        // Matches exact names against local worlds. A match opens the replace panel and returns,
        // so the download waits for that panel to be confirmed.
        for (int i = 0; i < worldManager.List().Count; i++)
        {
            if (worldManager.List()[i].name== AccountModel.GetInstance().serverWorldList[downloadIndex])
            {
                isAlreadyExits = true;
                notificationPanel.SetActive(true);
                replaceLocalPanel.SetActive(true);
                replaceLocalText.text = string.Format("确认要将服务器地图“{0}”覆盖到本地同名地图？", worldManager.List()[i].name);
                return;
            }
        }
        // No local match, so the download starts at once.
        isAlreadyExits = false;
        DownloadMapDir();
    }

    void DownloadMapDir()
    {
        // The panel opens and the state is set to Downloading before the request, so Update starts
        // redrawing right away.
        notificationPanel.SetActive(true);
        downloadStatusPanel.SetActive(true);
        StatusPanelInitial();
        downloadStatusEnum = DownloadStatusEnum.Downloading;
        isStatusPanelUpdate = true;
        string url = URLs.DownloadWorld + "?";
        url += "userId=" + LDUtil.UserID;
        // Slot 2 is requested as index=3, matching the 1-based numbering of the list replies.
        url += "&index=" + (downloadIndex + 1).ToString();
        url += "&protocal=234";
        url += "&ver=13.0.4";
        LoginView._inst.NetResquest(url, GetUrlResult, GameCommon.TIMEOUT, false);
    }

    private void GetUrlResult(Dictionary<string, object> table)
    {
        string result = table["result"].ToString();
        if (result == "1")
        {
            // The first reply carries the file's MD5 and its download URL under "profile".
            Dictionary<string, object> profile = table["profile"] as Dictionary<string, object>;
            bytesMD5Str = profile["md5"].ToString();
            string url = profile["downloadURl"].ToString();

            // This second request fetches the file itself; its reply table holds the bytes under
            // "data".
            LoginView._inst.NetResquest(url, DownWorldResult, GameCommon.TIMEOUT, false, null, false, null, true);
        }
        else
        {

            // Any code other than "1" ends the download as a network error.
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }

    private void DownWorldResult(Dictionary<string, object> table)
    {
        try
        {            
            // If "data" is missing or is not a byte array, WriteAllBytes throws and the catch
            // records a network error.
            downloadZipBytes = table["data"] as byte[];
            File.WriteAllBytes(downloadFilePath, downloadZipBytes);
            // Verifying and unpacking run on a new thread so the main thread keeps drawing. The
            // download time is stamped as soon as the thread starts, before it succeeds.
            downloadThread = new Thread(DirDownloadMapFunc);
            downloadThread.Start();
            AccountModel.GetInstance().SetDownloadTime();
        }
        catch (Exception ex)
        {
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }

    void DirDownloadMapFunc()
    {
        try
        {
            File.WriteAllBytes(downloadFilePath, downloadZipBytes);
            
            // Update sees each state set here on a later frame. A hash mismatch stops before any
            // existing world is touched.
            downloadStatusEnum = DownloadStatusEnum.Verifying;
            if (bytesMD5Str != CharPrefs.GetMD5HashFromByte(downloadZipBytes))
            {
                downloadStatusEnum = DownloadStatusEnum.Error_NetError;
                return;
            }
            downloadStatusEnum = DownloadStatusEnum.Uncompressing;
            // The target is worlds/<server name>; the check rejects names such as "../x" that
            // resolve outside worlds.
            string worldPath = Path.Combine(pathBasicStr, "worlds/" + AccountModel.GetInstance().serverWorldList[downloadIndex]);
            if (!IsInsideFolder(Path.Combine(pathBasicStr, "worlds"), worldPath))
            {
                downloadStatusEnum = DownloadStatusEnum.Error_NetError;
                return;
            }
            DirectoryInfo worldDir = new DirectoryInfo(worldPath);
            // An existing world with this name is deleted recursively and replaced by the
            // archive's contents.
            if (worldDir.Exists)
            {
                worldDir.Delete(true);
            }
            worldDir.Create();
            Zipper.UnzipFolder(downloadFilePath, worldPath);

            downloadStatusEnum = DownloadStatusEnum.Success;
            // The zip is removed only on success; after a failure it stays until ShutdownThread
            // deletes it.
            DeleteZip();
            Debug.Log("=======================download success");
        }
        catch (Exception ex)
        {
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }



    /// <summary>
    /// Resolves both paths and requires the target to sit strictly below baseDir. With baseDir
    /// "/d/worlds", "/d/worlds/a" passes; "/d/worlds/../x" resolves to "/d/x" and fails;
    /// "/d/worlds" itself fails because the base gets a trailing separator. The comparison is
    /// ordinal, so case must match.
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string path)
    {
        char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string basePath = Path.GetFullPath(baseDir).TrimEnd(separators) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path).TrimEnd(separators);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    private void DeleteZip()
    {
        // If no zip exists this does nothing, so repeated calls do no harm.
        FileInfo file = new FileInfo(downloadFilePath);
        if (file.Exists)
        {
            file.Delete();
        }
    }

    private void DownloadCharacterBtnClick(GameObject downloadBtn)
    {
        if (!AccountModel.GetInstance().IsCanDownLoad())
        {
            Notify.Notification("距离上次下载30分钟才能再次下载", Color.red, 2f);
            return;
        }
        // Same slot rule as worlds: the parent's name gives the zero-based index.
        downloadIndex = Convert.ToInt32(downloadBtn.transform.parent.name);
        // Compares with the names cached in OnEnable, so characters added locally after enabling
        // are not seen.
        for (int i = 0; i < localCharacterArray.Length; i++)
        {
            if (localCharacterArray[i] == AccountModel.GetInstance().serverCharacterList[downloadIndex])
            {
                isAlreadyExits = true;
                notificationPanel.SetActive(true);
                replaceLocalCharacterPanel.SetActive(true);
                replaceLocalCharacterText.text = string.Format("确认要将服务器角色“{0}”覆盖到本地同名角色？", localCharacterArray[i]);
                return;
            }
        }
        isAlreadyExits = false;
        DownloadCharacterDir();
    }

    void DownloadCharacterDir()
    {
        notificationPanel.SetActive(true);
        downloadStatusPanel.SetActive(true);
        StatusPanelInitial();
        downloadStatusEnum = DownloadStatusEnum.Downloading;
        isStatusPanelUpdate = true;

        string url = URLs.DownloadCharacter + "?";
        url += "userId=" + LDUtil.UserID;
        url += "&index=" + (downloadIndex + 1).ToString();
        url += "&protocal=234";
        url += "&ver=13.0.4";
        LoginView._inst.NetResquest(url, GetCharacterUrlResult, GameCommon.TIMEOUT, false);
    }

    private void GetCharacterUrlResult(Dictionary<string, object> table)
    {
        string result = table["result"].ToString();
        if (result == "1")
        {
            Dictionary<string, object> profile = table["profile"] as Dictionary<string, object>;
            bytesMD5Str = profile["md5"].ToString();
            string url = profile["downloadURl"].ToString();

            // Same two-step fetch as worlds, but the bytes are the character file itself and are
            // never unzipped.
            LoginView._inst.NetResquest(url, DownCharacterResult, GameCommon.TIMEOUT, false, null, false, null,true);
        }
        else
        {
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }

    private void DownCharacterResult(Dictionary<string, object> table)
    {
        try
        {
            downloadZipBytes = table["data"] as byte[];
            // Runs on the main thread: hash check first, then the write. Characters use no worker
            // thread.
            downloadStatusEnum = DownloadStatusEnum.Verifying;
            if (bytesMD5Str != CharPrefs.GetMD5HashFromByte(downloadZipBytes))
            {
                downloadStatusEnum = DownloadStatusEnum.Error_NetError;
                return;
            }
            string charactersPath = Path.Combine(Application.persistentDataPath, "characters");
            // The file is characters/<server name>.chr; IsInsideFolder rejects names that resolve
            // anywhere else.
            string characterFilePath = Path.Combine(charactersPath, AccountModel.GetInstance().serverCharacterList[downloadIndex] + ".chr");
            if (!IsInsideFolder(charactersPath, characterFilePath))
            {
                downloadStatusEnum = DownloadStatusEnum.Error_NetError;
                return;
            }
            FileInfo file = new FileInfo(characterFilePath);
            if (file.Exists)
            {
                file.Delete();
            }
            File.WriteAllBytes(characterFilePath, downloadZipBytes);
            // Unlike the world path, the download time is stamped only after the file is written.
            AccountModel.GetInstance().SetDownloadTime();
            downloadStatusEnum = DownloadStatusEnum.Success;
            
        }
        catch (Exception ex)
        {
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }






    /// <summary>
    /// Resets the panel to its starting state, with only Cancel visible.
    /// </summary>
    private void StatusPanelInitial()
    {
        downloadStatusTitle.text = "下载中…";
        downloadStatusText.text = "正在下载，请稍候…";
        downloadStatusCancelBtn.SetActive(true);
        downloadStatusOkBtn.SetActive(false);
    }

    /// <summary>
    /// Stops any worker, removes the zip and closes both panels; downloadStatusEnum is not changed.
    /// </summary>
    private void ShutdownThread()
    {
        if (downloadThread != null)
        {
            downloadThread.Abort();
        }
        DeleteZip();
        downloadStatusPanel.SetActive(false);
        notificationPanel.SetActive(false);
    }


    void Update()
    {
        // Polls the shared state every frame. In-progress states keep Cancel visible; final states
        // show OK and stop polling, so later writes no longer change the panel.
        if (isStatusPanelUpdate)
        {
            switch (downloadStatusEnum)
            {
                case DownloadStatusEnum.Downloading:
                    downloadStatusTitle.text = "下载中…";
                    downloadStatusText.text = "正在下载，请稍候…";
                    downloadStatusCancelBtn.SetActive(true);
                    downloadStatusOkBtn.SetActive(false);
                    break;
                case DownloadStatusEnum.Verifying:
                    downloadStatusTitle.text = "下载中…";
                    downloadStatusText.text = "正在验证，请稍候…";
                    downloadStatusCancelBtn.SetActive(true);
                    downloadStatusOkBtn.SetActive(false);
                    break;
                case DownloadStatusEnum.Uncompressing:
                    downloadStatusTitle.text = "下载中…";
                    downloadStatusText.text = "正在解压，请稍候…";
                    downloadStatusCancelBtn.SetActive(true);
                    downloadStatusOkBtn.SetActive(false);
                    break;
                case DownloadStatusEnum.Success:
                    downloadStatusTitle.text = "下载成功";
                    downloadStatusText.text = "成功下载服务器存档。";
                    downloadStatusCancelBtn.SetActive(false);
                    downloadStatusOkBtn.SetActive(true);
                    isStatusPanelUpdate = false;
                    break;
                // Every failure state uses one message, so the panel does not say which step
                // failed.
                case DownloadStatusEnum.Error_NetError:
                case DownloadStatusEnum.Map_Broken:
                case DownloadStatusEnum.Database_Error:
                case DownloadStatusEnum.Download_Cancel:
                    downloadStatusTitle.text = "下载失败";
                    downloadStatusText.text = "下载失败，请重新下载。";
                    downloadStatusCancelBtn.SetActive(false);
                    downloadStatusOkBtn.SetActive(true);
                    isStatusPanelUpdate = false;
                    break;
                default:
                    break;
            }
        }
    }









    /// <summary>
    /// Full restore: fetches one archive of the whole data folder rather than a single slot.
    /// </summary>
    private void DownloadFromCloudDir()
    {
        notificationPanel.SetActive(true);
        downloadStatusPanel.SetActive(true);
        StatusPanelInitial();
        downloadStatusEnum = DownloadStatusEnum.Downloading;
        isStatusPanelUpdate = true;

        string url = URLs.DownloadFromCloudPath + "?";
        url += "userId=" + LDUtil.UserID;
        url += "&protocal=234";
        url += "&ver=13.0.4";
        LoginView._inst.NetResquest(url, GetCloudUrlResult, GameCommon.TIMEOUT, false);
    }


    private void GetCloudUrlResult(Dictionary<string, object> table)
    {
        string result = table["result"].ToString();
        if (result == "1")
        {
            // This reply nests the MD5 and URL under "object", not under "profile" as the slot
            // downloads do.
            Dictionary<string, object> profile = table["object"] as Dictionary<string, object>;
            bytesMD5Str = profile["md5"].ToString();
            string url = profile["downloadURl"].ToString();


            LoginView._inst.NetResquest(url, DownloadAllResult, GameCommon.TIMEOUT, false, null, false, null, true);
        }
        else
        {

            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }
    private void DownloadAllResult(Dictionary<string, object> table)
    {
        try
        {
            downloadZipBytes = table["data"] as byte[];
            File.WriteAllBytes(downloadFilePath, downloadZipBytes);
            // Same handoff as the world download: the bytes are saved, then a worker verifies and
            // unpacks them.
            downloadThread = new Thread(DirDownloadAllFunc);
            downloadThread.Start();
            AccountModel.GetInstance().SetDownloadTime();
        }
        catch (Exception ex)
        {
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }
    void DirDownloadAllFunc()
    {
        try
        {
            File.WriteAllBytes(downloadFilePath, downloadZipBytes);

            downloadStatusEnum = DownloadStatusEnum.Verifying;
            if (bytesMD5Str != CharPrefs.GetMD5HashFromByte(downloadZipBytes))
            {
                downloadStatusEnum = DownloadStatusEnum.Error_NetError;
                return;
            }
            downloadStatusEnum = DownloadStatusEnum.Uncompressing;

            // Current worlds and characters move into backup before unpacking; this happens only
            // after the hash check passes.
            IOUtils.moveFolder(Path.Combine(pathBasicStr, "worlds"), Path.Combine(pathBasicStr, "backup/worlds"));
            IOUtils.moveFolder(Path.Combine(pathBasicStr, "characters"), Path.Combine(pathBasicStr, "backup/characters"));

            DirectoryInfo dataDir =new DirectoryInfo(pathBasicStr);
            if (!dataDir.Exists)
            {
                dataDir.Create();
            }

            // Unpacked at the data root, so the archive's own folder layout decides where files
            // land.
            Zipper.UnzipFolder(downloadFilePath, pathBasicStr);

            downloadStatusEnum = DownloadStatusEnum.Success;
            DeleteZip();
            Debug.Log("=======================download success");
        }
        catch (Exception ex)
        {
            // Worlds already moved into backup when the characters' move failed go back.
            if (!Directory.Exists(Path.Combine(pathBasicStr, "worlds")))
            {
                IOUtils.moveFolder(Path.Combine(pathBasicStr, "backup/worlds"), Path.Combine(pathBasicStr, "worlds"));
            }
            downloadStatusEnum = DownloadStatusEnum.Error_NetError;
        }
    }
}

/*
 * Lists local worlds and characters as rows and uploads a chosen one, or everything, to a server
 * slot. A row handler turns a clicked object's name into a list index, stores the selected name in
 * AccountModel and shows a server-slot list. Picking a slot either asks before replacing an
 * occupied one or starts the upload. World and all-data uploads zip on a background thread while a
 * coroutine waits, then post the zip bytes; character uploads post the .chr file as is. Worker
 * code and network callbacks only set uploadStatus, and Update redraws the status panel from it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

public class UploadWorld : MonoBehaviour {
    public GameObject uploadWorldServerList;
    public GameObject uploadCharacterServerList;
    public GameObject notificationPanel;
    public GameObject worldPrefab;
    public GameObject worldListParent;
    public GameObject characterPrefab;
    public GameObject characterListParent;

    public GameObject replaceAskPanel;
    public UILabel replaceAskTip;

    public GameObject replaceCharacterAskPanel;
    public UILabel replaceCharacterAskTip;

    public UILabel LastUploadTime;

    public GameObject uploadStatusPanel;
    public UILabel statusTitleText;
    public UILabel statusText;
    public GameObject statusCancelBtn;
    public GameObject statusOkBtn;

    /// <summary>
    /// Set when an upload starts and cleared once Update has shown Success or Error_NetError; while
    /// true, Update redraws the status panel every frame.
    /// </summary>
    bool isStatusPanelUpdate= false;

    public WorldManager worldManager;
    /// <summary>
    /// Zero-based slot chosen in the slot list. It is sent as index+1 and reused by the result
    /// callbacks to record the slot's new name.
    /// </summary>
    int uploadLocationInt;
    Thread uploadThread;
    /// <summary>
    /// Written by the compression thread and read by the coroutine only after isCompressComplete
    /// turns true.
    /// </summary>
    byte[] zipByte;
    string bytesmd5;

    string pathBasicStr = string.Empty;
    string uploadFilePath = string.Empty;
    /// <summary>
    /// Sorted newest first in OnEnable; the name of a world row is its index into this list.
    /// </summary>
    List<WorldManager.WorldDescription> worldList;
    string[] localCharacterArray;
    UploadStatusEnum uploadStatus = UploadStatusEnum.Compressing;

    void OnEnable()
    {
        // pathBasicStr must be set here before any compress thread or DeleteZip runs, since they
        // build the upload.zip path from it.
        pathBasicStr = Application.persistentDataPath;
        uploadFilePath = Path.Combine(pathBasicStr, "upload.zip");

        worldList = worldManager.List();
        // Compares w2 to w1, which sorts by lastAccessTime descending, so the most recently used
        // world gets row 0.
        worldList.Sort((w1, w2) =>
        {
            return w2.lastAccessTime.CompareTo(w1.lastAccessTime);
        });
        string worldsPath = Path.Combine(Application.persistentDataPath, "worlds");

        // Existing row objects are reused; only the surplus is destroyed or the shortfall
        // instantiated. Destroy takes effect at the end of the frame, so childCount stays fixed
        // during this loop and GetChild(i + Count) walks exactly the extra rows.
        if (worldListParent.transform.childCount > worldList.Count)
        {
            for (int i = 0; i < worldListParent.transform.childCount - worldList.Count; i++)
            {
                Destroy(worldListParent.transform.GetChild(i + worldList.Count).gameObject);
            }
        }
        else if (worldListParent.transform.childCount < worldList.Count)
        {
            for (int i = 0, count = worldList.Count - worldListParent.transform.childCount; i < count; i++)
            {
                // New rows are parented without setting their transform; the layout loop below
                // sets scale and position for every row.
                GameObject go = Instantiate(worldPrefab) as GameObject;
                go.transform.parent = worldListParent.transform;
            }
        }
        for (int i = 0; i < worldList.Count; i++)
        {
            worldListParent.transform.GetChild(i).localScale = Vector3.one;
            // Rows stack downward 65 units apart, so row 3 sits at y = -195.
            worldListParent.transform.GetChild(i).localPosition = new Vector3(27, -65 * i, -50);
            worldListParent.transform.GetChild(i).gameObject.SetActive(true);
            // The index is kept as the row name so a handler can turn a name back into a worldList
            // index. Names longer than 6 characters show the first 2, "..", and the last 4:
            // "MyCastle01" becomes "My..le01".
            worldListParent.transform.GetChild(i).name = i.ToString();
            //name
            worldListParent.transform.GetChild(i).FindChild("WorldName").GetComponent<UILabel>().text = worldList[i].name.Length > 6 ? worldList[i].name.Substring(0, 2) + ".." + worldList[i].name.Substring(worldList[i].name.Length - 4, 4) : worldList[i].name;
            //size
            DirectoryInfo dir = new DirectoryInfo(Path.Combine(worldsPath, worldList[i].name));
            // Under 1000 KB the size shows in KB, otherwise in MB, both to two decimals: 512,000
            // bytes shows 500.00KB, and 2,097,152 bytes is 2048 KB, so it shows 2.00MB.
            worldListParent.transform.GetChild(i).FindChild("WorldSize").GetComponent<UILabel>().text = ((double)CharPrefs.DirSize(dir) / 1024) < 1000 ? ((double)CharPrefs.DirSize(dir) / 1024).ToString("0.00") + "KB" : ((double)CharPrefs.DirSize(dir) / 1024 / 1024).ToString("0.00") + "MB";
            //time
            worldListParent.transform.GetChild(i).FindChild("WorldTime").GetComponent<UILabel>().text = worldList[i].lastAccessTime.ToString("MM-dd HH:mm");
        }

        // Character rows use the same reuse-and-layout scheme; each name maps to
        // characters/<name>.chr, whose length and last write time fill the row.
        localCharacterArray = CharPrefs.GetCharacters().ToArray();
        string worldCharacterPath = Path.Combine(Application.persistentDataPath, "characters");

        if (characterListParent.transform.childCount > localCharacterArray.Length)
        {
            for (int i = 0; i < characterListParent.transform.childCount - localCharacterArray.Length; i++)
            {
                Destroy(characterListParent.transform.GetChild(i + localCharacterArray.Length).gameObject);
            }
        }
        else if (characterListParent.transform.childCount < localCharacterArray.Length)
        {
            for (int i = 0, count = localCharacterArray.Length - characterListParent.transform.childCount; i < count; i++)
            {
                GameObject go = Instantiate(characterPrefab) as GameObject;
                go.transform.parent = characterListParent.transform;
            }
        }

        for (int i = 0; i < localCharacterArray.Length; i++)
        {
            characterListParent.transform.GetChild(i).localScale = Vector3.one;
            characterListParent.transform.GetChild(i).localPosition = new Vector3(27, -65 * i, -50);
            characterListParent.transform.GetChild(i).gameObject.SetActive(true);
            characterListParent.transform.GetChild(i).name = i.ToString();
            //name
            characterListParent.transform.GetChild(i).FindChild("CharacterName").GetComponent<UILabel>().text = localCharacterArray[i].Length > 6 ? localCharacterArray[i].Substring(0, 2) + ".." + localCharacterArray[i].Substring(localCharacterArray[i].Length - 4, 4) : localCharacterArray[i];
            //size
            FileInfo fileInfo = new FileInfo(Path.Combine(worldCharacterPath, localCharacterArray[i] + ".chr"));
            characterListParent.transform.GetChild(i).FindChild("CharacterSize").GetComponent<UILabel>().text = ((double)fileInfo.Length / 1024) < 1000 ? ((double)fileInfo.Length / 1024).ToString("0.00") + "KB" : ((double)fileInfo.Length / 1024 / 1024).ToString("0.00") + "MB";
            //time
            characterListParent.transform.GetChild(i).FindChild("CharacterTime").GetComponent<UILabel>().text = fileInfo.LastWriteTime.ToString("MM-dd HH:mm");
        }
    }

    void OpenUploadWorldPanel(GameObject uploadBtn)
    {
        // Checks run in order: network, then login, then a set password. An account with a UserID
        // but no password goes to the set-password panel with its ID filled in, not to the server
        // list.
        if (!LDUtil.HasNet())
        {
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2f);
            return;
        }
        if (!AccountSystem.IsLogin)
        {
            return;
        }
        if (!string.IsNullOrEmpty(LDUtil.UserID) && string.IsNullOrEmpty(LDUtil.Pwd))
        {
            notificationPanel.SetActive(true);
            LoginView._inst.setSecretPanel.SetActive(true);
            LoginView._inst.setSecretPanelAccountID.text = LDUtil.UserID;
            return;
        }
        // The stored world name is what UpWorld zips, names and signs, and what UploadWorldResult
        // writes into the slot list.
        AccountModel.GetInstance().uploadWorldName = worldList[Convert.ToInt32(uploadBtn.name)].name;

        notificationPanel.SetActive(true);
        uploadWorldServerList.SetActive(true);
    }

    void OpenUploadCharacterPanel(GameObject uploadBtn)
    {
        if (!LDUtil.HasNet())
        {
            Notify.Notification(T.UI("Please connect to the network"), Color.red, 2f);
            return;
        }
        // Unlike the world path, a missing UserID starts registration, and there is no IsLogin
        // check.
        if (string.IsNullOrEmpty(LDUtil.UserID))
        {
            AccountSystem.GetInstance().Reg();
            return;
        }
        if (string.IsNullOrEmpty(LDUtil.Pwd))
        {
            notificationPanel.SetActive(true);
            LoginView._inst.setSecretPanel.SetActive(true);
            LoginView._inst.setSecretPanelAccountID.text = LDUtil.UserID;
            return;
        }
        AccountModel.GetInstance().uploadCharacterName = localCharacterArray[Convert.ToInt32(uploadBtn.name)];

        notificationPanel.SetActive(true);
        uploadCharacterServerList.SetActive(true);
    }

    void UploadWorldTo(GameObject uploadLocation)
    {
        // The rate limit is checked before the slot is examined; a refusal leaves the server list
        // open.
        if (!AccountModel.GetInstance().IsCanUpLoad())
        {
            Notify.Notification("距离上次上传30分钟才能再次上传", Color.red, 2f);
            return;
        }
        // The slot index is the parent's name, so slot objects must be named 0, 1, 2 and so on.
        uploadLocationInt = Convert.ToInt32(uploadLocation.transform.parent.name);
        // An occupied slot holds a non-null name. It opens the replace prompt, with the new name
        // as {0} and the existing name as {1}, instead of uploading.
        if (AccountModel.GetInstance().serverWorldList[uploadLocationInt] != null)
        {
            uploadWorldServerList.SetActive(false);

            replaceAskPanel.SetActive(true);
            replaceAskTip.text = string.Format("确认要将“{1}”覆盖为“{0}”？", AccountModel.GetInstance().uploadWorldName, AccountModel.GetInstance().serverWorldList[uploadLocationInt] == null ? "Unkown" : AccountModel.GetInstance().serverWorldList[uploadLocationInt]);
        }
        else
        {
            uploadWorldServerList.SetActive(false);

            uploadStatusPanel.SetActive(true);
            StatusPanelInitial();
            StartCoroutine(UpWorld());
        }
    }

    /// <summary>
    /// Starts the world upload without looking at the slot, reusing uploadLocationInt from the
    /// earlier UploadWorldTo call. A rate-limit refusal also hides the notification panel.
    /// </summary>
    void UploadWorldDir()
    {
        if (!AccountModel.GetInstance().IsCanUpLoad())
        {
            Notify.Notification("距离上次上传30分钟才能再次上传", Color.red, 2f);
            notificationPanel.SetActive(false);
            return;
        }
        uploadStatusPanel.SetActive(true);
        StatusPanelInitial();
        StartCoroutine(UpWorld());
    }

    bool isCompressComplete = false;
    /// <summary>
    /// Compression runs on a thread so frames keep rendering; the coroutine yields once per frame
    /// until the thread sets isCompressComplete, then sends the request.
    /// </summary>
    IEnumerator UpWorld()
    {
        // This reset is needed because the flag is left true after a previous upload. Without it,
        // the loop would exit at once and send the old zipByte.
        isCompressComplete = false;
        uploadThread = new Thread(CompressWorldThread);
        uploadThread.Start();
        while (!isCompressComplete)
        {
            yield return null;
        }

        uploadStatus = UploadStatusEnum.Uploading;
		string url=URLs.UploadWorld + "?";
		url += "userId="+LDUtil.UserID;
		url += "&uid="+LDUtil.UID;
		// Slots are numbered from 1 in the request, so uploadLocationInt 0 is sent as index=1.
		url += "&index=" + (uploadLocationInt + 1);
		url += "&md5=" + bytesmd5;
		url+="&protocal=234";
		url+="&ver=13.0.4";
		// The name is UTF-8 encoded, then Base64 encoded, then URL-escaped, because Base64 output
		// can contain +, / and =, which have meaning in a query string.
		url+="&name="+Uri.EscapeDataString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AccountModel.GetInstance().uploadWorldName)));
		// The sign input is UserID, UID and the raw, unencoded world name joined with no
		// separator.
		url+="&sign="+LDUtil.EncryptToSHA1(LDUtil.UserID+LDUtil.UID+AccountModel.GetInstance().uploadWorldName);

        // zipByte goes as the request body, and UploadWorldResult handles the reply.
        LoginView._inst.NetResquest(url, UploadWorldResult, GameCommon.TIMEOUT, false, null, false, zipByte,false);
    }

    void UploadWorldResult(Dictionary<string, object> table){
		// Only a result of "1" counts as success; any other value is shown as a network error. On
		// success the local slot list takes the new name and the upload time is recorded.
		if (table["result"].ToString () == "1") {
            uploadStatus = UploadStatusEnum.Success;
            AccountModel.GetInstance().serverWorldList[uploadLocationInt] = AccountModel.GetInstance().uploadWorldName;
            AccountModel.GetInstance().SetUploadTime();
        } else {
            uploadStatus = UploadStatusEnum.Error_NetError;
        }

		// The zip is deleted whatever the result.
		DeleteZip ();
	}

    /// <summary>
    /// Runs on the worker thread. It sets uploadStatus and isStatusPanelUpdate so that Update, on
    /// the main thread, shows the compressing text.
    /// </summary>
    void CompressWorldThread()
    {
        uploadStatus = UploadStatusEnum.Compressing;
        isStatusPanelUpdate = true;
        Zipper.ZipFolder(Path.Combine(pathBasicStr, "upload.zip"), Path.Combine(pathBasicStr, "worlds/" + AccountModel.GetInstance().uploadWorldName));

        FileInfo uploadZip = new FileInfo(Path.Combine(pathBasicStr, "upload.zip"));
        zipByte = File.ReadAllBytes(Path.Combine(pathBasicStr, "upload.zip"));
        bytesmd5 = CharPrefs.GetMD5HashFromByte(zipByte);
        // Set last, after zipByte and bytesmd5, because UpWorld reads both as soon as it sees this
        // flag.
        isCompressComplete = true;
    }

	void UploadSuccess(){
		statusCancelBtn.SetActive (false);
		statusOkBtn.SetActive (true);
		statusTitleText.text = "上传成功";
		statusText.text = "存档已成功上传到服务器。";
        DeleteZip();
	}

    void DeleteZip()
    {
        // DeleteZip does nothing when no zip exists, so calling it more than once per upload is
        // harmless; the result callback and UploadSuccess both call it.
        FileInfo uploadZip = new FileInfo(Path.Combine(pathBasicStr, "upload.zip"));
        if (uploadZip.Exists)
        {
            uploadZip.Delete();
        }
    }

    void StatusPanelInitial()
    {
        statusCancelBtn.SetActive(true);
        statusOkBtn.SetActive(false);
        statusTitleText.text = "上传中…";
        statusText.text = "正在上传，请稍候…";
    }

    /// <summary>
    /// Cancel path: aborts the compression thread if one was created, stops the waiting coroutine,
    /// removes any zip left on disk and hides both panels.
    /// </summary>
    void ShutdownThread()
    {
        if (uploadThread != null)
        {
            uploadThread.Abort();
        }
        StopAllCoroutines();
        DeleteZip();
        uploadStatusPanel.SetActive(false);
        notificationPanel.SetActive(false);
    }

    #region 角色
    void UploadCharacterTo(GameObject uploadLocation)
    {
        // Uses the same slot-index scheme as UploadWorldTo, but here the rate limit is only
        // checked when the slot is empty.
        uploadLocationInt = Convert.ToInt32(uploadLocation.transform.parent.name);
        if (AccountModel.GetInstance().serverCharacterList[uploadLocationInt] != null)
        {
            uploadCharacterServerList.SetActive(false);

            replaceCharacterAskPanel.SetActive(true);
            replaceCharacterAskTip.text = string.Format("确认要将“{1}”覆盖为“{0}”？", AccountModel.GetInstance().uploadCharacterName, AccountModel.GetInstance().serverCharacterList[uploadLocationInt] == null ? "Unkown" : AccountModel.GetInstance().serverCharacterList[uploadLocationInt]);
        }
        else
        {
            if (!AccountModel.GetInstance().IsCanUpLoad())
            {
                Notify.Notification("距离上次上传30分钟才能再次上传", Color.red, 2f);
                return;
            }
            uploadCharacterServerList.SetActive(false);

            uploadStatusPanel.SetActive(true);
            StatusPanelInitial();
            UpCharacter();
        }
    }

    /// <summary>
    /// Character counterpart of UploadWorldDir, reusing uploadLocationInt from UploadCharacterTo.
    /// </summary>
    void UploadCharacterDir() {
        if (!AccountModel.GetInstance().IsCanUpLoad())
        {
            Notify.Notification("距离上次上传30分钟才能再次上传", Color.red, 2f);
            notificationPanel.SetActive(false);
            return;
        }
        uploadStatusPanel.SetActive(true);
        StatusPanelInitial();
        UpCharacter();
    }

    /// <summary>
    /// Characters are sent as the raw .chr file with no zip step, so this runs on the main thread
    /// and never writes upload.zip.
    /// </summary>
    void UpCharacter()
    {
        uploadStatus = UploadStatusEnum.Uploading;
        string characterPath = Path.Combine(Application.persistentDataPath, "characters");
        byte[] fileBytes = File.ReadAllBytes(Path.Combine(characterPath, AccountModel.GetInstance().uploadCharacterName + ".chr"));
        string fileMD5 = CharPrefs.GetMD5HashFromByte(fileBytes);

        string url=URLs.UploadCharacter + "?";
        url+="userId="+LDUtil.UserID;
        url+="&uid="+LDUtil.UID;
		url+="&index="+(uploadLocationInt+1);
		url+="&md5="+fileMD5;
		url+="&protocal=234";
		url+="&ver=13.0.4";
        url += "&name="+Uri.EscapeDataString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AccountModel.GetInstance().uploadCharacterName)));
        url += "&sign="+LDUtil.EncryptToSHA1(LDUtil.UserID + LDUtil.UID + AccountModel.GetInstance().uploadCharacterName);

        LoginView._inst.NetResquest(url, UploadCharacterResult, GameCommon.TIMEOUT, false, null, false, fileBytes,false);

        // Set after the request is issued, so Update starts showing the Uploading text. If the
        // callback has already changed uploadStatus by then, Update shows that result instead.
        isStatusPanelUpdate = true;
    }

    void UploadCharacterResult(Dictionary<string, object> table){
		if (table["result"].ToString() == "1")
        {
            uploadStatus = UploadStatusEnum.Success;
            // The local slot list takes the uploaded character's name.
            AccountModel.GetInstance().serverCharacterList[uploadLocationInt] = AccountModel.GetInstance().uploadCharacterName;
            AccountModel.GetInstance().SetUploadTime();
        }
        else
        {
            uploadStatus = UploadStatusEnum.Error_NetError;
        }
	}

    void Update()
    {
        // Unity UI objects are changed here on the main thread; the compression thread only sets
        // uploadStatus and this flag.
        if (isStatusPanelUpdate)
        {
            switch (uploadStatus)
            {
                case UploadStatusEnum.Compressing:
                    statusCancelBtn.SetActive(true);
                    statusOkBtn.SetActive(false);
                    statusTitleText.text = "上传中…";
                    statusText.text = "正在压缩，请稍候…";
                    break;
                case UploadStatusEnum.Uploading:
                    statusCancelBtn.SetActive(true);
                    statusOkBtn.SetActive(false);
                    statusTitleText.text = "上传中…";
                    statusText.text = "正在上传，请稍候…";
                    break;
                case UploadStatusEnum.Verifying:
                    statusCancelBtn.SetActive(true);
                    statusOkBtn.SetActive(false);
                    statusTitleText.text = "上传中…";
                    statusText.text = "正在验证，请稍候…";
                    break;
                // Success and Error_NetError clear the flag, so each is drawn once and the panel
                // is then left alone. Start and Error_CompressError have no case, so they keep
                // whatever text the panel last showed.
                case UploadStatusEnum.Success:
                    UploadSuccess();
                    isStatusPanelUpdate = false;
                    break;
                case UploadStatusEnum.Error_NetError:
                    statusCancelBtn.SetActive(false);
                    statusOkBtn.SetActive(true);
                    statusTitleText.text = "上传失败";
                    statusText.text = "网络出现错误，请稍候重试。";
                    isStatusPanelUpdate = false;
                    DeleteZip();
                    break;
            }
        }
    }
    #endregion

    #region 全部上传

    /// <summary>
    /// Uploads all worlds and characters together after the rate-limit check; no slot index is
    /// sent.
    /// </summary>
    void UploadToCloud(GameObject uploadLocation)
    {
        if (!AccountModel.GetInstance().IsCanUpLoad())
        {
            Notify.Notification("距离上次上传30分钟才能再次上传", Color.red, 2f);
            return;
        }

        uploadWorldServerList.SetActive(false);

        uploadStatusPanel.SetActive(true);
        StatusPanelInitial();
        StartCoroutine(UploadAll());
    }

    /// <summary>
    /// Uses the same wait-for-thread pattern as UpWorld, but CompressAllThread zips both folders.
    /// </summary>
    IEnumerator UploadAll()
    {
        isCompressComplete = false;
        uploadThread = new Thread(CompressAllThread);
        uploadThread.Start();
        while (!isCompressComplete)
        {
            yield return null;
        }

        uploadStatus = UploadStatusEnum.Uploading;

		string url=URLs.uploadToCloud + "?";
		url += "userId="+LDUtil.UserID;
		url += "&uid="+LDUtil.UID;
		url += "&md5=" + bytesmd5;
		url += "&protocal=234";
		url += "&ver=13.0.4";

        // The current DateTime ticks are sent as date and also signed with UserID and UID, so each
        // request carries a different sign.
        long date = System.DateTime.Now.Ticks;

		url+="&date="+date;
		url+="&sign="+LDUtil.EncryptToSHA1(LDUtil.UserID+LDUtil.UID+date);
		LoginView._inst.NetResquest(url, UploadAllResult, GameCommon.TIMEOUT, false, null, false, zipByte, false);
    }

    void UploadAllResult(Dictionary<string, object> table){
		if (table["result"].ToString() == "1")
        {
            uploadStatus = UploadStatusEnum.Success;

            // A full upload updates no slot list; only the upload time is recorded.
            AccountModel.GetInstance().SetUploadTime();
		}
        else
        {
            uploadStatus = UploadStatusEnum.Error_NetError;
        }
		
		DeleteZip ();
	}

    void CompressAllThread()
    {
        uploadStatus = UploadStatusEnum.Compressing;
        isStatusPanelUpdate = true;
        // Both the worlds and characters folders go into the single upload.zip.
        List<string> folderPathList = new List<string>();
        folderPathList.Add(Path.Combine(pathBasicStr, "worlds"));
        folderPathList.Add(Path.Combine(pathBasicStr, "characters"));
        Zipper.ZipFolders(Path.Combine(pathBasicStr, "upload.zip"), folderPathList);

        FileInfo uploadZip = new FileInfo(Path.Combine(pathBasicStr, "upload.zip"));
        zipByte = File.ReadAllBytes(Path.Combine(pathBasicStr, "upload.zip"));
        bytesmd5 = CharPrefs.GetMD5HashFromByte(zipByte);
        isCompressComplete = true;
    }

    #endregion


}

/// <summary>
/// Within UploadWorld, only Compressing, Uploading, Success and Error_NetError are ever assigned;
/// Start, Verifying and Error_CompressError are not.
/// </summary>
public enum UploadStatusEnum
{
    Start,
    Compressing,
    Uploading,
    Verifying,
    Success,
    Error_CompressError,
    Error_NetError
}

/*
 * Backs up the save folders under persistentDataPath (worlds, characters and Mines) to a server as
 * one zip and restores them from it. On upload, UploadToCloud runs several checks and then starts
 * the UploadAll coroutine. That coroutine hands compression and hashing to a worker thread, polls
 * until the worker finishes and then posts the archive; UploadAllResult records the outcome. On
 * download, two chained requests fetch a hash and then the archive, and a worker thread verifies
 * it, backs up the current folders, unzips it and restores the backups on failure. Worker threads
 * only write the two status enums, and Update turns those into panel text on the main thread while
 * the matching flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Syravia.GameEvent;
using System.Threading;
using System;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

public class SyncProfile : MonoBehaviour
{
	public GameObject notificationPanel;
	public UILabel LastUploadTime;
	public GameObject downloadBtn;
	public GameObject uploadStatusPanel;
	public UILabel statusTitleText;
	public UILabel statusText;
	public GameObject statusCancelBtn;
	public GameObject statusOkBtn;
	/// <summary>
	/// Set to true by CompressAllThread, not by UploadToCloud, so Update starts drawing upload
	/// states once the worker runs. Update clears it on Success or an upload error, which leaves
	/// the final message and OK button in place.
	/// </summary>
	private bool isStatusPanelUpdate = false;
	/// <summary>
	/// Set by DownloadFromCloud and cleared by Update once Success or any of the four failure
	/// states has been shown.
	/// </summary>
	private bool isStatusPanelDownload = false;
	/// <summary>
	/// Written by UploadAll, UploadAllResult and the compression thread; read once per frame by
	/// Update.
	/// </summary>
	private UploadStatusEnum uploadStatus = UploadStatusEnum.Compressing;
	/// <summary>
	/// Written by the download callbacks and by the DirDownloadAllFunc worker; read once per frame
	/// by Update.
	/// </summary>
	private DownloadStatusEnum downloadStatusEnum = DownloadStatusEnum.Downloading;
	public WorldManager worldManager = null;
	private int uploadLocationInt = 0;

	public GameObject downloadStatusPanel;
	public UILabel downloadStatusTitle;
	public UILabel downloadStatusText;
	public GameObject downloadStatusOkBtn;
	public GameObject downloadStatusCancelBtn;
	public GameObject replaceLocalPanel;
	public UILabel replaceLocalText;

	private System.Threading.Thread downloadThread;
	private System.Threading.Thread uploadThread;
	/// <summary>
	/// Full contents of upload.zip, read back by CompressAllThread and posted as the request body
	/// by UploadAll.
	/// </summary>
	private byte[] zipByte;
	/// <summary>
	/// Hash of zipByte, sent as the md5 query parameter.
	/// </summary>
	private string bytesmd5;
	/// <summary>
	/// Archive bytes taken from the download response and handed to the DirDownloadAllFunc worker.
	/// </summary>
	private byte[] downloadZipBytes;
	/// <summary>
	/// Hash reported by the server in GetCloudUrlResult; DirDownloadAllFunc compares it with the
	/// downloaded bytes.
	/// </summary>
	private string bytesMD5Str;
	private string[] localCharacterArray;

	private List<WorldManager.WorldDescription> worldList;
	/// <summary>
	/// Becomes true only when compression succeeds; on an exception it stays false and UploadAll
	/// stops on the error state instead.
	/// </summary>
	private bool isCompressComplete = false;
	/// <summary>
	/// Set in OnEnable; every save, backup and temporary zip path is built from it, so it must be
	/// set before an upload or download starts.
	/// </summary>
	private string pathBasicStr = string.Empty;
	private string uploadFilePath = string.Empty;
	private string downloadFilePath = string.Empty;



	/// <summary>
	/// Paths are recomputed on every enable. When an upload time exists, this method leaves the
	/// download button as it is; updateSyncPanel is the method that switches it back on.
	/// </summary>
	void OnEnable()
	{
		pathBasicStr = Application.persistentDataPath;
		uploadFilePath = Path.Combine (pathBasicStr, "upload.zip");
		downloadFilePath = Path.Combine (pathBasicStr, "download.zip");

		string timeStr = AccountModel.GetInstance ().GetUploadTime ();
		if (string.IsNullOrEmpty (timeStr)) {
			downloadBtn.SetActive (false);
			LastUploadTime.text = string.Empty;
		} else {
			LastUploadTime.text = timeStr;
		}

	}

	void updateSyncPanel()
	{
		if (string.IsNullOrEmpty (AccountModel.GetInstance ().GetUploadTime ())) {
			downloadBtn.SetActive (false);
			LastUploadTime.text = string.Empty;
		} else {
			downloadBtn.SetActive (true);
			LastUploadTime.text = AccountModel.GetInstance ().GetUploadTime ();
		}

	}

	/// <summary>
	/// Does nothing unless the network is reachable and the account is logged in. An account with a
	/// user id but an empty password gets the password-setting panel instead of the sync panel.
	/// </summary>
	void OpenSyncPanel (GameObject uploadBtn)
	{
		if (!LDUtil.HasNet ()) {
			Notify.Notification (T.UI ("Please connect to the network"), Color.red, 2);
		} else {
			if (AccountSystem.IsLogin) {
				if (!string.IsNullOrEmpty (LDUtil.UserID) && string.IsNullOrEmpty (LDUtil.Pwd)) {
					notificationPanel.SetActive (true);
					LoginView._inst.setSecretPanel.SetActive (true);
					LoginView._inst.setSecretPanelAccountID.text = LDUtil.UserID;	
				} else {
					notificationPanel.SetActive (true);
					updateSyncPanel ();
				}
			}
		}
	}

	/// <summary>
	/// Reached from Update once uploadStatus is Success; swaps the cancel button for OK and removes
	/// the temporary archives.
	/// </summary>
	void  UploadSuccess ()
	{
		statusCancelBtn.SetActive (false);
		statusOkBtn.SetActive (true);
		statusTitleText.text = "上传成功";
		statusText.text = "存档已成功上传到服务器。";
		DeleteZip ();
	}

	/// <summary>
	/// Each archive is deleted only if it exists, so repeated calls after success, failure or
	/// shutdown do not throw for a missing file.
	/// </summary>
	void DeleteZip ()
	{
		FileInfo uploadTempFile = new FileInfo (Path.Combine (pathBasicStr, "upload.zip"));
		if (uploadTempFile.Exists) {
			uploadTempFile.Delete ();
		}

		FileInfo downloadTempFile = new FileInfo (Path.Combine (pathBasicStr, "download.zip"));
		if (downloadTempFile.Exists) {
			downloadTempFile.Delete ();
		}
	}

	void StatusPanelInitial ()
	{
		statusCancelBtn.SetActive (true);
		statusOkBtn.SetActive (false);
		statusTitleText.text = "上传中…";
		statusText.text = "正在上传，请稍候…";
	}



	/// <summary>
	/// States not listed, such as Start, fall to default and leave the panel unchanged.
	/// </summary>
	void Update ()
	{
		if (isStatusPanelUpdate) {
			switch (uploadStatus) {
			case UploadStatusEnum.Compressing:
				statusCancelBtn.SetActive (true);
				statusOkBtn.SetActive (false);
				statusTitleText.text = "上传中…";
				statusText.text = "正在压缩，请稍候…";
				break;
			case UploadStatusEnum.Uploading:
				statusCancelBtn.SetActive (true);
				statusOkBtn.SetActive (false);
				statusTitleText.text = "上传中…";
				statusText.text = "正在上传，请稍候…";
				break;
			case UploadStatusEnum.Verifying:
				statusCancelBtn.SetActive (true);
				statusOkBtn.SetActive (false);
				statusTitleText.text = "上传中…";
				statusText.text = "正在验证，请稍候…";
				break;
			case UploadStatusEnum.Success:
				UploadSuccess ();
				isStatusPanelUpdate = false;
				break;
			case UploadStatusEnum.Error_NetError:
				statusCancelBtn.SetActive (false);
				statusOkBtn.SetActive (true);
				statusTitleText.text = "上传失败";
				statusText.text = "网络出现错误，请稍候重试。";
				isStatusPanelUpdate = false;
				DeleteZip ();
				break;
			case UploadStatusEnum.Error_CompressError:
				statusCancelBtn.SetActive (false);
				statusOkBtn.SetActive (true);
				statusTitleText.text = "上传失败";
				statusText.text = "压缩文件出现错误，请稍候重试。";
				isStatusPanelUpdate = false;
				DeleteZip ();
				break;
			default:
				break;
			}
		}
		if (isStatusPanelDownload) {
			switch (downloadStatusEnum) {
			case DownloadStatusEnum.Downloading:
				downloadStatusTitle.text = "下载中…";
				downloadStatusText.text = "正在下载，请稍候…";
				downloadStatusCancelBtn.SetActive (true);
				downloadStatusOkBtn.SetActive (false);
				break;
			case DownloadStatusEnum.Verifying:
				downloadStatusTitle.text = "下载中…";
				downloadStatusText.text = "正在验证，请稍候…";
				downloadStatusCancelBtn.SetActive (true);
				downloadStatusOkBtn.SetActive (false);
				break;
			case DownloadStatusEnum.Uncompressing:
				downloadStatusTitle.text = "下载中…";
				downloadStatusText.text = "正在解压，请稍候…";
				downloadStatusCancelBtn.SetActive (true);
				downloadStatusOkBtn.SetActive (false);
				break;
			case  DownloadStatusEnum.Success:
				downloadStatusTitle.text = "下载成功";
				downloadStatusText.text = "成功下载服务器存档。";
				downloadStatusCancelBtn.SetActive (false);
				downloadStatusOkBtn.SetActive (true);
				isStatusPanelDownload = false;
				break;
			// All four download failures share one message, so the panel does not tell a hash
			// mismatch, a rejected archive or a network error apart.
			case DownloadStatusEnum.Error_NetError:
			case DownloadStatusEnum.Map_Broken:
			case DownloadStatusEnum.Database_Error:
			case DownloadStatusEnum.Download_Cancel:
				downloadStatusTitle.text = "下载失败";
				downloadStatusText.text = "下载失败，请重新下载。";
				downloadStatusCancelBtn.SetActive (false);
				downloadStatusOkBtn.SetActive (true);
				isStatusPanelDownload = false;
				break;
			default:
				break;
			}
		}
	}


	/// <summary>
	/// Checks run in order: the upload cooldown in AccountModel, then that the worlds and
	/// characters folders exist, then that worlds has at least one subfolder. The Mines folder is
	/// not checked here, although CompressAllThread includes it.
	/// </summary>
	void UploadToCloud (GameObject uploadLocation)
	{
		if (!AccountModel.GetInstance ().IsCanUpLoad ()) {
			Notify.Notification ("距离上次上传30分钟才能再次上传", Color.red, 2);
		} else {
			string pathWorlds = Path.Combine (Application.persistentDataPath, "worlds");
			string pathCharacters = Path.Combine (Application.persistentDataPath, "characters");
			if (!Directory.Exists (pathWorlds) || !Directory.Exists (pathCharacters)) {
				Notify.Notification ("存档不存在", Color.red, 2);
			} else {
				string[] worldDirs = Directory.GetDirectories (pathWorlds);
				if (worldDirs.Length <= 0) {
					Notify.Notification ("存档不存在", Color.red, 2);
					uploadStatus = UploadStatusEnum.Error_CompressError;
				} else {
					notificationPanel.SetActive (true);
					uploadStatusPanel.SetActive (true);

					StatusPanelInitial ();
					StartCoroutine (UploadAll ());
				}
			}
		}
	}

	IEnumerator  UploadAll ()
	{
		this.isCompressComplete = false;
		// An error left by an earlier attempt must not stop this one before the worker starts.
		uploadStatus = UploadStatusEnum.Compressing;
		// Compression runs off the main thread so that frames, and with them Update's status text,
		// keep advancing while the archive is built.
		uploadThread = new Thread (new ThreadStart (CompressAllThread));
		uploadThread.Start ();
		// Polls once per frame. The loop ends only on completion or on Error_CompressError, which
		// makes the coroutine stop without sending anything.
		while (!this.isCompressComplete) {
			if (uploadStatus == UploadStatusEnum.Error_CompressError) {
				yield break;
			}
			yield return null;
		}
		uploadStatus = UploadStatusEnum.Uploading;
		string url = URLs.uploadToCloud + "?";
		url += "userId=" + LDUtil.UserID;
		url += "&uid=" + LDUtil.UID;
		url += "&md5=" + bytesmd5;
		url += "&protocal=234";
		url += "&ver=13.0.4";
		// DateTime.Now.Ticks counts 100-nanosecond intervals in local time. The same value goes
		// into date and into the sign input, which is UserID, UID and the ticks concatenated, so
		// both must use this one variable.
		long timeStamp = DateTime.Now.Ticks;
		url += "&date=" + timeStamp;
		url += "&sign=" + LDUtil.EncryptToSHA1 (LDUtil.UserID + LDUtil.UID + timeStamp);

		// zipByte goes as the request body, and the reply arrives in UploadAllResult.
		LoginView._inst.NetResquest (url, UploadAllResult, GameCommon.TIMEOUT, false, null, false, zipByte, false);
	}



	/// <summary>
	/// Only a result of "1" counts as success. It stores the upload time in AccountModel, shows it
	/// and enables downloading; any other result becomes Error_NetError. The temporary archives are
	/// deleted either way.
	/// </summary>
	void UploadAllResult (Dictionary<string, object> table)
	{
		if (table ["result"].ToString () == "1") {
			uploadStatus = UploadStatusEnum.Success;

			AccountModel.GetInstance ().SetUploadTime ();
			AccountModel.lastUpdateTime = System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss");
			LastUploadTime.text = AccountModel.lastUpdateTime;
			downloadBtn.SetActive (true);
		} else {
			uploadStatus = UploadStatusEnum.Error_NetError;
		}
		DeleteZip ();
	}

	/// <summary>
	/// Runs on the upload worker thread. It zips worlds, characters and Mines into upload.zip, then
	/// reads the archive back into memory and hashes it. Any exception in these steps sets
	/// Error_CompressError and returns before isCompressComplete is set, which is how UploadAll
	/// learns of the failure.
	/// </summary>
	void  CompressAllThread ()
	{
		uploadStatus = UploadStatusEnum.Compressing;
		isStatusPanelUpdate = true;
		List<string> filesToZip = new List<string> ();
		filesToZip.Add (Path.Combine (pathBasicStr, "worlds"));
		filesToZip.Add (Path.Combine (pathBasicStr, "characters"));
		filesToZip.Add (Path.Combine (pathBasicStr, "Mines"));
		try {
			Zipper.ZipFolders (Path.Combine (pathBasicStr, "upload.zip"), filesToZip);
			FileInfo uploadFile = new FileInfo (Path.Combine (pathBasicStr, "upload.zip"));
			zipByte = File.ReadAllBytes (Path.Combine (pathBasicStr, "upload.zip"));
			bytesmd5 = CharPrefs.GetMD5HashFromByte (zipByte);
		} catch (Exception) {
			uploadStatus = UploadStatusEnum.Error_CompressError;
			return;
		}
		this.isCompressComplete = true;
	}

	void DownloadStatusPanelInitial ()
	{
		downloadStatusTitle.text = "下载中…";
		downloadStatusText.text = "正在下载，请稍候…";
		downloadStatusCancelBtn.SetActive (true);
		downloadStatusOkBtn.SetActive (false);
	}

	/// <summary>
	/// Aborts whichever worker threads are still referenced, removes the temporary archives and
	/// hides the download and notification panels.
	/// </summary>
	void ShutdownThread ()
	{
		if (downloadThread != null) {
			downloadThread.Abort ();
			downloadThread = null;
		}
		if (uploadThread != null) {
			uploadThread.Abort ();
			uploadThread = null;
		}
		DeleteZip ();
		downloadStatusPanel.SetActive (false);
		notificationPanel.SetActive (false);
	}

	/// <summary>
	/// Only shows the confirmation panel; the transfer itself starts in DownloadFromCloud.
	/// </summary>
	void DownloadBtnClick ()
	{
		notificationPanel.SetActive (true);
		replaceLocalPanel.SetActive (true);

	}

	/// <summary>
	/// First of two requests: it asks the server for the archive's hash and download address, and
	/// the reply arrives in GetCloudUrlResult.
	/// </summary>
	void DownloadFromCloud ()
	{
		notificationPanel.SetActive (true);
		downloadStatusPanel.SetActive (true);

		DownloadStatusPanelInitial ();
		downloadStatusEnum = DownloadStatusEnum.Downloading;
		isStatusPanelDownload = true;
		string urlStr = URLs.DownloadFromCloudPath + "?";
		urlStr += "userId=" + LDUtil.UserID;
		urlStr += "&protocal=234";
		urlStr += "&ver=13.0.4";

		LoginView._inst.NetResquest (urlStr, GetCloudUrlResult, GameCommon.TIMEOUT, false, null, false, null, false);
	}

	/// <summary>
	/// On "1" it keeps object.md5 for later verification and fetches object.downloadURl. That
	/// second request passes true as its last argument, unlike the first, and its reply is read as
	/// raw bytes under "data" in DownloadAllResult.
	/// </summary>
	void GetCloudUrlResult (Dictionary<string, object> table)
	{
		if (table ["result"].ToString () == "1") {
			Dictionary<string, object> objectDic = table ["object"] as Dictionary<string, object>;
			bytesMD5Str = objectDic ["md5"].ToString ();
			string urlStr = objectDic ["downloadURl"].ToString ();
			LoginView._inst.NetResquest (urlStr, DownloadAllResult, GameCommon.TIMEOUT, false, null, false, null, true);
		} else {
			downloadStatusEnum = DownloadStatusEnum.Error_NetError;
		}
	}

	/// <summary>
	/// Writes the received bytes to download.zip, starts the restore worker and records the
	/// download time. If "data" is missing or not a byte array, the cast yields null and
	/// WriteAllBytes throws, which is reported as Error_NetError.
	/// </summary>
	void DownloadAllResult (Dictionary<string, object> table)
	{
		try {
			downloadZipBytes = table ["data"] as byte[];
			File.WriteAllBytes (downloadFilePath, downloadZipBytes);
			downloadThread = new Thread (new ThreadStart (DirDownloadAllFunc));
			downloadThread.Start ();
			AccountModel.GetInstance ().SetDownloadTime ();
		} catch (Exception) {
			downloadStatusEnum = DownloadStatusEnum.Error_NetError;
		}
	}

	/// <summary>
	/// Resolves each entry name against baseDir and rejects the archive if any entry lands outside
	/// it. The trailing separator keeps a sibling such as /data/app2 from matching /data/app.
	/// Example: with baseDir /data/app, the entry ../x resolves to /data/x, which fails the prefix
	/// test, so the method returns false. An empty baseDir means the current directory.
	/// </summary>
	private bool ZipEntriesStayInside (string zipPath, string baseDir)
	{
		string basePath = Path.GetFullPath (string.IsNullOrEmpty (baseDir) ? "." : baseDir)
			.TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		using (ZipFile zip = new ZipFile (zipPath)) {
			foreach (ZipEntry entry in zip) {
				string target = Path.GetFullPath (Path.Combine (basePath, entry.Name));
				if (!target.StartsWith (basePath, StringComparison.Ordinal)) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Runs on the download worker thread. Each existing save folder is moved into backup before
	/// unzipping, and moved records which ones were moved so that an exception restores exactly
	/// those.
	/// </summary>
	void DirDownloadAllFunc ()
	{
		List<string> moved = new List<string> ();
		try {
			File.WriteAllBytes (downloadFilePath, downloadZipBytes);
			downloadStatusEnum = DownloadStatusEnum.Verifying;
			// A hash mismatch stops the worker before any local folder is touched.
			if (bytesMD5Str != CharPrefs.GetMD5HashFromByte (downloadZipBytes)) {
				downloadStatusEnum = DownloadStatusEnum.Error_NetError;
				return;
			}
			downloadStatusEnum = DownloadStatusEnum.Uncompressing;
			// The entry check also runs before anything is moved, so a rejected archive leaves the
			// local saves as they were.
			if (!ZipEntriesStayInside (downloadFilePath, pathBasicStr)) {
				downloadStatusEnum = DownloadStatusEnum.Map_Broken;
				return;
			}
			DirectoryInfo dirbackup = new DirectoryInfo (Path.Combine (pathBasicStr, "backup"));
			if (!dirbackup.Exists) {
				dirbackup.Create ();
			}
			DirectoryInfo dirWorldInfo = new DirectoryInfo (Path.Combine (pathBasicStr, "worlds"));
			if (dirWorldInfo.Exists) {
				DirectoryInfo dirBackupWorld = new DirectoryInfo (Path.Combine (pathBasicStr, "backup/worlds"));
				// An older backup is removed first because Directory.Move throws when the
				// destination already exists.
				if (dirBackupWorld.Exists) {
					dirBackupWorld.Delete (true);
				}
				Directory.Move (Path.Combine (pathBasicStr, "worlds"), Path.Combine (pathBasicStr, "backup/worlds")); 
				moved.Add ("worlds");
			}
			DirectoryInfo dirCharacters = new DirectoryInfo (Path.Combine (pathBasicStr, "characters"));
			if (dirCharacters.Exists) {
				DirectoryInfo dirBackupcharacter = new DirectoryInfo (Path.Combine (pathBasicStr, "backup/characters"));
				if (dirBackupcharacter.Exists) {
					dirBackupcharacter.Delete (true);
				}
				Directory.Move (Path.Combine (pathBasicStr, "characters"), Path.Combine (pathBasicStr, "backup/characters"));
				moved.Add ("characters");
			}
			DirectoryInfo dirMines = new DirectoryInfo (Path.Combine (pathBasicStr, "Mines"));
			if (dirMines.Exists) {
				DirectoryInfo dirBackupMines = new DirectoryInfo (Path.Combine (pathBasicStr, "backup/Mines"));
				if (dirBackupMines.Exists) {
					dirBackupMines.Delete (true);
				}
				Directory.Move (Path.Combine (pathBasicStr, "Mines"), Path.Combine (pathBasicStr, "backup/Mines"));
				moved.Add ("Mines");
			}

			DirectoryInfo newDirInfo = new DirectoryInfo (pathBasicStr);
			if (!newDirInfo.Exists) {
				newDirInfo.Create ();
			}

			UserDataPrefs.ReleaseInstance ();

			// When unzipping reports failure, all three backup folders are moved back, not only
			// those listed in moved, and the state becomes Map_Broken.
			if (!Zipper.UnzipFolder (downloadFilePath, pathBasicStr)) {
				IOUtils.moveFolder (Path.Combine (pathBasicStr, "backup/characters"), Path.Combine (pathBasicStr, "characters"));
				IOUtils.moveFolder (Path.Combine (pathBasicStr, "backup/worlds"), Path.Combine (pathBasicStr, "worlds"));
				IOUtils.moveFolder (Path.Combine (pathBasicStr, "backup/Mines"), Path.Combine (pathBasicStr, "Mines"));
				downloadStatusEnum = DownloadStatusEnum.Map_Broken;
			} else {
                downloadStatusEnum = DownloadStatusEnum.Success;
                DeleteZip ();
                // Raises a flag in AccountSystem marking that user data must be reloaded after the
                // restore.
                AccountSystem.needReloadUserData = true;
				Debug.Log ("=======================download success");
			}
		} catch (Exception e) {
			
			Debug.LogException (e);
			// The folders already moved into backup go back, as when unzipping fails.
			foreach (string folder in moved) {
				IOUtils.moveFolder (Path.Combine (pathBasicStr, "backup/" + folder), Path.Combine (pathBasicStr, folder));
			}
			downloadStatusEnum = DownloadStatusEnum.Error_NetError;
		}
	}
}

/*
 * Saves the player's data, then uploads the profile through AccountSystem and shows its progress
 * in a notification panel. During the upload the exit and close controls are hidden. uploadSuccess
 * and cancelUpload bring them back once the user dismisses the panel.
 */
using Syravia.GameEvent;
using System.Collections;
using UnityEngine;

public class UploadProfileInGame : MonoBehaviour
{
	public GameObject notifacationLable;
	public UILabel notiTitle;
	public UILabel notiText;
	public GameObject okButton;
	public GameObject cancelButton;
	public GameObject exitPanel;
	public GameObject closeButton;
	public Inventory inventory = null;
	

	public void OnEnable ()
	{
		notifacationLable.SetActive (false);
	}

	public void Upload ()
	{
		// Every component under the object tagged Player receives SaveCharacterData before the
		// upload is requested; this throws if no such object exists.
		GameObject.FindWithTag ("Player").BroadcastMessage ("SaveCharacterData");

		exitPanel.SetActive (false);
		closeButton.SetActive (false);
		cancelButton.SetActive (false);
		okButton.SetActive (false);

		StartCoroutine (DelayUpload ());
	}

	public IEnumerator DelayUpload ()
	{
		yield return new WaitForSeconds (0.5f);
		AccountSystem.GetInstance ().uploadProfile (UpdateUploadStatus);
	}

	/// <summary>
	/// Callback handed to uploadProfile. Start opens the panel with a cancel button. Success and
	/// Error_CompressError swap it for OK, while the other states only change the text.
	/// </summary>
	public void UpdateUploadStatus (UploadStatusEnum status)
	{
		switch (status) {
		case UploadStatusEnum.Start:
			notifacationLable.SetActive (true);
			cancelButton.SetActive (true);
			break;
		case UploadStatusEnum.Compressing:
			notiText.text = "Compressing...";
			break;
		case UploadStatusEnum.Uploading:
			notiText.text = "Uploading...";
			break;
		case UploadStatusEnum.Verifying:
			notiText.text = "Verifying...";
			break;
		case UploadStatusEnum.Success:
			notiText.text = "Upload Success";
			okButton.SetActive (true);
			cancelButton.SetActive (false);
			break;
		// Buttons are left as they are here, so the cancel button shown at Start stays the way out
		// after a network error.
		case UploadStatusEnum.Error_NetError:
			notiText.text = "Network connection exception, please try again later";
			break;
		case UploadStatusEnum.Error_CompressError:
			notiText.text = "压缩文件出现错误，请稍候重试。";
			okButton.SetActive (true);
			cancelButton.SetActive (false);
			break;
		}
	}

	public void uploadSuccess ()
	{
		notifacationLable.SetActive (false);
		okButton.SetActive (false);
		cancelButton.SetActive (false);
		exitPanel.SetActive (true);
		closeButton.SetActive (true);
	}

	public void cancelUpload ()
	{
		// Calls CancelInvoke on the AccountSystem instance before restoring the exit controls, as
		// uploadSuccess does.
		AccountSystem.GetInstance ().CancelInvoke ();
		notifacationLable.SetActive (false);
		okButton.SetActive (false);
		cancelButton.SetActive (false);
		exitPanel.SetActive (true);
		closeButton.SetActive (true);
	}
}

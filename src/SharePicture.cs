using UnityEngine;

/// <summary>
/// The link printed as a QR code on shared screenshots: the game's download page, told which
/// channel the player came from.
/// </summary>
public class SharePicture : MonoBehaviour
{
    /// <summary>
    /// The download page; empty when this build has none, and then nothing is shared.
    /// </summary>
    public string downloadURL = string.Empty;

    public string GetURLByQD()
    {
        if (string.IsNullOrEmpty(downloadURL))
        {
            return string.Empty;
        }
        return downloadURL + (downloadURL.Contains("?") ? "&" : "?") + "qd=" + (int)GameCommon.curQDType;
    }
}

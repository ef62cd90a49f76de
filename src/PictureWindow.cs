using UnityEngine;

/// <summary>
/// Shows a screenshot just taken and where it was saved. Sharing is offered when the window
/// carries a SharePicture with a download link for the channel.
/// </summary>
public class PictureWindow : MonoBehaviour
{
    public UITexture picture;
    public UILabel pathLabel;

    public bool isCanShare()
    {
        return GetComponent<SharePicture>() != null;
    }

    public bool isCanShareURL()
    {
        SharePicture share = GetComponent<SharePicture>();
        return share != null && !string.IsNullOrEmpty(share.GetURLByQD());
    }

    public void Show(Texture2D screenShot, string savedAt)
    {
        if (picture != null)
        {
            picture.mainTexture = screenShot;
        }
        if (pathLabel != null)
        {
            pathLabel.text = string.Format(T.UI("Picture saved to {0}"), savedAt);
        }
        gameObject.SetActive(true);
    }
}

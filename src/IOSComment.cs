/*
 * Sets the IsIOSComment pref to 1, calls the SDK's iOS evaluation, then returns to game mode.
 */
using UnityEngine;

public class IOSComment : MonoBehaviour
{
    public void ToComment()
    {
        PlayerPrefs.SetInt("IsIOSComment", 1);
        SDKService.Instance.IOSEvalution();
        Inventory.Instance.GameMode();
    }
}

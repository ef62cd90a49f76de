// Stand-in for the Moga game controller plugin's manager component. No controller is connected here: version stays
// 0 and a button counts as released only in the frame the controller reports its release.
using System.Collections.Generic;
using UnityEngine;

public partial class MogaManager : MonoBehaviour
{
    /// <summary>The connected controller's model; 0 with none connected.</summary>
    public int version;

    readonly HashSet<int> released = new HashSet<int>();
    int releasedFrame = -1;

    /// <summary>Whether the button with this key code was released this frame.</summary>
    public bool GetButtonUp(int keyCode)
    {
        return releasedFrame == Time.frameCount && released.Contains(keyCode);
    }

    /// <summary>The controller's report that a button was let go; it counts for the current frame.</summary>
    public void OnButtonReleased(int keyCode)
    {
        if (releasedFrame != Time.frameCount)
        {
            released.Clear();
            releasedFrame = Time.frameCount;
        }
        released.Add(keyCode);
    }
}

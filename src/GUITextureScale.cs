using UnityEngine;

/// <summary>
/// Keeps a full-screen GUITexture (a logo over the fade) square whatever the screen's aspect,
/// by matching its width to its height in screen units.
/// </summary>
public class GUITextureScale : MonoBehaviour
{
    void Update()
    {
        Vector3 scale = transform.localScale;
        scale.x = scale.y * Screen.height / Screen.width;
        transform.localScale = scale;
    }
}

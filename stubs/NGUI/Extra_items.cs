// Stand-in for NGUI, continued: the members the items area (slots, cursor, timed fill) calls.
using UnityEngine;

public partial class UIPanel : MonoBehaviour
{
}

public static partial class UICamera
{
    /// <summary>The object with the keyboard or controller focus.</summary>
    public static GameObject selectedObject;

    /// <summary>The object under the pointer.</summary>
    public static GameObject hoveredObject;
}

public partial class UISprite
{
    [SerializeField] float mFillAmount = 1f;

    /// <summary>The drawn part of a filled sprite, from 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

// Stand-in for NGUI 2.x's UICamera: the component on the UI camera, and the static state of the touch being
// handled (which touch, what it pressed, the selected object). A touch comes in through Notify.
using System.Collections.Generic;
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
    /// <summary>One mouse button or finger: the object under it and the object it pressed (null once released).</summary>
    public class MouseOrTouch
    {
        public GameObject current;
        public GameObject pressed;
    }

    static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();
    static readonly List<GameObject> highlighted = new List<GameObject>();
    static GameObject mSelected;

    /// <summary>Which touch the next event comes from: -1 left mouse, -2 right, -3 middle, 0 and up fingers.</summary>
    public static int currentTouchID = -1;

    /// <summary>The touch whose event is being handled; null outside an event.</summary>
    public static MouseOrTouch currentTouch;

    public static Camera currentCamera;

    /// <summary>The object under the pointer.</summary>
    public static GameObject hoveredObject;

    /// <summary>Where the last touch landed, in screen pixels.</summary>
    public static Vector2 lastTouchPosition;

    /// <summary>Receives the events that hit no object.</summary>
    public static GameObject fallThrough;

    /// <summary>Cleared while a press must not pick items up.</summary>
    public static bool canDragItem = true;

    /// <summary>Changing it tells the old object OnSelect(false) and the new one OnSelect(true).</summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends an event to an object as a touch does (OnPress, OnClick, OnSubmit...), as the touch currentTouchID.
    /// A press selects the object; the touch holds it as pressed until its release. The touch does not reach an
    /// object whose UI camera is disabled.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null) return;
        UICamera cam = go.GetComponentInParent<UICamera>();
        if (cam != null && !cam.enabled) return;
        MouseOrTouch touch;
        if (!touches.TryGetValue(currentTouchID, out touch))
        {
            touch = new MouseOrTouch();
            touches[currentTouchID] = touch;
        }
        bool press = funcName == "OnPress" && obj is bool;
        if (press && (bool)obj)
        {
            touch.current = go;
            touch.pressed = go;
            selectedObject = go;
        }
        MouseOrTouch previous = currentTouch;
        currentTouch = touch;
        try
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            currentTouch = previous;
        }
        if (press && !(bool)obj) touch.pressed = null;
    }

    /// <summary>Shows an object as hovered (OnHover true) or not, as a controller cursor on it does.</summary>
    public static void Highlight(GameObject go, bool highlight)
    {
        if (go == null) return;
        if (highlight)
        {
            if (!highlighted.Contains(go)) highlighted.Add(go);
        }
        else highlighted.Remove(go);
        go.SendMessage("OnHover", highlight, SendMessageOptions.DontRequireReceiver);
    }

    public static void ClearHighlights()
    {
        GameObject[] list = highlighted.ToArray();
        highlighted.Clear();
        foreach (GameObject go in list)
            if (go != null) go.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
    }
}

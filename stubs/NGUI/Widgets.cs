// Stand-in for the NGUI 2.x widgets the game uses: each keeps its state; nothing is drawn.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public void MarkAsChanged()
    {
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public partial class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;
    [SerializeField] int mLineWidth;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public UIFont font
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public int lineWidth
    {
        get { return mLineWidth; }
        set { mLineWidth = value; }
    }
}

public partial class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

/// <summary>Glyphs are taken as half the font size wide (a whole size for CJK), so wrapping follows the text's length.</summary>
public partial class UIFont : MonoBehaviour
{
    public int size = 20;

    float Width(char c)
    {
        return c > 0x2E80 ? size : size * 0.5f;
    }

    /// <summary>Breaks text into lines no wider than maxWidth; maxLineCount above zero keeps only that many lines.</summary>
    public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding)
    {
        List<string> lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            StringBuilder line = new StringBuilder();
            float width = 0f;
            foreach (string word in paragraph.Split(' '))
            {
                float w = 0f;
                foreach (char c in word) w += Width(c);
                float space = line.Length > 0 ? Width(' ') : 0f;
                if (maxWidth > 0f && line.Length > 0 && width + space + w > maxWidth)
                {
                    lines.Add(line.ToString());
                    line.Length = 0;
                    width = 0f;
                    space = 0f;
                }
                if (space > 0f) line.Append(' ');
                line.Append(word);
                width += space + w;
            }
            lines.Add(line.ToString());
        }
        if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
        return string.Join("\n", lines.ToArray());
    }
}

public partial class UIDraggablePanel : MonoBehaviour
{
    /// <summary>Lays the panel's contents out again; public so a caller can redo it.</summary>
    public void Start()
    {
    }
}

public partial class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    [SerializeField] float rawValue = 1f;

    /// <summary>A change is reported to eventReceiver's functionName.</summary>
    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == rawValue) return;
            rawValue = v;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public partial class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    [SerializeField] bool mChecked;

    /// <summary>A change is reported to onStateChange and to eventReceiver's functionName.</summary>
    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}

public partial class UIButton : MonoBehaviour
{
}

public partial class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow;

    /// <summary>Places the active children in rows of cells, in the order they stand under the grid.</summary>
    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
            i++;
        }
    }

    void LateUpdate()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }
}

public static partial class NGUITools
{
    public static bool mute;
}

public static partial class UICamera
{
    /// <summary>Sends an event to an object as a touch does (OnPress, OnClick, OnSubmit...).</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>A text field: typed text is kept in text (and shown on its label); a submit is sent to eventReceiver's functionName.</summary>
public partial class UIInput : MonoBehaviour
{
    public UILabel label;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (label != null) label.text = mText;
        }
    }

    public void Submit()
    {
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
    }
}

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
    public Color effectColor = Color.black;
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
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled
    }

    [SerializeField] string mSpriteName = "";
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public virtual Type type
    {
        get { return mType; }
        set { mType = value; }
    }

    /// <summary>How much of a filled sprite shows, from 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

/// <summary>A sprite drawn as nine slices; it keeps the same state as any sprite.</summary>
public partial class UISlicedSprite : UISprite
{
    public override Type type
    {
        get { return Type.Sliced; }
    }
}

/// <summary>A set of sprites in one texture; sprites name the atlas they come from. The art is not here.</summary>
public partial class UIAtlas : MonoBehaviour
{
}

/// <summary>Holds the widgets under it; nothing is drawn.</summary>
public partial class UIPanel : MonoBehaviour
{
}

/// <summary>Glyphs are taken as half the font size wide (a whole size for CJK), so wrapping follows the text's length.</summary>
public partial class UIFont : MonoBehaviour
{
    public int size = 20;

    public enum SymbolStyle
    {
        None,
        Uncolored,
        Colored
    }

    float Width(char c)
    {
        return c > 0x2E80 ? size : size * 0.5f;
    }

    /// <summary>
    /// The printed text's width (its widest line) and height (its line count) in units of the font size, as a
    /// label scaled to the font size shows it; with encoding, colour tags ([FF0000], [-]) take no room.
    /// </summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        if (encoding) text = StripColors(text);
        float widest = 0f;
        string[] lines = text.Split('\n');
        foreach (string line in lines)
        {
            float w = 0f;
            foreach (char c in line) w += Width(c);
            if (w > widest) widest = w;
        }
        return new Vector2(size > 0 ? widest / size : 0f, lines.Length);
    }

    static string StripColors(string text)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            int skip = ColorTagLength(text, i);
            if (skip > 0) i += skip - 1;
            else sb.Append(text[i]);
        }
        return sb.ToString();
    }

    /// <summary>The length of a colour tag at i ("[-]" or "[RRGGBB]"), or 0.</summary>
    static int ColorTagLength(string text, int i)
    {
        if (text[i] != '[') return 0;
        if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') return 3;
        if (i + 7 < text.Length && text[i + 7] == ']')
        {
            for (int k = 1; k < 7; k++)
                if (!System.Uri.IsHexDigit(text[i + k])) return 0;
            return 8;
        }
        return 0;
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

/// <summary>A press or drag sets the value from the touch's place along the foreground: 0 at its start, 1 at its full size.</summary>
public partial class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public Transform foreground;
    /// <summary>The foreground's length at value 1.</summary>
    public Vector2 fullSize = Vector2.zero;
    [SerializeField] float rawValue = 1f;

    void OnPress(bool pressed)
    {
        if (pressed) UpdateDrag();
    }

    void OnDrag(Vector2 delta)
    {
        UpdateDrag();
    }

    void UpdateDrag()
    {
        if (foreground == null || fullSize.x == 0f) return;
        // The touch in the slider's space; NGUI's root lays the screen out in pixels around its centre.
        Vector2 p = UICamera.lastTouchPosition;
        Vector3 touch = transform.InverseTransformPoint(transform.root.TransformPoint(new Vector3(p.x - Screen.width * 0.5f, p.y - Screen.height * 0.5f, 0f)));
        sliderValue = (touch.x - foreground.localPosition.x) / fullSize.x;
    }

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

    public void OnClick()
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

/// <summary>A text field: typed text is kept in text (and shown on its label); a submit is sent to eventReceiver's functionName.</summary>
public partial class UIInput : MonoBehaviour
{
    /// <summary>The input that last took the focus.</summary>
    public static UIInput current;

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

    /// <summary>Whether the input has the focus (it is the selected object).</summary>
    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
        }
    }

    void OnSelect(bool isSelected)
    {
        if (isSelected) current = this;
    }

    public void Submit()
    {
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
    }
}

// Stand-in for the NGUI 2.x members the chat window uses: UITextList (a label showing the latest entries of a
// list, scrolled by drags), drag events through UIEventListener, and stripping colour symbols from text.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>Keeps up to maxEntries lines, the newest last, and shows them on textLabel; scrolling up hides the newest lines.</summary>
public partial class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int maxEntries = 50;

    readonly List<string> paragraphs = new List<string>();
    float scroll;

    public void Add(string text)
    {
        paragraphs.Add(text);
        while (paragraphs.Count > maxEntries) paragraphs.RemoveAt(0);
        UpdateVisibleText();
    }

    /// <summary>Scrolls by a number of lines, a positive value towards older lines.</summary>
    public void OnScroll(float val)
    {
        scroll = Mathf.Clamp(scroll + val, 0f, Mathf.Max(0, paragraphs.Count - 1));
        UpdateVisibleText();
    }

    void UpdateVisibleText()
    {
        if (textLabel == null) return;
        int last = paragraphs.Count - Mathf.FloorToInt(scroll);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < last; i++)
        {
            if (i > 0) sb.Append('\n');
            sb.Append(paragraphs[i]);
        }
        textLabel.text = sb.ToString();
    }
}

public partial class UIEventListener
{
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VectorDelegate onDrag;

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }
}

public static partial class NGUITools
{
    /// <summary>The text without NGUI's colour symbols ("[RRGGBB]" and "[-]").</summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
                {
                    i += 2;
                    continue;
                }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
                {
                    i += 7;
                    continue;
                }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string text, int start, int count)
    {
        for (int i = start; i < start + count; i++)
            if (System.Uri.IsHexDigit(text[i]) == false) return false;
        return true;
    }
}

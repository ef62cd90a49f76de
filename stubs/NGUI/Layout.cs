// Stand-in for NGUI 2.x's UITable: lays its children out in rows and columns by the room their widgets take.
using System.Collections.Generic;
using UnityEngine;

public partial class UITable : MonoBehaviour
{
    /// <summary>Children per row; 0 puts them all in one row.</summary>
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    /// <summary>
    /// Places the active children, in the order they stand, left to right and then downwards. Each column is as
    /// wide as its widest child and each row as tall as its tallest, plus padding on every side.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) children.Add(child);

        int cols = columns > 0 ? columns : children.Count;
        Bounds[] bounds = new Bounds[children.Count];
        List<float> widths = new List<float>();
        List<float> heights = new List<float>();
        for (int i = 0; i < children.Count; i++)
        {
            bounds[i] = WidgetBounds(children[i]);
            int c = i % cols;
            int r = i / cols;
            while (widths.Count <= c) widths.Add(0f);
            while (heights.Count <= r) heights.Add(0f);
            widths[c] = Mathf.Max(widths[c], bounds[i].size.x);
            heights[r] = Mathf.Max(heights[r], bounds[i].size.y);
        }

        float y = 0f;
        for (int r = 0; r < heights.Count; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols; c++)
            {
                int i = r * cols + c;
                if (i >= children.Count) break;
                Vector3 pos = children[i].localPosition;
                pos.x = x + padding.x - bounds[i].min.x;
                pos.y = y - padding.y - bounds[i].max.y;
                children[i].localPosition = pos;
                x += widths[c] + padding.x * 2f;
            }
            y -= heights[r] + padding.y * 2f;
        }
    }

    /// <summary>The box the child's widgets cover, in the child's own units scaled by its scale.</summary>
    static Bounds WidgetBounds(Transform child)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child);
        Bounds scaled = new Bounds(Vector3.Scale(b.min, child.localScale), Vector3.zero);
        scaled.Encapsulate(Vector3.Scale(b.max, child.localScale));
        return scaled;
    }

    void LateUpdate()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }
}

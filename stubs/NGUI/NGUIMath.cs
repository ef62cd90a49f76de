// Stand-in for NGUI 2.x's NGUIMath: the box that the widgets under a transform cover.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>The box that the widgets under trans cover, in trans's own units (a widget's scale is its size).</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        bool any = false;
        Bounds b = new Bounds();
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            for (int k = 0; k < 4; k++)
            {
                Vector3 corner = new Vector3((k & 1) == 0 ? -0.5f : 0.5f, (k & 2) == 0 ? -0.5f : 0.5f, 0f);
                Vector3 p = trans.InverseTransformPoint(w.transform.TransformPoint(corner));
                if (!any)
                {
                    b = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}

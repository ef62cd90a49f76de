// Stand-in for NGUI's scale and alpha tweens, as the daily-gift cells play them.
using UnityEngine;

/// <summary>Scales its object from one scale to another over the tween.</summary>
public partial class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f, bool isFinished)
    {
        transform.localScale = from * (1f - f) + to * f;
    }
}

/// <summary>Fades the alpha of the widget on its object from one value to another over the tween.</summary>
public partial class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = from * (1f - f) + to * f;
    }
}

/// <summary>
/// The drag amount of a scrolled panel (0 at the start of its contents, 1 at the end): there is no layout here, so
/// the amount set is where the panel stands, and it can move towards whichever end it is not at.
/// </summary>
public partial class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;
    Vector2 dragAmount;

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
    }

    public bool shouldMoveLeft()
    {
        return dragAmount.x > 0f;
    }

    public bool shouldMoveRight()
    {
        return dragAmount.x < 1f;
    }
}

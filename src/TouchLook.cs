using UnityEngine;

/// <summary>
/// Looks around by dragging on the screen: sits on the touch area, which NGUI sends the drags to.
/// </summary>
public class TouchLook : LookRotation
{
    public LookSmoother smoother = new LookSmoother(1f);
    /// <summary>Degrees turned per pixel dragged, before the smoother's sensitivity.</summary>
    public float degreesPerPixel = 0.2f;

    private Vector2 dragged;

    void OnDrag(Vector2 delta)
    {
        dragged += delta;
    }

    void OnDisable()
    {
        dragged = Vector2.zero;
    }

    protected override Vector2 ReadTurn()
    {
        Vector2 turn = dragged * degreesPerPixel;
        dragged = Vector2.zero;
        return smoother.Smooth(turn);
    }
}

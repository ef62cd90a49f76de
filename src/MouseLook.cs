using UnityEngine;

/// <summary>
/// Looks around with the mouse.
/// </summary>
public class MouseLook : LookRotation
{
    public LookSmoother smoother = new LookSmoother(15f);

    protected override Vector2 ReadTurn()
    {
        return smoother.Smooth(new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")));
    }
}

using UnityEngine;

/// <summary>
/// Looks around with the right stick of a game controller.
/// </summary>
public class ControllerLook : LookRotation
{
    public string axisX = "Right Stick X";
    public string axisY = "Right Stick Y";
    /// <summary>Degrees per second at full stick.</summary>
    public float turnSpeed = 120f;
    /// <summary>Stick values smaller than this are treated as centred.</summary>
    public float deadZone = 0.15f;

    protected override Vector2 ReadTurn()
    {
        Vector2 stick = new Vector2(Input.GetAxis(axisX), Input.GetAxis(axisY));
        if (stick.magnitude < deadZone)
            return Vector2.zero;
        return stick * (turnSpeed * Time.deltaTime);
    }
}

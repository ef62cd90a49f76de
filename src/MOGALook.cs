using UnityEngine;

/// <summary>
/// Looks around with the right stick of a MOGA pad.
/// </summary>
public class MOGALook : LookRotation
{
    public LookSmoother smoother = new LookSmoother(1f);
    public string axisX = "MOGA Right X";
    public string axisY = "MOGA Right Y";
    /// <summary>Degrees per second at full stick.</summary>
    public float turnSpeed = 120f;

    protected override Vector2 ReadTurn()
    {
        Vector2 stick = new Vector2(Input.GetAxis(axisX), Input.GetAxis(axisY));
        return smoother.Smooth(stick * (turnSpeed * Time.deltaTime));
    }
}

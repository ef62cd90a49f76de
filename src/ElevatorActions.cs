using UnityEngine;

/// <summary>
/// An elevator button (up or down): while it is held, the player rises or sinks.
/// </summary>
public class ElevatorActions : MonoBehaviour
{
    public CharacterMotor motor;
    /// <summary>1 for the up button, -1 for the down button.</summary>
    public int direction = 1;

    void OnPress(bool pressed)
    {
        motor.SetInputElevate(pressed ? direction : 0);
    }

    void OnDisable()
    {
        if (motor != null)
            motor.SetInputElevate(0);
    }
}

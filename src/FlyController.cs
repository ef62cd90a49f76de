using UnityEngine;

/// <summary>
/// Switches the player between walking and flying (the Fly button); the elevator buttons that
/// lift and lower the player show only while flying.
/// </summary>
public class FlyController : MonoBehaviour
{
    public CharacterMotor motor;
    public GameObject elevatorButtons;

    public void ToggleFly()
    {
        motor.flying = !motor.flying;
        // Taking off or landing starts from rest, so a fall in progress does not carry on.
        motor.movement.velocity = Vector3.zero;
        if (!motor.flying)
            motor.SetInputElevate(0);
        if (elevatorButtons != null)
            elevatorButtons.SetActive(motor.flying);
    }
}

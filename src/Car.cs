using UnityEngine;

/// <summary>
/// A car the player rides: its CarMotor drives it while it is mounted and drivable.
/// </summary>
public class Car : PlayerMounted
{
    /// <summary>Cleared to keep a mounted car parked.</summary>
    public bool canDrive = true;
}

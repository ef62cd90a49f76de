using UnityEngine;

/// <summary>
/// A boat the player rides: its BoatMotor drives it while it is mounted and in water.
/// </summary>
public class Boat : PlayerMounted
{
}

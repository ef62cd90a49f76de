using UnityEngine;

/// <summary>
/// Antialiasing done as a post effect on the camera. Nothing is drawn here, so only its on/off state
/// (GameSettings "Antialias") is kept.
/// </summary>
public class AntialiasingAsPostEffect : MonoBehaviour
{
}

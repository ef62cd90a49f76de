using UnityEngine;

/// <summary>
/// Camera effect that corrects the pixel seams between terrain blocks. Nothing is drawn here, so only
/// its on/off state (GameSettings "PixelCorrection") is kept.
/// </summary>
public class RepairVoxelTerrainRT : MonoBehaviour
{
}

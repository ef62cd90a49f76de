// Stand-in for the NGUI members the minimap's panel placement uses.
using UnityEngine;

public partial class UIPanel
{
    /// <summary>Takes a world point into the panel's space.</summary>
    public Matrix4x4 worldToLocal
    {
        get { return transform.worldToLocalMatrix; }
    }
}

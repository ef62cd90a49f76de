// Stand-in for the NGUI 2.x members the play scene's classes use: TweenRotation turns its object between two angles.
using UnityEngine;

public partial class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f);
    }
}

using UnityEngine;

/// <summary>
/// Base of the look scripts (mouse, touch drag, MOGA pad, game controller): turns the target
/// around Y and/or tilts it around X by each frame's turn from the script's own input, with
/// optional inverted Y and a sway of the held tools.
/// </summary>
public abstract class LookRotation : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY,
        MouseX,
        MouseY
    }

    public RotationAxes axes = RotationAxes.MouseXAndY;
    /// <summary>The transform turned; this object's when unset.</summary>
    public Transform target;
    public float minimumY = -80f;
    public float maximumY = 80f;
    /// <summary>1, or -1 when the Y axis is inverted in the settings.</summary>
    public int yfactor = 1;
    public bool toolsEffect = true;
    public Transform tools;
    /// <summary>Degrees of tool sway per degree turned this frame.</summary>
    public float toolsSway = 0.5f;
    public float maxSway = 10f;

    private float rotationY;

    /// <summary>The turn for this frame in degrees: x around Y, y around X.</summary>
    protected abstract Vector2 ReadTurn();

    protected virtual void Start()
    {
        if (target == null)
            target = transform;
        float pitch = target.localEulerAngles.x;
        rotationY = -(pitch > 180f ? pitch - 360f : pitch);
    }

    void Update()
    {
        Vector2 turn = ReadTurn();
        turn.y *= yfactor;

        if (axes == RotationAxes.MouseX)
        {
            target.Rotate(0f, turn.x, 0f);
        }
        else
        {
            rotationY = Mathf.Clamp(rotationY + turn.y, minimumY, maximumY);
            float yaw = axes == RotationAxes.MouseY ? target.localEulerAngles.y : target.localEulerAngles.y + turn.x;
            target.localEulerAngles = new Vector3(-rotationY, yaw, 0f);
        }

        if (toolsEffect && tools != null)
        {
            // The tools lag behind the turn, leaning against it.
            float swayX = Mathf.Clamp(turn.y * toolsSway, -maxSway, maxSway);
            float swayY = Mathf.Clamp(-turn.x * toolsSway, -maxSway, maxSway);
            tools.localRotation = Quaternion.Euler(swayX, swayY, 0f);
        }
    }
}

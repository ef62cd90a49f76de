using UnityEngine;

/// <summary>
/// A button of the move cross (forward, back, left or right): while it is held, the touch controls
/// walk the player its way.
/// </summary>
public class CrossButton : MonoBehaviour
{
    public TouchControl control;
    /// <summary>x sideways, y forward.</summary>
    public Vector2 direction;

    void OnPress(bool pressed)
    {
        control.SetCrossInput(pressed ? direction : Vector2.zero);
    }

    void OnDisable()
    {
        if (control != null)
            control.SetCrossInput(Vector2.zero);
    }
}

using UnityEngine;

/// <summary>
/// The motor of mobs and pets: moves as the player's motor does and turns the body to face the
/// way it walks.
/// </summary>
public class AICharacterMotor : CharacterMotor
{
    /// <summary>Degrees per second.</summary>
    public float rotationSpeed = 360f;

    protected override void UpdateFunction(float dt)
    {
        base.UpdateFunction(dt);

        Vector3 direction = inputMoveDirection;
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
            return;

        float wanted = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        float delta = Mathf.Repeat(wanted - transform.eulerAngles.y + 180f, 360f) - 180f;
        float step = rotationSpeed * dt;
        transform.Rotate(0f, Mathf.Clamp(delta, -step, step), 0f);
    }
}

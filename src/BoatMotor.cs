/*
 * Steers a mounted boat through CharacterMotor: sideways input turns it and forward input pushes
 * it along its facing, but only while swimming. Otherwise its input is zeroed, and it destroys
 * itself when its terrain chunk is dropped.
 */
using UnityEngine;
using Syravia.Terrain.chunk;
using Syravia.Terrain;

[AddComponentMenu("Character/Car Motor")]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(TerrainCharacterController))]
public class BoatMotor : CharacterMotor
{
    public Boat boat;
    public float rotationSpeed = 50.0f;

    public override void SetInputMoveDirection(int input, Vector3 direction)
    {
        if (swimming.swimming && boat.mounted)
        {
            // Example: direction.x = 1 at rotationSpeed 50 over a 0.02 s frame turns the boat 1
            // degree.
            float delta = direction.x * rotationSpeed * Time.deltaTime;
            transform.Rotate(0, delta, 0);

            base.SetInputMoveDirection(input, transform.forward * direction.z);
        }
        else
            base.SetInputMoveDirection(input, Vector3.zero);
    }

    protected override void UpdateFunction(float DT)
    {
        base.UpdateFunction(DT);
        if (!boat.mounted)
            base.SetInputMoveDirection(0, Vector3.zero);
    }
    
    public void OnChunkDropped(Chunk chunk)
    {
        Vector3 pos = transform.position;
        Syravia.MathLib.Vector3i ipos = new Syravia.MathLib.Vector3i(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y), Mathf.FloorToInt(pos.z));
        // Shifting by Chunk.LogSize turns the floored world position into chunk coordinates,
        // comparable with the dropped chunk's origin shifted the same way.
        ipos = ipos.ShiftRight(Chunk.LogSize);

        Syravia.MathLib.Vector3i dropPos = chunk.Origin.ShiftRight(Chunk.LogSize);
        if (ipos == dropPos)
            Destroy(gameObject);
    }
    public override void SetInputJump(bool jumping)
    {}
}

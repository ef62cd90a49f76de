/*
 * Steers a car through CharacterMotor: sideways input rotates it at rotationSpeed degrees per
 * second, and forward input moves it along its new facing. This happens only while canDrive and
 * mounted are both true; otherwise the input is zeroed. Jumping is ignored, and the car destroys
 * itself when its chunk is dropped.
 */
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using UnityEngine;

[AddComponentMenu("Character/Car Motor")]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(TerrainCharacterController))]
public class CarMotor : CharacterMotor
{
    public Car car;
    /// <summary>
    /// The speed when turning in degrees/second.
    /// </summary>
    public float rotationSpeed = 50.0f;

    
    public override void SetInputMoveDirection(int input, Vector3 direction)
    {
        if (car.canDrive && car.mounted)
        {
            float delta = direction.x * rotationSpeed * Time.deltaTime;
            transform.Rotate(0, delta, 0);

            // Only the z component produces motion, and it follows transform.forward after this
            // frame's turn.
            base.SetInputMoveDirection(input, transform.forward * direction.z);
        }
        else
            base.SetInputMoveDirection(input, Vector3.zero);
    }

    public override void SetInputJump(bool jumping)
    {
    }

    protected override void UpdateFunction(float DT)
    {
        base.UpdateFunction(DT);
        // Runs after the base update, so a car that stops being drivable or mounted halts even
        // without new input.
        if (!car.canDrive || !car.mounted)
            base.SetInputMoveDirection(0, Vector3.zero);
    }
    
    public void OnChunkDropped(Chunk chunk)
    {
        Vector3 pos = transform.position;
        Syravia.MathLib.Vector3i ipos = new Syravia.MathLib.Vector3i(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y), Mathf.FloorToInt(pos.z));
        ipos = ipos.ShiftRight(Chunk.LogSize);

        Syravia.MathLib.Vector3i dropPos = chunk.Origin.ShiftRight(Chunk.LogSize);
        if (ipos == dropPos)
            Destroy(gameObject);
    }
}

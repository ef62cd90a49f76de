using System;
using UnityEngine;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.chunk;

/// <summary>
/// Moves a character through the voxel terrain from its input: walking, jumping (or jumping up
/// a step by itself with autojump), falling, swimming in water and flying, through the
/// TerrainCharacterController on the same object.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
    [Serializable]
    public class Movement
    {
        public float maxForwardSpeed = 6f;
        public float maxSidewaysSpeed = 5f;
        public float maxBackwardsSpeed = 4f;
        public float maxGroundAcceleration = 30f;
        public float maxAirAcceleration = 15f;
        public float gravity = 20f;
        /// <summary>Fall damage is reckoned against this, so it must stay above 30.</summary>
        public float maxFallSpeed = 50f;
        [NonSerialized]
        public Vector3 velocity;
    }

    [Serializable]
    public class Jumping
    {
        public bool enabled = true;
        public float baseHeight = 1.2f;
        /// <summary>Jumps up a block by itself when walking into it.</summary>
        public bool autojump = true;
    }

    [Serializable]
    public class Swimming
    {
        [NonSerialized]
        public bool swimming;
        public float speedFactor = 0.5f;
        public float sinkSpeed = 1.5f;
        public float swimUpSpeed = 3f;
        /// <summary>A boat floats: it comes up to the water's surface and rides there instead of sinking.</summary>
        public bool floats;
    }

    [Serializable]
    public class Climb
    {
        /// <summary>Set while going up a step by autojump, until the feet are down again.</summary>
        [NonSerialized]
        public bool climb;
    }

    /// <summary>Input sources (touch, tilt, AI...) each keep their own move direction.</summary>
    protected const int InputSources = 4;

    public Movement movement = new Movement();
    public Jumping jumping = new Jumping();
    public Swimming swimming = new Swimming();
    public Climb climb = new Climb();

    [NonSerialized]
    public bool grounded;
    /// <summary>While flying there is no gravity; jump and the elevator buttons go up and down.</summary>
    [NonSerialized]
    public bool flying;

    protected TerrainCharacterController controller;
    protected Vector3 inputMoveDirection;
    private Vector3[] inputMoveDirections = new Vector3[InputSources];
    private bool inputJump;
    private int inputElevate;
    private bool blockedSides;
    private bool underwater;

    protected virtual void Awake()
    {
        controller = GetComponent<TerrainCharacterController>();
    }

    void Update()
    {
        UpdateFunction(Time.deltaTime);
    }

    void OnDisable()
    {
        // Switching the motor off and on again stops the character and forgets held input.
        for (int i = 0; i < InputSources; i++)
            inputMoveDirections[i] = Vector3.zero;
        inputJump = false;
        inputElevate = 0;
        movement.velocity = Vector3.zero;
    }

    public virtual void SetInputMoveDirection(int input, Vector3 direction)
    {
        inputMoveDirections[input] = direction;
    }

    public virtual void SetInputJump(bool jump)
    {
        inputJump = jump;
    }

    /// <summary>1 lifts, -1 lowers, 0 stops (the elevator buttons).</summary>
    public void SetInputElevate(int direction)
    {
        inputElevate = direction;
    }

    protected virtual void UpdateFunction(float dt)
    {
        inputMoveDirection = Vector3.zero;
        for (int i = 0; i < InputSources; i++)
            inputMoveDirection += inputMoveDirections[i];
        if (inputMoveDirection.sqrMagnitude > 1f)
            inputMoveDirection.Normalize();

        // The player's sounds hear of water and jumps through these messages.
        bool wasSwimming = swimming.swimming, wasUnderwater = underwater;
        swimming.swimming = InWater(0);
        underwater = InWater(1);
        if (swimming.swimming != wasSwimming)
            SendMessage(swimming.swimming ? "OnEnterWater" : "OnLeaveWater", SendMessageOptions.DontRequireReceiver);
        if (underwater != wasUnderwater)
            SendMessage(underwater ? "OnWaterDive" : "OnWaterSurface", SendMessageOptions.DontRequireReceiver);
        Vector3 velocity = movement.velocity;

        Vector3 desired = DesiredVelocity(inputMoveDirection);
        float acceleration = grounded || flying || swimming.swimming ? movement.maxGroundAcceleration : movement.maxAirAcceleration;
        Vector3 horizontal = Vector3.MoveTowards(new Vector3(velocity.x, 0f, velocity.z), desired, acceleration * dt);
        velocity.x = horizontal.x;
        velocity.z = horizontal.z;

        int vertical = inputElevate + (inputJump ? 1 : 0);
        if (flying || inputElevate != 0)
        {
            velocity.y = Mathf.Clamp(vertical, -1, 1) * movement.maxForwardSpeed;
        }
        else if (swimming.swimming && swimming.floats)
        {
            velocity.y = underwater ? swimming.swimUpSpeed : 0f;
        }
        else if (swimming.swimming)
        {
            velocity.y = inputJump ? swimming.swimUpSpeed : Mathf.MoveTowards(velocity.y, -swimming.sinkSpeed, movement.gravity * dt);
        }
        else
        {
            velocity.y = Mathf.Max(velocity.y - movement.gravity * dt, -movement.maxFallSpeed);
            bool stepUp = jumping.autojump && blockedSides && inputMoveDirection.sqrMagnitude > 0.01f;
            if (jumping.enabled && grounded && (inputJump || stepUp))
            {
                velocity.y = Mathf.Sqrt(2f * jumping.baseHeight * movement.gravity);
                climb.climb = stepUp && !inputJump;
                if (inputJump)
                    SendMessage("OnJumped", SendMessageOptions.DontRequireReceiver);
            }
        }

        // The velocity is stored before moving: a landing reported during the move reads the
        // fall speed from it.
        movement.velocity = velocity;
        CollisionFlags flags = Move(velocity * dt);

        grounded = (flags & CollisionFlags.CollidedBelow) != 0;
        blockedSides = (flags & CollisionFlags.CollidedSides) != 0;
        if (grounded)
        {
            climb.climb = false;
            if (movement.velocity.y < 0f)
                movement.velocity.y = 0f;
        }
        if ((flags & CollisionFlags.CollidedAbove) != 0 && movement.velocity.y > 0f)
            movement.velocity.y = 0f;
    }

    private Vector3 DesiredVelocity(Vector3 direction)
    {
        Vector3 local = transform.InverseTransformDirection(direction);
        local.x *= movement.maxSidewaysSpeed;
        local.z *= local.z > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
        local.y = 0f;
        Vector3 desired = transform.TransformDirection(local);
        if (swimming.swimming && !flying)
            desired *= swimming.speedFactor;
        return desired;
    }

    private CollisionFlags Move(Vector3 delta)
    {
        if (controller != null)
            return controller.Move(delta);
        transform.position = transform.position + delta;
        return CollisionFlags.None;
    }

    /// <summary>Water at the feet, or at the head one block up.</summary>
    private bool InWater(int up)
    {
        if (MasterDatabase.instance == null || MasterDatabase.instance.terrain == null)
            return false;
        Vector3i feet = Vector3i.Floor(transform.position);
        return MasterDatabase.instance.terrain.world[feet.X, feet.Y + up, feet.Z].type == BlockTypes.Water;
    }
}

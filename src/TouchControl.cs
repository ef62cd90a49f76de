using System;
using UnityEngine;

/// <summary>
/// The player's touch controls: the move joystick (or the cross) walks the player through the
/// motor, and turning comes from the right joystick or from tilting the device, as chosen in the
/// settings. The on-screen controls send their input here.
/// </summary>
public class TouchControl : MonoBehaviour
{
    [Serializable]
    public class Tilt
    {
        /// <summary>The device attitude taken as level.</summary>
        public Vector3 calibrate;
        public float sensitivity = 2f;
        /// <summary>Degrees per second at full tilt.</summary>
        public float tiltTurnSpeed = 90f;
        /// <summary>Tilts smaller than this do not turn.</summary>
        public float deadZone = 0.1f;
    }

    [Serializable]
    public class JoystickRotation
    {
        /// <summary>Degrees per second at full stick.</summary>
        public float joySensivity = 90f;
    }

    /// <summary>Move input source of the touch controls in the motor.</summary>
    public const int MotorInput = 0;

    public CharacterMotor motor;
    /// <summary>Turned around Y (the player).</summary>
    public Transform body;
    /// <summary>Tilted around X (the camera).</summary>
    public Transform head;
    public Transform tools;
    public Tilt tilt = new Tilt();
    public JoystickRotation joystickRotation = new JoystickRotation();
    public bool joyMove = true;
    public bool tiltRotation;
    public bool joyRotation;
    public bool enableToolsEffect = true;
    public float minimumPitch = -80f;
    public float maximumPitch = 80f;

    private Vector2 joystickMove;
    private Vector2 crossMove;
    private Vector2 joystickTurn;

    /// <summary>From the move joystick: x sideways, y forward, each -1 to 1.</summary>
    public void SetMoveInput(Vector2 input)
    {
        joystickMove = input;
    }

    /// <summary>From the cross buttons: x sideways, y forward, each -1, 0 or 1.</summary>
    public void SetCrossInput(Vector2 input)
    {
        crossMove = input;
    }

    /// <summary>From the right joystick: x turns, y looks up and down, each -1 to 1.</summary>
    public void SetRotationInput(Vector2 input)
    {
        joystickTurn = input;
    }

    void OnDisable()
    {
        joystickMove = Vector2.zero;
        crossMove = Vector2.zero;
        joystickTurn = Vector2.zero;
        if (motor != null)
            motor.SetInputMoveDirection(MotorInput, Vector3.zero);
    }

    void Update()
    {
        Transform turned = body != null ? body : transform;

        Vector2 move = joyMove ? joystickMove : crossMove;
        if (move.sqrMagnitude > 1f)
            move = move / move.magnitude;
        // A mount's motor (car, boat) steers by the stick itself: x turns, z drives.
        Vector3 input = new Vector3(move.x, 0f, move.y);
        if (motor != null)
            motor.SetInputMoveDirection(MotorInput, PlayerMounted.isMounted ? input : turned.rotation * input);

        Vector2 turn = Vector2.zero;
        if (joyRotation)
        {
            turn = joystickTurn * (joystickRotation.joySensivity * Time.deltaTime);
        }
        else if (tiltRotation)
        {
            // Same axes as the calibration dot: tilting sideways turns, tilting forward looks.
            Vector3 acceleration = (Input.acceleration - tilt.calibrate) * tilt.sensitivity;
            Vector2 t = new Vector2(-acceleration.y, acceleration.x);
            float amount = t.magnitude;
            if (amount > 1f)
                t = t / amount;
            if (amount > tilt.deadZone)
                turn = t * (tilt.tiltTurnSpeed * Time.deltaTime);
        }

        turned.Rotate(0f, turn.x, 0f);
        // Only a turn tilts the head, from where it is: a drag on the touch area pitches it too.
        if (head != null && turn.y != 0f)
        {
            Vector3 angles = head.localEulerAngles;
            float pitch = -(angles.x > 180f ? angles.x - 360f : angles.x);
            pitch = Mathf.Clamp(pitch + turn.y, minimumPitch, maximumPitch);
            head.localEulerAngles = new Vector3(-pitch, angles.y, angles.z);
        }
        if (enableToolsEffect && tools != null)
            tools.localRotation = Quaternion.Euler(Mathf.Clamp(turn.y, -10f, 10f), Mathf.Clamp(-turn.x, -10f, 10f), 0f);
    }
}

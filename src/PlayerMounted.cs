using UnityEngine;

/// <summary>
/// Something the player can ride (a car, a boat, a saddled pet). While the player is mounted it
/// sits on the seat, its own motor rests, and the touch controls drive the mount's motor.
/// </summary>
public class PlayerMounted : MonoBehaviour
{
    public Transform seat;
    public CharacterMotor mountMotor;

    private static PlayerMounted current;

    private Transform player;
    private Transform playerParent;
    private CharacterMotor playerMotor;
    private TouchControl control;

    public static bool isMounted
    {
        get { return current != null; }
    }

    public bool mounted
    {
        get { return current == this; }
    }

    public void Mount()
    {
        if (current != null)
            UnMount();

        GameObject go = GameObject.FindWithTag("Player");
        if (go == null)
            return;
        player = go.transform;
        playerParent = player.parent;
        playerMotor = go.GetComponent<CharacterMotor>();
        if (playerMotor != null)
            playerMotor.enabled = false;

        player.parent = seat != null ? seat : transform;
        player.localPosition = Vector3.zero;

        control = (TouchControl)FindObjectOfType(typeof(TouchControl));
        if (control != null && mountMotor != null)
            control.motor = mountMotor;
        if (mountMotor != null)
            mountMotor.enabled = true;
        current = this;
    }

    public static void UnMount()
    {
        if (current == null)
            return;
        PlayerMounted mount = current;
        current = null;
        mount.Release();
    }

    private void Release()
    {
        if (mountMotor != null)
        {
            mountMotor.SetInputMoveDirection(TouchControl.MotorInput, Vector3.zero);
            mountMotor.enabled = false;
        }
        if (control != null && playerMotor != null)
            control.motor = playerMotor;
        if (player != null)
        {
            player.parent = playerParent;
            // Steps off beside the mount rather than inside it.
            player.position = transform.position + transform.right + Vector3.up;
        }
        if (playerMotor != null)
            playerMotor.enabled = true;
    }

    void OnDestroy()
    {
        if (current == this)
            UnMount();
    }
}

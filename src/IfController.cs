/*
 * Shows or hides content depending on whether a controller is connected, and the connected field
 * picks which state counts as a match. Subscribing in Awake keeps events arriving while the object
 * is inactive.
 */
using UnityEngine;

public class IfController : MonoBehaviour
{
    public MonoBehaviour behaviour;
    public bool connected = true;

    private void Awake()
    {
        ControllerCheck.OnController += HandleOnController;
    }

    private void HandleOnController(bool connected)
    {
        // Unity's == treats a destroyed object as null, so a stale handler removes itself.
        if (gameObject == null)
        {
            ControllerCheck.OnController -= HandleOnController;
        } else
        if (behaviour != null)
        {
            behaviour.enabled = connected == this.connected;
        }
        else {
            gameObject.SetActive(connected == this.connected);
        }
    }

    void OnEnable()
    {
        bool shouldActivate = ControllerCheck.hasController;
        if (!connected)
        {
            shouldActivate = !shouldActivate;
        }
        // OnEnable only ever hides the object, and it hides the whole object even when a behaviour
        // is set.
        if (!shouldActivate)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        ControllerCheck.OnController -= HandleOnController;
    }
}

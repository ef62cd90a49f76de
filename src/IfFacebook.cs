/*
 * Destroys its GameObject as soon as it wakes or is enabled.
 */
using UnityEngine;

public class IfFacebook : MonoBehaviour {
    
    void Awake()
    {
        Destroy(this.gameObject);
    }

    void OnEnable()
    {
        Destroy(this.gameObject);
    }
}

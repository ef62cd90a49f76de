using UnityEngine;

/// <summary>
/// Has no behaviour; its methods are empty.
/// </summary>
public class LDGuidence:MonoBehaviour
{
    public LDGuidence()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;

/// <summary>
/// Sits on a mob's mesh and tells whether the mesh is in view of the main camera, so floating
/// numbers are only made for mobs the player can see.
/// </summary>
public class MeshWillRender : MonoBehaviour
{
    public bool nowIsRender;
    public float viewDistance = 64f;

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            nowIsRender = false;
            return;
        }
        Vector3 toMesh = transform.position - cam.transform.position;
        nowIsRender = Vector3.Dot(toMesh, cam.transform.forward) > 0f && toMesh.sqrMagnitude < viewDistance * viewDistance;
    }
}

// Stand-in for the iTween animation library: MoveTo slides an object to a position over a time as frames pass
// (evenly; the easing curves are not kept).
using System.Collections;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
    Vector3 from;
    Vector3 to;
    float time;
    bool isLocal;
    float elapsed;

    /// <summary>Arguments "position" (Vector3), "time" (seconds, 1 when absent) and "islocal"; a new move replaces a running one.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) tween = target.AddComponent<iTween>();
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.to = (Vector3)args["position"];
        tween.time = args.ContainsKey("time") ? (float)args["time"] : 1f;
        tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
        tween.elapsed = 0f;
        tween.enabled = true;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Vector3 p = Vector3.Lerp(from, to, t);
        if (isLocal) transform.localPosition = p;
        else transform.position = p;
        if (t >= 1f) enabled = false;
    }
}

// Stand-in for iTween's FadeFrom: the object's GUITexture starts at the given alpha and comes back to its own
// over the time, after the delay (nothing is drawn).
using System.Collections;
using UnityEngine;

public partial class iTween
{
    /// <summary>Arguments "alpha" (the start), "time" (seconds, 1 when absent) and "delay".</summary>
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        GUITexture texture = target.GetComponent<GUITexture>();
        if (texture == null) return;
        Fade fade = target.AddComponent<Fade>();
        fade.texture = texture;
        fade.to = texture.color.a;
        fade.from = System.Convert.ToSingle(args["alpha"]);
        fade.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        fade.elapsed = args.ContainsKey("delay") ? -System.Convert.ToSingle(args["delay"]) : 0f;
        Color c = texture.color;
        c.a = fade.from;
        texture.color = c;
    }

    class Fade : MonoBehaviour
    {
        public GUITexture texture;
        public float from;
        public float to;
        public float time;
        public float elapsed;

        void Update()
        {
            elapsed += Time.deltaTime;
            if (elapsed < 0f) return;
            float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
            Color c = texture.color;
            c.a = Mathf.Lerp(from, to, t);
            texture.color = c;
            if (t >= 1f) Destroy(this);
        }
    }
}

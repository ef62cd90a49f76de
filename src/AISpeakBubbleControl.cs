/*
 * Spawns a speech bubble prefab as a child of this object, raised by speakBubbleOffset, and hands
 * it the text; PrioritySpeak first destroys the last bubble spawned.
 */
using UnityEngine;
using UnityEngine.UI;

public class AISpeakBubbleControl : MonoBehaviour
{
    /// <summary>
    /// Last bubble spawned; Speak overwrites it, so only the newest can be removed by
    /// PrioritySpeak.
    /// </summary>
    GameObject go;

    public GameObject speakBubble;
    public float speakBubbleOffset;

    public void Speak(string text, float time, int typeSpeed)
    {
        if (speakBubble != null && !string.IsNullOrEmpty(text))
        {
            go = Instantiate(speakBubble, transform.position, transform.rotation) as GameObject;
            go.transform.parent = gameObject.transform;
            go.transform.localPosition = new Vector3(0, speakBubbleOffset, 0);
            go.transform.localScale = Vector3.one;
            var speakBubbleClone = go.GetComponent<AISpeakBubble>();
            speakBubbleClone.OnSpeak(text, time, typeSpeed);
        }
    }

    public void PrioritySpeak( string text, float time, int typeSpeed )
    {
        Destroy(go);
        Speak(text,time,typeSpeed);
    }
}

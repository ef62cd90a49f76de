// Stand-in for NGUI 2.x's NGUITools helpers the game calls: adding children and playing interface sounds.
using UnityEngine;

public static partial class NGUITools
{
    static AudioSource soundSource;

    /// <summary>Plays a clip once through an audio source beside the UI camera, unless sound is muted.</summary>
    public static AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || mute) return null;
        if (soundSource == null)
        {
            UICamera cam = Object.FindObjectOfType<UICamera>();
            if (cam == null) return null;
            soundSource = cam.GetComponent<AudioSource>();
            if (soundSource == null) soundSource = cam.gameObject.AddComponent<AudioSource>();
        }
        soundSource.PlayOneShot(clip);
        return soundSource;
    }

    /// <summary>A new empty object under the parent, on its layer, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    /// <summary>A copy of the prefab under the parent, on its layer, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        Attach(go, parent);
        return go;
    }

    /// <summary>A new object under the parent carrying a new T, named after the type.</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }
}

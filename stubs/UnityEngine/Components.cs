// Stand-in for Unity's built-in components; nothing is drawn or heard, each keeps the state it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        bool playing;

        public bool isPlaying
        {
            get { return playing && clip != null; }
        }

        public void Play()
        {
            playing = true;
            Record(clip);
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip c)
        {
            Record(c);
        }

        /// <summary>
        /// The volume scale is ignored here, while Unity scales the clip's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            Record(c);
        }
    }

    public partial class AudioListener : Behaviour
    {
        /// <summary>The master volume of everything heard.</summary>
        public static float volume = 1f;
    }

    public partial class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length;
        public bool enabled;
        public float weight;
    }

    public partial class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string current;

        /// <summary>Clips exist only once a scene adds them; an unknown name is null, as in Unity.</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return states.TryGetValue(name, out s) ? s : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = new AnimationState();
            s.name = newName;
            states[newName] = s;
        }

        /// <summary>
        /// Starts nothing and only reports whether a clip is current, while Unity plays the default
        /// clip.
        /// </summary>
        public bool Play()
        {
            return current != null;
        }

        public bool Play(string animation)
        {
            if (!states.ContainsKey(animation)) return false;
            current = animation;
            return true;
        }

        /// <summary>
        /// Switches at once, while Unity blends from the playing clip over a fade time.
        /// </summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void Stop()
        {
            current = null;
        }

        public bool IsPlaying(string name)
        {
            return current == name;
        }

        public bool isPlaying
        {
            get { return current != null; }
        }
    }

    public partial class AnimationClip : Object
    {
    }

    public partial class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial;
    }
}

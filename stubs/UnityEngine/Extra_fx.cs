// Stand-in for engine members the effects area needs: which clips play (nothing is heard, the names are
// kept), and where a GUITexture covers the screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioSource
    {
        /// <summary>The names of the clips played since the list was last cleared, oldest first.</summary>
        public static readonly List<string> played = new List<string>();

        static void Record(AudioClip c)
        {
            if (c != null) played.Add(c.name);
        }
    }

    public partial class GUITexture
    {
        /// <summary>
        /// The texture is drawn centred on its object's position, in screen fractions, and as large as its
        /// object's scale in screen fractions.
        /// </summary>
        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.localScale;
            float x = screenPosition.x / Screen.width - p.x;
            float y = screenPosition.y / Screen.height - p.y;
            return Mathf.Abs(x) <= s.x / 2f && Mathf.Abs(y) <= s.y / 2f;
        }
    }
}

// Stand-in for engine members the settings and the HUD stats need: a material's named textures and a uGUI
// graphic's alpha fade.
using System.Collections;

namespace UnityEngine
{
    public partial class Material
    {
        /// <summary>The texture the shader takes under that name; a stand-in material holds only its main texture.</summary>
        public Texture GetTexture(string propertyName)
        {
            return propertyName == "_MainTex" ? mainTexture : null;
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic
    {
        /// <summary>Fades the colour's alpha to alpha over duration seconds of game (or real) time.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null) StopCoroutine(fade);
            fade = StartCoroutine(FadeAlpha(alpha, duration, ignoreTimeScale));
        }

        Coroutine fade;

        IEnumerator FadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            float from = color.a;
            for (float t = 0f; t < duration; t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                color.a = Mathf.Lerp(from, alpha, t / duration);
                yield return null;
            }
            color.a = alpha;
        }
    }
}

/*
 * Covers the screen with a single-colour GUI texture and fades it in. It then loads a level
 * asynchronously while an optional copy of the progress bar reports progress, fades the colour
 * out, and destroys itself. The static entry builds the fade object and starts the coroutine on
 * it, so the whole sequence lives on an object kept across the load.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen to a colour, loads a level by name while a progress bar shows, then fades
/// back in. The fade object survives the level change and removes itself at the end.
/// </summary>
public class LevelLoadFade : MonoBehaviour
{
    public static void FadeAndLoadLevel(string level, Color color, float fadeOutLength, float fadeInLength, GameObject progressBar)
    {
        Texture2D fadeTexture = new Texture2D(1, 1);
        fadeTexture.SetPixel(0, 0, color);
        fadeTexture.Apply();

        GameObject fade = new GameObject("Fade [" + level + "]");
        fade.AddComponent<GUITexture>();
        fade.transform.position = new Vector3(0.5f, 0.5f, 1000f);
        fade.guiTexture.texture = fadeTexture;
        // Without this, the level load would destroy the object and stop the coroutine partway
        // through.
        DontDestroyOnLoad(fade);

        LevelLoadFade fader = fade.AddComponent<LevelLoadFade>();
        fader.StartCoroutine(fader.DoFade(level, color, fadeOutLength, fadeInLength, progressBar));
    }

    private IEnumerator DoFade(string level, Color color, float fadeOutLength, float fadeInLength, GameObject progressBar)
    {
        GUITexture fade = guiTexture;
        color.a = 0f;
        fade.color = color;

        float time = 0f;
        while (time < fadeOutLength)
        {
            time += Time.deltaTime;
            // InverseLerp clamps to the range 0..1: with fadeOutLength 0.5 and time 0.25, alpha is
            // 0.5. A length of 0 skips the loop, and the line after it snaps alpha to 1.
            color.a = Mathf.InverseLerp(0f, fadeOutLength, time);
            fade.color = color;
            yield return null;
        }
        color.a = 1f;
        fade.color = color;

        GameObject bar = null;
        LoadWithProgress loading = null;
        if (progressBar != null)
        {
            bar = (GameObject)Instantiate(progressBar);
            // The bar copy is also kept across the load so it stays visible throughout it.
            DontDestroyOnLoad(bar);
            bar.SetActive(true);
            loading = bar.GetComponent<LoadWithProgress>();
        }

        AsyncOperation async = Application.LoadLevelAsync(level);
        while (!async.isDone)
        {
            ShowProgress(loading, async.progress);
            yield return null;
        }
        // Reports 100% once the load is done, since the loop exits before showing the final
        // progress value.
        ShowProgress(loading, 1f);
        if (bar != null)
            Destroy(bar);

        time = 0f;
        while (time < fadeInLength)
        {
            time += Time.deltaTime;
            // The reversed bounds run alpha from 1 down to 0: with fadeInLength 2 and time 0.5,
            // alpha is 0.75.
            color.a = Mathf.InverseLerp(fadeInLength, 0f, time);
            fade.color = color;
            yield return null;
        }
        Destroy(gameObject);
    }

    private static void ShowProgress(LoadWithProgress loading, float progress)
    {
        if (loading == null)
            return;
        if (loading.lable != null)
            loading.lable.text = (int)(progress * 100) + "%";
        if (loading.slider != null)
            loading.slider.sliderValue = progress;
    }
}

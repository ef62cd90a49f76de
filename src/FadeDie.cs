/*
 * A solid-color fade to opaque that stays until FadeBack is called on the same component, which
 * fades it out and destroys the object and its one-pixel texture; the public static fade field
 * exposes the latest object for that call.
 */
using UnityEngine;
using System.Collections;

public class FadeDie: MonoBehaviour {
	
	public static GameObject fade;
	
	public static void DoFade (Color color, float fadeLength)
	{
		Texture2D tex = new Texture2D(1, 1);
		tex.SetPixel(0, 0, color);
		tex.Apply();
		fade = new GameObject("Fade");
		fade.tag = "Fade";
		fade.layer = 24;
		fade.AddComponent<FadeDie>();
		fade.AddComponent<GUITexture>();
		fade.transform.position = new Vector3(0.5f, 0.5f, 1000.0f);
		fade.guiTexture.texture = tex;
		fade.GetComponent<FadeDie>().StartCoroutine(fade.GetComponent<FadeDie>().DoFade(fadeLength));
	}
	
	public void FadeBack (float fadeLength)
	{
		StartCoroutine(DoFadeBack(fadeLength, true));
	}
	
	IEnumerator DoFade (float fadeLength) 
	{
		Color col = guiTexture.color;
		col.a = 0.0f;
		guiTexture.color = col;
		float time = 0.0f;
		while (time < fadeLength) 
		{
			time += Time.deltaTime;
			col.a = Mathf.InverseLerp(0, fadeLength, time);
			guiTexture.color = col;
			yield return 0;
		}
		col.a = 1.0f;
		guiTexture.color = col;
		// The overlay is left fully opaque here; nothing is destroyed until FadeBack.
		yield return 0;
	}
	
	IEnumerator DoFadeBack (float fadeLength, bool destroyTexture) 
	{
		Color col = guiTexture.color;
		float time = 0.0f;
		while (time < fadeLength) 
		{
			time += Time.deltaTime;
			// The arguments are reversed, so alpha falls from 1 to 0 as time goes up.
			col.a = Mathf.InverseLerp(fadeLength, 0, time);
			guiTexture.color = col;
			yield return 0;
		}
		col.a = 0.0f;
		guiTexture.color = col;
		yield return 0;
		Destroy(gameObject);
		if (destroyTexture) 
		{
			Destroy(guiTexture.texture);
		}
	}
}

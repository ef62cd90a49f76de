/*
 * Full-screen fades built on a temporary GUITexture object: DoFade covers the screen with a solid
 * color, holds, then fades back, optionally showing a prefab meanwhile, while DoTextureFade
 * freezes a screenshot of the current frame and fades it out. Each static entry creates a new Fade
 * object and runs its coroutines on it, and DoFadeBack ends both paths by destroying the object
 * and its texture.
 */
using UnityEngine;
using System.Collections;

public class Fade: MonoBehaviour {
	
	static GameObject fade;
	private GameObject pref;
	
	public static void DoTextureFade (float wait, float backLenght)
	{
		fade = new GameObject("Fade");
		fade.AddComponent<Fade>();
		fade.AddComponent<GUITexture>();
		fade.GetComponent<Fade>().StartCoroutine(fade.GetComponent<Fade>().TakeScreen(wait, backLenght));
		fade.tag = "FadeTexture";
		fade.layer = 24;
		fade.transform.position = new Vector3(0.5f, 0.5f, 0.0f);
	}
	IEnumerator TakeScreen (float wait, float backLenght)
	{
		// Reading pixels must wait until the frame has finished rendering, or the capture would be
		// incomplete.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		guiTexture.texture = tex;
		yield return new WaitForSeconds(wait);
		StartCoroutine(DoFadeBack(backLenght, true, null));
	}
	
	public static void DoFade (Color color, float fadeLength, float fadeBackLenght, float backFadeStart, GameObject prefab)
	{
		Debug.Log("Starting fade");
		Texture2D tex = new Texture2D(1, 1);
		tex.SetPixel(0, 0, color);
		tex.Apply();
		fade = new GameObject("Fade");
		fade.tag = "Fade";
		fade.layer = 24;
		fade.AddComponent<Fade>();
		fade.AddComponent<GUITexture>();
		fade.transform.position = new Vector3(0.5f, 0.5f, 1000.0f);
		fade.guiTexture.texture = tex;
		fade.GetComponent<Fade>().StartCoroutine(fade.GetComponent<Fade>().DoFade(fadeLength, fadeBackLenght, backFadeStart, prefab));
	}
	
	IEnumerator DoFade (float fadeLength, float fadeBackLenght, float backFadeStart, GameObject prefab) 
	{
		Color col = guiTexture.color;
		col.a = 0.0f;
		guiTexture.color = col;
		if(prefab != null){
			pref = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		}
			
		float time = 0.0f;
		
		while (time < fadeLength) 
		{
			time += Time.deltaTime;
			// Alpha ramps from 0 to 1 over fadeLength seconds; a frame that overshoots the end is
			// clamped by InverseLerp.
			col.a = Mathf.InverseLerp(0, fadeLength, time);
			guiTexture.color = col;
			yield return 0;
		}
		col.a = 1.0f;
		guiTexture.color = col;
		yield return new WaitForSeconds(backFadeStart);
		StartCoroutine(DoFadeBack(fadeBackLenght, true, pref));
	}
	
	IEnumerator DoFadeBack (float fadeLength, bool destroyTexture, GameObject pref) 
	{
		Color col = guiTexture.color;

		float time = 0.0f;
		while (time < fadeLength) 
		{
			time += Time.deltaTime;
			col.a = Mathf.InverseLerp(fadeLength, 0, time);
			guiTexture.color = col;
			yield return 0;
		}
		col.a = 0.0f;
		guiTexture.color = col;
		yield return 0;
		
		if(pref != null)
		{
		Destroy(pref);	
		}
		
		// Destroy is deferred to the end of the frame, so the texture can still be reached on the
		// next line.
		Destroy(gameObject);
		
		if (destroyTexture) 
		{
			Destroy(guiTexture.texture);
		}
	}
}

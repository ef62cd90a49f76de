using UnityEngine;

/// <summary>
/// Scrolls the main texture of the renderer's material (the water surface) at scrollSpeed texture
/// widths a second.
/// </summary>
public class TextureScroll : MonoBehaviour
{
	public Vector2 scrollSpeed = new Vector2(0.05f, 0.05f);

	private Vector2 offset;

	void Update ()
	{
		offset.x = Mathf.Repeat(offset.x + scrollSpeed.x * Time.deltaTime, 1f);
		offset.y = Mathf.Repeat(offset.y + scrollSpeed.y * Time.deltaTime, 1f);
		if (renderer != null) {
			renderer.material.mainTextureOffset = offset;
		}
	}
}

using UnityEngine;

/// <summary>
/// Frames-per-second counter on the HUD: the frame rate is measured every updateInterval seconds
/// and shown on the label of this object while isOpen.
/// </summary>
public class HUDFPS : MonoBehaviour
{
	public bool isOpen;
	private float updateInterval = 0.5f;
	private UILabel label;
	private float elapsed;
	private int frames;
	private float fps;

	void Awake ()
	{
		label = GetComponent<UILabel>();
	}

	void Update ()
	{
		// Real time, so a paused game still shows its frame rate.
		elapsed += Time.unscaledDeltaTime;
		frames++;
		if (elapsed >= updateInterval) {
			fps = frames / elapsed;
			elapsed = 0f;
			frames = 0;
		}
		if (label != null) {
			label.enabled = isOpen;
			if (isOpen) {
				label.text = fps.ToString("F1") + " FPS";
			}
		}
	}
}

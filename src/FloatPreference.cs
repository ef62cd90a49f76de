/*
 * Binds a UISlider to a float stored in PlayerPrefs under Key: the slider's 0 to 1 step maps
 * linearly onto min to max, and each change is saved, sent by name to eventReceiver and shown in a
 * label formatted from a possibly translated string.
 */
using UnityEngine;

public class FloatPreference : MonoBehaviour
{
	public UISlider slider;
	public UILabel label;
	public string sliderlabel;
	private string translatedLabel;
	public float min;
	public float max = 1f;
	public bool translate = true;
	public GameObject eventReceiver;
	public string functionName;
	public string Key;
	public float DefaultValue;
	
	void OnCultureChange ()
	{
		if (this.translate) {
			this.translatedLabel = T.UI(this.sliderlabel, new object[0]);
			if (string.IsNullOrEmpty(this.translatedLabel))
				Debug.LogWarning("No translation for " + this.sliderlabel);
		}
		if (this.translatedLabel == null) {
			this.translatedLabel = this.sliderlabel;
		}
		float value = this.Get ();
		this.label.text = string.Format (translatedLabel, value);
	}
	
	private System.Collections.IEnumerator Start ()
	{
		// After a one-second delay, the saved value is loaded, the receiver told, and the slider
		// set.
		yield return new WaitForSeconds(1);
		
		float v = PlayerPrefs.GetFloat (this.Key, this.DefaultValue);
		OnCultureChange ();
		this.slider.eventReceiver = gameObject;
		this.slider.functionName = "OnSliderChange";
		this.eventReceiver.SendMessage (this.functionName, v);
		this.Set (v);
	}
	
	public void OnSliderChange (float mStep)
	{
		// With min 10 and max 110, a step of 0.25 gives 35; Set reverses this after clamping.
		float value = mStep * (max - min) + min;
		PlayerPrefs.SetFloat (this.Key, value);
		this.eventReceiver.SendMessage (this.functionName, value);
		if (this.label != null) {
			this.label.text = string.Format (this.translatedLabel, value);
		}
	}

	public void Set (float v)
	{
		v = Mathf.Clamp (v, min, max);
		float mstep = (v - min) / (max - min);
		this.slider.sliderValue = mstep;
		if (this.label != null) {
			this.label.text = string.Format (this.translatedLabel, v);
		}
	}
	
	public float Get ()
	{
		return slider.sliderValue * (max - min) + min;
	}
}

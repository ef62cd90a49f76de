using UnityEngine;

/// <summary>
/// Maps a 0..1 slider to a whole number from min to max, saves it under Key, and forwards it to
/// eventReceiver's functionName. max may be lowered before Start (TerrainQualityCheck does).
/// </summary>
public class IntPreference : MonoBehaviour
{
	public UISlider slider;
	public UILabel label;
	public string sliderlabel;
	public int min;
	public int max = 1;
	public GameObject eventReceiver;
	public string functionName;
	public string Key;
	public int DefaultValue;

	private System.Collections.IEnumerator Start ()
	{
		// As FloatPreference: the receiver's own setup runs before the saved value is sent to it.
		yield return new WaitForSeconds(1);

		int v = Mathf.Clamp(PlayerPrefs.GetInt(this.Key, this.DefaultValue), min, max);
		this.slider.eventReceiver = gameObject;
		this.slider.functionName = "OnSliderChange";
		this.eventReceiver.SendMessage(this.functionName, v);
		this.Set(v);
	}

	public void OnSliderChange (float mStep)
	{
		int value = Mathf.RoundToInt(mStep * (max - min)) + min;
		PlayerPrefs.SetInt(this.Key, value);
		this.eventReceiver.SendMessage(this.functionName, value);
		ShowValue(value);
	}

	public void Set (int v)
	{
		v = Mathf.Clamp(v, min, max);
		// With min equal to max the slider rests at its start.
		this.slider.sliderValue = max > min ? (float)(v - min) / (max - min) : 0f;
		ShowValue(v);
	}

	public int Get ()
	{
		return Mathf.RoundToInt(slider.sliderValue * (max - min)) + min;
	}

	private void ShowValue (int v)
	{
		if (this.label != null) {
			this.label.text = string.Format(T.UI(this.sliderlabel ?? "{0}"), v);
		}
	}
}

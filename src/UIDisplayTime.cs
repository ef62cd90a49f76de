/*
 * Each frame writes the time left until finalTime into the label as hh:mm:ss or mm:ss, and ties
 * the label's visibility to this component's enabled state.
 */
using System;
using UnityEngine;

public class UIDisplayTime : MonoBehaviour
{
	public UILabel label;

	public DateTime finalTime;

	private TimeSpan labelTime;

	private void OnEnable()
	{
		label.enabled = true;
	}

	private void OnDisable()
	{
		label.enabled = false;
	}

	private void Update()
	{
		labelTime = finalTime - DateTime.Now;
		// Adds one second, so 4.3 seconds left shows as 00:05.
		TimeSpan timeSpan = labelTime + new TimeSpan(0, 0, 1);
		label.text = string.Empty;
		int hours = (int)timeSpan.TotalHours;
		if (hours >= 1)
		{
			label.text = label.text + ((hours >= 10) ? string.Empty : "0") + hours + ":";
		}
		int minutes = timeSpan.Minutes;
		label.text = label.text + ((minutes >= 10) ? string.Empty : "0") + minutes + ":";
		int seconds = timeSpan.Seconds;
		label.text = label.text + ((seconds >= 10) ? string.Empty : "0") + seconds;
	}
}

using System;
using UnityEngine;

/// <summary>
/// A bar that fills from startTime to finalTime by the clock, and reports OnComplete once for each
/// finalTime it reaches. Handlers may set a new finalTime to run on.
/// </summary>
public class UITimedFill : MonoBehaviour
{
	public UISprite sprite;
	public DateTime startTime;
	public DateTime finalTime;

	public event Action OnComplete;

	DateTime completed;

	void Update()
	{
		DateTime now = DateTime.Now;
		double total = (finalTime - startTime).TotalSeconds;
		if (sprite != null)
			sprite.fillAmount = total > 0 ? Mathf.Clamp01((float)((now - startTime).TotalSeconds / total)) : 1f;

		if (now >= finalTime && completed != finalTime)
		{
			completed = finalTime;
			if (OnComplete != null)
				OnComplete();
		}
	}
}

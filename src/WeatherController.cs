using UnityEngine;

/// <summary>
/// Rain over the player: it falls while the forecast humidity reaches rainHumidity. The settings
/// turn the whole weather off by disabling this component.
/// </summary>
public class WeatherController : MonoBehaviour
{
	public float humidity;
	private float rainHumidity = 0.5f;
	public GameObject rain;

	void Update ()
	{
		if (rain != null) {
			rain.SetActive(humidity >= rainHumidity);
		}
	}

	void OnDisable ()
	{
		// No rain is left falling once the weather is switched off.
		if (rain != null) {
			rain.SetActive(false);
		}
	}
}

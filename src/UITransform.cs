using UnityEngine;

/// <summary>
/// How much wider the screen is than the 16:9 layout the UI was made for. The UI keeps its height,
/// so positions along the width are scaled by this to keep their place on other screens.
/// </summary>
public class UITransform
{
	public static float Ratio
	{
		get { return (Screen.width / (float)Screen.height) / (16f / 9f); }
	}
}

using System;
using UnityEngine;

/// <summary>
/// Watches for a game controller being plugged in or out, once a second.
/// </summary>
public class ControllerCheck : MonoBehaviour
{
	public static bool hasController;

	/// <summary>
	/// Raised with the new state when a controller appears or goes.
	/// </summary>
	public static event Action<bool> OnController;

	public float interval = 1f;

	void OnEnable()
	{
		Check();
		InvokeRepeating("Check", interval, interval);
	}

	void OnDisable()
	{
		CancelInvoke("Check");
	}

	void Check()
	{
		bool found = false;
		foreach (string joystick in Input.GetJoystickNames())
		{
			if (!string.IsNullOrEmpty(joystick))
			{
				found = true;
				break;
			}
		}
		if (found == hasController)
			return;
		hasController = found;
		if (OnController != null)
			OnController(found);
	}
}

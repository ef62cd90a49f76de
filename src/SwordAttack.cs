using UnityEngine;

/// <summary>
/// The hit button of a sword tool: shown while the "SwordHitButton" setting is on. GameSettings
/// reaches only the tools that are out, so a tool picks up the setting itself when it comes out.
/// </summary>
public class SwordAttack : MonoBehaviour
{
	public GameObject swordButton;

	void OnEnable ()
	{
		ToggleSwordButton(GameSettings.enableSwordHitButton);
	}

	void OnDisable ()
	{
		if (swordButton != null) {
			swordButton.SetActive(false);
		}
	}

	public void ToggleSwordButton (bool isActive)
	{
		if (swordButton != null) {
			swordButton.SetActive(isActive);
		}
	}
}

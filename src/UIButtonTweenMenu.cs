using UnityEngine;

/// <summary>
/// A menu button: a click closes the menu it belongs to and opens the target menu. Disabled, it
/// does nothing.
/// </summary>
public class UIButtonTweenMenu : MonoBehaviour
{
	public GameObject closeMenu;
	public GameObject openMenu;

	public void OnClick()
	{
		if (!enabled)
			return;
		if (closeMenu != null)
			closeMenu.SetActive(false);
		if (openMenu != null)
			openMenu.SetActive(true);
	}
}

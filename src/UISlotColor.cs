using UnityEngine;

/// <summary>
/// Tints a slot's background while it is pressed or selected.
/// </summary>
public class UISlotColor : MonoBehaviour
{
	public UIWidget target;
	public Color normal = Color.white;
	public Color pressed = new Color(1f, 0.8f, 0.3f);

	public void OnPress(bool isPressed)
	{
		UIWidget widget = target != null ? target : GetComponent<UIWidget>();
		if (widget != null)
			widget.color = isPressed ? pressed : normal;
	}
}

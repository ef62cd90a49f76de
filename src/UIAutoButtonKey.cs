using UnityEngine;

/// <summary>
/// Moves the UI selection between buttons with the arrow keys or a d-pad. A direction without a
/// target picks the nearest button that way; a button that targets itself stops there.
/// </summary>
public class UIAutoButtonKey : MonoBehaviour
{
	/// <summary>
	/// The button that takes the selection when nothing is selected.
	/// </summary>
	public static UIAutoButtonKey currentDefault;

	public UIAutoButtonKey upTarget;
	public UIAutoButtonKey downTarget;
	public UIAutoButtonKey leftTarget;
	public bool defaultSelected;

	// One move a frame, so the newly selected button does not move again in the same frame.
	static int movedFrame = -1;

	void OnEnable()
	{
		if (defaultSelected)
		{
			currentDefault = this;
			if (ControllerCheck.hasController)
				Select();
		}
	}

	public void Select()
	{
		UICamera.selectedObject = gameObject;
		if (ControllerCheck.hasController)
			UICustomCursor.SetPosition(gameObject);
	}

	void Update()
	{
		if (movedFrame == Time.frameCount)
			return;

		Vector3 direction;
		UIAutoButtonKey target;
		if (Input.GetKeyDown(KeyCode.UpArrow) || XboxController.DPadUpUp)
		{
			direction = Vector3.up;
			target = upTarget;
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow) || XboxController.DPadDownUp)
		{
			direction = Vector3.down;
			target = downTarget;
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow) || XboxController.DPadLeftUp)
		{
			direction = Vector3.left;
			target = leftTarget;
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow) || XboxController.DPadRightUp)
		{
			direction = Vector3.right;
			target = null;
		}
		else
		{
			return;
		}

		if (UICamera.selectedObject == null)
		{
			if (this == currentDefault)
			{
				movedFrame = Time.frameCount;
				Select();
			}
			return;
		}
		if (UICamera.selectedObject != gameObject)
			return;

		if (target == null)
			target = Nearest(direction);
		if (target != null && target.enabled && target.gameObject.activeInHierarchy)
		{
			movedFrame = Time.frameCount;
			target.Select();
		}
	}

	UIAutoButtonKey Nearest(Vector3 direction)
	{
		UIAutoButtonKey best = null;
		float bestDistance = float.MaxValue;
		foreach (UIAutoButtonKey key in FindObjectsOfType<UIAutoButtonKey>())
		{
			if (key == this || !key.enabled || !key.gameObject.activeInHierarchy)
				continue;
			Vector3 offset = key.transform.position - transform.position;
			if (Vector3.Dot(offset, direction) <= 0f)
				continue;
			if (offset.sqrMagnitude < bestDistance)
			{
				best = key;
				bestDistance = offset.sqrMagnitude;
			}
		}
		return best;
	}
}

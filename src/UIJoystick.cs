using UnityEngine;

/// <summary>
/// On-screen stick. Dragging moves the thumb up to radius from the centre; position is the tilt,
/// -1..1 on each axis. With centerOnPress the stick moves its centre to where the finger lands, so a
/// press alone never tilts it; otherwise the centre stays put and the landing point already counts.
/// Each change of position is sent as functionName to target (the touch controls).
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public bool centerOnPress;
	public Transform thumb;
	public float radius = 80f;
	public Vector2 position;
	public GameObject target;
	public string functionName;

	private Vector3 restPosition;
	private Vector2 offset;

	void Awake ()
	{
		restPosition = transform.localPosition;
	}

	void OnPress (bool pressed)
	{
		if (pressed) {
			Vector3 touch = TouchPosition();
			if (centerOnPress) {
				transform.localPosition = new Vector3(touch.x, touch.y, restPosition.z);
				offset = Vector2.zero;
			} else {
				offset = new Vector2(touch.x - restPosition.x, touch.y - restPosition.y);
			}
		} else {
			transform.localPosition = restPosition;
			offset = Vector2.zero;
		}
		Apply();
	}

	void OnDrag (Vector2 delta)
	{
		offset += delta;
		Apply();
	}

	private void Apply ()
	{
		float length = offset.magnitude;
		if (length > radius) {
			offset = offset * (radius / length);
		}
		position = offset / radius;
		if (thumb != null) {
			thumb.localPosition = new Vector3(offset.x, offset.y, thumb.localPosition.z);
		}
		if (target != null) {
			target.SendMessage(functionName, position);
		}
	}

	// The touch in the space the stick is placed in. NGUI's root lays the screen out in pixels
	// around its centre.
	private Vector3 TouchPosition ()
	{
		Vector2 p = UICamera.lastTouchPosition;
		Vector3 world = transform.root.TransformPoint(new Vector3(p.x - Screen.width * 0.5f, p.y - Screen.height * 0.5f, 0f));
		return transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
	}
}

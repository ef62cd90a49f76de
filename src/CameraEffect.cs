using UnityEngine;

/// <summary>
/// Head bob of the first-person camera: while the player walks, the camera dips and rises around
/// its rest height with the distance walked, and BobStepCallback fires at each low point, which is
/// where a foot lands (PlayerSoundController plays the step sound there).
/// </summary>
public class CameraEffect : MonoBehaviour
{
	public delegate void BobStep();
	public BobStep BobStepCallback;

	// Rest height of the camera over the player's feet; GameSettings.EnableBob puts it back there.
	private float midpoint = 0.8f;
	private float bobbingAmount = 0.05f;
	// Radians of bob per unit walked: one full bob, one step, every 1.6 units.
	private float bobbingSpeed = 2f * Mathf.PI / 1.6f;

	private float phase;
	private Vector3 lastPosition;

	void OnEnable ()
	{
		lastPosition = Body().position;
	}

	void Update ()
	{
		Vector3 position = Body().position;
		Vector3 moved = position - lastPosition;
		lastPosition = position;
		moved.y = 0f;
		float walked = moved.magnitude;
		if (walked > 0.0001f) {
			float before = phase;
			phase += walked * bobbingSpeed;
			// The sine is lowest at 1.5 pi in each turn of 2 pi.
			if (Mathf.Floor((phase - 1.5f * Mathf.PI) / (2f * Mathf.PI)) != Mathf.Floor((before - 1.5f * Mathf.PI) / (2f * Mathf.PI))) {
				if (BobStepCallback != null) {
					BobStepCallback();
				}
			}
		} else {
			// Standing still, the camera settles at its rest height.
			phase = 0f;
		}
		Vector3 local = transform.localPosition;
		local.y = midpoint + Mathf.Sin(phase) * bobbingAmount;
		transform.localPosition = local;
	}

	// The camera rides on the player, so walking is read from the parent.
	private Transform Body ()
	{
		return transform.parent != null ? transform.parent : transform;
	}
}

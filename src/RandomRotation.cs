/*
 * Tilts the object about its Z axis by a random angle between min and max, once at start.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {
	public float min = -10;
	public float max = 10;

	void Start () {
		float angle = Random.Range(min, max);
		gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
	}
}

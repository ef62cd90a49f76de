/*
 * Only ensures a UIRadios sits on the same object; Awake does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(UIRadios))]
public class ResolutionInitializer : MonoBehaviour {
	void Awake () {

	}
}

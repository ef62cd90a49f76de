/*
 * Keeps this object and its children active only while the stat is below its maximum, checked at
 * start and on every change.
 */
using UnityEngine;

public class IfNotFull : MonoBehaviour
{
    public CharacterAttributeScaled stat;

    void Start () {
		stat.OnValueChanged += OnChanged;
		OnChanged(0);
	}
	
	void OnDestroy () {
		stat.OnValueChanged -= OnChanged;
	}
	
	private void OnChanged (float adj) {
		this.gameObject.SetActiveRecursively(stat.value < stat.maxValue);
	}
}

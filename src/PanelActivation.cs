/*
 * Disables LDUnlock's uitween whenever this panel is enabled, if one is set.
 */
using UnityEngine;

public class PanelActivation : MonoBehaviour {

	void OnEnable () {
        if (LDUnlock.instance.uitween != null)
        {
            LDUnlock.instance.uitween.enabled = false;
        }
	}
}

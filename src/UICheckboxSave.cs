/*
 * Mirrors a UICheckbox into PlayerPrefs under key as 1 or 0. It restores the state, or
 * defaultValue, whenever the object is enabled, and saves immediately on each change.
 */
using UnityEngine;

[RequireComponent(typeof(UICheckbox))]
public class UICheckboxSave : MonoBehaviour {

    private UICheckbox checkbox;
    public string key;
    public bool defaultValue;

    // Use this for initialization
    void Start() {
        checkbox = GetComponent<UICheckbox>();

        if (checkbox != null){
            checkbox.onStateChange += OnActivateDelegate;
        }
    }

    private void OnActivateDelegate(bool isActive){
        PlayerPrefs.SetInt(key, isActive ? 1 : 0);
        PlayerPrefs.Save();
    }

    void OnEnable(){
        // OnEnable can run before Start, so the checkbox is also looked up here.
        checkbox = checkbox ?? GetComponent<UICheckbox>();

        checkbox.isChecked = PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;

    }
}

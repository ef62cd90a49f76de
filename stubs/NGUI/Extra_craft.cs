// Stand-in for NGUI's radio checkboxes and the add-on that reports a chosen option, as the creative store's
// category buttons use them.
using UnityEngine;

public partial class UICheckbox : MonoBehaviour
{
    /// <summary>The checkboxes under this root form one group: checking one clears the others.</summary>
    public Transform radioButtonRoot;

    /// <summary>The state it starts with.</summary>
    public bool startsChecked
    {
        get { return mChecked; }
        set { mChecked = value; }
    }
}

/// <summary>
/// Beside a radio checkbox: a touch keeps it checked, clears the others of its group and sends functionName with
/// value to eventReceiver.
/// </summary>
public class UIRadioEvent : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName;
    public string value;

    void OnClick()
    {
        UICheckbox check = GetComponent<UICheckbox>();
        if (check != null)
        {
            if (check.radioButtonRoot != null)
                foreach (UICheckbox other in check.radioButtonRoot.GetComponentsInChildren<UICheckbox>())
                    if (other != check) other.isChecked = false;
            check.isChecked = true;
        }
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
    }
}

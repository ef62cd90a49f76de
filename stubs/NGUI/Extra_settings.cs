// Stand-in for the NGUI add-on the settings window uses: UIRadios, a group of options of which one is chosen.
using UnityEngine;

/// <summary>
/// A radio group: each child with a UICheckbox is an option named by its object. Touching an option chooses it and
/// clears the others; the chosen option cannot be cleared by touching it again. Every change of the selection is
/// sent to eventReceiver's functionName with the option's name.
/// </summary>
public partial class UIRadios : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";
    [SerializeField] string mSelection;

    public string selection
    {
        get { return mSelection; }
        set
        {
            if (mSelection == value) return;
            mSelection = value;
            foreach (Transform child in transform)
            {
                UICheckbox option = child.GetComponent<UICheckbox>();
                if (option != null) option.isChecked = child.name == value;
            }
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Awake()
    {
        foreach (Transform child in transform)
        {
            UICheckbox option = child.GetComponent<UICheckbox>();
            if (option == null) continue;
            string name = child.name;
            option.onStateChange += delegate(bool state)
            {
                if (state) selection = name;
                else if (name == mSelection) option.isChecked = true;
            };
        }
    }
}

public partial class UICheckbox : MonoBehaviour
{
    /// <summary>The state the checkbox starts with (a saved one included) is reported once to its receiver, so the
    /// receiver starts in step with what the checkbox shows.</summary>
    void Start()
    {
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
    }
}

using System;
using UnityEngine;

/// <summary>
/// A message window with up to three buttons. Callers set the message and each button's
/// visibility, caption and click target (an object and a method name); the window shows them while
/// it is active.
/// </summary>
public class MessageWindowModifier : MonoBehaviour
{
    [Serializable]
    public class WindowButton
    {
        public GameObject button;
        public bool visible = true;
        public string text = string.Empty;
        public GameObject target;
        public string function = string.Empty;

        public void Apply()
        {
            if (button == null)
            {
                return;
            }
            button.SetActive(visible);
            UILabel label = button.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = text;
            }
            UIButtonMessage message = button.GetComponent<UIButtonMessage>();
            if (message == null)
            {
                message = button.AddComponent<UIButtonMessage>();
            }
            message.target = target;
            message.functionName = function;
        }
    }

    public UILabel messageLabel;
    public string message = string.Empty;
    public WindowButton accept = new WindowButton();
    public WindowButton cancel = new WindowButton();
    public WindowButton ok = new WindowButton();

    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Also runs every frame, so changes made while the window is already open are shown.
    /// </summary>
    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        if (messageLabel != null)
        {
            messageLabel.text = message;
        }
        accept.Apply();
        cancel.Apply();
        ok.Apply();
    }
}

/*
 * Holds a confirm dialog's widgets and yes/no callbacks; OnClickYes and OnClickNo call them if set
 * and otherwise do nothing.
 */
using System;
using UnityEngine;

public class UIConfirm : MonoBehaviour
{
    public Action OnYes;
    public Action OnNo;

    public UILabel label;
    public GameObject yesButton;
    public GameObject noButton;
    public GameObject okButton;
    public UILabel title;
    
    void OnClickYes() {
        if (OnYes != null) {
            OnYes();
        }
    }

    void OnClickNo() {
        if (OnNo != null) {
            OnNo();
        }
    }
}

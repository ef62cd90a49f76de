/*
 * Row widget for one saved account: it shows a name in its label and, when a button is clicked,
 * passes that label text to any OnClick or OnDelete subscriber.
 */
using UnityEngine;

public class AccountDisplay : MonoBehaviour {

    public delegate void OnClickDelegate(string str);

    public event OnClickDelegate OnClick;

    public event OnClickDelegate OnDelete;

    public UILabel label;


	void Start () {
	
	}

    public void SetLabel(string str)
    {
        label.text = str;
    }

    public void OnAccountClick()
    {
        if (OnClick!=null)
        {
            OnClick(label.text);
        }
    }

    public void OnDeleteClick()
    {
        if (OnDelete != null)
        {
            OnDelete(label.text);
        }
    }

}

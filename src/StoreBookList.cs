/*
 * Builds one radio toggle per creative category except Hide as children of this object, laid out
 * in a grid, and hooks each one to OnRadio, which loads that category into storeBook. The first
 * toggle starts checked and selected, and its items load at once; OnEnable selects it again.
 */
using UnityEngine;
using System;

public class StoreBookList : MonoBehaviour
{
    public StoreBook storeBook;
    public GameObject prefab;
    public string value;
    public GameObject eventReceiver;
    public string functionName;
    private int checkedItem = 0;
    private GameObject first;
    public int padding = 30;
	/// <summary>
	/// Horizontal step between columns; padding is the vertical step between rows.
	/// </summary>
	public int cpacing = 30;
	public int colums = 1;
    public void ClearChildren()
    {
        Transform t = gameObject.transform;
        // Destroy takes effect at the end of the frame, so the child count and indexes stay valid
        // during the loop.
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject.Destroy(t.GetChild(i).gameObject);
        }
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        ClearChildren();
        int y = 0; 
		int x = 0;
		int colum = 1;
        foreach (var category in Enum.GetValues(typeof(InvBaseItem.CreativeCategory)))
        {
            if (category.ToString() == "Hide")
            {
            }
            else
            {
                GameObject go = (GameObject)GameObject.Instantiate(prefab);
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = new Vector3(x, -y, 0);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localRotation= Quaternion.identity;
				// Example with colums 2 and a spacing of 30: the first toggle goes at (0,0) and
				// moves x to 30; the second goes at (30,0), resets x and drops y by 30; the third
				// goes at (0,-30). colum is reset to 0 and raised by 1 below, so each row restarts
				// at 1.
				if(colums > colum)
				{
					x += cpacing;
				}else if(colums == colum)
				{
					x = 0;
					y += padding;
					colum = 0;
				}
                
                UILabel label = go.GetComponentInChildren<UILabel>();
                label.text = category.ToString();
                UICheckbox check = go.GetComponentInChildren<UICheckbox>();
                check.radioButtonRoot = gameObject.transform;
                // checkedItem counts the toggles created so far, so only the first one is checked,
                // default-selected and loaded.
                if (checkedItem == 0)
                {
					check.startsChecked = true;
					UIAutoButtonKey autoKey = go.GetComponent<UIAutoButtonKey>();
					autoKey.defaultSelected = true;
                    first = go;
                    storeBook.LoadItems(category.ToString());
                }
                UIRadioEvent radioEvent = go.GetComponentInChildren<UIRadioEvent>();
                radioEvent.eventReceiver = gameObject;
                radioEvent.functionName = "OnRadio";
                radioEvent.value = category.ToString();
				colum ++;
                checkedItem++;
            }
        }
        UICamera.selectedObject = first;
    }

    void OnEnable()
    {
        if (first != null)
        {
            UICamera.selectedObject = first;
        }
    }


    void OnRadio(string value)
    {
        storeBook.LoadItems(value);
    }
}

/*
 * At Start, replaces the Text's authored string with its T.UI translation, once.
 */
using UnityEngine;

public class UGUITextTranslate : MonoBehaviour {

	private string text;
	private UnityEngine.UI.Text uiText;
	void Start ()
	{
		uiText = GetComponent<UnityEngine.UI.Text> ();
		text = uiText.text;
		uiText.text = T.UI(text);
	}
}

using UnityEngine;

/// <summary>
/// The chat's typing box: SetFocus opens it with an empty input, and submitting the input
/// closes it and hands the typed text to _onFinished. The input sends its submit here.
/// </summary>
public class MyKeyBoard : MonoBehaviour {
	public delegate void OnFinished(string result);
	public OnFinished _onFinished;
	public UIInput input;

	public void SetFocus(){
		gameObject.SetActive(true);
		input.text = string.Empty;
		UICamera.selectedObject = input.gameObject;
	}

	void OnSubmit(string text){
		input.text = string.Empty;
		gameObject.SetActive(false);
		if(_onFinished != null){
			_onFinished(text);
		}
	}
}

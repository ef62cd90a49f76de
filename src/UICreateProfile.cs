/*
 * Creates a profile from the typed name, makes it DefaultCharacter and loads the play scene. Any
 * exception is logged and its message shown in errorLabel.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Create Profile")]
public class UICreateProfile : MonoBehaviour
{
    public UILabel newProfileNameInput;
    public UILabel errorLabel;
    public MenuActions menuActions;
    
    public void CreateProfile() {
        try {
            // If Create throws, the default character and the scene stay unchanged.
            CharPrefs.Create(newProfileNameInput.text);
            PlayerPrefs.SetString("DefaultCharacter", newProfileNameInput.text);
            Debug.Log("Saved default profile with name: " + PlayerPrefs.GetString("DefaultCharacter"));
            menuActions.LoadPlayScene();
        } catch (Exception e) {
            Debug.LogError(e);
            errorLabel.text = e.Message;
        }
    }
}

/*
 * Plays the audio on the DoorSound-tagged object whenever this object is clicked, unless global
 * mute is on.
 */
using UnityEngine;

public class DoorsSound : MonoBehaviour {

    GameSettings settings;
    GameObject sound;

    // Use this for initialization
    void Start()
    {
       
        sound = GameObject.FindGameObjectWithTag("DoorSound");
        

    }

    void OnClick()
    {
        if (!NGUITools.mute)
        {
            sound.audio.Play();
        }
    }

}

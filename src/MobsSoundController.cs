/*
 * Loops forever: waits five seconds, plays a random clip from sounds on this object's AudioSource
 * unless muted, then waits a random 20 to 50 seconds. Clips therefore start 25 to 55 seconds
 * apart.
 */
using UnityEngine;
using System.Collections;
using System;

public class MobsSoundController : MonoBehaviour {

    public AudioClip[] sounds;

    // Time between sounds..
    public float soundsLengthFrom = 20f;
    public float soundsLengthTo = 50f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
            
            if (!NGUITools.mute)
            {
                audio.clip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
                audio.Play();
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(soundsLengthFrom, soundsLengthTo));
        }
    }
}

/*
 * Shows text in a speech bubble, then destroys the bubble once the given time has passed as
 * counted by Helper.WaitForSecondsWithPause.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AISpeakBubble : MonoBehaviour
{
    public Text lable;

    public void OnSpeak(string text, float time, int typeSpeed)
    {
        lable.text = text;
        StartCoroutine(DestroyTimed(time));
    }

    IEnumerator DestroyTimed(float time)
    {
        yield return StartCoroutine(Helper.WaitForSecondsWithPause(time));
        Destroy(gameObject);
    }

    void OnDisable()
    {
        // Disabling the bubble also destroys it.
        if(this.gameObject != null)
            Destroy(this.gameObject);
    }
}

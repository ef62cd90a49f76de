/*
 * Every second, compares the distance from this object to the Player-tagged object with
 * musicDistance and sends BossNear or NoBoss to the player, ignoring a missing receiver. On
 * disable it stops polling and sends NoBoss once.
 */
using UnityEngine;
using System.Collections;

public class BossSoundCheck : MonoBehaviour
{
    public float musicDistance = 65f;

    // Use this for initialization
    Transform player;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        StartCoroutine(PlayCheck());
    }

    void OnDisable()
    {
        base.StopAllCoroutines();
        if (player != null) {
            player.SendMessage("NoBoss", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator PlayCheck()
    {
        while (true)
        {
            // Squared lengths are compared, so the default of 65 means a squared distance under
            // 4225 counts as near.
            Vector3 distance = player.position - transform.position;

            //Only play the music when the player is closer than specified distance from the boss.
            if (distance.sqrMagnitude < musicDistance * musicDistance)
            {
                player.SendMessage("BossNear", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                player.SendMessage("NoBoss", SendMessageOptions.DontRequireReceiver);
            }

            yield return new WaitForSeconds(1f);
        }
    }
}

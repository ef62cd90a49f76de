using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the lists, the mob spawner, the speech bubbles and the quests.
/// </summary>
public static class Helper
{
    /// <summary>
    /// Destroys every child of parent; with immediate false they go at the end of the frame, as
    /// Destroy does.
    /// </summary>
    public static void DestroyChildren(GameObject parent, bool immediate)
    {
        Transform tr = parent.transform;
        for (int i = tr.childCount - 1; i >= 0; i--)
        {
            GameObject child = tr.GetChild(i).gameObject;
            if (immediate)
                UnityEngine.Object.DestroyImmediate(child);
            else
                UnityEngine.Object.Destroy(child);
        }
    }

    /// <summary>
    /// Waits the given game seconds, not counting the time the game is paused by an open window.
    /// </summary>
    public static IEnumerator WaitForSecondsWithPause(float seconds)
    {
        float waited = 0f;
        while (waited < seconds)
        {
            yield return null;
            if (!Inventory.isPaused)
                waited += Time.deltaTime;
        }
    }

    /// <summary>
    /// Parses an enum value by its exact name; an unknown name throws ArgumentException.
    /// </summary>
    public static T ParseEnum<T>(string value) where T : struct
    {
        return (T)Enum.Parse(typeof(T), value);
    }

    /// <summary>
    /// Puts count randomly chosen entries at the front of the list, in random order.
    /// </summary>
    public static void Shuffle<T>(List<T> list, int count)
    {
        for (int i = 0; i < count; i++)
        {
            int j = UnityEngine.Random.Range(i, list.Count);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }
}

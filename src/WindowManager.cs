/*
 * Tracks open windows by name in a static table and keeps a pause flag that is true while any
 * window is registered. open acts only on a new name and close only on a registered one, and each
 * reports through its return value whether it did anything; closeAll hides every window and clears
 * the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowManager
{
    public static Dictionary<string, BaseWindow> windows = new Dictionary<string, BaseWindow>();
    static bool isPause = false;
    public static bool IsPause { get { return isPause; } }


    public static bool open(string name, BaseWindow baseWindow)
    {
        if(!windows.ContainsKey(name))
        {
            windows.Add(name, baseWindow);
            baseWindow.gameObject.SetActive(true);
            isPause = true;

            return true;
        }
        return false;
    }

    public static bool close(string name, BaseWindow baseWindow)
    {
        if(windows.ContainsKey(name))
        {
            windows.Remove(name);
            baseWindow.gameObject.SetActive(false);
            // Pause ends only when the last window is closed.
            if(windows.Count == 0)
            {
                isPause = false;
            }
            return true;
        }
        return false;
    }

    public static void closeAll()
    {
        foreach (KeyValuePair<string, BaseWindow> item in windows)
        {
            item.Value.gameObject.SetActive(false);
        }
        windows.Clear();
        isPause = false;
    }
}

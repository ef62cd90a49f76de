using System;
using System.Collections.Generic;
using Syravia.MathLib;
using UnityEngine;

/// <summary>
/// The on-screen notice: one line of coloured text shown for some seconds, the latest replacing the
/// one before. Delayed notices (a craft or repair that ends later) wait in message, ordered by the
/// time they are due, and show when that time comes. Notices may be posted from any thread.
/// </summary>
public class Notify : MonoBehaviour
{
    public class DelayedMessage
    {
        public string text;
        public Color color;
        public float seconds;
    }

    /// <summary>
    /// The crafting station whose window is open, for the notices that name it.
    /// </summary>
    public static Vector3i location;

    public static SortedList<DateTime, DelayedMessage> message = new SortedList<DateTime, DelayedMessage>();

    public UILabel label;

    static readonly object sync = new object();
    static string shownText;
    static Color shownColor;
    static float shownSeconds;
    static float hideAt = -1f;

    public static void Notification(string text, Color color, float seconds)
    {
        lock (sync)
        {
            shownText = text;
            shownColor = color;
            shownSeconds = seconds;
            // Set to the real time by the next Update, which also covers notices from other threads.
            hideAt = -1f;
        }
        Debug.Log("Notify: " + text);
    }

    /// <summary>
    /// Notices due at the same moment are kept apart by a tick each.
    /// </summary>
    public static DelayedMessage DelayedNotification(DateTime time, string text, Color color, float seconds)
    {
        DelayedMessage m = new DelayedMessage();
        m.text = text;
        m.color = color;
        m.seconds = seconds;
        lock (message)
        {
            while (message.ContainsKey(time))
            {
                time = time.AddTicks(1);
            }
            message.Add(time, m);
        }
        return m;
    }

    public static void RemoveDelayedNotification(DelayedMessage m)
    {
        lock (message)
        {
            int index = message.IndexOfValue(m);
            if (index >= 0)
            {
                message.RemoveAt(index);
            }
        }
    }

    void Update()
    {
        DelayedMessage due = null;
        lock (message)
        {
            if (message.Count > 0 && message.Keys[0] <= DateTime.Now)
            {
                due = message.Values[0];
                message.RemoveAt(0);
            }
        }
        if (due != null)
        {
            Notification(due.text, due.color, due.seconds);
        }

        if (label == null)
        {
            return;
        }
        lock (sync)
        {
            if (shownText != null && hideAt < 0f)
            {
                hideAt = Time.realtimeSinceStartup + shownSeconds;
            }
            bool visible = shownText != null && Time.realtimeSinceStartup < hideAt;
            if (visible)
            {
                label.text = shownText;
                label.color = shownColor;
            }
            else
            {
                shownText = null;
            }
            label.enabled = visible;
        }
    }
}

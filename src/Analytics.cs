using UnityEngine;

/// <summary>
/// The game's analytics sink: events and errors are reported to the log with their parameters
/// ("key:value" strings).
/// </summary>
public class Analytics
{
    public static void LogEvent(string eventName, params string[] parameters)
    {
        if (parameters == null || parameters.Length == 0)
        {
            Debug.Log("Analytics event: " + eventName);
        }
        else
        {
            Debug.Log("Analytics event: " + eventName + " (" + string.Join(", ", parameters) + ")");
        }
    }

    public static void LogError(string message, string detail, string source)
    {
        Debug.LogError("Analytics error from " + source + ": " + message + "\n" + detail);
    }
}

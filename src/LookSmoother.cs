using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Averages look input over the last timeAverage seconds and scales it by MouseSensitivity, so
/// drags and sticks turn the view smoothly. Shared by the look scripts.
/// </summary>
[Serializable]
public class LookSmoother
{
    public Vector2 MouseSensitivity = new Vector2(1f, 1f);
    public float timeAverage = 0.1f;

    private List<Vector2> samples = new List<Vector2>();
    private List<float> times = new List<float>();

    public LookSmoother()
    {
    }

    public LookSmoother(float sensitivity)
    {
        MouseSensitivity = new Vector2(sensitivity, sensitivity);
    }

    /// <summary>Takes this frame's input and returns the smoothed, scaled turn for this frame.</summary>
    public Vector2 Smooth(Vector2 input)
    {
        float now = Time.realtimeSinceStartup;
        samples.Add(input);
        times.Add(now);
        // The newest sample always stays, so a zero window means no smoothing.
        while (times.Count > 1 && now - times[0] > timeAverage)
        {
            samples.RemoveAt(0);
            times.RemoveAt(0);
        }

        Vector2 sum = Vector2.zero;
        foreach (Vector2 s in samples)
            sum += s;
        Vector2 average = sum / samples.Count;
        return new Vector2(average.x * MouseSensitivity.x, average.y * MouseSensitivity.y);
    }
}

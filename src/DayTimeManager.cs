using System;
using UnityEngine;

/// <summary>
/// Runs the day: the time of day goes round once every dayLength seconds, giving the colour of
/// the sunlight (read by the mob spawner's light check) and the fog, which thickens and darkens
/// at night.
/// </summary>
public class DayTimeManager : MonoBehaviour
{
    /// <summary>Seconds of play for one whole day.</summary>
    public float dayLength = 1200f;
    public Color daySun = Color.white;
    public Color nightSun = new Color(0.15f, 0.15f, 0.3f, 1f);
    /// <summary>Fog density by day; the night doubles it.</summary>
    public float fogDensity = 0.01f;

    [NonSerialized]
    public Color realSun = Color.white;

    private float startValue = 0.3f;
    private float startTime;

    /// <summary>
    /// The time of day, 0 to 1 from midnight to midnight (0.5 is noon); setting it moves the day
    /// there from now on.
    /// </summary>
    public float dayStart
    {
        get { return startValue; }
        set
        {
            startValue = value;
            startTime = Time.time;
        }
    }

    public float timeOfDay
    {
        get { return Mathf.Repeat(startValue + (Time.time - startTime) / dayLength, 1f); }
    }

    void Awake()
    {
        startTime = Time.time;
        UpdateSun();
    }

    void Update()
    {
        UpdateSun();
    }

    private void UpdateSun()
    {
        // Full daylight from a quarter day either side of noon, fading through dawn and dusk.
        float daylight = Mathf.Clamp01(0.5f - Mathf.Cos(timeOfDay * 2f * Mathf.PI));
        realSun = Color.Lerp(nightSun, daySun, daylight);
        RenderSettings.fogColor = realSun;
        RenderSettings.fogDensity = fogDensity * (2f - daylight);
    }
}

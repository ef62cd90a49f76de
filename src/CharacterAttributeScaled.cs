using System;
using UnityEngine;

/// <summary>
/// A stat with a current value kept between 0 and its maximum (health, mana, breath). Every
/// change is reported through OnValueChanged with the amount the value moved by (0 when only the
/// maximum changed). It refills once a second by its regeneration attribute.
/// </summary>
public class CharacterAttributeScaled : CharacterAttribute
{
    /// <summary>While set, the value never goes down.</summary>
    public bool invincible;
    public CharacterAttribute regen;

    public event Action<float> OnValueChanged;

    [SerializeField]
    private float current;
    private float lastRegen;

    public float value
    {
        get { return current; }
        set
        {
            float v = Mathf.Clamp(value, 0f, maxValue);
            if (invincible && v < current)
                return;
            float adj = v - current;
            current = v;
            if (OnValueChanged != null)
                OnValueChanged(adj);
        }
    }

    void Awake()
    {
        // A stat starts full.
        current = maxValue;
    }

    protected override void MaxChanged()
    {
        if (current > maxValue)
        {
            // Losing maximum is not damage, so it passes even while invincible.
            float adj = maxValue - current;
            current = maxValue;
            if (OnValueChanged != null)
                OnValueChanged(adj);
        }
        else if (OnValueChanged != null)
        {
            OnValueChanged(0f);
        }
    }

    void Update()
    {
        if (Time.time - lastRegen < 1f)
            return;
        lastRegen = Time.time;
        // Nothing refills while the game is paused behind a window.
        if (regen != null && regen.maxValue != 0f && current < maxValue && !Inventory.isPaused)
            value += regen.maxValue;
    }
}

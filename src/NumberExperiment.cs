/*
 * Reads one float for an A/B test from the variant component on the same object and exposes it as
 * Value. Activate initializes the variant if needed and looks the number up by element, falling
 * back to the variant's name. Value is frozen once a number is found; until then it holds the
 * serialized default and can still be set.
 */
using UnityEngine;


public class NumberExperiment : ABTestingExperiment
{
    public string element;
    [SerializeField]
    protected float _value;

    public float Value
    {
        get { return _value; }
        set
        {
            if (!_didInit)
            {
                _value = value;
            }
            else
            {
                Debug.LogWarning("EXPERIMENT: Attempted to set Value after init");
            }
        }
    }

    public override void Activate()
    {
        // Once a number is loaded, later calls do nothing.
        if (_didInit) return;

        if (_variant == null)
        {
            _variant = GetComponent<ABTestingVariant>();
        }

        if (_variant != null)
        {
            if (!_variant.DidInit)
            {
                _variant.Activate();
            }

            if (string.IsNullOrEmpty(element))
            {
                element = (_variant as SplitforceVariant).variantName;
            }

            // float.MinValue marks a missing entry. On that path _didInit stays false, so a later
            // Activate tries again.
            float value = _variant.GetDataFloat(element, float.MinValue);

            if (value != float.MinValue)
            {
                _value = value;
                _didInit = true;
            }
            else
            {
                Deactivate();
            }
        }
    }

    public override void Deactivate()
    {
    }
}

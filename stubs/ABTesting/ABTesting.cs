// Stand-in for the A/B testing SDK (a Splitforce-based service) the game uses: the manager that starts the
// service and hands out each variant's data, the variants, and the experiments built on them. There is no A/B
// experiment server here: the service starts when the game starts (ABTestingService in the first scene) with no
// experiment data, so every experiment keeps its default variant, and goals are kept in a list instead of being sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class ABTestingManager
{
    static bool initialised;
    static readonly Dictionary<string, Dictionary<string, object>> variantData = new Dictionary<string, Dictionary<string, object>>();

    /// <summary>The goals tracked so far, as "variant: goal = value", in the order they came.</summary>
    public static readonly List<string> trackedGoals = new List<string>();

    /// <summary>Raised once the service has started and variant data can be read.</summary>
    public static event Action OnInit;

    public static bool StatusDisabled
    {
        get { return !initialised; }
    }

    /// <summary>Starts the service with the data it answers: variant name, then element name and value. Raises OnInit.</summary>
    public static void Initialise(Dictionary<string, Dictionary<string, object>> data)
    {
        variantData.Clear();
        if (data != null)
            foreach (KeyValuePair<string, Dictionary<string, object>> v in data)
                variantData[v.Key] = new Dictionary<string, object>(v.Value);
        initialised = true;
        if (OnInit != null) OnInit();
    }

    internal static Dictionary<string, object> DataFor(string variantName)
    {
        Dictionary<string, object> data;
        if (variantName != null && variantData.TryGetValue(variantName, out data)) return data;
        return new Dictionary<string, object>();
    }

    internal static void TrackGoal(string variantName, string goal, int value)
    {
        trackedGoals.Add(variantName + ": " + goal + " = " + value);
    }
}

/// <summary>The service's object in the game's first scene: it starts the service once, when the game starts.</summary>
public class ABTestingService : MonoBehaviour
{
    void Awake()
    {
        if (!ABTestingManager.StatusDisabled) return;
        ABTestingManager.Initialise(null);
        Debug.Log("A/B testing service started: every experiment on its default variant");
    }
}

/// <summary>One variant of an experiment: activating it fetches its data from the manager by variantName.</summary>
public partial class ABTestingVariant : MonoBehaviour
{
    public string variantName;

    bool didInit;
    Dictionary<string, object> data = new Dictionary<string, object>();

    public bool DidInit
    {
        get { return didInit; }
    }

    public void Activate()
    {
        data = ABTestingManager.DataFor(variantName);
        didInit = true;
    }

    public void Deactivate()
    {
        data = new Dictionary<string, object>();
        didInit = false;
    }

    /// <summary>The element's number, or defaultValue when the variant has none (or it is no number).</summary>
    public float GetDataFloat(string element, float defaultValue)
    {
        object v;
        if (element == null || !data.TryGetValue(element, out v) || v == null) return defaultValue;
        try
        {
            return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            return defaultValue;
        }
    }

    public void TrackGoal(string goal, int value)
    {
        ABTestingManager.TrackGoal(variantName, goal, value);
    }
}

/// <summary>A variant as the Splitforce service names it.</summary>
public partial class SplitforceVariant : ABTestingVariant
{
}

/// <summary>Base of an experiment driven by a variant on its object.</summary>
public abstract partial class ABTestingExperiment : MonoBehaviour
{
    protected bool _didInit;
    protected ABTestingVariant _variant;

    public ABTestingVariant Variant
    {
        get { return _variant; }
    }

    public abstract void Activate();
    public abstract void Deactivate();
}

/// <summary>An experiment over several variants (one per storage row); activating it activates each of them.</summary>
public partial class ABTestingStorageExperiment : ABTestingExperiment
{
    public ABTestingVariant[] variant;

    public override void Activate()
    {
        if (_didInit || variant == null) return;
        foreach (ABTestingVariant v in variant)
            if (v != null && !v.DidInit) v.Activate();
        _didInit = true;
    }

    public override void Deactivate()
    {
        if (variant != null)
            foreach (ABTestingVariant v in variant)
                if (v != null) v.Deactivate();
        _didInit = false;
    }
}

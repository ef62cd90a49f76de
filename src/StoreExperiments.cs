/*
 * When enabled, numbers every A/B test experiment under this object in child order. It names each
 * one's SplitforceVariant "Store - Item N", starting at 1, and activates it; disabling deactivates
 * them all. Each experiment's object needs a SplitforceVariant.
 */
using UnityEngine;


public class StoreExperiments : MonoBehaviour
{
    public bool autoActivate = true;

    private void OnEnable()
    {
        int id = 1;
        foreach (ABTestingExperiment exp in gameObject.GetComponentsInChildren<ABTestingExperiment>())
        {
            var splitforce = exp.gameObject.GetComponent<SplitforceVariant>();
            splitforce.variantName = "Store - Item " + id;

            exp.Activate();

            ++id;
        }
    }

    private void OnDisable()
    {
        foreach (ABTestingExperiment exp in gameObject.GetComponentsInChildren<ABTestingExperiment>())
        {
            exp.Deactivate();
        }
    }
}

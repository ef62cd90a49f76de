/*
 * Opens the purchase confirmation panel for an ItemExperiment on the same object. VerifyPurchase
 * first has the experiment rebuild its price. It then shows the panel with description, or with
 * errorDesc when the price count is negative, and logs the offer and ask under verifyName.
 */
using UnityEngine;


public class VerifyPurchaseAccess : MonoBehaviour
{
    public Inventory settings;
    public string verifyName;
    public string description;
    public string errorDesc;
    
    public ItemExperiment experiment;

    private void Start()
    {
        settings = settings ?? GameObject.FindWithTag("Settings").GetComponent<Inventory>();
        experiment = experiment ?? GetComponent<ItemExperiment>();
    }

    private void VerifyPurchase()
    {
        if (experiment != null)
        {
            // Refreshing first keeps the shown price current, such as a skill reset cost that has
            // changed.
            experiment.RefreshAsk();

            if (experiment.AskItem != null)
            {
                // A count of -1 or below picks errorDesc.
                if (experiment.AskItem.count > -1)
                {
                    settings.ShowVerifyPurchase(experiment, description);
                }
                else
                {
                    settings.ShowVerifyPurchase(experiment, errorDesc);
                }

                Analytics.LogEvent(verifyName, "offerName:" + experiment.OfferItem.name, "offerData:" + experiment.OfferItem.data,
                "offerCount:" + experiment.OfferItem.count, "askName:" + experiment.AskItem.name, "askData:" + experiment.AskItem.data,
                "askCount:" + experiment.AskItem.count);
            }
        }
    }
}

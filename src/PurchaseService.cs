/*
 * Store button for the Creative unlock. Its SKU comes from IAPInventory by type. A completed
 * purchase sets Premium, reveals and selects the creative option, and removes this button from the
 * table.
 */
using UnityEngine;

public class PurchaseService :  PurchaseIAP 
{
    public IAPInventory.ManagedType skuType;

    /// <summary>
    /// Resolving the SKU before base.OnEnable makes the price lookup use the mapped SKU; with no
    /// inventory the inspector value stays.
    /// </summary>
    protected override void OnEnable()
    {
    	if (IAPInventory.instance != null) {
    		sku = IAPInventory.instance[skuType];
    	}
        base.OnEnable();
    }
    
	protected override void Purchase ()
	{					
		Analytics.LogEvent("Initiate creative purchase", "sku:"+ sku);	
		base.Purchase();
	}
		
	public GameObject creativeButton;
	
	protected override void OnPurchaseCompleted (PurchaseEvent receipt)
	{
		if(receipt.PurchasedItem.Id != sku) return;
		
		Analytics.LogEvent("Purchase Creative", "id:" + receipt.PurchasedItem.Id, "price:" + receipt.PurchasedItem.priceInLocalCurrency);	
		
		PlayerPrefs.SetInt("Premium", 1);
		PlayerPrefs.Save();
		
		this.creativeButton.SetActive(true);
		// Unchecks every checkbox under the parent, then checks the creative one, so it ends up
		// the only one selected.
		for(var i = 0; i < this.transform.parent.GetComponentsInChildren<UICheckbox>().Length; i++) {
			this.transform.parent.GetComponentsInChildren<UICheckbox>()[i].isChecked = false;
		}
		
		this.creativeButton.GetComponent<UICheckbox>().isChecked = true;
		// Deactivating runs OnDisable, which unsubscribes from purchase events.
		this.gameObject.SetActive(false);
		this.transform.parent.GetComponent<UITable>().Reposition();

        GameObject bannerController = GameObject.FindGameObjectWithTag("ShowAds");
        int price = (int)(receipt.PurchasedItem.priceInLocalCurrency * 100);
        if (bannerController != null)
        {
            bannerController.GetComponent<ABTestingVariant>().TrackGoal("Cash", price);
        }
        IfPremium.Activate();
	}
}

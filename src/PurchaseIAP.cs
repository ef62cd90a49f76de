/*
 * Base for store buttons. On enable it fills the price label from the item matching sku and
 * subscribes to purchase completion; on disable it unsubscribes. An unknown sku hides the object
 * before subscribing. Subclasses that change sku must do so before calling base.OnEnable.
 */
using UnityEngine;


public abstract class PurchaseIAP : MonoBehaviour
{
    public string sku;
    public UILabel priceLabel;
    public UILabel title;
    public bool checkPiracy;


    protected abstract void OnPurchaseCompleted(PurchaseEvent receipt);

    protected virtual void OnEnable()
    {
        PurchasableItem item = Unibiller.GetPurchasableItemById (sku);
        if (item == null) {
            Debug.LogWarning("PURCHASE IAP: invalid item sku: "+sku);
            gameObject.SetActive (false);
            return;
        }
        
        this.priceLabel.text = item.localizedPriceString;
        Unibiller.onPurchaseCompleteEvent += this.OnPurchaseCompleted;
    }


    protected virtual void Purchase()
    {
        Unibiller.initiatePurchase (sku, "");
    }


    protected virtual void OnDisable()
    {       
        Unibiller.onPurchaseCompleteEvent -= this.OnPurchaseCompleted;
    }
}

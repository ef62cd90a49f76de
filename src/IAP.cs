/*
 * Shows a purchase window in place of a store purchase. The static Purchase keeps the callbacks
 * and opens the window through the instance set in Start, so it must not be called before some IAP
 * has started.
 */
using UnityEngine;

public class IAP : MonoBehaviour {

    private static IAP instance;
    

    public UIButtonTween tapjoyBuyWindow;
    public UIButtonTween tapjoyCloseWindow;
	
	
    public UILabel tapjoyNameLabel;
    public UISprite tapjoyIcon;
    public UILabel tapjoyPriceLabel;

    public UIButton buyButton;
    public UIButton backButton;

    private System.Action success;
    private System.Action failure;
 
	
	
	void Start()
	{
		instance = this;
	}
	
	
	void InstancePurchase(string sku, System.Action success, System.Action failure)
	{
        this.success = success;
        this.failure = failure;
        this.tapjoyBuyWindow.OnClick();
	}

    public void OnBuy()
    {
      
    }

    /// <summary>
    /// Closing drops the success callback and runs failure once; failure is cleared before the call
    /// so a nested OnBack does not run it again.
    /// </summary>
    public void OnBack()
    {
        this.tapjoyCloseWindow.OnClick();
        success = null;
        if (failure != null) 
        {
            var cb = failure;
            failure = null;
            cb();
        }
    }

    public static void Purchase(string sku, System.Action success, System.Action failure)
    {
        instance.InstancePurchase(sku, success, failure);
    }
}

/*
 * Store button for a diamond pack. It shows the pack size, possibly taken from a number
 * experiment, and on a matching completed purchase checks the receipt signature before awarding
 * the diamonds. A verified purchase is also recorded in DiamondDataPrefs, sets Premium in
 * PlayerPrefs and reports the price as a Cash goal.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;


public class PurchasePack : PurchaseIAP
{
	public UILabel countLabel;
    
    public int diamondCount;
    
    public NumberExperiment number;
	
	
	/// <summary>
	/// The receipt must be a JSON object holding "json" and "signature" strings, and the signature
	/// over the "json" text is checked against the embedded RSA public key. On failure a
	/// pirated-purchase event is logged and nothing is awarded.
	/// </summary>
	bool verify(PurchaseEvent receipt, int diamondCount) 
	{	
		var map = (Dictionary<string,object>) Unibill.Impl.MiniJSON.jsonDecode(receipt.Receipt);


		string publicKey = "<RSAKeyValue><Modulus>g5vpn7iY26R5XzpT7nXdL43UrfKMhWlVVcLGhg83Yw5vVTan99wGmOw1OjQCGRrqcrIdGWFR7r7DHsNiqukmyKHDTq17QIJRP9+bWVvT8peTmVJWTbjVxxlAUymAWK+MOx0qE/lDrUdXLLJuhTn5WBj0MWG4JoOkzZtPse+fqUKc1SBMNk/gDV9tDWgpxrdSNSDN97ncOuYF+6sQDn4ye7VC4OTOeX68yaHYnHhGc+Sp3b+4DQvHY+fbIxrI/+6Nev7IUUkPF3NJfnuy0n0+APx/0bcd+Gr4DDmsWQiEXph3VtOoJFzTraR/3WgW8E/FLH5/tD4Bgl6K9+pR8iUMIQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		if (!verify((string)map ["json"], (string)map ["signature"], publicKey)) 
		{
			P.SetPirate ();
			Analytics.LogEvent("Pirated Purchase", "pack:"+ receipt.PurchasedItem.Id, "price:"+receipt.PurchasedItem.priceInLocalCurrency);	
			return false;
		}

		return true;
	}
	
    /// <summary>
    /// RSA with SHA-1 over the UTF-8 bytes of message; malformed base64, a bad key or any other
    /// exception is logged and yields false.
    /// </summary>
    public static bool verify(string message, string base64Signature, string publicKey)
	    {
	        bool result = false;
	        try
	        {
	            RSACryptoServiceProvider csp = new RSACryptoServiceProvider();
	            csp.FromXmlString(publicKey);
	            byte[] sig = Convert.FromBase64String(base64Signature);
	            SHA1Managed sha = new SHA1Managed();
	            byte[] data = Encoding.UTF8.GetBytes(message);
	            result = csp.VerifyData(data, sha, sig);
	        }
	        catch (Exception e)
	        {
	            Debug.LogError(e);
	        }
	        return result;
	    }
    

	
	/// <summary>
	/// The experiment value overrides the inspector count, truncated to int, and the label is set
	/// before the base looks up the price.
	/// </summary>
	protected override void OnEnable()
	{
		if (number!=null) {
			number.Activate();
			diamondCount = (int)number.Value;
		}
		
		countLabel.text = diamondCount.ToString();
		base.OnEnable();
	}	
	protected override void Purchase ()
	{					
		Analytics.LogEvent("Initiate diamond purchase", "pack:"+ sku);	
		base.Purchase();
	}
	
	protected override void OnDisable ()
	{
		if (number!=null) {
			number.Deactivate();
		}
		base.OnDisable ();
	}
	protected override void OnPurchaseCompleted (PurchaseEvent receipt)
	{
		// Every enabled purchase button gets every completion event, so each one ignores SKUs
		// other than its own.
		if(receipt.PurchasedItem.Id != sku) return;
	
		if (!verify(receipt, diamondCount)) return;
	
		Analytics.LogEvent("Purchase Pack", "pack:" + receipt.PurchasedItem.Id, "price:" + receipt.PurchasedItem.priceInLocalCurrency);	
		
		// Awarded before the change is logged; payDiamond saves the log file immediately.
		DiamondManager.Award(diamondCount);
		
		DiamondDataPrefs.GetInstance().payDiamond(diamondCount, DateTime.Now.ToString());
		PlayerPrefs.SetInt("Premium", 1);
		PlayerPrefs.Save();

		if(!P.IsPirate()) {
	    	// Price in hundredths, truncated, so 2.50 becomes 250.
	    	int price = (int)(receipt.PurchasedItem.priceInLocalCurrency*100);
	    	if (number != null && number.Variant != null && number.Variant.DidInit) number.Variant.TrackGoal ("Cash", price);

            GameObject bannerController = GameObject.FindGameObjectWithTag("ShowAds");
            if (bannerController != null)
            {
                bannerController.GetComponent<ABTestingVariant>().TrackGoal("Cash", price);
            }
	    }	
        
        IfPremium.Activate();
	}
}

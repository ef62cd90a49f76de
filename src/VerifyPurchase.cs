/*
 * Fills the purchase confirmation panel with the offered item, its price and a purchase button,
 * and remembers which object asked for it. Activate shows or hides each part according to which
 * items are given. Confirming closes the panel through the settings inventory and sends
 * CheckPurchase to the remembered object, which then checks funds and completes the trade.
 */
using UnityEngine;

public class VerifyPurchase : MonoBehaviour
{
    public Inventory settings;

    public UISprite offerIcon;
    public UILabel offerName;
    public UILabel offerDesc;

    public UISprite askIcon;
    public UILabel askCost;

    public GameObject purchaseButton;

    private GameObject reference;

    private void Start()
    {
        settings = settings ?? GameObject.FindWithTag("Settings").GetComponent<Inventory>();
    }

    public void Activate(GameObject reference, InvGameItem offerItem, InvGameItem askItem, string desc)
    {
        this.reference = reference;

        if (offerItem != null)
        {
            offerIcon.atlas = offerItem.iconAtlas;
            offerIcon.spriteName = offerItem.iconName;
            offerIcon.color = offerItem.color;

            offerName.text = offerItem.itemName;
            // A non-empty desc is looked up through T.Items in place of the item's own
            // description.
            offerDesc.text = (string.IsNullOrEmpty(desc) ? offerItem.itemDesc : T.Items(desc));

            offerIcon.enabled = true;
            offerName.enabled = true;
            offerDesc.enabled = true;
        }
        else
        {
            offerIcon.enabled = false;
            offerName.enabled = false;
            offerDesc.enabled = false;
        }

        if (askItem != null)
        {
            // A negative price hides the button and returns early, so the price icon and text keep
            // what the last showing set.
            if(askItem.count<0)
            {
                purchaseButton.SetActive(false);
                return;
            }
            purchaseButton.SetActive(true);
            askIcon.atlas = askItem.iconAtlas;
            askIcon.spriteName = askItem.iconName;
            askIcon.color = askItem.color;

            askCost.text = askItem.count.ToString();
            Debug.Log("修改价格="+askCost.text);
            if (askItem.name == "Diamond")
            {
                askCost.color = new Color(43.0F / 255.0F, 101.0F / 255.0F, 160.0F / 255.0F);
                askCost.effectColor = Color.white;
            }
            else
            {
                askCost.color = Color.white;
                askCost.effectColor = Color.black;
            }
        }
        else
        {
            purchaseButton.SetActive(false);
        }
    }
    
    private void Purchase()
    {
        settings.CloseVerifyPurchase();
        // reference must have a method named CheckPurchase, since SendMessage calls it by name on
        // that object's components.
        reference.SendMessage("CheckPurchase");
    }
}

/*
 * One trade slot of a store: it shows what is offered and what it costs, opens the confirmation
 * panel and carries out the trade. Pending offer and ask definitions placed in _offerItem and
 * _askItem are turned into inventory items on the next enable, displayed, then cleared.
 * VerifyPurchase passes this object and its items to the settings panel, whose confirm button
 * calls CheckPurchase here. CheckPurchase checks funds and room; Purchase then pays, collects the
 * offer, plays a sound, saves and logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StoreItem : MonoBehaviour
{
    public InventoryCollector inventory;
    public Inventory settings;
    public string description;

    [SerializeField]
    private DisplayCount display;

    public InvDatabase.GameItem _offerItem;
    [SerializeField]
    private UISprite offerIcon;
    [SerializeField]
    private UILabel offerLabel;

    public InvDatabase.GameItem _askItem;
    [SerializeField]
    private UISprite askIcon;
    [SerializeField]
    private UILabel askLabel;

    private InvGameItem offerItem;
    private InvGameItem askItem;

    private void Start()
    {
        // Falls back to the objects tagged Inventory and Settings when the references are not
        // assigned.
        inventory = inventory ?? GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
        settings = settings ?? GameObject.FindWithTag("Settings").GetComponent<Inventory>();
    }

    private void OnEnable()
    {
        // Clearing the pending definition means a later enable without a new one keeps showing the
        // last trade.
        if (_offerItem != null)
        {
            InvGameItem offer = InvDatabase.CreateItem(_offerItem);
            // Counts are scaled by durability: an offer of 2 with durability 3 becomes 6.
            offer.count *= offer.durability;
            UpdateOffer(offer, offerIcon, offerLabel);
            _offerItem = null;
        }

        if (_askItem != null)
        {
            InvGameItem ask = InvDatabase.CreateItem(_askItem);
            ask.count *= ask.durability;
            UpdateAsk(ask, askIcon, askLabel);
            _askItem = null;
        }
    }

    private void VerifyPurchase()
    {
        // This object is passed as the reference that the confirmation panel sends CheckPurchase
        // back to.
        settings.ShowVerifyPurchase(gameObject, offerItem, askItem, description);

        Analytics.LogEvent("Verify NPC Purchase", "offerName:" + offerItem.name, "offerData:" + offerItem.data,
            "offerCount:" + offerItem.count, "askName:" + askItem.name, "askData:" + askItem.data,
            "askCount:" + askItem.count);
    }

    private bool CanPurchase()
    {
        // The trade needs both the price and room in the inventory for the offer. The price is
        // inventory items, or the diamond balance for diamonds, and each failure shows its own
        // notice.
        if (inventory.CanRemove(askItem) || (askItem.name == "Diamond" && DiamondManager.value >= askItem.count))
        {
            if (inventory.CanCollect(offerItem))
            {
                return true;
            }
            else
            {
                Analytics.LogEvent("Purchased Item Failed", "offerName:" + offerItem.name, "offerData:" + offerItem.data,
                    "offerCount:" + offerItem.count, "askName:" + askItem.name, "askData:" + askItem.data,
                    "askCount:" + askItem.count);
                Notify.Notification(T.UI("Not enough room in inventory."), Color.red, 2.0F);
            }
        }
        else
        {
            if (askItem.name == "Diamond")
            {
                GameObject.FindWithTag("Settings").GetComponent<Inventory>().ShowMoreDiamond(askItem.count);
            }
            else
            {
                Notify.Notification(string.Format(T.UI("You don't have enough {0}."), T.UI(askItem.name)), Color.red,
                    2.0F);
            }
        }

        return false;
    }

    public virtual void Purchase()
    {
        if (askItem.name == "Diamond")
        {
            // Diamonds are spent from the diamond balance rather than removed from the inventory.
            DiamondManager.Spend(askItem.count);
            DiamondDataPrefs.GetInstance().payDiamond(askItem.count, System.DateTime.Now.ToString());
            LDReYun.GameSetEconomy(offerItem.itemName, 1, askItem.count);
            UmengStatistics.BuyOfTotal(offerItem.name, 1, askItem.count);
        }
        else
        {
            inventory.Remove(askItem.name, askItem.data, askItem.count);
        }

        // The offer is collected only after the price is taken.
        inventory.Collect(offerItem.name, offerItem.data, offerItem.count);

        if (!NGUITools.mute)
        {
            GameObject.FindWithTag("PurchaseSounds").audio.Play();
        }

        CharPrefs.Current().Save();

        Analytics.LogEvent("Purchased Item", "offerName:" + offerItem.name, "offerData:" + offerItem.data,
            "offerCount:" + offerItem.count, "askName:" + askItem.name, "askData:" + askItem.data, "askCount:" + askItem.count);
    }

    public virtual void CheckPurchase()
    {
        if (CanPurchase() && DiamondManager.CanCostDiamond())
        {
            Purchase();
            // The count display is refreshed only after a purchase that went through.
            display.Refresh();
            Notify.Notification(T.UI("Purchase successful!"), Color.green, 2.0F);
        }
    }

    private void UpdateOffer(InvGameItem item, UISprite icon, UILabel count)
    {
        if (item != null)
        {
            offerItem = item;

            icon.atlas = item.iconAtlas;
            icon.spriteName = item.iconName;
            icon.color = item.color;
            icon.enabled = true;

            int stackCount = item.stackCount;
            count.text = "X " + stackCount;
            // The offer count is shown only for stacks of more than one, while the ask count below
            // is always shown.
            count.enabled = (stackCount > 1);
        }
        else
        {
            Debug.LogWarning("STORE ITEM: Offer invalid");
            icon.enabled = false;
            count.enabled = false;
        }
    }

    private void UpdateAsk(InvGameItem item, UISprite icon, UILabel count)
    {
        if (item != null)
        {
            askItem = item;

            icon.atlas = item.iconAtlas;
            icon.spriteName = item.iconName;
            icon.color = item.color;
            icon.enabled = true;

            int stackCount = item.stackCount;
            count.text = stackCount.ToString();
            count.enabled = true;

            // Diamond prices use their own label colour with a white outline; other prices are
            // white with a black outline.
            if (item.name == "Diamond")
            {
                count.color = new Color(43.0F / 255.0F, 101.0F / 255.0F, 160.0F / 255.0F);
                count.effectColor = Color.white;
            }
            else
            {
                count.color = Color.white;
                count.effectColor = Color.black;
            }
        }
        else
        {
            Debug.LogWarning("STORE ITEM: Ask invalid");
            icon.enabled = false;
            count.enabled = false;
        }
    }
}

/*
 * Sells one extra storage row, priced by an A/B test number. OnEnable activates the
 * NumberExperiment and builds the price label and the ask item from its value. CheckPurchase
 * checks the player's funds, then Purchase unlocks storage, takes payment, refreshes the row
 * display, saves and logs. After a successful purchase the offer object hides itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StorageRowPurchase : ItemExperiment
{
    public StorageLockedRows rows;
    public InventoryStorage storage;
    public int unlockCount;

    public NumberExperiment number;

    public UILabel price;

    public string askName;
    public byte askData;
    private int askCount;


    public void OnEnable()
    {
        number.Activate();

        // The cast truncates, so a value of 12.9 gives a price of 12. If the number failed to
        // load, Value is the serialized default.
        askCount = (int)number.Value;
        price.text = askCount.ToString();

        _offerItem = InvDatabase.CreateItem("Storage Row", 0, 1);
        _askItem = InvDatabase.CreateItem(askName, askData, askCount);
    }

    private void OnDisable()
    {
        number.Deactivate();
    }

    protected override void Start()
    {
        // Uses the storage of the StorageLockedRows when none is assigned directly.
        storage = storage ?? rows.storage;
        inventory = inventory ?? GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
    }

    public override bool CanPurchase()
    {
        // A negative number blocks the sale before funds are checked.
        if (number.Value < 0)
        {
            Debug.LogWarning("Value: " + number.Value);
            return false;
        }

        if (inventory.CanRemove(askName, askData, askCount) ||
            (askName == "Diamond" && DiamondManager.value >= askCount))
        {
            return true;
        }
        else
        {
            if (askName == "Diamond")
            {
                GameObject.FindWithTag("Settings").GetComponent<Inventory>().ShowMoreDiamond(askCount);
            }
            else
            {
                Notify.Notification("You don't have enough " + askName + ".", Color.red, 2.0F);
                Debug.Log(askName);
            }
        }

        return false;
    }

    public override void Purchase()
    {
        // Storage is unlocked before payment, so if Unlock throws, the player sees the failure
        // notice and nothing is charged.
        try
        {
            storage = storage ?? rows.storage;
            storage.Unlock(unlockCount);
        }
        catch (Exception)
        {
            Notify.Notification("扩充失败", Color.red, 2.0F);
            return;
        }

        if (askName == "Diamond")
        {
            DiamondManager.Spend(askCount);
            DiamondDataPrefs.GetInstance().payDiamond(askCount, System.DateTime.Now.ToString());
            LDReYun.GameSetEconomy("背包", 1, askCount);
            UmengStatistics.BuyOfTotal("背包", 1, askCount);
        }
        else
        {
            inventory.Remove(askName, askData, askCount);
        }

        if (!NGUITools.mute)
        {
            GameObject.FindWithTag("PurchaseSounds").audio.Play();
        }

        // rows is optional; without it the visible rows are not updated.
        if (rows != null)
        {
            rows.Refresh();
        }

        // Saves the character data after both the unlock and the payment.
        CharPrefs.Current().Save();

        Analytics.LogEvent("Purchased Storage Row", "offerName:" + _offerItem.name, "offerData:" + _offerItem.data,
            "offerCount:" + _offerItem.count, "askName:" + _askItem.name, "askData:" + _askItem.data,
            "askCount:" + _askItem.count);
    }

    public override void CheckPurchase()
    {
        if (CanPurchase() && DiamondManager.CanCostDiamond())
        {
            Purchase();

            // Hides the offer once it is bought, which also runs OnDisable and deactivates the
            // number.
            gameObject.SetActive(false);
        }
    }
}

/*
 * Sells a skill reset from the store. The price comes from the stats collector's reset cost, not
 * from the experiment number; RefreshAsk reads it fresh and builds the ask item that CheckPurchase
 * later reports. The NumberExperiment only gates purchases, where a negative value blocks them,
 * and supplies the variant for goal tracking. Payment is in diamonds or in the inventory item
 * named by askName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SkillResetPurchase : ItemExperiment
{
    public StatsCollector stats;
    public NumberExperiment number;

    public UILabel price;

    public string askName;
    public byte askData;
    private int askCount;


    private void Awake()
    {
        // Falls back to the StatsCollector on the object tagged Settings when none is assigned.
        stats = stats ?? GameObject.FindGameObjectWithTag("Settings").GetComponent<StatsCollector>();
    }

    public void OnEnable()
    {
        number.Activate();

        _offerItem = InvDatabase.CreateItem("Skill Reset", 0, 1);
    }

    private void OnDisable()
    {
        number.Deactivate();
    }

    /// <summary>
    /// Must run before CheckPurchase, since it sets askCount and _askItem, which the check and the
    /// goal tracking read.
    /// </summary>
    public override void RefreshAsk()
    {
        askCount = stats.ResetSkillCost;
        price.text = askCount.ToString();
        _askItem = InvDatabase.CreateItem(askName, askData, askCount);
    }

    protected override void Start()
    {
        inventory = inventory ?? GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
    }

    public override bool CanPurchase()
    {
        if (number.Value < 0)
        {
            Debug.LogWarning("Value: " + number.Value);
            return false;
        }

        // Passes when the inventory holds enough of the ask item or, for diamonds, when the
        // diamond balance covers the cost.
        if (inventory.CanRemove(askName, askData, askCount) ||
            (askName == "Diamond" && DiamondManager.value >= askCount))
        {
            return true;
        }
        else
        {
            if (askName == "Diamond")
            {
                stats.GetComponent<Inventory>().ShowMoreDiamond(askCount);
            }

            else
            {
                Notify.Notification("You don't have enough " + askName + ".", Color.red, 2.0F);
            }
        }

        return false;
    }

    public override void Purchase()
    {
        if (askName == "Diamond")
        {
            DiamondManager.Spend(askCount);
            DiamondDataPrefs.GetInstance().payDiamond(askCount, System.DateTime.Now.ToString());
            // The diamond economy events are sent only when this flag is set; the spend itself
            // always happens.
            if (LDReYun.ISDebug)
            {
                //等级
                int iRoleLevel = CharPrefs.Current().GetInt("Current Level");

                LDReYun.GameSetEconomy("技能点", 1, askCount);   //道具类型
                UmengStatistics.BuyOfTotal("技能点", 1, askCount);
            }
        }
        else
        {
            inventory.Remove(askName, askData, askCount);
        }

        if (!NGUITools.mute)
        {
            GameObject.FindWithTag("PurchaseSounds").audio.Play();
        }

        // Runs only after payment has been taken.
        stats.ResetSkillsPurchase();
    }

    public override void CheckPurchase()
    {
        if (CanPurchase() && DiamondManager.CanCostDiamond())
        {
            Purchase();

            var variant = number.Variant;
            // The goal is reported only for a variant that has initialized, with the ask count as
            // its value.
            if (variant != null && variant.DidInit)
            {
                variant.TrackGoal("Purchased", _askItem.count);
            }
        }
    }
}

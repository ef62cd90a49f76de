/*
 * Makes Hammer items the fuel for repairs. Only as many hammers count as the item in repairSlot
 * needs, which is its durability less topStack. Non-hammer items and an empty repairSlot give no
 * time and consume nothing.
 */
using UnityEngine;

public class UICraftingSlotTimedItem : UICraftingSlotTimed
{
    public UICraftingSlot repairSlot;
    /// <summary>
    /// With durability 50, topStack 45 and 8 hammers, 5 count, and at rate 2 they last 2.5 minutes.
    /// </summary>
    public override double TotalBurnTime
    {
        get
        {
            InvGameItem item = observedItem;
            if (item != null && item.name.Contains("Hammer"))
            {
                InvGameItem repairItem = repairSlot.observedItem;
                if (repairItem != null)
                {
                    int needed = repairItem.durability - repairItem.topStack;
                    int count = Mathf.Min(needed, item.count);
                    if (count > 0)
                        return count / energyConsumptionRate;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Hammers used are rounded up from the minutes: at rate 2, 1.2 minutes uses 3. The needed
    /// count only decides whether any are used.
    /// </summary>
    public override void ConsumeEnergy(double minutes)
    {
        InvGameItem item = observedItem;
        if (item != null && item.name.Contains("Hammer"))
        {
            InvGameItem repairItem = repairSlot.observedItem;
            if (repairItem != null)
            {
                int needed = repairItem.durability - repairItem.topStack;
                int count = Mathf.Min(needed, item.count);
                if (count > 0)
                {
                    // Each hammer lasts 1 / energyConsumptionRate minutes.
                    float rate = (float)(1 / energyConsumptionRate);
                    int use = Mathf.CeilToInt((float)minutes / rate); 
                    item.count -= use;
                    UpdateItem();
                }
            }
        }
    }
}

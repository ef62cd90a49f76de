/*
 * Treats the observed item as fuel: each unit holds its base item's energy, and
 * energyConsumptionRate units of energy burn per minute. Items without energy give no burn time
 * and are never consumed.
 */
using UnityEngine;

public class UICraftingSlotTimed : UICraftingSlot
{
    public double energyConsumptionRate = 1;

    /// <summary>
    /// Burn minutes for the whole stack: energy 10, stackCount 3 and rate 2 give 15.
    /// </summary>
    public virtual double TotalBurnTime
    {
        get
        {
            InvGameItem item = observedItem;
            if (item != null)
            {
                int e = item.baseItem.energy;
                if (e > 0)
                    return e * item.stackCount / energyConsumptionRate;
            }
            return 0;
        }
    }

    /// <summary>
    /// Energy needed for the given minutes, rounded up: 2.5 minutes at rate 1 needs 3.
    /// </summary>
    public int RequiredEnergy(double minutes)
    {
        return Mathf.CeilToInt((float)(minutes * energyConsumptionRate));
    }

    /// <summary>
    /// Removes enough units to cover the minutes, rounding up: energy 10 at rate 2 lasts 5 minutes
    /// a unit, so 7 minutes uses 2 units.
    /// </summary>
    public virtual void ConsumeEnergy(double minutes)
    {
        InvGameItem item = observedItem;
        if (item != null)
        {
            int e = item.baseItem.energy;
            if (e > 0)
            {
                float rate = (float)(e / energyConsumptionRate);
                int count = Mathf.CeilToInt((float)minutes / rate); 
                item.count -= count;
                UpdateItem();
            }
        }
    }
}

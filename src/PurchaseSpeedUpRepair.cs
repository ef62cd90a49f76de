/*
 * Speed-up variant whose price multiplies costPerMinute by the externally set cost instead of the
 * remaining minutes; costPerMinute can come from a number experiment.
 */
using UnityEngine;
using System;

public class PurchaseSpeedUpRepair : PurchaseSpeedUp
{
	public NumberExperiment number;

	[System.NonSerialized]
	public double cost;
	
	public void Activate ()
	{
	    if (variant!=null) variant.Activate();
	    if (number!=null) {
		    number.Activate();
		    costPerMinute = number.Value;
		} else {
			Debug.LogWarning("PURCHASE REPAIR: number experiment (null)");
		}
	}

	public void Deactivate()
	{
		if (number!=null) number.Deactivate();
		if (variant!=null) variant.Deactivate();
	}
	
	protected override void Update () {
		
		// cost is not serialized and starts at 0, which gives a price of 0 until it is set; a
		// negative value ends the offer.
		if (cost < 0) {
			Debug.Log("PURCHASE REPAIR: Ending timer");
			this.enabled = false;
		} else {
			currentCost = (int) Math.Ceiling(costPerMinute * cost);
			labelCost.text = currentCost.ToString();
		}
	}
}

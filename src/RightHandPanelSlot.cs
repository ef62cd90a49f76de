/*
 * An equipment slot whose Start runs only the base slot setup.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class RightHandPanelSlot : UIEquipmentSlot
{
	public override void Start ()
	{
		base.Start();
	}
}

/*
 * Plain data record; XmlSerializer writes sku as an attribute and the other fields as elements.
 */
using UnityEngine;


public class UpgradeProduct 
{
	[System.Xml.Serialization.XmlAttributeAttribute]
	public string sku;
	public int[] price;
	public string title;
	public string sprite;
	public string description;
}

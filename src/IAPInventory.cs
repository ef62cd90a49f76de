/*
 * Turns the serialized list of type/SKU pairs into a lookup during the first instance's Awake; the
 * indexer returns null for an unmapped type.
 */
using UnityEngine;
using System.Collections.Generic;


public class IAPInventory : MonoBehaviour 
{
	public enum ManagedType : byte 
	{
		Creative,
	}

	[System.Serializable]
	public class Reference 
	{
		public ManagedType type;
		public string sku;
	}
	
	
	public static IAPInventory instance;
	
	public List<Reference> managedSKUReference = new List<Reference>();

	public Dictionary<ManagedType,string> managedSKU;

	public string this[ManagedType type] {
		get {
			string sku = null;
			managedSKU.TryGetValue(type,out sku);
			return sku;
		}
	}

	public static bool hasCreative {
		get { return true;}
	}

	void Awake() 
	{
		// Later instances keep their list and leave managedSKU null.
		if (instance != null)
			return;
		
		instance = this;
		managedSKU = new Dictionary<ManagedType, string>();
		
		foreach (Reference reference in managedSKUReference) 
		{
			// A repeated type keeps the last SKU listed.
			managedSKU[reference.type] = reference.sku;
		}
		
		managedSKUReference = null;
	}
}

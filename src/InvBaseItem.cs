using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for items. Items are used directly for inventory, but are also inherited from to be extended for equipment.
/// </summary>
[System.Serializable]
public class InvBaseItem
{
	public enum Slot{ None, Weapon, LeftHand, Hat, Shirt, Pants, Neck, Ring, Vehicles, Item, Boots, _LastDoNotUse}

	public enum CreativeCategory{ Blocks, Items, Weapons, Tools, Armor, Animals, Plants, Vehicles, Hide };
	
	/// <summary>
	/// The enum is a byte and all eight bits are taken, so another flag needs a wider type.
	/// </summary>
	[System.Flags]
	public enum Option : byte
	{
		/// <summary>
		/// May be stacked, contains useable RYB Data
		/// BITMASK: 
		/// 1
		/// </summary>
		
		Collectable = 1 << 0,
		
		/// <summary>
		/// Consumable
		/// BITMASK: 
		/// 2
		/// </summary>
		
		Consumable = 1 << 1,
		
		/// <summary>
		/// Requires two hands
		/// BITMASK: 
		/// 4
		/// </summary>
		
		TwoHanded = 1 << 2,
	
		/// <summary>
		/// Should no appear in creative inventory
		/// BITMASK: 
		/// 8
		/// </summary>
		
		NotCreative = 1 <<3, 
		
	
		/// <summary>
		/// Spawner
		/// BITMASK: 
		/// 16
		/// </summary>
		
		Spawner = 1 << 4, 
		
		/// <summary>
		/// Has RYB Data. 
		/// BITMASK: 
		/// 32
		/// </summary>
		
		RYB = 1 << 5,
		
		RYBLight = 1 << 6,
		
		/// <summary>
		/// Always combines with cursor, effectivly decreading stack count each time
		/// </summary>
		AlwaysCombine = 1 << 7,
	}
	
	public int id16;
	public string name;
	public Color color = Color.white;
	public string iconName = string.Empty;
	public InvBaseItem.Option options = Option.Collectable;
	public Slot slot;
	public List<InvStat> stats;
	public List<InvEffect> effects;
	public GameObject attachment;
	public GameObject loot;
	public int durability = 1;
	public UIAtlas iconAtlas;
	public CreativeCategory category;
	public int price;
	

	static bool HasOption(Option param, Option flag)
	{
		// True only when every bit of flag is set, so a combined flag needs all of its bits.
		return (param & flag) == flag;	
	}

	public bool collectable { get{ return HasOption(options, Option.Collectable);} }

	public bool consumable  { get{ return HasOption(options, Option.Consumable);} }

	public bool twoHanded { get {return HasOption(options, Option.TwoHanded);} }

	public bool spawner { get {return HasOption(options, Option.Spawner);} }

	public bool isRYB { get {return HasOption(options, Option.RYB);} }

	public bool isRYBLight { get {return HasOption(options, Option.RYBLight);} }

	public bool hideFromCreative { get {return HasOption(options, Option.NotCreative);}	}

	public bool alwaysCombine { get {return HasOption(options, Option.AlwaysCombine);}	}

	/// <summary>
	/// Returns energy value of the item based on effects list or NULL if not found
	/// </summary>
	public int energy {
		get { 
			// Returns the first Energy effect's amount truncated to int, or 0 if there is none.
			// Unlike FindEffect, this needs a non-null effects list.
			if(effects.Count == 0) return 0; 

			foreach(var effect in effects)
			{
				if(effect.id == InvEffect.Identifier.Energy)
					return (int)effect.amount; 
			}
			
			return 0; 
		}
	}

	/// <summary>
	/// Shortcut method for looking up effects
	/// </summary>
	public InvEffect FindEffect(byte key)
    {
		// Matches on the combined key from InvEffect.GetKey, so the same id with the other
		// modifier does not match. A null list gives null.
		if (effects != null)
			foreach (var effect in effects)
				if (InvEffect.GetKey(effect.id, effect.modifier) == key)
					return effect;

		return null; 
	}

	public void ApplyEffects(GameObject user, GameObject target)
	{
		// Effects are applied in list order.
		if (effects != null)
			foreach (var effect in effects)
				effect.Apply(user, target, this );
	}

	public void ApplyEffects(GameObject user, GameObject target, Vector3 location)
	{
		if (effects != null)
			foreach (var effect in effects)
				effect.Apply(user, target, this, location);
	}
}

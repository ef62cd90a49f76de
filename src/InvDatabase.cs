using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The item list of the game, read once from Resources/Items.xml. Base item ids are the 1-based
/// positions in that list; stacks are saved by name, so the ids never leave a session.
/// </summary>
public class InvDatabase
{
	/// <summary>
	/// An item named for the inspector or a server reply; InvDatabase.CreateItem turns it into a
	/// stack.
	/// </summary>
	[Serializable]
	public class GameItem
	{
		public string name;
		public int count = 1;
		public byte data;

		public GameItem()
		{
		}

		public GameItem Clone()
		{
			GameItem copy = new GameItem();
			copy.name = name;
			copy.count = count;
			copy.data = data;
			return copy;
		}
	}

	static List<InvBaseItem> items;
	static Dictionary<string, InvBaseItem> byName;

	static void Load()
	{
		if (items != null)
			return;
		items = new List<InvBaseItem>();
		byName = new Dictionary<string, InvBaseItem>();

		TextAsset text = Resources.Load("Items", typeof(TextAsset)) as TextAsset;
		if (text == null)
		{
			Debug.LogError("INVENTORY DATABASE: Resources/Items is missing");
			return;
		}

		XElement root = XDocument.Parse(text.text).Root;
		UIAtlas atlas = LoadAtlas(Attribute(root, "atlas", "Items"));
		foreach (XElement element in root.Elements("item"))
		{
			InvBaseItem item = new InvBaseItem();
			item.id16 = items.Count + 1;
			item.name = Attribute(element, "name", null);
			item.iconName = Attribute(element, "icon", item.name);
			item.iconAtlas = atlas;
			item.options = (InvBaseItem.Option)Enum.Parse(typeof(InvBaseItem.Option), Attribute(element, "options", "Collectable"));
			item.slot = (InvBaseItem.Slot)Enum.Parse(typeof(InvBaseItem.Slot), Attribute(element, "slot", "None"));
			item.category = (InvBaseItem.CreativeCategory)Enum.Parse(typeof(InvBaseItem.CreativeCategory), Attribute(element, "category", "Items"));
			item.durability = int.Parse(Attribute(element, "durability", "1"));
			item.price = int.Parse(Attribute(element, "price", "0"));

			string color = Attribute(element, "color", null);
			if (color != null)
				item.color = HexColor(color);

			// Prefabs come from the registered builders; an item without one is simply not shown
			// in the world.
			string attachment = Attribute(element, "attachment", null);
			if (attachment != null)
				item.attachment = Resources.Load(attachment, typeof(GameObject)) as GameObject;
			string loot = Attribute(element, "loot", "Loot/" + item.name);
			item.loot = Resources.Load(loot, typeof(GameObject)) as GameObject;

			// Both lists always exist, because InvBaseItem.energy reads effects without a null check.
			item.effects = new List<InvEffect>();
			foreach (XElement e in element.Elements("effect"))
			{
				InvEffect effect = new InvEffect();
				effect.id = (InvEffect.Identifier)Enum.Parse(typeof(InvEffect.Identifier), Attribute(e, "id", "None"));
				effect.modifier = (InvEffect.Modifier)Enum.Parse(typeof(InvEffect.Modifier), Attribute(e, "modifier", "Added"));
				effect.amount = float.Parse(Attribute(e, "amount", "0"), System.Globalization.CultureInfo.InvariantCulture);
				effect.duration = float.Parse(Attribute(e, "duration", "0"), System.Globalization.CultureInfo.InvariantCulture);
				item.effects.Add(effect);
			}
			item.stats = new List<InvStat>();
			foreach (XElement s in element.Elements("stat"))
			{
				InvStat stat = new InvStat();
				stat.id = (InvStat.Identifier)Enum.Parse(typeof(InvStat.Identifier), Attribute(s, "id", "Armor"));
				stat.amount = int.Parse(Attribute(s, "amount", "0"));
				item.stats.Add(stat);
			}

			items.Add(item);
			if (byName.ContainsKey(item.name))
				Debug.LogWarning("INVENTORY DATABASE: Duplicate item " + item.name);
			else
				byName.Add(item.name, item);
		}
	}

	static string Attribute(XElement element, string name, string defaultValue)
	{
		XAttribute attribute = element.Attribute(name);
		return attribute != null ? attribute.Value : defaultValue;
	}

	static Color HexColor(string hex)
	{
		int rgb = Convert.ToInt32(hex, 16);
		return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f);
	}

	/// <summary>
	/// An atlas is art: it is an asset in Resources, or a prefab carrying the atlas.
	/// </summary>
	static UIAtlas LoadAtlas(string name)
	{
		UIAtlas atlas = Resources.Load(name, typeof(UIAtlas)) as UIAtlas;
		if (atlas == null)
		{
			GameObject prefab = Resources.Load(name, typeof(GameObject)) as GameObject;
			if (prefab != null)
				atlas = prefab.GetComponent(typeof(UIAtlas)) as UIAtlas;
		}
		return atlas;
	}

	internal static InvBaseItem FindByID(int id)
	{
		Load();
		return (id >= 1 && id <= items.Count) ? items[id - 1] : null;
	}

	public static InvBaseItem FindByName(string name)
	{
		Load();
		InvBaseItem item;
		if (name != null && byName.TryGetValue(name, out item))
			return item;
		return null;
	}

	/// <summary>
	/// Null for a null base item, so an unknown name gives no stack.
	/// </summary>
	public static InvGameItem CreateItem(InvBaseItem baseItem, byte data, int count)
	{
		if (baseItem == null)
			return null;
		InvGameItem item = new InvGameItem(baseItem.id16);
		item.data = data;
		item.count = count;
		return item;
	}

	public static InvGameItem CreateItem(string name, byte data, int count)
	{
		InvBaseItem baseItem = FindByName(name);
		// Empty grid cells in recipes have no name, so only a named miss is worth a warning.
		if (baseItem == null && !string.IsNullOrEmpty(name))
			Debug.LogWarning("INVENTORY DATABASE: No item named " + name);
		return CreateItem(baseItem, data, count);
	}

	public static InvGameItem CreateItem(GameItem gameItem)
	{
		if (gameItem == null)
			return null;
		return CreateItem(gameItem.name, gameItem.data, gameItem.count);
	}

	/// <summary>
	/// A separate stack equal to the given one.
	/// </summary>
	public static InvGameItem CreateItem(InvGameItem item)
	{
		if (item == null)
			return null;
		return CreateItem(item.baseItem, item.data, item.count);
	}
}

/*
 * Fills the trader's store slots with trades drawn from a pool. GetRandomItems calls
 * Helper.Shuffle on possibleItems and copies its first count entries. SetStoreItems hands each
 * copy to the matching slot as pending offer and ask items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class StoreInventory : MonoBehaviour
{
    [Serializable]
    public class Item
    {
        public InvDatabase.GameItem offer;
        public InvDatabase.GameItem ask;

        public Item()
        {
        }

        public Item(Item item)
        {
            // The offer is shared with the source, while the ask goes through Clone.
            offer = item.offer;
            ask = item.ask.Clone();
        }

        public Item(InvDatabase.GameItem _offer, InvDatabase.GameItem _ask)
        {
            offer = _offer.Clone();
            ask = _ask.Clone();
        }

        public Item Clone()
        {
            return new Item(this);
        }
    }

    public List<Item> possibleItems;

    public List<StoreItem> storeItems;

    /// <summary>
    /// The trader shows a fresh draw from its pool each time its store opens; the slots take the
    /// trades as they enable after it.
    /// </summary>
    private void OnEnable()
    {
        SetStoreItems(GetRandomItems(storeItems.Count));
    }

    public List<Item> GetRandomItems(int count)
    {
        // possibleItems must hold at least count entries for the indexing below.
        Helper.Shuffle(possibleItems, count);

        var items = new List<Item>();
        for (int i = 0; i < count; i++)
        {
            items.Add(new Item(possibleItems[i]));
        }

        return items;
    }

    public void SetStoreItems(List<Item> items)
    {
        // items needs at least one entry per slot; extra entries are ignored.
        for (int x = 0; x < storeItems.Count; x++)
        {
            SetStoreItem(storeItems[x], items[x]);
        }
    }

    private void SetStoreItem(StoreItem store, Item item)
    {
        store._offerItem = item.offer;
        store._askItem = item.ask;
    }
}
